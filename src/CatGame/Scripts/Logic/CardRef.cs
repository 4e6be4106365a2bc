/*
 * Wraps an integer index that only this class can set.
 */
namespace CatGame.Scripts.Logic
{
    public class CardRef
    {
        public CardRef(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }

}
