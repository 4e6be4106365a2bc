/*
 * An action for one player's cattery that starts with no diff. Reify attaches a diff, and
 * IsReified is true once a non-null diff is stored.
 */
namespace CatGame.Scripts.Logic.Actions
{
    public class SyncCattery : GameAction
    {
        public int PlayerIdx;
        public GameCattery.CatteryDiff Diff;

        public SyncCattery(int playerIdx)
        {
            PlayerIdx = playerIdx;
        }

        public void Reify(GameCattery.CatteryDiff diff)
        {
            Diff = diff;
        }

        public bool IsReified
        {
            get { return Diff != null; }
        }
    }
}
