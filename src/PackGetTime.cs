/*
 * Returns the moment a pack offer began, read from the shared PlayerGlobalSettings instance, as
 * the base for the deadline check in PackSaveAsset.
 */
using Server.Time;
using System;
using UnityEngine;

public class PackGetTime : PackIsShowed
{
    public PackGetTime()
    {
        AndroidModel.AdInjectLog("xxz   PackGetTime::.ctor");
    }

    internal DateTime GetPackStarterTime(PackType type)
    {
        AndroidModel.AdInjectLog("xxz   PackGetTime::GetPackStarterTime");
        if (type == PackType.Starter)
        {
            return PlayerGlobalSettings.Instance.starterPackStart;
        }

        if (type == PackType.Master)
        {
            return PlayerGlobalSettings.Instance.masterPackStart;
        }

        // Any other pack type has no saved start and gets TimeManager.NtpTime() instead.
        return TimeManager.NtpTime();
    }
}
