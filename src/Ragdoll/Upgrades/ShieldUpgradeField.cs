/*
 * Lists the shield stats that an upgrade tier can raise, each with its own value.
 */
namespace Ragdoll.Upgrades
{
    public enum ShieldUpgradeField
    {
        resistance,
        hp,
        damage,
        distance,
        reflect
    }
}
