/*
 * Shows an enlarged, animated copy of a board card on top of the game, then animates it back onto
 * that card when dismissed. A caller picks ShowData, ShowGridCard or ShowStrayCard. Each sets the
 * mode flag and callbacks, then runs the shared Show, which fills the labels, sound and cat
 * animation from the CatCardData and tweens the content out of the board card's transform. Accept,
 * Cancel, a click on the preview and the back button all end in Hide. Hide's tween completion runs
 * the hide callback, restores the board card, deactivates the preview and runs any accept callback
 * last. Mount readies the food-requirement panel that the grid and stray show methods later fill.
 */
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using CatGame.Scripts.UI.FoodRequirements;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using static CatGame.Scripts.Audio.CatSFXRepo;

public class CardPreview : MonoBehaviour, IPointerClickHandler
{
    [Inject]
    LocalisationService _localisation;

    [Inject]
    protected CatSFXService _sfx;

    [Inject]
    protected BackButtonManager _backBtnMgr;

    /// <summary>
    /// Shown when a stray can be bought, with _StrayPurchaseDisabled shown otherwise; both are
    /// turned off for grid cards.
    /// </summary>
    [SerializeField] protected GameObject _StrayPurchaseEnabled = null;
    [SerializeField] protected GameObject _StrayPurchaseDisabled = null;

    [SerializeField, Required] protected GameObject _cardContent = null;
    [SerializeField, Required] protected CardColourData _colourData = null;

    /// <summary>
    /// Full-screen dimmer, faded to 60% black on show and back to clear on hide.
    /// </summary>
    [SerializeField, Required] private Image _fader = null;
    /// <summary>
    /// Local Y position that the card content rises to while shown.
    /// </summary>
    [SerializeField] private float _yPosition;

    [Header("Components")]
    [SerializeField, Required] protected Image _cardBackgroundImage = null;
    [SerializeField, Required] protected Image _catImage = null;
    [SerializeField, Required] protected CatAnimController _catAnim = null;

    [SerializeField, Required] protected UIBanner _banner = null;

    [SerializeField, Required] protected GameObject _scoreObject = null;
    [SerializeField, Required] protected TextMeshProUGUI _scoreLabel = null;

    [SerializeField, Required] protected GameObject _descriptionObject = null;
    [SerializeField, Required] protected TextMeshProUGUI _descriptionLabel = null;

    [SerializeField, Required] protected TextMeshProUGUI _catColourLabel = null;

    /// <summary>
    /// Board card the preview was opened from. Its position, rotation and size are the hide tween's
    /// targets, and it is set to null once the hide finishes.
    /// </summary>
    protected GameObject _currentCard { get; private set; }

    Vector3 _minimisedPos;

    /// <summary>
    /// _onAccept runs last, after the preview is deactivated, and Cancel clears it so dismissing
    /// never triggers the accept action; _onHide runs at the start of hide completion.
    /// </summary>
    System.Action _onAccept;
    System.Action _onHide;

    public CatCardData CardData;
    /// <summary>
    /// True from the start of Hide until its move tween completes, so a second Hide cannot start
    /// overlapping tweens.
    /// </summary>
    bool _hideInProgress = false;

    bool _shown;
    public bool IsShown()
    {
        return _shown;
    }
    protected Animator _catAnimator;

    /// <summary>
    /// Set by ShowData, where the board card was never hidden, so Hide skips restoring its alpha
    /// and refreshing its food panel.
    /// </summary>
    protected bool _dataOnly;

    /// <summary>
    /// Starts inactive; the show methods reactivate it.
    /// </summary>
    private void Start()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps _onAccept, so it runs once the hide animation ends.
    /// </summary>
    public void Accept()
    {
        Hide();
    }

    public void Cancel()
    {
        _onAccept = null;
        Hide();
    }

    /// <summary>
    /// Any click on the preview dismisses it without accepting.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        Cancel();
    }

    /// <summary>
    /// Runs PreInit then Init on the child food-requirement panel with the game state, before the
    /// show methods call SetCatData on it.
    /// </summary>
    public virtual void Mount(GameStateManager gameState)
    {
        var foodReq = GetComponentInChildren<GridFoodRequirementPanel>();
        foodReq.PreInit();
        foodReq.Init(gameState);
    }

    /// <summary>
    /// Read-only view with no callbacks; the board card stays visible behind the preview.
    /// </summary>
    public virtual void ShowData(GameObject originObject, CatCardData data)
    {
        _dataOnly = true;
        Show(originObject, data, null, null);
    }

    public void ShowStrayCard(GameObject cardObject, CatCardData cardData, bool canPurchase, System.Action onAccept, System.Action onHide = null)
    {
        _dataOnly = false;
        _onAccept = onAccept;
        _onHide = onHide;

        Show(cardObject, cardData, onHide, onAccept);

        // Exactly one of the two purchase panels ends up active, and its localised text is
        // refreshed after activation.
        _StrayPurchaseEnabled.SetActive(canPurchase);
        _StrayPurchaseDisabled.SetActive(!canPurchase);

        if(_StrayPurchaseEnabled.activeSelf)
        {
            _StrayPurchaseEnabled.GetComponentInChildren<TextLocalizer>().UpdateText();
        }
        if(_StrayPurchaseDisabled.activeSelf)
        {
            _StrayPurchaseDisabled.GetComponentInChildren<TextLocalizer>().UpdateText();
        }

        var foodReq = GetComponentInChildren<GridFoodRequirementPanel>();
        foodReq.SetCatData(cardData.Id);

    }

    public void ShowGridCard(GameObject cardObject, CatCardData cardData, System.Action onHide = null)
    {
        _dataOnly = false;
        // Grid cards offer no purchase, so both purchase panels are turned off before showing.
        _StrayPurchaseEnabled.SetActive(false);
        _StrayPurchaseDisabled.SetActive(false);
        Show(cardObject, cardData, onHide, null);

        var foodReq = GetComponentInChildren<GridFoodRequirementPanel>();

        foodReq.SetCatData(cardData.Id);
    }

    /// <summary>
    /// Sets the preview up from the card's data and animates it out of the board card's position.
    /// Every call pushes Cancel onto the back-button stack, and Hide pops it again.
    /// </summary>
    protected void Show(GameObject cardObject, CatCardData cardData, System.Action onHide = null, System.Action onAccept = null)
    {
        _shown = true;
        _backBtnMgr.Push(Cancel);

        _onHide = onHide;
        _currentCard = cardObject;
        CardData = cardData;
        gameObject.SetActive(true);

        // All three labels take the current language's font so their text renders in the active
        // language.
        _scoreLabel.font = _localisation.m_currentLanguage.m_font;
        _descriptionLabel.font = _localisation.m_currentLanguage.m_font;
        _catColourLabel.font = _localisation.m_currentLanguage.m_font;

        // Alpha is reset to zero before the fade, so each show fades in from clear even if the
        // previous hide fade was cut short.
        _fader.color = new Color(0, 0, 0, 0);
        _fader.DOColor(new Color(0, 0, 0, 0.6f), 0.4f);
        if (_dataOnly == false)
        {
            // Hides the board card so the enlarged copy appears to be lifted off it; Hide sets
            // alpha back to 1.
            _currentCard.GetComponent<CanvasGroup>().alpha = 0;
        }

        _catImage.sprite = cardData.CatSprite;

        _cardBackgroundImage.color = _colourData.GetCardColour(CardData);

        if (CardData.Type == CatCardData.CardType.cat || CardData.Type == CatCardData.CardType.stray)
        {

            _scoreObject.SetActive(true);
            var score = CardData.GetComponent<CatCardCatData>().fedScore;
            // A fed score of zero or less shows an asterisk: 0 gives "*", 4 gives "4".
            _scoreLabel.text = score <= 0 ? "*" : score.ToString();
        }
        else
        {
            _scoreObject.SetActive(false);
        }
        // Prefers a term for this card's Id, then one for its type name, and hides the box if
        // neither exists; a toy card with no Id term uses cat_text_toy.
        if (_localisation.TermExists("cat_text_" + CardData.Id.Id))
        {

            _descriptionObject.SetActive(true);
            _descriptionLabel.text = _localisation.GetText("cat_text_" + CardData.Id.Id);
        }
        else if (_localisation.TermExists("cat_text_" + CardData.Type.ToString()))
        {

            _descriptionObject.SetActive(true);
            _descriptionLabel.text = _localisation.GetText("cat_text_" + CardData.Type.ToString());
        }
        else
        {
            _descriptionObject.SetActive(false);
        }



        if (CardData.Type == CatCardData.CardType.cat || CardData.Type == CatCardData.CardType.stray)
        {
            _catColourLabel.gameObject.SetActive(true);
            // Colour text applies only to cats and strays, which carry CatCardCatData.
            _catColourLabel.text = CatUIUtils.GetCatColourString(cardData.GetComponent<CatCardCatData>(), _localisation);
        }
        else
        {
            _catColourLabel.gameObject.SetActive(false);
        }

        _banner.SetText(_localisation.GetText("cat_title_"+CardData.Id.Id));

        // The pick-up sound defaults to the cat sound and is narrowed by card type, then by item
        // or food subtype; a subtype with no matching case keeps the cat sound.
        EventSoundEffect type = EventSoundEffect.PickUpCat;

        if (CardData.Type == CatCardData.CardType.toy)
        {
            type = EventSoundEffect.PickUpToy;
        }
        else if (CardData.Type == CatCardData.CardType.costume)
        {
            type = EventSoundEffect.PickUpCostume;
        }
        else if (CardData.Type == CatCardData.CardType.other)
        {
            switch (CardData.GetComponent<CatCardItemData>().Type)
            {
                case CatCardItemData.ItemType.catnip:
                    type = EventSoundEffect.PickUpCatnip;
                    break;
                case CatCardItemData.ItemType.lostCat:
                    type = EventSoundEffect.PickUpPoster;
                    break;
                case CatCardItemData.ItemType.sprayBottle:
                    type = EventSoundEffect.PickUpSpray;
                    break;
                default:
                    break;
            }
        }
        else if (CardData.Type == CatCardData.CardType.food)
        {
            switch (CardData.GetComponent<CatCardFoodData>().Type)
            {
                case CatCardFoodData.FoodType.tuna:
                    type = EventSoundEffect.PickUpTuna;
                    break;
                case CatCardFoodData.FoodType.meat:
                    type = EventSoundEffect.PickUpChicken;
                    break;
                case CatCardFoodData.FoodType.milk:
                    type = EventSoundEffect.PickUpMilk;
                    break;
                case CatCardFoodData.FoodType.wild:
                    type = EventSoundEffect.PickUpWild;
                    break;
            }
        }
        // The generic open sound plays alongside the type-specific one.
        _sfx.PlayEffect(EventSoundEffect.CardPreviewOpened);
        _sfx.PlayEffect(type);

        // Stops any hide tweens still running on the content, whose completion would otherwise
        // deactivate the preview mid-show; that completion will no longer run, so the hide flag is
        // cleared here.
        _cardContent.transform.DOKill();
        _hideInProgress = false;

        // Content starts on the board card at one third scale with the card's rotation. It grows
        // to full size with an overshoot over 0.45s, while rotating upright and rising to
        // _yPosition over 0.22s.
        _minimisedPos = cardObject.transform.position;
        _cardContent.transform.position = _minimisedPos;
        _cardContent.transform.localScale = Vector3.one * 0.33f;
        _cardContent.transform.eulerAngles = cardObject.transform.eulerAngles;

        _cardContent.transform.DOScale(1, 0.45f).SetEase(Ease.OutBack);
        _cardContent.transform.DORotate(Vector3.zero, 0.22f).SetEase(Ease.OutSine);
        _cardContent.transform.DOLocalMove(Vector3.up * _yPosition, 0.22f, false).SetEase(Ease.OutSine);

        // Restores the description height that Hide tweens to zero.
        _descriptionObject.transform.DOScaleY(1, 0.22f).SetEase(Ease.OutSine);

        // Cats and strays use the animated cat with the card's atlas instead of the static sprite;
        // other cards hide the animator.
        bool isCat = CardData.Type == CatCardData.CardType.cat || CardData.Type == CatCardData.CardType.stray;
        _catImage.gameObject.SetActive(!isCat);

        if (isCat == true)
        {
            _catAnim.Show();
            _catAnim.SetTexture(CardData.CatAnimAtlas);
            _catAnim.PlayIdle();
        }
        else
        {
            _catAnim.Hide();
        }
    }

    protected virtual void Hide()
    {
        // Repeated calls while a hide is running are ignored.
        if (_hideInProgress)
        {
            return;
        }
        Debug.Log("IOS DEBUG: START CardPreview HIDE for: " + CardData.Id.Id);

        _hideInProgress = true;
        _shown = false;
        _backBtnMgr.Pop(Hide);

        float speed = 0.2f;

        _fader.DOColor(new Color(0, 0, 0, 0), speed);

        // Description and purchase panels collapse in half the hide time. The purchase panels get
        // their scale reset after deactivation, so the next show starts at full size.
        _descriptionObject.transform.DOScaleY(0, speed / 2).OnComplete(()=> { _descriptionObject.SetActive(false); });

        if(_StrayPurchaseDisabled != null)
            _StrayPurchaseDisabled.transform.DOScaleY(0, speed / 2).OnComplete(()=> { _StrayPurchaseDisabled.transform.localScale = Vector3.one; _StrayPurchaseDisabled.SetActive(false); });

        if(_StrayPurchaseEnabled != null)
            _StrayPurchaseEnabled.transform.DOScaleY(0, speed / 2).OnComplete(()=> { _StrayPurchaseEnabled.transform.localScale = Vector3.one; _StrayPurchaseEnabled.SetActive(false); });

        var cardSize = (_currentCard.transform as RectTransform).sizeDelta;
        var previewSize = (_cardContent.transform as RectTransform).sizeDelta;

        // Shrinks the preview to the board card's size plus a 0.01 margin; a 200x300 card and a
        // 600x900 preview give 0.343. Only the x ratio is applied, as a uniform scale.
        Vector2 scale = new Vector2(cardSize.x / previewSize.x + 0.01f, cardSize.y / previewSize.y + 0.01f);

        _cardContent.transform.DOScale(scale.x, speed).SetEase(Ease.InOutSine);
        _cardContent.transform.DORotate(_currentCard.transform.eulerAngles, speed).SetEase(Ease.InOutSine);

        _sfx.PlayEffect(EventSoundEffect.CardPreviewClosed);

        // All cleanup waits for the content to land on the board card, so the board card stays
        // invisible until then.
        _cardContent.transform.DOMove(_currentCard.transform.position, speed, false).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            if (_onHide != null)
                _onHide();
            OnHidden();
            // Only shows that hid the board card restore its alpha and refresh its food panel.
            if (_dataOnly == false)
            {
                var foodReq = _currentCard.GetComponentInChildren<FoodRequirementPanel>();
                foodReq.UpdateDisplay();

                var canvasGroup = _currentCard.GetComponent<CanvasGroup>();
                canvasGroup.alpha = 1;
            }
            // A short punch on the board card marks the preview landing back on it.
            UIUtils.TweenPunch(_currentCard.transform, speed * 1.5f, 0.9f);

            _currentCard = null;
            _hideInProgress = false;
            _catAnim.Hide();
            gameObject.SetActive(false);
            // The accept callback runs after the preview is inactive and is cleared so it fires
            // once.
            if (_onAccept != null)
            {
                _onAccept();
                _onAccept = null;
            }
        });
      
    }

    /// <summary>
    /// Hook for subclasses, called during hide completion after the hide callback and before the
    /// board card is restored.
    /// </summary>
    protected virtual void OnHidden()
    {
    }
}
