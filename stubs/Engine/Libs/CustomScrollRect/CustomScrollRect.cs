// Stand-in for CustomScrollRect, a project variant of the engine's ScrollRect (not available here): the plain
// ScrollRect stand-in; the leaderboard uses only ScrollRect members.
namespace UnityEngine.UI
{
    public class CustomScrollRect : ScrollRect { }
}
