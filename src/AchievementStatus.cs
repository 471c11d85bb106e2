/*
 * Serializable progress for one achievement, by index, with got, claim and watch flags for each of
 * three tiers.
 */
using UnityEngine;

[System.Serializable]
public class AchievementStatus
{
	public int achievementIndex;
	public bool t1got;
	public bool t2got;
	public bool t3got;

	public bool t1claim;
	public bool t2claim;
	public bool t3claim;

	public bool t1watch;
	public bool t2watch;
	public bool t3watch;
}
