/*
 * Maps game events to achievement unlocks by comparing values against fixed thresholds; the events
 * are a score, the owned-character count and opening a gift. Each candidate is first checked
 * through CheckUnlockStatus, which asks Achievements for its current state, and only then unlocked
 * through AchievementList. When GameService reports no login, checks return true and unlocks
 * return early, so nothing is sent.
 */
using UnityEngine;
using LANTAVAN.Server;
public class AchievementTriggers : MonoBehaviour
{
	/// <summary>
	/// Thresholds are checked independently, so one call can unlock several achievements. For
	/// example, a score of 160 qualifies for the 25, 50, 100 and 150 tiers at once.
	/// </summary>
	public static void UnlockScoreBasedAchievement(int score)
	{
		if(score >= 25 && !CheckUnlockStatus("Baby Steps")) UnlockAchievement("Baby Steps");
		if(score >= 50 && !CheckUnlockStatus("Now you're getting it")) UnlockAchievement("Now you're getting it");
		if(score >= 100 && !CheckUnlockStatus("100 Club")) UnlockAchievement("100 Club");
		if(score >= 150 && !CheckUnlockStatus("(Almost) Flying!")) UnlockAchievement("(Almost) Flying!");
		if(score >= 200 && !CheckUnlockStatus("Show off")) UnlockAchievement("Show off");
		if(score >= 300 && !CheckUnlockStatus("Couldn't handle the pressure")) UnlockAchievement("Couldn't handle the pressure");
		if(score >= 350 && !CheckUnlockStatus("Seasoned Veteran")) UnlockAchievement("Seasoned Veteran");
		if(score >= 400 && !CheckUnlockStatus("Make Way")) UnlockAchievement("Make Way");
		if(score >= 500 && !CheckUnlockStatus("What an innings!")) UnlockAchievement("What an innings!");
		if(score >= 1000 && !CheckUnlockStatus("Masterclass")) UnlockAchievement("Masterclass");
	}

	public static void UnlockCharacterUnlockAchievement()
	{
		int unlockedCount = UserAssistant.GetCharactersOwnedCount();

		if(unlockedCount >= 10 && !CheckUnlockStatus("Hoarder")) UnlockAchievement("Hoarder");
		if (unlockedCount >= 20 && !CheckUnlockStatus("Character zoo"))	UnlockAchievement("Character zoo");
		if (unlockedCount >= 30 && !CheckUnlockStatus("Are you building an ark?")) UnlockAchievement("Are you building an ark?");
		// Both 40-character entries share one threshold, so they unlock in the same call.
		if (unlockedCount >= 40 && !CheckUnlockStatus("Veteran collecter")) UnlockAchievement("Veteran collecter");
		if (unlockedCount >= 40 && !CheckUnlockStatus("Hopping mad collector")) UnlockAchievement("Hopping mad collector");
	}

	public static void OpenedGift()
	{
		if(!CheckUnlockStatus("Is this for me?")) UnlockAchievement("Is this for me?");
	}
	
	/// <summary>
	/// Rechecks login and status itself, so it does nothing for an already completed achievement
	/// even if a caller skips the check.
	/// </summary>
	static void UnlockAchievement(string name, double amount = 100)
	{
		if( !GameService.IsLoggedIn) return;
		if (!Achievements.Initialised) Achievements.Init ();

        AchievementData achievement = AchievementList.GetAchievement (name);

		if(achievement != null && !CheckUnlockStatus(achievement.name))
		{
			AchievementList.UnlockAchievement(achievement.name, amount);
		}
	}

	/// <summary>
	/// Returns true when not logged in, so every caller treats the achievement as already done and
	/// skips it. Achievements is initialised on first use.
	/// </summary>
	static bool CheckUnlockStatus(string name)
	{
        if (!GameService.IsLoggedIn) return true;
        if (!Achievements.Initialised) Achievements.Init ();

		Debug.Log(name + "   :    ");
		Debug.Log(Achievements.GetAchievementStatus (AchievementList.GetAchievemenId (name)));

		bool unlocked = Achievements.GetAchievementStatus (AchievementList.GetAchievemenId (name));

		if(unlocked) Debug.Log("Achievement already complete.");

		return unlocked; 
		
	}
}
