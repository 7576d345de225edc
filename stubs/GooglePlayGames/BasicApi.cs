// Stand-in for the Google Play Games plug-in: its client configuration and status types.
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Empty here, unlike the plug-in's enum, which lists the service's status codes.
    /// </summary>
    public enum CommonStatusCodes
    {
    }

    public class PlayGamesClientConfiguration
    {
        public bool IsSavedGamesEnabled { get; private set; }

        public class Builder
        {
            private bool _savedGames;

            public Builder EnableSavedGames()
            {
                _savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { IsSavedGamesEnabled = _savedGames };
            }
        }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public class PlatformConfiguration
    {
    }
}
