/*
 * Shows a single-button message dialog. RunDialogRoutine sets the title and message and their
 * current-language font, and asks an optional DialogSizeClamp child for an adjusted target
 * position. It tweens the panel in and polls each frame until CloseDialog sets the shared flag. It
 * then tweens out and waits for the fade, so callers resume once the dialog is gone.
 */
using CatGame.Scenes.Dialogs;
using CatGame.Scripts.Audio;
using DG.Tweening;
using Shared.Scripts.UI;
using Sirenix.OdinInspector;
using System.Collections;
using TMPro;
using UnityEngine;
using Zenject;

public class OKDialogRoot : SceneRoot
{
    [Inject] private CatSFXService _sfx;
    [Inject] private LocalisationService _localisation;

    [SerializeField, Required] private TMP_Text _title;
    [SerializeField, Required] private TMP_Text _message;
    [SerializeField, Required] private CanvasGroup _fade;
    [SerializeField, Required] private CanvasGroup _dialog;
    [SerializeField, Required] private Transform[] _punchElements;

    bool _completed;

    Vector2 _outPos = new Vector2(0, 255);
    Vector2 _inPos = new Vector2(0, 20);

    public void Awake() {
        gameObject.SetActive(false);
    }

    public IEnumerator RunDialogRoutine(string title, string message) {
        _title.text = title;
        _message.text = message;

        _title.font = _localisation.m_currentLanguage.m_font;
        _message.font = _localisation.m_currentLanguage.m_font;

        _fade.alpha = 0;
        _dialog.alpha = 0;

        // Activated before the clamp runs, because the clamp's layout rebuild measures this
        // hierarchy.
        gameObject.SetActive(true);

        var clampedInPos = _inPos;
        // Includes inactive children; with no clamp present, the unchanged _inPos is the target.
        var dialogClamp = GetComponentInChildren<DialogSizeClamp>(true);
        if(dialogClamp != null) {
            clampedInPos = dialogClamp.ClampSize(_inPos);
        }

        // Moved off-screen only after clamping, since ClampSize moves its target while measuring
        // and then puts the old position back.
        _dialog.transform.localPosition = _outPos;

        _fade.DOFade(1, 0.3f);
        _dialog.DOFade(1, 0.3f);
        _dialog.transform.DOLocalMove(clampedInPos, 0.5f).SetEase(Ease.OutBack);
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition);
        UIUtils.TweenPunch(_punchElements, 0.05f, 0.4f, 1.15f);

        while(!_completed) {
            yield return null;
        }

        _fade.DOFade(0, 0.3f);
        _dialog.DOFade(0, 0.3f);
        _dialog.transform.DOLocalMove(_outPos, 0.2f).SetEase(Ease.InSine);
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Ends the wait loop in RunDialogRoutine, which then plays the closing animation.
    /// </summary>
    public void CloseDialog() {
        _completed = true;
    }
}
