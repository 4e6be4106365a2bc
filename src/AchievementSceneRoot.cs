/*
 * Runs the achievements screen: a horizontally scrolling, parallax-layered landscape of
 * AchievementEntry objects with drifting clouds. Go hooks scrolling to UpdateParallax, registers
 * ExitScene with the back button and scales the content to the screen height. When the bool
 * parameter is false, Go resets last states and starts idle pulses. When it is true,
 * OnTransitionInComplete runs NewAchievementsRoutine, which shows the earned-achievements dialog
 * if needed. It then scrolls to each progressed entry in turn, labels it and plays its progress
 * animation. Entry clicks arrive as messages and open AchievementInfoDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CatGame.Scripts;
using CatGame.Scripts.Achievements;
using DG.Tweening;
using Shared.Scripts.Achievements;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

/// <summary>
/// Carries the tapped entry; HandleMessage answers it by opening the info dialog for that entry.
/// </summary>
public class AchievementEntryClickedMsg : IGameMessage
{
    public AchievementEntry entry;
}

public class AchievementSceneRoot : SceneRootT<bool>, IGameMessageHandler, ICustomLayoutElement
{
    [Inject] protected ICurtains<CatCurtainsParams> _curtains;
    [Inject] protected BackButtonManager _backButtonMgr;
    [Inject] private AchievementService _achievements;
    [Inject] private LocalisationService _localisation;

    [SerializeField, Required] private IdleScrollRect _scrollRect;
    [SerializeField, Required] private RectTransform _cloudsContainer;
    [SerializeField, Required] private CanvasGroup _vignette;
    [SerializeField, Required, Header("Layers")] private RectTransform _baseLayer;
    [SerializeField, Required] private RectTransform[] _layers;

    [SerializeField, Required, Header("Achievement Name Display")] private RectTransform _achievementNameDisplay;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _achievementNameLabel;

    [SerializeField, Required, Header("")] private EarnedAchievementsDialog _earnedAchievementsDialog;

    [SerializeField, Required] private AchievementInfoDialog _achievementInfoDialog;
    /// <summary>
    /// Position of _baseLayer within _layers; parallax shifts are measured relative to it, so the
    /// base layer's own shift is always zero.
    /// </summary>
    private int _baseLayerIndex;

    protected bool _exiting = false;
    /// <summary>
    /// Together with parallaxLayerScale these set how far each layer shifts; see
    /// GetLayerParallaxPos.
    /// </summary>
    private int parallaxStrength = 20;
    private float parallaxLayerScale = 40;
    /// <summary>
    /// Added to the cloud container once per frame, so the drift speed depends on frame rate.
    /// </summary>
    private Vector3 _cloudSpeed = new Vector3(-0.3f, 0f);

    protected override void Go()
    {
        _scrollRect.onValueChanged.AddListener(OnScroll);
        _baseLayerIndex = Array.IndexOf(_layers, _baseLayer);

        _backButtonMgr.Push(ExitScene);

        _achievementNameLabel.font = _localisation.m_currentLanguage.m_font;

        DoLayout();

        // With a false parameter, last states are cleared at once and idle pulsing starts here;
        // with true, NewAchievementsRoutine does both later.
        if (!Parameter)
        {
            _achievements.ResetLastStates();
            AchievementEntry[] entries = GetComponentsInChildren<AchievementEntry>();
            foreach (AchievementEntry entry in entries)
            {
                entry.Init();
            }

            StartCoroutine(AnimateIdle());
        }

        _vignette.alpha = 0f;
        _achievementNameDisplay.gameObject.SetActive(false);
    }

    public void DoLayout()
    {
        // Rescaling the content can move the normalised scroll position, so it is saved and
        // restored around the change.
        Vector2 startPos = _scrollRect.normalizedPosition;
        // Fits the base layer's height to the canvas's scaled screen height; for example, a 1080
        // screen over a 540 layer gives scale 2.
        float scale = UIUtils.GetScaledScreenHeight(GetComponentInChildren<Canvas>()) / _baseLayer.sizeDelta.y;
        _scrollRect.content.localScale = new Vector3(scale, scale);
        _scrollRect.normalizedPosition = startPos;

        UpdateParallax();
    }

    public override void OnTransitionInComplete()
    {
        if (Parameter)
        {
            StartCoroutine(NewAchievementsRoutine());
        }
    }

    private IEnumerator AnimateIdle()
    {
        // Entries are sorted left to right by their focussed position, so each pulse wave sweeps
        // across the scene: one entry every 0.1 s after a 3 s pause. The query is lazy and is
        // re-sorted on each pass of the loop.
        IOrderedEnumerable<AchievementEntry> entries = GetComponentsInChildren<AchievementEntry>()
            .OrderBy(entry => GetFocussedEntryNormPos(entry.transform));
        while (true)
        {
            yield return new WaitForSeconds(3);
            foreach (AchievementEntry entry in entries)
            {
                entry.DoIdlePulse();
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    public void Update()
    {
        _cloudsContainer.localPosition += _cloudSpeed;
        // Once the container has moved left by its own width, it snaps back to x = 0, which loops
        // the clouds.
        if (_cloudsContainer.localPosition.x <= -_cloudsContainer.sizeDelta.x)
        {
            _cloudsContainer.localPosition = new Vector2(0, _cloudsContainer.localPosition.y);
        }
    }

    private IEnumerator NewAchievementsRoutine()
    {
        _vignette.DOFade(1f, 0.5f);
        _scrollRect.idleScrollEnabled = false;

        // gather up all the elements

        AchievementEntry[] achievementEntries = GetComponentsInChildren<AchievementEntry>();
        List<AchievementEntry> targetAchievementEntries = new List<AchievementEntry>();
        foreach (AchievementEntry achievementEntry in achievementEntries)
        {
            achievementEntry.Init();
            // Init runs on every entry before it is asked about new progress. All entries stay
            // non-interactive until HighlightProgressedAchievements restores them.
            if (achievementEntry.HasNewProgress())
            {
                targetAchievementEntries.Add(achievementEntry);
            }

            achievementEntry.interactable = false;
        }

        // Completed achievements come first (true sorts before false when descending), then merely
        // progressed ones, each group left to right.
        targetAchievementEntries = targetAchievementEntries
            .OrderByDescending(entry =>
            {
                AchievementStateData data = _achievements.GetAchievement(entry.achievementID);
                return data.currentState.Data.IsComplete;
            })
            .ThenBy(entry => GetFocussedEntryNormPos(entry.transform))
            .ToList();

        // show newly earned achievements

        if (_achievements.GetNewlyEarnedAchievements().Count > 0)
        {
            yield return _earnedAchievementsDialog.RunDialog();
        }
        else
        {
            _earnedAchievementsDialog.gameObject.SetActive(false);
        }

        // Reset only after entries have been checked for new progress and the earned dialog has
        // run.
        _achievements.ResetLastStates();
        _scrollRect.idleScrollEnabled = false;

        yield return HighlightProgressedAchievements(targetAchievementEntries);

        // Done
        HideAchievementNameDisplay();

        // With AutoPlay, the scene exits one second after the sequence; the lines below still run
        // afterwards.
        if (CatGameGlobalSettings.AutoPlay)
        {
            yield return new WaitForSeconds(1f);
            ExitScene();
        }

        _vignette.DOFade(0f, 0.5f);
        _scrollRect.idleScrollEnabled = true;
        StartCoroutine(AnimateIdle());
    }

    private float GetFocussedEntryPos(Transform entryTransform)
    {
        // An entry's focussed x is its local x plus the shift its parent layer would have at the
        // scroll position equal to the entry's own normalised x.
        RectTransform startLayer = entryTransform.parent as RectTransform;
        float entryPos = entryTransform.localPosition.x;
        float normPos = Mathf.Clamp01(entryPos / _scrollRect.content.sizeDelta.x);
        return entryPos + GetLayerParallaxPos(normPos, startLayer);
    }

    private float GetFocussedEntryNormPos(Transform entryTransform)
    {
        return Mathf.Clamp01(GetFocussedEntryPos(entryTransform) / _scrollRect.content.sizeDelta.x);
    }

    private IEnumerator HighlightProgressedAchievements(List<AchievementEntry> entries)
    {
        _scrollRect.horizontal = false;
        foreach (AchievementEntry entry in entries)
        {
            // Centres the entry on screen, then clamps the target to the scrollable range.
            // Example: scaled content 4000, norm 0.5 and screen 1000 give 2000 − 500 = 1500,
            // within 0..3000.
            float normPos = GetFocussedEntryNormPos(entry.transform);
            float screenWidth = UIUtils.GetScaledScreenWidth(GetComponentInChildren<Canvas>());
            float scaledContentWidth = _scrollRect.content.sizeDelta.x * _scrollRect.content.localScale.x;
            float targetPos = scaledContentWidth * normPos;
            targetPos -= screenWidth / 2;
            targetPos = Mathf.Clamp(targetPos, 0, scaledContentWidth - screenWidth);

            float minDuration = 0.2f;
            float maxDuration = 0.8f;
            float distanceCap = 600f;
            // Duration grows with distance from the current offset: 0.2 s at zero up to 0.8 s at
            // 600 units or more. Lerp clamps its factor, so a leftward move (negative delta) also
            // takes 0.2 s. For example, 300 units gives 0.5 s.
            float distanceDelta = targetPos - Mathf.Abs(_scrollRect.content.anchoredPosition.x);
            float duration = Mathf.Lerp(minDuration, maxDuration, distanceDelta / distanceCap);

            // The content moves to the negative target, because its anchored x decreases as the
            // view scrolls right.
            Tweener scrollTween = _scrollRect.content
                .DOAnchorPosX(-targetPos, duration)
                .SetEase(Ease.InOutSine)
                .SetDelay(0.1f);

            Tween displayTween = ShowAchievementNameDisplay(entry, duration);
            // Waits for both the scroll and the label tween before the progress animation, so
            // entries are handled strictly one after another.
            yield return scrollTween.WaitForCompletion();
            yield return displayTween.WaitForCompletion();

            yield return entry.PlayProgressAnim();
        }

        _scrollRect.horizontal = true;
        AchievementEntry[] achievementEntries = GetComponentsInChildren<AchievementEntry>();
        foreach (AchievementEntry achievementEntry in achievementEntries)
        {
            achievementEntry.interactable = true;
        }
    }

    private Tween ShowAchievementNameDisplay(AchievementEntry entry, float tweenDuration)
    {
        // Raised to at least 0.3 s; the first appearance scales over 1.5 times this, so at least
        // 0.45 s.
        tweenDuration = Mathf.Max(tweenDuration, 0.3f);
        _achievementNameLabel.text = _achievements.GetLocalisedName(entry.achievementID);
        // The label is placed at the entry's focussed position, offset by the entry's
        // nameDisplayTarget local position.
        Vector3 startPos = new Vector3(GetFocussedEntryPos(entry.transform), entry.transform.localPosition.y);
        Vector3 targetPos = startPos + entry.nameDisplayTarget.localPosition;

        // Killing first stops a running hide, whose OnComplete would otherwise deactivate the
        // label just after it is reused.
        _achievementNameDisplay.DOKill();
        // A hidden label pops in at the target by scaling up from zero; a visible one slides to
        // the new target and punches on arrival.
        if (!_achievementNameDisplay.gameObject.activeInHierarchy)
        {
            _achievementNameDisplay.gameObject.SetActive(true);
            _achievementNameDisplay.localScale = Vector3.zero;
            Tweener tween = _achievementNameDisplay
                .DOScale(Vector3.one, tweenDuration * 1.5f)
                .SetEase(Ease.OutBack);
            _achievementNameDisplay.localPosition = targetPos;
            return tween;
        }

        return _achievementNameDisplay
            .DOLocalMove(targetPos, tweenDuration)
            .SetEase(Ease.OutSine)
            .OnComplete(() =>
            {
                UIUtils.TweenPunch(_achievementNameDisplay, 0.4f, 1.2f);
            });
    }

    private void HideAchievementNameDisplay()
    {
        // Stops any move or punch still running, so their callbacks cannot act on the label after
        // it shrinks away.
        _achievementNameDisplay.DOKill();
        _achievementNameDisplay
            .DOScale(Vector3.zero, 0.15f)
            .SetEase(Ease.InSine)
            .OnComplete(() =>
            {
                _achievementNameDisplay.gameObject.SetActive(false);
            });
    }

    public void OnScroll(Vector2 newPos)
    {
        UpdateParallax();
    }

    private void UpdateParallax()
    {
        float scrollNormalizedPos = _scrollRect.horizontalNormalizedPosition;

        for (int i = 0; i < _layers.Length; i++)
        {
            float xPos = GetLayerParallaxPos(scrollNormalizedPos, _layers[i]);
            _layers[i].anchoredPosition = new Vector2(xPos, _layers[i].anchoredPosition.y);
        }
    }

    private float GetLayerParallaxPos(float scrollNormalizedPos, RectTransform layer)
    {
        // The shift is (layer index − base index) / layer count × parallaxLayerScale ×
        // (−parallaxStrength × scroll). With 5 layers, base 2, layer 4 and scroll 0.5 this is 2/5
        // × 40 × −10 = −160. Layers on the other side of the base move the opposite way.
        int layerIndex = Array.IndexOf(_layers, layer);
        float offset = scrollNormalizedPos * -parallaxStrength;
        int layersOffset = layerIndex - _baseLayerIndex;

        float xPos = (float) layersOffset / _layers.Length;
        xPos *= parallaxLayerScale;
        xPos *= offset;
        return xPos;
    }

    public virtual void ExitScene()
    {
        // Guards against repeated exits, for example a back press and AutoPlay both calling it.
        if (_exiting)
        {
            return;
        }

        _exiting = true;
        _backButtonMgr.Pop(ExitScene);

        _curtains.ChangeScene<CatSceneRoot>(new CatCurtainsParams { showCatOnOpen = false });
    }

    public bool HandleMessage(IGameMessage msg)
    {
        if (msg is AchievementEntryClickedMsg clickedMsg)
        {
            _achievementInfoDialog.ShowAchievement(clickedMsg.entry.achievementID, clickedMsg.entry.transform);
            // Idle scrolling pauses while the info dialog is open and resumes when
            // AchievementInfoClosedMsg comes back up from the dialog.
            _scrollRect.idleScrollEnabled = false;
            return true;
        }

        if (msg is AchievementInfoClosedMsg)
        {
            _scrollRect.idleScrollEnabled = true;
            return true;
        }

        // Returning false leaves any other message unhandled here.
        return false;
    }
}
