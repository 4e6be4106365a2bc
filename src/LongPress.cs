/*
 * Fires OnLongPress when a pointer stays down on this object for holdDelay seconds. Lifting,
 * leaving or dragging before then stops the timer coroutine. hasTriggered is cleared on each press
 * and set after the event fires, so other handlers can tell a long press from a plain release.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class LongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IDragHandler
{
    public bool hasTriggered
    {
        get;
        private set;
    }
    
    public float holdDelay = 0.5f;
    public UnityEvent OnLongPress = new UnityEvent();

    Coroutine _timerRoutine;

    public void OnPointerDown( PointerEventData eventData )
    {
        _timerRoutine = StartCoroutine( StartHold() );
        hasTriggered = false;
    }

    public void OnPointerUp( PointerEventData eventData )
    {
        if ( _timerRoutine != null )
            StopCoroutine( _timerRoutine );
    }

    public void OnPointerExit( PointerEventData eventData )
    {
        if ( _timerRoutine != null )
            StopCoroutine( _timerRoutine );
    }

    public void OnDrag( PointerEventData eventData )
    {
        if ( _timerRoutine != null )
            StopCoroutine( _timerRoutine );
    }

    private IEnumerator StartHold()
    {
        yield return new WaitForSeconds( holdDelay );

        OnLongPress.Invoke();

        // Set after Invoke, so listeners running inside OnLongPress still read false.
        hasTriggered = true;
    }
}
