/*
 * Holds one achievement's display name and two identifiers as an IAchievement. Each instance
 * starts at zero percent, not completed and not hidden, and AchievementList finds it by name.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class AchievementData : IAchievement {

	public string name = "";

	/// <summary>
	/// id stays null here; lookups use name, and reporting uses googleId.
	/// </summary>
	public AchievementData(string name, string googleId, string defaultId)
	{
		this.googleId = googleId;
		this.defaultId = defaultId;
		percentCompleted = 0;
		completed = false;
		hidden = false;
		this.name = name;
	}

	public void ReportProgress(System.Action<bool> callback)
	{
		Debug.LogError ("Ohhh no you didn't");
	}

	public string id { get; set; }
	public string googleId { get; set; }
	public string defaultId { get; set; }

	public double percentCompleted {get; set; }
	
	public bool completed { get; private set; }
	public bool hidden { get; private set; }
	public DateTime lastReportedDate { get; private set;}
}
