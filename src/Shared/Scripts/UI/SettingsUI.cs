/*
 * Serves as the abstract base for a settings screen. It forwards volume slider values to the music
 * and sound effect services and cycles the game language through the localisation service's
 * supported list. A subclass supplies the two display methods; this class pushes the player ID to
 * them every frame and the localised language name whenever the selection changes.
 * _selectedLanguageIndex is the shared position in the supported list: Start seeds it and the left
 * and right buttons move it.
 */
using Shared.Scripts.Services;
using UnityEngine;
using Zenject;
using CatGame.Scripts.Audio;
using Shared.Scripts.Services.pribevex;

/// <summary>
/// Handles all UI interactions and updates for sound, language settings
/// </summary>
namespace Shared.Scripts.UI
{
    public abstract class SettingsUI : MonoBehaviour
    {
        protected abstract void UpdateLanguageDisplay( string languageText );
        protected abstract void UpdateUserIDDisplay( string userID );

        [Inject] private ICurtains<CatCurtainsParams> _curtains;
        [Inject] private BackButtonManager _backButtonMgr;

        [Inject] protected LocalisationService _localisation;
        [Inject] protected MusicService _music;
        [Inject] protected CatSFXService _sfx;
        [Inject] private INBSService _nbs;

        private int _selectedLanguageIndex = 0;

        protected virtual void Start()
        {
            // Assumes the current language is in the supported list, since this index is later
            // used directly to read that list.
            _selectedLanguageIndex = LocalisationService.GetSupportedLanguages().IndexOf( _localisation.CurrentLanguage );

            UpdateLanguageDisplayInternal();
        }

        private void Update()
        {
            UpdateUserIDDisplay( _nbs.PlayerId );
        }

        #region UI Interactions

        public void ChangeMusicVolume( float value )
        {
            _music.SetNormalVolume( value );
        }

        public void ChangeFXVolume( float value )
        {
            _sfx.SetNormalVolume( value );
        }

        public void ShowSupport()
        {
            Debug.Log( "Support" );
        }

        public void ChangeLanguageRight()
        {
            ++_selectedLanguageIndex;

            // Loop back to beginning
            int languageCount = LocalisationService.GetSupportedLanguages().Count;
            // Wraps past the end: with three languages, index 2 moves to 3, which is not below 3,
            // so it becomes 0.
            if ( _selectedLanguageIndex >= languageCount )
                _selectedLanguageIndex = 0;

            ChangeLanguage();
        }

        public void ChangeLanguageLeft()
        {
            // From index 0 this gives -1, so with three languages the selection lands on index 2.
            --_selectedLanguageIndex;

            // Loop back to end
            if ( _selectedLanguageIndex < 0 )
                _selectedLanguageIndex = LocalisationService.GetSupportedLanguages().Count - 1;

            ChangeLanguage();
        }

        private void ChangeLanguage()
        {
            DalviTec.NMSystemLanguage newLanguage = LocalisationService.GetSupportedLanguages()[_selectedLanguageIndex];
            _localisation.SetLanguage( newLanguage );

            UpdateLanguageDisplayInternal();
        }
        #endregion

        private void UpdateLanguageDisplayInternal()
        {
            DalviTec.NMSystemLanguage newLanguage = LocalisationService.GetSupportedLanguages()[_selectedLanguageIndex];

            // The key is "language_" joined to the language value's string form, then looked up as
            // localised text.
            string languageKey = "language_" + newLanguage;
            string languageText = _localisation.GetText( languageKey );

            UpdateLanguageDisplay( languageText );
        }
    }
}
