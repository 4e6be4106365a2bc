/*
 * Full-screen dialog listing newly earned achievements. RunDialog fades in a backdrop and a banner
 * with stars and particles. If any new achievement has an entry in the rosette dictionary, it
 * plays that rosette sequence and waits for DismissRosette. The list panel follows unless the
 * rosette was the only new achievement, and it waits for CloseDialog, or one second under
 * AutoPlay. Everything then fades out and the object deactivates, with both flags polled every
 * frame by the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Shared.Scripts.Achievements;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using DragonBones;
using CatGame.Scripts.Audio;
using Shared.Scripts.Audio;
using Zenject;


public class EarnedAchievementsDialog : SerializedMonoBehaviour 
{	
	[Inject] private AchievementService _achievements;
	[Inject] private CatSFXService _sfx;
	[Inject] private LocalisationService _localisation;
	
	[SerializeField, Required]
	private CanvasGroup _dialogFade;

	[SerializeField, Required]
	private RectTransform _dialogBannerContainer;
	[SerializeField, Required]
	private CanvasGroup _dialogBanner;
	[SerializeField, Required]
	private RectTransform _dialogStars;
	[SerializeField, Required]
	private ParticleSystem _dialogParticle;
	
	[SerializeField, Required]
	private CanvasGroup _dialogPanel;
	[SerializeField, Required]
	private RectTransform _earnedAchievementsList;
	[SerializeField, Required]
	private EarnedAchievementEntry _earnedAchievementTemplate;

	[SerializeField, Required, Header("")] 
	private AchievementInfoDialog _achievementInfoDialog;

	[Required, OdinSerialize, Header("Rosette Animations")]
	private Dictionary<string, UnityArmatureComponent> _rosetteAnimations; 
	[SerializeField, Required]
	private UIBanner _rosetteBanner;
	[SerializeField, Required]
	private RectTransform _rosetteBannerStar;
	[SerializeField, Required]
	private ParticleSystem _rosetteParticle;
	[SerializeField, Required]
	private RectTransform _rosetteContinueButton;
	
	private bool complete;
	private bool _dismissRosette;
	
	public void Awake()
	{
		_dialogFade.gameObject.SetActive(false);
		foreach (var animation in _rosetteAnimations.Values)
		{
			animation.gameObject.SetActive(false);
		}
		_rosetteBanner.gameObject.SetActive(false);
		_rosetteBannerStar.gameObject.SetActive(false);
		_rosetteContinueButton.gameObject.SetActive(false);
	}

	public IEnumerator RunDialog()
	{
		gameObject.SetActive(true);
		GetComponent<CanvasGroup>().alpha = 1f;
		// Reset on each run so a close from a previous run does not end this one.
		complete = false;
		_dialogPanel.gameObject.SetActive(false);
		_dialogFade.gameObject.SetActive(true);
		
		//Animate in
		_dialogFade.alpha = 0;
		_dialogFade.DOFade(1f, 0.2f);
		
		var introDuration = 1.5f;
		_dialogBanner.transform.localScale = Vector3.one * 10;
		// The banner drops from ten times its size to normal over 0.9 s; the longer fade and the
		// sound start with the scale tween.
		_dialogBanner.transform.DOScale(1f, introDuration * 0.6f).SetEase(Ease.OutElastic).OnStart(() => {
			_dialogBanner.DOFade(1f, 0.2f);
			_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.ResultsItemTransition);
		});
		_dialogBanner.alpha = 0;
		_dialogBanner.DOFade(1f, 0.1f);
		
		_dialogStars.localScale = Vector3.zero;
		// The stars pop in after a 0.45 s delay, with the particles and win sound at that moment.
		_dialogStars.DOScale(1f, introDuration).SetEase(Ease.OutElastic).SetDelay(introDuration * 0.3f).OnStart(() => {
			_dialogParticle.Play();
			_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.GameWon);
		});
		
		//slide up the banner one we see the dialog panel
		var bannerPosY = _dialogBannerContainer.transform.localPosition.y;
		// The banner container sits at y 0 during the intro and slides back to its layout height
		// once the 1.5 s intro has passed.
		_dialogBannerContainer.transform.localPosition = new Vector2(_dialogBannerContainer.transform.localPosition.x, 0);
		yield return new WaitForSeconds(introDuration);
		_dialogBannerContainer.transform.DOLocalMoveY(bannerPosY, 1f).SetEase(Ease.OutBack);

		var newAchievements = _achievements.GetNewlyEarnedAchievements();
		
		//Check for a "rosette" achievement
		var completionAchievement = newAchievements.Find((achievement) => _rosetteAnimations.ContainsKey(achievement.currentState.achievementID));
		if (completionAchievement != null) {
			yield return AnimateCompletionAchievement(completionAchievement.currentState);
		} 

		// The panel is skipped only when the rosette achievement is the sole new one; with a
		// rosette plus two others, all three, rosette included, appear in the list.
		if (completionAchievement == null || (completionAchievement != null && newAchievements.Count > 1))
		{	
			_dialogPanel.gameObject.SetActive(true);
			var panelPosY = _dialogPanel.transform.localPosition.y;
			_dialogPanel.transform.localPosition = new Vector2(_dialogPanel.transform.localPosition.x, -Screen.height);
			_dialogPanel.transform.DOLocalMoveY(panelPosY, 1f).SetEase(Ease.OutBack);
			_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition);

			//Animate the earned achievements into place, one-by-one
			foreach (var oldEntry in _earnedAchievementsList.GetComponentsInChildren<EarnedAchievementEntry>(true))
			{
				if (oldEntry != _earnedAchievementTemplate) Destroy(oldEntry.gameObject);
			}
			for (var i = 0; i < newAchievements.Count; i++)
			{
				var entry = Instantiate(_earnedAchievementTemplate, _earnedAchievementsList);
				entry.gameObject.SetActive(true);
				// Each entry gets a start delay of 0.2 s per index, so the third starts at 0.4 s.
				entry.Init(
					newAchievements[i].currentState, 
					0.2f * i, 
					_achievementInfoDialog,
					_achievements,
					_localisation
				);
			}
			_earnedAchievementTemplate.gameObject.SetActive(false);

			if (CatGameGlobalSettings.AutoPlay )
			{
				yield return new WaitForSeconds(1f);
				complete = true;
			}

			while (!complete)
			{
				yield return null;
			}
		}
		
		//Animate out
		_dialogPanel.transform.DOLocalMoveY(_dialogPanel.transform.localPosition.y - 200f, 0.5f);
		_dialogBannerContainer.transform.DOLocalMoveY(_dialogBannerContainer.transform.localPosition.y + 200f, 0.5f);
		_dialogFade.DOFade(0f, 0.5f);
		GetComponent<CanvasGroup>()
			.DOFade(0f, 0.5f)
			.OnComplete(() =>
			{
				_dialogFade.gameObject.SetActive(false);
				gameObject.SetActive(false);
			});
		
		_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition);
		
		yield return new WaitForSeconds(0.5f);
	}
	
	private IEnumerator AnimateCompletionAchievement(Achievement completionAchievement)
	{
		//Animate in and play the rosette animation
		//We know this is valid due to the check in the method that calls this one
		var rosetteAnim = _rosetteAnimations[completionAchievement.achievementID];
		rosetteAnim.gameObject.SetActive(true);
		_dismissRosette = false;
		rosetteAnim.dbanimation.timeScale = 1f;
		// Plays the zoom once, then switches to the endless loop when it completes.
		var zoomAnim = rosetteAnim.dbanimation.Play("CatLady01Zoom", 1);
		_rosetteBanner.gameObject.SetActive(true);
		_rosetteBannerStar.gameObject.SetActive(true);
		_rosetteBanner.SetText(_achievements.GetLocalisedName(completionAchievement.achievementID));

		var origBannerScale = _rosetteBanner.transform.localScale;
		_rosetteBanner.transform.localScale = Vector3.zero;
		_rosetteBanner.transform.DOScale(origBannerScale, 1.5f).SetEase(Ease.OutElastic).SetDelay(0.2f);
			
		_rosetteBannerStar.localScale = Vector3.zero;
		_rosetteBannerStar.DOScale(1f, 1.5f).SetEase(Ease.OutElastic).SetDelay(0.3f);

		yield return new WaitForSeconds(0.15f);
		_rosetteParticle.Play();
		_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition);
		_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.AchievementEarned);
		
		while (!zoomAnim.isCompleted)
		{
			yield return null;
		}
		rosetteAnim.dbanimation.Play("CatLady01Loop", -1);

		_rosetteContinueButton.gameObject.SetActive(true);
		_rosetteContinueButton.localScale = Vector3.zero;
		_rosetteContinueButton.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
		
		// Held until DismissRosette is called; the continue button is shown by then.
		while (!_dismissRosette)
		{
			yield return null;
		}
		
		// Plays the zoom backwards at 1.5 times speed from frame 30; a 1.2 s zoom gives a 0.8 s
		// hide, which also times the banner and star shrink.
		rosetteAnim.dbanimation.timeScale = -1.5f;
		rosetteAnim.dbanimation.GotoAndPlayByFrame("CatLady01Zoom", 30, 1);
		var hideDuration = rosetteAnim.dbanimation.animations["CatLady01Zoom"].duration / Mathf.Abs(rosetteAnim.dbanimation.timeScale);
		_rosetteBanner.transform.DOScale(0, hideDuration).SetEase(Ease.InBack);
		_rosetteBannerStar.DOScale(0, hideDuration).SetEase(Ease.InBack);
		_rosetteContinueButton.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutBack);

		_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition, 0.4f);
		yield return new WaitForSeconds(hideDuration);
			
		rosetteAnim.gameObject.SetActive(false);
		
		// Restores the banner scale captured earlier so the next run can scale up from it again.
		_rosetteBanner.transform.localScale = origBannerScale;
		_rosetteBanner.gameObject.SetActive(false);
		
		_rosetteBannerStar.gameObject.SetActive(false);	
		_rosetteContinueButton.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Sets the flag that releases RunDialog's wait on the list panel.
	/// </summary>
	public void CloseDialog() 
	{
        complete = true;
    }

    public void DismissRosette()
	{
		_dismissRosette = true;
	}
}
