/*
 * End-of-game dialog: RunDialog titles it with the 1-based player number, fades and slides it in,
 * and waits until Close is called, either directly or through the back button it registers, then
 * animates out and deactivates.
 */
using System;
using System.Collections;
using CatGame.Scripts.Audio;
using DG.Tweening;
using Shared.Scripts.Audio;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

public class GameEndDialogRoot : SceneRoot 
{
    [Inject] private BackButtonManager _backBtnMgr;
    [Inject] private CatSFXService _sfx;
    [Inject] private LocalisationService _localisation;

    [SerializeField, Required]
    protected CanvasGroup _dialog;
    [SerializeField, Required]
    protected CanvasGroup _fade;
    [SerializeField, Required]
    protected UIBanner _title;

    [SerializeField, Required]
    private Transform[] _punchElements;
    
    private bool _complete;

    protected Vector2 _outPos = new Vector2(0, 255f);
    private Vector2 _inPos = new Vector2(0, 20f);
    
    public void Awake()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets the fade and the off-screen position without showing the object.
    /// </summary>
    protected override void Go()
    {
        _fade.alpha = 0;
        _dialog.transform.localPosition = _outPos;
    }

    public IEnumerator RunDialog(int playerIdx)
    {
        _complete = false;
        
        // Close is pushed on the back button stack for the dialog's lifetime and popped before the
        // exit wait.
        _backBtnMgr.Push(Close);
        
        _fade.alpha = 0;
        _dialog.alpha = 0;
        _dialog.transform.localPosition = _outPos;
        
        gameObject.SetActive(true);
        // Index 0 fills the {n} placeholder with 1.
        _title.SetText(_localisation.GetText("name_player_x").Replace("{n}", (playerIdx+1).ToString()));
        
        //Animate in
        _fade.DOFade(1f, 0.3f);
        _dialog.DOFade(1f, 0.3f);
        _dialog.transform.DOLocalMove(_inPos, 0.5f).SetEase(Ease.OutBack);
        
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition);
        
        UIUtils.TweenPunch(_punchElements, 0.05f, 0.4f, 1.15f);
        
        while (!_complete)
        {
            yield return null;
        }
        
        _fade.DOFade(0f, 0.3f);
        _dialog.DOFade(0f, 0.3f);
        _dialog.transform.DOLocalMove(_outPos, 0.2f).SetEase(Ease.InSine);
        
        _backBtnMgr.Pop(Close);
        
        // Waits out the 0.3 s fades before deactivating; the 0.2 s slide is already done by then.
        yield return new WaitForSeconds(0.3f);
        
        
        gameObject.SetActive(false);
        
    }

    public void Close()
    {
        _complete = true;
    }
}
