// Stand-in for the LootLocker SDK's LootLocker.Requests namespace: named by a using; nothing from it is
// used.
namespace LootLocker.Requests
{
}
