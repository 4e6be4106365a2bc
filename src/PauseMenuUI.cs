/*
 * Links a pause menu's music and sound-effect sliders to their services and sets the header text
 * key according to whether the tutorial is running.
 */
using CatGame.Scripts.Audio;
using Shared.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Zenject;

public class PauseMenuUI : MonoBehaviour
{
    [Inject] private MusicService _music;
    [Inject] private CatSFXService _sfx;
    
    [SerializeField, Required] private TextLocalizer _headerTextLocaliser;
    [SerializeField, Required] private Slider _musicSlider;
    [SerializeField, Required] private Slider _sfxSlider;

    private void Start()
    {
        // The sliders are seeded from the services only once, in Start; the two Change methods
        // pass values straight to SetNormalVolume.
        _musicSlider.value = _music.CurrentVolume;
        _sfxSlider.value = _sfx.CurrentVolume;
    }

    public void ChangeMusicVolume(float value)
    {
        _music.SetNormalVolume(value);
    }

    public void ChangeFXVolume(float value)
    {
        _sfx.SetNormalVolume(value);
    }
    
    public void OnShow()
    {
        if (CatGameGlobalSettings.RunTutorial)
            _headerTextLocaliser.SetKey("quit_tutorial_title");
        else
            _headerTextLocaliser.SetKey("paused_title");
    }

    public void OnHide()
    {
    }
}
