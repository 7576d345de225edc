// Stand-in for the Google Play Games plug-in: sign-in, leaderboards and achievements kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform _instance;
        private readonly PlayGamesClientConfiguration _configuration;
        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();
        private readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();
        private readonly Dictionary<string, PlayGamesAchievement> _achievements = new Dictionary<string, PlayGamesAchievement>();
        private readonly ISavedGameClient _savedGame = new InMemorySavedGameClient();

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration) { _configuration = configuration; }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
                }
                return _instance;
            }
        }

        // Each initialisation is a fresh start: signed out, nothing reported, no saved games.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ISavedGameClient SavedGame
        {
            get
            {
                if (!_configuration.IsSavedGamesEnabled)
                {
                    Debug.LogError("PlayGamesPlatform: saved games are not enabled in the configuration.");
                    return null;
                }
                return _savedGame;
            }
        }

        public ILocalUser localUser { get { return _localUser; } }

        /// <summary>
        /// Keeps each board's best score in memory, whereas the plug-in sends the score to the game
        /// service.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = _localUser.authenticated;
            if (ok)
            {
                long best;
                if (!_bestScores.TryGetValue(board, out best) || score > best)
                {
                    _bestScores[board] = score;
                }
            }
            callback?.Invoke(ok);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Report(achievementID, progress, null, callback);
        }

        // Keeps the given achievement as the record for its id when there is none yet, so loaded and
        // created achievements stay the same objects; progress never goes down and stops at 100.
        internal void Report(string id, double progress, PlayGamesAchievement given, Action<bool> callback)
        {
            bool ok = _localUser.authenticated;
            if (ok)
            {
                PlayGamesAchievement achievement;
                if (!_achievements.TryGetValue(id, out achievement))
                {
                    _achievements[id] = achievement = given ?? new PlayGamesAchievement(this) { id = id };
                    achievement.percentCompleted = 0d;
                }
                achievement.percentCompleted = Math.Min(100d, Math.Max(achievement.percentCompleted, progress));
                achievement.lastReportedDate = DateTime.Now;
            }
            callback?.Invoke(ok);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback(_localUser.authenticated ? _achievements.Values.ToArray<IAchievement>() : new IAchievement[0]);
        }

        public IAchievement CreateAchievement()
        {
            return new PlayGamesAchievement(this);
        }

        /// <summary>
        /// Logs each achievement, where the plug-in opens its achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Debug.Log("Achievements: " + _achievements.Count);
            foreach (PlayGamesAchievement a in _achievements.Values)
            {
                Debug.Log("  " + a.id + ": " + a.percentCompleted + "%" + (a.completed ? " (completed)" : ""));
            }
        }

        /// <summary>
        /// Logs each board's best score, where the plug-in opens its leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards: " + _bestScores.Count);
            foreach (KeyValuePair<string, long> score in _bestScores)
            {
                Debug.Log("  " + score.Key + ": best score " + score.Value);
            }
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public class PlayerStats
        {
        }

        internal PlayGamesLocalUser()
        {
        }

        public bool authenticated { get; private set; }

        // Signs in at once.
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback?.Invoke(true);
        }
    }

    public class PlayGamesAchievement : IAchievement
    {
        private readonly PlayGamesPlatform _platform;

        internal PlayGamesAchievement(PlayGamesPlatform platform) { _platform = platform; }

        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed { get { return percentCompleted >= 100d; } }
        public bool hidden { get { return false; } }
        public DateTime lastReportedDate { get; internal set; }

        public void ReportProgress(Action<bool> callback)
        {
            _platform.Report(id, percentCompleted, this, callback);
        }
    }
}
