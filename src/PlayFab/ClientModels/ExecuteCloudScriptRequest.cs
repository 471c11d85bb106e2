/*
 * PlayFab client models for running a server-side CloudScript function by name with one parameter
 * object, with optional event generation and choice of revision. The result carries the function's
 * return value and any execution error. It also carries logs, flags for oversized results or logs,
 * the revision run, request counts, and time and memory used.
 */
using PlayFab.SharedModels;
using System;
using System.Collections.Generic;
using Object = System.Object;


namespace PlayFab.ClientModels
{

    [Serializable]
    public class ExecuteCloudScriptRequest : PlayFabRequestCommon
    {
        public string FunctionName;
        public Object FunctionParameter;
        public Nullable<Boolean> GeneratePlayStreamEvent;
        public CloudScriptRevisionOption? RevisionSelection;
        public Nullable<Int32> SpecificRevision;
    }

    [Serializable]
    public class ExecuteCloudScriptResult : PlayFabResultCommon
    {
        public Int32 APIRequestsIssued;
        public ScriptExecutionError Error;
        public double ExecutionTimeSeconds;
        public string FunctionName;
        public Object FunctionResult;
        public Nullable<Boolean> FunctionResultTooLarge;
        public Int32 HttpRequestsIssued;
        public int Revision;
        public List<LogStatement> Logs;
        public Nullable<Boolean> LogsTooLarge;
        public UInt32 MemoryConsumedBytes;
        public double ProcessorTimeSeconds;
    }

}
