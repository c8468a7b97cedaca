/*
 * Shapes the social login/invite button from a social platform's state: Facebook or Vk colors and
 * icon, a login title before sign-in and an invite title after, and a bonus-hints label shown
 * until the matching bonus has been received.
 */
using Fillwords.Models;
using Fillwords.Models.Social;
using Fillwords.Utils.Localization;
using Fillword.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Views.Social
{
    public class SocialButtonView : MonoBehaviour
    {
        public Image backgroundImage;
        public Text loginButtonTitleText;
        public Text loginBonusText;
        public GameObject facebookIconView;
        public GameObject vkIconView;
        
        public Color facebookColor;
        public Color vkColor;

        #region Public
        
        public void UpdateState(BaseSocialPlatform socialPlatform = null)
        {
            // A platform passed in wins over the current platform from the factory.
            var currentSocialPlatform = socialPlatform ?? SocialPlatformFactory.Instance.CurrentSocialPlatform();
            
            // Any platform other than Facebook gets the Vk color.
            backgroundImage.color = currentSocialPlatform.SocialPlatform == SocialPlatform.Facebook ? facebookColor : vkColor;
            
            facebookIconView.SetActive(currentSocialPlatform.SocialPlatform == SocialPlatform.Facebook);
            // A platform that is neither Facebook nor Vk shows no icon.
            vkIconView.SetActive(currentSocialPlatform.SocialPlatform == SocialPlatform.Vk);
                        
            loginButtonTitleText.text = LocalizedStringHelper.Instance.LocalizedString(currentSocialPlatform.IsLoggedIn ? "Social.Invite" : "Social.Login", string.Empty);
            
            // The hint count shown depends on login state: the invite bonus once logged in, the
            // login bonus before.
            loginBonusText.text = string.Format(LocalizedStringHelper.Instance.LocalizedString("Social.BonusHints", string.Empty), currentSocialPlatform.IsLoggedIn ? Consts.SocialInviteFriendsBonusHintsCount : Consts.SocialLoginBonusHintsCount);
            // The label hides once the bonus for the current state has been received.
            loginBonusText.gameObject.SetActive(!(currentSocialPlatform.IsLoggedIn ? PlayerSettings.Instance.IsReceiveSocialInviteFriendsBonus : PlayerSettings.Instance.IsReceiveSocialLoginBonus));
        }
        
        #endregion
    }
}
