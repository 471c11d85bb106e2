/*
 * Pack kinds a player can get: Starter and Master.
 */
using UnityEngine;
using Coffee.UIExtension;
using DailyReward;

internal enum PackType
{
    Starter,
    Master
}
