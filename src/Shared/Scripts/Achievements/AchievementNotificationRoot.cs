/*
 * Queues earned achievement IDs and shows them one at a time. Update starts ShowDialog when the
 * queue has items and nothing is on screen. ShowDialog plays a sound, fills and transitions in the
 * subclass's display, and waits until the display time passes or DismissNotification is called.
 * Then it transitions out, and the shown flag is cleared only in TransitionOut's callback, so the
 * next item waits for that to report completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using CatGame.Scripts.Audio;
using System;

namespace Shared.Scripts.Achievements
{
	public abstract class AchievementNotificationRoot : SceneRoot
	{
		protected float _displayTime = 3f;

		[Inject] protected AchievementService _achievements;
		[Inject] protected CatSFXService _sfx;

		private Queue<string> _achievementQueue = new Queue<string>();
		private bool _isShown;
		private bool _dismissNotification;

		protected abstract void UpdateDisplayedAchievement(Achievement achievement);
		protected abstract void TransitionIn();
		protected abstract void TransitionOut(Action onComplete);

		public void Update()
		{
			// Check if there is a new notification and no notification is displayed
			if(_achievementQueue.Count > 0 && !_isShown)
			{
				StartCoroutine(ShowDialog(_achievementQueue.Dequeue()));
			}
		}

		private IEnumerator ShowDialog(string achievementID)
		{
			_isShown = true;
			// Reset for each notification, so a dismissal meant for an earlier one does not end
			// this one immediately.
			_dismissNotification = false;

			_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.AchievementEarned, 0, 0);

			var achievement = _achievements.GetAchievement(achievementID);

			UpdateDisplayedAchievement(achievement.currentState);

			TransitionIn();

			var t = 0f;
			// With the default 3 s this is about 180 frames at 60 fps, unless dismissed. The check
			// runs after each frame's wait.
			while(t <= _displayTime && !_dismissNotification)
			{
				yield return null;
				t += Time.deltaTime;
			}

			TransitionOut(() =>
				{
					_isShown = false;
				});
		}

		public void DisplayUnlock(string achievementID)
		{
			_achievementQueue.Enqueue(achievementID);
		}

		public void DismissNotification()
		{
			_dismissNotification = true;
		}
	}
}
