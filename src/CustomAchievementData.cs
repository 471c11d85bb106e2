/*
 * Serializable record of levels and level settings played, and the last login-reward time,
 * starting at MinValue.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CustomAchievementData
{
	public List<int> levelsPlayed = new List<int>();
	public List<LevelSetting> settingsPlayed = new List<LevelSetting>();
	public DateTime loginRewardTime = DateTime.MinValue;
}
