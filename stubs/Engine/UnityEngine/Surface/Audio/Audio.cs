// Stand-in for UnityEngine's audio (engine not available here): AudioClip, AudioSource, AudioListener, and UnityEngine.Audio's AudioMixer and AudioMixerGroup; no sound is played, playback time follows Time.time.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    // A placeholder clip: a name and a length in seconds (bundle JSON field "_length").
    public class AudioClip : Object
    {
        [SerializeField] private float _length;
        public float length => _length;
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private float _volume = 1f;
        [SerializeField] private float _pitch = 1f;
        [SerializeField] private bool _loop;
        private AudioMixerGroup _outputAudioMixerGroup;

        // Playback is runtime state, not copied with the object.
        [NonSerialized] private bool _playing;
        [NonSerialized] private float _startTime;   // Time.time when playback (re)started
        [NonSerialized] private float _startOffset; // clip position at that moment
        [NonSerialized] private float _pausedTime;

        public AudioClip clip { get => _clip; set => _clip = value; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public float pitch { get => _pitch; set => _pitch = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => _outputAudioMixerGroup; set => _outputAudioMixerGroup = value; }

        // Position in the clip (seconds), advancing with Time.time at the pitch's rate while playing.
        public float time
        {
            get
            {
                if (!_playing) return _pausedTime;
                float pos = _startOffset + (Time.time - _startTime) * _pitch;
                float len = _clip != null ? _clip.length : 0f;
                if (_loop && len > 0f) pos %= len;
                return pos;
            }
            set
            {
                _pausedTime = value;
                _startOffset = value;
                _startTime = Time.time;
            }
        }

        // Playing from Play until Stop, or until the end of the clip when not looping.
        public bool isPlaying
        {
            get
            {
                if (!_playing || _clip == null) return false;
                if (_loop) return true;
                return _startOffset + (Time.time - _startTime) * _pitch < _clip.length;
            }
        }

        public void Play()
        {
            _playing = true;
            _startOffset = _pausedTime;
            _startTime = Time.time;
        }

        public void Stop()
        {
            _playing = false;
            _pausedTime = 0f;
            _startOffset = 0f;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        // Full path from the mixer's root group, e.g. "Master/Music".
        public string path { get; internal set; }
    }

    // A mixer asset. Bundle JSON fields: "groups" (group paths, e.g. ["Master", "Master/Music"]) and
    // "exposedParameters" (name -> initial value); SetFloat/GetFloat work on the exposed parameters only.
    public class AudioMixer : Object
    {
        [SerializeField] private List<string> groups = new List<string> { "Master" };
        [SerializeField] private Dictionary<string, float> exposedParameters = new Dictionary<string, float>();
        [NonSerialized] private List<AudioMixerGroup> _groupObjects;

        public bool SetFloat(string name, float value)
        {
            if (name == null || !exposedParameters.ContainsKey(name)) return false;
            exposedParameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            value = 0f;
            return name != null && exposedParameters.TryGetValue(name, out value);
        }

        // The groups whose path contains subPath, in the order listed.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (_groupObjects == null)
            {
                _groupObjects = new List<AudioMixerGroup>();
                foreach (var p in groups)
                {
                    int slash = p.LastIndexOf('/');
                    _groupObjects.Add(new AudioMixerGroup { name = slash >= 0 ? p.Substring(slash + 1) : p, path = p, audioMixer = this });
                }
            }
            return _groupObjects.FindAll(g => subPath == null || g.path.Contains(subPath)).ToArray();
        }
    }
}
