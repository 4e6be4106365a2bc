/*
 * Loads a music mixer and the title and in-game music prefabs from the "audio" bundle during the
 * AsyncService load sequence, and creates an AudioListener, keeping all three objects alive across
 * scene loads. PlayTrack plays one track and stops the other. Volume is kept in PlayerPrefs and
 * mapped logarithmically to mixer decibels, and Dispose destroys what was created.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace Shared.Scripts.Services
{
    public class MusicService : AsyncService, IDisposable
    {
        public enum Track
        {
            Title,
            Ingame
        }

        [Inject] private AssetBundleService _assetBundles;

        private AudioMixer _mixer;

        private AudioSource _titleMusic;
        private AudioSource _ingameMusic;
        /// <summary>
        /// Created by this service on its own object rather than found in a scene.
        /// </summary>
        private AudioListener _listener;

        /// <summary>
        /// When false, LoadRoutine exits at once and neither the mixer nor any object exists;
        /// PlayTrack and SetNormalVolume check this first, and Dispose's null checks cover it.
        /// </summary>
        private bool MusicEnabled
        {
            get { return CalmeFenGlobalSettings.EnableMusic; }
        }

        private AudioMixerGroup _musicGroup
        {
            get { return _mixer.FindMatchingGroups("Master")[0]; }
        }

        /// <summary>
        /// Only objects this service created are destroyed; the null checks also cover a load that
        /// never ran or stopped early.
        /// </summary>
        public void Dispose()
        {
            Debug.Log("Disposing audio resources");
            // destroy music clips
            if (_titleMusic != null)
            {
                UnityEngine.Object.DestroyImmediate(_titleMusic.gameObject);
            }
            if (_ingameMusic != null)
            {
                UnityEngine.Object.DestroyImmediate(_ingameMusic.gameObject);
            }
            // destroy audio listener
            if (_listener != null)
            {
                UnityEngine.Object.DestroyImmediate(_listener.gameObject);
            }
        }
        /// <summary>
        /// The mixer must load before the volume is applied and before either music source is
        /// routed to its Master group.
        /// </summary>
        protected override IEnumerator LoadRoutine()
        {
            if (!MusicEnabled)
                yield break;
            {
                var go = new GameObject("Audiolistener");
                UnityEngine.Object.DontDestroyOnLoad(go);
                _listener = go.AddComponent<AudioListener>();
            }
            {
                var assetLoad = _assetBundles.LoadAssetAsync<AudioMixer>("audio", "MusicMixer");
                yield return assetLoad;
                _mixer = assetLoad.Asset;
                SetNormalVolume(CurrentVolume);
            }

            {
                var assetLoad = _assetBundles.LoadAssetAsync<GameObject>("audio", "title");
                yield return assetLoad;
                // The loaded prefab is instantiated and kept across scene loads; its root must
                // carry the AudioSource.
                var musicGo = UnityEngine.Object.Instantiate(assetLoad.Asset);
                UnityEngine.Object.DontDestroyOnLoad(musicGo);
                _titleMusic = musicGo.GetComponent<AudioSource>();
            }

            _titleMusic.outputAudioMixerGroup = _musicGroup;

            {
                var assetLoad = _assetBundles.LoadAssetAsync<GameObject>("audio", "ingame");
                yield return assetLoad;
                var musicGo = UnityEngine.Object.Instantiate(assetLoad.Asset);
                UnityEngine.Object.DontDestroyOnLoad(musicGo);
                _ingameMusic = musicGo.GetComponent<AudioSource>();
            }

            _ingameMusic.outputAudioMixerGroup = _musicGroup;
        }

        /// <summary>
        /// Exactly one track plays afterwards; since AudioSource.Play restarts a playing clip,
        /// asking for the current track starts it over.
        /// </summary>
        public void PlayTrack(Track i_nextTrack)
        {
            if (!MusicEnabled)
                return;

            switch (i_nextTrack)
            {
                case Track.Title:
                    _titleMusic.Play();
                    _ingameMusic.Stop();
                    break;
                case Track.Ingame:
                    _titleMusic.Stop();
                    _ingameMusic.Play();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("i_nextTrack", i_nextTrack, null);
            }
        }

       
        /// <summary>
        /// Stored under "music_volume", 0.5 when never set.
        /// </summary>
        public float CurrentVolume
        {
            get { return PlayerPrefs.GetFloat("music_volume", 0.5f); }
            private set { PlayerPrefs.SetFloat("music_volume", value); }
        }

        public void SetNormalVolume(float value)
        {
            CurrentVolume = value;

            if (!MusicEnabled)
                return;
            
            var maxVolume = 15f; // that's measured in decibels 
            var minVolume = -80f; // that's measured in decibels 
            var volumeRange = maxVolume - minVolume; // that's measured in decibels 
            // The range here is 95 dB: 0 gives -80 dB, 0.5 gives about 0.778 × 95 - 80 ≈ -6.1 dB,
            // and 0.9 gives +15 dB.
            var normalized = Mathf.Log10(1f + value * 10f); // this should be within 0 and 1 
            var volume = normalized*volumeRange + minVolume;
            _mixer.SetFloat("masterVolume", volume);
        }
    }
}
