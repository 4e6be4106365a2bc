/*
 * Read-only message pairing a cattery card's scene object with its game data.
 */
using CatGame.Scripts.Logic;
using UnityEngine;

public class PreviewCatteryCardMsg : IGameMessage
{
	public readonly GameObject cardObject;
	public readonly GameCatteryCard cardData;

	public PreviewCatteryCardMsg(GameObject cardObject, GameCatteryCard cardData)
	{
		this.cardObject = cardObject;
		this.cardData = cardData;
	}
}
