/*
 * Shows one achievement in a list and animates any progress made since the player last viewed it.
 * It does this by comparing the achievement's current state with a private copy of its last viewed
 * state. Init must run first: it fetches both states from the injected achievement service and
 * sets the silhouette, the unlocked objects and the progress bar to the last viewed values.
 * PlayProgressAnim then either plays the unlock sequence or tweens the bar up to the current
 * count. HasNewProgress tells callers whether there is anything to animate, and clicks are passed
 * up the hierarchy as a message.
 */
using Shared.Scripts.Achievements;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Achievements;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Sirenix.OdinInspector;

public class AchievementEntry : MonoBehaviour, IPointerClickHandler
{
    [Inject] private AchievementService _achievements;
    [Inject] private CatSFXService _sfx;
    [SerializeField] [Required] private Image _achievementImage;
    [SerializeField] private Image _progressImage;
    [SerializeField] private TextMeshProUGUI _progressLabel;
    [SerializeField] private GameObject _progressObject;
    [SerializeField] private GameObject _progressStar;
    [SerializeField] private ParticleSystem _progressParticle;
    [SerializeField] [Required] private ParticleSystem _unlockedParticle;
    [Required] public RectTransform nameDisplayTarget;
    /// <summary>
    /// These objects are shown only when the last viewed state is complete, or once the earned
    /// animation reaches its reveal step.
    /// </summary>
    [SerializeField] private GameObject[] _unlockedVisibleObjects;
    /// <summary>
    /// This is the key passed to GetAchievement in Init, so it must be set before Init runs.
    /// </summary>
    [SerializeField] [Required] public string achievementID;

    private Achievement _achievement;
    /// <summary>
    /// This is a clone of the last viewed state, so the animation's start point stays fixed while
    /// _achievement holds the current state.
    /// </summary>
    private Achievement _lastAchievementState;

    /// <summary>
    /// This is null when the achievement isn't countable; Init, TweenProgressBar and HasNewProgress
    /// check for that before they read counts.
    /// </summary>
    CountableCatGameAchievement _countableAchievement
    {
        get { return _achievement as CountableCatGameAchievement; }
    }

    CountableCatGameAchievement _lastCountableAchievementState
    {
        get { return _lastAchievementState as CountableCatGameAchievement; }
    }

    public bool interactable = true;

    /// <summary>
    /// The progress particle stays hidden until TweenProgressBar enables it.
    /// </summary>
    public void Awake()
    {
        if (_progressParticle != null)
        {
            _progressParticle.gameObject.SetActive(false);
        }
    }

    public void Init()
    {
        var data = _achievements.GetAchievement(achievementID);
        _achievement = data.currentState;
        _lastAchievementState = Instantiate(data.lastViewedState);
        // After cloning, the clone's Data is merged from the viewed state's Data so that its
        // progress values match.
        _lastAchievementState.Data.Merge(data.lastViewedState.Data);

        // Hide or show child objects based on what the last viewed state of the achievement was
        foreach (var obj in _unlockedVisibleObjects)
        {
            obj.SetActive(_lastAchievementState.Data.IsComplete);
        }

        // If not completed, fill in the silhouette
        if (!_lastAchievementState.Data.IsComplete)
            _achievementImage.color = Color.black;

        // Set progress, hide progress bar if this is a single game achievement
        if (_countableAchievement == null || _progressObject == null)
            return;

        // If this achievement is already unlocked, don't show progress
        if (_lastAchievementState.Data.IsComplete || _countableAchievement.singleGame)
        {
            _progressObject.SetActive(false);
        }
        else
        {
            _progressStar.SetActive(false);
            // The fill comes from the last viewed count over the current target: 3 of 10 gives a
            // fill of 0.3 and the label "30%". Floor keeps 0.999 at "99%" rather than rounding it
            // up.
            var progressPerc = (float)_lastCountableAchievementState.CountableData.currentCount / _countableAchievement.targetCount;
            _progressImage.fillAmount = progressPerc;
            _progressLabel.text = (int)Mathf.Floor(progressPerc * 100) + "%";
        }
    }

    public IEnumerator PlayProgressAnim()
    {
        // The earned animation plays only when the achievement became complete after it was last
        // viewed. Otherwise the bar tweens, which returns at once for entries that aren't
        // countable or are single game, and a 0.4s hold follows.
        if (_achievement.Data.IsComplete && !_lastAchievementState.Data.IsComplete)
        {
            yield return PlayEarnedAnim();
        }
        else
        {
            yield return TweenProgressBar();
            yield return new WaitForSeconds(0.4f);
        }
    }

    IEnumerator PlayEarnedAnim()
    {
        const float duration = 1.6f;

        // Create a new image with the silhouette, display it on top of the achievement
        var silhouette = Instantiate(_achievementImage, _achievementImage.transform.parent, true);
        silhouette.transform.SetSiblingIndex(_achievementImage.transform.GetSiblingIndex());
        silhouette.color = Color.black;

        // Create a particle at the centre of the entry
        var newParticle = Instantiate(_unlockedParticle, transform, false);
        newParticle.transform.localPosition = Vector3.zero;

        // Animate the progress bar, playing sound which syncs to the silhouette fill
        yield return TweenProgressBar();

        // Show the color when the progress bar animation is complete, as well as show the hidden label
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.AchievementEarned, 0, 0);
        foreach (var obj in _unlockedVisibleObjects)
        {
            obj.SetActive(true);
        }

        _achievementImage.color = Color.white;

        // Scale the achievement, trigger the particle effect
        var origScale = _achievementImage.transform.localScale;
        // The scale runs from 0 to a quarter over 0.16s linearly, then back to the original over
        // 1.44s with an elastic ease. The particle starts at the second phase, and both phases add
        // up to the 1.6s wait below.
        _achievementImage.transform.localScale = Vector3.zero;
        _achievementImage.transform.DOScale(origScale / 4, duration * 0.1f).SetEase(Ease.Linear)
            .OnComplete(() => {
                _achievementImage.transform.DOScale(origScale, duration * 0.9f).SetEase(Ease.OutElastic);
                newParticle.Play();
            });

        // Hold the screen until the animation is complete
        yield return new WaitForSeconds(duration * 1.0f);

        silhouette.gameObject.SetActive(false);
    }

    IEnumerator TweenProgressBar()
    {
        // Show the objects early, so that we can see the fully progress bar before progress starts
        if (_countableAchievement == null || _progressObject == null || _countableAchievement.singleGame)
            yield break;
        _progressObject.SetActive(true);
        _progressLabel.gameObject.SetActive(true);
        _progressStar.SetActive(false);

        yield return new WaitForSeconds(0.1f);

        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.MenuSelect, 0, 0);
        _progressParticle.gameObject.SetActive(true);
        _progressParticle.Play();

        // Animate the progress bar tween
        bool complete = false;
        // The target is the current count over the target count. SetSpeedBased makes 0.5 a speed
        // of half a fill per second, so going from 0.3 to 0.8 takes about one second.
        var percent = (float)_countableAchievement.CountableData.currentCount / _countableAchievement.targetCount;
        _progressImage.DOFillAmount(percent, 0.5f).SetSpeedBased().SetEase(Ease.InQuad).OnUpdate(() =>
        {
            _progressLabel.text = (int) Mathf.Floor(_progressImage.fillAmount * 100) + "%";
            var rot = _progressParticle.transform.localEulerAngles;
            // The particle turns one full rotation over a fill from 0 to 1, for example -180
            // degrees at half.
            rot.z = -360 * _progressImage.fillAmount;
            _progressParticle.transform.localEulerAngles = rot;
        }).OnComplete(() =>
        {
            complete = true;
            UIUtils.TweenPunch(_progressObject.transform, _progressObject.transform.localScale, 0.5f, 1.2f);
            _progressParticle.Stop();
            // The fill sound is stopped here only when the bar ends below full.
            if (percent < 1)
            {
                _sfx.StopEffect(CatSFXRepo.EventSoundEffect.AchievementFill);
            }
        });
        // The fill sound starts once the tween is set up, and it gets the last viewed fraction as
        // its third argument.
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.AchievementFill, 0, ((float)_lastCountableAchievementState.CountableData.currentCount / _countableAchievement.targetCount));
        // This polls every frame until OnComplete sets the flag, so the star step only runs after
        // the fill has finished.
        while (!complete)
            yield return null;

        // If we've completed the achievement, show the star
        const float duration = 1.6f;
        // The star uses the same 0.16s then 1.44s scale pop as the earned image, but the routine
        // does not wait for it.
        if (_countableAchievement.Data.IsComplete)
        {
            _progressStar.SetActive(true);
            var origStarScale = _progressStar.transform.localScale;
            _progressStar.transform.localScale = Vector3.zero;
            _progressStar.transform.DOScale(origStarScale / 4, duration * 0.1f).SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    _progressStar.transform.DOScale(origStarScale, duration * 0.9f).SetEase(Ease.OutElastic);
                });
        }
    }

    public void DoIdlePulse()
    {
        // The punch tween starts from the entry's current scale.
        UIUtils.TweenPunch(transform, transform.localScale, 0.6f, 1.15f);
    }

    public bool HasNewProgress()
    {
        if (_countableAchievement != null)
        {
            // A single game achievement that isn't complete never counts as new progress, since
            // its bar is never shown.
            if (_countableAchievement.singleGame && !_countableAchievement.Data.IsComplete)
            {
                return false;
            }
        }
        // In every other case, progress is new when CompareTo between the current data and the
        // last viewed data returns false.
        return !_achievement.Data.CompareTo(_lastAchievementState.Data);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!interactable)
            return;
        // The message carries this entry, so whichever handler up the hierarchy receives it knows
        // which achievement was clicked.
        GameMessage.SendMsgUp(gameObject, new AchievementEntryClickedMsg { entry = this });
    }
}
