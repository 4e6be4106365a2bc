/*
 * Shows a 3x3 grid of card views taken from a fixed pool and turns pointer drags into row, column
 * or single-card selections. Init must run before Mount: Init creates the card array and hides the
 * template, and Mount builds the pool from that template, lays out the cards already in the game
 * state and subscribes to the input panel. SpawnCards later deals newly drawn cards from the deck
 * view into their slots. Drag updates and drag ends reach HandleMessage as messages. Each update
 * runs DrawGridLine, which linecasts to pick a start card and an adjacent card. A completed line
 * queues a SelectRowCol action on the controller and animates the taken cards together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using static CatGame.Scripts.Logic.GameGrid;
using CatGame.Scripts.Logic.Helpers;
using CatGame.Scripts.UI.Decks;
using DG.Tweening;
using Shared.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Random = UnityEngine.Random;

public class CatGrid : MonoBehaviour, IGameMessageHandler
{
    [Inject]
    private LocalisationService _localisation;

    [Inject]
    private CatSFXService _sfx;

    [Inject]
    private DiContainer _diContainer;
    
    [ SerializeField,Sirenix.OdinInspector.Required] private CatGridCard CardTemplate;

    [ SerializeField,Sirenix.OdinInspector.Required] public GameDeckUI _gameDeck;
    [ SerializeField,Sirenix.OdinInspector.Required] public CardPreview _cardPreview;
    [ SerializeField,Sirenix.OdinInspector.Required] public Transform _cardContainer;
    [ SerializeField,Sirenix.OdinInspector.Required] public CatGridInputPanel _inputPanel;
    
    [ SerializeField,Sirenix.OdinInspector.Required] private TrailRenderer _mouseTrail;
    [ SerializeField,Sirenix.OdinInspector.Required] private ParticleSystem _mouseParticles;
    [ SerializeField,Sirenix.OdinInspector.Required] private PlayerColourData _playerColours;

    private CatGameController _controller;

    private GameStateManager _gameState;
    /// <summary>
    /// Card views indexed as [GridX, GridY]; empty slots stay null. DeactivateNextFrame reads this
    /// array to decide whether a new pool card stays visible.
    /// </summary>
    public CatGridCard[,] _cards;
    [ SerializeField,Sirenix.OdinInspector.Required] private PlayerColourBackground _gridBackground;

    /// <summary>
    /// Direction of the current line selection. It is None both when nothing is selected and when
    /// SelectOnly has chosen a single card, which it stores in _currentStartCard.
    /// </summary>
    private ColRow _currentColRow = ColRow.None;
    private CatGridCard _currentStartCard;
    /// <summary>
    /// Card the drag last reached inside the chosen line, or the start card in the single-card
    /// case. It is the pivot the other cards gather onto in AnimateTakeCards.
    /// </summary>
    private CatGridCard _lastSelectedCard;
    
    /// <summary>
    /// True between the first drag update and the line-complete message. The first update of each
    /// drag uses it to reset the mouse trail.
    /// </summary>
    private bool _dragging = false;

    private bool _interactive;

    public void SpawnCards(IEnumerable<GameGrid.Spawn> toSpawn)
    {
        float delay = 0f;

        float maxStartRotation = 2f;
        float maxStartOffset = 2.5f;

        // Picks one card by index whose rotation is always negated, which breaks up the sign
        // pattern. The int overload excludes the upper bound, so the index is always a valid
        // position in the spawn list.
        var patternIndex = Random.Range(0, toSpawn.Count());
        float previousRotation = 0f;
        
        var cards = new GameCard[toSpawn.Count()];

        var count = 0;
        foreach (var spawn in toSpawn)
        {
            var coord = spawn.coord;
            var gameCard = _gameState.CurrentState.Persistent.Registry.GetCard(spawn.card);
            
            var cardData = gameCard.Data;

            // Rotation comes in half-degree steps from 0 to 2. The absolute value of the previous
            // rotation is added, and anything above 2 wraps back by 2. Example: previous 1.5 and a
            // roll of 1.0 give 2.5, which wraps to 0.5, and because the previous value was
            // positive it becomes -0.5.
            var rotation = Mathf.Round(UnityEngine.Random.Range(0f, maxStartRotation) * 2f) / 2f;
            rotation += Mathf.Abs(previousRotation);

            if (rotation > maxStartRotation)
            {
                rotation = rotation - maxStartRotation;
            }

            // After a positive rotation the next one is negative, so tilts tend to alternate.
            // After a negative or zero rotation the sign stays positive unless this is the pattern
            // card.
            if (previousRotation > 0f || count == patternIndex)
            {
                rotation = -rotation;
            }
            
            // Each axis gets a random offset in quarter-unit steps between -2.5 and 2.5.
            var offset = new Vector3(
                Mathf.Round(UnityEngine.Random.Range(-maxStartOffset, maxStartOffset) * 4f) / 4f,
                Mathf.Round(UnityEngine.Random.Range(-maxStartOffset, maxStartOffset) * 4f) / 4f,
                Mathf.Round(UnityEngine.Random.Range(-maxStartOffset, maxStartOffset) * 4f) / 4f
            );
            
            previousRotation = rotation;
            var gridPos = CalculateGridPosition(coord);

            var card = GetPooledCard();
            card.gameObject.SetActive(true);
            
            // The card starts at the deck's transform and then moves to its slot. Each card's
            // delay is 0.1s later than the previous one, so the move, the flip and the draw sound
            // are staggered across the spawn.
            _gameDeck.SetCardTransformOnDeck(card);
            card.Init(coord.X, coord.Y, cardData, _gameState, _localisation, Sfx, rotation, offset);
            
            card.TransitionToGrid(gridPos, delay, (card) =>
            {
                // The callback reads _interactive when the transition ends, so a SetInteractive
                // call made during the move still takes effect. Until then the card is kept
                // non-interactive.
                card.interactable = _interactive;
            });

            card.Flip(0.5f, delay);

            card.interactable = false;
            _cards[card.GridX, card.GridY] = card;
            
            cards[count] = gameCard;
            
            Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.CardDraw,delay);
            delay += 0.1f;
            
            count++;
        }
        
        // The event carries the game cards in spawn order. An empty spawn list still raises it,
        // with an empty array.
        GameEventHandler.TriggerEvent(new CardsDrawnEvent { cards = cards });
    }

    private void CreateCardPool()
    {
        // Pool size is the grid deck's initial size. No more cards are created later, so
        // GetPooledCard cycles through this fixed set.
        var deckState = _gameState.CurrentState.Current.GridDeck;

        var poolSize = deckState.InitialSize;

        for (int i = 0; i < poolSize; i++)
        {
            CreateEmptyCard();
        }
        
        // The template is destroyed once the pool is built. Mount therefore cannot build a second
        // pool from it.
        DestroyImmediate(CardTemplate.gameObject);
    }

    /// <summary>
    /// Each new card is active for one frame, so it can run its setup, and is then hidden at the
    /// end of that frame, unless the grid has taken it by then.
    /// </summary>
    private void CreateEmptyCard()
    {
        var newCard = _diContainer.InstantiatePrefab(CardTemplate, _cardContainer).GetComponent<CatGridCard>();
        
        newCard.PreInit();
        newCard.gameObject.SetActive(true);
        
        StartCoroutine(DeactivateNextFrame(newCard.gameObject));
    }

    IEnumerator DeactivateNextFrame(GameObject target)
    {
        yield return new WaitForEndOfFrame();
        // Flattens the 2D array to test membership. A card that Mount or SpawnCards placed in the
        // grid during that frame stays active.
        if (!_cards.Cast<CatGridCard>().Contains(target.GetComponent<CatGridCard>()))
            target.SetActive(false);
    }

    private CatGridCard GetPooledCard()
    {
        // Round-robin pooling: the first child of the container is handed out and moved to the
        // end. This relies on the container holding only pool cards, and on the grid having fewer
        // live cards than the pool.
        var card = _cardContainer.GetChild(0).GetComponent<CatGridCard>();
        card.transform.SetAsLastSibling();
        
        return card;
    }
    
    public static Vector3 CalculateGridPosition(GameGrid.GridCoord coord)
    {
        return CalculateGridPosition(coord.X, coord.Y);
    }

    public static Vector3 CalculateGridPosition(int x, int y)
    {
        // Slot origin in container-local units, with columns 105 apart and rows 140 apart.
        // Example: (0,0) maps to (-100,-140), (1,1) to (5,0) and (2,2) to (110,140).
        return new Vector3(x * 105f - 100f, y * 140f - 140f, 0f);
    }

    public CatGridCard[] GetColRowCards(CatGridCard startCard, ColRow colRow)
    {
        // For a column the X is fixed and the index walks Y from 0 to 2. For a row the Y is fixed
        // and the index walks X. Entries are in grid order and may be null for empty slots.
        var rowOrCol = colRow == ColRow.Col ? startCard.GridX : startCard.GridY;
        var toSelectCardObjects = new CatGridCard[3];
        
        for (int index = 0; index < 3; index++)
        {
            toSelectCardObjects[index] = _cards[colRow == ColRow.Col ? rowOrCol : index, colRow == ColRow.Col ? index : rowOrCol];
        }
        
        return toSelectCardObjects;
    }

    public void ClearSelect(bool playSound = true)
    {
        CatGridCard[] selectedColRow = null;
        
        if (_currentColRow != ColRow.None)
        {
            selectedColRow = GetColRowCards(_currentStartCard, _currentColRow);
        }
        
        for (int x = 0; x < 3; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                if (_cards[x,y] == null)
                    continue;
                
                // Plays a sound for each card that is currently selected. With a line active, the
                // pitch step comes from how many cards in that line are still selected.
                if (_cards[x,y].isSelected && playSound)
                {
                    if(selectedColRow != null)
                        PlayCardSelectSound(selectedColRow, false);
                    else
                        Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.SelectRowColOne);
                }
                
                _cards[x,y].SetSelected(false, 0);
            }
        }
        
        _currentColRow = ColRow.None;
        _currentStartCard = null;
        _lastSelectedCard = null;
        
        // Resets all three selection fields and removes any blocked-line highlight, so the next
        // drag starts from a clean state.
        _controller.GetDelegate().StopHighlightBlockedSelection();
    }
    
    public void SelectOnly(CatGridCard card)
    {
        _controller.GetDelegate().StopHighlightBlockedSelection();
        
        CatGridCard[] selectedColRow = null;
        
        if (_currentColRow != ColRow.None)
        {
            selectedColRow = GetColRowCards(_currentStartCard, _currentColRow);
        }
        
        for (int x = 0; x < 3; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                if (_cards[x,y] == null)
                    continue;
                
                var select = card == _cards[x, y];
                
                //disable sound effects if the card has already been deselected
                if (select != _cards[x, y].isSelected)
                {
                    if(selectedColRow != null)
                        PlayCardSelectSound(selectedColRow, select);
                    else
                        Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.SelectRowColOne);
                }

                _cards[x, y].SetSelected(select, 0);
            }
        }
        
        _currentColRow = ColRow.None;
        // Records a single-card selection: there is no direction, but the card is kept as the
        // start card for a later line.
        _currentStartCard = card;
    }
    
    public void Select(CatGridCard start, ColRow colRow, bool faded)
    {
        var toSelectCardObjects = GetColRowCards(start, colRow);

        for (int x = 0; x < 3; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                if (_cards[x,y] == null)
                    continue;
                
                var select = false;
                var delay = 0f;
                
                if (colRow == ColRow.Row)
                {
                    // The delay is the distance from the start card along the line, so the
                    // selection spreads outward from the start. Cards being deselected get the
                    // same distance-based delay.
                    delay = Mathf.Abs(x - start.GridX);
                    select = y == start.GridY;
                }
                else
                {
                    delay = Mathf.Abs(y - start.GridY);
                    select = x == start.GridX;
                }

                //disable sound effects if the card has already been selected
                if (select != _cards[x, y].isSelected)
                {
                    // The sound is played before this card's state is set, so PlayCardSelectSound
                    // counts the line as it was before the change.
                    PlayCardSelectSound(toSelectCardObjects, select);
                }

                // The faded flag is passed straight through. DrawGridLine sets it when the line is
                // blocked by a cat token.
                _cards[x, y].SetSelected(select, delay, faded);
            }
        }
        
        _currentColRow = colRow;
        _currentStartCard = start;
    }

    public void PlayCardSelectSound(CatGridCard[] selectedColRow, bool selecting)
    {
        // Counts the selected cards in the line and plays the sound at SelectRowColOne plus that
        // count. This relies on the enum members after SelectRowColOne being consecutive. Example
        // when selecting with one card already selected: count 1 gives the next sound with zero
        // delay.
        var totalGridSelected = selectedColRow.Count(card => card != null && card.isSelected);
        var delayMultiplier = totalGridSelected - 1;
        
        // When deselecting, the count is lowered by one and the delay is inverted. Example: three
        // selected gives count 2, sound One+2 and delay 0; two selected gives One+1 with a 0.1s
        // delay.
        if (!selecting)
        {
            totalGridSelected--;
            delayMultiplier = 2 - totalGridSelected;
        }

        var soundEffectId = (int)CatSFXRepo.EventSoundEffect.SelectRowColOne + totalGridSelected;
        
        Sfx.PlayEffect((CatSFXRepo.EventSoundEffect)soundEffectId, 0.1f * delayMultiplier);
    }

    private void DrawGridLine(CatGridDragLine line)
    {
        // Uses 2D physics, so card colliders along the whole segment from the drag start to the
        // current pointer are returned.
        var raycastHits = Physics2D.LinecastAll(line.StartPoint, line.EndPoint);

        ColRow detectedNextLine = ColRow.None;
        
        if (raycastHits.Length == 0 && line.StartCard == null)
        {
            ClearSelect();
            return;
        }
        
        if (line.StartCard == null)
        {
            // When the line has no start card yet, the first hit that belongs to a card becomes
            // the start card. It is stored on the line message itself.
            line.StartCard = raycastHits.Select(hit => hit.transform.GetComponentInParent<CatGridCard>()).FirstOrDefault(card => card != null);
        }
        
        CatGridCard detectedNextCard = null;
        
        foreach (var raycastHit in raycastHits)
        {
            // Only hits whose transform is a direct child of the card container count. Colliders
            // on other objects are skipped.
            if (raycastHit.transform == null || raycastHit.transform.parent != _cardContainer)
                continue;

            var card = raycastHit.transform.GetComponentInParent<CatGridCard>();

            if (card == null)
                continue;

            // Records the last valid card hit, whether or not it is adjacent. The adjacency checks
            // below only decide the direction.
            detectedNextCard = card;
            
            int xDiff = Math.Abs(card.GridX - line.StartCard.GridX);
            int yDiff = Math.Abs(card.GridY - line.StartCard.GridY);
            
            // Only a direct neighbour sets the direction, and diagonal neighbours are ignored.
            // Example: start (0,1) with hits on (1,1) and then (2,1) gives Row from the first hit;
            // (2,1) is then the last card and lies in that row, so it becomes _lastSelectedCard.
            if (xDiff == 1 && yDiff == 0)
            {
                detectedNextLine = ColRow.Row;
            }

            if (xDiff == 0 && yDiff == 1)
            {
                detectedNextLine = ColRow.Col;
            }
        }
        
        if(detectedNextLine == ColRow.None)
        {
            //higher up the stack, try to detect if it's a single
            SelectOnly(line.StartCard);
            _lastSelectedCard = line.StartCard;
        }
        else
        {
            // A line blocked by a cat token is still shown, but faded and with a blocked
            // highlight. The release step rejects it.
            var blockedByCatToken = GridHelpers.BlockedByCatToken(_gameState.CurrentState, detectedNextLine, line.StartCard.Coord);
            Select(line.StartCard, detectedNextLine, blockedByCatToken);
            if (blockedByCatToken)
            {
                _controller.GetDelegate().HighlightBlockedSelection(detectedNextLine);
            }
            
            var lineCards = GetColRowCards(line.StartCard, detectedNextLine);

            if (lineCards.Contains(detectedNextCard))
            {
                _lastSelectedCard = detectedNextCard;
            }
        }
    }

    /// <summary>
    /// Gathers the other cards of the line onto the pivot card. Each one ends 10 units from the
    /// pivot for every grid step of distance along the line's axis, moving over 0.2s and placed
    /// behind the pivot in draw order. Example: with the pivot at x=1 (local x 5), the x=0 card
    /// moves to -5 and the x=2 card to 15.
    /// </summary>
    public void AnimateTakeCards(CatGridCard selectedCard, ColRow colRow)
    {
        var toSelectCardObjects = GetColRowCards(selectedCard, colRow);

        for (int index = 0; index < toSelectCardObjects.Length; index++)
        {
            var overlapOffset = 0;
            
            if (toSelectCardObjects[index] == selectedCard || toSelectCardObjects[index] == null)
            {
                continue;
            }
            
            if (colRow == ColRow.Row) {
                overlapOffset = (toSelectCardObjects[index].GridX - selectedCard.GridX);
            }
            else {    
                overlapOffset = (toSelectCardObjects[index].GridY - selectedCard.GridY);
            }

            overlapOffset *= 10;
            
            var posAfterSelected = toSelectCardObjects[index].transform.localPosition;
            
            if (colRow == ColRow.Row) {
                posAfterSelected.x = (selectedCard.transform.localPosition.x + overlapOffset);
            }
            else if (colRow == ColRow.Col) {
                posAfterSelected.y = (selectedCard.transform.localPosition.y + overlapOffset);
            }

            toSelectCardObjects[index].transform.DOLocalMove(posAfterSelected, 0.2f);
            toSelectCardObjects[index].transform.SetSiblingIndex(selectedCard.transform.GetSiblingIndex() - 1);
        }
        
        Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.CardPreviewOpened);
    }

    IEnumerator ResetMouseTrail() {
        // Turns emission off for two frames, then clears the old points, so points from the
        // previous drag are removed before the trail draws again.
        _mouseTrail.emitting = false;
        
        yield return new WaitForFrames(2);
        
        _mouseTrail.emitting = true;
        _mouseTrail.Clear();
    }

    public bool HandleMessage(IGameMessage msg)
    {
        // Returns true for every message type handled here, including ones ignored because of
        // state, and false for anything else.
        switch (msg)
        {
            case GridCardPointerDown mouseDown:
            {
                mouseDown.Card.SetTapped(true);
                return true;
            }
            
            case GridCardPointerUp mouseUp:
            {
                mouseUp.Card.SetTapped(false);
                return true;
            }
            
            case PreviewGridCardMsg previewCardMsg:
            {
                if (_currentStartCard != null)
                {
                    ClearSelect();
                }
                
                // The close callback raises the closed event, which pairs with the open event
                // raised just after.
                _cardPreview.ShowGridCard(previewCardMsg.cardObject, previewCardMsg.cardData, ()=>
                {
                    GameEventHandler.TriggerEvent(new ToggleGridPreviewEvent { card = previewCardMsg.cardData, isOpen = false });
                });
                
                GameEventHandler.TriggerEvent(new ToggleGridPreviewEvent { card = previewCardMsg.cardData, isOpen = true });
                return true;
            }

            case CatGridDragLine line:
            {
                // The drag is consumed but does nothing while input is off or a preview is open.
                if (!_interactive || _cardPreview.IsShown())
                {
                    return true;
                }
                
                DrawGridLine(line);

                //change mouse colour to player colour
                var currentPlayerID = _gameState.CurrentState.Current.CurrentTurn.CurrentPlayerID;
                
                //only change the style if not ai
                if(!_gameState.CurrentState.Current.IsAI(currentPlayerID))
                {
                    // Trail and particle colour come from the current player's panel colour at 0.6
                    // alpha. On AI turns the previous colour is kept.
                    var colour = _playerColours.catteryTopPanelColours[_gameState.CurrentState.Current.CurrentTurn.CurrentPlayerID];
                    colour.a = 0.6f;
                    
                    _mouseTrail.startColor = colour;
                    _mouseTrail.endColor = colour;
                    
                    var main = _mouseParticles.main;
                    main.startColor = colour;
                }

                _mouseTrail.transform.position = line.EndPoint;

                if (!_dragging)
                {
                    StartCoroutine(ResetMouseTrail());                 
                }
                
                var emission = _mouseParticles.emission;
                
                // Emission is switched off when each line completes. Here, on the first update of
                // a new drag, stopping and replaying the system clears old particles before
                // emission resumes.
                if (!emission.enabled)
                {
                    //hack to ensure particle system cleared if stopping
                    _mouseParticles.Stop();
                    emission.enabled = true;
                    _mouseParticles.Play();
                }
                
                _dragging = true;
                return true;
            }
            
            case CatGridLineComplete _:
            {
                // Particles and the drag flag are reset before the interactivity check, so they
                // stop even when the release is ignored.
                var emission = _mouseParticles.emission;
                emission.enabled = false;
                _dragging = false;
                
                if (!_interactive || _cardPreview.IsShown())
                {
                    return true;
                }
                
                if (_currentColRow != ColRow.None)
                {
                    // The cat-token check runs again on release. A blocked line is cleared and the
                    // invalid-move highlight plays as a coroutine.
                    var blockedByCatToken = GridHelpers.BlockedByCatToken(_gameState.CurrentState, _currentColRow, _currentStartCard.Coord);
                    if (blockedByCatToken)
                    {
                        var blockedColRow = _currentColRow;
                        ClearSelect();
                        StartCoroutine(_controller.GetDelegate().HighlightInvalidMove(blockedColRow));
                        return true;
                    }
                    
                    // If the controller refuses the action, the selection is cleared. Otherwise
                    // the cards stay selected and only the tracking fields are reset.
                    var actionRes = _controller.QueueAction(new SelectRowCol(_currentStartCard.Coord, _currentColRow));

                    if (!actionRes)
                    {
                        ClearSelect();
                        return true;
                    }

                    AnimateTakeCards(_lastSelectedCard, _currentColRow);
                    
                    _currentColRow = ColRow.None;
                    _currentStartCard = null;
                }
                else
                {
                    ClearSelect();
                }

                return true;
            }

        }
        
        return false;
    }

    public void Init()
    {
        _interactive = true;
        // Creates the card array that Mount and SpawnCards fill. It must exist before any pool
        // card's end-of-frame check runs.
        _cards = new CatGridCard[3,3];

        CardTemplate.gameObject.SetActive(false);
    }

    public CatSFXService Sfx
    {
        get => _sfx;
        set => _sfx = value;
    }

    public void SetInteractive(bool interactive)
    {
        _interactive = interactive;

        for (int x = 0; x < 3; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                if (_cards[x,y] == null)
                    continue;

                // Cards still moving to the grid are skipped. Their transition callback applies
                // the value when they arrive.
                if (_cards[x, y].transitioningToGrid)
                {
                    continue;
                }
                
                _cards[x, y].interactable = _interactive;
            }            
        }
    }

    public bool IsPreviewShown()
    {
        return _cardPreview.isActiveAndEnabled;
    }

    public void HighlightDeck()
    {
        // Stops any running deck tweens first, so repeated calls restart the shake instead of
        // stacking it.
        _gameDeck.transform.DOKill();
        
        UIUtils.TweenShake(_gameDeck.transform, 2f, 4f, 30f, true);
        
    }
    
    public void StopHighlightDeck()
    {
        _gameDeck.transform.DOKill();
        // Also undoes any rotation the shake leaves behind, returning the deck to zero over 0.1s.
        _gameDeck.transform.DOLocalRotate(Vector3.zero, 0.1f);
    }

    
    public void HighlightGridRowCol(ColRow colRow, int index)
    {
        for (int i = 0; i < 3; i++)
        {
            // The index is the fixed row for Row and the fixed column for Col. Each card pulses
            // endlessly, starting 0.2s after the previous one, until StopHighlightGridCards.
            var card = _cards[colRow == ColRow.Row ? i : index, colRow == ColRow.Row ? index : i];
            card.transform
                .DOScale(1.05f, 0.5f)
                .SetDelay(0.2f * (i+1))
                .SetLoops(-1, LoopType.Yoyo);
        }
    }
    
    public void HighlightGridCard(CatGridCard card, bool highlightInteract)
    {

        if (highlightInteract)
        {        
            card.transform
                .DOScale(1.05f, 0.5f)
                .SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            // Used when the card cannot be interacted with: a shake instead of the endless pulse.
            UIUtils.TweenShake(card.transform, 2f, 3f, 0.1f);
        }
    }
    
    public void StopHighlightGridCards()
    {
        foreach (var card in _cards)
        {
            if(card == null)
                continue;
            
            // DOKill stops every tween on the card's transform, not only the highlight ones, and
            // the card then eases back to scale 1.
            card.transform.DOKill();
            card.transform.DOScale(1f, 0.1f);
                
        }
    }
    
    private void OnInputPanelDrawGridLine(CatGridDragLine line)
    {
        // Drag events from the input panel go through HandleMessage, so they get the same
        // interactivity and preview checks as messages from elsewhere.
        HandleMessage(line);
    }
    
    private void OnInputPanelEndGridLine()
    {
        HandleMessage(new CatGridLineComplete());
    }

    public void Mount(GameStateManager gameStateManager, CatGameController controller)
    {
        _gameState = gameStateManager;
        _controller = controller;

        _cardPreview.Mount(_gameState);
        
        CreateCardPool();
        
        for (int x = 0; x < 3; x++)
        {
            for (int y = 0; y < 3; y++)
            {
                var gridCoord = new GameGrid.GridCoord(x,y);
                var pos = CalculateGridPosition(gridCoord);

                // A pooled card is rotated out for every slot, including empty ones. For an empty
                // slot it is left inactive and unused.
                var card = GetPooledCard();
                
                var gameCard = gameStateManager.CurrentState.Current.Grid.GetCard(x, y);

                if (gameCard == null)
                {
                    continue;
                }

                card.gameObject.SetActive(true);
                
                card.transform.localScale = Vector3.one;
                card.transform.localPosition = pos;
                
                // Cards already in the state are placed directly at their slot, at full scale and
                // face up, without the deal animation.
                card.Init(gridCoord.X, gridCoord.Y, gameCard.Data, gameStateManager, _localisation, Sfx, 1f);
                card.SetFacing(true);

                _cards[card.GridX, card.GridY] = card;
            }    
        }

        _gridBackground.Mount(gameStateManager);
        
        // Subscribing here means drag input is only handled after the state and controller fields
        // are set.
        _inputPanel.onDrawGridLine += OnInputPanelDrawGridLine;
        _inputPanel.onGridLineComplete += OnInputPanelEndGridLine;
    }

    IEnumerator FlashRoutine()
    {
        float delay = 0f;
        
        for (int x = 0; x < 3; x++)
        {
            // Walks each column from the top row down, 0.05s apart. Example: (0,2) at 0, (0,1) at
            // 0.05, (0,0) at 0.1, then (1,2) at 0.15.
            for (int y = 2; y >= 0; y--)
            {
                var card = _cards[x, y];
                if(card == null)
                    continue;
                    
                card.Flash(delay);
                delay += 0.05f;
            }
        }
        // All flashes are scheduled before the first yield, so the routine finishes in the frame
        // it starts.
        yield return null;
    }

    public void Flash()
    {
        StartCoroutine(FlashRoutine());
    }
}
