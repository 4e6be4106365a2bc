using AiUnityCommon;
using Shared.Scripts.Social.Leaderboards;
using Zenject;

public class CatGameLeaderboardsRoot : LeaderboardsRoot
{
    
    [Inject]
    private ICurtains<CatCurtainsParams> _curtains;

    /// <summary>
    /// Returns to the title scene without showing the cat on open.
    /// </summary>
    public void ExitToTitle()
    {
        _curtains.ChangeScene<CatSceneRoot>(new CatCurtainsParams{ showCatOnOpen = false});
    }
}
