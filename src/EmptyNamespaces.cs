// Namespaces of the game that a `using` names and from which nothing is used.

namespace Pajeetah
{
}

namespace RagdollAiCharacter
{
}

namespace PreLobby
{
}

namespace HyperCore
{
}

namespace SquadEngine
{
}

namespace GlobalPlayerData
{
}

namespace PersonCharacterDesign
{
}

namespace Collect
{
}

namespace FunctionsShort
{
}

namespace DamageSystem
{
}

namespace Advertisements
{
}
