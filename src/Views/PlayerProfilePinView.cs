/*
 * Map pin for a player or bot: tints the pin, shows a bot sprite or the player's social profile
 * picture, and marks the local player with a star. LoadPlayerAvatar records the user id and Start
 * then uses it, reading a static cache keyed by user id shared by all pins or asking the social
 * platform for a picture URL and downloading it in a coroutine. The id must therefore be set
 * before Start runs for the picture to load.
 */
using System.Collections;
using System.Collections.Generic;
using Fillwords.Models.Social;
using UnityEngine;
using UnityEngine.UI;

namespace Fillwords.Views
{
	public class PlayerProfilePinView : MonoBehaviour 
	{
		public Image pinImage;
		public Image avatarImage;
		public Image starImage;
		public Sprite defaultAvatarSprite;

		/// <summary>
		/// Bot avatars picked by bot id.
		/// </summary>
		public Sprite[] avatarSprites;

		private string _userId;
		/// <summary>
		/// Static, so a picture downloaded for one pin is reused by every later pin for the same
		/// user.
		/// </summary>
		private static Dictionary<string, Sprite> _playerAvatarCache = new Dictionary<string, Sprite>();

        #region LifeCycle

		private void Start()
		{
			var socialPlatform = SocialPlatformFactory.Instance.CurrentSocialPlatform();
			
			if (!string.IsNullOrEmpty(_userId))
			{
				if (_playerAvatarCache.ContainsKey(_userId))
				{
					avatarImage.sprite = _playerAvatarCache[_userId];
				}
				else
				{
					// No request is made if the platform is not initialized yet; the default
					// avatar stays.
					if (socialPlatform.IsInitialized)
					{
						socialPlatform.GetUserProfilePictureUrl(_userId, url =>
						{
							if (!string.IsNullOrEmpty(url))
							{
								StartCoroutine(FetchProfilePic(url));	
							}
						});
					}
				}
			}
		}

        #endregion

        #region Public

        public void UpdateView(Color pinColor)
        {
	        pinImage.color = pinColor;
        }

        public void SetBotAvatar(int botId)
        {
	        starImage.gameObject.SetActive(false);
	        
	        // Wraps the id around the array, e.g. bot 7 with 5 sprites uses index 2.
	        avatarImage.sprite = avatarSprites[botId % avatarSprites.Length];
        }
               

        public void LoadPlayerAvatar(string userId = null)
        {
	        var socialPlatform = SocialPlatformFactory.Instance.CurrentSocialPlatform();
	        
	        // Null means the local player, who gets the star; any other id hides it.
	        starImage.gameObject.SetActive(userId == null);
				
	        // Resets to the default so a reused pin does not show the previous player's picture.
	        avatarImage.sprite = defaultAvatarSprite;

	        // For the local player the id comes from the platform, and only when logged in;
	        // otherwise it stays null and Start loads nothing.
	        if (userId == null && socialPlatform.IsLoggedIn)
	        {
		        _userId = socialPlatform.UserId; 
	        }
	        else
	        {
		        _userId = userId;
	        }
        }

        #endregion

        #region Private

        private IEnumerator FetchProfilePic(string url)
        {
	        var www = new WWW(url);
	        
	        yield return www;

	        // A failed fetch keeps the default avatar and caches nothing, so a later pin tries again.
	        if (!string.IsNullOrEmpty(www.error))
	        {
		        www.Dispose();
		        yield break;
	        }

	        // Builds a sprite over the whole texture with a centred pivot.
	        avatarImage.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
	        www.Dispose();

	        // Caches under the id current when the download finishes.
	        if (!string.IsNullOrEmpty(_userId))
	        {
		        _playerAvatarCache[_userId] = avatarImage.sprite;	
	        }
        }

        #endregion
	}
}
