/*
 * One entry in the pack list: Setup paints it as locked or unlocked from PacksInfo data and the
 * player's progress, UpdateVisiblePercentage fades and shrinks it as it leaves view, and
 * OnSelectPack opens the game for an unlocked pack. Awake caches the content's CanvasGroup and
 * background Image plus PacksInfo, so Setup depends on Awake having run first. Pack id and lock
 * state are kept from Setup for use by the click handler.
 */
using UnityEngine;
using UnityEngine.UI;
using Fillwords.Controllers;
using Fillwords.Models;
using Fillwords.Utils;
using Fillwords.Utils.Localization;

namespace Fillwords.Views.Packs
{
    public class PackItemView : MonoBehaviour
    {
        public RectTransform contentView;
        public Image progressImage;
        public Image progressImageMask;
        public Image packIconImage;
        public Text packTitleText;
        public Text levelsProgressText;
        /// <summary>
        /// Background color used instead of the pack color while locked.
        /// </summary>
        public Color lockPackColor;
        /// <summary>
        /// Material put on the icon while locked; null restores the default.
        /// </summary>
        public Material lockImageMaterial;

        private RectTransform _rectTransform;
        private CanvasGroup _contentCanvasGroup;
        private Image _contentBackgroundImage;
        
        private int _packId;
        private bool _isLocked;
        private PacksInfo _packsInfo;
        
        #region LifeCycle
        
        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _contentCanvasGroup = contentView.GetComponent<CanvasGroup>();
            _contentBackgroundImage = contentView.GetComponent<Image>();
            _packsInfo = Singleton<PacksInfo>.Instance;
        }
        
        #endregion
        
        #region Getters/Setters
        
        public RectTransform RectTransform
        {
            get
            {
                return _rectTransform;
            }
        }
        
        #endregion
        
        #region Public

        public void Setup(int packId, bool isLocked, int progressLevels)
        {
            _packId = packId;
            _isLocked = isLocked;

            // Unlocked packs use their own color at 0.8 alpha.
            _contentBackgroundImage.color = _isLocked ? lockPackColor
                : new Color(_packsInfo.packColors[packId].r, _packsInfo.packColors[packId].g, _packsInfo.packColors[packId].b, 0.8f);
            
            if (isLocked)
            {
                // Locked packs show no progress bar at all.
                progressImageMask.gameObject.SetActive(false);
            }
            else
            {
                progressImageMask.gameObject.SetActive(true);
                
                progressImage.color = _packsInfo.packColors[packId];
                // The 1f factor forces float division, e.g. 3 of 12 levels gives 0.25; integer
                // division would give 0.
                progressImageMask.fillAmount = 1f * progressLevels / _packsInfo.packLevelsCount[packId];
            }
            
            packIconImage.sprite = _packsInfo.packIconSprites[packId];
            packIconImage.material = _isLocked ? lockImageMaterial : null;
     
            // Title key is built from the id, e.g. pack 2 reads "Pack2.Title".
            packTitleText.text = LocalizedStringHelper.Instance.LocalizedString("Pack" + packId + ".Title", string.Empty);
            levelsProgressText.text = string.Format("{0}/{1}", progressLevels, _packsInfo.packLevelsCount[packId]);
        }
        
        /// <summary>
        /// visiblePercentage is expected in 0..1 and drives both alpha and scale.
        /// </summary>
        public void UpdateVisiblePercentage(float visiblePercentage)
        {
            _contentCanvasGroup.alpha = visiblePercentage;
            
            // Scale runs from 0.9 at 0 to 1 at 1, e.g. 0.5 gives 1 - 0.1 * 0.5 = 0.95.
            var scale = 1f - 0.1f * (1f - visiblePercentage);
            
            contentView.localScale = new Vector3(scale, scale, 1);
        }
        
        #endregion

        #region Events

        public void OnSelectPack()
        {
            // The click sound plays even when the pack cannot be opened.
            Singleton<SoundController>.Instance.PlayClickSound();
            
            // Ignores locked packs and clicks while the game view is already active, so one pack
            // cannot start the game twice.
            if (_isLocked || Singleton<RouterController>.Instance.gameView.gameObject.activeSelf)
            {
                return;
            }
            
            // Stored before the game view opens and the game starts in its callback.
            PlayerSettings.Instance.LastActivePackId = _packId;
            
            Singleton<RouterController>.Instance.ShowGameView(() =>
            {
                Singleton<GameController>.Instance.StartGame(false);   
            });
        }
        
        #endregion
    }
}
