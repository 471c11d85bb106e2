/*
 * Lists the bonus values an upgrade can raise: duration and first-aid health.
 */
namespace Ragdoll.Upgrades
{
    public enum BonusUpgradeField
    {
        time,
        hitPointAid
    }
}
