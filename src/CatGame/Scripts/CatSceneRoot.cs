/*
 * Title screen scene. On start it pushes a quit handler onto the back button, plays title music
 * and loads the settings, game-config and mode-select scenes that it opens later. When the
 * curtains finish opening, it plays the title animation, may offer the tutorial picker and, in
 * auto-play, moves straight into a game. Starting a game goes through the first-run quick
 * tutorial, resuming a saved game, mode select and the full config menu before changing to
 * CatGameRoot with the resulting parameters. Other buttons open settings, achievements and
 * leaderboards, or confirm quitting the application.
 */
using System.Collections;
using CatGame.Scenes.Dialogs;
using CatGame.Scripts.Achievements;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Tutorial;
using DragonBones;
using DG.Tweening;
using Shared.Scripts;
using Shared.Scripts.Achievements;
using Shared.Scripts.Services;
using Shared.Scripts.Services.pribevex;
using Shared.Scripts.Services.pribevex.Requests;
using Shared.Scripts.UI;
using UnityEngine;

using Zenject;

namespace CatGame.Scripts {
  public class CatSceneRoot : SceneRoot {
    [Inject] protected ICurtains<CatCurtainsParams> _curtains;
    [Inject] protected DialogService _dialogs;
    [Inject] protected SceneDirector _director;
    [Inject] protected MusicService _music;
    [Inject] protected CatSFXService _sfx;
    [Inject] protected BackButtonManager _backBtnMgr;
    [Inject] protected AchievementService _achievements;
    [Inject] protected Shared.Scripts.Services.FacebookService _facebook;
    [Inject] public INBSService _nbs;
    [Inject] protected LocalisationService _localisation;

    [Header("Animation")]
    [SerializeField, Sirenix.OdinInspector.Required]
    private TitleCatAnim _catAnim;
    [SerializeField, Sirenix.OdinInspector.Required]
    private CanvasGroup _titleBanner;
    [SerializeField, Sirenix.OdinInspector.Required]
    private CanvasGroup _playBtn;
    [SerializeField, Sirenix.OdinInspector.Required]
    private RectTransform[] _bottomBtns;
		/// <summary>
		/// Shown only when the leaderboard service reports that it is available.
		/// </summary>
		[SerializeField]
    private GameObject LeaderboardButton;

    private SettingsSceneRoot _settingsUI;
    private GameModeSelectDialogRoot _gameModeSelect;
    private GameConfigSceneRoot _gameConfigMenu;
    private RateGameDialogRoot _rateDialog;

    protected override IEnumerator GoRoutine() {
      _backBtnMgr.Push(QuitGame);
      _music.PlayTrack(MusicService.Track.Title);

      // All three loads start together and are then awaited in order.
      SceneDirector.SceneLoadOp<SettingsSceneRoot> loadSettings = _director.AddNewScene<SettingsSceneRoot>();
      SceneDirector.SceneLoadOp<GameConfigSceneRoot> loadConfigMenu = _director.AddNewScene<GameConfigSceneRoot>();
      SceneDirector.SceneLoadOp<GameModeSelectDialogRoot> loadModeSelect = _director.AddNewScene<GameModeSelectDialogRoot>();

      yield return loadSettings;
      _settingsUI = loadSettings.Root;
      yield return loadConfigMenu;
      _gameConfigMenu = loadConfigMenu.Root;
      yield return loadModeSelect;
      _gameModeSelect = loadModeSelect.Root;
      // Mode select stays hidden until LoadCatGameRoutine runs its dialog.
      _gameModeSelect.gameObject.SetActive(false);

			LeaderboardButton.SetActive(_nbs.ServiceAvailable(LeaderboardRequest.ServiceName));
    }

    public override void OnTransitionInComplete() {
      // The tutorial picker appears only when the tutorial flag is on and at least one of the
      // basic, intermediate and full completion keys is missing.
      bool tutorialComplete = PlayerPrefs.HasKey(TutorialController.TutCompleteKeyBasic) && 
                              PlayerPrefs.HasKey(TutorialController.TutCompleteKeyIntermediate) &&
                              PlayerPrefs.HasKey(TutorialController.TutCompleteKeyFull);
      if (CatGameGlobalSettings.RunTutorial && tutorialComplete == false) {
        StartCoroutine(ShowTutorialDialog());
      }

      StartCoroutine(PlayCatIntro());

      if (CatGameGlobalSettings.AutoPlay) {
	      StartCoroutine(SkipTitle());
      }
    }

    /// <summary>
    /// Waits until the scene is ready, then one more second, then starts a new default game.
    /// </summary>
    protected virtual IEnumerator SkipTitle() {
	    yield return Ready;
	    yield return new WaitForSeconds(1.0f);
	    _curtains.ChangeSceneT<CatGameRoot, CatGameRoot.GameParams>(new CatGameRoot.GameParams(false, GameConfig.DefaultConfig));
    }

    /// <summary>
    /// The banner and play button start at the local origin with zero scale. They spring out to
    /// their layout position and scale over 2 seconds while fading in over 1 second.
    /// </summary>
    private IEnumerator PlayCatIntro() {
			//Add and play the animation
			DragonBones.AnimationState zoomAnim = _catAnim.PlayZoom();
      _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.PickUpCat);
      const float animDuration = 2;
      {
        Vector3 targetPos = _titleBanner.transform.localPosition;
        Vector3 targetScale = _titleBanner.transform.localScale;
        _titleBanner.transform.localPosition = Vector3.zero;
        _titleBanner.transform.localScale = Vector3.zero;
        _titleBanner.transform.DOScale(targetScale, animDuration).SetEase(Ease.OutElastic);
        _titleBanner.transform.DOLocalMove(targetPos, animDuration).SetEase(Ease.OutElastic);
      }
      _titleBanner.alpha = 0;
      _titleBanner.DOFade(1.0f, animDuration / 2);
      {
        Vector3 targetPos = _playBtn.transform.localPosition;
        Vector3 targetScale = _playBtn.transform.localScale;
        _playBtn.transform.localPosition = Vector3.zero;
        _playBtn.transform.localScale = Vector3.zero;
        _playBtn.transform.DOScale(targetScale, animDuration).SetEase(Ease.OutElastic);
        _playBtn.transform.DOLocalMove(targetPos, animDuration).SetEase(Ease.OutElastic);
      }
      _playBtn.alpha = 0;
      _playBtn.DOFade(1.0f, animDuration / 2);
      // The bottom buttons drop to y = -100 and slide back up over 0.6 s, staggered 0.15 s apart:
      // button 0 starts at 0.4 s and button 2 at 0.7 s.
      for (int i = 0; i < _bottomBtns.Length; ++i) {
        RectTransform btn = _bottomBtns[i];
        Vector2 pos = btn.anchoredPosition;
        btn.anchoredPosition = new Vector2(pos.x, -100);
        btn.DOAnchorPos(pos, 0.6f, false).SetEase(Ease.OutBack).SetDelay(0.4f + 0.15f * i);
      }

			//Wait for zoom anim to the complete
			while (!zoomAnim.isCompleted) {
        yield return null;
      }

			//Once the zoom has finished, convert to the loop anim.
			_catAnim.PlayLoop();
    }

    /// <summary>
    /// A cancelled dialog or a null config leaves the player on the title screen.
    /// </summary>
    protected virtual IEnumerator ShowTutorialDialog() {
      SceneDirector.SceneLoadOp<TutorialSelectDialogRoot> tutorialLoad = _director.AddNewScene<TutorialSelectDialogRoot>();
      yield return tutorialLoad;
      yield return tutorialLoad.Root.Ready;
      tutorialLoad.Root.gameObject.SetActive(true);
      var result = tutorialLoad.Root.RunDialog();
      yield return result;
      GameConfig config = result.Result;
      if (result.Cancelled || config == null) {
        yield break;
      }
      _curtains.ChangeSceneT<CatGameRoot, CatGameRoot.GameParams>(new CatGameRoot.GameParams(false, config), 
        new CatCurtainsParams { showCatOnClose = false });
    }

    protected virtual IEnumerator LoadCatGameRoutine() {
      // The first-run quick tutorial happens once. The flag is written before the scene change, so
      // later presses take the normal path.
      if (CatGameGlobalSettings.FirstRunTutorialEnabled && PlayerPrefs.HasKey("first_run_complete") == false) {
        PlayerPrefs.SetInt("first_run_complete", 1);
        _curtains.ChangeSceneT<CatGameRoot, CatGameRoot.GameParams>(
          new CatGameRoot.GameParams(false, GameConfig.CreateTutorialConfig(new QuickTutorialGameType(), _localisation)),
          new CatCurtainsParams { showCatOnClose = false });
        yield break;
      }
      bool loading = false;
      GameConfig config = null;
      // Declining the resume prompt deletes the save, so the prompt is not offered again.
      if (CatGameGlobalSettings.EnableSaveGames && PlayerPrefs.HasKey("currentGame")) {
        var result = _dialogs.RunDialog(this, "Resume", "Continue saved game?", "Yay", "Nay");
        yield return result;
        loading = result.Result;
        if (!loading) {
          PlayerPrefs.DeleteKey("currentGame");
        }
      }
      // Resuming skips both menus and passes a null config, which CatGameRoot does not read when
      // loading from prefs.
      if (!loading) {
        {
          var result = _gameModeSelect.RunDialog();
          yield return result;
          if (result.Cancelled) {
            yield break;
          }
          config = result.Result;
        }
        // If mode select returns null without being cancelled, the full config menu opens.
        // Cancelling either menu leaves the player on the title screen.
        if (config == null) {
          var result = _gameConfigMenu.RunDialog();
          yield return result;
          config = result.Result;
          if (result.Cancelled || config == null) {
            yield break;
          }
        }
      }
      _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.MenuSelect);
      _curtains.ChangeSceneT<CatGameRoot, CatGameRoot.GameParams>(
            new CatGameRoot.GameParams(loading, config), 
            new CatCurtainsParams { showCatOnClose = false });
    }

    public void LoadCatGame() {
      StartCoroutine(LoadCatGameRoutine());
    }

    public void ShowMoreGames() {
    }

    public virtual void ShowSettings() {
      _settingsUI.ShowSettings();
    }

    public virtual void ShowAchievements() {
        // Passes false to the achievement scene, whereas finishing a game with new progress passes
        // true.
        _curtains.ChangeSceneT<AchievementSceneChristmasRoot, bool>(false, new CatCurtainsParams { showCatOnClose = false });
    }
		public void Leaderboards() {
			_curtains.ChangeScene<Shared.Scripts.Social.Leaderboards.LeaderboardsRoot>(new CatCurtainsParams { showCatOnClose = false });
    }
    public void QuitGame() {
      StartCoroutine(QuitGameRoutine());
    }

    private IEnumerator QuitGameRoutine() {
      // Asks with localised texts; only a Yes answer quits the application.
      var result = _dialogs.RunDialog(this, _localisation.GetText("ui_quit_game"), _localisation.GetText("ui_quit_game_confirm"), _localisation.GetText("ui_common_yes"), _localisation.GetText("ui_common_no"), true);
      yield return result;
      if (result.Result) {
        Debug.Log("Qutting game.");
        Application.Quit();
      }
    }
  }
}
