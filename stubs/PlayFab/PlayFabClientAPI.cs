// Stand-in for the PlayFab client API (sign-in and game data service): sign-in succeeds locally; the
// player's user data and statistics are kept in PlayFab.json under Application.persistentDataPath;
// GetTime answers the machine's UTC time; the title's cloud function UpdatePlayerStatsByDict sets
// statistics. Each answer is delivered on the next frame, as from a server.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.SharedModels;
using UnityEngine;
using Object = UnityEngine.Object;

namespace PlayFab
{
    public class PlayFabError
    {
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            // Only the message here; PlayFab's report also holds the endpoint and the error
            // details.
            return ErrorMessage;
        }
    }

    public static class PlayFabClientAPI
    {
        static bool loggedIn;
        static readonly List<KeyValuePair<int, Action>> pending = new List<KeyValuePair<int, Action>>();
        static PlayFabAnswers answers;

        public static bool IsClientLoggedIn()
        {
            return loggedIn;
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Enqueue(() =>
            {
                PlayerRecord record = PlayerRecord.Load();
                // There is one record per machine: any custom ID signs into the stored account,
                // and the ID is only kept when the account is created, whereas PlayFab looks the
                // account up by the custom ID.
                bool create = record.PlayFabId == null;
                if (create && request.CreateAccount != true)
                {
                    Fail(errorCallback, "No account for custom ID " + request.CustomId);
                    return;
                }
                if (create)
                {
                    record.CustomId = request.CustomId;
                    record.PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
                }
                record.LastLogin = DateTime.UtcNow;
                record.Save();
                loggedIn = true;
                Debug.Log("PlayFab: signed in as " + record.PlayFabId + (create ? " (new account)" : ""));
                resultCallback?.Invoke(new LoginResult { Request = request, PlayFabId = record.PlayFabId, NewlyCreated = create });
            });
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer(request, () => new GetTimeResult { Time = DateTime.UtcNow }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer(request, () =>
            {
                PlayerRecord record = PlayerRecord.Load();
                if (request.Data != null)
                {
                    foreach (KeyValuePair<string, string> kv in request.Data)
                        record.UserData[kv.Key] = new UserDataRecord { Value = kv.Value, LastUpdated = DateTime.UtcNow, Permission = request.Permission };
                }
                if (request.KeysToRemove != null)
                {
                    foreach (string key in request.KeysToRemove)
                        record.UserData.Remove(key);
                }
                record.Save();
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer(request, () =>
            {
                // FunctionResult and the logs stay unset here, where PlayFab fills them with what
                // the cloud function returns and logs.
                ExecuteCloudScriptResult result = new ExecuteCloudScriptResult { FunctionName = request.FunctionName };
                if (request.FunctionName == "UpdatePlayerStatsByDict")
                    result.Error = UpdatePlayerStatsByDict(request.FunctionParameter);
                else
                    result.Error = new ScriptExecutionError { Error = "FunctionNotFound", Message = "No cloud function named " + request.FunctionName };
                return result;
            }, resultCallback, errorCallback);
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Answer(request, () =>
            {
                PlayerRecord record = PlayerRecord.Load();
                GetPlayerCombinedInfoRequestParams wanted = request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams();
                GetPlayerCombinedInfoResultPayload payload = new GetPlayerCombinedInfoResultPayload();
                // GetTitleData is ignored here, so no title data comes back, unlike PlayFab, which
                // returns it when asked.
                if (wanted.GetUserData)
                    payload.UserData = new Dictionary<string, UserDataRecord>(record.UserData);
                if (wanted.GetPlayerStatistics)
                {
                    payload.PlayerStatistics = new List<StatisticValue>();
                    foreach (KeyValuePair<string, int> kv in record.Statistics)
                        payload.PlayerStatistics.Add(new StatisticValue { StatisticName = kv.Key, Value = kv.Value });
                }
                if (wanted.GetPlayerProfile)
                {
                    bool showLastLogin = wanted.ProfileConstraints != null && wanted.ProfileConstraints.ShowLastLogin;
                    payload.PlayerProfile = new PlayerProfileModel { LastLogin = showLastLogin ? record.LastLogin : null };
                }
                return new GetPlayerCombinedInfoResult { PlayFabId = record.PlayFabId, InfoResultPayload = payload };
            }, resultCallback, errorCallback);
        }

        // The title's cloud function: "stats" is a JSON object of statistic name to value; each is set.
        static ScriptExecutionError UpdatePlayerStatsByDict(object functionParameter)
        {
            string stats = functionParameter == null ? null : (string)JObject.FromObject(functionParameter)["stats"];
            if (stats == null)
                return new ScriptExecutionError { Error = "JavascriptException", Message = "UpdatePlayerStatsByDict: no stats given" };
            PlayerRecord record = PlayerRecord.Load();
            foreach (KeyValuePair<string, int> kv in JsonConvert.DeserializeObject<Dictionary<string, int>>(stats))
                record.Statistics[kv.Key] = kv.Value;
            record.Save();
            return null;
        }

        static void Answer<TResult>(PlayFabRequestCommon request, Func<TResult> work, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
            where TResult : PlayFabResultCommon
        {
            Enqueue(() =>
            {
                // Not being signed in reaches the error callback a frame later here, whereas the
                // PlayFab SDK throws at once with this message.
                if (!loggedIn)
                {
                    Fail(errorCallback, "Must be logged in to call this method");
                    return;
                }
                TResult result = work();
                result.Request = request;
                resultCallback?.Invoke(result);
            });
        }

        static void Fail(Action<PlayFabError> errorCallback, string message)
        {
            PlayFabError error = new PlayFabError { ErrorMessage = message };
            if (errorCallback != null)
                errorCallback(error);
            else
                Debug.LogError("PlayFab: " + message);
        }

        static void Enqueue(Action answer)
        {
            if (answers == null)
            {
                GameObject go = new GameObject("PlayFabAnswers");
                Object.DontDestroyOnLoad(go);
                answers = go.AddComponent<PlayFabAnswers>();
            }
            pending.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
        }

        // Signed out, nothing pending.
        internal static void EndSession()
        {
            loggedIn = false;
            pending.Clear();
        }

        // Delivers the answers queued before this frame.
        internal static void DeliverPending()
        {
            List<KeyValuePair<int, Action>> due = pending.FindAll(a => a.Key != Time.frameCount);
            if (due.Count == 0)
                return;
            pending.RemoveAll(a => a.Key != Time.frameCount);
            foreach (KeyValuePair<int, Action> answer in due)
            {
                // One answer's failing callback doesn't hold back the others.
                try
                {
                    answer.Value();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    // Delivers the queued answers once per frame (kept across scene loads). It is destroyed only when the
    // engine unloads everything (quit, or a reset between tests): the session ends with it.
    internal sealed class PlayFabAnswers : MonoBehaviour
    {
        void Update()
        {
            PlayFabClientAPI.DeliverPending();
        }

        void OnDestroy()
        {
            PlayFabClientAPI.EndSession();
        }
    }

    // What the service keeps for this player, in PlayFab.json under persistentDataPath.
    internal class PlayerRecord
    {
        public string CustomId;
        public string PlayFabId;
        public DateTime? LastLogin;
        public Dictionary<string, UserDataRecord> UserData = new Dictionary<string, UserDataRecord>();
        public Dictionary<string, int> Statistics = new Dictionary<string, int>();

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayFab.json"); }
        }

        public static PlayerRecord Load()
        {
            if (!File.Exists(FilePath))
                return new PlayerRecord();
            return JsonConvert.DeserializeObject<PlayerRecord>(File.ReadAllText(FilePath));
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }
}
