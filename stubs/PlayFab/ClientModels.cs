// Stand-in for the PlayFab client model classes that src/PlayFab does not hold (plain data).
using System;
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    [Serializable]
    public class LoginWithCustomIDRequest : PlayFabRequestCommon
    {
        public string CustomId;
        public bool? CreateAccount;
    }

    [Serializable]
    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
        public bool NewlyCreated;
    }

    [Serializable]
    public class GetTimeRequest : PlayFabRequestCommon
    {
    }

    [Serializable]
    public class GetTimeResult : PlayFabResultCommon
    {
        public DateTime Time;
    }

    [Serializable]
    public class UpdateUserDataResult : PlayFabResultCommon
    {
    }

    [Serializable]
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetTitleData;
        public bool GetUserData;
        public bool GetPlayerStatistics;
        public bool GetPlayerProfile;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    [Serializable]
    public class GetPlayerCombinedInfoResultPayload
    {
        public List<StatisticValue> PlayerStatistics;
        public Dictionary<string, UserDataRecord> UserData;
        public PlayerProfileModel PlayerProfile;
    }

    [Serializable]
    public class PlayerProfileViewConstraints
    {
        public bool ShowLastLogin;
    }

    [Serializable]
    public class PlayerProfileModel
    {
        public DateTime? LastLogin;
    }

    [Serializable]
    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
    }

    // Named by the model classes in src/PlayFab; no value is used.
    public enum CloudScriptRevisionOption
    {
    }

    public enum UserDataPermission
    {
    }

    public enum SubscriptionProviderStatus
    {
    }
}
