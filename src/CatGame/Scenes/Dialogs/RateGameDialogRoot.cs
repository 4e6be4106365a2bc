/*
 * Shows a rating prompt, waits for one of three button choices, logs it and hides again. RunDialog
 * starts DialogRoutine unless one is already running; the routine animates in, then polls
 * _completed, which each OnChoose handler sets. Rate and Never also save a PlayerPrefs flag under
 * game:rating:neverask; Future does not. After fading out, the routine clears _dialogRunning so
 * RunDialog can start it again.
 */
using System.Collections;
using System.Collections.Generic;
using AiUnity.Common.Attributes;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace CatGame.Scenes.Dialogs
{
	public class RateGameDialogRoot : SceneRoot
	{
		[Inject] IAnalytics _analytics = null!;

		[SerializeField]
        [Required]
        private GameObject _dialogRoot;
        [SerializeField]
        [Required]
        private CanvasGroup _fade;
        [SerializeField]
        [Required]
        private CanvasGroup _dialog;
        
        private bool _completed;
	
        private readonly Vector2 _outPos = new Vector2(0, 255f);
        private readonly Vector2 _inPos = new Vector2(0, -50);

        /// <summary>
        /// Set by RunDialog and cleared only at the end of DialogRoutine, so a second RunDialog
        /// call during a run returns null instead of starting another.
        /// </summary>
        bool _dialogRunning;
        
		public void Awake() => _dialogRoot.SetActive(false);

		public void OnChooseRate()
		{
			// On any other platform no store page opens, but the choice still completes and is
			// saved.
			if (Application.platform == RuntimePlatform.Android)
			{
				Application.OpenURL ("market://details?id=YOUR_ANDROID_PACKAGE_ID");
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Application.OpenURL ("itms-apps:itunes.apple.com/app/cat-lady-the-card-game/idYOUR_APP_STORE_ID");
			}

			_completed = true;
			PlayerPrefs.SetInt("game:rating:neverask", 1);
			PlayerPrefs.Save();
			
			_analytics.LogEvent("rate_me_choice", new Dictionary<string, object>()
			{
				{"choice", "rate"}
			});
		}

		public void OnChooseFuture()
		{
			_completed = true;
			
			_analytics.LogEvent("rate_me_choice", new Dictionary<string, object>()
			{
				{"choice", "future"}
			});
		}

		public void OnChooseNever()
		{
			_completed = true;
			PlayerPrefs.SetInt("game:rating:neverask", 1);
			PlayerPrefs.Save();
			
			_analytics.LogEvent("rate_me_choice", new Dictionary<string, object>()
			{
				{"choice", "never"}
			});
		}

        public IEnumerator DialogRoutine()
        {
	        // Cleared first so a choice made in an earlier run cannot end this one at once.
	        _completed = false;
	        
	        _dialogRoot.SetActive(true);
            _fade.DOFade(1f, 0.3f);
            _dialog.DOFade(1f, 0.3f);
            _dialog.transform.DOLocalMove(_inPos, 0.5f).SetEase(Ease.OutBack);

            _analytics.LogEvent("rate_me_shown");
            
            while (!_completed)
            {
	            yield return null;
            }
            
            _fade.DOFade(0, 0.3f);
            _dialog.DOFade(0, 0.3f);
            _dialog.transform.DOLocalMove(_outPos, 0.2f).SetEase(Ease.InSine);

            // Waits as long as the 0.3 s fades; the 0.2 s slide-out has ended by then.
            yield return new WaitForSeconds(0.3f);
            _dialogRunning = false;
            _dialogRoot.SetActive(false);
        }

        public Coroutine RunDialog()
        {
            if (_dialogRunning) return null;

            _dialogRunning = true;
            return StartCoroutine(DialogRoutine());
        }
	}
}
