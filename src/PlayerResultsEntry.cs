/*
 * Builds and animates one player's row on the results screen. Init fills each label from the
 * player's result and score details, tints the background and name banner with the player's
 * cattery colour, and then hides all animated parts. RunIntro later reveals them with DOTween: it
 * scales in the name and score bars and slides the score columns in from off-screen one after
 * another. Accent sounds on slide completion come only from the last sibling row, and the slide
 * transition sound only from the first.
 */
using System.Linq;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Logic.Actions;
using DG.Tweening;
using Facebook.Unity;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class PlayerResultsEntry : MonoBehaviour
{
    [Inject] private LocalisationService _localisation;
    [Inject] private CatSFXService _sfx;
    
    [SerializeField, Required] private PlayerColourData _playerColours;
    [SerializeField, Required] private Image _background;
    [SerializeField, Required] private ParticleSystem _highlightParticle;
    [Header(""), SerializeField, Required] private GameObject _star;
    [SerializeField, Required] private UIBanner _playerNameBanner;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _playerPositionLabel;
    [Header(""), SerializeField, Required] private TMPro.TextMeshProUGUI _playerScoreLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _foodCountLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _costumeCountLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _catnipCountLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _toyCountLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _lostCatCountLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _fedCatCountLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _unfedCatCountLabel;
    
    [Header(""), SerializeField, Required] private TMPro.TextMeshProUGUI _foodScoreLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _costumeScoreLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _catnipScoreLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _toyScoreLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _lostCatScoreLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _catScoreLabel;
    
    [Header(""), SerializeField, Required] private GameObject _playerNameObject;
    [SerializeField, Required] private GameObject _playerScoreObject;
    [SerializeField, Required] private GameObject _foodObject;
    [SerializeField, Required] private GameObject _costumeObject;
    [SerializeField, Required] private GameObject _catnipObject;
    [SerializeField, Required] private GameObject _toyObject;
    [SerializeField, Required] private GameObject _lostCatObject;
    [SerializeField, Required] private GameObject _fedCatObject;
    [SerializeField, Required] private GameObject _unfedCatObject;
    
    private Canvas _canvas;
    private PlayerResultData _playerResult;

    public CatSFXService Sfx
    {
        get => _sfx;
        set => _sfx = value;
    }

    public void Init(PlayerResultData playerResult, GameStateManager gameState)
    {
        _playerResult = playerResult;
        
        _canvas = GetComponentInParent<Canvas>();
        
        // Instantiating the material gives this row its own copy, so setting its colour does not
        // tint other images that share the original material.
        _background.material = Instantiate(_background.material);
        _background.material.color = _playerColours.catteryBackgroundColours[playerResult.playerIndex];

        _playerNameBanner.SetText(playerResult.name);
        _playerNameBanner.GetComponentInChildren<Image>().color = _playerColours.catteryBackgroundColours[playerResult.playerIndex];

        _playerPositionLabel.text = Scoring.GetPositionString(playerResult.position, _localisation);

        _star.SetActive(playerResult.position == 1);
        
        PlayerScoreDetails scoreDetails = playerResult.score;

        _playerScoreLabel.text = scoreDetails.Score.ToString();
        
        _costumeCountLabel.text = scoreDetails.Costumes.Count.ToString();
        _catnipCountLabel.text = scoreDetails.CatNip.Count.ToString();
        _toyCountLabel.text = scoreDetails.Toys.Count.ToString();
        _lostCatCountLabel.text = scoreDetails.LostCats.Count.ToString();

        // The food total starts from the cattery's food counters and adds GetFoodCount for the
        // four food types of each unfed card only. Counters summing to 3 plus one unfed cat
        // holding 2 food display 5.
        int fedCats = 0;
        int unfedCats = 0;
        
        int foodCount = playerResult.playerCattery.foodCounters.Sum();

        foreach (GameCatteryCard card in playerResult.playerCattery.Cats)
        {
            if (!card.IsFed())
            {
                unfedCats++;

                for (int i = 0; i < 4; i++)
                    foodCount += card.GetFoodCount((CatCardFoodData.FoodType)i);
            }
            else
                fedCats++;
        }
        
        _foodCountLabel.text = foodCount.ToString();
        _foodScoreLabel.text = scoreDetails.LeftOverFood.Score.ToString();
        _costumeScoreLabel.text = scoreDetails.Costumes.Score.ToString();
        _toyScoreLabel.text = scoreDetails.Toys.Score.ToString();
        _lostCatScoreLabel.text = scoreDetails.LostCats.Score.ToString();
        _catnipScoreLabel.text = scoreDetails.CatNip.Score.ToString();
        _catScoreLabel.text = scoreDetails.Cats.Score.ToString();

        _fedCatCountLabel.text = fedCats.ToString();
        _unfedCatCountLabel.text = unfedCats.ToString();

        // Everything is hidden after the text is set; RunIntro reactivates each part when its
        // tween is set up.
        _star.SetActive(false);
        _playerNameObject.SetActive(false);
        _playerScoreObject.SetActive(false);
        _foodObject.SetActive(false);
        _costumeObject.SetActive(false);
        _catnipObject.SetActive(false);
        _toyObject.SetActive(false);
        _lostCatObject.SetActive(false);
        _fedCatObject.SetActive(false);
        _unfedCatObject.SetActive(false);
    }
    
    public void RunIntro()
    {
        float columnDelay = 0;
        float itemDelay = 0.4f;
        
        // In the calls below starDelay is passed as the scale duration, and playerBarDelay is the
        // actual start delay.
        float starDelay = 2f;
        float playerBarDelay = 0.2f;
        
        if (_playerResult.position == 1)
        {
            ScaleObjectIn(_star.transform, starDelay, 0);
            playerBarDelay = 0.1f;
        }
        
        ScaleObjectIn(_playerNameObject.transform, starDelay, playerBarDelay);
        ScaleObjectIn(_playerScoreObject.transform, starDelay, playerBarDelay);
        
        Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.ResultsItemAccent, playerBarDelay);
        
        // Rows later in the sibling order start sooner. With 4 rows, index 0 waits 0.4 s and index
        // 3 waits 0.1 s before its food column, and each later column adds 0.4 s.
        columnDelay += 0.1f * (transform.parent.childCount - transform.GetSiblingIndex());
        
        SlideObjectIn(_foodObject.transform, columnDelay);
        columnDelay += itemDelay;
        
        SlideObjectIn(_costumeObject.transform, columnDelay);
        columnDelay += itemDelay;
        
        SlideObjectIn(_catnipObject.transform, columnDelay);
        columnDelay += itemDelay;
        
        SlideObjectIn(_toyObject.transform, columnDelay);
        columnDelay += itemDelay;
        
        // The fed and unfed counts scale in only after the lost-cat column arrives; the unfed
        // count starts 0.2 s after that and the fed count 0.4 s after.
        SlideObjectIn(_lostCatObject.transform, columnDelay, () =>
        {
            ScaleObjectIn(_unfedCatObject.transform, 1.5f, 0.2f);
            if (transform.GetSiblingIndex() == transform.parent.childCount - 1)
            {
                Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.ResultsItemAccent, 0.2f);
            }
            ScaleObjectIn(_fedCatObject.transform, 1.5f, 0.4f);
        });
    }

    /// <summary>
    /// Grows from zero to 70% of the object's current scale in the first tenth of the duration,
    /// then springs elastically to full scale over the rest and spawns a highlight particle as a
    /// child. A duration of 2 gives 0.2 s then 1.8 s. The parameter hides the component's own
    /// transform.
    /// </summary>
    private void ScaleObjectIn(Transform transform, float duration, float delay = 0f)
    {
        transform.gameObject.SetActive(true);
        
        Vector3 origScale = transform.localScale;
        transform.localScale = Vector3.zero;
        transform.DOScale(origScale * 0.7f, duration * 0.1f)
            .SetEase(Ease.InSine)
            .SetDelay(delay)
            .OnComplete(() =>
            {
                transform.DOScale(origScale, duration * 0.9f)
                    .SetEase(Ease.OutElastic);
                
                ParticleSystem ps = Instantiate(_highlightParticle, transform);
                
                ps.Play();
            });
    }

    /// <summary>
    /// Slides back to the original local x at 800 units per second, because SetSpeedBased turns the
    /// duration argument into a speed, so columns with farther to travel take longer.
    /// </summary>
    private void SlideObjectIn(Transform transform, float delay = 0f, System.Action completeCallback = null)
    {
        transform.gameObject.SetActive(true);
        
        float x = transform.localPosition.x;
        // The start x is half the scaled canvas width plus 500 left of centre: a 1080-wide canvas
        // gives -1040. The two-argument Vector3 sets z to 0.
        transform.localPosition = new Vector3(-UIUtils.GetScaledScreenWidth(_canvas) / 2 - 500, transform.localPosition.y);
        
        transform.DOLocalMoveX(x, 800)
            .SetSpeedBased()
            .SetEase(Ease.Linear)
            .SetDelay(delay)
            .OnComplete(() =>
            {
                transform.DOPunchScale(new Vector3(0.1f, 0.1f), 0.6f, 5);

                ParticleSystem ps = Instantiate(_highlightParticle, transform);
                ps.Play();
                
                // this.transform is the row; the parameter transform is the sliding column.
                if (this.transform.GetSiblingIndex() == this.transform.parent.childCount - 1)
                {
                    Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.ResultsItemAccent, 0.0f);
                }
                
                completeCallback?.Invoke();
            })
            .OnPlay(() =>
            {
                // OnPlay runs when the tween starts playing after its delay, so the transition
                // sound lines up with the first visible movement.
                if (this.transform.GetSiblingIndex() == 0)
                {
                    Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.ResultsItemTransition, 0.0f);
                }
            });
    }
}
