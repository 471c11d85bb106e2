namespace Ragdoll.Roulette
{
    /// <summary>
    /// Prize groups of the roulette. The names are shown to the player ("获得 5 能量 !") and name
    /// the groups' save folders. 金币 is the coins group.
    /// </summary>
    internal enum GroupType
    {
        奖金,
        能量,
        史诗皮肤和关卡礼包,
        皮肤,
        金币,
        灵力
    }
}
