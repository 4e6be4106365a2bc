/*
 * Runs the end-of-game results screen as one coroutine. RunResultsRoutine builds one entry per
 * player, plays the winner intro (RunWinnerIntro), then slides the results panel up from below the
 * screen and pops in the close and replay buttons. It then polls the `_completed` flag each frame.
 * CloseResults or ReplayGame sets that flag from the UI, and the panel and buttons then animate
 * out. If replay was chosen, the routine starts a fresh game with the same config through the
 * curtains and never returns. PlayerResultData carries one player's position, name, score, index
 * and cattery into each entry.
 */
using System;
using System.Collections;
using System.Linq;


using CatGame.Scripts;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;
using Sirenix.OdinInspector;
using TMPro;

/// <summary>
/// One player's final standing, passed to both the winner intro and each results entry.
/// </summary>
public class PlayerResultData
{
    public string name;
    public PlayerScoreDetails score;
    public int position;
    public int playerIndex;
    public GameCattery playerCattery;

    public PlayerResultData(int position, string name, PlayerScoreDetails score, int playerIndex, GameCattery playerCattery)
    {
        this.name = name;
        this.score = score;
        this.position = position;
        this.playerIndex = playerIndex;
        this.playerCattery = playerCattery;
    }
}

public class GameResultsSceneRoot : SceneRoot
{
    [Inject] private CatSFXService _sfx;
    [Inject] private LocalisationService _localisation;
    [Inject] private DiContainer _diContainer;

    [Inject]
    public ICurtains<CatCurtainsParams> _curtains;

    [SerializeField] [Required] private RectTransform _closeButton;
    [SerializeField] [Required] private RectTransform _replayButton;

    [Header("Winner Intro")]
    [SerializeField] [Required] private RectTransform _introContainer;
    [SerializeField] [Required] private RectTransform _introBG;
    [SerializeField] [Required] private RectTransform _introStar;
    [SerializeField] [Required] private TextMeshProUGUI _introPlayerPosition;
    [SerializeField] [Required] private UIBanner _introBanner;
    [SerializeField] [Required] private RectTransform _introCatsTop;
    [SerializeField] [Required] private RectTransform _introCatsBottom;
    [SerializeField] [Required] private ParticleSystem _introParticle;

    [Header("Results")]
    [SerializeField] [Required] private RectTransform _playerResultsContainer;
    [SerializeField] [Required] private Transform _playerResults;
    [SerializeField] [Required] private PlayerResultsEntry _playerResultsEntry;

    private bool _completed = false;
    private bool _replayGame = false;
    private PlayerResultData[] _playerResultData;

    private GameStateManager _gameState;

    /// <summary>
    /// Everything starts hidden; RunResultsRoutine and RunWinnerIntro turn each part on when its
    /// animation begins.
    /// </summary>
    public void Awake()
    {
        _playerResultsEntry.gameObject.SetActive(false);
        _playerResultsContainer.gameObject.SetActive(false);
        _introContainer.gameObject.SetActive(false);
        _closeButton.gameObject.SetActive(false);
        _replayButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Expects each result to carry a unique playerIndex and exactly one result at position 1.
    /// RunWinnerIntro uses Single on these, which throws otherwise.
    /// </summary>
    public IEnumerator RunResultsRoutine(PlayerResultData[] playerResultData, GameStateManager gameState)
    {
        _gameState = gameState;
        
        _playerResultsContainer.gameObject.SetActive(true);

        _playerResultData = playerResultData;
        
        PlayerResultsEntry[] resultEntries = new PlayerResultsEntry[playerResultData.Length];
        for (int i = 0; i < playerResultData.Length; i++)
        {
            // The entry template is instantiated through the container so its injected fields are
            // filled.
            var instance = _diContainer.InstantiatePrefab(_playerResultsEntry, _playerResults).GetComponent<PlayerResultsEntry>();
            instance.gameObject.SetActive(true);
            // Places each new entry after the earlier entries with a lower playerIndex, so the
            // list ends up sorted by playerIndex. For indices [2,0,1]: 2 goes to 0; 0 goes to 0,
            // giving [0,2]; 1 goes to 1, giving [0,1,2].
            instance.transform.SetSiblingIndex(playerResultData.Take(i).Count(d => d.playerIndex < playerResultData[i].playerIndex));
            instance.Init(playerResultData[i], gameState);
            resultEntries[i] = instance;
        }
        var canvas = GetComponentInChildren<Canvas>();
        var scaleFactor = canvas.scaleFactor;
        // Distance used to park the panel below the screen and to lift the intro off it.
        var scaledScreenHeight = Screen.safeArea.height;

        var refRes = GetComponentInChildren<CanvasScaler>().referenceResolution;
        var refAspectRatio = refRes.y / refRes.x;
        var aspectRatio = Screen.safeArea.height / Screen.width;

        // Divides by the canvas scale only when the safe area is taller than the reference aspect.
        // With a 1080x1920 reference (1.78) and a 1080x2400 safe area (2.22), the height becomes
        // 2400 / scaleFactor.
        if (aspectRatio > refAspectRatio)
        {
            scaledScreenHeight = Screen.safeArea.height / scaleFactor;
        }

        // Remembers the panel's designed resting Y before moving it below the screen.
        var resultsY = _playerResultsContainer.anchoredPosition.y;
        _playerResultsContainer.anchoredPosition = new Vector3(_playerResultsContainer.anchoredPosition.x, -scaledScreenHeight);
        yield return RunWinnerIntro();

        // A single human player holds the intro for 1 s; otherwise it holds for 2.5 s.
        if( _gameState.CurrentState.Current.GetHumanPlayers().Count() == 1)
        {
            yield return new WaitForSeconds(1f);
        }
        else
        {
            yield return new WaitForSeconds(2.5f);
        }

        var duration = 3f;
        // The intro slides up over 0.9 s and is deactivated once it is out.
        _introContainer.DOAnchorPosY(scaledScreenHeight, duration * 0.3f).OnComplete(() =>
        {
            _introContainer.gameObject.SetActive(false);
        });

        var slideComplete = false;
        var resultsSeq = DOTween.Sequence();
        // The first step covers 85% of the distance linearly in 0.45 s; the elastic step settles
        // the rest in 2.55 s. Starting at -1000 with a rest Y of 0, it reaches -150 and then
        // springs to 0.
        var posDelta = resultsY - _playerResultsContainer.anchoredPosition.y;
        resultsSeq.Append(_playerResultsContainer.DOAnchorPosY(_playerResultsContainer.anchoredPosition.y + posDelta * 0.85f, duration * 0.15f).SetEase(Ease.Linear).OnComplete(
            () =>
            {
                // Set after the fast step only, so the buttons appear while the elastic settle is
                // still playing.
                slideComplete = true;
            }));
        resultsSeq.Append(_playerResultsContainer.DOAnchorPosY(resultsY, duration * 0.85f).SetEase(Ease.OutElastic));
        resultsSeq.Play();

        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition);
        while (!slideComplete)
        {
            yield return null;
        }

        _closeButton.gameObject.SetActive(true);
        _closeButton.localScale = Vector3.zero;
        _closeButton.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

        _replayButton.gameObject.SetActive(true);
        _replayButton.localScale = Vector3.zero;
        _replayButton.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

        // Waits 0.9 s before the entries play their own intros.
        yield return new WaitForSeconds(duration * 0.3f);

        foreach (var entry in resultEntries)
        {
            entry.RunIntro();
        }

        // Set by CloseResults or ReplayGame from the buttons.
        while (!_completed)
        {
            yield return null;
        }

        // Stops the slide sequence if it is still playing, so it cannot fight the exit tween
        // below.
        resultsSeq.Kill();

        var transitionComplete = false;
        // Reuses the variable as the panel height, so the panel moves up by its own size.
        scaledScreenHeight = _playerResultsContainer.sizeDelta.y;
        _playerResultsContainer.DOAnchorPosY(scaledScreenHeight, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            transitionComplete = true;
        });
        _closeButton.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        _replayButton.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);

        while (!transitionComplete)
        {
            yield return null;
        }

        if(_replayGame)
        {
            _curtains.ChangeSceneT<CatGameRoot, CatGameRoot.GameParams>(new CatGameRoot.GameParams(false, _gameState.CurrentState.Persistent.Config), new CatCurtainsParams(){ showCatOnLoading = true, showCatOnClose = false});
            // Yields forever so the routine never finishes while the scene change takes over;
            // anything waiting on it does not continue.
            while (true)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Plays the winner banner animation and returns once the banner has landed, about 1.2 s in
    /// (0.8 s delay + 0.4 s scale).
    /// </summary>
    private IEnumerator RunWinnerIntro()
    {
        var complete = false;
        _introContainer.gameObject.SetActive(true);
        _introParticle.Play();
        // With one human, that player is assumed to be playerIndex 0. They see their own position,
        // and the cats, particles and win sound appear only if they came first. With several
        // humans, the intro always announces first place.
        if (_gameState.CurrentState.Current.GetHumanPlayers().Count() == 1)
        {
            var humanData = _playerResultData.Single(result => result.playerIndex == 0);
            _introPlayerPosition.SetText(Scoring.GetPositionString(humanData.position, _localisation));
            _introBanner.gameObject.SetActive(false);
            _introCatsTop.gameObject.SetActive(humanData.position == 1);
            _introCatsBottom.gameObject.SetActive(false);
            _introParticle.gameObject.SetActive(humanData.position == 1);
            _sfx.PlayEffect(humanData.position == 1 ? CatSFXRepo.EventSoundEffect.GameWon : CatSFXRepo.EventSoundEffect.GameLost, 0.4f);
        }
        else
        {
            _introPlayerPosition.SetText(Scoring.GetPositionString(1, _localisation));
            _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.GameWon, 0.4f);
        }
        _introBG.localScale = Vector2.zero;
        _introStar.localScale = Vector2.zero;
        _introCatsTop.localScale = Vector2.zero;
        _introCatsBottom.localScale = Vector2.zero;
        // The banner starts ten times too large and invisible, then shrinks in while fading.
        _introBanner.transform.localScale = Vector2.one * 10;
        var introBannerGroup = _introBanner.GetComponent<CanvasGroup>();
        introBannerGroup.alpha = 0;

        _introBG.DOScale(0.5f, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            _introBG.DOScale(1, 1.8f).SetEase(Ease.OutElastic);
        });
        _introStar.DOScale(0.5f, 0.2f).SetEase(Ease.Linear).SetDelay(0.2f).OnComplete(() =>
        {
            _introStar.DOScale(1, 1.8f).SetEase(Ease.OutElastic);
        });
        // Shown in both branches, even where the banner itself was deactivated above.
        _introBanner.SetText(_playerResultData.Single(result => result.position == 1).name);
        _introBanner.transform.DOScale(1, 0.4f).SetEase(Ease.InSine).SetDelay(0.8f).OnStart(() =>
        {
            introBannerGroup.DOFade(1, 0.2f);
            _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.SelectRowColOne);
        }).OnComplete(() =>
        {
            _introParticle.Play();
            UIUtils.TweenPunch(_introBG, 1f, 0.8f);
            UIUtils.TweenPunch(_introStar, 1f, 0.8f);
            UIUtils.TweenPunch(_introBanner.transform, 1f, 0.8f);

            _introCatsTop.DOScale(1, 2f).SetEase(Ease.OutElastic);
            _introCatsBottom.DOScale(1, 2f).SetEase(Ease.OutElastic);
            // Set at the end of the banner tween, so the cat scale-ups continue after this routine
            // returns.
            complete = true;
        });

        while (!complete)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Both handlers only set flags; RunResultsRoutine reacts to them the next frame it polls.
    /// </summary>
    public void CloseResults()
    {
        _completed = true;
    }

    public void ReplayGame()
    {
        _completed = true;
        _replayGame = true;
    }
}
