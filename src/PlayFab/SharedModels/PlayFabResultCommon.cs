/*
 * Base result type holding the request that produced it, plus custom data.
 */
namespace PlayFab.SharedModels
{
    public class PlayFabResultCommon
    {
        public PlayFabRequestCommon Request;
        public object CustomData;
    }
}
