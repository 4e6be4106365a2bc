/*
 * Leaderboards screen whose exit returns to the title scene through the curtain transition, with
 * the cat hidden on open.
 */
using CatGame.Scripts;
using Shared.Scripts.Social.Leaderboards;
using Zenject;

public class CatGameLeaderboardsRoot : Shared.Scripts.Social.Leaderboards.LeaderboardsRoot
{
    
    [Inject]
    private ICurtains<CatCurtainsParams> _curtains;

    public void ExitToTitle()
    {
        _curtains.ChangeScene<CatSceneRoot>(new CatCurtainsParams{ showCatOnOpen = false});
    }
}
