/*
 * Colours its own background Image and sets its icon sprite, either from given values or from the
 * PacksInfo entry for a pack index. Awake must run before UpdateView, since UpdateView uses the
 * Image that Awake fetches.
 */
using Fillwords.Models;
using Fillwords.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Views
{
    public class GameProgressArcPackLogoView : MonoBehaviour
    {
        public Image packLogoImage;

        private Image _backgroundImage;

        private void Awake()
        {
            _backgroundImage = GetComponent<Image>();
        }

        public void UpdateView(int packId)
        {
            UpdateView(Singleton<PacksInfo>.Instance.packColors[packId], Singleton<PacksInfo>.Instance.packIconSprites[packId]);
        }

        public void UpdateView(Color color, Sprite sprite)
        {
            _backgroundImage.color = color;
            packLogoImage.sprite = sprite;
        }
    }
}
