using DG.Tweening;
using UnityEngine;
using Zenject;

/// <summary>
/// Desktop board that forwards exit and pause to the desktop game root.
/// </summary>
public class CatGameBoardDesktopRoot : CatGameBoard
{
	[Inject]
	CatGameDesktopRoot _catDeskRoot;

	public override void RunIntro()
	{
		// Shift the back button to the right, then slide it back into place
		backButton.anchoredPosition += new Vector2(100, 0);
		// The start is offset by 100 first, so the tween returns the button to its layout
		// position.
		backButton.DOAnchorPosX(backButton.anchoredPosition.x - 100f, 0.4f).SetDelay(0.8f).SetEase(Ease.OutSine);
	}

	public override void ExitToTitle()
	{
		_catDeskRoot.ExitGameInProgress(true);
	}

	public override void PauseGame()
	{
		_catDeskRoot.PauseGame();
	}
}
