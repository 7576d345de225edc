/*
 * Keeps a static table of achievements and finds an entry by linear search on its display name,
 * then forwards progress reports to GameService under that entry's googleId. AchievementTriggers
 * uses these lookups both to check status and to unlock. Names must match the table exactly,
 * because string equality here is ordinal and case-sensitive.
 */
using System.Collections.Generic;
using UnityEngine;
using LANTAVAN.Server;

public class AchievementList : MonoBehaviour {

	/// <summary>
	/// Shared by every caller and built once when the class is first used. In each entry the first
	/// string is the lookup name, the second is the id sent to GameService, and the third is stored
	/// as defaultId.
	/// </summary>
	public static List<AchievementData> achievements = new List<AchievementData>()
	{
		new AchievementData("Baby Steps", "YOUR_ACHIEVEMENT_ID_BABY_STEPS","sh_babySteps"),
		new AchievementData("Now you're getting it", "YOUR_ACHIEVEMENT_ID_NOW_YOURE_GETTING_IT","sh_nowYoureGettingIt"),
		new AchievementData("100 Club", "YOUR_ACHIEVEMENT_ID_100_CLUB","sh_100Club"),
		new AchievementData("(Almost) Flying!", "YOUR_ACHIEVEMENT_ID_ALMOST_FLYING","sh_almostFlying"),
		new AchievementData("Is this for me?", "YOUR_ACHIEVEMENT_ID_IS_THIS_FOR_ME", "sh_isThisForMe"),
		new AchievementData("Show off", "YOUR_ACHIEVEMENT_ID_SHOW_OFF", "sh_showOff"),
		new AchievementData("Couldn't handle the pressure", "YOUR_ACHIEVEMENT_ID_COULDNT_HANDLE_THE_PRESSURE","sh_couldntHandleThePressure"),
		new AchievementData("Seasoned Veteran", "YOUR_ACHIEVEMENT_ID_SEASONED_VETERAN","sh_seasonedVeteran"),
		new AchievementData("Make Way", "YOUR_ACHIEVEMENT_ID_MAKE_WAY","sh_makeWay"),
		new AchievementData("What an innings!", "YOUR_ACHIEVEMENT_ID_WHAT_AN_INNINGS", "sh_whatAnInnings"),
		new AchievementData("Masterclass", "YOUR_ACHIEVEMENT_ID_MASTERCLASS", "sh_masterclass"),
		new AchievementData("Hoarder", "YOUR_ACHIEVEMENT_ID_HOARDER","sh_hoarder"),
		new AchievementData("Character zoo", "YOUR_ACHIEVEMENT_ID_CHARACTER_ZOO", "sh_characterZoo"),
		new AchievementData("Are you building an ark?", "YOUR_ACHIEVEMENT_ID_ARE_YOU_BUILDING_AN_ARK", "sh_areYouBuildingAnArk"),
		new AchievementData("Veteran collecter", "YOUR_ACHIEVEMENT_ID_VETERAN_COLLECTOR", "sh_veteranCollector"),
		new AchievementData("Hopping mad collector", "YOUR_ACHIEVEMENT_ID_HOPPING_MAD_COLLECTOR", "sh_hoppingMadCollector"),
	};

	/// <summary>
	/// Returns the first entry whose name equals the argument exactly, or null when none does, so
	/// "baby steps" does not match "Baby Steps".
	/// </summary>
	public static AchievementData GetAchievement(string name)
	{
		for (int i = 0; i < achievements.Count; i++) 
		{
			AchievementData achievement = achievements [i];
			
			if (achievement.name == name) 
			{
				return achievement;
			}
		}
		return null;
	}

	/// <summary>
	/// amount defaults to 100 and is passed unchanged to GameService.ReportProgress. An unknown
	/// name is logged and nothing is reported.
	/// </summary>
	public static void UnlockAchievement(string name, double amount = 100)
	{
		AchievementData achievement = GetAchievement (name);
		
		if (achievement == null) {
			Debug.Log ("No achievement of name " + name + " found.");
			return;
		}
		
		GameService.ReportProgress (achievement.googleId, amount);
	}

    /// <summary>
    /// Uses the lookup result directly, so the name must exist in the table.
    /// </summary>
    public static string GetAchievemenId(string name)
    {
        return GetAchievement(name).googleId;
    }
}
