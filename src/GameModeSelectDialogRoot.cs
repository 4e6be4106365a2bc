/*
 * Lets the player pick a tutorial, a custom game or a ranked game and reports the pick through an
 * AsyncTask of GameConfig. GoRoutine loads the tutorial and login dialog scenes and keeps their
 * roots. RunDialog shows the panel and starts a routine that waits for _complete, then fades out.
 * Each choice handler sets _complete and either completes or cancels the task. Ranked play by an
 * anonymous user first runs the login dialog.
 */
using System;
using System.Collections;
using Sirenix.OdinInspector;
using CatGame.Scenes.Dialogs;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using DG.Tweening;
using Shared.Scripts;
using Shared.Scripts.Services.pribevex;
using UnityEngine;
using Zenject;

public class GameModeSelectDialogRoot : SceneRoot
{
	[Inject] BackButtonManager _backBtnMgr = null!;
	[Inject] protected SceneDirector _director = null!;
	[Inject] public INBSService _nbs = null!;
	[Inject] public LocalisationService _localisation = null!;
	[Inject] CatSFXService _sfx = null!;
	[Inject] NBSUserService _userService = null!; 

	[SerializeField] [Required] protected CanvasGroup _dialog;
	[SerializeField] [Required] protected CanvasGroup _fade;
	[SerializeField] [Required] private GameObject _rankedInfoIcon;
	[SerializeField] [Required] private Transform[] _punchElements;

	protected TutorialSelectDialogRoot _tutorialDialog;
	protected RequireLoginDialogRoot _loginRoot;

	protected Vector2 _outPos = new Vector2(0, 255);
	Vector2 _inPos = new Vector2(0, 20);

	bool _complete;

	AsyncTask<GameConfig> _result;

	public void Awake() => gameObject.SetActive(false);

	/// <summary>
	/// Both sub-dialog roots are null until these loads finish; the tutorial root is also waited on
	/// until Ready.
	/// </summary>
	protected override IEnumerator GoRoutine()
	{
		_fade.alpha = 0;
		_dialog.transform.localPosition = _outPos;

		var tutorialLoad = _director.AddNewScene<TutorialSelectDialogRoot>();
		yield return tutorialLoad;
		yield return tutorialLoad.Root.Ready;
		_tutorialDialog = tutorialLoad.Root;

		var loadLoginDialog = _director.AddNewScene<RequireLoginDialogRoot>();
		yield return loadLoginDialog;
		_loginRoot = loadLoginDialog.Root;
	}

	IEnumerator RunDialogRoutine(AsyncTask<GameConfig> result)
	{
		_result = result;

		_backBtnMgr.Push(Cancel);
		// The ranked info icon shows only for anonymous users.
		_rankedInfoIcon.SetActive(_userService.UserType == NBSUserService.UserData.Type.Anonymous);

		// Reset before each show so the fade and slide always start from hidden and off-screen.
		_fade.alpha = 0;
		_dialog.alpha = 0;
		_dialog.transform.localPosition = _outPos;

		gameObject.SetActive(true);

		_fade.DOFade(1, 0.3f);
		_dialog.DOFade(1, 0.3f);
		_dialog.transform.DOLocalMove(_inPos, 0.5f).SetEase(Ease.OutBack);

		_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition, 0, 0);

		UIUtils.TweenPunch(_punchElements, 0.05f, 0.4f);
		
		while (!_complete) yield return null;

		_fade.DOFade(0, 0.3f);
		_dialog.DOFade(0, 0.3f);
		_dialog.transform.DOLocalMove(_outPos, 0.2f).SetEase(Ease.InSine);

		_backBtnMgr.Pop(Cancel);
		// Matches the 0.3 s fades before the object is switched off.
		yield return new WaitForSeconds(0.3f);

		gameObject.SetActive(false);
	}

	public AsyncTaskStatusT<GameConfig> RunDialog()
	{
		gameObject.SetActive(true);

		_complete = false;
		var result = new AsyncTask<GameConfig>();

		StartCoroutine(RunDialogRoutine(result));

		return result;
	}


	public void Cancel()
	{
		_result.Cancel();
		_complete = true;
	}

	public void PlayCustom()
	{
		// Completes with a null config, which the caller can tell apart from the cancelled task
		// that Cancel leaves.
		_result.Complete(null);
		_complete = true;
	}

	public void ShowTutorialDialog()
	{
		StartCoroutine(RunTutorialDialog());
	}

	private IEnumerator RunTutorialDialog()
	{
		_tutorialDialog.gameObject.SetActive(true);
		var result = _tutorialDialog.RunDialog();
		yield return result;
		var config = result.Result;

		// A cancelled or empty tutorial pick leaves this dialog open for another choice.
		if (result.Cancelled || config == null)
		{
			yield break;
		}

		_complete = true;
		_result.Complete(config);
	}

	public void PlayRanked()
	{
		// Ignored once a choice has ended the dialog.
		if (_complete) return;

		if (_userService.UserType == NBSUserService.UserData.Type.Anonymous)
		{

			StartCoroutine(PlayRankedRoutine());
			return;
		}

		_complete = true;

		StartRankedGame();
	}

	IEnumerator PlayRankedRoutine()
	{
		if (_userService.UserType == NBSUserService.UserData.Type.Anonymous)
		{
			yield return _loginRoot.RunDialogRoutine();
		}
		
		// Re-checked after the login dialog. Ranked play starts only if the user is no longer
		// anonymous; otherwise this dialog stays open.
		if (_userService.UserType != NBSUserService.UserData.Type.Anonymous)
		{
			_complete = true;
			StartRankedGame();
		}
	}

	void StartRankedGame()
	{
		var userName = _userService.UserName;

		// Two players: the signed-in human at Easy difficulty, and a Hard AI with the localised
		// ranked opponent name.
		var config = new GameConfig(new GamePlayerConfig[]
		{
			new GamePlayerConfig(GameConfig.PlayerType.Human, GameConfig.AIDifficulty.Easy, userName),
			new GamePlayerConfig(GameConfig.PlayerType.AI, GameConfig.AIDifficulty.Hard, _localisation.GetText("name_opponent_ranked"))
		}, true);

		_result.Complete(config);
	}
}
