/*
 * Plays layered sound effects through a growing pool of AudioSources that all live on one
 * container object. LoadRoutine, run by the AsyncService sequence, loads the mixer from the
 * "audio" bundle, applies the saved volume, creates the container with its first source and
 * finally loads the repo that PlayEffect and StopEffect need. A compound effect plays each raw
 * layer on a free or new source, after exclusive rules decide whether overlapping clips are faded,
 * kept or block the new one. Volume lives in PlayerPrefs and maps logarithmically to mixer
 * decibels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;
using PlayerPrefs = UnityEngine.PlayerPrefs;
using Random = UnityEngine.Random;

namespace Shared.Scripts.Audio
{
    /// <summary>
    /// Pitch settings shared by raw and compound effects; timeComplete stays -1 unless set, and
    /// only a value above zero replaces the clip length when PlayRawEffect computes a start offset.
    /// </summary>
    public class SFXModifier
    {
        [Header("Pitch")] 
        [SerializeField] private bool _randomPitch;

        public float timeComplete = -1f;
        [SerializeField, Range(0f, 2f), HideIf("_randomPitch", true)] private float _pitch = 1f;
        [SerializeField, Range(0f, 2f), ShowIf("_randomPitch", true), ValidateInput("ValidateMinPitch", "Min Pitch must be smaller than Max Pitch")] private float _minPitch = .5f;
        [SerializeField, Range(0f, 2f), ShowIf("_randomPitch", true),ValidateInput("ValidateMaxPitch", "Max Pitch must be larger than Min Pitch")]private float _maxPitch = 1.5f;
        
        public float Pitch
        {
            get
            {
                // A random pitch is drawn on every read, inclusive of both ends, so each play of
                // an effect can sound different.
                return _randomPitch ? UnityEngine.Random.Range(_minPitch, _maxPitch) : _pitch;
            }
        }

        private bool ValidateMinPitch(float value)
        {
            return value <= _maxPitch;
        }

        private bool ValidateMaxPitch(float value)
        {
            return value >= _minPitch;
        }
    }
    
    /// <summary>
    /// Class for holding a raw, playable sound effect.
    /// </summary>
    public class RawSFX<TRawSFXEnum> where TRawSFXEnum: struct, IComparable, IConvertible, IFormattable
    {
        [Required]
        public AudioClip[] clips;
    
        /// <summary>
        /// Applied when one of this effect's own clips is already playing.
        /// </summary>
        [Header("Exclusive Mode")] 
        public ExclusiveMode selfExclusiveMode;
        /// <summary>
        /// Other raw effects whose playing clips trigger exclusiveMode below.
        /// </summary>
        [Header("")]
        public TRawSFXEnum[] exclusiveEffects;
        
        [Header("")]
        [Required]
        public SFXModifier modifier = new SFXModifier();
    
        public ExclusiveMode exclusiveMode = ExclusiveMode.StopOthers;
    }

    /// <summary>
    /// Class to hold a compound (combined) sound effect.
    /// </summary>
    public class CompoundSFX<TRawSFXEnum>
        where TRawSFXEnum : struct, IComparable, IConvertible, IFormattable
    {
        /// <summary>
        /// Every layer plays at once on its own source, with this modifier's pitch multiplied into
        /// the layer's own.
        /// </summary>
        [Required]
        public TRawSFXEnum[] layeredEffects;

        [Required]
        public SFXModifier modifier = new SFXModifier();
    }

    /// <summary>
    /// Service class for managing audio in game.
    /// </summary>
    public class SFXService<TCompoundSFXEnum, TRawSFXEnum> : AsyncService, IDisposable
        where TCompoundSFXEnum : struct, IComparable, IConvertible, IFormattable
        where TRawSFXEnum : struct, IComparable, IConvertible, IFormattable
    {
        [Inject] protected AssetBundleService _assetBundles;
        [Inject] protected CoroutineRunner _coroutineRunner;

        private AudioMixer _mixer;

        /// <summary>
        /// Every pooled source is a component on this single object, so Dispose destroying the
        /// first source's object removes them all; the pool only grows.
        /// </summary>
        private GameObject _audioSourceContainer;
        private List<AudioSource> _audioSources = new List<AudioSource>();

        /// <summary>
        /// When false, LoadRoutine exits before loading anything, leaving _mixer and _repo null;
        /// the play routine, stop and volume paths check this flag before touching them.
        /// </summary>
        private bool SFXEnabled
        {
            get { return CalmeFenGlobalSettings.EnableSFX; }
        }

        private SFXRepo<TCompoundSFXEnum, TRawSFXEnum> _repo;

        private AudioMixerGroup _sfxGroup
        {
            get { return _mixer.FindMatchingGroups("Master")[0]; }
        }

        public void Dispose()
        {
            if (CatGameGlobalSettings.AudioLogs)
                Debug.Log("#SFX# Disposing SFX audio resources");
            if (_audioSources.Count > 0)
                UnityEngine.Object.DestroyImmediate(_audioSources[0].gameObject);
        }

        /// <summary>
        /// Steps are ordered by need: the mixer must exist before volume is applied and before any
        /// source is routed to its group, and the container must exist before the first source is
        /// added to it. The repo loads last, after which playback is possible.
        /// </summary>
        protected override IEnumerator LoadRoutine()
        {
            if (!SFXEnabled)
                yield break;
        
            {
                var assetLoad = _assetBundles.LoadAssetAsync<AudioMixer>("audio", "SFXMixer");
                yield return assetLoad;
                _mixer = assetLoad.Asset;
            }
        
            SetNormalVolume(CurrentVolume);

            _audioSourceContainer = new GameObject("SFXAudioSources");
            UnityEngine.Object.DontDestroyOnLoad(_audioSourceContainer);
            // create new initial audio source
            GetFreeAudioSource();
            
            {
                var assetLoad = _assetBundles.LoadAssetAsync<GameObject>("audio", "SFXRepo");
                yield return assetLoad;
                // The component is looked up by this service's exact closed generic type, so the
                // repo subclass must use the same two enum types.
                _repo = assetLoad.Asset.GetComponent<SFXRepo<TCompoundSFXEnum, TRawSFXEnum>>();
            }

        }

        /// <summary>
        /// Returns at once; the delay and playback run on the coroutine runner.
        /// </summary>
        public void PlayEffect(TCompoundSFXEnum effect, float delay = 0f, float playPercent = 0f)
        {
            _coroutineRunner.Run(PlayEffectRoutine(effect, delay, playPercent));
        }

        private IEnumerator PlayEffectRoutine(TCompoundSFXEnum effect, float delay, float playPercent)
        {
            if (!SFXEnabled)
                yield break;
            
            yield return new WaitForSeconds(delay);
        
            if (CatGameGlobalSettings.AudioLogs)
                Debug.LogFormat("#SFX# Playing event effect: {0} (delay: {1})", effect, delay);
        
            var compoundSFX = _repo.GetEffect(effect);
            
            if (compoundSFX == null)
                yield break;

            foreach (var rawEffect in compoundSFX.layeredEffects)
            {
                PlayRawEffect(rawEffect, compoundSFX.modifier, playPercent);
            }
        }
        
        /// <summary>
        /// Plays one raw effect after applying its exclusive rules. A playing source whose clip
        /// name matches one of this effect's own clips gets selfExclusiveMode; a match with a
        /// listed exclusive effect's clip gets exclusiveMode instead. None ignores the source,
        /// PreventSelf cancels this play, and StopOthers fades the source out. Example: with
        /// selfExclusiveMode PreventSelf and one of its clips already playing, nothing new starts.
        /// </summary>
        private void PlayRawEffect(TRawSFXEnum rawSoundEffect, SFXModifier baseModifier, float playPercent)
        {
            if (CatGameGlobalSettings.AudioLogs)
                Debug.Log("#SFX# Playing raw effect: " + rawSoundEffect);
        
            var effect = _repo.GetRawEffect(rawSoundEffect);
                
            if (effect == null)
                return;

            // Exclusive Mode
            var hasExclusiveEffects = effect.exclusiveEffects != null &&
                                      effect.exclusiveEffects.Length > 0;
            var hasSelfExclusive = effect.selfExclusiveMode != ExclusiveMode.None;
                
            if (hasExclusiveEffects || hasSelfExclusive)
            {
                // get list of all exclusive effect clips
                List<AudioClip> exclusiveClips = null;
                if (hasExclusiveEffects)
                {
                    exclusiveClips = new List<AudioClip>();
                    foreach (var exclusiveEffect in effect.exclusiveEffects)
                    {
                        var exEffect = _repo.GetRawEffect(exclusiveEffect);
                        if (exEffect == null) continue;
                        exclusiveClips.AddRange(exEffect.clips);
                    }
                }
                // if the source is playing and exclusive with this effect - handle
                foreach (var audioSource in _audioSources)
                {
                    if (!audioSource.isPlaying)
                        continue;

                    // Based on (exclusive clip, exclusive mode) in EXCLUSIVE WITH determining, do what EM says. 
                    var em = ExclusiveMode.None;
                    // Clips are matched by name, so separate assets sharing a name count as the
                    // same clip.
                    if (hasSelfExclusive && effect.clips.Count(selfClip => selfClip.name == audioSource.clip.name) > 0)
                        em = effect.selfExclusiveMode;
                    if (hasExclusiveEffects && exclusiveClips.Count(exclusiveClip => exclusiveClip.name == audioSource.clip.name) > 0)
                        em = effect.exclusiveMode;

                    switch (em)
                    {
                        case ExclusiveMode.None:
                            continue;
                        case ExclusiveMode.PreventSelf:
                            // Returning here skips playback, but fades already started for earlier
                            // sources in this loop keep running.
                            return;
                        case ExclusiveMode.StopOthers:
                        {
                            if (CatGameGlobalSettings.AudioLogs)
                                Debug.Log("#SFX# Stopping clip: " + audioSource.clip);
                            // The 0.3 second fade leaves the source playing until it ends, after
                            // which it stops and its volume returns to 1, so a later reuse starts
                            // at full volume.
                            audioSource
                                .DOFade(0, .3f)
                                .OnComplete(() =>
                                {
                                    audioSource.Stop();
                                    audioSource.volume = 1;
                                });
                                // This break leaves the switch only; the loop goes on to the next
                                // source.
                                break;
                        }
                    }
                }
            }
            
            // Play Clip
            var clip = effect.clips[Random.Range(0, effect.clips.Length)];
            // Sources still fading out count as playing, so none of them is reused here.
            var audio = GetFreeAudioSource();
            ResetAudioSource(audio);
            audio.clip = clip;
            if (playPercent > 0)
            {
                // The compound's timeComplete wins over the raw one, and the clip length is used
                // when neither is above zero. Example: playPercent 0.5 with compound -1 and raw 2
                // starts at 1 second; with both unset and a 3 second clip it starts at 1.5.
                var complete = baseModifier.timeComplete > 0
                    ? baseModifier.timeComplete
                    : effect.modifier.timeComplete;
                var timeCompleteOrLength = complete > 0 ? complete : clip.length;
                audio.time = timeCompleteOrLength * playPercent;
            }

            // Both getters may draw random values; raw 1.2 times compound 0.5 gives pitch 0.6.
            var pitch = effect.modifier.Pitch * baseModifier.Pitch;
            if (pitch != audio.pitch)
            {
                audio.pitch = pitch;
            }

            audio.Play();
        }

        /// <summary>
        /// Fades out over 0.2 seconds every playing source whose clip name matches a clip of any
        /// layer of this compound effect, whichever call started that source.
        /// </summary>
        public void StopEffect(TCompoundSFXEnum effect)
        {
            if (!SFXEnabled)
                return;

            var compoundSfx = _repo.GetEffect(effect);
            if (compoundSfx == null)
                return;

            var rawSFXList = new RawSFX<TRawSFXEnum>[compoundSfx.layeredEffects.Length];

            for (int i = 0; i < compoundSfx.layeredEffects.Length; i++)
            {
                // GetRawEffect can return null here; the loop below skips those layers.
                rawSFXList[i] = _repo.GetRawEffect(compoundSfx.layeredEffects[i]);
            }
            
            foreach (var audioSource in _audioSources)
            {
                if (!audioSource.isPlaying)
                    continue;
                foreach (var sfx in rawSFXList)
                {
                    if (sfx == null) continue;
                    if (sfx.clips.Count(clip => clip.name == audioSource.clip.name) > 0)
                    {
                        audioSource
                            .DOFade(0, .2f)
                            .OnComplete(() =>
                            {
                                audioSource.Stop();
                                audioSource.volume = 1;
                            });
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first source that is not playing, otherwise adds a new source to the
        /// container routed to the Master group.
        /// </summary>
        private AudioSource GetFreeAudioSource()
        {
            AudioSource freeSource = null;
            foreach (var audioSource in _audioSources)
            {
                if (!audioSource.isPlaying)
                {
                    freeSource = audioSource;
                    break;
                }
            }

            if (freeSource == null)
            {
                if (CatGameGlobalSettings.AudioLogs)
                    Debug.Log("#SFX# Creating new audio source");
                var newSource = _audioSourceContainer.AddComponent<AudioSource>();
                newSource.outputAudioMixerGroup = _sfxGroup;
                _audioSources.Add(newSource);
                return newSource;
            }

            return freeSource;
        }

        /// <summary>
        /// Clears settings left over from a previous play, including a running fade and its volume.
        /// </summary>
        private void ResetAudioSource(AudioSource audioSource)
        {
            audioSource.DOKill();
            audioSource.pitch = 1.0f;
            audioSource.volume = 1;
            audioSource.time = 0;
        }

        /// <summary>
        /// Stored in PlayerPrefs under "sfx_volume", 0.5 when never set; only SetNormalVolume
        /// writes it.
        /// </summary>
        public float CurrentVolume
        {
            get { return PlayerPrefs.GetFloat("sfx_volume", 0.5f); }
            private set { PlayerPrefs.SetFloat("sfx_volume", value); }
        }

        public void SetNormalVolume(float value)
        {
            // The value is saved before the enabled check, so it persists even when SFX is off and
            // no mixer exists.
            CurrentVolume = value;
            
            if (!SFXEnabled)
                return;

            var maxVolume = 0f; // measured in decibels
            var minVolume = -80f; // measured in decibels
            var volumeRange = maxVolume - minVolume;
            // Maps the value onto -80..0 dB logarithmically: 0 gives -80 dB, 0.5 gives log10(6) ≈
            // 0.778 and so about -17.8 dB, 0.9 gives 0 dB, and 1 gives log10(11) ≈ 1.041, about
            // +3.3 dB.
            var normalized = Mathf.Log10(1f + value * 10f); // this should be within 0 and 1 
            var volume = normalized*volumeRange + minVolume;
            _mixer.SetFloat("masterVolume", volume);
        }
    }
}
