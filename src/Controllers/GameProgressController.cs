using System;
using DG.Tweening;
using Fillwords.Models;
using Fillwords.Utils;
using Fillwords.Views.Packs;
using UnityEngine;

namespace Fillwords.Controllers
{
    /// <summary>
    /// Between levels: shows the pack ring filling to the new progress and, when a pack was
    /// finished, switching to the next pack.
    /// </summary>
    public class GameProgressController : MonoBehaviour
    {
        public CanvasGroup progressView;
        public PackProgressView packProgressView;

        /// <summary>
        /// Reads the progress GameController has just saved: the last active pack and level are
        /// already the next level to play.
        /// </summary>
        public void PlayLevelCompleteAnimation(bool isPackComplete, Action onComplete)
        {
            var packLevelsCount = Singleton<PacksInfo>.Instance.packLevelsCount;
            var packId = PlayerSettings.Instance.LastActivePackId;
            var levelProgress = 1f * PlayerSettings.Instance.LastActiveLevelId(packId) / packLevelsCount[packId];

            // A finished pack fills from its last level to full, then the ring switches to the
            // next pack; otherwise it fills by one level within the pack.
            var finishedPackId = isPackComplete ? packId - 1 : packId;
            var fromProgress = isPackComplete
                ? 1f * (packLevelsCount[finishedPackId] - 1) / packLevelsCount[finishedPackId]
                : levelProgress - 1f / packLevelsCount[packId];
            var toProgress = isPackComplete ? 1f : levelProgress;

            progressView.alpha = 0f;
            progressView.gameObject.SetActive(true);
            packProgressView.SetupView(finishedPackId, fromProgress);

            Action hide = () =>
            {
                progressView.DOFade(0f, 0.3f).SetDelay(0.5f).OnComplete(() =>
                {
                    progressView.gameObject.SetActive(false);

                    if (onComplete != null)
                    {
                        onComplete();
                    }
                });
            };

            progressView.DOFade(1f, 0.3f).OnComplete(() =>
            {
                packProgressView.PlayProgressAnimation(toProgress, () =>
                {
                    if (isPackComplete)
                    {
                        packProgressView.PlaySwitchPackAnimation(packId, levelProgress, 1f, hide);
                    }
                    else
                    {
                        hide();
                    }
                });
            });
        }
    }
}
