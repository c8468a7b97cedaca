/*
 * Holds the cap on friend ids fetched by the Facebook and VK friend lookups.
 */
using UnityEngine;

namespace Fillwords.Models.Social
{
    public class SocialSettings
    {
        public static readonly int ScoreListRequestMaxFriendsCount = 20;
    }
}
