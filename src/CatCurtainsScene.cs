/*
 * Runs the curtain transition for scene changes: two panels, each half the scaled screen high,
 * slide in from above and below to close and back out to open, with a looping cat animation shown
 * over them. The close, loading and open routines each take a CatCurtainsParams value that decides
 * whether the cat shows at that stage. Panels and cat start hidden and are switched together
 * through SetVisible, which also restarts the cat loop.
 */
using System.Collections;
using CatGame.Scripts.Audio;
using DG.Tweening;
using Shared.Scripts.Audio;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

/// <summary>
/// Per-transition switches for showing the cat during close, loading and open; all default to true.
/// </summary>
public class CatCurtainsParams
{
    public bool showCatOnOpen = true;
    public bool showCatOnClose = true;
    public bool showCatOnLoading = true;
}

public class CatCurtainsScene : CurtainsScene<CatCurtainsParams>
{
    [Inject] private CatSFXService _sfx;
    
    [SerializeField, Required]
    private TitleCatAnim _catAnim;

    [SerializeField, Header("Curtains"), Required]
    private RectTransform _curtainsTop;
    [SerializeField, Required]
    private RectTransform _curtainsBottom;

    public static readonly string SceneName = "CatCurtains";

    protected override CatCurtainsParams _defaultParams => new CatCurtainsParams();
    
    public void Awake()
    {
        DoLayout();
        SetVisible(false);
    }

    public override void DoLayout()
    {
        Canvas canvas = GetComponentInChildren<Canvas>();
        var halfScreenHeight = UIUtils.GetScaledScreenHeight(canvas) / 2;
        var screenWidth = UIUtils.GetScaledScreenWidth(canvas);
        _curtainsTop.sizeDelta = new Vector2(screenWidth, halfScreenHeight);	
        _curtainsBottom.sizeDelta = new Vector2(screenWidth, halfScreenHeight);
    }

    private void SetVisible(bool visible)
    {
        _curtainsTop.gameObject.SetActive(visible);
        _curtainsBottom.gameObject.SetActive(visible);
        _catAnim.gameObject.SetActive(visible);
        
        if (visible)
        {
            _catAnim.PlayLoop();
        }
    }

    private IEnumerator SetVisibleAfter(bool visible, float delay)
    {
        yield return new WaitForSeconds(delay);
        SetVisible(visible);
    }

    /// <summary>
    /// While the curtains are closed and the cat is active, applies the cat renderer fixup every
    /// frame.
    /// </summary>
    protected new void Update()
    {
        if (_isClosed && _catAnim.gameObject.activeInHierarchy)
        {
            _catAnim.rendererFixup.Fixup();
        }
    }

    protected override IEnumerator CloseRoutine(CatCurtainsParams curtainParams)
    {
        bool transitionComplete = false;
        
        SetVisible(true);
        if (!curtainParams.showCatOnClose)
        {
            _catAnim.gameObject.SetActive(false);
        }
        
        // Starts both panels off screen: with a half height of 960, the top sits at 1010 and the
        // bottom at -1010; the bottom uses the top's height, which DoLayout makes equal.
        _curtainsTop.anchoredPosition = new Vector2(_curtainsTop.anchoredPosition.x, _curtainsTop.sizeDelta.y + 50);
        _curtainsBottom.anchoredPosition = new Vector2(_curtainsBottom.anchoredPosition.x, -_curtainsTop.sizeDelta.y - 50);
        
        float duration = 1.7f;
        // The first leg covers 80% of the distance linearly in 0.255 s (1010 to 202), then an
        // elastic settle to 0 takes 1.36 s.
        _curtainsTop.DOAnchorPosY(_curtainsTop.anchoredPosition.y - _curtainsTop.anchoredPosition.y * 0.8f, duration * 0.15f).SetEase(Ease.Linear).OnComplete(() => {
            transitionComplete = true;
            _curtainsTop.DOAnchorPosY(0, duration * 0.8f).SetEase(Ease.OutElastic);
        });
        _curtainsBottom.DOAnchorPosY(_curtainsBottom.anchoredPosition.y - _curtainsBottom.anchoredPosition.y * 0.8f, duration * 0.15f).SetEase(Ease.Linear).OnComplete(() => {
            _curtainsBottom.DOAnchorPosY(0, duration * 0.8f).SetEase(Ease.OutElastic);
        });
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.SceneTransition);
            
        // Only the top panel's first leg gates the wait; the routine ends 0.51 s after it, while
        // the elastic settle is still running.
        while (!transitionComplete)
        {
            yield return null;
        }
        yield return new WaitForSeconds(duration * 0.3f);
    }

    protected override IEnumerator OpenRoutine(CatCurtainsParams curtainParams)
    {
        SetVisible(true);

        var duration = 0.5f;
        // When the cat should not stay on open, it shrinks over 0.6 s but only 0.4 s is waited
        // before the curtains move, so the two overlap; the completion stops the animation and
        // restores the scale for reuse.
        if (!curtainParams.showCatOnOpen && _catAnim.gameObject.activeInHierarchy)
        {
            var catHideDuration = 0.6f;
            var origScale = _catAnim.transform.localScale;
            _catAnim.transform.DOScale(0f, catHideDuration).SetEase(Ease.InBack).OnComplete(() => {
                _catAnim.rendererFixup.Disable();
                _catAnim.anim.dbanimation.Stop();
                _catAnim.transform.localScale = origScale;
            });
            yield return new WaitForSeconds(0.4f);
        }
        
        _curtainsTop.DOAnchorPosY(_curtainsTop.sizeDelta.y + 50, duration).SetEase(Ease.InSine);
        _curtainsBottom.DOAnchorPosY(-_curtainsTop.sizeDelta.y - 50, duration).SetEase(Ease.InSine);	
        _sfx.PlayEffect(CatSFXRepo.EventSoundEffect.SceneTransition);

        // The routine returns without waiting; panels and cat are switched off once the 0.5 s
        // slide ends.
        StartCoroutine(SetVisibleAfter(false, duration));
    }
    
    protected override IEnumerator OnStartLoading(CatCurtainsParams curtainParams)
    {
        // Pops the cat in from zero scale when loading wants it but it is hidden, such as after a
        // close with showCatOnClose false.
        if (curtainParams.showCatOnLoading && !_catAnim.gameObject.activeInHierarchy)
        {
            var origScale = _catAnim.transform.localScale;
            _catAnim.transform.localScale = Vector3.zero;
            SetVisible(true);
            _catAnim.transform.DOScale(origScale, 0.6f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.6f);
        }
    }
}
