// Stand-in for PlayFab's shared request base class, and its PlayFab.Internal namespace (nothing from
// it is used).
namespace PlayFab.SharedModels
{
    public class PlayFabRequestCommon
    {
    }
}

namespace PlayFab.Internal
{
}
