/*
 * Settings overlay that slides in from the right and back out. `_isShown` guards show and hide so
 * the back-button push and pop stay paired and repeated calls do nothing. The FAQ button loads the
 * help scene additively and hides the settings panel until that help dialog finishes.
 */
using System.Collections;
using CatGame.Scripts.Audio;
using Shared.Scenes.HelpService;
using DG.Tweening;
using UnityEngine;
using Shared.Scripts;
using Sirenix.OdinInspector;
using Zenject;

public class SettingsSceneRoot : SceneRoot
{
    [Inject] private BackButtonManager _backBtnMgr;
    [Inject] private CatSFXService _sfx;
    [Inject] private SceneDirector _director;

    [SerializeField] [Required] private GameObject _settingsContainer;
    [SerializeField] [Required] private GameObject _background;
    [SerializeField] [Required] private Transform[] _punchElements;

    [SerializeField] [Required] private GameObject _settingsPanelRoot;

    private Vector3 outPos = new Vector3(600, 0);
    private Vector3 inPos = new Vector3(0, 0);

    private bool _isShown = false;

    /// <summary>
    /// Parks the container off to the side and deactivates the object only after one frame has
    /// passed.
    /// </summary>
    protected IEnumerator Start()
    {
        _settingsContainer.transform.localPosition = outPos;
        yield return null;
        gameObject.SetActive(false);
    }

    public void ShowSettings()
    {
        if (_isShown)
            return;
        _isShown = true;
        _backBtnMgr.Push(HideSettings);

        gameObject.SetActive(true);
        _background.SetActive(true);
        
        _settingsContainer.transform.localPosition = outPos;
        // Kills any running slide before starting a new one, so a quick show after hide does not
        // fight the previous tween.
        _settingsContainer.transform.DOKill();
        _settingsContainer.transform.DOLocalMove(inPos, 0.5f).SetEase(Ease.OutSine);
        UIUtils.TweenPunch(_punchElements, 0.1f, 0.4f, 1.15f);
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition);
    }

    public void HideSettings()
    {
        if (!_isShown)
            return;
        _isShown = false;
        _backBtnMgr.Pop(HideSettings);

        _background.SetActive(false);
        
        _settingsContainer.transform.DOKill();
        // The object is deactivated only when the slide-out finishes, though the background is
        // removed at once.
        _settingsContainer.transform.DOLocalMove(outPos, 0.5f).SetEase(Ease.OutSine).OnComplete(() => gameObject.SetActive(false));
    }

    public bool IsShown()
    {
        return _isShown;
    }

    public void OnFAQ()
    {
        StartCoroutine(RunFAQ());
    }

    private IEnumerator RunFAQ()
    {
        // Waits for the help scene to load before using its root.
        var loadHelp = _director.AddNewScene<HelpSceneRoot>();
        yield return loadHelp;
        
        _settingsPanelRoot.SetActive(false);
        // The settings panel stays hidden for as long as the help dialog runs.
        yield return loadHelp.Root.RunDialog();
        _settingsPanelRoot.SetActive(true);
    }
}
