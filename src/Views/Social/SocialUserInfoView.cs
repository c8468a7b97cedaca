/*
 * Pooled row in a social friends list: shows a user's name and picture and forwards presses of its
 * invite button to a callback. Setup must run for each user the row shows, because it resets the
 * button and picture left from the previous user before loading the new picture from its URL.
 * OnInviteClick passes the stored user to the delegate only while the button is visible and
 * interactable.
 */
using Fillword.Models.Pool;
using Fillwords.Models.Social;
using UnityEngine;
using UnityEngine.UI;
using BelreZa.CrossPromo.Views;

namespace Fillwords.Views.Social
{
    public class SocialUserInfoView : BasePoolableMonoBehaviour
    {
        public WebImage userPicture;
        public Text nameText;
        public Button inviteButton;
        public Sprite defaultUserPicture;
        
        /// <summary>
        /// User shown by the row, handed back to the delegate on invite.
        /// </summary>
        private SocialUserInfo _userInfo;
        /// <summary>
        /// Callback from Setup; may be null, in which case clicks do nothing.
        /// </summary>
        private InviteDelegate _inviteDelegate;
        private RectTransform _rectTransform;

        #region LifeCycle

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        #endregion
                
        #region Getters/Setters
        
        public RectTransform RectTransform
        {
            get
            {
                // Fetched lazily in case the pool reads it before Awake.
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }
                return _rectTransform;
            }
        }

        #endregion
        
        #region Public
        
        public void Setup(SocialUserInfo userInfo, InviteDelegate inviteDelegate)
        {
            _userInfo = userInfo;
            _inviteDelegate = inviteDelegate;

            // Re-enables the button every time, so a state set on it earlier does not carry over
            // to the next user.
            inviteButton.gameObject.SetActive(true);
            inviteButton.interactable = true;
            
            nameText.text = userInfo.Name;
            
            // Default shown first; it stays when the URL is empty.
            userPicture.sprite = defaultUserPicture;
            if (!string.IsNullOrEmpty(userInfo.ProfilePictureUrl))
            {
                userPicture.LoadImage(userInfo.ProfilePictureUrl);
            }
        }
        
        #endregion
        
        #region Events
        
        public void OnInviteClick()
        {
            // Guards clicks on a button that is hidden or disabled.
            if (!inviteButton.interactable || !inviteButton.gameObject.activeSelf)
            {
                return;
            }
            
            if (_inviteDelegate != null)
            {
                _inviteDelegate(_userInfo);
            }
        }
                
        #endregion

        #region Inner
        
        /// <summary>
        /// Signature of the invite callback; receives the row's user.
        /// </summary>
        public delegate void InviteDelegate(SocialUserInfo userInfo);
        
        #endregion
        
    }
}
