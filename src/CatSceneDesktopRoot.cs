/*
 * This is the desktop title scene. It preloads the settings, game config and mode select screens
 * but keeps them hidden, then routes the player into a game. On the first run it starts the
 * tutorial; otherwise it offers to resume a saved game, and failing that asks for a mode and, if
 * needed, a config before changing scene.
 */
using System.Collections;
using CatGame.Scripts;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using UnityEngine;
using Zenject;
using Shared.Scripts.Services;

public class CatSceneDesktopRoot : CatSceneRoot
{
	private SettingsSceneRoot _settingsUIDesktop;
	private GameModeSelectDialogRoot _gameModeSelectDesktop;
	private GameConfigSceneRoot _gameConfigMenuDesktop;

	protected override IEnumerator GoRoutine()
	{
		// Back on the title screen quits, and it is registered before any loading starts.
		_backBtnMgr.Push(QuitGame);
		_music.PlayTrack(MusicService.Track.Title);

		// Load the settings screen, gameConfigMenu and gameModeSelect but leave them inactive
		var loadSettings = _director.AddNewScene<SettingsSceneDesktopRoot>();
		yield return loadSettings;
		_settingsUIDesktop = loadSettings.Root;
		_settingsUIDesktop.gameObject.SetActive(false);

		var loadConfigMenu = _director.AddNewScene<GameConfigSceneDesktopRoot>();
		yield return loadConfigMenu;
		_gameConfigMenuDesktop = loadConfigMenu.Root;
		_gameConfigMenuDesktop.gameObject.SetActive(false);
		
		var loadModeSelect = _director.AddNewScene<GameModeSelectDialogDesktopRoot>();
		yield return loadModeSelect;
		_gameModeSelectDesktop = loadModeSelect.Root;
		_gameModeSelectDesktop.gameObject.SetActive(false);
	}

	protected override IEnumerator LoadCatGameRoutine()
	{
		// The key is set before the scene change, so the forced tutorial happens only once.
		if (!PlayerPrefs.HasKey("first_run_complete"))
		{
			PlayerPrefs.SetInt("first_run_complete", 1);
			_curtains.ChangeSceneT<CatGameDesktopRoot, CatGameRoot.GameParams>(
				new CatGameRoot.GameParams(false, GameConfig.CreateTutorialConfig(new BasicGameType(), _localisation)),
				new CatCurtainsParams {showCatOnClose = false});
			yield break;
		}

		bool loading = false;
		GameConfig config = null;
		// The resume prompt appears only when save games are enabled and a saved "currentGame"
		// exists. Declining deletes the save, so the next start won't ask again.
		if (CatGameGlobalSettings.EnableSaveGames && PlayerPrefs.HasKey("currentGame"))
		{
			// Show a dialog to see if we should load an existing game
			var result = _dialogs.RunDialog(this, "Resume", "Continue saved game?", "Yay", "Nay");
			yield return result;
			loading = result.Result;

			// If not loading, delete the saved game
			if (!loading)
			{
				PlayerPrefs.DeleteKey("currentGame");
			}
		}

		if (!loading)
		{
			// Show a dialog that asks which type of game mode we want to start
			{
				var result = _gameModeSelectDesktop.RunDialog();
				yield return result;

				// Cancelling leaves the player on the title screen with nothing started.
				if (result.Cancelled)
					yield break;

				config = result.Result;
			}

			// If the game mode wasn't tutorial, show the config menu for a new game
			if (config == null)
			{
				var result = _gameConfigMenuDesktop.RunDialog();
				yield return result;

				// Config is set inside the menu
				config = result.Result;

				// A cancel or a null config stops here without changing scene.
				if (result.Cancelled || config == null)
					yield break;
			}
		}

		// Load the game
		_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.MenuSelect, 0, 0);
		// When resuming, config is still null at this point.
		_curtains.ChangeSceneT<CatGameDesktopRoot, CatGameRoot.GameParams>(new CatGameRoot.GameParams(loading, config), new CatCurtainsParams {showCatOnClose = false});			
	}

	protected override IEnumerator SkipTitle()
	{
		yield return Ready;
		// After Ready there is a one second pause, then a game starts with the default config and
		// the default curtain parameters.
		yield return new WaitForSeconds(1);
		_curtains.ChangeSceneT<CatGameDesktopRoot, CatGameRoot.GameParams>(
			new CatGameRoot.GameParams(false,  GameConfig.DefaultConfig));
	}

	protected override IEnumerator ShowTutorialDialog()
	{
		var tutorialLoad = _director.AddNewScene<TutorialSelectDialogDesktopRoot>();
		yield return tutorialLoad;
		// The routine waits for both the scene load and the root's Ready before activating the
		// dialog and running it.
		yield return tutorialLoad.Root.Ready;
		tutorialLoad.Root.gameObject.SetActive(true);
		
		var result = tutorialLoad.Root.RunDialog();
		yield return result;

		var config = result.Result;

		if (result.Cancelled || config == null)
			yield break;
		
		_curtains.ChangeSceneT<CatGameDesktopRoot, CatGameRoot.GameParams>(
			new CatGameRoot.GameParams(false, config), new CatCurtainsParams {showCatOnClose = false});
	}

	public override void ShowAchievements()
	{
		// This passes false, whereas the post-game path passes true when an achievement has new
		// progress.
		_curtains.ChangeSceneT<AchievementSceneDesktopRoot, bool>(false, new CatCurtainsParams {showCatOnClose = false});
	}

	public override void ShowSettings()
	{
		// The settings root was loaded inactive in GoRoutine.
		_settingsUIDesktop.ShowSettings();
	}
}
