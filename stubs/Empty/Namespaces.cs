// Stand-in for outside libraries that a `using` in the game names and from which nothing is used
// (Hovl particle effects, Coffee UI effects, EZ Camera Shake, Master Audio, Unity's player loop):
// empty namespace declarations.
namespace Hovl
{
}

namespace Coffee.UIExtension
{
}

namespace EZCameraShake
{
}

namespace DarkTonic.MasterAudio
{
}

namespace UnityEngine.PlayerLoop
{
}
