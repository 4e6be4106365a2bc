/*
 * Shows a yes/no dialog, with an optional cancel button, as a coroutine. DialogRoutine fills the
 * labels, using the current language's font, and animates the panel in. It then waits, frame by
 * frame, until ChooseYes, ChooseNo or Cancel reports a choice to the shared AsyncTask and sets the
 * _completed flag. Finally it animates the panel out and waits for the fade, so a caller yielding
 * on the routine resumes only after the dialog has left the screen.
 */
using CatGame.Scenes.Dialogs;
using CatGame.Scripts.Audio;
using DG.Tweening;
using Shared.Scripts;
using Sirenix.OdinInspector;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ChoiceDialogRoot : SceneRoot
{
    [Inject] private LocalisationService _localisation;
    [Inject] private CatSFXService _sfx;

    [SerializeField, Required] private TMP_Text _title;
    [SerializeField, Required] private TMP_Text _message;
    [SerializeField, Required] private TMP_Text _yesLabel;
    [SerializeField, Required] private TMP_Text _noLabel;
    [SerializeField, Required] private GameObject _cancelBtn;
    [SerializeField, Required] private CanvasGroup _fade;
    [SerializeField, Required] private CanvasGroup _dialog;
    [SerializeField, Required] private Transform[] _punchElements;

    bool _completed;
    /// <summary>
    /// Assigned by DialogRoutine, so the choice methods can only report a result once the routine
    /// has started.
    /// </summary>
    AsyncTask<bool> _result;

    /// <summary>
    /// Local position where the panel starts and ends, above _inPos; the panel slides between the
    /// two.
    /// </summary>
    Vector2 _outPos = new Vector2(0, 255);
    Vector2 _inPos = new Vector2(0, 20);

    /// <summary>
    /// Deactivated at load so nothing shows until DialogRoutine activates the object.
    /// </summary>
    public void Awake() {
        gameObject.SetActive(false);
    }        
    
    public IEnumerator DialogRoutine(AsyncTask<bool> result, string title, string message, string yesStr = null, string noStr = null, bool cancellable = false) {
        _result = result;

        var currentLanguage = _localisation.m_currentLanguage;
        var font = currentLanguage.m_font;

        // Only null falls back to the localised common yes and no texts; an empty string is shown
        // as given.
        if(yesStr == null) {
            yesStr = _localisation.GetText("ui_common_yes");
        }
        if(noStr == null) {
            noStr = _localisation.GetText("ui_common_no");
        }

        _title.text = title;
        _title.font = font;
        _message.text = message;
        _message.font = font;
        _yesLabel.text = yesStr;
        _yesLabel.font = font;
        _noLabel.text = noStr;
        _noLabel.font = font;
        _cancelBtn.SetActive(cancellable);

        _fade.alpha = 0;
        _dialog.alpha = 0;
        _dialog.transform.localPosition = _outPos;
        gameObject.SetActive(true);
        // Forces layout right after activation, so the panel has its final size before the tweens
        // start in this same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_dialog.transform as RectTransform);

        _fade.DOFade(1, 0.3f);
        _dialog.DOFade(1, 0.3f);
        _dialog.transform.DOLocalMove(_inPos, 0.5f).SetEase(Ease.OutBack);
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition);
        UIUtils.TweenPunch(_punchElements, 0.05f, 0.4f, 1.15f);

        while(!_completed) {
            yield return null;
        }

        _fade.DOFade(0, 0.3f);
        _dialog.DOFade(0, 0.3f);
        _dialog.transform.DOLocalMove(_outPos, 0.2f).SetEase(Ease.InSine);
        // Matches the 0.3 second fades; the 0.2 second slide ends before them.
        yield return new WaitForSeconds(0.3f);
    }

    public void ChooseYes() {
        _result.Complete(true);
        _completed = true;
    }

    public void ChooseNo() {
        _result.Complete(false);
        _completed = true;
    }

    /// <summary>
    /// Reports cancellation to the task instead of a true or false value, and still ends the wait
    /// loop.
    /// </summary>
    public void Cancel() {
        _result.Cancel();
        _completed = true;
    }
}
