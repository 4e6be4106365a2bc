/*
 * Drives the in-game cattery overlay, which shows one player's collected cards, food counts and
 * score, with tabs to switch between players. Mount must run first: it stores the game state
 * manager, builds one scroll list per player from a template, fills each list with that player's
 * cards, mounts the child panels and shows the current turn's player. Most other methods then read
 * game state through _gameStateManager and reach the lists through _catLists. Input arrives as
 * game messages in HandleMessage, which routes taps, long presses and tab selections to the card
 * preview, reorder mode and tab switching. Cards won during play fly into the panel through
 * AddCat, and EndGameRoutine takes each human player through a final review in endgame mode,
 * asking again for confirmation while food could still be used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using DG.Tweening;
using Shared.Scripts;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// HandleMessage is the IGameMessageHandler entry point: it returns true for each message type it
/// recognises, even when the message is then ignored, and false for any other type.
/// </summary>
public class CatteryUI : MonoBehaviour, IGameMessageHandler, ICustomLayoutElement
{
    /// <summary>
    /// UseSpray invokes this through the public onSprayPressed field when a CatterySprayPressed
    /// message arrives; with no subscriber, nothing happens.
    /// </summary>
    public delegate void OnSprayPressed();

    //--------Constant---------//
    public const int KHiddenY = 190;
    /// <summary>
    /// KHiddenY (190) pairs with a bottom y anchor (0) when the panel is closed, and KShownY (-20)
    /// pairs with a top y anchor (1) when it is open; UpdatePanelPosition applies both pairs.
    /// </summary>
    public const int KShownY = -20;

    //---------Injects---------//
    [Inject] private LocalisationService _localisation;
    [Inject] private BackButtonManager _backBtnMgr;
    [Inject] private CatSFXService _sfx;
    /// <summary>
    /// Mount instantiates the per-player lists through this container, so their own injected fields
    /// are filled.
    /// </summary>
    [Inject] private DiContainer _diContainer;
    [Inject] private SceneDirector _director;
    [Inject] private DialogService _dialogs;

    //---------Events---------//
    public OnSprayPressed onSprayPressed;

    //-------Cat cattery------//
    public bool CatteryVisible { get; private set; }

    //---------UI Refs--------//
    [SerializeField, Required] protected CanvasGroup _gridBlockerPanel;

    //SCORE UI
    [SerializeField, Required] private TextMeshProUGUI _scoreLabel;

    //FOOD-----------
    [Header("Food Icons")] [SerializeField, Required]
    private Transform _tunaIcon;

    /// <summary>
    /// Like the tuna icon, these are the fly-to targets for food cards in AnimateAddedCard when the
    /// shown cattery belongs to the player whose turn it is.
    /// </summary>
    [SerializeField, Required] private Transform _meatIcon;
    [SerializeField, Required] private Transform _milkIcon;
    [SerializeField, Required] private Transform _wildIcon;

    /// <summary>
    /// _catteryPos is the default fly-to target for collected cards and becomes the parent of each
    /// card in flight; the highlight and shake methods also animate it.
    /// </summary>
    [Header("References")] [SerializeField, Required]
    private Transform _catteryPos;

    /// <summary>
    /// IsPreviewShown checks isActiveAndEnabled on this preview, while AssignFood asks the
    /// preview's own IsShown.
    /// </summary>
    [SerializeField, Required] public CatteryCardPreview _cardPreview;
    [SerializeField, Required] private FoodPanel _foodPanel;

    [SerializeField, Required] protected Image _catteryBackground;
    [SerializeField, Required] protected Image _catteryBorderLeft;
    [SerializeField, Required] protected Image _catteryBorderRight;
    [SerializeField, Required] private PlayerColourData _playerColours;

    //MOVEABLE PANEL
    [SerializeField, Required] protected RectTransform _movablePanel;
    [SerializeField, Required] protected RectTransform _bottomPanel;

    //CAT CARD LIST
    [SerializeField, Required] protected CatteryListScrollRect _catteryListContainer;
    /// <summary>
    /// Mount instantiates this template once per player and then destroys it.
    /// </summary>
    [SerializeField, Required] private CatteryScrollList _catteryListTemplate;
    /// <summary>
    /// Holds one list per player, indexed by player index. It stays null until Mount, and
    /// SetCatteryVisible, ConfirmEndGame and the highlight methods all index or loop over it.
    /// </summary>
    private CatteryScrollList[] _catLists;

    //ITEM PANEL
    [SerializeField, Required] public CatteryTabPanel TabPanel;

    //TOGGLE BUTTON    
    [Header("Toggle Cattery Button")] [SerializeField, Required]
    private Button _catteryToggleButton;

    /// <summary>
    /// Fades in and out with the highlight methods. Its Image, cached in Start, gets the pressed
    /// sprite in UpdateToggleButtons.
    /// </summary>
    [SerializeField, Required] protected CanvasGroup _catteryToggleHighlight;
    protected Image _catteryToggleHighlightImage;
    [SerializeField, Required] private Sprite _hideCatterySprite;
    [SerializeField, Required] private Sprite _showCatterySprite;
    [SerializeField, Required] private Sprite _hideCatteryPressedSprite;
    [SerializeField, Required] private Sprite _showCatteryPressedSprite;
    [SerializeField, Required] private Image _bottomPanelBGImage;
    /// <summary>
    /// SwitchTabs indexes this array directly by player index, so it needs an entry for every
    /// player index that can be selected.
    /// </summary>
    [SerializeField, Required] private Sprite[] _bottomPanelPlayerBGSprites = new Sprite[4];
    
    [SerializeField, Required]    private CanvasGroup        _commitScoreButtonHighlight;
    
    /// <summary>
    /// SetMode activates the gameplay group or the game-end group, never both.
    /// HighlightCommitScoreButton also pulses the game-end objects.
    /// </summary>
    [SerializeField, Required] private GameObject[] _GamePlayUI;
    [SerializeField, Required] private GameObject[] _GameEndUI;

    //Collect particle
    [SerializeField, Required] protected ParticleSystem _collectParticle;
    /// <summary>
    /// A fixed pool of three collect effects, filled in Start from _collectParticle and reused by
    /// AnimateAddedCard.
    /// </summary>
    protected ParticleSystem[] _collectParticles = new ParticleSystem[3];

    //Mode
    private CatteryMode _mode;
    /// <summary>
    /// Index of the player whose cattery is shown, which can differ from the player whose turn it
    /// is. Mount sets it to -1 briefly so the first SwitchTabs call is not skipped.
    /// </summary>
    public int PlayerIndex;
    public int LastPlayerIndex;
    /// <summary>
    /// SwitchTabs checks this flag. SetCatterySwitchingEnabled sets it and copies it to the list
    /// container, while SetMode changes only the container's flag.
    /// </summary>
    public bool canSwitchTabs = true;

    //Tap
    private CatteryCat tapTarget;
    /// <summary>
    /// A pointer-up on the same reordering card within tapDelay seconds of its pointer-down counts
    /// as a tap that leaves reorder mode.
    /// </summary>
    private float lastTapTime;
    private float tapDelay = 0.3f;

    
    #region Trait
    /// <summary>
    /// ConfirmEndGame sets this flag, and EndGameRoutine clears it and then polls it every frame.
    /// </summary>
    private bool _catteryEndGameComplete;

    //Cat data
    private GameEndDialogRoot _gameEndDialog;
    private GameStateManager _gameStateManager;
    #endregion
    
    /// <summary>
    /// Reads the shown player's cattery from the current state. It needs Mount to have run and
    /// PlayerIndex to be a valid index, not -1.
    /// </summary>
    public GameCattery SelectedCattery => _gameStateManager.CurrentState.Current.Players[PlayerIndex].Cattery;

    public CatSFXService Sfx
    {
        get => _sfx;
        set => _sfx = value;
    }    

    /// <summary>
    /// The movable panel comes to rest at KHiddenY and the bottom panel at 41.
    /// </summary>
    public virtual void RunIntro()
    {
        // The panels start 200 lower and then tween to their resting Y after 0.6 s.
        _movablePanel.anchoredPosition -= new Vector2(0, 200);
        _bottomPanel.anchoredPosition -= new Vector2(0, 200);
        _movablePanel.DOAnchorPosY(KHiddenY, 0.4f).SetEase(Ease.OutSine).SetDelay(0.6f);
        _bottomPanel.DOAnchorPosY(41f, 0.4f).SetEase(Ease.OutSine).SetDelay(0.6f);        
    }

    protected virtual void Start()
    {        
        // The panel always starts closed, at the hidden Y.
        _movablePanel.anchoredPosition = new Vector3(0, KHiddenY, 0);
        //Init animation
        _catteryToggleHighlightImage = _catteryToggleHighlight.GetComponent<Image>();
        //Cattery grid black panel
        _gridBlockerPanel.alpha = 0;
        // The blocker stays transparent and lets clicks through until the cattery is opened.
        _gridBlockerPanel.blocksRaycasts = false;
        // Init particle
        for (int i = 0; i < _collectParticles.Length; i++)
        {
            // Each clone starts inactive and is switched on only when AnimateAddedCard picks it.
            _collectParticles[i] = Instantiate(_collectParticle);
            _collectParticles[i].gameObject.SetActive(false);
        }

        DoLayout();
    }

    #region Layout

    /// <summary>
    /// Stretches the background, borders and list on screens whose safe area is taller, relative to
    /// the full screen width, than the canvas reference resolution.
    /// </summary>
    public void DoLayout()
    {
        Vector2 referenceRes = GetComponentInChildren<CanvasScaler>().referenceResolution;
        float referenceRatio = referenceRes.y / referenceRes.x;
        float screenRatio = Screen.safeArea.height / Screen.width;

        // screens with ratios as tall as the reference resolution don't need to accommodate for screen aera
        if (screenRatio <= referenceRatio) {
            return;
        }

        // Example: a safe area 2340 high with a scale factor of 1 gives a height of 2145 canvas
        // units for the background and list, and 2165 for the two borders.
        float canvasScale = GetComponentInChildren<Canvas>().scaleFactor;
        float height = Screen.safeArea.height / canvasScale - 195f;
        
        RectTransform rt = _catteryBackground.transform as RectTransform;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);

        rt = _catteryBorderLeft.transform as RectTransform;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height + 20);
                
        rt = _catteryBorderRight.transform as RectTransform;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height + 20);
        
        rt = _catteryListContainer.transform as RectTransform;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
    }

    #endregion

    #region UI Scroll
    /// <summary>
    /// Scroll positions are normalised: 1 is the top, 0 the bottom and 0.5 the middle.
    /// </summary>
    public void ScrollToTop()
    {
        _catteryListContainer.ScrollTo(1f);
    }

    public void ScrollToBottom()
    {
        _catteryListContainer.ScrollTo(0f);
    }

    public void ScrollToMiddle()
    {
        _catteryListContainer.ScrollTo(0.5f);
    }
    #endregion

    #region Cattery Visibility
    /// <summary>
    /// Applies visibility to every sub-panel and then broadcasts it. It needs _catLists to be
    /// built, because closing loops over every list.
    /// </summary>
    protected void SetCatteryVisible(bool visible)
    {
        CatteryVisible = visible;

        TabPanel.SetShown(CatteryVisible);
        _foodPanel.interactable = CatteryVisible;
        // The list is shown at once on opening. On closing it is hidden only when the slide-out
        // tween in UpdatePanelPosition completes, so it stays visible while sliding away.
        if (CatteryVisible) {
            _catteryListContainer.SetShown(CatteryVisible);
        }
        UpdateToggleButtons(CatteryVisible);
        UpdatePanelPosition(CatteryVisible);
        // Closing takes every player's list out of reorder mode.
        if (!CatteryVisible) {
            foreach (var catList in _catLists) {
                catList.SetAllReorderModeEnabled(false);
            }
        }
        
        GameEventHandler.TriggerEvent(new ToggleCatteryGameEvent() {isOpen = CatteryVisible});
        Sfx.PlayEffect(CatteryVisible ? CatSFXRepo.EventSoundEffect.CatteryOpened : CatSFXRepo.EventSoundEffect.CatteryClosed);
    }

    /// <summary>
    /// Works only in gameplay mode. Opening pushes this same method onto the back-button stack so
    /// that Back closes the cattery, and closing pops it again.
    /// </summary>
    public void ToggleCattery()
    {
        if (_mode != CatteryMode.Gameplay) {
            return;
        }
        SetCatteryVisible(!CatteryVisible);
        if (CatteryVisible) {
            _backBtnMgr.Push(ToggleCattery);
        }
        else {
            _backBtnMgr.Pop(ToggleCattery);
        }
    }
    #endregion

    #region Setter

    /// <summary>
    /// SetMode leaves the canSwitchTabs field alone and disables only the list container's tab
    /// swiping in endgame mode.
    /// </summary>
    private void SetMode(CatteryMode mode)
    {
        _mode = mode;
        foreach (var gameplayObj in _GamePlayUI) {
            gameplayObj.SetActive(_mode == CatteryMode.Gameplay);
        }
        foreach (var gameEndObj in _GameEndUI) {
            gameEndObj.SetActive(_mode == CatteryMode.Endgame);
        }

        _catteryListContainer.canSwitchTabs = _mode != CatteryMode.Endgame;

    }
    #endregion

    #region Check

    /// <summary>
    /// isActiveAndEnabled is true only when the component is enabled and its GameObject is active
    /// in the hierarchy.
    /// </summary>
    public bool IsPreviewShown()
    {
        return _cardPreview.isActiveAndEnabled;
    }

    #endregion

    #region Game End

    /// <summary>
    /// Ends the current player's wait inside EndGameRoutine and turns reordering off on every list.
    /// </summary>
    public void ConfirmEndGame()
    {
        _catteryEndGameComplete = true;
        foreach (var catList in _catLists) {
            catList.SetAllReorderModeEnabled(false);
        }
        Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.MenuSelect);
    }

    /// <summary>
    /// A coroutine that fires the end-game event, refreshes the labels and score, and loads the
    /// end-game dialog scene, waiting until the scene has loaded and its root is ready. It then
    /// handles the human players one at a time: it shows each player's cattery, runs that player's
    /// dialog and waits for ConfirmEndGame, repeating the wait while usable food is left and the
    /// player cancels the warning.
    /// </summary>
    public IEnumerator EndGameRoutine()
    {
        GameEventHandler.TriggerEvent(new EndGameEvent());
        UpdateLabels();
        UpdateScoreLabel();
        
        var dialogLoad = _director.AddNewScene<GameEndDialogRoot>();
        yield return dialogLoad;
        yield return dialogLoad.Root.Ready;

        _gameEndDialog = dialogLoad.Root;
        var humans = _gameStateManager.CurrentState.Current.GetHumanPlayers();
        foreach (var playerIdx in humans) {
            // SwitchTabs does nothing if this player is already shown.
            SwitchTabs(playerIdx);
            // The switch to endgame mode happens only for the first human player. Its back-button
            // entry is popped, and the cattery is then opened without pushing a new one.
            if (_mode != CatteryMode.Endgame) {
                SetMode(CatteryMode.Endgame);
                if (IsPreviewShown()) {
                    _cardPreview.Cancel();
                }
                if (CatteryVisible) {
                    _backBtnMgr.Pop(ToggleCattery);
                }
                SetCatteryVisible(true);
            }

            yield return _gameEndDialog.RunDialog(playerIdx);

            // Each pass waits for a confirmation and then checks for leftover usable food. The
            // loop ends when there is none or when the player chooses to finish anyway.
            bool confirmEndPhase = false;
            while(!confirmEndPhase) {
                // Cleared here so that an earlier confirmation is not counted again.
                _catteryEndGameComplete = false;
                
                // Wait till player confirms endgame
                while (_catteryEndGameComplete == false) {
                    yield return null;
                }

                confirmEndPhase = true; // will be set to false in the loop if necessary
                GameCattery playerCattery = _gameStateManager.CurrentState.Current.Players[playerIdx].Cattery;

                // Check if any cat can use up any remaining food
                bool hasUsableFood = false;
                // With no food counters left, the check is skipped and the confirmation stands.
                if (playerCattery.foodCounters.Sum() > 0) { // skip this check if player has no food counters
                    foreach (var card in playerCattery.Cats) {
                        bool useable = true;

                        // The wild count is per card and shrinks as earlier food types use it up.
                        int availableWildFoodCount = playerCattery.GetFoodCount(CatCardFoodData.FoodType.wild);
                        // Covers every food type ordered before wild in the enum; wild is never
                        // checked as a type of its own.
                        for (int food = 0; food < (int)CatCardFoodData.FoodType.wild; ++food) {
                            CatCardFoodData.FoodType type = (CatCardFoodData.FoodType) food;
                            // Wild food adds to a type's count only for cards that accept wild.
                            // Example: 1 tuna and 2 wild give 3 available tuna for such a card,
                            // and 1 for any other.
                            int availableFoodCount = playerCattery.GetFoodCount(type) + (card.AcceptsFood(CatCardFoodData.FoodType.wild) ? availableWildFoodCount : 0);

                            // card is FED and card needs food of this type
                            if (card.IsFed() && !card.IsFull(type, true) && availableFoodCount > 0) {
                                useable = true;
                                break;
                            }

                            // card is FED and food of this type is full
                            if (card.IsFed() && card.IsFull(type, true)) {
                                useable = false;
                                continue;
                            }

                            // card is not FED but food is full
                            if (!card.IsFed() && card.IsFull(type, true)) {
                                continue;
                            }

                            // (card NOT FED which means it has non-special food requirement) AND (food count of this type is not full AND card accepts this food)
                            if (card.CatData.fedRequirement > 0) {
                                // Example: a fedRequirement of 2 with 1 milk and 1 wild available
                                // to a wild-accepting card gives 2 <= 2, so the card is usable.
                                if (!card.IsFull(type, true) && card.AcceptsFood(type) && card.CatData.fedRequirement <= availableFoodCount) {
                                    useable = true;
                                    break;
                                }
                                useable = false;
                                continue;
                            }

                            // not enough food, card cannot be fed so must skip
                            if ((card.GetFoodRequirement(type) - card.GetFoodCount(type) - card.GetWildFoodAssigned(type)) > availableFoodCount) {
                                useable = false;
                                break;
                            }

                            // Wild covers any shortfall of this type before later types are
                            // checked. Example: need 3 and only 1 of this type in the cattery
                            // leaves a shortfall of 2, so 4 wild drops to 2, clamped at 0.
                            int shortfall = card.GetFoodRequirement(type) - playerCattery.GetFoodCount(type);
                            if (shortfall > 0) {
                                availableWildFoodCount = Mathf.Max(0, availableWildFoodCount - shortfall);
                            }
                        }

                        // useable keeps its starting true or the last value set in the loop above.
                        // The first usable cat ends the search over the cattery.
                        if (useable) {
                            hasUsableFood = true;
                            break;
                        }
                    }
                }

                
                // Finishing sets Result to true and ends the loop. Cancelling sends the player
                // back to waiting for another ConfirmEndGame.
                if (hasUsableFood) {
                    // Run dialog
                    AsyncTaskStatusT<bool> result = _dialogs.RunDialog(this, _localisation.GetText("ui_food_left_title"),_localisation.GetText("ui_food_left_message"),
                        _localisation.GetText("ui_finish"), _localisation.GetText("ui_common_cancel"), false);
                    yield return result;

                    confirmEndPhase = result.Result;
                }

            }
        }
    }

    #endregion
    
    #region Animation    

    /// <summary>
    /// Both pulses and the fade loop without end (-1) until StopHighlightCatteryButton. Existing
    /// scale tweens are killed first so they don't fight the pulse.
    /// </summary>
    public void HighlightCatteryButton()
    {
        _catteryToggleHighlight.DOFade(1, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        _catteryToggleButton.transform.DOKill();
        UIUtils.TweenPulse(_catteryToggleButton.transform, 1.1f, -1, 0.5f);
        _catteryPos.DOKill();
        UIUtils.TweenPulse(_catteryPos, 1.1f, -1, 0.5f);
    }

    /// <summary>
    /// Kills the looping tweens and eases the button, the cattery icon and the highlight back to
    /// their neutral scale and alpha.
    /// </summary>
    public void StopHighlightCatteryButton()
    {
        _catteryToggleHighlight.DOKill();
        _catteryToggleHighlight.DOFade(0, 0.2f);
        _catteryToggleButton.transform.DOKill();
        _catteryToggleButton.transform.DOScale(1, 0.1f);
        _catteryPos.DOKill();
        _catteryPos.DOScale(1, 0.1f);
    }

    /// <summary>
    /// Pulses every game-end object and loops the highlight fade until
    /// StopHighlightCommitScoreButton.
    /// </summary>
    public void HighlightCommitScoreButton()
    {
        foreach (var gameEndObj in _GameEndUI) {
            UIUtils.TweenPulse(gameEndObj.transform, 1.1f, -1, 0.5f);
        }
        _commitScoreButtonHighlight.DOFade(1, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }

    public void StopHighlightCommitScoreButton()
    {
        foreach (var gameEndObj in _GameEndUI) {
            gameEndObj.transform.DOKill();
            gameEndObj.transform.DOScale(Vector3.one, 0.1f);
        }
        _commitScoreButtonHighlight.DOKill();
        _commitScoreButtonHighlight.DOFade(0, 0.2f);
    }

    /// <summary>
    /// Killing the tweens on _catteryPos first also ends any pulse started by
    /// HighlightCatteryButton.
    /// </summary>
    public void HighlightScore()
    {
        _catteryPos.DOKill();
        UIUtils.TweenShake(_catteryPos, 2f, 4f, 0.1f);
    }

    /// <summary>
    /// Brings _catteryPos back to zero local rotation after killing its tweens.
    /// </summary>
    public void StopHighlightScore()
    {
        _catteryPos.DOKill();
        _catteryPos.DOLocalRotate(new Vector3(0, 0, 0), 0.1f);
    }

    /// <summary>
    /// These highlight methods pass straight through to the food panel, the tab panel or a player's
    /// list.
    /// </summary>
    public void HighlightFoodCount(CatCardFoodData.FoodType foodType, bool highlightInteract)
    {
        _foodPanel.HighlightFoodCount(foodType, highlightInteract);
    }

    public void StopHighlightFoodCount()
    {
        _foodPanel.StopHighlightFoodCount();
    }

    public void HighlightCardCount(CatCardItemData.ItemType itemType)
    {
        TabPanel.HighlightCardCount(itemType);
    }

    public void HighlightCardCount(CatCardData.CardType cardType)
    {
        TabPanel.HighlightCardCount(cardType);
    }

    public void StopHighlightCardCount()
    {
        TabPanel.StopHighlightCardCount();
    }

    /// <summary>
    /// playerIdx indexes _catLists, so it must be below the player count used in Mount.
    /// </summary>
    public void HighlightCard(int playerIdx, string ID, bool highlightInteract)
    {
        _catLists[playerIdx].HighlightCard(ID, highlightInteract);
    }

    public void StopHighlightCards(int playerIdx)
    {
        _catLists[playerIdx].StopHighlightCards();
    }

    public void HighlightPlayerTab(int tabIdx, bool highlightInteract)
    {
        TabPanel.HighlightTab(tabIdx, highlightInteract);
    }

    public void StopHighlightPlayerTabs()
    {
        TabPanel.StopHighlightTabs();
    }

    #endregion
    
    #region UI Update

    /// <summary>
    /// Example: opening moves the panel's y anchors to 1 and its Y to -20, and closing moves them
    /// to 0 and 190. Any running panel tween is killed first, so fast toggles don't stack. Raycast
    /// blocking changes at once, while the blocker's alpha fades to 0.3 or 0 over 0.5 s.
    /// </summary>
    protected virtual void UpdatePanelPosition(bool i_catteryShown)
    {
        int pos = i_catteryShown ? KShownY : KHiddenY;
        int anchor = i_catteryShown ? 1 : 0;

        _movablePanel.DOKill();
        // Each anchor end keeps its own x, so the panel keeps its width while its y anchor moves
        // between bottom (0) and top (1).
        _movablePanel.DOAnchorMin(new Vector2(_movablePanel.anchorMin.x, anchor), 0.5f);
        _movablePanel.DOAnchorMax(new Vector2(_movablePanel.anchorMax.x, anchor), 0.5f);
        _movablePanel.DOAnchorPosY(pos, 0.5f).SetEase(Ease.OutCubic).OnComplete(() => {
            if (!i_catteryShown) {
                // Reads CatteryVisible when the tween completes rather than the flag passed in.
                _catteryListContainer.SetShown(CatteryVisible); //release object pool list
            }
        });
        _gridBlockerPanel.blocksRaycasts = i_catteryShown;
        _gridBlockerPanel.DOFade(i_catteryShown ? 0.3f : 0, 0.5f);
    }

    /// <summary>
    /// While the cattery is shown, the button shows the hide sprites, and while it is hidden, the
    /// show sprites.
    /// </summary>
    private void UpdateToggleButtons(bool i_catteryShown)
    {
        // SpriteState is a struct, so it is copied, edited and assigned back.
        SpriteState spriteState = _catteryToggleButton.spriteState;
        spriteState.pressedSprite = i_catteryShown ? _hideCatteryPressedSprite : _showCatteryPressedSprite;
        _catteryToggleButton.spriteState = spriteState;
        _catteryToggleButton.image.sprite = i_catteryShown ? _hideCatterySprite : _showCatterySprite;
        _catteryToggleHighlightImage.sprite = i_catteryShown ? _hideCatteryPressedSprite : _showCatteryPressedSprite;
    }

    /// <summary>
    /// Returns early before Mount has stored the state manager. After that it shows the
    /// Scoring.CalcScore result for the shown player, not for the player whose turn it is.
    /// </summary>
    public void UpdateScoreLabel()
    {
        if (_gameStateManager == null) {
            return;
        }
        _scoreLabel.text = Scoring.CalcScore(_gameStateManager.CurrentState, PlayerIndex).Score.ToString();
    }

    /// <summary>
    /// Ignores the shown index and any index outside 0 to PlayerCount - 1. Example: with 3 players,
    /// only 0, 1 and 2 switch. The switch event fires before PlayerIndex changes.
    /// </summary>
    public void SwitchTabs(int playerIndex)
    {
        if (!canSwitchTabs) {
            return;
        }

        if (playerIndex == PlayerIndex || playerIndex < 0 || playerIndex > _gameStateManager.CurrentState.Persistent.PlayerCount - 1) {
            return; //no switching happening here
        }

        GameEventHandler.TriggerEvent(new CatterySwitchedEvent() { playerIndex = playerIndex });
        LastPlayerIndex = PlayerIndex;
        PlayerIndex = playerIndex;
        
        // From here on, every per-player panel, the list, the background colour and the score
        // follow the new index.
        _bottomPanelBGImage.sprite = _bottomPanelPlayerBGSprites[playerIndex];
        
        TabPanel.SwitchTabs(playerIndex);
        _foodPanel.SwitchPlayer(playerIndex);
        SelectCatteryList(playerIndex);
        ChangeBackgroundColor(_playerColours.catteryBackgroundColours[playerIndex]);
        UpdateScoreLabel();
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.MenuSelect);
    }

    private void SelectCatteryList(int i_playerIndex)
    {
        _catteryListContainer.SwitchCattery(i_playerIndex);
    }

    /// <summary>
    /// Unlike SetMode, this also changes the canSwitchTabs field that SwitchTabs checks.
    /// </summary>
    public void SetCatterySwitchingEnabled(bool enabled)
    {
        canSwitchTabs = enabled;
        _catteryListContainer.canSwitchTabs = canSwitchTabs;
    }

    private void ChangeBackgroundColor(Color newColor)
    {
        _catteryBackground.DOColor(newColor, 0.5f);
    }
    
    #endregion

    #region CatteryList Logic

    /// <summary>
    /// Card types not in GameCattery.AcceptedCardTypes are never added to a grid.
    /// </summary>
    private void AddToPlayerGrid(CatCardData catData, int playerIdx)
    {
        if (!GameCattery.AcceptedCardTypes.Contains(catData.Type))
        {
            return; //user cattery  doesn't accept that kind of card
        }
        Debug.Log("Add cat to grid: " + _catLists[playerIdx].name);
        _catLists[playerIdx].AddCatToGrid(catData);
    }

    #endregion

    #region Public

    /// <summary>
    /// The flying card object is animated and then destroyed. The grid gets a new entry built from
    /// the card's data.
    /// </summary>
    public void AddCat(CatGridCard cat, int playerIdx)
    {
        AnimateAddedCard(cat);
        AddToPlayerGrid(cat.CardData, playerIdx);
    }

    //animates a card being sucked up into the point node
    private void AnimateAddedCard(CatGridCard card)
    {
        Transform targetTransform;
        Action labelUpdateCallback = null;

        // When the shown cattery belongs to the player whose turn it is, the card flies to a
        // matching label. Otherwise it flies to that player's tab and refreshes all labels on
        // arrival.
        if (PlayerIndex == _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID) {
            targetTransform = _catteryPos;
            
            CatCardFoodData food = card.CardData.GetComponent<CatCardFoodData>();
            if (food) {
                switch (food.Type) {
                    case CatCardFoodData.FoodType.tuna:
                        targetTransform = _tunaIcon;
                        break;
                    case CatCardFoodData.FoodType.meat:
                        targetTransform = _meatIcon;
                        break;
                    case CatCardFoodData.FoodType.milk:
                        targetTransform = _milkIcon;
                        break;
                    case CatCardFoodData.FoodType.wild:
                        targetTransform = _wildIcon;
                        break;
                }
                labelUpdateCallback = () => {
                    _foodPanel.UpdateLabel(food.Type);
                };
            }

            // This check comes after the food check, so an item card's target and callback replace
            // the food ones.
            CatCardItemData item = card.CardData.GetComponent<CatCardItemData>();
            if (item) {
                targetTransform = TabPanel.GetLabel(item.Type).transform.parent;
                labelUpdateCallback = () => {
                    TabPanel.UpdateLabel(item.Type);
                };
            }

            // Cards that are neither food nor item fly to the label for their card type.
            if (item == null && food == null) {
                targetTransform = TabPanel.GetLabel(card.CardData.Type).transform.parent;
                labelUpdateCallback = () => {
                    TabPanel.UpdateLabel(card.CardData.Type);
                };
            }
        }
        else {
            targetTransform = TabPanel.GetTab(_gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID);
            labelUpdateCallback = () => {
                TabPanel.UpdateUI();
                _foodPanel.UpdateUI();
            };
        }

        // The card in flight takes no input.
        card.interactable = false;
        // Speed-based, so 13 is world units per second and the flight time depends on the
        // distance.
        Tween movementTween = card.transform.DOMove(targetTransform.position, 13f).SetEase(Ease.InBack).SetSpeedBased(true);
        movementTween.OnComplete(() => {
            Destroy(card.gameObject);

            // DOTween animations
            targetTransform.DOKill();
            UIUtils.TweenPunch(targetTransform, 0.4f, 1.2f);
            ParticleSystem collect = null;
            // At most three collect effects play at once. A fourth overlapping collect finds no
            // free system and plays no burst.
            for (int i = 0; i < _collectParticles.Length; i++) {
                // Skips effects that are still playing.
                if (_collectParticles[i].isPlaying) continue;
                collect = _collectParticles[i];
                break;
            }
            if (collect != null) {
                // Moves the effect onto the target's origin without keeping its old world
                // position.
                collect.transform.SetParent(targetTransform, false);
                collect.transform.localPosition = Vector3.zero;
                collect.gameObject.SetActive(true);
                collect.Play();
            }

            if (labelUpdateCallback != null) {
                labelUpdateCallback();
            }

            // A card with this id also refreshes the wild food label.
            if (card.CardData.Id.Id == "Moonbeam") {
                _foodPanel.UpdateLabel(CatCardFoodData.FoodType.wild);
            }

            UpdateScoreLabel();
            TabPanel.UpdateScoreLabels();

            Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.CollectCard);
        });
        // When the flight starts, the card moves under _catteryPos, keeping its world position,
        // and shrinks to 0.4 of its scale while it spins.
        movementTween.onPlay += () => {
            card.transform.SetParent(_catteryPos, true);
            card.transform.DOScale(Vector3.one * 0.4f, movementTween.Duration()).SetEase(Ease.OutSine).SetDelay(0.05f);
            UIUtils.TweenSpin(card.transform, 0.5f, 0.1f, true).SetDelay(0.05f);
        };
    }

    /// <summary>
    /// Run once after the state exists. The order matters: the lists must exist before cards are
    /// added, and SwitchTabs comes last, once every panel is mounted.
    /// </summary>
    public void Mount(GameStateManager gameStateManager)
    {
        _gameStateManager = gameStateManager;
        SetMode(CatteryMode.Gameplay);

        _catLists = new CatteryScrollList[_gameStateManager.CurrentState.Persistent.PlayerCount];
        for (int i = 0; i < _catLists.Length; i++) {
            _catLists[i] = _diContainer.InstantiatePrefab(_catteryListTemplate, _catteryListContainer.content).GetComponent<CatteryScrollList>();
            _catLists[i].PlayerIndex = i;
            _catLists[i].Mount(_gameStateManager);
        }

        // The template is no longer needed after the per-player lists are made.
        DestroyImmediate(_catteryListTemplate.gameObject);

        // Add cards placed
        for (int idx = 0; idx < gameStateManager.CurrentState.Current.Players.Length; ++idx) {
            GameCattery cattery = gameStateManager.CurrentState.Current.Players[idx].Cattery;
            for (int i = 0; i < cattery.AllCards.Count; i++) {
                AddToPlayerGrid(cattery.AllCards[i].Data, idx);
            }
        }

        TabPanel.Mount(_gameStateManager);

        _cardPreview.Mount(_gameStateManager);
        _foodPanel.Mount(gameStateManager);
        _catteryListContainer.Mount();
        _catteryListContainer.SetShown(CatteryVisible);

        // -1 never matches a player, so the SwitchTabs call below always switches, as long as
        // canSwitchTabs is true.
        PlayerIndex = -1;
        SwitchTabs(gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID);
    }

    public bool HandleMessage(IGameMessage msg)
    {
        switch (msg) {
            case ToggleCattery toggleCatteryMsg:
                ToggleCattery();
                return true;
            case CatteryCardPointerDown cardPointerDownMsg:
                // Blocked input is still reported as handled.
                if (!CanInteractWithCattery()) {
                    return true;
                }

                // Pressing a non-cat card takes the shown list out of reorder mode.
                if (!cardPointerDownMsg.Card.IsCat) {
                    _catLists[PlayerIndex].SetAllReorderModeEnabled(false);
                }
                cardPointerDownMsg.Card.SetSelected(true);
                tapTarget = cardPointerDownMsg.Card;
                lastTapTime = Time.time;
                return true;
            case CatteryCardPointerUp cardPointerUpMsg:
                cardPointerUpMsg.Card.SetSelected(false);

                // Example: pointer-down at 10.0 s and pointer-up at 10.2 s on the same reordering
                // card that isn't being dragged gives 0.2 <= 0.3, so reorder mode ends for that
                // card.
                if (tapTarget == cardPointerUpMsg.Card && tapTarget.IsReordering() && !tapTarget.IsDragging() 
                                                       && Time.time - lastTapTime <= tapDelay) {
                    _catLists[PlayerIndex].SetReorderModeEnabled(cardPointerUpMsg.Card, false);
                    return true;
                }
                else {
                    tapTarget = null;
                }
                
                // The preview opens only on a plain tap: not reordering, not dragging, and with no
                // long press triggered.
                if (!CanInteractWithCattery() || cardPointerUpMsg.Card.IsReordering()) {
                    return true; 
                }
                if (cardPointerUpMsg.Card.IsDragging() || cardPointerUpMsg.Card.longPress.hasTriggered) {
                    return true;
                }
                // The close callback fires the matching preview event with isOpen set to false.
                _cardPreview.Show(PlayerIndex, cardPointerUpMsg.Card.gameObject, cardPointerUpMsg.Card.Card, () => {
                    GameEventHandler.TriggerEvent(new ToggleCatteryPreviewEvent() { catteryCard = cardPointerUpMsg.Card.Card, isOpen = false });
                });
                GameEventHandler.TriggerEvent(new ToggleCatteryPreviewEvent() { catteryCard = cardPointerUpMsg.Card.Card, isOpen = true });
                return true;
            case CatteryCardLongPress longPressMessage:
                // A long press toggles reorder mode only on cat cards, and only while a human
                // player's cattery is shown.
                if (!CanInteractWithCattery() || _gameStateManager.CurrentState.Current.IsAI(PlayerIndex) || !longPressMessage.Card.IsCat) {
                    return true;
                }
                
                _catLists[PlayerIndex].SetReorderModeEnabled(longPressMessage.Card, !longPressMessage.Card.IsReordering());
                return true;
            
            case ShowCatDataMsg cardMsg:
                if (!CanInteractWithCattery()) {
                    return true;
                }
                
                // Looks up the card data by id in the repository and shows it at the message's
                // origin object.
                _cardPreview.ShowData(cardMsg.originObject, _gameStateManager.CatRepo.GetCardData(new CardDataId(cardMsg.cardID)));
           
                return true;
            case SelectPlayer tabMsg:
                // Tab selections are ignored in endgame mode.
                if (_mode == CatteryMode.Gameplay) {
                    SwitchTabs(tabMsg.PlayerIndex);
                }
                return true;
            case CatterySprayPressed sprayMsg:
                UseSpray();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Food can be assigned only while the preview is open, to the previewed card in the shown
    /// player's cattery. onSuccess gets the preview only when the cattery accepts the assignment.
    /// </summary>
    public bool AssignFood(CatteryFoodItem item, Action<CatteryCardPreview> onSuccess)
    {
        if (!_cardPreview.IsShown()) {
            return false;
        }
        CatCardData cardData = _cardPreview.CardData;
        GameCatteryCard cat = SelectedCattery.GetCardById(cardData.Id);

        if (SelectedCattery.AssignFood(cat, item.foodType)) {
            onSuccess(_cardPreview);
            return true;
        }
        return false;
    }

    public void UpdateDisplay()
    {
        foreach (var catList in _catLists) {
            catList.UpdateCatDisplays();
        }
    }

    public void UpdateLabels()
    {
        TabPanel.UpdateUI();
        _foodPanel.UpdateUI();
    }

    /// <summary>
    /// Input is blocked only while an AI player has the turn and an AI player's cattery is shown.
    /// Example: an AI turn with a human cattery shown still allows interaction.
    /// </summary>
    private bool CanInteractWithCattery()
    {
        bool currentPlayerIsAI = _gameStateManager.CurrentState.Current.IsAI(_gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID);
        bool shownPlayerIsHuman = !_gameStateManager.CurrentState.Current.IsAI(PlayerIndex);
        return (!currentPlayerIsAI || shownPlayerIsHuman);
    }

    /// <summary>
    /// Any subscriber runs synchronously.
    /// </summary>
    public void UseSpray()
    {
        if (onSprayPressed != null) {
            onSprayPressed();
        }
    }
    #endregion

    /// <summary>
    /// Gameplay allows toggling and tab selection, and Endgame shows the end UI instead.
    /// </summary>
    private enum CatteryMode
    {
        Gameplay,
        Endgame
    }
}
