/*
 * Settings screen that fills its sliders from the base class's music and sound volumes and shows
 * the language and user id in the current language's font. It shows the log-out button only while
 * the injected Facebook service reports a login. LogOut logs out, refreshes the button and shows a
 * localised confirmation dialog.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Shared.Scripts.UI;
using Shared.Scripts.Services;
using Zenject;

public class CatGameSettingsUI : SettingsUI
{
    [SerializeField, Required]
    private TextMeshProUGUI _languageLabel;

    [SerializeField, Required]
    private Slider _musicSlider;

    [SerializeField, Required]
    private Slider _sfxSlider;

    [SerializeField, Required]
    private GameObject _logOutButton;

    [SerializeField, Required]
    private TextMeshProUGUI _userId;

    [Inject]
    private Shared.Scripts.Services.FacebookService _fb;

    [Inject]
    private DialogService _dialogs;

    protected override void Start()
    {
        // The base Start runs before the sliders read the volumes.
        base.Start();

        _musicSlider.value = _music.CurrentVolume;
        _sfxSlider.value = _sfx.CurrentVolume;

        UpdateLogoutButton();
    }

    protected override void UpdateLanguageDisplay(string languageText)
    {
        // The font is swapped only when a current language is set. Otherwise the label keeps its
        // font but still gets the new text.
        if (_localisation.m_currentLanguage != null)
        {
            _languageLabel.font = _localisation.m_currentLanguage.m_font;
        }

        _languageLabel.text = languageText;
    }

    /// <summary>
    /// Same font handling as UpdateLanguageDisplay, applied to the user id label.
    /// </summary>
    protected override void UpdateUserIDDisplay(string userID)
    {
        if (_localisation.m_currentLanguage != null)
        {
            _userId.font = _localisation.m_currentLanguage.m_font;
        }

        _userId.text = userID;
    }

    void UpdateLogoutButton()
    {
        _logOutButton.SetActive(_fb.IsLoggedIn);
    }

    public void LogOut()
    {
        _fb.Logout();
        // Reads IsLoggedIn again after Logout so the button hides. The OK dialog runs as a
        // coroutine on this component, so LogOut returns without waiting for it.
        UpdateLogoutButton();

        StartCoroutine(
            _dialogs.RunOKDialog(
                _localisation.GetText("ui_logout_confirm_title"),
                _localisation.GetText("ui_logout_confirm_message")
                )
            );
    }

}
