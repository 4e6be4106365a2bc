/*
 * Holds one public IEnumerator field, routine, and has no behaviour.
 */
using System.Collections;

namespace CatGame.Scripts.Logic.Actions
{
    public class GameActionProcessor
    {
        public IEnumerator routine;
    }
}
