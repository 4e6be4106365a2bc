/*
 * Shows an enlarged preview of one cat in a player's cattery and keeps it in step with that cat's
 * feeding. Mount initialises the requirements panel and stores the state manager that Update later
 * needs for scoring. Show records the card and its owner, moves the cattery food panel into the
 * preview and tells the cattery cat it is hidden; for live cards, OnHidden moves the panel back
 * and tells the cat it is shown. Every frame, Update drives the animator and score label.
 * FoodPanel calls OnFoodAssigned after a successful feed, and OnFoodRemoved refreshes the labels
 * after food is taken off.
 */
using System;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using CatGame.Scripts.UI.FoodRequirements;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class CatteryCardPreview : CardPreview
{
    [SerializeField] [Required] private FoodPanel    _catteryFoodPanel;
    [SerializeField] [Required] private CatteryUI    _catteryUI;
    [SerializeField] [Required] ParticleSystem _fedParticle;

    private CatteryCat              _catteryCat;
    private int                     _owningPlayerIdx;
    private GameStateManager        _gameState;

    /// <summary>
    /// A click is ignored only when the raycast hits the requirements panel's own object, not one
    /// of its children. Any other click cancels the preview.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (FoodRequirementsPanel != null)
        {
            if (eventData.pointerCurrentRaycast.gameObject == FoodRequirementsPanel.gameObject)
            {
                return;
            }
        }

        Cancel();
    }

    public override void Mount(GameStateManager gameState)
    {
        // Finds the panel directly instead of through the cached property. PreInit must run before
        // Init.
        CatteryFoodRequirementPanel requirementsPanel = GetComponentInChildren<CatteryFoodRequirementPanel>();
        requirementsPanel.PreInit();
        requirementsPanel.Init(gameState);
        _gameState = gameState;
    }

    public override void ShowData(GameObject originObject, CatCardData data)
    {
        if (FoodRequirementsPanel != null)
        {
            FoodRequirementsPanel.gameObject.SetActive(false);
        }

        base.ShowData(originObject, data);
    }

    public void Show(int playerIdx, GameObject cardObject, GameCatteryCard catteryCard, Action onHide = null, Action onAccept = null)
    {
        // Marks the preview as showing a live cattery card, so that Update and the second half of
        // OnHidden do their work.
        _dataOnly = false;

        Show(cardObject, catteryCard.Data, onHide, onAccept);

        _owningPlayerIdx = playerIdx;

        
        if (FoodRequirementsPanel != null)
        {
            FoodRequirementsPanel.gameObject.SetActive(true);
            FoodRequirementsPanel.SetCatData(catteryCard.Data.Id, playerIdx);
        }

        // CatData comes from a component on the card data; PlayAnimation does nothing while it is
        // null.
        CatteryCard = catteryCard;
        CatData = catteryCard.Data.GetComponent<CatCardCatData>();
        _catteryCat = cardObject.GetComponent<CatteryCat>();
        // While the preview is open, the cattery food panel is parented under it; OnHidden moves
        // it back to the cattery parent.
        _catteryFoodPanel.SetParent(FoodPanel.Parents.Preview);

        // Paired with the OnShown call in OnHidden.
        _catteryCat.OnHidden();

        PlayAnimation();
    }

    protected override void Hide()
    {
        base.Hide();
        // Stops the fed particles so an effect started by OnFoodAssigned does not keep playing
        // after the preview closes.
        _fedParticle.Stop();
    }

    protected override void OnHidden()
    {
        // The requirements display refreshes even for data-only previews; the steps after the
        // early return apply only to live cards.
        if (FoodRequirementsPanel != null)
        {
            FoodRequirementsPanel.UpdateDisplay();
        }

        if (_dataOnly)
        {
            return;
        }

        _catteryFoodPanel.SetParent(FoodPanel.Parents.Cattery);
        _catteryCat.OnShown();
    }

    public CatCardCatData CatData { get; private set; }

    public GameCatteryCard CatteryCard { get; private set; }

    private CatteryFoodRequirementPanel _cachedRequirementsPanel;
    public CatteryFoodRequirementPanel FoodRequirementsPanel {
        get
        {
            // Uses Unity's null check, so a missing or destroyed panel is searched for again; if
            // no child panel exists, every access repeats the search.
            if (_cachedRequirementsPanel == null)
            {
                _cachedRequirementsPanel = GetComponentInChildren<CatteryFoodRequirementPanel>();
            }

            return _cachedRequirementsPanel;
        }
    }

    public void Update()
    {
        // Does nothing for data-only previews or for cards that have no cat data.
        if (_dataOnly || CatteryCard.CatData == null)
        {
            return;
        }

        if (_catAnimator != null && _catAnimator.enabled)
        {
            _catAnimator.SetBool("IsFed", CatteryCard.IsFed());
            _catAnimator.SetFloat("Fullness", CatteryCard.GetFedPercentage());
        }


        // The score text uses the active colour only while the cat is fed.
        _scoreLabel.color = CatteryCard.IsFed() ? _colourData.scoreTextActiveColour : _colourData.scoreTextInactiveColour;

        // The score label changes only when the card data has an ICatScore component.
        ICatScore scorer = CardData.GetComponent<ICatScore>();
        if (scorer != null)
        {
            if (CatteryCard.IsFed())
            {
                // A fed cat shows the scorer's live result for its owner in the current state.
                _scoreLabel.text = scorer.CalcScore(CatteryCard, _gameState.CurrentState, _owningPlayerIdx).ToString();
            }
            else
            {
                // An unfed cat shows the card's fedScore when it is positive, and otherwise "*";
                // for example, fedScore 3 shows "3" and fedScore 0 shows "*".
                int unfedScore = CardData.GetComponent<CatCardCatData>().fedScore;
                _scoreLabel.text = unfedScore > 0 ? unfedScore.ToString() : "*";
            }
        }
    }

    public delegate void OnGameEvent(GameEvent gameEvent);

    public OnGameEvent onGameEvent;

    /// <summary>
    /// After food is assigned, this refreshes the requirements panel, fires the animator trigger,
    /// starts the fed particles, notifies the cattery cat and picks the matching looping animation.
    /// </summary>
    public void OnFoodAssigned()
    {
        FoodRequirementsPanel.UpdateDisplay();

        if (_catAnimator != null)
        {
            _catAnimator.SetTrigger("FoodAssigned");
        }

        _fedParticle.gameObject.SetActive(true);
        _fedParticle.Play();

        _catteryCat.OnFoodAssigned();
        PlayAnimation();
    }

    /// <summary>
    /// Unlike OnFoodAssigned, this also refreshes the cattery labels and score, plays a sound, and
    /// stops the fed particles instead of starting them.
    /// </summary>
    public void OnFoodRemoved()
    {
        FoodRequirementsPanel.UpdateDisplay();
        _catteryUI.UpdateLabels();
        _catteryUI.UpdateScoreLabel();

        if (_catAnimator != null)
        {
            _catAnimator.SetTrigger("FoodRemoved");
        }

        _fedParticle.Stop();

        PlayAnimation();

        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.CatRemovedFood);
    }

    /// <summary>
    /// FoodPanel.OnEndFoodDrag does not treat a drop on one of these objects as feeding this
    /// preview's cat.
    /// </summary>
    [SerializeField] public GameObject[] ignoredFoodDropTargets;

    /// <summary>
    /// Plays hungry only when the fed amount is exactly zero, fed when the card reports IsFed, and
    /// idle otherwise; a partly fed cat therefore plays idle.
    /// </summary>
    private void PlayAnimation()
    {
        if (CatData == null)
        {
            return;
        }

        float fedAmount = CatteryCard.GetFedAmount();
        if (fedAmount == 0f)
        {
            _catAnim.PlayHungry();
            return;
        }

        if (CatteryCard.IsFed())
        {
            _catAnim.PlayFed();
        }
        else
        {
            _catAnim.PlayIdle();
        }
    }
}
