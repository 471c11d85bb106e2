/*
 * Lists nine weapon stats; each member's integer value indexes UpgradeSettings' weapon field
 * images and descriptions.
 */
namespace Ragdoll.Upgrades
{
    public enum WeaponUpgradeField
    {
        damage,
        rate,
        spread,
        distance,
        extraBurst,
        extraShot,
        cooldown,
        bulletLifeTime,
        crabSpeed
    }
}
