/*
 * Shows a row of up to three stray cat cards and turns grid messages into game actions. Init
 * allocates the card slots and hides the template. Mount builds cards from the current stray row
 * state, and SpawnCard adds one card later with a flip and a fade. HandleMessage claims drag,
 * pointer, add and preview messages, and queues a SelectStrayCat action for the card's column when
 * a card is sent to the cattery. The highlight methods start looping tweens, which
 * StopHighlightCards kills before settling the cards back to normal.
 */
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using DG.Tweening;
using UnityEngine;
using Sirenix.OdinInspector;
using TMPro;
using Zenject;

public class StrayCatRow : MonoBehaviour, IGameMessageHandler
{
    private const int RowSize = 3;
    private CatGameController _controller;
    private GameStateManager _gameState;

    [Inject] private LocalisationService _localisation;
    [Inject] private CatGame.Scripts.Audio.CatSFXService _sfx;
    
    [Inject] private DiContainer _diContainer;
    
    [SerializeField, Required]
    private CatGridCard CardTemplate;
    
    [SerializeField, Required]
    public CardPreview _cardPreview;

    public CatGridCard[] _cards;

    /// <summary>
    /// Must run before Mount, SpawnCard and the loop methods, which all index _cards.
    /// </summary>
    public void Init()
    {
        _cards = new CatGridCard[RowSize];

        CardTemplate.HideAnim();
        CardTemplate.gameObject.SetActive(false);
    }

    private void SendToCattery(CatGridCard card)
    {
        _controller.QueueAction(new SelectStrayCat(card.GridX));
    }

    /// <summary>
    /// Column x maps to local x = 105x − 100 at a fixed height of 320, so columns 0, 1 and 2 sit at
    /// −100, 5 and 110.
    /// </summary>
    public static Vector3 CalculateGridPosition(int x)
    {
        return new Vector3(x * 105 - 100, 320, 0);
    }

    private void ResetCards()
    {
        for (int i = 0; i < RowSize; i++)
        {
            if (_cards[i] == null) continue;
            _cards[i].SetTapped(false);
        }
    }

    public delegate void OnGameEvent(GameEvent gameEvent);

    public OnGameEvent onGameEvent;

    /// <summary>
    /// Returns true for each message type listed and false for any other; drag-line messages are
    /// claimed without any action.
    /// </summary>
    public bool HandleMessage(IGameMessage msg)
    {
        switch (msg)
        {
            case CatGridDragLine _:
                return true;
            case CatGridLineComplete _:
                ResetCards();
                return true;
            case GridCardPointerDown cardPointerDownMsg:
                cardPointerDownMsg.Card.SetTapped(true);
                return true;
            case GridCardPointerUp cardPointerUpMsg:
                cardPointerUpMsg.Card.SetTapped(false);
                return true;
            case AddToCattery addCardMsg:
                SendToCattery(addCardMsg.SourceCard);
                return true;
            
            // Purchase permission is worked out for the player whose turn it is. Accepting sends
            // the previewed card to the cattery, and preview open and close events are raised
            // around the preview.
            case PreviewGridCardMsg previewCardMsg:
                int playerId = _gameState.CurrentState.Current.CurrentTurn.CurrentPlayerID;
                bool canPurchase = GameActionHelpers.CanPurchaseLostCat(_gameState.CurrentState, playerId);
                _cardPreview.ShowStrayCard(
                    previewCardMsg.cardObject, 
                    previewCardMsg.cardData, 
                    canPurchase,
                    onAccept: () =>
                    {
                        
                        SendToCattery(previewCardMsg.cardObject.GetComponent<CatGridCard>());
                    },
                    onHide: () =>
                    {
                        GameEventHandler.TriggerEvent(new ToggleGridPreviewEvent()
                        {
                            card = previewCardMsg.cardData,
                            isOpen = false,
                        });
                    });
                GameEventHandler.TriggerEvent(new ToggleGridPreviewEvent()
                {
                    card = previewCardMsg.cardData,
                    isOpen = true,
                });
                return true;
        }

        return false;
    }

    internal void SpawnCard(CatCardData data, int idx, float delay = 0f)
    {
        Vector3 pos = CalculateGridPosition(idx);
        
        // Unlike Mount, this creates the card through the DI container, so its injected fields get
        // filled; the slot used is card.GridX after Init.
        GameObject cardObject = _diContainer.InstantiatePrefab(CardTemplate, transform);
        CatGridCard card = cardObject.GetComponent<CatGridCard>();
        card.gameObject.SetActive(true);
        card.transform.localScale = Vector3.one;
        card.transform.localPosition = pos;
        card.PreInit();
        card.Init(idx, 0, data, _gameState, _localisation, _sfx, 0f);

        card.Flip(0.5f, delay);
        card.FadeIn(0.4f);

        _cards[card.GridX] = card;
    }

    public void Mount(GameStateManager gameStateManager, CatGameController controller)
    {
        _controller = controller;
        _gameState = gameStateManager;
        
        GameStrayRow strays = gameStateManager.CurrentState.Current.Strays;

        for (int i = 0; i < RowSize; i++)
        {
            // Empty stray slots are skipped and stay null in _cards, which is why every loop over
            // _cards checks for null.
            GameCard cardState = strays._row[i];
            
            if (cardState == null) continue;

            Vector3 pos = CalculateGridPosition(i);
            
            
            // Uses a plain Instantiate and parents without keeping world position, then calls
            // SetFacing(true) instead of the Flip used in SpawnCard.
            GameObject cardObject = Instantiate(CardTemplate.gameObject);
            CatGridCard card = cardObject.GetComponent<CatGridCard>();
            card.gameObject.SetActive(true);
            card.transform.SetParent(transform, false);
            card.transform.localPosition = pos;
            card.transform.localScale = Vector3.one;
            card.PreInit();
            card.Init(i, 0, cardState.Data, _gameState, _localisation, _sfx);
            card.SetFacing(true);

            _cards[card.GridX] = card;
        }
    }

    public void SetInteractive(bool enabled)
    {
        for (int i = 0; i < RowSize; i++)
        {
            if (_cards[i] == null) continue;
            _cards[i].interactable = enabled;
        }
    }

    public void HighlightRow(bool highlightInteract)
    {
        for (int i = 0; i < _cards.Length; i++)
        {
            if (_cards[i] == null) continue;
            HighlightCard(_cards[i], highlightInteract);
        }
    }

    public void HighlightCard(CatGridCard card, bool highlightInteract)
    {
        if (highlightInteract)
        {
            // A loop count of -1 makes the pulse or shake repeat until StopHighlightCards kills
            // the tweens on the card's transform.
            UIUtils.TweenPulse(card.transform, scale: 1.05f, loops: -1, duration: 0.5f);
        } else
        {
            UIUtils.TweenShake(card.transform, 2, 3, 0.1f, false, -1);
        }
    }

    /// <summary>
    /// Killing leaves each card at whatever scale or rotation it had mid-loop, so short tweens
    /// bring it back to scale 1 and zero rotation.
    /// </summary>
    public void StopHighlightCards()
    {
        foreach (CatGridCard card in _cards)
        {
            if (card == null) continue;
            DOTween.Kill(card.transform);
            card.transform.DOScale(1, 0.1f);
            card.transform.DORotate(Vector3.zero, 0.1f);
        }
    }
}
