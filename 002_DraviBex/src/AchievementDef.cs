using System;

/// <summary>
/// One level of an achievement: the achievement Type counts the player's Action up to Goal, then
/// gives RewardId and ProgressPoints. Grade 0, 1 and 2 are bronze, silver and gold.
/// </summary>
[Serializable]
public class AchievementDef
{
	public string Id;
	public string Type;
	public string Action;
	public int Level;
	public int Goal;
	public int Grade;
	public bool IsCountable;
	public int ProgressPoints;
	public string RewardId;
	public string Description;
}
