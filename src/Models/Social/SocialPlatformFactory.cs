/*
 * Keeps one lazily created instance that builds a Facebook and a VK platform object once, then
 * hands out the VK one on Russian-locale devices and the Facebook one otherwise.
 */
using Fillwords.Utils.Localization;


namespace Fillwords.Models.Social
{
	public class SocialPlatformFactory
	{
		private static SocialPlatformFactory _instance;

		private BaseSocialPlatform _facebookSocialPlatform;
		private BaseSocialPlatform _vkSocialPlatform;

		private SocialPlatformFactory()
		{
			_facebookSocialPlatform = new FacebookSocialPlatform();
			_vkSocialPlatform = new VkSocialPlatform();
		}

		public static SocialPlatformFactory Instance
		{
			get
			{
				if (_instance == null)
					_instance = new SocialPlatformFactory();

				return _instance;
			}
		}

		public BaseSocialPlatform CurrentSocialPlatform()
		{
			// The locale is checked on every call, so both platform objects stay alive and either
			// can be returned later.
			if (LocalizationUtils.Instance.IsRussianDeviceLocale())
				return _vkSocialPlatform;
			else
				return _facebookSocialPlatform;		
		}
	}
}
