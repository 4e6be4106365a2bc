/*
 * Tappable item in the earned-achievements list. Init fills in the icon and localised name, then
 * pops the item in after showDelay by scaling from zero and fading in. A click opens
 * AchievementInfoDialog for the stored achievement, growing from this item's position. Init must
 * run before any click, because ShowInfo relies on the dialog and achievement it stores.
 */
using DG.Tweening;
using Shared.Scripts.Achievements;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EarnedAchievementEntry : MonoBehaviour, IPointerClickHandler
{
    [SerializeField, Required] private CanvasGroup _canvasGroup;
    [SerializeField, Required] private Image _achievementImage;
    [SerializeField, Required] private TMPro.TextMeshProUGUI _achievementLabel;

    private AchievementInfoDialog _achievementInfoDialog;
    private Achievement _achievement;

    public void Init(Achievement achievement, float showDelay, AchievementInfoDialog achievementInfoDialog,
        AchievementService achievementService, LocalisationService localisation
    )
    {
        _achievementInfoDialog = achievementInfoDialog;

        _achievement = achievement;
        _achievementImage.sprite = _achievement.Icon;

        _achievementLabel.font = localisation.m_currentLanguage.m_font;
        _achievementLabel.text = achievementService.GetLocalisedName(achievement.achievementID);
        
        _canvasGroup.alpha = 0f;
        transform.localScale = new Vector2(0, 0);

        transform
            .DOScale(1f, 0.4f)
            .SetEase(Ease.OutBack)
            .SetDelay(showDelay);
        // The fade lasts 0.1 s of the 0.4 s scale, so the item is fully opaque early in its pop.
        _canvasGroup.DOFade(1f, 0.1f).SetDelay(showDelay);
    }

    public void ShowInfo()
    {
        _achievementInfoDialog.ShowAchievement(_achievement.achievementID, transform);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        ShowInfo();
    }
}
