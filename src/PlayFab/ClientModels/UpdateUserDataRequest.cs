/*
 * PlayFab request for writing player data: key-value pairs to set, keys to remove, and an optional
 * permission.
 */
using PlayFab.SharedModels;
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{

    [Serializable]
    public class UpdateUserDataRequest : PlayFabRequestCommon
    {
        public Dictionary<string, string> Data;
        public List<string> KeysToRemove;
        public UserDataPermission? Permission;
    }

}
