/*
 * Declares a GameAction subtype that adds no fields or behaviour.
 */
using UnityEngine;

public class StartGame : CatGame.Scripts.Logic.GameAction
{
}
