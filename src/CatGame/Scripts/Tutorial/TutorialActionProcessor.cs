/*
 * Holds a single public IEnumerator field, routine, with no behaviour of its own.
 */
using System.Collections;

namespace CatGame.Scripts.Tutorial
{
    public class TutorialActionProcessor
    {
        public IEnumerator routine;

        public TutorialActionProcessor() { }
    }
}
