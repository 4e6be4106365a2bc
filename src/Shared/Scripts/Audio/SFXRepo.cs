/*
 * Lookup tables for one game's sound effects, keyed by two enum types: compound effects name raw
 * layers plus a shared modifier, and raw effects hold the clips. A concrete subclass on the loaded
 * object supplies the enum types and the inspector fills both dictionaries; both lookups warn and
 * return null for an unknown key, which callers must handle.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

namespace Shared.Scripts.Audio
{
    /// <summary>
    /// Repository must inherit from this base - bundle should hold this script .
    /// </summary>
    public abstract class SFXRepo<TCompoundSFXEnum, TRawSFXEnum> : SerializedMonoBehaviour
        where TCompoundSFXEnum : struct, IComparable, IConvertible, IFormattable
        where TRawSFXEnum : struct ,IComparable, IConvertible, IFormattable
    {
        /// <summary>
        /// Odin serialization is needed because Unity's own serializer does not store dictionaries.
        /// </summary>
        [OdinSerialize]
        private Dictionary<TCompoundSFXEnum, CompoundSFX<TRawSFXEnum>> _soundEffects = new Dictionary<TCompoundSFXEnum, CompoundSFX<TRawSFXEnum>>();

        [OdinSerialize]
        private Dictionary<TRawSFXEnum, RawSFX<TRawSFXEnum>> _rawEffects = new Dictionary<TRawSFXEnum, RawSFX<TRawSFXEnum>>();

        public CompoundSFX<TRawSFXEnum> GetEffect(TCompoundSFXEnum effect)
        {
            if (!_soundEffects.ContainsKey(effect))
            {
                Debug.LogWarning("Attempted to play non-existent Compound effect: "+ effect);
                return null;
            }
            return _soundEffects[effect];
        }
        public RawSFX<TRawSFXEnum> GetRawEffect(TRawSFXEnum effect)
        {
            if (!_rawEffects.ContainsKey(effect))
            {
                Debug.LogWarning("Attempted to play non-existent Raw effect: "+ effect);
                return null;
            }
            return _rawEffects[effect];
        }
        
    }
}
