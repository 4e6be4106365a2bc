/*
 * Runs the local game setup menu and turns the chosen players into a GameConfig for the caller. Go
 * creates four ConfigPlayerEntry rows from a hidden template, so it must run before RunDialog.
 * RunDialog resets the list to one human and one AI, slides the menu in and returns an AsyncTask.
 * Type and difficulty changes arrive as messages through HandleMessage, and the add and remove
 * buttons grow or shrink the list from its end. Complete, or the back button's HideMenu, finishes
 * the task.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Logic;
using DG.Tweening;
using Shared.Scripts;
using Shared.Scripts.Services.pribevex;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Asks to switch the player in slot playerIndex, counted from 0, to another type.
/// </summary>
public class ChangePlayerTypeMessage : IGameMessage
{
	public int playerIndex;
	public GameConfig.PlayerType type;
}
public class ChangeAIDifficultyMessage : IGameMessage
{
	public int playerIndex;
	public GameConfig.AIDifficulty difficulty;
}

/// <summary>
/// Local game setup for 2 to 4 players. Completes with the chosen config, or with null when
/// dismissed by back.
/// </summary>
public class GameConfigSceneRoot : SceneRoot, IGameMessageHandler
{
	[Inject] BackButtonManager _backBtnMgr = null!;
	[Inject] LocalisationService _localisation = null!;
	[Inject] DialogService _dialogs = null!;
	[Inject] DiContainer _diContainer = null!;
	[Inject] CatSFXService _sfx = null!;
	[Inject] NBSUserService _userService = null!;
	
	[SerializeField] [Sirenix.OdinInspector.Required]
	private GameObject _menuContainer;

	[SerializeField] [Sirenix.OdinInspector.Required]
	private CanvasGroup _background;

	[SerializeField] [Sirenix.OdinInspector.Required]
	private ConfigPlayerEntry _playerEntry;

	[SerializeField] [Sirenix.OdinInspector.Required]
	private Button _addPlayerBtn;

	[SerializeField] [Sirenix.OdinInspector.Required]
	private Button _removePlayerBtn;
	[SerializeField] [Sirenix.OdinInspector.Required] private Transform[] _punchElements;

	Vector3 outPos = new Vector3(0, -1000);
	Vector3 inPos = new Vector3(0, 0);

	private AsyncTask<GameConfig> _result;

	private GameConfig _config;
	private bool _complete;

	/// <summary>
	/// Resets the background and menu to their hidden state, then deactivates the object a frame
	/// later; ShowMenu reactivates it.
	/// </summary>
	protected IEnumerator Start()
	{
		_background.alpha = 0;
		_menuContainer.transform.localPosition = outPos;

		yield return null;

		gameObject.SetActive(false);
	}

	protected override void Go()
	{
		// Set up config entries.
		_playerEntry.gameObject.SetActive(false);
		for (int i = 0; i < _playerEntries.Length; i++)
		{
			// Created through the DiContainer so each row gets its injections; slot i of this
			// array pairs with _players[i].
			_playerEntries[i] = _diContainer.InstantiatePrefab(_playerEntry, _playerEntry.transform.parent).GetComponent<ConfigPlayerEntry>();
			_playerEntries[i].localisation = _localisation;
			_playerEntries[i].dialogs = _dialogs;	
		}
	}

	private List<GamePlayerConfig> _players = new List<GamePlayerConfig>(4);
	private ConfigPlayerEntry[] _playerEntries = new ConfigPlayerEntry[4];

	private void LoadConfig()
	{
		_config = null;
		_players.Clear();
		foreach (var entry in _playerEntries)
		{
			entry.gameObject.SetActive(false);
		}

		// Every dialog opens with a human first player and an AI second player.
		AddPlayer();
		AddPlayer(GameConfig.PlayerType.AI);

		_addPlayerBtn.interactable = _players.Count < 4;
		_removePlayerBtn.interactable = _players.Count > 2;
	}

	public void AddPlayer(GameConfig.PlayerType type = GameConfig.PlayerType.Human)
	{
		if (_players.Count >= 4)
			return;

		_players.Add(new GamePlayerConfig(type, GameConfig.AIDifficulty.Medium));
		var index = _players.Count - 1;

		var entry = _playerEntries[index];

		// Position of the new player among players of its type, from 0; for example, human, AI,
		// then a new AI gives 1.
		var typeIndex = _players.Count(player => (player.type == type)) - 1;

		entry.Init(index, type, GameConfig.AIDifficulty.Medium, typeIndex);
		entry.gameObject.SetActive(true);
		
		UpdatePlayerName(index);
		
		entry.Show();

		if (_players.Count == 4)
			_addPlayerBtn.interactable = false;

		if (_players.Count > 2)
			_removePlayerBtn.interactable = true;
	}

	public void AddPlayer()
		=> AddPlayer(GameConfig.PlayerType.Human);

	public void RemovePlayer()
	{
		if (_players.Count <= 2)
			return;

		// Only the last player can be removed, so the slot indexes of the others stay valid.
		_playerEntries[_players.Count - 1].Hide();
		_players.RemoveAt(_players.Count - 1);

		if (_players.Count < 4)
			_addPlayerBtn.interactable = true;

		if (_players.Count == 2)
			_removePlayerBtn.interactable = false;
	}

	private void ChangePlayerType(int playerIndex, GameConfig.PlayerType type)
	{
		_players[playerIndex].type = type;

		var humanTypeIndex = 0;
		var cpuTypeIndex = 0;
		// Renumbers all four rows, hidden ones included, with separate running counts for human
		// and AI rows in slot order.
		foreach (var entry in _playerEntries)
		{
			if (entry.playerConfig.type == GameConfig.PlayerType.Human)
			{
				entry.SetPlayerTypeIndex(humanTypeIndex);
				humanTypeIndex++;
			}
			else
			{
				entry.SetPlayerTypeIndex(cpuTypeIndex);
				cpuTypeIndex++;	
			}
		}

		UpdatePlayerName(playerIndex);
	}

	private void ChangeAIDifficulty(int playerIndex, GameConfig.AIDifficulty difficulty)
	{
		_players[playerIndex].difficulty = difficulty;

		UpdatePlayerName(playerIndex);
	}
	
	void UpdatePlayerName(int playerIndex)
	{
		// The default name is the localised template with {n} set to the 1-based slot; for
		// example, slot index 2 gives 3.
		var playerName = _localisation.GetText("name_player_x").Replace("{n}", (playerIndex + 1).ToString());

		if (playerIndex == 0 && _players[playerIndex].type == GameConfig.PlayerType.Human)
		{
			playerName = _userService.UserName;
		}
		
		if (_players[playerIndex].type == GameConfig.PlayerType.AI)
		{
			playerName = null;
			
			// AI names come from a comma-separated list chosen by the numeric difficulty. The list
			// is shuffled by random sort keys, and the first name not held by any player of the
			// same difficulty wins. The player's own current name counts as held, so a re-roll
			// never keeps it.
			var namesList = _localisation.GetText("ai_names_"+ (int)_players[playerIndex].difficulty).Split(',');
			var shuffledNames = namesList.OrderBy(val => Random.value).ToArray();
			
			foreach (var nameOption in shuffledNames)
			{
				playerName = nameOption;
				
				foreach (var playerCfg in _players)
				{
					if (playerCfg.difficulty != _players[playerIndex].difficulty)
						continue;

					if (playerCfg.playerName == nameOption)
					{
						playerName = null;
						break;
					}
				}
			
				// If every name is taken, playerName is left null and the name is shown as null.
				if (playerName != null)
					break;
			}
		}
		
		_players[playerIndex].playerName = playerName;
		_playerEntries[playerIndex].UpdateName(playerName);
	}

	/// <summary>
	/// Each call builds a fresh task, which completes through Complete or, after the slide-out,
	/// through HideMenu.
	/// </summary>
	public AsyncTaskStatusT<GameConfig> RunDialog()
	{
		LoadConfig();

		var result = new AsyncTask<GameConfig>();

		ShowMenu();
		StartCoroutine(RunDialogRoutine(result));

		return result;
	}

	private IEnumerator RunDialogRoutine(AsyncTask<GameConfig> result)
	{
		_result = result;
		_complete = false;
		while (!_complete)
		{
			yield return null;
		}
	}

	private void ShowMenu()
	{
		// The back button triggers HideMenu while the menu is open; Complete and HideMenu pop it
		// again.
		_backBtnMgr.Push(HideMenu);
		
		gameObject.SetActive(true);

		_background.DOFade(1, 0.5f);
		_menuContainer.transform.localPosition = outPos;

		_menuContainer.transform.DOKill();
		_menuContainer.transform.DOLocalMove(inPos, 0.5f).SetEase(Ease.OutSine);

		for (int i = 0; i < _playerEntries.Length; i++)
		{
			// Rows punch in a stagger of 0.05 s after 0.3 s, so the fourth row starts at 0.45 s.
			UIUtils.TweenPunch(_playerEntries[i].transform, 0.4f, 1.1f).SetDelay(0.3f + 0.05f * i);
		}
		
		UIUtils.TweenPunch(_punchElements, 0.2f, 0.4f);
		
		_sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition, 0, 0);
	}

	public void Complete()
	{
		// Ignores repeated calls so this method does not complete the task twice.
		if (_complete)
			return;

		_complete = true;

		_backBtnMgr.Pop(HideMenu);
		
		// ToArray copies the list, so later edits to it do not change this config's player set.
		_config = new GameConfig(_players.ToArray());
		Debug.Log(_config);
		_result.Complete(_config);
	}

	public void HideMenu()
	{
		_backBtnMgr.Pop(HideMenu);
		_background.DOFade(0, 0.5f);
		_menuContainer.transform.DOKill();
		// Completes only after the slide-out, with _config, which is null unless Complete ran
		// in this dialog.
		_menuContainer.transform.DOLocalMove(outPos, 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
		{
			_result.Complete(_config);
			_complete = true;
			gameObject.SetActive(false);
		});
	}

	public bool HandleMessage(IGameMessage msg)
	{
		// Returns true only for the two message types it applies; anything else returns false.
		if (msg is ChangePlayerTypeMessage changePlayerTypeMsg)
		{
			ChangePlayerType(changePlayerTypeMsg.playerIndex, changePlayerTypeMsg.type);
			return true;
		}

		if (msg is ChangeAIDifficultyMessage changeDifficultyMsg)
		{
			ChangeAIDifficulty(changeDifficultyMsg.playerIndex, changeDifficultyMsg.difficulty);
			return true;
		}

		return false;
	}
}
