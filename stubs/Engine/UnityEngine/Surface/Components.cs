// Stand-in for UnityEngine's rendering, animation, particle and 2D physics components (engine not available here): plain holders of the values the code sets.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        Color = 2,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = Color.black;
        public int cullingMask = -1;
        public float depth;
        public Rect rect = new Rect(0, 0, 1, 1);
    }

    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public class CanvasRenderer : Component
    {
        [field: NonSerialized] public Mesh mesh { get; private set; }
        [field: NonSerialized] public Rect clipRect { get; private set; }
        [field: NonSerialized] public bool hasRectClipping { get; private set; }

        public void SetMesh(Mesh newMesh) { mesh = newMesh; }
        public void Clear() { mesh = null; }
        public void EnableRectClipping(Rect rect) { clipRect = rect; hasRectClipping = true; }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private readonly System.Collections.Generic.Dictionary<string, object> _parameters =
            new System.Collections.Generic.Dictionary<string, object>();

        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        // A trigger stays set until a state transition consumes it; nothing here consumes it.
        public void SetTrigger(string name) { _parameters[name] = true; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public bool emitting = true;
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        // No trail points are recorded here, so there is nothing to clear.
        public void Clear() { }
    }

    public class ParticleSystem : Component
    {
        // Engine defaults: a 5 second looping system that emits.
        [SerializeField] private float _duration = 5f;
        [SerializeField] private bool _loop = true;
        [SerializeField] private Color _startColor = Color.white;
        [SerializeField] private bool _emissionEnabled = true;
        // Playback is runtime state: a copy of a playing system is not playing.
        [NonSerialized] private bool _playing;
        [NonSerialized] private float _playStart;

        /// <summary>
        /// A non-looping system stops counting as playing as soon as its duration has passed,
        /// whereas Unity keeps it playing until its last particles have died.
        /// </summary>
        public bool isPlaying => _playing && (_loop || Time.time - _playStart < _duration);

        public void Play() { _playing = true; _playStart = Time.time; }
        public void Stop() { _playing = false; }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }

            public MinMaxGradient startColor
            {
                get => new MinMaxGradient(_system._startColor);
                set => _system._startColor = value.color;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }

            public bool enabled { get => _system._emissionEnabled; set => _system._emissionEnabled = value; }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }

    public abstract class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        // No 2D physics world is simulated here: a line cast hits nothing.
        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) => Array.Empty<RaycastHit2D>();
    }
}
