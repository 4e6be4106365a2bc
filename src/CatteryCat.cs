/*
 * Draws one cat in a player's cattery, backed by a GameCatteryCard, and forwards pointer, drag and
 * long-press input as GameMessage messages sent from its game object. PreInit adds the long-press
 * component and prepares the food panel; Init then binds the card and fills the visuals. Update
 * refreshes the score text and colour every frame from the card's fed state. PlayAnimation picks
 * the hungry, idle or fed animation, and is used on enable, on show and on food assignment.
 * Selection scales the root transform, while reorder mode shakes the child CardObject, so the two
 * effects do not cancel each other's tweens.
 */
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

public class CatteryCat :
    MonoBehaviour,
    IPointerDownHandler,
    IPointerUpHandler,
    IBeginDragHandler,
    IDragHandler,
    IEndDragHandler
    {
        private LocalisationService _localisation;
        private CatSFXService _sfx;

        [SerializeField]
        [Required]
        private CardColourData _colourData;
        [SerializeField]
        [Required]
        private Image CatImage;
        [SerializeField]
        [Required]
        protected CatAnimController _catAnim;
        [SerializeField]
        [Required]
        private GameObject _infoIcon;
        [SerializeField]
        [Required]
        private Image _cardBackgroundImage;
        [SerializeField]
        [Required]
        private TextMeshProUGUI _titleLabel;
        [SerializeField]
        [Required]
        private GameObject _scoreObject;
        [SerializeField]
        [Required]
        private TextMeshProUGUI _scoreLabel;
        [SerializeField]
        [Required]
        private ParticleSystem _fedParticle;
        [SerializeField]
        [Required]
        public GameObject CardObject;
        /// <summary>
        /// Enabled and disabled by OnShown and OnHidden so fed particles do not draw while the
        /// cattery is hidden.
        /// </summary>
        private ParticleSystemRenderer _fedParticleRenderer;

        public LongPress longPress;

        /// <summary>
        /// Player index passed to the food panel and to the score calculation.
        /// </summary>
        private int _owningPlayerIdx;
        private GameStateManager _gameState;
        private FoodRequirements.CatteryFoodRequirementPanel _foodRequirementPanel;

        private bool _isSelected;
        private bool _reorderModeEnabled;
        private bool _dragging;

        /// <summary>
        /// Read through Card, so it throws before Init has bound a card.
        /// </summary>
        public CatCardData CardData
        {
            get
            {
                return Card.Data;
            }
        }
        /// <summary>
        /// Null when the card has no CatCardCatData. Update and PlayAnimation then do nothing.
        /// </summary>
        public CatCardCatData CatData { get; private set; }
        public bool IsCat
        {
            get
            {
                return CatData != null;
            }
        }
        public GameCatteryCard Card { get; private set; }

        /// <summary>
        /// Looked up on first use and cached. This lookup does not include inactive children.
        /// </summary>
        public FoodRequirements.CatteryFoodRequirementPanel FoodPanel
        {
            get
            {
                if (_foodRequirementPanel == null)
                {
                    _foodRequirementPanel = GetComponentInChildren<FoodRequirements.CatteryFoodRequirementPanel>();
                }
                return _foodRequirementPanel;
            }
        }

        public void PreInit()
        {
            _fedParticleRenderer = _fedParticle.GetComponent<ParticleSystemRenderer>();
            // Hold time in seconds before OnLongPress is raised.
            longPress = gameObject.AddComponent<LongPress>();
            longPress.holdDelay = 0.8f;
            longPress.OnLongPress.AddListener(OnLongPress);

            FoodPanel.PreInit();
        }

        public void Init(int playerIdx, GameCatteryCard cat, GameStateManager gameState, LocalisationService localisation, CatSFXService sfx)
        {
                Debug.Log("New Cattery cat for player: "+ playerIdx);

                _owningPlayerIdx = playerIdx;
                _gameState = gameState;
                FoodPanel.Init(gameState);

                Card = cat;
                CatData = Card.Data.GetComponent<CatCardCatData>();

                FoodPanel.SetCatData(Card.Data.Id, playerIdx);

                _sfx = sfx;
                _localisation = localisation;
                // Unlike the grid card, only a text for the card's id shows the info icon; its
                // type is not checked.
                _infoIcon.SetActive(_localisation.TermExists("cat_text_" + Card.Data.Id.Id));


                CatImage.sprite = cat.Data.CatSprite;
                _cardBackgroundImage.color = _colourData.GetCardColour(CardData);

                if (CardData.Type == CatCardData.CardType.cat || CardData.Type == CatCardData.CardType.stray)
                {
                        _scoreObject.SetActive(true);
                        var catData = CardData.GetComponent<CatCardCatData>();
                        _scoreLabel.text = catData.fedScore <= 0 ? "*" : catData.fedScore.ToString();
                        _catAnim.Show();

                        _catAnim.SetTexture(CardData.CatAnimAtlas);
                        CatImage.gameObject.SetActive(false);
                }
                else
                {
                        _scoreObject.SetActive(false);
                        _catAnim.Hide();
                        CatImage.gameObject.SetActive(true);
                        // Non-cat cards never play the fed particle, so it is hidden here.
                        _fedParticle.gameObject.SetActive(false);
                }

                // The label's font follows the current language.
                _titleLabel.font = _localisation.m_currentLanguage.m_font;
                _titleLabel.text = _localisation.GetText("cat_title_" + CardData.Id.Id);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
                GameMessage.SendMsgUp(gameObject,
                        new CatteryCardPointerUp
                        {
                            Card = this
                        });
        }

        public void OnPointerDown(PointerEventData eventData)
        {
                GameMessage.SendMsgUp(gameObject,
                        new CatteryCardPointerDown
                        {
                            Card = this
                        });
        }

        public void OnLongPress()
        {
                GameMessage.SendMsgUp(gameObject,
                        new CatteryCardLongPress
                        {
                            Card = this
                        });
        }

        /// <summary>
        /// Kills every tween on the root transform first, so the 0.95 or 1 scale always wins.
        /// </summary>
        private void TransitionSelected()
        {
                var scale = _isSelected
                        ? new Vector3(0.95f, 0.95f, 0.95f)
                        : Vector3.one;

                transform.DOKill();
                transform.DOScale(scale, 0.1f).SetEase(Ease.OutCubic);
        }

        public void SetSelected(bool selected)
        {
                if (selected != _isSelected)
                {
                        _isSelected = selected;
                        TransitionSelected();
                }
        }

        public void SetReorderModeEnabled(bool enabled)
        {
                if (enabled != _reorderModeEnabled)
                {
                        _reorderModeEnabled = enabled;

                        // Stops the running shake before starting a new one or easing back to zero
                        // rotation.
                        CardObject.transform.DOKill();
                        if (_reorderModeEnabled)
                        {
                                UIUtils.TweenShake(CardObject.transform, 1f, 2f, 20f, true);
                        }
                        else
                        {
                                CardObject.transform.DOLocalRotate(Vector3.zero, 0.1f);
                        }
                }
        }

        public bool IsReordering()
        {
            return _reorderModeEnabled;
        }

        public void Update()
        {
            if (CatData == null)
            {
                return;
            }

            // Example: a fed card shows its live score from the ICatScore component in the active
            // colour; an unfed card with fedScore 0 shows "*" in the inactive colour. Cards
            // without an ICatScore component keep the text Init gave them.
            _scoreLabel.color = Card.IsFed() ? _colourData.scoreTextActiveColour : _colourData.scoreTextInactiveColour;
            var scoreComponent = CardData.GetComponent<ICatScore>();
            if (scoreComponent != null)
            {
                if (Card.IsFed())
                {
                    _scoreLabel.text = scoreComponent.CalcScore(Card, _gameState.CurrentState, _owningPlayerIdx).ToString();
                }
                else
                {
                    var catData = CardData.GetComponent<CatCardCatData>();
                    _scoreLabel.text = catData.fedScore <= 0 ? "*" : catData.fedScore.ToString();
                }
            }
        }

        public void OnHidden()
        {
            _fedParticleRenderer.enabled = false;
            FoodPanel.EnableParticleRendering(false);
        }

        public void OnShown()
        {
            _fedParticleRenderer.enabled = true;
            FoodPanel.EnableParticleRendering(true);
            FoodPanel.UpdateDisplay();
            PlayAnimation();
        }

        /// <summary>
        /// The fully-fed sound plays in addition to the assignment sound only when this food
        /// completed the cat's needs.
        /// </summary>
        public void OnFoodAssigned()
        {
            FoodPanel.UpdateDisplay();
            _fedParticle.gameObject.SetActive(true);
            _fedParticle.Play();
            PlayAnimation();
            _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.CatAssignedFood, 0, 0);

            if (Card.IsFed())
			{
				_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.CatFullyFed, 0, 0);
			}
        }

        /// <summary>
        /// No food gives the hungry animation, a fully fed card the fed animation, and partial
        /// feeding the idle animation.
        /// </summary>
        public void PlayAnimation()
        {
            if (CatData == null)
            {
                return;
            }

            var fedAmount = Card.GetFedAmount();
            if (fedAmount == 0)
            {
                _catAnim.PlayHungry();
            }
            else if (Card.IsFed())
            {
                _catAnim.PlayFed();
            }
            else
            {
                _catAnim.PlayIdle();
            }
        }

        /// <summary>
        /// Replays the animation on re-enable so it matches the current fed state. Before Init,
        /// CatData is null and this is skipped.
        /// </summary>
        public void OnEnable()
        {
            if (CatData != null)
            {
                PlayAnimation();
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _dragging = true;
            GameMessage.SendMsgUp(gameObject, new CatteryCatBeginDragMsg() { card = this, eventData = eventData });
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
            GameMessage.SendMsgUp(gameObject, new CatteryCatEndDragMsg() { card = this, eventData = eventData });
        }

        public void OnDrag(PointerEventData eventData)
        {
            GameMessage.SendMsgUp(gameObject, new CatteryCatOnDragMsg() { card = this, eventData = eventData });
        }

        public bool IsDragging()
        {
            return _dragging;
        }
}
