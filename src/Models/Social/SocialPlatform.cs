namespace Fillwords.Models.Social
{
    /// <summary>
    /// The social networks the game signs in with; StringValue gives each one's server code.
    /// </summary>
    public enum SocialPlatform
    {
        Facebook,
        GooglePlay,
        Vk
    }
}
