/*
 * An action that carries one row index, which is zero when built empty.
 */
namespace CatGame.Scripts.Logic.Actions
{
    public class SelectStrayCat : GameAction
    {
        public int RowIdx;

        public SelectStrayCat()
        {
        }

        public SelectStrayCat(int rowIdx)
        {
            RowIdx = rowIdx;
        }
    }
}
