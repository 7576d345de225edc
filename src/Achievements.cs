/*
 * Keeps a static cache of the signed-in player's achievements from Unity's Social API and reports
 * progress and unlocks through it. Init creates the list, asks Social for the player's
 * achievements and marks the cache ready. Every lookup and report reads that shared list, so Init
 * or InitialiseMockList must run before any other public call. Ids already in the cache are
 * reported through Social.ReportProgress, and cached ids that are already completed are skipped.
 * Unknown ids get a new achievement object, which joins the cache only once its report succeeds.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LANTAVAN.Server;

public static class Achievements
{
	#region Public Parameters
	public static bool Initialised { get; private set; }

	#endregion

	#region Private Parameters
	/// <summary>
	/// Filled by LoadAchievements and by successful reports of new ids. It stays null until Init or
	/// InitialiseMockList runs.
	/// </summary>
	private static List<IAchievement> _playerAchievements;

	[DllImport("__Internal")]
	private static extern void _ReportAchievement(string achievementID, float progress);

	#endregion

	#region Public Functions
	public static void Init()
	{
		_playerAchievements = new List<IAchievement>();
		LoadAchievements();
		Initialised = true;
	}

	/// <summary>
	/// Gives an empty cache without querying Social and leaves Initialised false. Lookups then find
	/// nothing, and every report takes the new-achievement path.
	/// </summary>
	public static void InitialiseMockList()
	{
		_playerAchievements = new List<IAchievement>();
	}

	private static void LoadAchievements()
	{
		Social.LoadAchievements(achievements =>
		{
			// An empty result keeps the old cache. A non-empty result replaces it entirely.
			if (achievements.Length > 0)
			{
				Debug.Log("Got " + achievements.Length + " achievement instances");
				_playerAchievements.Clear();
				for (int i = 0; i < achievements.Length; i++)
				{
					var retrievedAchievement = achievements[i];
					_playerAchievements.Add(retrievedAchievement);
				}
			}
			else
			{
				Debug.Log("No achievements returned");
			}
		});
	}

	public static bool GetAchievementStatus(string id)
	{
		for (int i = 0; i < _playerAchievements.Count; i++)
		{
			if (_playerAchievements[i].id == id)
			{
				return _playerAchievements[i].completed;
			}
		}
		return false;
	}

	public static int GetPercentComplete(string id)
	{
		// An empty cache triggers a reload, but the results arrive through a callback. This scan
		// reads whatever the list holds when it runs and may still return -1.
		if (_playerAchievements.Count == 0)
		{
			LoadAchievements();
		}
		for (int i = 0; i < _playerAchievements.Count; i++)
		{
			if (_playerAchievements[i].id == id)
			{
				// The fraction is truncated, so 66.7 becomes 66.
				return (int)_playerAchievements[i].percentCompleted;
			}
		}
		return -1;
	}

	public static void UpdateAchievement(string id, double percentCompleted)
	{
		LoadAchievements();
		var ach = CheckAchievementExists(id);
		if (ach != null)
		{
			if (ach.completed)
			{
				return;
			}
			// Progress is added to the cached value, so 40 cached plus 25 reports 65. The cached
			// entry itself is not changed here.
			var newPercent = ach.percentCompleted;
			newPercent += percentCompleted;
			Social.ReportProgress(ach.id, newPercent, (result) => {
				if(result)
				{
					Debug.Log("Successfully reported progress");
				}
				else
				{
					Debug.Log("Failed to report progress");
				}
			});
		}
		else
		{
			// For an unknown id, the amount is reported as the total rather than as an increment.
			var newAch = Social.CreateAchievement();
			newAch.id = id;
			newAch.percentCompleted = percentCompleted;

			newAch.ReportProgress((result) => {
				if(result)
				{
					_playerAchievements.Add(newAch);
					Debug.Log("Successfully reported progress");
				}
				else
				{
					Debug.Log("Failed to report progress");
				}
			});
		}
	}

	public static void UnlockAchievement(string id)
	{
		var ach = CheckAchievementExists(id);
		if (ach != null)
		{
			if (ach.completed)
			{
				return;
			}

			// Unlocking always reports the full 100 percent, whatever the prior progress.
			var newPercent = 100d;
			Social.ReportProgress(ach.id, newPercent, (result) => {
				if(result)
				{
					Debug.Log("Successfully reported progress");
				}
				else
				{
					Debug.Log("Failed to report progress");
				}
			});
		}
		else
		{
			var newAch = Social.CreateAchievement();
			newAch.id = id;
			newAch.percentCompleted = 100d;

			newAch.ReportProgress((result) => {
				if(result)
				{
					_playerAchievements.Add(newAch);
					Debug.Log("Successfully reported progress");
				}
				else
				{
					Debug.Log("Failed to report progress");
				}
			});
		}
	}

	private static void UpdateAchivementProgress(string id, double amnt)
	{
		for (int i = 0; i < _playerAchievements.Count; i++)
		{
			if (_playerAchievements[i].id == id)
			{
				_playerAchievements[i].percentCompleted = amnt;
			}
		}
	}

	/// <summary>
	/// Scans in order and returns the first entry whose id matches, or null.
	/// </summary>
	private static IAchievement CheckAchievementExists(string id)
	{
		for (int i = 0; i < _playerAchievements.Count; i++)
		{
			if (_playerAchievements[i].id == id)
			{
				return _playerAchievements[i];
			}
		}
		return null;
	}
	#endregion
}
