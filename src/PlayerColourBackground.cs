/*
 * Fades a background image towards the current player's colour whenever the turn's player changes.
 * Update does nothing until Mount supplies the game state manager; after that it compares the
 * current player ID with the last one it saw.
 */
using System.Collections;
using CatGame.Scripts.Logic;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using Zenject;

public class PlayerColourBackground : MonoBehaviour
{
    [SerializeField, Required] private Image _backgroundImage;
    [SerializeField, Required] private PlayerColourData _playerColourData;
    
    private GameStateManager _gameStateManager;

    /// <summary>
    /// Starting at -1 makes the first Update after Mount start a fade for any non-negative player
    /// ID.
    /// </summary>
    private int lastPlayerID = -1;

    public void Update()
    {
        if (_gameStateManager != null && lastPlayerID != _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID)
        {
            StartCoroutine(LerpBG());
            lastPlayerID = _gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID;
        }
    }

    private IEnumerator LerpBG()
    {
        float lerpCounter = 0;
        float duration = 0.75f;
        while (lerpCounter < duration)
        {
            // Each step lerps from the current colour rather than the starting one, so most of the
            // change happens early. A player change during a fade starts a second coroutine
            // alongside this one.
            _backgroundImage.color = Color.Lerp(
                _backgroundImage.color, 
                _playerColourData.backgroundColours[_gameStateManager.CurrentState.Current.CurrentTurn.CurrentPlayerID], 
                lerpCounter / duration);
            lerpCounter += Time.deltaTime;
            yield return new WaitForEndOfFrame( );
        }
        yield break;
    }

    public void Mount(GameStateManager gameStateManager)
    {
        _gameStateManager = gameStateManager;
    }
}
