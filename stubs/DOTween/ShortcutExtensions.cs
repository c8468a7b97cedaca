// Stand-in for DOTween (DG.Tweening): the shortcut tweens the game makes on engine objects. The
// object a shortcut is called on is the tween's target (DOTween.Kill(target), DOKill).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return FloatTween(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a, v =>
            {
                var color = target.color;
                color.a = v;
                target.color = color;
            }, endValue, duration);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, NoOptions>(target, () => target.color, v => target.color = v, endValue, duration,
                (a, b, t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t)));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return FloatTween(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, NoOptions>(target, () => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2, Vector2, NoOptions>(target, () => target.anchoredPosition, v => target.anchoredPosition = v,
                endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        /// <summary>Only y moves; x stays whatever it is each frame.</summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.anchoredPosition.y,
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v), endValue, duration);
        }

        /// <summary>Moves the position to endValue in a straight line while numJumps arcs of height jumpPower lift y.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var jump = new TweenerCore<Vector3, Vector3, NoOptions>(target, () => target.position, v => target.position = v, endValue, duration,
                (a, b, t) =>
                {
                    var arc = t * numJumps;
                    arc -= (float)System.Math.Floor(arc);
                    return a + (b - a) * t + new Vector3(0f, jumpPower * (float)System.Math.Sin(System.Math.PI * arc), 0f);
                });
            var sequence = DOTween.Sequence().Append(jump);
            sequence.target = target;
            return sequence;
        }

        /// <summary>Moves the position from where it is through the waypoints, at even speed along the path.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            // The pathMode argument is ignored, so no orientation setting reaches the tween.
            return new TweenerCore<Vector3, Path, PathOptions>(target, () => target.position, v => target.position = v,
                new Path(path, pathType), duration, (start, p, t) => p.Evaluate(start, t));
        }

        /// <summary>
        /// Like DOTween, this kills only the top-level tweens made on this target; a tween placed
        /// inside a sequence is left to that sequence.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        private static Tweener FloatTween(object target, System.Func<float> getter, System.Action<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, NoOptions>(target, getter, setter, endValue, duration, Lerp);
        }
    }
}
