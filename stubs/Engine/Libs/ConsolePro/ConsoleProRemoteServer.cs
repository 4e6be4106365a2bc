// Stand-in for Console Pro's remote log server (FlyingWormConsole3), not available here: a component with no server
// behind it; the game's log stays on the console.
using UnityEngine;

namespace FlyingWormConsole3
{
    public class ConsoleProRemoteServer : MonoBehaviour { }
}
