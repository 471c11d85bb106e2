/// <summary>
/// Names of tracked player statistics; none comes first, so its value 0 is what an unset StatName
/// holds.
/// </summary>
public enum StatName
{
    none,
    level,
    testXP,
    wins,
    winStreak,
    skinsBought,
    killedInAir,
    destroyObstacle,
    takeGun,
    takeBonus,
    kill,
    coinsGot,
    taunt,
    altStyle,
    upgrade,
    donate,
    premiumDay,
    roulette,
    friendPlay,
    multiPlay,
    invite,
    postSM,
    connectAcc,
    eliteOpen,
    playLevel,
    playSetting
}
