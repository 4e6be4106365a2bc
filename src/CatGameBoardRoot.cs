/*
 * Game board screen: on intro it slides the back button in from the left, and it forwards exit and
 * pause requests to the injected game root.
 */
using CatGame.Scripts;
using CatGame.Scripts.Audio;
using DG.Tweening;
using Shared.Scripts;
using UnityEngine;
using Zenject;

public class CatGameBoardRoot : CatGameBoard
{
    [Inject] private CatGameRoot _catRoot;
   
    public override void RunIntro()
    {
        // Shifts the button 100 units left, then tweens it back to where it started after a 0.8 s
        // delay.
        backButton.anchoredPosition += new Vector2(-100, 0);
        backButton.DOAnchorPosX(backButton.anchoredPosition.x + 100, 0.4f).SetDelay(0.8f).SetEase(Ease.OutSine);
    }

    public override void ExitToTitle()
    {
        _catRoot.ExitGameInProgress(true);
    }

    public override void PauseGame()
    {
        _catRoot.PauseGame();
    }
}
