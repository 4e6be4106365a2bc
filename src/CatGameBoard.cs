/*
 * Scales and repositions the deck, stray row, card grid and cat token when the screen is
 * relatively taller than the canvas reference. Start records the positions and anchors set in the
 * scene, then DoLayout picks LayoutTaller or LayoutStandard. LayoutStandard restores those
 * recorded values, so DoLayout can be called again after an aspect change. Subclasses may override
 * both layout methods and the empty game-flow hooks.
 */
using System;
using System.Linq;
using CatGame.Scripts.Logic;
using CatGame.Scripts.Tutorial;
using CatGame.Scripts.UI;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Shared.Scripts;
using Shared.Scripts.Services.pribevex;
using Zenject;
using Random = UnityEngine.Random;

/// <summary>
/// Game board root class. Responsible for laying out the board elements to fit the screen.
/// </summary>
public class CatGameBoard : SceneRoot, ICustomLayoutElement
{
	// Base references
	[SerializeField, Required] protected RectTransform backButton;

	protected Canvas _canvas;
	protected CanvasScaler _canvasScaler;

	[SerializeField] private RectTransform _gameDeck;
	[SerializeField] private RectTransform _strayRow;
	[SerializeField] private RectTransform _cardGrid;
	[SerializeField] private RectTransform _catToken;

	// Layouts
	[Header("Tall Layout")]
	[SerializeField] Vector2 _deckTallPos;
	[SerializeField] Vector2 _deckTallAnchorMin;
	[SerializeField] Vector2 _deckTallAnchorMax;
	
	/// <summary>
	/// Captured once in Start from the scene values and written back by LayoutStandard.
	/// </summary>
	Vector2 _deckStdPos;
	Vector2 _deckStdAnchorMin;
	Vector2 _deckStdAnchorMax;
	Vector2 _strayRowStdPos;
	Vector2 _cardGridStdPos;
	Vector2 _catTokenStdPos;

	public virtual void RunIntro() { }
	public virtual void ExitToTitle() { }

	public virtual void PauseGame()
	{
		// implement this in subclasses
	}
	
	/// <summary>
	/// Runs before Start, so the canvas references exist when Start first calls DoLayout.
	/// </summary>
	public void Awake()
	{
		_canvas = GetComponentInChildren<Canvas>();
		_canvasScaler = GetComponentInChildren<CanvasScaler>();
	}
	
	public void Start()
	{
		_deckStdPos = _gameDeck.anchoredPosition;
		_deckStdAnchorMin = _gameDeck.anchorMin;
		_deckStdAnchorMax = _gameDeck.anchorMax;
		_strayRowStdPos = _strayRow.anchoredPosition;
		_cardGridStdPos = _cardGrid.anchoredPosition;
		_catTokenStdPos = _catToken.anchoredPosition;
		
		DoLayout();
	}

	public void DoLayout()
	{
		if (UIUtils.IsCurrentAspectRatioTaller(_canvas, _canvasScaler))
		{
			var ratio = UIUtils.GetScreenRelativeRatio(_canvas, _canvasScaler);
			LayoutTaller(ratio.x, ratio.y);
		}
		else
		{
			LayoutStandard();
		}
	}

	protected virtual void LayoutStandard()
	{
		_gameDeck.anchorMin = _deckStdAnchorMin;
		_gameDeck.anchorMax = _deckStdAnchorMax;
		_gameDeck.anchoredPosition = _deckStdPos;
		_strayRow.anchoredPosition = _strayRowStdPos;
		_cardGrid.anchoredPosition = _cardGridStdPos;
		_catToken.anchoredPosition = _catTokenStdPos;

		_strayRow.localScale = Vector3.one;
		_cardGrid.localScale = Vector3.one;
		_catToken.localScale = Vector3.one;
	}

	protected virtual void LayoutTaller(float widthRatio, float heightRatio)
	{
		// Needs more than 0.1 of extra height ratio; for example, width 1.0 and height 1.05 keeps
		// the standard layout.
		if (heightRatio - widthRatio <= 0.1f)
		{
			LayoutStandard();
			return;
		}

		heightRatio -= 0.1f;

		Debug.Log($"Adjusting layout for height ratio: {heightRatio}");
		
		_gameDeck.anchorMin = _deckTallAnchorMin;
		_gameDeck.anchorMax = _deckTallAnchorMax;
		_gameDeck.anchoredPosition = _deckTallPos;

		// Worked case: width 1.0 and height 1.3 give heightRatio 1.2 after the cut, stdRatio 1.1
		// and ratio 1.1. The row and grid then scale to 1.1 and the token to 1.05.
		var stdRatio = widthRatio + 0.1f;
		var ratio = Mathf.Min(stdRatio, heightRatio);
		_strayRow.localScale = Vector3.one * ratio;
		_cardGrid.localScale = Vector3.one * ratio;
		_catToken.localScale = Vector3.one * (ratio - 0.05f);

		// Figure out how many pixels up this extends (roughly) 

		var screenHeight = UIUtils.GetScaledScreenHeight(_canvas);
		var pixelsOverClean = screenHeight * (heightRatio - 1.0f);

		// Continuing the example with a screen 1000 high: 1000 × 0.2 = 200, times 0.1 gives 20. A
		// deck 100 high at y 0 gives deckTop 130 and 110 above zero, so the stray row goes to y
		// −68 and the grid and token to −66.
		pixelsOverClean *= (ratio - 1.0f);

		var deckTop = (_gameDeck.sizeDelta.y * heightRatio) +
		              _gameDeck.anchoredPosition.y + 10;
		// Clamped at zero so a small deck never pushes the row and grid upward through this term.
		var deckHeightAboveZero = Mathf.Max(0, deckTop - pixelsOverClean);
		
		_strayRow.anchoredPosition = new Vector2(_strayRow.anchoredPosition.x, pixelsOverClean - (deckHeightAboveZero * 0.8f));
		_cardGrid.anchoredPosition = new Vector2(_cardGrid.anchoredPosition.x, -(deckHeightAboveZero * 0.6f));
		_catToken.anchoredPosition = _cardGrid.anchoredPosition;
	}

	public void ThrowDebugException()
	{
	}
}
