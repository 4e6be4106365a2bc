using System.Collections;
using System.Collections.Generic;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public class CatteryScrollList : MonoBehaviour, IGameMessageHandler
{
    // 
    // REFERENCES (set by Zenject):
    // 
    [Inject] DiContainer _diContainer;
    [Inject] LocalisationService _localisation;
    [Inject] CatSFXService _sfx;
    [Inject] BackButtonManager _backBtnMgr;

    // 
    // MY MONOBEHAVIOUR REFERENCES (prefab references):
    // 
    // Content is now located in: ScrollView/Viewport/Content
    [SerializeField, Required] Transform _listContainer;
    [SerializeField, Required] CatteryCat _catTemplate;
    [SerializeField, Required] GameObject _catSection;
    [SerializeField, Required] GameObject _toy1Section;
    [SerializeField, Required] GameObject _toy2Section;
    [SerializeField, Required] GameObject _toy3Section;
    [SerializeField, Required] GameObject _costumeSection;
    [SerializeField, Required] Transform _catContainer;
    [SerializeField, Required] Transform _toy1Container;
    [SerializeField, Required] Transform _toy2Container;
    [SerializeField, Required] Transform _toy3Container;
    [SerializeField, Required] Transform _costumeContainer;
    [SerializeField, Required] TextMeshProUGUI _catScoreLabel;
    [SerializeField, Required] TextMeshProUGUI _toy1ScoreLabel;
    [SerializeField, Required] TextMeshProUGUI _toy2ScoreLabel;
    [SerializeField, Required] TextMeshProUGUI _toy3ScoreLabel;
    [SerializeField, Required] TextMeshProUGUI _costumeScoreLabel;
    [SerializeField, Required] GameObject EmptyCatteryUI;

    // Public - set by intermediary at creation
    [SerializeField, Range(0, 3)]
    public int PlayerIndex;


    private bool _isShown;
    // The original parent of the card prefab
    private ScrollRect _parentScrollRect;
    private Transform[] _containers;
    private Transform[] _toyContainers;
    private GameStateManager _gameStateManager;
    private int _lastTurnNum;

    // CATTERY LIST DRAGGING
    private List<GameObject> newCards = new List<GameObject>();
    private List<GameCatteryCard> catOrder = new List<GameCatteryCard>();
    private GridLayoutGroup _activeGrid;
    private RectTransform _activeGridTransform; // Cached local variable for the target grid rect (instead of continual calling of activeGrid.GetComponent<RectTransform>())
    private float _activeGridSlotWidth;
    private float _activeGridSlotHeight;
    private int _activeGridNumXSlots;
    private Transform _origCardParent;
    private Dictionary<CatteryCat, Vector3> _cardPositions = new Dictionary<CatteryCat, Vector3>();

    /// <summary>
    /// Reads through the game state on every access, so it needs Mount to have run first.
    /// </summary>
    private GameCattery MyCattery => _gameStateManager.CurrentState.Current.Players[PlayerIndex].Cattery;

    // PUBLIC PROPERTIES:
    public CatSFXService Sfx
    {
        set => _sfx = value;
        get => _sfx;
    }

    // 
    // GENERIC MONOBEHAVIOUR INTERFACE:
    // 

    // At start, we can't use the parent pointer, at all.  It's null.
    // To set the parent pointer, we wait for the Mount() call, which 
    //	gives us our parent pointer as an argument.
    // And then we ONLY execute the rest of our setup items in Mount()
    // 		AFTER the parent pointer has been checked as valid.

    // Awake() is for local initialization ONLY
    private void Awake()
    {
        _catSection.SetActive(false);
        _toy1Section.SetActive(false);
        _toy2Section.SetActive(false);
        _toy3Section.SetActive(false);

        // The template is hidden and moved under this object so it never counts among a
        // container's cards.
        _catTemplate.gameObject.SetActive(false);

        _catTemplate.transform.SetParent(transform, false);

        // Set to false beneath a cat has been purchased
        EmptyCatteryUI.SetActive(true);

        _containers = new Transform[]
        {
            _catContainer,
            _toy1Container,
            _toy2Container,
            _toy3Container,
            _costumeContainer,
        };
        _toyContainers = new Transform[]
        {
            _toy1Container,
            _toy2Container,
            _toy3Container,
        };
        _parentScrollRect = GetComponentInParent<ScrollRect>();

        _costumeSection.GetComponentInChildren<UIBanner>().UpdateText(sameFrame: false);
    }

    // Mount() - the Start()-equivalent for UI scripts:
    public void Mount(GameStateManager gameStateManager)
    {
        _gameStateManager = gameStateManager;

        // The costume section is shown only when the game config enables costumes.
        _costumeSection.SetActive(_gameStateManager.CurrentState.Persistent.Config.gameType.costumesEnabled);

        // call UpdateGridFromState() here or from the Intermediary, after this returns
        CreateCardPool();
    }

    public void AddCatToGrid(CatCardData catData)
    {
        Transform containerToAddTo = _catContainer;
        switch (catData.Type)
        {
            case CatCardData.CardType.cat:
            case CatCardData.CardType.stray:
                _catSection.gameObject.SetActive(true);
                containerToAddTo = _catContainer;
                break;
            case CatCardData.CardType.costume:
                _costumeSection.gameObject.SetActive(true);
                containerToAddTo = _costumeContainer;
                break;
            case CatCardData.CardType.toy:
                // Find open toy container
                foreach (Transform toyContainer in _toyContainers)
                {
                    CatteryCat foundCat = FindCardByID(catData.Id.Id, toyContainer);
                    if (foundCat == null)
                    {
                        toyContainer.parent.gameObject.SetActive(true);
                        containerToAddTo = toyContainer;
                        break;
                    }
                }

                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        // Pooled cards start inactive at the front of each container. Every card taken from the
        // pool is moved to the end, so while free cards remain, child 0 is the next unused one.
        var newCat = containerToAddTo.GetChild(0);
        newCat.SetAsLastSibling();

        var cattery = MyCattery;
        GameCatteryCard card = cattery.GetCardById(catData.Id);

        newCat.gameObject.SetActive(true);
        newCat.GetComponent<CatteryCat>().Init(PlayerIndex, card, _gameStateManager, _localisation, Sfx);
        EmptyCatteryUI.SetActive(false);

        // Cards gained while the list is shown animate at once. Otherwise they are queued and
        // animated by HighlightNewCards the next time visibility changes.
        if (_isShown) // Highlight cats obtained outside of cattery shopping state
        {
            // The card shrinks to half size in 0.1s, then springs back to full size over 0.8s with
            // an elastic ease.
            newCat.transform.DOScale(0.5F, .1F).SetEase(Ease.Linear).OnComplete(() => { newCat.transform.DOScale(Vector3.one, .8F).SetEase(Ease.OutElastic); });
        }
        else // Highlight cats obtained during cattery shopping state
        {
            // A new turn ID means the earlier highlight batch belongs to an old turn, so it is
            // dropped before this card is queued.
            if (_lastTurnNum != _gameStateManager.CurrentState.Current.CurrentTurn.TurnId)
            {
                newCards.Clear(); // If we are starting the State Machine from Shopping, clear the list
            }

            newCards.Add(newCat.gameObject);
        }
        _lastTurnNum = _gameStateManager.CurrentState.Current.CurrentTurn.TurnId;
    }

    private void HighlightNewCards()
    {
        foreach (GameObject newCard in newCards)
        {
            // Queued cards grow from zero to 0.6 in 0.1s, then spring to full size over 0.7s.
            newCard.transform.localScale = Vector3.zero;
            newCard.transform.DOScale(new Vector3(0.6F, 0.6F, 0.6F), .1f).SetEase(Ease.Linear).OnComplete(() => { newCard.transform.DOScale(Vector3.one, .7F).SetEase(Ease.OutElastic); });
        }
        newCards.Clear(); // Clear highlight cats after unfocusing from Cattery  
    }

    public void SetShown(bool isShown)
    {
        // Runs on a change in either direction, showing or hiding. Repeated calls with the same
        // value don't replay the queue.
        if (_isShown != isShown) // If state is changing
        {
            HighlightNewCards();
        }

        _isShown = isShown;
    }

    // update all cat card food displays
    public void UpdateCatDisplays()
    {
        foreach (Transform child in _catContainer.transform)
        {
            var cat = child.gameObject.GetComponent<CatteryCat>();
            if (cat == null)
            {
                continue;
            }

            cat.FoodPanel.UpdateDisplay();
        }
    }

    private void Update()
    {
        // Nothing is scored before Mount provides the state manager.
        if (_gameStateManager == null)
        {
            return;
        }

        if (_catSection.gameObject.activeInHierarchy)
        {
            _catScoreLabel.text = Scoring.CalcCatsScore(_gameStateManager.CurrentState, PlayerIndex, true).Score.ToString();
        }

        if (_costumeSection.gameObject.activeInHierarchy)
        {
            _costumeScoreLabel.text
                = Scoring.CalcCostumeScore(_gameStateManager.CurrentState, PlayerIndex).Score.ToString();
        }

        if (_toy1Section.gameObject.activeInHierarchy)
        {
            // Toy sections 1 to 3 read toySets 0 to 2 in order.
            _toy1ScoreLabel.text = Scoring.GetToySetScore(MyCattery.toySets[0].Count).ToString();
        }

        if (_toy2Section.gameObject.activeInHierarchy)
        {
            _toy2ScoreLabel.text = Scoring.GetToySetScore(MyCattery.toySets[1].Count).ToString();
        }

        if (_toy3Section.gameObject.activeInHierarchy)
        {
            _toy3ScoreLabel.text = Scoring.GetToySetScore(MyCattery.toySets[2].Count).ToString();
        }
    }

    // HighlightCard() - plays a different animation depending on whether the highlight is interactive

    public void HighlightCard(string ID, bool interactHighlight)
    {
        CatteryCat pulsatingCard = FindCardByID(ID);
        if (pulsatingCard == null)
        {
            return;
        }

        if (interactHighlight)
        {
            // -1 loops the pulse until StopHighlightCards kills it.
            UIUtils.TweenPulse(pulsatingCard.transform, 1.1f, -1, 0.5f);
        }
        else
        {
            UIUtils.TweenShake(pulsatingCard.transform, 2, 4, 30, true, -1);
        }
    }

    public void StopHighlightCards()
    {
        foreach (Transform container in _containers)
        {
            foreach (Transform cardTransform in container)
            {
                // DOKill stops the endless highlight loops before the card eases back to zero
                // rotation and full scale.
                cardTransform.DOKill();
                cardTransform.DOLocalRotate(Vector3.zero, .1F);
                cardTransform.DOScale(1f, .1f);
            }
        }
    }

    private CatteryCat FindCardByID(string ID)
    {
        foreach (Transform container in _containers)
        {
            CatteryCat result = FindCardByID(ID, container);
            if (result != null)
            {
                return result;
            }
        }

        return null;
    }

    private CatteryCat FindCardByID(string ID, Transform container)
    {
        foreach (Transform card in container)
        {
            // Inactive children are unused pool cards, so they never match an ID.
            if (!card.gameObject.activeSelf)
            {
                continue;
            }

            var catteryCard = card.GetComponent<CatteryCat>();
            if (catteryCard == null)
            {
                continue;
            }

            if (catteryCard.CardData.Id.Id == ID)
            {
                return catteryCard;
            }
        }

        return null;
    }

    // create a bunch of empty cards that will never be shown, and reused when needed
    private void CreateCardPool()
    {
        // When not in the tutorial, only the "Cat" and "Costume" collections get pooled cards. In
        // the tutorial, cards are sorted by type instead. Each card gets as many copies as its
        // deck holds for the current player count.
        foreach (var cardCollection in _gameStateManager.CatRepo.GridCards)
        {
            Transform container = null;

            if (!CatGameGlobalSettings.RunTutorial)
            {
                if (cardCollection.Name == "Cat")
                {
                    container = _catContainer;
                }
                else if (cardCollection.Name == "Costume")
                {
                    container = _costumeContainer;
                }

                if (container == null)
                {
                    continue;
                }
            }

            foreach (var card in cardCollection.Cards)
            {
                if (CatGameGlobalSettings.RunTutorial)
                {
                    container = null;

                    if (card.Type == CatCardData.CardType.cat)
                    {
                        container = _catContainer;
                    }
                    else if (card.Type == CatCardData.CardType.costume)
                    {
                        container = _costumeContainer;
                    }

                    if (container == null)
                    {
                        continue;
                    }
                }

                int numInDeck = card.CountPerDeck(_gameStateManager.CurrentState.Persistent.PlayerCount);
                for (var count = 0; count < numInDeck; count++)
                {
                    CreateEmptyCard(container);
                }
            }
        }

        // create regular cats AND strays
        for (var i = 0; i < 3; i++)
        {
            CreateEmptyCard(_catContainer);
        }

        // toys
        for (var i = 0; i < 5; i++)
        {
            CreateEmptyCard(_toy1Container);
        }

        for (var i = 0; i < 5; i++)
        {
            CreateEmptyCard(_toy2Container);
        }

        for (var i = 0; i < 5; i++)
        {
            CreateEmptyCard(_toy3Container);
        }
    }

    private void CreateEmptyCard(Transform targetContainer)
    {
        var tempCat = _diContainer.InstantiatePrefab(_catTemplate, targetContainer).GetComponent<CatteryCat>();
        tempCat.PreInit();
        // The card must be activated once, even though it starts out unused, so its setup runs. It
        // is only hidden again a frame later.
        tempCat.gameObject.SetActive(true); // VITALLY IMPORTANT - Even operational cards need to be ACTIVATED and DEACTIVATED so they are properly instantiated.
        StartCoroutine(DeactivateNextFrame(tempCat.gameObject)); // DEACTIVATE next frame (calling SetActive(false) too soon will prevent its proper operation)
    }

    private IEnumerator DeactivateNextFrame(GameObject target)
    {
        // Waiting for the end of the frame lets this frame's activation work finish before the
        // card is hidden.
        yield return new WaitForEndOfFrame();
        target.SetActive(false);
    }

    // 
    // CARD REORDERING:
    // 
    // Set the parameter cat's card reorder mode active / not active
    //	NOTE: this function also sets ALL cards in target cat's columne to reorder mode, as well
    //	(that's the way the game works and was designed)
    public void SetReorderModeEnabled(CatteryCat target, bool enabled)
    {
        // Without this early return, a repeated call would push or pop the back-button handler
        // twice and leave the stack unbalanced.
        if (enabled == target.IsReordering())
        {
            return;
        }

        if (enabled && !target.IsReordering())
        {
            // The back button can leave reorder mode. The handler is pushed on enable and popped
            // on disable, so the two always pair up.
            _backBtnMgr.Push(DisableAllReorderMode);
        }
        else if (!enabled && target.IsReordering())
        {
            _backBtnMgr.Pop(DisableAllReorderMode);
        }

        // Reorder mode applies to every card in the target's container, not just the target.
        foreach (Transform sibling in target.transform.parent)
        {
            CatteryCat cat = sibling.GetComponent<CatteryCat>();
            cat.SetReorderModeEnabled(enabled);
        }
    }

    public void SetAllReorderModeEnabled(bool enabled)
    {
        foreach (Transform container in _containers)
        {
            if (container.transform.childCount == 0)
            {
                continue;
            }

            // Child 0 stands in for the whole container, because SetReorderModeEnabled affects all
            // of its siblings anyway.
            SetReorderModeEnabled(container.transform.GetChild(0).GetComponent<CatteryCat>(), enabled);
        }
    }

    // Called by the BackButtonManager when we exit Reorder Mode back to the main menu scene.
    private void DisableAllReorderMode()
    {
        SetAllReorderModeEnabled(false);
    }


    // SyncCatsFromLogic
    /////////////////////
    // Sync the cats in the UI to the cats in the logic.
    // This is called from a cattery command.  Sets the ordering of cats to match
    //	the game logic - something the UI does not do all by itself when it reports
    //	a reordering error (beyond just inserting and removing blank cards)
    public void SyncCatsFromLogic()
    {
        // Walks the logic order and moves each matching active card to the end, so the active
        // cards follow the inactive pool children in logic order.
        for (int i = 0; i < MyCattery.Cats.Count; i++)
        {
            GameCatteryCard logicCard = MyCattery.Cats[i];
            for (int j = 0; j < _catContainer.transform.childCount; j++)
            {
                Transform trans = _catContainer.transform.GetChild(j);

                // Skips pool cards, which have no logic counterpart.
                if (!trans.gameObject.activeInHierarchy)
                {
                    continue;
                }

                CatteryCat thisCard = trans.gameObject.GetComponent<CatteryCat>();
                if (thisCard.CardData == logicCard.Data)
                {
                    _catContainer.transform.GetChild(j).SetAsLastSibling();
                    break;
                }
            }
        }

        // And then update the positions properly.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_catContainer.transform as RectTransform);
    }

    // SyncCatsToLogic():
    // Syncs the current order of the active cat cards to the cattery logic.
    public void SyncCatsToLogic()
    {
        // Only active cards are sent to the game state, so pool cards never appear in the order.
        catOrder.Clear();
        for (var i = 0; i < _catContainer.transform.childCount; i++)
        {
            Transform childTrans = _catContainer.transform.GetChild(i);

            if (!childTrans.gameObject.activeInHierarchy)
            {
                continue;
            }

            var childComponent = childTrans.gameObject.GetComponent<CatteryCat>();

            catOrder.Add(childComponent.Card);
        }

        MyCattery.UpdateCatOrder(catOrder);
    }

    // MOUSE EVENTS
    // ------------

    // OnCardBeginDrag() - handle the incoming mouse drag
    private void OnCardBeginDrag(CatteryCat card, PointerEventData eventData)
    {
        // When not reordering, the drag is passed to the parent ScrollRect so the list still
        // scrolls.
        if (!card.IsReordering())
        {
            _parentScrollRect.OnBeginDrag(eventData);
            return;
        }


        // Store the card's original parent (in a member variable), so we can return it at the end of the drag.
        _origCardParent = card.CardObject.transform.parent;

        // Then, set the contents of the card as a child of the LIST,
        //	so that all cards are visible during the drag.
        // (setting worldPositionStays to true so that object doesn't resize to match the scale of the prefab's parent)
        card.CardObject.transform.SetParent(_listContainer.transform, true);

        // Delay causes issues with the highlight colour on BroadUIBanner, so use another method to update text
        UIBanner banner = card.CardObject.GetComponentInChildren<UIBanner>();
        banner.UpdateText(sameFrame: false);

        // Local variables that are updated to the BCURRENT
        var grid = card.transform.parent.GetComponent<GridLayoutGroup>();
        // The grid measurements are cached per grid, so dragging again in the same grid keeps them
        // and the saved positions.
        if (grid == _activeGrid)
        {
            return;
        }

        // If we change grids, only then do we refresh these
        _activeGrid = grid;
        _activeGridTransform = _activeGrid.transform as RectTransform;
        // A slot is the cell plus its padding. For example, a 100-wide cell with 10 padding on
        // each side gives a 120-wide slot, and a 500-wide grid then fits (int)(500/120) = 4
        // columns.
        _activeGridSlotWidth = _activeGrid.cellSize.x + _activeGrid.padding.left + _activeGrid.padding.right;
        _activeGridSlotHeight = _activeGrid.cellSize.y + _activeGrid.padding.top + _activeGrid.padding.bottom;
        _activeGridNumXSlots = (int)(_activeGridTransform.rect.width / _activeGridSlotWidth);
        _cardPositions.Clear();
    }

    // OnCardEndDrag() - handle the incoming end of the mouse drag    
    private void OnCardEndDrag(CatteryCat card, PointerEventData eventData)
    {
        if (!card.IsReordering())
        {
            _parentScrollRect.OnEndDrag(eventData);
            return;
        }

        // The card goes back to the parent saved at drag start and eases back to its slot.
        card.CardObject.transform.SetParent(_origCardParent, true); // Man... the flags on CatteryCat are terrible... As long as we're reordering mode, the card's "parent" will be the prefab's parent, NOT the CardContainer.
        card.CardObject.transform.DOLocalMove(Vector3.zero, .3F).SetEase(Ease.OutSine);
        card.SetSelected(false);

        // Aggressively reinitialize this to compensate just-in-case any exception was thrown during OnCardBeginDrag
        UIBanner banner = card.CardObject.GetComponentInChildren<UIBanner>();
        banner.UpdateText(sameFrame: false);
        // After every reorder drag, the new order is passed to the game state.
        SyncCatsToLogic();
    }

    // OnCardDrag() - handle the incoming mouse drag  
    private void OnCardDrag(CatteryCat card, PointerEventData eventData)
    {
        if (!card.IsReordering())
        {
            _parentScrollRect.OnDrag(eventData);
            return;
        }

        Vector3 worldPoint = UIUtils.GetWorldPosFromEvent(transform as RectTransform, eventData);
        card.CardObject.transform.position = worldPoint;

        // Bail out if the mouse is outside the relevant GridLayout
        var isMouseInRect =
            RectTransformUtility.RectangleContainsScreenPoint(_activeGridTransform, eventData.position, eventData.enterEventCamera);
        // Outside the grid, the card still follows the pointer, but its order stays the same.
        if (!isMouseInRect)
        {
            return;
        }

        // Find the closest point
        Vector2 localPos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_activeGridTransform, eventData.position, eventData.enterEventCamera,
            out localPos);
        // This shifts the point from pivot-relative to bottom-left-relative, then flips y so rows
        // count from the top. For example, with width 400 and pivot 0.5, a local x of -200 becomes
        // 0.
        localPos.x += _activeGridTransform.rect.width * _activeGridTransform.pivot.x;
        localPos.y += _activeGridTransform.rect.height * _activeGridTransform.pivot.y;
        localPos.y = _activeGridTransform.rect.height - localPos.y;

        var xIndex = (int)(localPos.x / _activeGridSlotWidth);
        var yIndex = (int)(localPos.y / _activeGridSlotHeight);
        // Row-major slot index. Column 1, row 2 in a 4-column grid gives 1 + 4*2 = 9.
        var finalIndex = xIndex + _activeGridNumXSlots * yIndex;

        // If we're working in rows, add this too
        var numNotActive = 0;
        foreach (Transform trans in _activeGrid.transform)
        {
            if (trans.gameObject.activeInHierarchy)
            {
                continue;
            }

            numNotActive++;
        }

        // Inactive pool children sit before the visible cards in sibling order, so their count is
        // added to map a visible slot to a sibling index. The result is then capped at the last
        // child.
        finalIndex += numNotActive;
        finalIndex = System.Math.Min(finalIndex, _activeGrid.transform.childCount - 1);

        // Return if we didn't actually change
        if (finalIndex == card.transform.GetSiblingIndex())
        {
            return;
        }

        // Save off all the old positions to tween to them
        for (var i = 0; i < _activeGrid.transform.childCount; i++)
        {
            var gridCat = _activeGrid.transform.GetChild(i).GetComponent<CatteryCat>();
            if (_cardPositions.ContainsKey(gridCat))
            {
                _cardPositions[gridCat] = gridCat.CardObject.transform.position;
            }
            else
            {
                _cardPositions.Add(gridCat, gridCat.CardObject.transform.position);
            }
        }

        // Set the index of the card - we use the localPos here to compare against the sizes of each card
        // so that nothing flickers as the cards must be sorted before we pass in the real position.
        card.transform.SetSiblingIndex(finalIndex);

        // Force update, which is also done in the list, but we have to manually invoke for this perfectly valid case.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_activeGridTransform);

        // Reset objects, move objects into tween forward
        foreach (Transform trans in _activeGrid.transform)
        {
            var cat = trans.GetComponent<CatteryCat>();
            if (cat == card) // Set the card's direct position (no tween because we don't cache it)
            {
                card.CardObject.transform.position = worldPoint;
            }
            else // All other cards tween back from their original position
            {
                // Turning reorder mode off and on around the rotation reset clears any tilt the
                // card had.
                cat.SetReorderModeEnabled(false);
                cat.CardObject.transform.localRotation = Quaternion.identity; // Force zero out tilt (since this will never be called)
                cat.SetReorderModeEnabled(true);

                // Calculate the position the object was previously in the grid before update the layout, and tween this over
                cat.CardObject.transform.localPosition = cat.transform.InverseTransformPoint(_cardPositions[cat]);
                cat.CardObject.transform.DOLocalMove(Vector3.zero, .3F).SetEase(Ease.InOutQuad);
            }
        }
    }


    /// <summary>
    /// Returns true only for the three drag messages, so other handlers can take the rest.
    /// </summary>
    public bool HandleMessage(IGameMessage msg)
    {
        switch (msg)
        {
            case CatteryCatBeginDragMsg beginDragMsg:
                OnCardBeginDrag(beginDragMsg.card, beginDragMsg.eventData);
                return true;
            case CatteryCatEndDragMsg endDragMsg:
                OnCardEndDrag(endDragMsg.card, endDragMsg.eventData);
                return true;
            case CatteryCatOnDragMsg dragMsg:
                OnCardDrag(dragMsg.card, dragMsg.eventData);
                return true;
            default:
                return false;
        }
    }
}
