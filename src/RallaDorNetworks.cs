// CharacterManager imports this namespace; the network classes it calls (JSONPaser,
// SocketServerManager) are in the global namespace, so it holds nothing.
namespace RallaDorNetworks
{
}
