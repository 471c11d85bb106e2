/*
 * Keeps local achievement progress in the shared achievement data asset and sends it to PlayFab.
 * Callers record progress through UpdateLocalStat, IncrementLocalStat or SetTutorialAchievement,
 * which can upload that single statistic at once. UploadAllStats sends each named statistic plus
 * the rank as one JSON dictionary through the same cloud script. UpdateAchievementStatus
 * recomputes derived counts and earned tiers, and SetUserAchievementData runs it before saving
 * tier flags and custom data as PlayFab user data. The asset reference is only assigned in Start,
 * so these calls depend on Start having run.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class PlayFabStats : MonoBehaviour {
    /// <summary>
    /// Shared achievement asset, assigned in Start from GlobalController; it is null until then.
    /// </summary>
    internal AchievementListData dataAsset;
    /// <summary>
    /// Looked up in the scene in Start and stays null when the scene has no AchievementList, which
    /// ShowNewAchievements checks for.
    /// </summary>
    internal AchievementList list;

    public static PlayFabStats instance;
    
    /// <summary>
    /// Only the first instance becomes the static instance; later ones remain alive but are not
    /// reachable through it.
    /// </summary>
    private void Awake() {
        if (instance == null) {
            instance = this;
        }
    }

    private void Start() {
        list = FindObjectOfType<AchievementList>();
        dataAsset = GlobalController.instance.achievements;
    }

    public void ShowNewAchievements() {
        if (list != null) {
            list.GetNewAchievements();
        }
    }
    
    public void UploadAllStats() {
        // When the client is not logged in, nothing is sent and nothing is queued.
        if (PlayFabClientAPI.IsClientLoggedIn()) {
            string stats = UpdateAllStatsString();

            // The anonymous object takes its property name from the local variable, so the cloud
            // function receives a stats field holding a JSON string, the same shape UploadStat
            // sends.
            var request = new ExecuteCloudScriptRequest {
                FunctionName = "UpdatePlayerStatsByDict", // Arbitrary function name (must exist in your uploaded cloud.js file)
                FunctionParameter = new {
                    stats
                },
                GeneratePlayStreamEvent = true // Optional - Shows this event in PlayStream
            };
            PlayFabClientAPI.ExecuteCloudScript(request, OnExecuteCloudFinished, OnErrorShared);
        }
    }

    private string UpdateAllStatsString() {
        var dict = new System.Collections.Generic.Dictionary<string, int>();
        // Adds one entry per statistic name. When several achievements share a statistic, the
        // first in list order supplies the value. Achievements with StatName.none are skipped.
        foreach (AchievementInfo info in dataAsset.achievements) {
            if (info.statisticName != StatName.none) {
                if (!dict.ContainsKey(info.statisticName.ToString())) {
                    dict.Add(info.statisticName.ToString(), info.currentPoints);
                }
            }
        }
        
        // The rank star total is sent alongside the statistics under the key level.
        dict.Add("level", dataAsset.rankStars);

        return JsonConvert.SerializeObject(dict);
    }

    public void UpdateLocalStat(StatName statistic, int value, bool updateNow) {
        // While CustomMenu is below 5, progress is ignored entirely, including the upload.
        if (PlayerGlobalSettings.Instance.CustomMenu < 5) {
            return;
        }

        if (dataAsset.achievements.Count > 0) {
            AchievementInfo[] items = dataAsset.achievements.FindAll(a => a.statisticName == statistic).ToArray();
            if (items.Length > 0) {
                foreach (AchievementInfo info in items) {
                    // Caps the value at the threshold of the first unclaimed tier. For example,
                    // with tier 1 unclaimed, t1Pts 10 and value 15, the stored value is 10. When
                    // no cap applies and t3got is set, the method returns before storing or
                    // uploading.
                    if (!info.t1claimed && value > info.t1Pts) {
                        value = info.t1Pts;
                    } else if (info.t1claimed && !info.t2claimed && value > info.t2Pts) {
                        value = info.t2Pts;
                    } else if (info.t1claimed && info.t2claimed && !info.t3claimed && value > info.t3Pts) {
                        value = info.t3Pts;
                    } else if (info.t3got) {
                        return;
                    }
                    
                    info.currentPoints = value;
                }
            }
        }

        if (updateNow) {
            UploadStat(statistic);
        }
    }

    public void IncrementLocalStat(StatName statistic, int increment = 1, bool updateNow = true) {
        if (PlayerGlobalSettings.Instance.CustomMenu < 5) {
            return;
        }

        if (dataAsset.achievements.Count > 0) {
            AchievementInfo[] items = dataAsset.achievements.FindAll(a => a.statisticName == statistic).ToArray();

            if (items.Length > 0) {
                foreach (AchievementInfo info in items) {
                    // Shrinks the increment so points stop exactly at the next unclaimed tier
                    // threshold. For example, currentPoints 8, t1Pts 10 and increment 5 give an
                    // increment of 2, ending at 10 points.
                    if (!info.t1claimed && info.currentPoints + increment > info.t1Pts) {
                        increment = info.t1Pts - info.currentPoints;
                    } else if (info.t1claimed && !info.t2claimed && info.currentPoints + increment > info.t2Pts) {
                        increment = info.t2Pts - info.currentPoints;
                    } else if (info.t1claimed && info.t2claimed && !info.t3claimed &&
                               info.currentPoints + increment > info.t3Pts) {
                        increment = info.t3Pts - info.currentPoints;
                    } else if (info.t3got) {
                        return;
                    }
                    info.currentPoints += increment;
                }
            }
        }

        if (updateNow) {
            UploadStat(statistic);
        }
    }

    /// <summary>
    /// Writes the tier number straight into the testXP achievement's points. It skips the tier
    /// clamping and the CustomMenu check that the other setters apply.
    /// </summary>
    internal void SetTutorialAchievement(int tier, bool updateNow = true) {
        if (dataAsset.achievements.Count > 0) {
            AchievementInfo info = dataAsset.achievements.Find(a => a.statisticName == StatName.testXP);
            if (info != null) {
                info.currentPoints = tier;
                if (updateNow) {
                    UploadStat(StatName.testXP);
                }
            }
        }
    }
    
    public void UploadStat(StatName statistic) {
        if (PlayFabClientAPI.IsClientLoggedIn()) {
            string stat = UpdateStatString(statistic);
            // An empty string means no achievement uses this statistic; UpdateStatString has
            // already logged that.
            if (stat == string.Empty) {
                return;
            }
            
            var request = new ExecuteCloudScriptRequest {
                FunctionName = "UpdatePlayerStatsByDict", // Arbitrary function name (must exist in your uploaded cloud.js file)
                FunctionParameter = new {
                    stats = stat
                },
                GeneratePlayStreamEvent = true // Optional - Shows this event in PlayStream
            };
            PlayFabClientAPI.ExecuteCloudScript(request, OnExecuteCloudFinished, OnErrorShared);
        }
    }
    
    private string UpdateStatString(StatName statistic) {
        var dict = new System.Collections.Generic.Dictionary<string, int>();
        // Only the first achievement with this statistic is sent.
        AchievementInfo info = dataAsset.achievements.Find(a => a.statisticName == statistic);
        if (info == null) {
            MonoDebug.LogError($"no achievement for statistic {statistic} found", true);
            return string.Empty;
        }
        if (info.statisticName != StatName.none) {
            if (!dict.ContainsKey(info.statisticName.ToString())) {
                dict.Add(info.statisticName.ToString(), info.currentPoints);
            }
        }
        
        return JsonConvert.SerializeObject(dict);
    }

    public void SetUserAchievementData() {
        // Status is recomputed even when offline, so local tier flags stay current whether or not
        // the save happens.
        UpdateAchievementStatus();

        if (PlayFabClientAPI.IsClientLoggedIn()) {
            // Stores two keys. AchievementStatus holds a JSON list of per-achievement tier flags
            // keyed by index. CustomAchievementStatus holds the serialized custom data, including
            // the level and settings lists and the login reward time.
            var request = new UpdateUserDataRequest() {
                Data = new Dictionary<string, string>() {
                    {
                        "AchievementStatus", JsonConvert.SerializeObject(dataAsset.achievements.ConvertAll(input => new AchievementStatus {
                            achievementIndex = input.index,
                            t1got = input.t1got,
                            t1claim = input.t1claimed,
                            t2got = input.t2got,
                            t2claim = input.t2claimed,
                            t3got = input.t3got,
                            t3claim = input.t3claimed,
                            t1watch = input.t1watch,
                            t2watch = input.t2watch,
                            t3watch = input.t3watch
                        }))
                    },
                    {
                        "CustomAchievementStatus", JsonConvert.SerializeObject(GlobalController.instance.achievements.customAchievementData)
                    }
                }
            };
            // Both callbacks only log the outcome; a failed save is not retried here.
            PlayFabClientAPI.UpdateUserData(request, (UpdateUserDataResult result) => {
                MonoDebug.Log("Successfully updated user data", true);
            }, (PlayFabError error) => {
                MonoDebug.Log("Got error setting user data", true);
                MonoDebug.Log(error.GenerateErrorReport(), true);
            });
        }
    }

    public void UpdateAchievementStatus() {
        // Order matters here. Custom counts and the login streak are set first so that
        // CheckAchievement sees them. AllAchievements runs last so it counts third tiers reached
        // during this pass.
        StatusCustomAchievements();
        LoginAchievement();
        foreach (AchievementInfo info in dataAsset.achievements) {
            CheckAchievement(info);
        }
        AllAchievements();
    }

    private void CheckAchievement(AchievementInfo info) {
        // Counts the tiers newly reached in this call, and each one adds one getAchievement point
        // to the daily quests. For example, 50 points with thresholds 10, 30 and 100 and no tiers
        // yet got sets t1got and t2got and adds 2. Tiers 2 and 3 are considered only when hasTiers
        // is set.
        int rewardCounter = 0;
        if (info.currentPoints >= info.t1Pts && !info.t1got) {
            info.t1got = true;
            rewardCounter++;
        }

        if (info.hasTiers) {
            if (info.currentPoints >= info.t2Pts && !info.t2got) {
                info.t2got = true;
                rewardCounter++;
            }

            if (info.currentPoints >= info.t3Pts && !info.t3got) {
                info.t3got = true;
                rewardCounter++;
            }
        }
        for (int i = 0; i < rewardCounter; i++) {
            DailyQuestData.Instance.AddStatistic(DailyStatName.getAchievement, 1);
        }
    }

    private void AllAchievements() {
        if (dataAsset.achievements.Count > 0) {
            // Achievement index 26 tracks how many achievements have reached tier three. Its
            // points are replaced with that count and then rechecked.
            var result = dataAsset.achievements.FindAll(x => x.t3got);
            AchievementInfo info = dataAsset.achievements.Find(x => x.index == 26);
            info.currentPoints = result.Count;
            CheckAchievement(info);
        }
    }

    private void LoginAchievement() {
        System.DateTime checkTime = GlobalController.instance.achievements.customAchievementData.loginRewardTime;
        // The span is taken before a missing time is filled in. On the first run it therefore
        // measures from DateTime.MinValue, exceeds two days and takes the reset branch.
        System.TimeSpan timeSpan = GlobalController.instance.achievements.thisLogin - checkTime;

        if (checkTime == System.DateTime.MinValue) {
            GlobalController.instance.achievements.customAchievementData.loginRewardTime = GlobalController.instance.achievements.thisLogin;
        }

        // A login one to two days after the last rewarded one raises the playLevel count by one,
        // so 1.5 days increments it. More than two days resets the count to 0. Under a day changes
        // nothing and leaves loginRewardTime as it is.
        if (timeSpan.TotalDays  >= 1 && timeSpan.TotalDays <= 2) {
            IncrementLocalStat(StatName.playLevel, 1, true);
            GlobalController.instance.achievements.customAchievementData.loginRewardTime = GlobalController.instance.achievements.thisLogin;
        } else if (timeSpan.TotalDays  > 2) {
            UpdateLocalStat(StatName.playLevel, 0, true);
            GlobalController.instance.achievements.customAchievementData.loginRewardTime = GlobalController.instance.achievements.thisLogin;
        }
    }
    
    internal void StatusCustomAchievements() {
        // Achievements 10 and 21 take their points from the lengths of levelsPlayed and
        // settingsPlayed. A list longer than the next unclaimed tier threshold is trimmed to
        // exactly that length. For example, 12 entries with t1Pts 10 gives RemoveRange(9, 2),
        // which keeps the first nine entries and the last one.
        AchievementInfo info = dataAsset.achievements.Find(x => x.index == 10);
        if (info != null) {
            if (!info.t1claimed && dataAsset.customAchievementData.levelsPlayed.Count > info.t1Pts) {
                dataAsset.customAchievementData.levelsPlayed.RemoveRange( info.t1Pts - 1, dataAsset.customAchievementData.levelsPlayed.Count - info.t1Pts);
            } else if (info.t1claimed && !info.t2claimed && dataAsset.customAchievementData.levelsPlayed.Count > info.t2Pts) {
                dataAsset.customAchievementData.levelsPlayed.RemoveRange( info.t2Pts - 1, dataAsset.customAchievementData.levelsPlayed.Count - info.t2Pts);
            } else if (info.t1claimed && info.t2claimed && !info.t3claimed && dataAsset.customAchievementData.levelsPlayed.Count > info.t3Pts) {
                dataAsset.customAchievementData.levelsPlayed.RemoveRange( info.t3Pts - 1, dataAsset.customAchievementData.levelsPlayed.Count - info.t3Pts);
            }
            info.currentPoints = dataAsset.customAchievementData.levelsPlayed.Count;
        }
        
        // Applies the same trimming to settingsPlayed for achievement 21.
        info = dataAsset.achievements.Find(x => x.index == 21);
        if (info != null) {
            if (!info.t1claimed && dataAsset.customAchievementData.settingsPlayed.Count > info.t1Pts) {
                dataAsset.customAchievementData.settingsPlayed.RemoveRange( info.t1Pts - 1, dataAsset.customAchievementData.settingsPlayed.Count - info.t1Pts);
            } else if (info.t1claimed && !info.t2claimed && dataAsset.customAchievementData.settingsPlayed.Count > info.t2Pts) {
                dataAsset.customAchievementData.settingsPlayed.RemoveRange( info.t2Pts - 1, dataAsset.customAchievementData.settingsPlayed.Count - info.t2Pts);
            } else if (info.t1claimed && info.t2claimed && !info.t3claimed && dataAsset.customAchievementData.settingsPlayed.Count > info.t3Pts) {
                dataAsset.customAchievementData.settingsPlayed.RemoveRange( info.t3Pts - 1, dataAsset.customAchievementData.settingsPlayed.Count - info.t3Pts);
            }
            info.currentPoints = dataAsset.customAchievementData.settingsPlayed.Count;
        }
    }

    internal void AddRank(int stars) {
        // A negative star count removes rank, but the total is clamped at 0, so 3 stars plus -5
        // gives 0.
        dataAsset.rankStars += stars;
        if (dataAsset.rankStars < 0) {
            dataAsset.rankStars = 0;
        }
    }

    internal int GetStatistic(StatName stat) {
        // Returns the first matching achievement's points, or -1 when no achievement uses the
        // statistic, so callers can tell that case apart from a real 0.
        AchievementInfo info = dataAsset.achievements.Find(x => x.statisticName == stat);
        if (info != null) {
            return info.currentPoints;
        }

        return -1;
    }

    /// <summary>
    /// Success and error callbacks are shared by both cloud script calls and only log the result.
    /// </summary>
    private void OnExecuteCloudFinished(ExecuteCloudScriptResult result) {
        MonoDebug.Log("execute cloud success", true);
    }

    private void OnErrorShared(PlayFabError error) {
        MonoDebug.Log(error.GenerateErrorReport(), true);
    }
}
