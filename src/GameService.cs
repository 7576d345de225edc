/*
 * Wraps Google Play Games sign-in, leaderboards and achievements behind static calls. Init
 * configures and activates the Play Games platform with saved games. It then uses PlayerPrefs to
 * decide whether to prompt for sign-in, which happens on the first run or when an earlier sign-in
 * was recorded. Init's callback is released through OnCallbacksComplete's static counter.
 * Authenticate runs when the leaderboard or achievement screen is opened while signed out: it
 * initialises Achievements, pushes the high score, and calls ServerAssistant.Restore and then Save
 * before running the caller's action.
 */
using UnityEngine;
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using LANTAVAN.Server;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SocialPlatforms;
using System.Runtime.InteropServices;

public class GameService
{
	/// <summary>
	/// The number of completions Init waits for before it runs its callback.
	/// </summary>
	private const int _EXPECTED_CALLBACKS = 1;
	private static int _completedCallbacks = 0;

	[DllImport("__Internal")]
	private static extern void _ReportAchievement(string achievementID, float progress);

	public static bool IsLoggedIn { get; private set; }

	public static void Init(Action callback)
	{
		Debug.Log("GameService() - Initialize.");
		var config = new PlayGamesClientConfiguration.Builder()
		.EnableSavedGames()
		.Build();

		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.DebugLogEnabled = false;
		PlayGamesPlatform.Activate();

		// A missing AttemptedAuthentication key marks the first run, so the sign-in prompt appears
		// only once. The key is written right afterwards with value 0, and only its presence
		// matters later.
		if (!PlayerPrefs.HasKey("AttemptedAuthentication"))
		{
			Social.localUser.Authenticate((success) =>
			{
				if (success)
				{
					BitAnalytics.Analytics.Event("First Run Game Service Login");
					// Records the outcome so later launches know whether to sign in again.
					PlayerPrefs.SetInt("IsLoggedIn", 1);
					Debug.Log("GameService - Init() : AttemptedAuthentication check complete, user is logged in.");
					IsLoggedIn = true;
				}
				else
				{
					BitAnalytics.Analytics.Event("First Run Game Service Deny");
					PlayerPrefs.SetInt("IsLoggedIn", 0);
					Debug.Log("GameService - Init() : AttemptedAuthentication check complete, user is not logged in.");
				}
				OnCallbacksComplete(callback);
			});
			PlayerPrefs.SetInt("AttemptedAuthentication", 0);
		}
		else if (!PlayerPrefs.HasKey("IsLoggedIn"))
		{
			// On a later run with no recorded outcome, Init completes at once.
			OnCallbacksComplete(callback);
		}
		if (PlayerPrefs.HasKey("IsLoggedIn"))
		{
			// A recorded 1 while IsLoggedIn is still false triggers a fresh sign-in. Any other
			// recorded outcome completes immediately.
			if (PlayerPrefs.GetInt("IsLoggedIn") == 1 && !IsLoggedIn)
			{
				Social.localUser.Authenticate((success) =>
				{
					if (success)
					{
						PlayerPrefs.SetInt("IsLoggedIn", 1);
						Debug.Log("GameService - Init() : AttemptedAuthentication check complete, user is logged in.");
						IsLoggedIn = true;
					}
					else
					{
						PlayerPrefs.SetInt("IsLoggedIn", 0);
						Debug.Log("GameService - Init() : AttemptedAuthentication check complete, user is not logged in.");
					}
					OnCallbacksComplete(callback);
				});
			}
			else
			{
				OnCallbacksComplete(callback);
			}
		}
	}

	private static void OnCallbacksComplete(Action callback)
	{
		_completedCallbacks++;
		// Fires only when the count reaches exactly one, so later completions do not rerun the
		// callback. The counter is static and is not reset here.
		if (_completedCallbacks == _EXPECTED_CALLBACKS && callback != null)
		{
			callback();
		}
	}

	public static void ShowAchievements()
	{
		if (Social.localUser.authenticated == false)
		{
			Authenticate(Social.ShowAchievementsUI);
		}
		else
		{
			Social.ShowAchievementsUI();
		}
	}

	public static void Authenticate(Action onAuthenticated)
	{
		// A failed sign-in does nothing, and onAuthenticated is not called.
		Social.localUser.Authenticate((sucess) =>
		{
			if (sucess)
			{
				IsLoggedIn = true;
				Achievements.Init();
				UpdateHighscore(UserAssistant.LocalUser.highScore);
				// The caller's action runs last, as Save's callback, after the restore and the
				// landing refresh.
				ServerAssistant.Restore(() =>
				{
					UIManager.Instance.CheckLandingUpdate();
					ServerAssistant.Save(onAuthenticated);
				});
			}
		});
	}

	public static void UpdateHighscore(ObscuredInt score)
	{
		// Signed-out players are skipped silently, and the score is not queued.
		if (Social.localUser.authenticated == false)
		{
			return;
		}

		Social.ReportScore(score, "YOUR_LEADERBOARD_ID", (success) =>
		{
			Debug.Log("Updated highscore " + success);
		});
	}

	public static void ShowLeadberboards()
	{
		if (Social.localUser.authenticated == false)
		{
			Authenticate(Social.ShowLeaderboardUI);
		}
		else
		{
			Social.ShowLeaderboardUI();
		}

	}

	public static void ReportProgress(string achievementID, double progress)
	{
		Debug.Log("I try to report progress");
		// Every report asks for authentication first and reports only if that succeeds.
		Social.localUser.Authenticate((sucess) =>
		{
			if (sucess)
			{
				Social.ReportProgress(achievementID, progress, (success) =>
				{
					if (success)
					{
						Debug.Log("Reported progress on achievement " + achievementID);
					}
				});
			}
		});
	}
}
