/*
 * Fetches the current time from the PlayFab server, but only when the client is logged in and the
 * device has network reachability. The time comes back asynchronously in the callback. Otherwise
 * the method starts a PlayFab login and returns false, so the caller must retry later.
 */
using LootLocker.Requests;
using PlayFab;
using PlayFab.ClientModels;
using System;
using UnityEngine;

namespace Server.Time
{
    internal class TimeManager
    {
        internal bool ServerTime(Action<DateTime> callback)
        {
            bool serverConnectionResult = false;
            // A true return means only that the request was sent; callback runs later, and only if
            // a non-null result arrives.
            if (IsLoginIn())
            {
                PlayFabClientAPI.GetTime(new GetTimeRequest(), result => 
                { 
                    if (result != null) 
                    { 
                        callback(result.Time);
                        serverConnectionResult = true;
                        MonoDebug.LogBlue("Response from PlayFab Server was received successfully at: " + result.Time); 
                    }
                    else
                    {
                        PlayFabLogin.instance?.Login(); 
                        serverConnectionResult = false; 
                        MonoDebug.LogError("No PlayFabLogin, check connection or wait until PlayFabLogin finished!"); 
                    } 
                }, null);
                return true;
            }
            // This path is reached when logged out or offline. The login is started only if a
            // PlayFabLogin instance exists.
            PlayFabLogin.instance?.Login(); 
            MonoDebug.LogError("No PlayFabLogin, check connection or wait until PlayFabLogin finished!"); 
            return false;
        }

        internal bool IsLoginIn()
        {
            return PlayFabClientAPI.IsClientLoggedIn() && Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
