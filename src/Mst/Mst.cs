// Namespace that APEvent_Lobby_DungeonRaidTop takes in; it uses no type of it.
namespace Mst
{
}
