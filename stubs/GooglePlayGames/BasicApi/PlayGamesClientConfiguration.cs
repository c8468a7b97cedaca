// Stand-in for the Google Play Games plugin (GooglePlayGames.BasicApi): the Play Games service is not rebuilt; the configuration holds nothing.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }

    public enum DataSource
    {
        ReadCacheOrNetwork
    }
}
