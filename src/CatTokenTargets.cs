using System.Collections.Generic;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

// a message telling the manager that the cat token was tapped, toggle its activation
public class CatTokenTappedMsg : IGameMessage { }

// a message telling the manager that a cat token target was tapped, hide the targets and spray the token there
public class CatTokenTargetTappedMsg : IGameMessage
{
    public GameGrid.ColRow ColRow;
    public int ColRowIndex;
    public GameObject TokenTarget;

    public CatTokenTargetTappedMsg(GameGrid.ColRow colRow,int colRowIndex, GameObject tokenTarget)
    {
        ColRow = colRow;
        ColRowIndex = colRowIndex;
        TokenTarget = tokenTarget;
    }
}

/// <summary>
/// Owns the blocking token and its six move targets; it needs Mount before any other call, because
/// most methods read _gameState.
/// </summary>
public class CatTokenManager : MonoBehaviour, IGameMessageHandler
{
    [Inject] private CatSFXService _sfx;
    [SerializeField, Required] private CatTokenUI _catToken = null;
    [SerializeField, Required] private CatTokenTarget _catTokenSelectorTemplate = null;
    [SerializeField, Required] private ParticleSystem _sprayParticle = null;
    
    private readonly List<CatTokenTarget> _catTokenTargets = new List<CatTokenTarget>();
    /// <summary>
    /// Starts true, so a first SetTokenInPlay(true) returns early and changes nothing.
    /// </summary>
    private bool _inPlay = true;

    private bool _isActive = false;
    public bool tokenMoveEnabled => _isActive;

    private GameStateManager _gameState = null;

    private Tweener tokenHighlightTween = null;

    public void MoveTo(GameGrid.ColRow colRow, int colRowIndex, float delay = 0.0f) 
    {
        _catToken.MoveTo(colRow, colRowIndex, delay);
    }

    public void SetTokenInPlay(bool inPlay)
    {
        // Repeated calls with the same value skip the snap-back move and the fade.
        if (_inPlay == inPlay)
        {
            return;
        }
        
        // Before the fade, the token moves back to the blocker position held in game state, so a
        // preview position never stays on screen.
        MoveTo(_gameState.CurrentState.Current.Blocker.ColRow, _gameState.CurrentState.Current.Blocker.ColRowIndex);
        _catToken.SetInPlay(inPlay);
        _inPlay = inPlay;
    }

    public void ActivateTokenMove()
    {
        _isActive = true;
        foreach (var catTokenTarget in _catTokenTargets)
        {
            catTokenTarget.SetActive(true);
        }

        // Activating and deactivating both give the same punch and sound, so the tap feels the
        // same either way.
        UIUtils.TweenPunch(_catToken.transform, new Vector3(3, 3), 0.4f, 0.8f);
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.ButtonPress);
    }

    public void DeactivateTokenMove() 
    {
        _isActive = false;
        foreach (var catTokenTarget in _catTokenTargets)
        {
            catTokenTarget.SetActive(false);
        }

        UIUtils.TweenPunch(_catToken.transform, new Vector3(3, 3), 0.4f, 0.8f);
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.ButtonPress);
    }

    public void SetTokenSad(bool isSad)
    {
        _catToken.SetSad(isSad);
    }

    public void HighlightCatToken(bool highlightInteract)
    {
        tokenHighlightTween.Kill();
        if (highlightInteract)
        {
            // make cat pulse
            tokenHighlightTween = UIUtils.TweenPulse(_catToken.transform, 3.3f, -1, 0.5f);
        }
        else
        {
            // shake the cat token
            tokenHighlightTween = UIUtils.TweenShake(_catToken.transform, 7.0f, 10f, 0.1f, false, -1);
        }
    }

    /// <summary>
    /// Calling this before HighlightCatToken has ever run hits a null tween. The rotation and scale
    /// reset undo whatever a killed pulse or shake left behind.
    /// </summary>
    public void StopHighlightCatToken()
    {
        tokenHighlightTween.Kill();
        _catToken.transform.DOLocalRotate(Vector3.zero, 0.01f);
        _catToken.transform.DOScale(3f, 0.1f);
    }

    /// <summary>
    /// Only a human player who has played at least one spray bottle card in their cattery can open
    /// or close the targets.
    /// </summary>
    public void ToggleActivateToken()
    {
        // if it's ai's turn - don't do anything        
        var materializedState = _gameState.CurrentState.Current;
        bool isAI = materializedState.IsAI(materializedState.CurrentTurn.CurrentPlayerID);
        if (isAI)
        {
            return;
        }

        // if the player hasn't played a spray bottle card - ignore the tap
        var numSpraysPlayed = materializedState.CurrentPlayerCattery.GetItemCount(CatCardItemData.ItemType.sprayBottle);

        if (numSpraysPlayed < 1)
        {
            return;
        }

        if (_isActive)
        {
            DeactivateTokenMove();
        }
        else
        {
            ActivateTokenMove();
        }
    }

    public void PlaySprayEffect() 
    {
        // find the angle between the token and its target, we'll use it to rotate the spray FX
        var posAfterMove = CatTokenUI.CalculatePosition(_gameState.CurrentState.Current.Blocker.ColRow, _gameState.CurrentState.Current.Blocker.ColRowIndex);
        posAfterMove = transform.TransformPoint(posAfterMove);
        var diff = posAfterMove - _catToken.transform.position;
        // Atan2 gives 0 degrees for pointing right. The -90 below suggests the particle's local up
        // is its spray direction, so a target straight above gives 90 - 90 = 0.
        var zRotation = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        
        // play the spray effect at the cat token position        
        _sprayParticle.transform.eulerAngles = new Vector3(0, 0, zRotation - 90);
        _sprayParticle.transform.position = _catToken.transform.position;
        _sprayParticle.Play();
    }

    public bool HandleMessage(IGameMessage msg)
    {
        switch (msg) 
        {
            case CatTokenTappedMsg _:
                // a cat token is tapped by human player - shows the target 
                ToggleActivateToken();
                return true;

            // Returning true still marks the message as handled on the AI's turn, so it stops here
            // and goes no further.
            case CatTokenTargetTappedMsg clickMsg:
                // a move target was selected - ignore it on the ai's turn
                var materializedState = _gameState.CurrentState.Current;
                bool isAI = materializedState.IsAI(materializedState.CurrentTurn.CurrentPlayerID);
                if (isAI)
                {
                    return true;
                }

                // hide the targets if it was tapped
                DeactivateTokenMove();

                // if not the same as the current position - enqueue a spray action
                if (_catToken.ColRowIndex != clickMsg.ColRowIndex || _catToken.ColRow != clickMsg.ColRow)
                {
                    _gameState.EnqueueAction(new WaterSpray(clickMsg.ColRow, clickMsg.ColRowIndex));
                }

                return true;
            
            default:
                return false;
        }
    }

    public void Mount(GameStateManager gameStateManager)
    {
        _gameState = gameStateManager;

        // With the token turned off for this game type, no targets are created, so
        // _catTokenTargets stays empty and the activate and deactivate loops do nothing.
        if (!_gameState.CurrentState.Persistent.Config.gameType.catTokenEnabled)
        {
            _catToken.gameObject.SetActive(false);
            _catTokenSelectorTemplate.gameObject.SetActive(false);
            return;
        }

        // prepare the tokens to where we should be able to move to
        // use the template as a reference point, then hide it once
        var templateSibling = _catTokenSelectorTemplate.transform.GetSiblingIndex();

        // This makes one column target and one row target for each of indices 0 to 2, six in all.
        // Each is placed at the template's sibling index so it draws where the template sits in
        // the hierarchy.
        for (int i = 0; i < 3; i++)
        {
            var target = Instantiate(_catTokenSelectorTemplate, transform);
            target.SetActive(true);
            target.transform.SetSiblingIndex(templateSibling);
            target.Init(GameGrid.ColRow.Col, i);
            _catTokenTargets.Add(target);
            
            target = Instantiate(_catTokenSelectorTemplate, transform);
            target.SetActive(true);
            target.transform.SetSiblingIndex(templateSibling);
            target.Init(GameGrid.ColRow.Row, i);
            _catTokenTargets.Add(target);
        }
        _catTokenSelectorTemplate.gameObject.SetActive(false);

        // This hides the freshly shown targets, but it also plays the punch and the button sound
        // once during mount.
        DeactivateTokenMove();
        _catToken.Mount(gameStateManager);
    }
}
