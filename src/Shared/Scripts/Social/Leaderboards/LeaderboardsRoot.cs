/*
 * Hosts the leaderboard scene. GoRoutine loads the login dialog scene, keeps its root, then sets
 * up and shows the global view. The button handlers switch between the friend and global views and
 * start a ranked match. PlayRankedRoutine runs the login dialog for anonymous users and starts the
 * game only if the user is no longer anonymous afterwards. The match puts the named human player
 * against a hard AI opponent through a curtain scene change.
 */
using CatGame.Scenes.Dialogs;
using CatGame.Scripts;
using CatGame.Scripts.Logic;
using Shared.Scripts.Services.pribevex;
using System.Collections;
using UnityEngine;
using Zenject;

namespace Shared.Scripts.Social.Leaderboards {
	public class LeaderboardsRoot : SceneRoot {
		[Inject] private INBSService _nbs;
		[Inject] private SceneDirector _director;
		[Inject] private NBSUserService _userService;
		[Inject] private LocalisationService _localisation;
		[Inject] private ICurtains<CatCurtainsParams> _curtains;
		[Inject] private CoroutineRunner _runner;

		[SerializeField] private LeaderboardView friendLeaderboardView;
		[SerializeField] private LeaderboardView globalLeaderboardView;

		/// <summary>
		/// Set in GoRoutine; PlayRankedRoutine uses it for anonymous users, so ranked play relies
		/// on GoRoutine having reached this point.
		/// </summary>
		private RequireLoginDialogRoot _loginRoot;
		
		protected override IEnumerator GoRoutine() {
			var loadLoginDialog = _director.AddNewScene<RequireLoginDialogRoot>();
			yield return loadLoginDialog;
			_loginRoot = loadLoginDialog.Root;

			globalLeaderboardView.Init(_nbs);
			globalLeaderboardView.Show();
			yield return null;
		}

		IEnumerator RefreshScoresRoutine() {
			yield break;
		}

		public void ShowFriends() {
			globalLeaderboardView.gameObject.SetActive(false);
			friendLeaderboardView.gameObject.SetActive(true);
		}
		
		public void ShowGlobal() {
			globalLeaderboardView.gameObject.SetActive(true);
			friendLeaderboardView.gameObject.SetActive(false);
		}

		public void RefreshScores() {
			StartCoroutine(RefreshScoresRoutine());
		}

		public void OnPlayRanked() {
			_runner.Run(PlayRankedRoutine());
		}

		private IEnumerator PlayRankedRoutine() {
			if(_userService.UserType == NBSUserService.UserData.Type.Anonymous) {
				yield return _loginRoot.RunDialogRoutine();
			}

			// Checked again because the login dialog can end without a login, and then no game
			// starts.
			if(_userService.UserType != NBSUserService.UserData.Type.Anonymous) {
				StartRankedGame();
			}
		}

		void StartRankedGame()
		{
			var playerName = _userService.UserName;
			// The human player comes first, marked Easy, and the AI opponent second, marked Hard,
			// with a localised name.
			GameConfig gameConfig = new GameConfig(new GamePlayerConfig[] {
				new GamePlayerConfig(GameConfig.PlayerType.Human, GameConfig.AIDifficulty.Easy, playerName),
				new GamePlayerConfig(GameConfig.PlayerType.AI, GameConfig.AIDifficulty.Hard, _localisation.GetText("name_opponent_ranked")),
			}, true);
			
			_curtains.ChangeSceneT<CatGameRoot, CatGameRoot.GameParams>(new CatGameRoot.GameParams(false, gameConfig),
				new CatCurtainsParams {
					showCatOnClose = false
				});
		}
	}
}
