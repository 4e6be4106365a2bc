/*
 * Draws one face-down card on the play grid and turns its pointer and drag input into GameMessage
 * messages sent from its game object. PreInit must run before Init, because Init uses the canvas
 * group and food panel that PreInit looks up. Init fills the face from CatCardData, and Flip then
 * swaps the back for the front. Selection, tap and grid-entry visuals are DOTween animations on
 * the transform or canvas group. The shared _dragging flag keeps a drag from also counting as a
 * click or pointer-up. Every handler does nothing while interactable is false, except OnEndDrag,
 * which still clears _dragging.
 */
using System;
using CatGame.Scripts;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using FoodRequirements = CatGame.Scripts.UI.FoodRequirements;
using CatGame.Scripts.UI;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CatGridCard :
    MonoBehaviour,
    IPointerClickHandler,
    IPointerDownHandler,
    IPointerUpHandler,
    IBeginDragHandler,
    IDragHandler,
    IEndDragHandler
{
        private LocalisationService _localisation;

        [SerializeField]
        [Required]
        private Image _cardBackImage;
        [SerializeField]
        [Required]
        private GameObject _cardFront;
        [SerializeField]
        [Required]
        private CardColourData _colourData;
        [SerializeField]
        [Required]
        private GameObject _infoIcon;
        [SerializeField]
        [Required]
        private Image _catImage;
        [SerializeField]
        [Required]
        protected CatAnimController _catAnim;
        [SerializeField]
        [Required]
        protected GameObject _catAnimObject;
        [SerializeField]
        [Required]
        private Image _cardBackgroundImage;
        [SerializeField]
        [Required]
        private UIBanner _banner;
        [SerializeField]
        [Required]
        private GameObject _scoreObject;
        [SerializeField]
        [Required]
        private TextMeshProUGUI _scoreLabel;

        /// <summary>
        /// Fetched in PreInit. UpdateFade and FadeIn skip their work while it is null.
        /// </summary>
        protected CanvasGroup _canvasGroup;

        public bool interactable = true;
        /// <summary>
        /// Set by OnBeginDrag and cleared by OnEndDrag. While it is set, OnPointerUp and
        /// OnPointerClick send nothing.
        /// </summary>
        private bool _dragging;

        /// <summary>
        /// Only has an effect while the card is selected; see UpdateFade.
        /// </summary>
        private bool _isFaded;

        private bool _isTapped;

        private Vector3 _offset = Vector3.zero;
        /// <summary>
        /// Set by a second call to Flip. Once set, OnPointerClick no longer sends preview messages.
        /// </summary>
        public bool _debug_blockPreview;
        /// <summary>
        /// Set when the flip sequence starts playing. Any later Flip call is refused.
        /// </summary>
        public bool _debug_flipStarted;

        private FoodRequirements.GridFoodRequirementPanel _foodRequirementPanel;
        /// <summary>
        /// Z angle in degrees, set by the second Init overload. Flip keeps this tilt on both halves
        /// of its rotation.
        /// </summary>
        private float _rotation;
        /// <summary>
        /// True from the start of TransitionToGrid until its move tween completes.
        /// </summary>
        private bool _transitioningToGrid;

        public int GridX { get; set; }
        public int GridY { get; set; }
        public GameGrid.GridCoord Coord
        {
                get
                {
                        return new GameGrid.GridCoord(GridX, GridY);
                }
        }

        public CatCardData CardData { get; private set; }

        public void OnPointerUp(PointerEventData eventData)
        {
                if (!interactable)
                {
                        return;
                }

                // A pointer-up that ends a drag is not reported as a tap.
                if (_dragging)
                {
                        return;
                }

                GameMessage.SendMsgUp(gameObject,
                        new GridCardPointerUp
                        {
                            Card = this
                        });
        }

        public void OnPointerDown(PointerEventData eventData)
        {
                if (!interactable)
                {
                        return;
                }

                GameMessage.SendMsgUp(gameObject,
                        new GridCardPointerDown
                        {
                            Card = this
                        });
        }

        public void OnPointerClick(PointerEventData eventData)
        {
                if (!interactable)
                {
                        return;
                }

                if (_dragging)
                {
                        return;
                }

                // A selected card opens no preview.
                if (isSelected)
                {
                        return;
                }

                if (_debug_blockPreview)
                {
                        return;
                }

                GameMessage.SendMsgUp(gameObject, new PreviewGridCardMsg(gameObject, CardData));
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
                if (!interactable)
                {
                        return;
                }

                // The flag is set only when the card is interactable, so a drag that starts while
                // disabled never suppresses clicks.
                _dragging = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
                // The flag is cleared before the interactable check, so a card disabled mid-drag
                // does not stay stuck in the dragging state.
                _dragging = false;

                if (!interactable)
                {
                        return;
                }

                GameMessage.SendMsgUp(gameObject, new CatGridLineComplete());
        }

        public void OnDrag(PointerEventData eventData)
        {
                if (!interactable)
                {
                        return;
                }

                // The line runs from the card's world position to the pointer. Z is dropped
                // because the message carries 2D points.
                Vector3 eventWorldPos = UIUtils.GetWorldPosFromEvent(transform as RectTransform, eventData);
                GameMessage.SendMsgUp(gameObject,
                        new CatGridDragLine
                        {
                            StartCard = this,
                            StartPoint = transform.position,
                            EndPoint = new Vector2(eventWorldPos.x, eventWorldPos.y)
                        });
        }

        /// <summary>
        /// A distance of zero gives a quick 0.1s ease to 0.95 when selected. Any other distance
        /// gives an elastic 0.5s pop to 1.1, delayed by distance/15 seconds; for example, distance
        /// 3 waits 0.2s, so cards further along a chain pop later. Deselecting goes back to scale 1
        /// in both cases.
        /// </summary>
        private void TransitionSelected(float distance)
        {
                // Stops any running scale tween, such as one from SetTapped, so two tweens do not
                // fight over the scale.
                transform.DOKill();
                if (Math.Abs(distance) < float.Epsilon)
                {
                        var scale = isSelected
                                ? new Vector3(0.95f, 0.95f, 0.95f)
                                : Vector3.one;

                        transform.DOScale(scale, 0.1f).SetEase(Ease.OutCubic);
                }
                else
                {
                        var scale = isSelected
                                ? new Vector3(1.1f, 1.1f, 1.1f)
                                : Vector3.one;

                        transform.DOScale(scale, 0.5f).SetEase(Ease.OutElastic).SetDelay(distance / 15);
                }
        }

        private void UpdateFade()
        {
                if (_canvasGroup == null)
                {
                        return;
                }

                // Only a selected card can be faded. Clearing the selection alone brings alpha
                // back to 1.
                _canvasGroup.alpha = (isSelected && _isFaded) ? 0.3f : 1f;
        }

        public bool isSelected { get; private set; }
        /// <summary>
        /// Selection and fade are checked separately. Example: an unselected, unfaded card given
        /// SetSelected(true, 0, true) first scales to 0.95 with alpha still 1, then the fade branch
        /// drops alpha to 0.3. Repeat calls with the same values do nothing.
        /// </summary>
        public void SetSelected(bool selected, float distance = 0, bool faded = false)
        {
                if (selected != isSelected)
                {
                        isSelected = selected;
                        TransitionSelected(distance);
                        UpdateFade();
                }

                if (faded != _isFaded)
                {
                        _isFaded = faded;
                        UpdateFade();
                }
        }

        /// <summary>
        /// Always restarts the 0.1s scale tween, even when the tapped state has not changed, and
        /// kills any selection tween already running.
        /// </summary>
        public void SetTapped(bool tapped)
        {
                _isTapped = tapped;
                var scale = _isTapped ? new Vector3(0.95f, 0.95f, 0.95f) : Vector3.one;

                transform.DOKill();
                transform.DOScale(scale, 0.1f).SetEase(Ease.OutCubic);
        }

        /// <summary>
        /// Turns the card to 90° on Y in the first half of duration, swaps which face is visible
        /// while the card is edge-on, then turns back to 0° in the second half. With the default of
        /// 0.5, each half takes 0.25s after the delay.
        /// </summary>
        public void Flip(float duration = .5f, float delay = 0f)
        {
                if (CatGameGlobalSettings.GameplayLogs)
                {
                        Debug.Log("IOS DEBUG: Card.Flip() " + CardData.Id.Id);
                }

                // A second flip is refused and a non-fatal report message is sent instead.
                if (_debug_flipStarted)
                {
                        _debug_blockPreview = true;
                        if (CatGameGlobalSettings.GameplayLogs)
                        {
                                Debug.Log("IOS DEBUG: Already flipped! " + CardData.Id.Id);
                        }
                        GameMessage.SendMsgUp(gameObject, new Debug_ThrowNonFatalMsg());
                        return;
                }

                // Clicks are disabled during the flip. The game object must have a BoxCollider2D.
                GetComponent<BoxCollider2D>().enabled = false;

                DOTween.Sequence().
                    AppendInterval(delay).
                    Append(
                        transform.DOLocalRotate(new Vector3(0, 90, _rotation), duration / 2).
                        SetEase(Ease.OutSine)).
                AppendCallback(() =>
                {
                        // Toggles the current state instead of setting it, so a card already
                        // facing up turns face-down.
                        _cardFront.SetActive(!_cardFront.activeInHierarchy);
                        _cardBackImage.enabled = !_cardBackImage.enabled;
                }).
                Append(transform.DOLocalRotate(new Vector3(0, 0, _rotation), duration / 2).
                SetEase(Ease.OutSine).
                OnComplete(() =>
                {
                        GetComponent<BoxCollider2D>().enabled = true;
                })).
                AppendCallback(() =>
                {
                        GetComponent<BoxCollider2D>().enabled = true;
                }).Play().OnPlay(() =>
                {
                        _debug_flipStarted = true;
                        if (CatGameGlobalSettings.GameplayLogs)
                        {
                                Debug.Log("IOS DEBUG: Flip.Play() " + CardData.Id.Id);
                        }
                    }).OnComplete(() =>
                    {
                            if (CatGameGlobalSettings.GameplayLogs)
                            {
                                    Debug.Log("IOS DEBUG: Flip Complete " + CardData.Id.Id);
                            }
                    });
        }

        /// <summary>
        /// Shows the front when facing is true and the back otherwise, with no animation.
        /// </summary>
        public void SetFacing(bool facing)
        {
                _cardFront.SetActive(facing);
                _cardBackImage.enabled = !facing;
        }

        public void HideAnim()
        {
                _catAnim.Hide();
        }

        public void PreInit()
        {
            _canvasGroup = GetComponent<CanvasGroup>();

            // Passing true also finds the panel when it sits under an inactive child.
            _foodRequirementPanel = GetComponentInChildren<FoodRequirements.GridFoodRequirementPanel>(true);
            _foodRequirementPanel.PreInit();
        }

        /// <summary>
        /// Resets the card to face-down with alpha startAlpha, so FadeIn or TransitionToGrid is
        /// needed to make it visible.
        /// </summary>
        public void Init(int gridX, int gridY, CatCardData data, GameStateManager gameState, LocalisationService localisation, CatSFXService sfx, float startAlpha = 0)
        {
                GridX = gridX;
                GridY = gridY;
                CardData = data;
                SetFacing(false);

            _canvasGroup.alpha = startAlpha;

            _foodRequirementPanel.Init(gameState);
            _foodRequirementPanel.SetCatData(data.Id);

            _localisation = localisation;
                // The info icon appears when a localised text exists for the card's id or for its
                // type.
                _infoIcon.SetActive(_localisation.TermExists("cat_text_" + data.Id.Id) || _localisation.TermExists("cat_text_" + CardData.Type));


                _catImage.sprite = data.CatSprite;
                _cardBackgroundImage.color = _colourData.GetCardColour(CardData);

                // Cat and stray cards show a score and the animated cat. Other types show the
                // static sprite instead.
                if (CardData.Type == CatCardData.CardType.cat || CardData.Type == CatCardData.CardType.stray)
                {
                        _scoreObject.SetActive(true);
                        var cat = CardData.GetComponent<CatCardCatData>();
                        // A fedScore of zero or below shows "*"; a fedScore of 4 shows "4".
                        _scoreLabel.text = cat.fedScore <= 0 ? "*" : cat.fedScore.ToString();
                        _catImage.gameObject.SetActive(true);
                        _catImage.gameObject.SetActive(false);
                        _catAnim.Show();

                        _catAnim.SetTexture(CardData.CatAnimAtlas);
                        _catAnim.PlayIdle();
                }
                else
                {
                        _scoreObject.SetActive(false);
                        _catAnim.Hide();
                        _catImage.gameObject.SetActive(true);
                }

                _banner.SetText(_localisation.GetText("cat_title_" + CardData.Id.Id));
        }

        /// <summary>
        /// Stores the tilt and the position offset before running the main Init. The other overload
        /// leaves both at their previous values, which are zero on a new card.
        /// </summary>
        public void Init(int gridX, int gridY, CatCardData data, GameStateManager gameState, LocalisationService localisation, CatSFXService sfx, float rotation, Vector3 offset, float startAlpha = 0)
        {
                _rotation = rotation;
                _offset = offset;

                Init(gridX, gridY, data, gameState, localisation, sfx, startAlpha);
        }

        public void FadeIn(float delay)
        {
            if (_canvasGroup != null)
            {
                _canvasGroup.DOFade(1, 0.25f).SetDelay(delay);
            }
        }

        public bool transitioningToGrid => _transitioningToGrid;
        /// <summary>
        /// Fades in, scales to 1 and moves to targetPos plus _offset, all over 1s after delay.
        /// onComplete is called directly when the move finishes, so it must not be null.
        /// </summary>
        public void TransitionToGrid(Vector3 targetPos, float delay, Action<CatGridCard> onComplete)
        {
                _transitioningToGrid = true;
                FadeIn(delay);

                transform.DOScale(1, 1).SetEase(Ease.OutSine).SetDelay(delay);
                transform.DOLocalMove(targetPos + _offset, 1).SetEase(Ease.OutSine).SetDelay(delay).OnComplete(
                        () =>
                        {
                                _transitioningToGrid = false;
                                onComplete(this);
                        });
        }

        public void Flash(float delay)
        {
                // A 15% scale punch over 0.25s that settles back to the current scale.
                transform.DOPunchScale(Vector3.one * 0.15f, 0.25f, 10, 1f).SetDelay(delay);
        }
}
