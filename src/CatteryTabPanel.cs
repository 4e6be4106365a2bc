/*
 * Drives the cattery header: one tab per player, count labels for cats, costumes, toys and items,
 * per-player score labels, and shake or pulse highlights on them. Mount must run first, since it
 * supplies the GameStateManager that all counts and scores read. Until then the count getters
 * return 0 and UpdateScoreLabels does nothing. SwitchTabs changes PlayerIndex, which
 * SelectedCattery reads, then refreshes every label. The icon handlers send ShowCatDataMsg with a
 * fixed card ID, and the spray handler sends CatterySprayPressed when bottles remain.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using Sirenix.OdinInspector;
using CatGame.Scripts.Logic;
using Zenject;

public class CatteryTabPanel : MonoBehaviour
{
	[Inject] LocalisationService _localisation = null;

	[SerializeField, Required] TextMeshProUGUI _catCount = null;
	[SerializeField, Required] TextMeshProUGUI _costumeLabel = null;
	[SerializeField, Required] TextMeshProUGUI _toyLabel = null;
	[SerializeField, Required] TextMeshProUGUI _nipLabel = null;
	[SerializeField, Required] TextMeshProUGUI _sprayLabel = null;
	[SerializeField, Required] TextMeshProUGUI _lostCatLabel = null;

	[SerializeField, Required] Image _topPanelBGImage = null;
	[SerializeField, Required] Image _topPanelBGRaisedImage = null;
	[SerializeField, Required] Image _bottomPanelTopBG = null;

	[SerializeField, Required] GameObject[] _playerTabs = null;
	[SerializeField, Required] TextMeshProUGUI[] _playerScoreLabels = null;
	[SerializeField, Required] Sprite[] _topPanelPlayerBGSprites = null;

	GameStateManager _gameStateManager = null;
	public int PlayerIndex = 0;
	/// <summary>
	/// Holds the running show/hide coroutine so SetShown can stop it; without this a pending
	/// delayed hide could fire after a later show.
	/// </summary>
	Coroutine togglePanelsRoutine = null;

	/// <summary>
	/// Dereferences _gameStateManager directly, so before Mount this throws; the count getters
	/// below check for null before reaching it.
	/// </summary>
	public GameCattery SelectedCattery => _gameStateManager.CurrentState.Current.Players[PlayerIndex].Cattery;

	public void SwitchTabs(int i_playerIndex)
	{
		// Sends both backgrounds to the front of the sibling list, then moves each tab i to index
		// childCount-1-i. With 6 children, tab 0 goes to 5, tab 1 to 4, tab 2 to 3 and tab 3 to 2.
		// That leaves tab 0 drawn on top and tab 3 lowest.
		_topPanelBGImage.transform.SetAsFirstSibling();
		_topPanelBGRaisedImage.transform.SetAsFirstSibling();
		for (int i = 0; i < _playerTabs.Length; i++)
			_playerTabs[i].transform.SetSiblingIndex(_playerTabs[i].transform.parent.childCount - 1 - i);

		PlayerIndex = i_playerIndex;
		// One sprite per player index is shared by all three backgrounds, so the array needs an
		// entry for every selectable index.
		_topPanelBGImage.sprite = _topPanelPlayerBGSprites[i_playerIndex];
		_topPanelBGRaisedImage.sprite = _topPanelPlayerBGSprites[i_playerIndex];
		_bottomPanelTopBG.sprite = _topPanelPlayerBGSprites[i_playerIndex];

		// Raises the backgrounds above the unselected tabs, then raises the selected tab above the
		// backgrounds, so only it sits in front.
		_topPanelBGImage.transform.SetAsLastSibling();
		_topPanelBGRaisedImage.transform.SetAsLastSibling();
		_playerTabs[i_playerIndex].transform.SetAsLastSibling();

		UIUtils.TweenPunch(_playerTabs[i_playerIndex].transform, 0.3f, 1.1f);

		// Refreshes all labels and scores from the cattery of the new PlayerIndex.
		UpdateUI();
	}

	public void SetShown(bool catteryShown)
	{
		if (togglePanelsRoutine != null)
			StopCoroutine(togglePanelsRoutine);
		// Stopping first makes the last call win.
		togglePanelsRoutine = StartCoroutine(TogglePanelsRoutine(catteryShown));
	}

	/// <summary>
	/// The show branch has no yield, so it completes within StartCoroutine. Hiding waits 0.45 s of
	/// scaled time before swapping the plain background back in.
	/// </summary>
	IEnumerator TogglePanelsRoutine(bool catteryShown)
	{
		if (catteryShown)
		{
			_topPanelBGImage.gameObject.SetActive(false);
			_topPanelBGRaisedImage.gameObject.SetActive(true);
			_bottomPanelTopBG.gameObject.SetActive(true);
		}
		else
		{
			yield return new WaitForSeconds(0.45f);

			_topPanelBGImage.gameObject.SetActive(true);
			_topPanelBGRaisedImage.gameObject.SetActive(false);
			_bottomPanelTopBG.gameObject.SetActive(false);
		}
	}

	public void UpdateUI()
	{
		// CardType.cat updates _catCount, which also stands for strays, so stray needs no separate
		// call.
		UpdateLabel(CatCardData.CardType.cat);
		UpdateLabel(CatCardData.CardType.costume);
		UpdateLabel(CatCardData.CardType.toy);

		UpdateLabel(CatCardItemData.ItemType.catnip);
		UpdateLabel(CatCardItemData.ItemType.sprayBottle);
		UpdateLabel(CatCardItemData.ItemType.lostCat);

		UpdateScoreLabels();
	}

	public void UpdateScoreLabels()
	{
		if (_gameStateManager == null)
			return;

		// Writes only the first PlayerCount labels, so _playerScoreLabels needs at least that many
		// entries.
		for (int i = 0; i < _gameStateManager.CurrentState.Persistent.PlayerCount; i++)
			_playerScoreLabels[i].text = Scoring.CalcScore(_gameStateManager.CurrentState, i).Score.ToString();
	}

	public void UpdateLabel(CatCardItemData.ItemType itemType) =>
		GetLabel(itemType).text = GetItemCount(itemType).ToString();

	public void UpdateLabel(CatCardData.CardType cardType)
	{
		// Cat and stray both show the total Cats.Count rather than a per-type card count.
		if (cardType == CatCardData.CardType.cat || cardType == CatCardData.CardType.stray)
			_catCount.text = GetCatCount().ToString();
		else
			GetLabel(cardType).text = GetCardCount(cardType).ToString();
	}

	public void HighlightCardCount(CatCardItemData.ItemType itemType)
	{
		Transform labelGroup = GetLabel(itemType).transform.parent;
		// Shakes the label's parent group so the icon moves with the number.
		UIUtils.TweenShake(labelGroup, 2.0f, 4.0f, 30.0f, true, -1);
	}

	public void HighlightCardCount(CatCardData.CardType cardType)
	{
		Transform labelGroup = GetLabel(cardType).transform.parent;
		UIUtils.TweenShake(labelGroup, 2.0f, 4.0f, 30.0f, true, -1);
	}

	/// <summary>
	/// Kills tweens on each label's parent, then eases its rotation back to zero over 0.1 s. A
	/// killed shake otherwise leaves the group tilted mid-swing.
	/// </summary>
	public void StopHighlightCardCount()
	{
		_catCount.transform.parent.DOKill();
		_costumeLabel.transform.parent.DOKill();
		_toyLabel.transform.parent.DOKill();
		_nipLabel.transform.parent.DOKill();
		_sprayLabel.transform.parent.DOKill();
		_lostCatLabel.transform.parent.DOKill();

		_catCount.transform.parent.DOLocalRotate(Vector3.zero, 0.1f);
		_costumeLabel.transform.parent.DOLocalRotate(Vector3.zero, 0.1f);
		_toyLabel.transform.parent.DOLocalRotate(Vector3.zero, 0.1f);
		_nipLabel.transform.parent.DOLocalRotate(Vector3.zero, 0.1f);
		_sprayLabel.transform.parent.DOLocalRotate(Vector3.zero, 0.1f);
		_lostCatLabel.transform.parent.DOLocalRotate(Vector3.zero, 0.1f);
	}

	public void HighlightTab(int playerIdx, bool highlightInteract)
	{
		// True gives a scale pulse to 1.10; false gives a rotation shake.
		if (highlightInteract)
			UIUtils.TweenPulse(_playerTabs[playerIdx].transform, 1.10f, -1, 0.5f);
		else
			UIUtils.TweenShake(_playerTabs[playerIdx].transform, 4f, 6f, 30.0f, true, -1);
	}

	public void StopHighlightTabs()
	{
		foreach (var playerTab in _playerTabs)
		{
			playerTab.transform.DOKill();
			// Scale and rotation are both reset, because a tab may have been pulsing or shaking.
			playerTab.transform.DOScale(Vector3.one, 0.1f);
			playerTab.transform.DOLocalRotate(Vector3.zero, 0.1f);
		}
	}

	public TextMeshProUGUI GetLabel(CatCardItemData.ItemType itemType)
	{
		switch (itemType)
		{
			case CatCardItemData.ItemType.catnip: return _nipLabel;
			case CatCardItemData.ItemType.lostCat: return _lostCatLabel;
			case CatCardItemData.ItemType.sprayBottle: return _sprayLabel;
			// Any item type other than these three throws, and so do UpdateLabel,
			// HighlightCardCount and GetItemLabelPosition for it.
			default: throw new System.ArgumentException();
		}
	}

	public TextMeshProUGUI GetLabel(CatCardData.CardType cardType)
	{
		switch (cardType)
		{
			case CatCardData.CardType.cat: return _catCount;
			case CatCardData.CardType.stray: return _catCount;
			case CatCardData.CardType.costume: return _costumeLabel;
			case CatCardData.CardType.toy: return _toyLabel;
			default: throw new System.ArgumentException();
		}
	}

	/// <summary>
	/// These return world-space positions of the label and tab transforms.
	/// </summary>
	public Vector3 GetItemLabelPosition(CatCardItemData.ItemType i_itemType) =>
		GetLabel(i_itemType).transform.position;

	public Vector3 GetLabelPosition(CatCardData.CardType cardType) =>
		GetLabel(cardType).transform.position;

	public Vector3 GetTabPosition(int playerIndex) =>
		_playerTabs[playerIndex].transform.position;

	public Transform GetTab(int playerIndex) => _playerTabs[playerIndex].transform;

	public void UseSprayBottle()
	{
		// Before Mount the count is 0, so this path shows the SprayBottle info card anchored on
		// the spray label group.
		if (GetItemCount(CatCardItemData.ItemType.sprayBottle) <= 0)
		{
			GameMessage.SendMsgUp(gameObject, new ShowCatDataMsg
			{
				originObject = _sprayLabel.transform.parent.gameObject,
				cardID = "SprayBottle"
			});
		}
		else
		{
			GameMessage.SendMsgUp(gameObject, new CatterySprayPressed());
		}
	}

	public void OnLostCatsPressed()
	{
		GameMessage.SendMsgUp(gameObject, new ShowCatDataMsg
		{
			originObject = _lostCatLabel.transform.parent.gameObject,
			cardID = "LostCat"
		});
	}

	public void OnCatnipPressed()
	{
		GameMessage.SendMsgUp(gameObject, new ShowCatDataMsg
		{
			originObject = _nipLabel.transform.parent.gameObject,
			cardID = "Catnip"
		});
	}

	public void OnToyIconPressed()
	{
		GameMessage.SendMsgUp(gameObject, new ShowCatDataMsg
		{
			originObject = _toyLabel.transform.parent.gameObject,
			cardID = "YarnBall"
		});
	}

	public void OnCostumeIconPressed()
	{
		GameMessage.SendMsgUp(gameObject, new ShowCatDataMsg
		{
			originObject = _costumeLabel.transform.parent.gameObject,
			cardID = "SuperHero"
		});
	}

	/// <summary>
	/// Tabs 0 and 1 are left as they are, and tabs 2 and 3 follow the player count. With
	/// PlayerCount 3, tab 2 is shown and tab 3 hidden. _playerTabs therefore needs at least four
	/// entries.
	/// </summary>
	public void Mount(GameStateManager gameStateManager)
	{
		_gameStateManager = gameStateManager;

		_playerTabs[2].SetActive(_gameStateManager.CurrentState.Persistent.PlayerCount >= 3);
		_playerTabs[3].SetActive(_gameStateManager.CurrentState.Persistent.PlayerCount >= 4);

		for (int i = 0; i < _gameStateManager.CurrentState.Persistent.PlayerCount; i++)
		{
			string playerName = _gameStateManager.CurrentState.Persistent.Config.Players[i].playerName;
			// Only null is replaced; an empty name stays empty. The default, for example "Player
			// 1" at i = 0, is written back into the config, so later readers see it too.
			if (playerName == null)
			{
				playerName = "Player " + (i + 1);
				_gameStateManager.CurrentState.Persistent.Config.Players[i].playerName = playerName;
			}

			TextMeshProUGUI label = _playerTabs[i].GetComponentInChildren<TextMeshProUGUI>();
			label.text = playerName;

			// Tab names use the current language's font.
			label.font = _localisation.m_currentLanguage.m_font;
		}

		// Each item or card group is hidden when its game-type flag is off; the cat count is never
		// hidden here.
		GameType gameType = _gameStateManager.CurrentState.Persistent.Config.gameType;
		_sprayLabel.transform.parent.gameObject.SetActive(gameType.catTokenEnabled);
		_lostCatLabel.transform.parent.gameObject.SetActive(gameType.straysEnabled);
		_nipLabel.transform.parent.gameObject.SetActive(gameType.catnipEnabled);
		_toyLabel.transform.parent.gameObject.SetActive(gameType.toysEnabled);
		_costumeLabel.transform.parent.gameObject.SetActive(gameType.costumesEnabled);
	}

	/// <summary>
	/// Each getter returns 0 until Mount has set _gameStateManager; after that it counts from the
	/// selected player's cattery.
	/// </summary>
	public int GetFoodCount(CatCardFoodData.FoodType foodType) =>
		_gameStateManager != null ? SelectedCattery.GetFoodCount(foodType) : 0;

	public int GetItemCount(CatCardItemData.ItemType itemType) =>
		_gameStateManager != null ? SelectedCattery.GetItemCount(itemType) : 0;

	public int GetCardCount(CatCardData.CardType cardType) =>
		_gameStateManager != null ? SelectedCattery.GetCardCount(cardType) : 0;

	public int GetCatCount() => _gameStateManager != null ? SelectedCattery.Cats.Count : 0;
}
