/*
 * Maps each SocialPlatform value to a short string code, throwing for any value without a case.
 */
using System;

namespace Fillwords.Models.Social
{
    public static class SocialNetworkExtention {
        public static string StringValue(this SocialPlatform socialPlatform)
        {
            switch (socialPlatform)
            {
                case SocialPlatform.Facebook:
                    return "fb";
                case SocialPlatform.GooglePlay:
                    return "gp";
                case SocialPlatform.Vk:
                    return "vk";
            }

            // Reached for any enum value not listed above, including casts of undefined numbers.
            throw new ArgumentOutOfRangeException();
        }
    }
}
