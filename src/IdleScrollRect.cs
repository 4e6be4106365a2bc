/*
 * Adds idle auto-scrolling to ScrollRect: after delay seconds without input, it tweens the
 * normalized position back and forth between 0 and 1 on each enabled axis. Start, drag end and
 * wheel scroll call StartScroll, which restarts a coroutine that waits out the delay and then
 * builds a tween. Each finished tween chains the next one toward a fresh target from GetTargetPos.
 * Dragging pauses the tween, and idleScrollEnabled switches the whole behaviour on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;

public class IdleScrollRect : ScrollRect
{
    [Header("Auto Scroll")]
    public bool scrollVertical = false;
    public bool scrollHorizontal = false;
    /// <summary>
    /// The tween is speed based, so this is a speed, not a duration: 0.05 normalized units per
    /// second takes 20 seconds to cross the full range.
    /// </summary>
    public float scrollSpeed = 0.05f;
    public float delay = 1.5f;

    bool _doScroll;
    Tweener _scrollTween;
    Coroutine _scrollRoutine;
    bool _scrollEnabled = true;
    /// <summary>
    /// Starts at (1,1), so the first pass heads for the top and right ends.
    /// </summary>
    Vector2 currentTarget = Vector2.one;

    public bool idleScrollEnabled
    {
        get => _scrollEnabled;
        set
        {
            _scrollEnabled = value;

            if ( _scrollEnabled )
                StartScroll();
            else
                StopScroll();
        }
    }

    protected override void Start()
    {
        base.Start();

        StartScroll();
    }

    public void StopScroll()
    {
        _doScroll = false;
        _scrollTween.Pause();
    }

    public void StartScroll()
    {
        _doScroll = true;

        // No scrolling - don't progress
        if ( !_scrollEnabled )
            return;

        // Remove old scroll coroutine if it exists so a new one can start clean
        if ( _scrollRoutine != null )
            StopCoroutine( _scrollRoutine );

        _scrollRoutine = StartCoroutine( DoScroll() );
    }

    IEnumerator DoScroll()
    {
        yield return new WaitForSeconds( delay );

        // Don't start scrolling when user started
        if ( !_doScroll || !_scrollEnabled )
            yield break;

        UpdateScrollTween();
    }

    private void UpdateScrollTween()
    {
        // Remove old tween
        if ( _scrollTween != null )
            _scrollTween.Kill( false );

        // Do new tween
        _scrollTween = this.DONormalizedPos( GetTargetPos(), scrollSpeed ).SetSpeedBased( true ).SetEase( Ease.InOutSine )
            .OnComplete( () =>
            {
                // Restart tween once complete
                UpdateScrollTween();
            } );
    }

    Vector2 GetTargetPos()
    {
        // If we've reached our destination, set the next one
        if ( scrollHorizontal && Mathf.Abs( currentTarget.x - horizontalNormalizedPosition ) <= 0.05f )
            currentTarget.x = currentTarget.x == 1f ? 0 : 1;

        if ( scrollVertical && Mathf.Abs( currentTarget.y - verticalNormalizedPosition ) <= 0.05f )
            currentTarget.y = currentTarget.y == 1f ? 0 : 1;

        // Axes that are not auto-scrolled keep their current position.
        return new Vector2( scrollHorizontal ? currentTarget.x : normalizedPosition.x, scrollVertical ? currentTarget.y : normalizedPosition.y );
    }

    public override void OnBeginDrag( PointerEventData eventData )
    {
        // Stop effect while user dragging
        StopScroll();

        base.OnBeginDrag( eventData );
    }

    public override void OnEndDrag( PointerEventData eventData )
    {
        StartScroll();

        base.OnEndDrag( eventData );
    }

    public override void OnScroll( PointerEventData data )
    {
        // Stopping and then starting resets the idle delay on every wheel scroll.
        StopScroll();
        StartScroll();

        base.OnScroll( data );
    }
}
