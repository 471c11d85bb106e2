/*
 * Serializable data classes for PlayFab's combined player info call, plus log, statistic and user
 * data records. They hold fields only and do no work.
 */
using System;
using PlayFab.SharedModels;
namespace PlayFab.ClientModels
{
    [Serializable]
    public class GetPlayerCombinedInfoRequest : PlayFabRequestCommon
    {
        public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
        public string PlayFabId;
    }

    [Serializable]
    public class GetPlayerCombinedInfoResult : PlayFabResultCommon
    {
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
        public string PlayFabId;
    }

    [Serializable]
    public class LogStatement
    {
        public object Data;
        public string Level;
        public string Message;
    }

    [Serializable]
    public class StatisticValue
    {
        public string StatisticName;
        public int Value;
        public uint Version;
    }

    [Serializable]
    public class UserDataRecord
    {
        public DateTime LastUpdated;
        /// <summary>
        /// Permission is nullable, so a record can leave it unset.
        /// </summary>
        public UserDataPermission? Permission;
        public string Value;
    }
}
