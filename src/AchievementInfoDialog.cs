/*
 * Shows a popup with one achievement's localised name, description, optional progress text and
 * icon, growing out of the position of whatever was tapped and shrinking back into it on close.
 * ShowAchievement registers CloseDialog with the back button manager and starts the fade, scale
 * and move tweens. CloseDialog unregisters it and reverses the animation. When the move finishes,
 * it deactivates the object and sends AchievementInfoClosedMsg up the hierarchy. The origin
 * transform stored on show is reused as the close target, so ShowAchievement must run before
 * CloseDialog.
 */
using CatGame.Scripts.Achievements;
using CatGame.Scripts.Audio;
using DG.Tweening;
using Shared.Scripts.Achievements;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class AchievementInfoDialog : MonoBehaviour
{
    [Inject] private AchievementService _achievements;
    [Inject] private BackButtonManager _backBtnMgr;
    [Inject] private CatSFXService _sfx;
    [Inject] private LocalisationService _localisation;

    [SerializeField, Required] private TMPro.TextMeshProUGUI _nameLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _descriptionLabel;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _progressLabel;
    [SerializeField, Required] private Image _icon;
    [SerializeField, Required] private CanvasGroup _bgFade;
    [SerializeField, Required] private CanvasGroup _dialogPanel;

    /// <summary>
    /// Set while the close animation runs, so a second CloseDialog call (such as a back press
    /// mid-tween) returns early instead of popping the back handler twice; cleared in the final
    /// OnComplete.
    /// </summary>
    private bool _hideInProgress;
    private Transform _originTransform;

    public void ShowAchievement(string achievementID, Transform originTransform)
    {
        _backBtnMgr.Push(CloseDialog);
        gameObject.SetActive(true);
        _originTransform = originTransform;

        _nameLabel.font = _localisation.m_currentLanguage.m_font;
        _descriptionLabel.font = _localisation.m_currentLanguage.m_font;
        _progressLabel.font = _localisation.m_currentLanguage.m_font;

        AchievementStateData achievementData = _achievements.GetAchievement(achievementID);
        Achievement currentState = achievementData.currentState;

        _nameLabel.text = _achievements.GetLocalisedName(achievementID);
        _descriptionLabel.text = _achievements.GetLocalisedDescription(achievementID);

        // Progress text shows only for countable achievements not tracked within a single game;
        // all other achievements hide the label.
        if (currentState is CountableCatGameAchievement countableAch && !countableAch.singleGame)
        {
            _progressLabel.gameObject.SetActive(true);
            _progressLabel.text = countableAch.GetProgressString(_achievements);
        }
        else
        {
            _progressLabel.gameObject.SetActive(false);
        }

        _icon.sprite = currentState.Icon;
        // Incomplete achievements get their icon tinted black.
        _icon.color = currentState.Data.IsComplete ? Color.white : Color.black;

        // Animate In
        _bgFade.gameObject.SetActive(true);
        _bgFade.alpha = 0;
        // DOKill(false) stops any running tween without jumping to its end, so a fade-out still in
        // flight cannot fight the new fade-in.
        _bgFade
            .DOKill(false);
        _bgFade
            .DOFade(1, 0.45f);


        _dialogPanel
            .DOKill(false);
        _dialogPanel.alpha = 0;
        _dialogPanel.DOFade(1, 0.1f);

        transform
            .DOKill(false);
        // The dialog starts at scale zero on the origin's world position and tweens its local
        // position to zero, so it grows out of the tapped element toward its parent's centre.
        transform.position = _originTransform.position;
        transform.localScale = Vector3.one * 0f;
        transform
            .DOScale(1, 0.45f)
            .SetEase(Ease.OutBack);
        transform.DOLocalMove(Vector3.up * 0, 0.22f).SetEase(Ease.OutSine);

        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.DialogueTransition);
    }

    public void CloseDialog()
    {
        if (_hideInProgress)
        {
            return;
        }

        _backBtnMgr.Pop(CloseDialog);

        _hideInProgress = true;
        _bgFade
            .DOKill(false);
        _bgFade
            .DOFade(0, 0.25f)
            .OnComplete(() => { _bgFade.gameObject.SetActive(false); });

        _dialogPanel
            .DOKill(false);
        // Delayed by 0.15 s so the panel fade ends at 0.25 s, together with the background fade
        // and the scale.
        _dialogPanel
            .DOFade(0, 0.1f)
            .SetDelay(0.15f);

        transform
            .DOKill(false);
        transform
            .DOScale(0, 0.25f);
        // Only this move's completion finishes the close; the object is deactivated and the flag
        // cleared here.
        transform
            .DOMove(_originTransform.position, 0.2f)
            .SetEase(Ease.OutSine)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                _hideInProgress = false;

                GameMessage.SendMsgUp(gameObject, new AchievementInfoClosedMsg());
            });
    }
}
