// Stand-in for UnityEngine's Time (engine not available here): game time advances by what the host passes to
// Engine.RunFrame; realtimeSinceStartup is the wall clock since start (or since Engine.Reset).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static Stopwatch _clock = Stopwatch.StartNew();
        static float _timeScale = 1f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)_clock.Elapsed.TotalSeconds;
        public static float timeScale { get => _timeScale; set => _timeScale = value < 0 ? 0 : value; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * _timeScale;
            smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
            time += deltaTime;
        }

        internal static void ResetAll()
        {
            _clock = Stopwatch.StartNew();
            _timeScale = 1f;
            time = deltaTime = smoothDeltaTime = 0;
            frameCount = 0;
        }
    }
}
