/*
 * Two IGameMessage payloads: a read-only grid-card preview carrying object and data, and a mutable
 * request to show a cat by card id.
 */
using UnityEngine;


public class PreviewGridCardMsg : IGameMessage
{
	public readonly GameObject cardObject;
	public readonly CatCardData cardData;
	
	public PreviewGridCardMsg(GameObject cardObject, CatCardData cardData)
	{
		this.cardObject = cardObject;
		this.cardData = cardData;
	}
}

public class ShowCatDataMsg : IGameMessage
{
	public GameObject originObject;
	public string cardID;
}
