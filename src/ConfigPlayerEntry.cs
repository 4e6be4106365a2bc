/*
 * Manages one player row on the game setup screen: whether the seat is human or computer, the AI
 * difficulty, the name and the row's appearance. Init fills playerConfig and the visuals, and Show
 * and Hide scale and fade the row. The type and difficulty buttons change playerConfig, animate
 * the row, and send a message up the hierarchy for a parent to act on. Init must run before Show,
 * because it caches the CanvasGroup that Show and Hide fade.
 */
using CatGame.Scripts.Logic;
using DG.Tweening;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfigPlayerEntry : MonoBehaviour
{
    [SerializeField] [Required]
    private Image _entryBackground;
    [SerializeField] [Required]
    private TextMeshProUGUI _playerLabel;
    [SerializeField] [Required]
    private Image _playerTypeImage;
    [SerializeField] [Required]
    private GameObject _playerTypeButton;
    [SerializeField] [Required]
    private GameObject _aiDifficultyButton;
    [SerializeField] [Required]
    private TextMeshProUGUI _aiDifficultyLabel;
    [SerializeField] [Required]
    private GameObject _aiBioButton;

    [SerializeField]
    [Required] private Sprite _humanIcon;
    [SerializeField]
    [Required] private Sprite _AIIcon;

    [SerializeField] [Required] private Sprite _humanBackground;
    [SerializeField] [Required] private Sprite _AIBackground;

    /// <summary>
    /// Both services are set from outside before Init; the labels take the current language's font
    /// from localisation.
    /// </summary>
    public LocalisationService localisation;
    public DialogService dialogs;

    private CanvasGroup _canvasGroup;

    private int _playerIndex;
    /// <summary>
    /// Defaults to human at medium difficulty until Init overwrites the type and difficulty.
    /// </summary>
    public GamePlayerConfig playerConfig = new GamePlayerConfig(GameConfig.PlayerType.Human, GameConfig.AIDifficulty.Medium);

    private int _playerTypeIndex;

    public void Init(int playerIndex, GameConfig.PlayerType playerType, GameConfig.AIDifficulty aiDifficulty, int playerTypeIndex)
    {
        if (_canvasGroup == null)
        {
            _canvasGroup = GetComponent<CanvasGroup>();
        }
        _playerIndex = playerIndex;
        playerConfig.type = playerType;
        playerConfig.difficulty = aiDifficulty;
        _playerTypeIndex = playerTypeIndex;
        // Seat 0 cannot change its type: the type button is hidden and the row's own Button is
        // made non-interactable.
        if (_playerIndex == 0)
        {
            _playerTypeButton.SetActive(false);
            GetComponent<Button>().interactable = false;
        }

        // Non-AI rows start with the AI buttons scaled to zero, so ToggleHumanControlled can scale
        // them back up.
        if (playerType != GameConfig.PlayerType.AI)
        {
            _aiDifficultyButton.transform.localScale = Vector2.zero;
            _aiBioButton.transform.localScale = Vector2.zero;
        }

        _playerLabel.font = localisation.m_currentLanguage.m_font;
        _aiDifficultyLabel.font = localisation.m_currentLanguage.m_font;
        UpdateDifficultyText();
        UpdateTypeImage();
        UpdateBackgroundImage();
    }

    public void Show()
    {
        // The row grows from zero scale with an overshoot over 0.4 s while fading in over 0.1 s.
        _canvasGroup.alpha = 0.0f;
        transform.localScale = new Vector2(0.0f, 0.0f);
        transform.DOScale(1.0f, 0.4f).SetEase(Ease.OutBack);
        _canvasGroup.DOFade(1.0f, 0.1f);
    }

    public void Hide()
    {
        // The object is disabled only after the 0.3 s scale-out ends. The 0.2 s fade delay makes
        // the fade end with it.
        transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        _canvasGroup.DOFade(0.0f, 0.1f).SetDelay(0.2f);
    }

    public void SetPlayerTypeIndex(int playerTypeIndex)
    {
        if (_playerTypeIndex == playerTypeIndex)
        {
            return;
        }
        _playerTypeIndex = playerTypeIndex;
    }

    public void ToggleHumanControlled()
    {
        // Human becomes AI. Any other value becomes Human.
        playerConfig.type = playerConfig.type == GameConfig.PlayerType.Human ? GameConfig.PlayerType.AI : GameConfig.PlayerType.Human;
        
        float duration = 0.5f;
        // Card flip: the icon turns 90° edge-on over 0.25 s, the sprite is swapped at that point,
        // then it turns back over 0.25 s.
        var seq = DOTween.Sequence().Append(_playerTypeImage.transform.DOLocalRotate(new Vector3(0, 90, 0), duration / 2, RotateMode.Fast)).AppendCallback(() =>
        {
            UpdateTypeImage();
        }
        ).Append(_playerTypeImage.transform.DOLocalRotate(new Vector3(0, 0, 0), duration / 2, RotateMode.Fast));
        seq.SetEase(Ease.OutSine).Play();

        if (playerConfig.type == GameConfig.PlayerType.AI)
        {
            _aiDifficultyButton.transform.DOScale(1.0f, 0.4f).SetEase(Ease.OutBack);
            _aiBioButton.transform.DOScale(1.0f, 0.4f).SetEase(Ease.OutBack);
        }
        else
        {
            _aiDifficultyButton.transform.DOScale(0.0f, 0.1f).SetEase(Ease.OutBack);
            _aiBioButton.transform.DOScale(0.0f, 0.1f).SetEase(Ease.OutBack);
        }
        // The background fades out over the first half, swaps sprite, then fades back in.
        _entryBackground.DOFade(0.0f, duration / 2).OnComplete(() =>
            {
                UpdateBackgroundImage();
                _entryBackground.DOFade(1.0f, duration / 2).SetEase(Ease.OutSine);
            }
        );
        // Sent at once, before any animation finishes, so listeners see the new type immediately.
        GameMessage.SendMsgUp(gameObject, new ChangePlayerTypeMessage()
        {
            playerIndex = _playerIndex,
            type = playerConfig.type
        });
        UpdateDifficultyText();
    }

    public void ChangeAIDifficulty()
    {
        // Cycles the underlying values 0 to 2. From 2 the next press goes to 0.
        var newDiff = (int)playerConfig.difficulty + 1;
        if (newDiff > 2) newDiff = 0;
        playerConfig.difficulty = (GameConfig.AIDifficulty)newDiff;
        UpdateDifficultyText();
        GameMessage.SendMsgUp(gameObject, new ChangeAIDifficultyMessage()
        {
            playerIndex = _playerIndex,
            difficulty = playerConfig.difficulty
        });
    }

    public void ShowAIBio()
    {
        if (playerConfig.type != GameConfig.PlayerType.AI)
        {
            return;
        }
        // The bio text key is built from the difficulty's numeric value, and the {name}
        // placeholder is replaced with the player name.
        string bio = localisation.GetText("ai_bio_" + (int)playerConfig.difficulty);
        bio = bio.Replace("{name}", playerConfig.playerName);
        StartCoroutine(
            dialogs.RunOKDialog(playerConfig.playerName, bio)
        );
    }

    /// <summary>
    /// playerConfig changes at once, but the label text swaps only after it fades out over half of
    /// duration. The fade back in always takes 0.25 s.
    /// </summary>
    public void UpdateName(string newName, float duration = 0.5f)
    {
        playerConfig.playerName = newName;
        _playerLabel.DOFade(0.0f, duration / 2).OnComplete(() =>
        {
            _playerLabel.text = playerConfig.playerName;
            _playerLabel.DOFade(1.0f, 0.25f);
        });
    }

    private void UpdateDifficultyText()
    {
        // A difficulty outside the three cases leaves the label empty.
        string difficultyText = string.Empty;
        switch (playerConfig.difficulty)
        {
            case GameConfig.AIDifficulty.Easy:
                difficultyText = localisation.GetText("ai_difficulty_easy");
                break;
            case GameConfig.AIDifficulty.Medium:
                difficultyText = localisation.GetText("ai_difficulty_medium");
                break;
            case GameConfig.AIDifficulty.Hard:
                difficultyText = localisation.GetText("ai_difficulty_hard");
                break;
        }
        _aiDifficultyLabel.text = difficultyText;
    }

    private void UpdateTypeImage()
    {
        _playerTypeImage.sprite = playerConfig.type == GameConfig.PlayerType.Human ? _humanIcon : _AIIcon;
    }

    private void UpdateBackgroundImage()
    {
        _entryBackground.sprite = playerConfig.type == GameConfig.PlayerType.Human ? _humanBackground : _AIBackground;
    }
}
