/*
 * Slides a single achievement notification down into view and back up. The dialog starts 130 units
 * up with its parent hidden; TransitionIn shows the parent, then fades and slides the dialog to
 * its in position. TransitionOut reverses that before calling the supplied callback.
 */
using DG.Tweening;
using Shared.Scripts.Achievements;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CatGameAchievementNotificationRoot : AchievementNotificationRoot
{
    [Inject] private LocalisationService _localisation;

    [SerializeField, Required]
    private Image _achievementIcon;
    [SerializeField, Required]
    private TextMeshProUGUI _achievementLabel;
    [SerializeField, Required]
    private CanvasGroup _dialog;
    
    private RectTransform _dialogTransform;

    /// <summary>
    /// Left at 0, so the on-screen position is the anchor itself.
    /// </summary>
    private float _inY;
    private float _outY = 130;
    
    public void Awake()
    {
        _dialogTransform = _dialog.transform as RectTransform;
        _dialogTransform.anchoredPosition = new Vector2(0, _outY);
        _dialogTransform.parent.gameObject.SetActive(false);
    }
    
    protected override void UpdateDisplayedAchievement(Achievement achievement)
    {
        _achievementIcon.sprite = achievement.Icon;
        // The font is switched to the current language's font before the localised name is set, so
        // the name renders in it.
        _achievementLabel.font = _localisation.m_currentLanguage.m_font;
        _achievementLabel.text = _achievements.GetLocalisedName(achievement.achievementID);
    }
    
    protected override void TransitionIn()
    {
        _dialogTransform.parent.gameObject.SetActive(true);
        _dialog.alpha = 0;
        _dialog.DOFade(1, 0.3f);
        _dialogTransform.DOAnchorPosY(_inY, 0.5f).SetEase(Ease.OutBack);
    }
    
    protected override void TransitionOut(System.Action onComplete)
    {
        _dialog.DOFade(0, 0.3f);
        // The parent is hidden once the slide-out ends; onComplete then lets the next notification show.
        _dialogTransform.DOAnchorPosY(_outY, 0.2f).SetEase(Ease.InSine).OnComplete(() =>
        {
            _dialogTransform.parent.gameObject.SetActive(false);
            onComplete();
        });
    }
}
