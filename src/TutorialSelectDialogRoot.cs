/*
 * Modal dialog that lets the player pick a tutorial and returns the choice as an asynchronous
 * GameConfig result. RunDialog resets the completion flag, creates the task and starts a
 * coroutine. The coroutine animates the dialog in, waits each frame until a choice or cancel sets
 * the flag, then animates out and hides the object. The four Run…Tutorial methods and Cancel
 * resolve the task stored by the latest RunDialog call and end the wait. While the dialog is open,
 * Cancel is registered with the back-button manager, and it is removed on close.
 */
using System.Collections;
using CatGame.Scripts;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using DG.Tweening;
using Shared.Scripts;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

public class TutorialSelectDialogRoot : SceneRoot {
    [Inject]                  private BackButtonManager _backBtnMgr;
    [Inject]                  private LocalisationService _localisation;
    [Inject]                  private CatSFXService _sfx;
    [SerializeField] [Required] private CanvasGroup   _dialog;
    [SerializeField] [Required] private CanvasGroup   _fade;
    [SerializeField] [Required] private Transform     _basicCompleteIcon;
    [SerializeField] [Required] private Transform     _intermediateCompleteIcon;
    [SerializeField] [Required] private Transform     _fullCompleteIcon;
    [SerializeField] [Required] private Transform     _quickCompleteIcon;
    [SerializeField] [Required] private Transform[]   _punchElements;
    /// <summary>
    /// Set by a choice or a cancel; the coroutine polls it once per frame.
    /// </summary>
    private                             bool _complete;
    /// <summary>
    /// Task of the dialog currently shown; Cancel and RunTutorial resolve it.
    /// </summary>
    private                             AsyncTask<GameConfig> _result;
    /// <summary>
    /// Local positions: the dialog starts and ends at _outPos, 235 units above where it rests at
    /// _inPos.
    /// </summary>
    private                             Vector2 _outPos = new Vector2(0, 255);
    private                             Vector2 _inPos  = new Vector2(0, 20);

    public void Awake() {
        // Hidden until RunDialog shows it.
        gameObject.SetActive(false);
    }

    private IEnumerator RunDialogRoutine(AsyncTask<GameConfig> result) {
        _result = result;
        _backBtnMgr.Push(Cancel);
        // Reset on every open, because the previous close left both groups faded out and the
        // dialog moved away.
        _fade.alpha      = 0f;
        _dialog.alpha    = 0f;
        _dialog.transform.localPosition = _outPos;
        ToggleCompleteIcons();
        gameObject.SetActive(true);
        _fade.DOFade(1.0f, 0.3f);
        _dialog.DOFade(1.0f, 0.3f);
        // The move takes 0.5s against 0.3s fades, and OutBack overshoots slightly before settling
        // at _inPos.
        _dialog.transform.DOLocalMove(_inPos, 0.5f).SetEase(Ease.OutBack);
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition);
        UIUtils.TweenPunch(_punchElements, 0.05f);
        // Waits one frame per iteration until _complete is set.
        while (!_complete) {
            yield return null;
        }
        _fade.DOFade(0f, 0.3f);
        _dialog.DOFade(0f, 0.3f);
        _dialog.transform.DOLocalMove(_outPos, 0.2f).SetEase(Ease.InSine);
        _backBtnMgr.Pop(Cancel);
        // The wait matches the 0.3s fades, so the object is hidden only after it has faded out.
        yield return new WaitForSeconds(0.3f);
        gameObject.SetActive(false);
        yield break;
    }

    public AsyncTaskStatusT<GameConfig> RunDialog() {
        // Cleared before the coroutine starts, so a flag left set by the previous close does not
        // end the new dialog at once.
        _complete = false;
        AsyncTask<GameConfig> result = new AsyncTask<GameConfig>();
        StartCoroutine(RunDialogRoutine(result));
        return result;
    }

    public void Cancel() {
        _result.Cancel();
        _complete = true;
        // Cancelling also clears the global RunTutorial setting.
        CatGameGlobalSettings.RunTutorial = false;
    }

    private void RunTutorial(GameType type) {
        // The task is completed with a config that CreateTutorialConfig builds for the chosen game
        // type.
        _complete = true;
        GameConfig config = GameConfig.CreateTutorialConfig(type, _localisation);
        _result.Complete(config);
    }

    public void RunBasicTutorial() {
        RunTutorial(new BasicGameType());
    }

    public void RunIntermediateTutorial() {
        RunTutorial(new IntermediateGameType());
    }

    /// <summary>
    /// The advanced choice starts the full game type.
    /// </summary>
    public void RunAdvancedTutorial() {
        RunTutorial(new FullGameType());
    }

    public void RunQuickTutorial() {
        RunTutorial(new QuickTutorialGameType());
    }

    private void ToggleCompleteIcons() {
        ToggleCompleteIcon("tut_complete_basic",        _basicCompleteIcon);
        ToggleCompleteIcon("tut_complete_intermediate", _intermediateCompleteIcon);
        ToggleCompleteIcon("tut_complete_full",         _fullCompleteIcon);
        ToggleCompleteIcon("tut_complete_quick",        _quickCompleteIcon);
    }

    private void ToggleCompleteIcon(string prefsKey, Transform icon) {
        // An icon is shown when its key exists in PlayerPrefs; the stored value is never read.
        bool hasPrefs = PlayerPrefs.HasKey(prefsKey);
        icon.gameObject.SetActive(hasPrefs);
        if (hasPrefs) {
            // Shown icons grow from zero to full size over 0.5s, and the animation replays each
            // time the dialog opens.
            icon.localScale = Vector3.zero;
            icon.DOScale(1.0f, 0.5f).SetEase(Ease.OutBack);
        }
    }
    
}
