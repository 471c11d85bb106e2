/*
 * Records when a pack offer was first shown and checks whether its time window is still open.
 * SavePackTime stamps the current UTC time into the shared settings, sets the shown flag and
 * saves; IsHaveTime reads that stamp back through GetPackStarterTime and adds the window length.
 */
using Server.Time;
using System;
using System.Runtime.InteropServices.ComTypes;
using HyperCore;
using UnityEngine;

public class PackSaveAsset : PackGetTime
{
    private Server.Time.TimeManager timeManager;

    public PackSaveAsset()
    {
        AndroidModel.AdInjectLog("xxz   PackSaveAsset::.ctor");
        timeManager = new Server.Time.TimeManager();
    }

    internal void SavePackTime(PackType type)
    {
        AndroidModel.AdInjectLog("xxz   PackSaveAsset::SavePackTime");
        // The shown flag makes this a one-time stamp, so later calls keep the first start instead
        // of restarting the window.
        if (type == PackType.Starter && !PlayerGlobalSettings.Instance.IsStarterShowed)
        {
            SaveStarter(DateTime.UtcNow);
            return;
        }

        if (type == PackType.Master && !PlayerGlobalSettings.Instance.IsMasterShowed)
        {
            SaveMaster(DateTime.UtcNow);
        }
    }

    private void SaveStarter(DateTime dateTime)
    {
        AndroidModel.AdInjectLog("xxz   PackSaveAsset::SaveStarter");
        PlayerGlobalSettings.Instance.starterPackStart = dateTime;
        PlayerGlobalSettings.Instance.IsStarterShowed = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }

    private void SaveMaster(DateTime dateTime)
    {
        AndroidModel.AdInjectLog("xxz   PackSaveAsset::SaveMaster");
        PlayerGlobalSettings.Instance.masterPackStart = dateTime;
        PlayerGlobalSettings.Instance.IsMasterShowed = true;
        PlayerGlobalSettings.Instance.SaveToDefaultPath();
    }
        
    internal bool IsHaveTime(PackType type, float timeWorking)
    {
        AndroidModel.AdInjectLog("xxz   PackSaveAsset::IsHaveTime");
        var firstOpenStarter = GetPackStarterTime(type);
        // timeWorking is in hours: a 10:00 UTC start with 3 gives a 13:00 deadline, and time
        // remains up to and including that instant.
        var deadlineStarter = firstOpenStarter.AddHours(timeWorking);
        if (deadlineStarter.Ticks < DateTime.UtcNow.Ticks)
        {
            return false;
        }

        return true;
    }
}
