/*
 * Shows the controller's game on screen. Mount wires the grid, cattery, deck, stray row and token
 * to the state manager, and the coroutines the controller yields animate changes already made to
 * state. On AI turns it plays a mock selection before the cards move, so the player can follow the
 * move. Tick counts down an idle timer that most UI activity resets, and the grid flashes when the
 * timer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using static CatGame.Scripts.Logic.GameGrid;
using CatGame.Scripts.UI.Decks;
using DG.Tweening;
using UnityEngine;

// This class is responsible for the display side of the game - animations, UI and Cards
// It interfaces with the underlying state machine and controller logic
public class CatGameControllerDelegate : ICatGameUIDelegate
{
	[SerializeField]
	private CatGrid _catGrid;
	[SerializeField]
	private CatteryUI _cattery;
	[SerializeField]
	private GridGameDeck _gameDeck;
	[SerializeField]
	private StrayCatRow _strayCatRow;
	[SerializeField]
	private CatTokenManager _catToken;

	private CatSFXService sfx;
	protected CatSFXService Sfx { get => sfx; set => sfx = value; }


	private GameStateManager _gameState;
	private bool _mounted = false;
	/// <summary>
	/// Seconds until the grid next flashes. It starts at 10 and each reset picks a random 10.5 to
	/// 15.5.
	/// </summary>
	private float _timeToUIFlash = 10;
	/// <summary>
	/// RunEndGame clears this, and nothing here sets it back.
	/// </summary>
	private bool _flashTimerEnabled = true;

	/// <summary>
	/// Must run before Mount, which uses the components stored here.
	/// </summary>
	public void Init(GridGameDeck gameDeck, CatGrid catGrid, StrayCatRow strayCatRow, CatteryUI cattery, CatTokenManager catToken, CatSFXService sfx)
	{
		_gameDeck = gameDeck;
		_catGrid = catGrid;
		_strayCatRow = strayCatRow;
		_cattery = cattery;
		_catToken = catToken;

		_catGrid.Init();
		_strayCatRow.Init();

		Sfx = sfx;
	}

	public IEnumerator RunIntro()
	{
		_cattery.RunIntro();
		_gameDeck.RunIntro();

		yield return null;
	}

	public IEnumerator RunOutro()
	{
		yield return null;
	}

	public void ClearGridSelect()
	{
		_catGrid.ClearSelect(true);
	}

	private void DisableFlashTimer()
	{
		_flashTimerEnabled = false;
	}

	private void ResetFlashTimer()
	{
		_timeToUIFlash = UnityEngine.Random.Range(10.5f, 15.5f);
	}


	/// <summary>
	/// The countdown continues while flashing is disabled. Once it reaches zero with flashing on,
	/// the grid flashes and a new delay is drawn.
	/// </summary>
	public void Tick(float deltaT)
	{
		_timeToUIFlash -= deltaT;


		if (_flashTimerEnabled  && _timeToUIFlash <= 0)
		{
			ResetFlashTimer();
			_catGrid.Flash();
		}

	}

	/// <summary>
	/// Also routes the cattery's spray button to toggling token-move mode.
	/// </summary>
	public void Mount(GameStateManager gameStateManager, CatGameController controller)
	{
		_mounted = true;

		_gameDeck.Mount(gameStateManager);
		_catGrid.Mount(gameStateManager, controller);
		_strayCatRow.Mount(gameStateManager, controller);
		_cattery.Mount(gameStateManager);
		_catToken.Mount(gameStateManager);
		_gameState = gameStateManager;

		_cattery.onSprayPressed += () =>
		{
			_catToken.ToggleActivateToken();
		};
	}

	public IEnumerator MoveCat(ColRow colRow, int colRowIndex)
	{
		_catToken.MoveTo(colRow, colRowIndex);
		yield return null;
	}

	/// <summary>
	/// When an AI sprays the token away, a staged sequence of about 1.2 s plays: highlight, wait
	/// 0.6, spray and remove, wait 0.3, deactivate, wait 0.3. For humans, sound and spray play only
	/// when a spray removes the token; returning it to play is silent. Any spray use refreshes the
	/// bottle label.
	/// </summary>
	public IEnumerator SetCatTokenInPlay(bool inPlay, bool fromWaterSpray)
	{
		ResetFlashTimer();
		bool isAI = _gameState.CurrentState.Current.IsAI(_gameState.CurrentState.Current.CurrentTurn.CurrentPlayerID);
		if (isAI && !inPlay && fromWaterSpray)
		{

			_catToken.HighlightCatToken(true);
			_catToken.ActivateTokenMove();
			yield return new WaitForSeconds(0.6f);
			Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.UseSprayBottle);
			_catToken.PlaySprayEffect();
			_catToken.SetTokenInPlay(inPlay);
			yield return new WaitForSeconds(0.3f);
			_catToken.DeactivateTokenMove();
			_catToken.StopHighlightCatToken();
			yield return new WaitForSeconds(0.3f);
		}
		else
		{
			if (!inPlay && fromWaterSpray)
			{
				Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.UseSprayBottle);
				_catToken.PlaySprayEffect();
			}
			_catToken.SetTokenInPlay(inPlay);
		}
		if (fromWaterSpray == true)
		{
			_cattery.TabPanel.UpdateLabel(CatCardItemData.ItemType.sprayBottle);
		}
		yield return null;
	}

	/// <summary>
	/// Waits 0.2 s, shows the cards, then waits 0.5 s. At 20% deck or less the deck shakes. Killing
	/// its tweens and resetting its rotation first keeps shakes from stacking.
	/// </summary>
	public IEnumerator SpawnCards(GameState gameState, CatCardDataRepository repository,
		IEnumerable<Spawn> toSpawn)
	{
		ResetFlashTimer();

		yield return new WaitForSeconds(0.2f);
		_catGrid.SpawnCards(toSpawn);

		if (gameState.Current.GridDeck.PercentRemaining <= 0.2f)
		{
			_gameDeck.transform.DOKill();
			_gameDeck.transform.localRotation = Quaternion.identity;
			UIUtils.TweenShake(_gameDeck.transform, 3, 6, 40);
		}

		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Cards come from the state's registry; the repository argument is not read.
	/// </summary>
	public IEnumerator SpawnStrays(GameState gameState, CatCardDataRepository repository,
		IEnumerable<GameStrayRow.Spawn> toSpawn)
	{
		foreach (var spawn in toSpawn)
		{
			var card = gameState.Persistent.Registry.GetCard(spawn.card);
			_strayCatRow.SpawnCard(card.Data, spawn.idx);
		}

		yield return null;
	}

	public IEnumerator RunEndGame()
	{
		DisableFlashTimer();
		yield return _cattery.EndGameRoutine();

		yield return null;
	}

	/// <summary>
	/// On AI turns the line is worked out from the coordinates: any Y that differs from the first
	/// card's means a column. So (1,0),(1,1),(1,2) is a column and (0,1),(1,1),(2,1) is a row. The
	/// line is then highlighted, cleared and taken from its third card. Finally the three card
	/// views, held in a fixed array of three, move to the cattery and their grid slots are set to
	/// null.
	/// </summary>
	public IEnumerator SendToCattery(IEnumerable<GridCoord> cardCoords, int playerIdx)
	{
		Debug.Log("SendToCattery: "+playerIdx);
		ResetFlashTimer();

		bool isAI = _gameState.CurrentState.Current.IsAI(_gameState.CurrentState.Current.CurrentTurn.CurrentPlayerID);
		if (isAI)
		{
			// Faking the animation selecting things
			ColRow colRow = ColRow.Row;
			var lastY = -1;
			CatGridCard firstCat = null;
			foreach (GridCoord coord in cardCoords)
			{
				if (firstCat == null)
				{
					lastY = coord.Y;
					firstCat = _catGrid._cards[coord.X, coord.Y];
				}
				else
				{
					if (coord.Y != lastY)
					{
						colRow = ColRow.Col;
					}
				}
			}
			
			_catGrid.SelectOnly(firstCat);
			yield return new WaitForSeconds(0.1f);
			_catGrid.Select(firstCat, colRow, false);
			yield return new WaitForSeconds(0.6f);
			_catGrid.ClearSelect(false);

			// Fake taking cards animation
			CatGridCard lastCard = _catGrid.GetColRowCards(firstCat, colRow)[2];
			_catGrid.AnimateTakeCards(lastCard, colRow);
		}
		yield return new WaitForSeconds(0.15f);

		Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.TakeRow);
		
		CatGridCard[] catCards = new CatGridCard[3];

		int i = 0;
		foreach (var coord in cardCoords)
		{
			catCards[i] = _catGrid._cards[coord.X, coord.Y];
			i++;
		}

		// need to ensure cards are added in grid order so they sit nicely in the UI 
		catCards = catCards.OrderBy(card => card.transform.GetSiblingIndex()).ToArray();

		foreach (var catCard in catCards)
		{
			_cattery.AddCat(catCard, playerIdx);
			_catGrid._cards[catCard.GridX, catCard.GridY] = null;
		}
		yield return null;
	}

	/// <summary>
	/// AI picks get a highlight and a 0.6 s pause first. The card view then goes to the cattery and
	/// its row slot is set to null.
	/// </summary>
	public IEnumerator StrayToCattery(int strayRowIdx, int playerIdx)
	{
		ResetFlashTimer();
		bool isAI = _gameState.CurrentState.Current.IsAI(_gameState.CurrentState.Current.CurrentTurn.CurrentPlayerID);
		if (isAI)
		{
			_strayCatRow._cards[strayRowIdx].SetSelected(true, 2);
			Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.SelectRowColOne);
			yield return new WaitForSeconds(0.6f);
		}
		Sfx.PlayEffect(CatSFXRepo.EventSoundEffect.PickUpPoster);
		var cat = _strayCatRow._cards[strayRowIdx];
		_cattery.TabPanel.UpdateLabel(CatCardItemData.ItemType.lostCat);
		_cattery.AddCat(cat, playerIdx);
		_strayCatRow._cards[strayRowIdx] = null;
	}

	/// <summary>
	/// Shows a sad token for one second, then restores it.
	/// </summary>
	public IEnumerator HighlightInvalidMove(ColRow colRow)
	{
		_catToken.StopHighlightCatToken();
		_catToken.HighlightCatToken(false);
		_catToken.SetTokenSad(true);
		yield return new WaitForSeconds(1f);
		_catToken.StopHighlightCatToken();
		_catToken.SetTokenSad(false);
	}

	public void HighlightBlockedSelection(ColRow colRow)
	{
		_catToken.SetTokenSad(true);
	}

	public void StopHighlightBlockedSelection()
	{
		_catToken.SetTokenSad(false);
	}

	/// <summary>
	/// Tabs switch only for human seats, so AI turns keep showing the last human's tab.
	/// </summary>
	public void SetPlayerId(int playerId)
	{
		ResetFlashTimer();
		// update the cattery UI
		if (!_gameState.CurrentState.Current.IsAI(playerId))
		{
			_cattery.SwitchTabs(playerId);
		}

	}

	/// <summary>
	/// The grid and the stray row lock and unlock together.
	/// </summary>
	public void EnableSelectMode(bool enabled)
	{
		ResetFlashTimer();
		_catGrid.SetInteractive(enabled);
		_strayCatRow.SetInteractive(enabled);
	}

	public void UpdateDisplay()
	{
		_cattery.UpdateDisplay();
	}

	public void EnableTokenMove(bool enabled)
	{
		if (enabled)
		{
			_catToken.ActivateTokenMove();
		}
		else
		{
			_catToken.DeactivateTokenMove();
		}
	}

	public bool IsTokenMoveEnabled()
	{
		return _catToken.tokenMoveEnabled;
	}

	/// <summary>
	/// Hides the root object of each component's hierarchy.
	/// </summary>
	public void Deactivate()
	{
		_catGrid.transform.root.gameObject.SetActive(false);
		_cattery.transform.root.gameObject.SetActive(false);
		_gameDeck.transform.root.gameObject.SetActive(false);
		_strayCatRow.transform.root.gameObject.SetActive(false);
		_catToken.transform.root.gameObject.SetActive(false);
	}

	public IEnumerator AutoPlay_ShowHideGridPreview()
	{
		// Range(0, 3) on ints gives 0 to 2, so any card of the 3x3 grid can be previewed.
		CatGridCard card = _catGrid._cards[UnityEngine.Random.Range(0, 3), UnityEngine.Random.Range(0, 3)];
		_catGrid.HandleMessage(new PreviewGridCardMsg(card.gameObject, card.CardData));
		yield return new WaitForSeconds(1f);
		_catGrid._cardPreview.Cancel();
	}

	public IEnumerator AutoPlay_ShowHideCattery()
	{
		_cattery.ToggleCattery();
		yield return new WaitForSeconds(1f);
		// The int Range excludes the upper bound, so this picks any seat's tab.
		_cattery.SwitchTabs(UnityEngine.Random.Range(0, _gameState.CurrentState.Persistent.PlayerCount));
		yield return new WaitForSeconds(1f);
		_cattery.ToggleCattery();
		yield return new WaitForSeconds(1f);
	}


}
