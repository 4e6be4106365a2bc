/*
 * While enabled, makes the end-game button pulse in scale and loops its highlight fading in and
 * out. Disabling stops both tweens and resets the scale and alpha.
 */
using DG.Tweening;
using UnityEngine;

public class EndGameButton : MonoBehaviour
{
    [SerializeField] private RectTransform _button = null;
    [SerializeField] private CanvasGroup _buttonHighlight = null;
    
    private void OnEnable()
    {
        // make flashy button pulse on end of game
        _buttonHighlight.DOKill();
        _buttonHighlight.alpha = 0f;
        // A loop count of -1 with Yoyo repeats the fade from 0 to 1 and back without end.
        _buttonHighlight.DOFade(1f, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);

        _button.DOKill();
        _button.localScale = Vector3.one;
        UIUtils.TweenPulse(_button, 1.1f);
    }

    private void OnDisable()
    {
        _button.DOKill();
        _buttonHighlight.DOKill();
        _button.localScale = Vector3.one;
        _buttonHighlight.alpha = 0f;
    }
}
