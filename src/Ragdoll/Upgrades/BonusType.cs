namespace Ragdoll.Upgrades
{
    /// <summary>
    /// The bonuses that upgrades improve: anti-gravity and jetpack time, and first aid's health.
    /// </summary>
    public enum BonusType
    {
        antiGrav,
        jetPack,
        firstAid
    }
}
