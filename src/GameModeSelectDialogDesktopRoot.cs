using System.Collections;
using CatGame.Scenes.Dialogs;
using CatGame.Scripts.Logic;
using UnityEngine;

/// <summary>
/// Desktop mode-select dialog that also preloads the tutorial select and login dialogs.
/// </summary>
public class GameModeSelectDialogDesktopRoot : GameModeSelectDialogRoot
{
	protected override IEnumerator GoRoutine()
	{
		// Setup the starting position of the dialog (the faded bg isn't faded in)
		_fade.alpha = 0.0f;
		// Starts hidden and off-screen, ready to be animated in.
		_dialog.transform.localPosition = _outPos;

		// Load the tutorial dialog
		var tutorialLoad = _director.AddNewScene<TutorialSelectDialogDesktopRoot>();
		yield return tutorialLoad; 
		yield return tutorialLoad.Root.Ready;
		_tutorialDialog = tutorialLoad.Root;	

		var loadLoginDialog = _director.AddNewScene<RequireLoginDialogRoot>();
		yield return loadLoginDialog;
		_loginRoot = loadLoginDialog.Root;
	}
}
