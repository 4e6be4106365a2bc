using UnityEngine;

namespace Shared.Scripts
{
    /// <summary>
    /// Coroutine yield that counts keepWaiting queries and ends on the query matching the requested
    /// count. With 2, the first query returns true and the second false.
    /// </summary>
    public class WaitForFrames : CustomYieldInstruction
    {
        int _frameCount = 0;
        int _targetFrames;

        public WaitForFrames( int frames )
        {
            _targetFrames = frames;
        }

        public override bool keepWaiting
        {
            get
            {
                ++_frameCount;
                return ( _frameCount == _targetFrames ) ? false : true;
            }
        }
    }
}
