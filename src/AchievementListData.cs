/*
 * Holds the achievement list and images and a star count, and maps that count onto the entries in
 * ranks.data. GetRank finds the entry whose minStars..maxStars range holds rankStars. GetRankStars
 * turns the count into stars earned inside that rank, and GetRankSprite looks up a rank's image.
 * Reaching the last entry's maxStars acts as a cap in both rank methods, so ranks.data must not be
 * empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class AchievementListData : MonoBehaviour {
    public List<AchievementInfo> achievements;

    public AchievementImages images;

    public CustomAchievementData customAchievementData;

    internal DateTime thisLogin;

    internal int rankStars;

    public RankData ranks;

    public AchievementListData() {
        AndroidModel.AdInjectLog("xxz   AchievementListData::.ctor");
        achievements = new List<AchievementInfo>();
    }

    internal int GetRank() {
        AndroidModel.AdInjectLog("xxz   AchievementListData::GetRank");
        // At or past the last entry's maxStars the rank is fixed at 1 without searching the
        // ranges.
        if (rankStars >= ranks.data[ranks.data.Length - 1].maxStars) {
            return 1;
        }
        return Array.Find(ranks.data, x => {
            AndroidModel.AdInjectLog("xxz   AchievementListData::'<GetRank>b__6_0'");
            return (rankStars >= x.minStars && rankStars <= x.maxStars);
        }).rank;
    }

    internal int GetRankStars() {
        AndroidModel.AdInjectLog("xxz   AchievementListData::GetRankStars");
        // In the capped case the result comes from the last entry, e.g. totalStars 5 gives 4.
        if (rankStars >= ranks.data[ranks.data.Length - 1].maxStars) {
            return ranks.data[ranks.data.Length - 1].totalStars - 1;
        }
        int minStars = Array.Find(ranks.data, x => {
            AndroidModel.AdInjectLog("xxz   AchievementListData::'<GetRankStars>b__7_0'");
            // GetRank is run again for each entry tested. The result is the offset into the
            // current rank, e.g. rankStars 12 in a rank with minStars 10 gives 2.
            return x.rank == GetRank();
        }).minStars;
        return rankStars - minStars;
    }

    internal Sprite GetRankSprite(int rank) {
        AndroidModel.AdInjectLog("xxz   AchievementListData::GetRankSprite");
        return Array.Find(ranks.data, x => {
            AndroidModel.AdInjectLog("xxz   AchievementListData::'<GetRankSprite>b__8_0'");
            return x.rank == rank;
        }).img;
    }
}
