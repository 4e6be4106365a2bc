// Stand-in for DragonBones' Unity runtime (skeletal animation, namespace DragonBones), not available here: an armature
// component whose animations play by the game clock only (nothing is drawn). No animation data files are read, so
// every animation named has a plain duration of DefaultDuration seconds.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class AnimationData
    {
        public const float DefaultDuration = 1f;
        public string name;
        public float duration = DefaultDuration;
    }

    /// <summary>Animation name -> data; a name not seen before gets an entry with the default duration.</summary>
    public class AnimationDataMap : Dictionary<string, AnimationData>
    {
        public new AnimationData this[string name]
        {
            get
            {
                if (!TryGetValue(name, out var data))
                {
                    data = new AnimationData { name = name };
                    Add(name, data);
                }
                return data;
            }
            set => base[name] = value;
        }
    }

    public class ArmatureData
    {
        public readonly AnimationDataMap animations = new AnimationDataMap();
    }

    public class Bone
    {
        public string name;
        public bool visible = true;
    }

    public class Armature
    {
        private readonly Dictionary<string, Bone> _bones = new Dictionary<string, Bone>();
        public readonly ArmatureData armatureData = new ArmatureData();

        public Bone GetBone(string name)
        {
            if (!_bones.TryGetValue(name, out var bone)) _bones[name] = bone = new Bone { name = name };
            return bone;
        }
    }

    public class AnimationState
    {
        internal Animation owner;
        internal float startTime;
        internal float startOffset;
        internal bool stopped;

        public string name;
        public int playTimes;
        public float duration;

        /// <summary>
        /// True once playTimes plays have run in game time at the animation's time scale (backwards from the start
        /// point when the time scale is negative); a play count of 0 or less loops and never completes.
        /// </summary>
        public bool isCompleted
        {
            get
            {
                if (stopped || playTimes <= 0) return false;
                float scale = owner != null ? owner.timeScale : 1f;
                float played = (Time.time - startTime) * System.Math.Abs(scale);
                float needed = scale >= 0f ? playTimes * duration - startOffset : startOffset + (playTimes - 1) * duration;
                return played >= needed;
            }
        }
    }

    public class Animation
    {
        /// <summary>Frames per second used to turn a frame number into a time.</summary>
        public const float FrameRate = 24f;

        public float timeScale = 1f;
        public readonly AnimationDataMap animations;
        private AnimationState _last;

        internal Animation(AnimationDataMap animations) { this.animations = animations; }

        public AnimationState Play(string animationName = null, int playTimes = -1) =>
            GotoAndPlayByTime(animationName, 0f, playTimes);

        public AnimationState GotoAndPlayByTime(string animationName, float time = 0f, int playTimes = -1)
        {
            if (animationName == null) animationName = _last != null ? _last.name : null;
            if (animationName == null) return null;
            var data = animations[animationName];
            if (_last != null) _last.stopped = true;
            _last = new AnimationState
            {
                owner = this,
                name = data.name,
                playTimes = playTimes,
                duration = data.duration,
                startTime = Time.time,
                startOffset = System.Math.Clamp(time, 0f, data.duration),
            };
            return _last;
        }

        public AnimationState GotoAndPlayByFrame(string animationName, uint frame = 0, int playTimes = -1) =>
            GotoAndPlayByTime(animationName, frame / FrameRate, playTimes);

        public void Stop()
        {
            if (_last != null) _last.stopped = true;
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        private Armature _armature;
        private Animation _animation;

        public Armature armature
        {
            get { if (_armature == null) RunAwake(); return _armature; }
        }

        public Animation dbanimation
        {
            get { if (_animation == null) RunAwake(); return _animation; }
        }

        /// <summary>Builds the armature and its animation player (again), as the component does when it wakes.</summary>
        public void RunAwake()
        {
            var old = _animation;
            _armature = new Armature();
            _animation = new Animation(_armature.armatureData.animations);
            if (old != null) _animation.timeScale = old.timeScale;
        }
    }

    /// <summary>Combines the armature's meshes into one; with nothing drawn it only keeps its flags.</summary>
    public class UnityCombineMeshs : MonoBehaviour
    {
        public bool dirty;
    }
}
