/*
 * Offers Google Play and Facebook sign-in buttons and keeps the panel open until a sign-in
 * succeeds. A button handler swaps the buttons for a spinning indicator, then runs a routine that
 * calls the service's Authenticate and passes the signal to HandleLoginResult. On success it waits
 * for the user refresh and calls Hide, which ends RunDialogRoutine's wait. On failure it shows an
 * OK dialog and restores the buttons.
 */
using System.Collections;
using DG.Tweening;
using Shared.Scripts;
using Shared.Scripts.Services;
using Shared.Scripts.Services.pribevex;
using UnityEngine;
using Zenject;

namespace CatGame.Scenes.Dialogs
{
	public class RequireLoginDialogRoot : SceneRoot
	{
		[Inject] SocialLoginService _socialLogins = null!;
		[Inject] CoroutineRunner _runner = null!;
		[Inject] NBSUserService _userService = null!;
		[Inject] DialogService _dialogs = null!;
		[Inject] public LocalisationService _localisation = null!;

		[SerializeField] GameObject[] _showNormal = null!;
		[SerializeField] GameObject[] _hideDuringLogin = null!;
		[SerializeField] GameObject _loginSpinner = null!;
		[SerializeField] GameObject _googlePlayLoginButton = null!;
		[SerializeField] GameObject _facebookLoginButton = null!;

		[SerializeField] GameObject _panelRoot = null!;

		bool active;
		
		protected override void Go()
		{
			_panelRoot.SetActive(false);
			ShowAvailable();
		}
		
		void ShowAvailable()
		{
			var googlePlay = _socialLogins.GetService<IGooglePlayService>();
			var fb = _socialLogins.GetService<Shared.Scripts.Services.FacebookService>();
			
			// A button appears only when its service is registered and not yet signed in.
			_googlePlayLoginButton.SetActive(googlePlay != null && !googlePlay.IsLoggedIn);
			_facebookLoginButton.SetActive(fb != null && !fb.IsLoggedIn);

			foreach (var go in _showNormal)
			{
				go.SetActive(true);
			}
			
			_loginSpinner.SetActive(false);
			// Kills the endless rotation started in HideAll.
			_loginSpinner.transform.DOKill();
		}

		void HideAll()
		{
			foreach (var go in _hideDuringLogin)
			{
				go.SetActive(false);
			}
			
			_loginSpinner.SetActive(true);
			// Spins in 90-degree steps until ShowAvailable hides the spinner again.
			_loginSpinner.transform.DORotate(Vector3.back * -90f, 0.45f).SetLoops(-1, LoopType.Incremental);
		}

		public void OnGooglePlay()
		{
			HideAll();
			StartCoroutine(GoogleLoginRoutine());
		}

		IEnumerator GoogleLoginRoutine()
		{
			var googlePlay = _socialLogins.GetService<IGooglePlayService>();
			var result = googlePlay.Authenticate();

			yield return HandleLoginResult(result);
		}

		public void OnFacebook()
		{
			HideAll();
			_runner.Run(FacebookLoginRoutine());
		}

		IEnumerator FacebookLoginRoutine()
		{
			var facebook = _socialLogins.GetService<Shared.Scripts.Services.FacebookService>();
			var result = facebook.Authenticate();
			
			yield return HandleLoginResult(result);
		}

		IEnumerator HandleLoginResult(WaitSignalT<SocialAuthResult> signal)
		{
			yield return signal;

			if (signal.Result.Status == SocialAuthResult.eStatus.Success)
			{
				// Hide runs only after the user refresh has finished, so RunDialogRoutine ends
				// after it too.
				yield return _userService.WaitForRefreshToComplete();
				Hide();
				yield break;
			}
			
			
			// Any status other than Success lands here. The panel stays open and the buttons come
			// back after the OK dialog closes.
			yield return _dialogs.RunOKDialog(_localisation.GetText("ui_signin"), _localisation.GetText("ui_signin_failed"));
			ShowAvailable();
		}

		public IEnumerator RunDialogRoutine()
		{
			Show();
			// Polls each frame until Hide clears active, which HandleLoginResult does after a
			// successful sign-in.
			while (active)
				yield return null;
		}

		public void Show ()
		{
			active = true;
			_panelRoot.SetActive(true);
		}
		
		public void Hide()
		{
			_panelRoot.SetActive(false);
			active = false;
		}
	}
}
