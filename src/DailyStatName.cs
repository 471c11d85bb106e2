/// <summary>
/// Counters daily quests can track, from wins and games to purchases, ads and social posts; values
/// follow declaration order, so inserting a member renumbers all after it.
/// </summary>
public enum DailyStatName
{
    wins,
    gamesPlayed,
    killWithGun,
    levelPlayed,
    charPlayed,
    coinsGot,
    buyChar,
    takeDailyReward,
    takeRoulette,
    killedByGun,
    killWithTrap,
    killLowHp,
    getAchievement,
    useTaunt,
    playLadder,
    flawless,
    useClaimX2,
    buyAltStyle,
    upgrade,
    spendDonate,
    spendCoins,
    usePremium,
    use2Spin,
    useAltTaunt,
    watchAds,
    playWithFriend,
    playMulti,
    play4Friends,
    postWin,
    postLose,
    postNews,
    postAchiev,
    getRank,
    getRankLevel,
    winMulti
}
