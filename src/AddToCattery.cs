/*
 * Message object carrying a single grid card, passed through IGameMessage handling.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public class AddToCattery : IGameMessage
{
	public CatGridCard SourceCard;
}
