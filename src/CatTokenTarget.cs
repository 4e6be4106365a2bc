/*
 * A tappable marker placed beside one grid column or row. While active it fades and grows into
 * view and sends CatTokenTargetTappedMsg upward when clicked. While inactive it is transparent,
 * blocks no raycasts and ignores clicks.
 */
using CatGame.Scripts.Logic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

public class CatTokenTarget : MonoBehaviour, IPointerClickHandler
{
    [SerializeField, Required] private CanvasGroup _alphaGroup = null;
    
    private bool _active = false;
    private GameGrid.ColRow _colRow;
    private int _colRowIndex;

    public void Start()
    {
        // Starts hidden at 0.8 scale, which is the same end state SetActive tweens to when
        // deactivating.
        _alphaGroup.alpha = 0f;
        transform.localScale = Vector3.one * 0.8f;
    }

    public void Init(GameGrid.ColRow colRow, int colRowIndex)
    {
        transform.localPosition = CatTokenUI.CalculatePosition(colRow, colRowIndex);
        _colRow = colRow;
        _colRowIndex = colRowIndex;
    }

    public void OnPointerClick(PointerEventData i_eventData)
    {
        if (_active == false)
        {
            return;
        }
        
        // only send messages if the move target is "active"
        GameMessage.SendMsgUp(gameObject, new CatTokenTargetTappedMsg(_colRow, _colRowIndex, gameObject));
    }

    public void SetActive(bool i_active)
    {
        // The GameObject is always enabled here; being inactive means transparent and not blocking
        // raycasts, not disabled.
        gameObject.SetActive(true);
        _active = i_active;
        _alphaGroup.blocksRaycasts = i_active;

        // Killing running tweens first stops an earlier fade or scale from finishing after a quick
        // toggle and overriding this one.
        DOTween.Kill(_alphaGroup);
        DOTween.Kill(transform);

        var endAlpha = i_active ? 1.0f : 0.0f;
        _alphaGroup.DOFade(endAlpha, 0.1f).SetEase(Ease.OutSine);

        var endScale = i_active ? 1f : 0.8f;
        transform.DOScale(endScale, 0.1f).SetEase(Ease.OutSine);
    }
}
