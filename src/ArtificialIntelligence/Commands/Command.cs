/*
 * Searches a bot can run: for pickups, a target, escape or LumbarZone.
 */
namespace ArtificialIntelligence.Commands
{
    internal enum Command
    {
        WeaponSearch,
        BoostSearch,
        ShieldSearch,
        FirstAidKitSearch,
        TargetSearch,
        EscapeSearch,
        LumbarZoneSearch
    }
}
