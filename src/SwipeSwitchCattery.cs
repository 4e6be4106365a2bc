using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// component must be attached to the object to allow the user to swipe for cattery switching
/// </summary>
[RequireComponent(typeof(RectTransform))]
class SwipeSwitchCattery : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    // distance the drag must travel to count as the flick threshold
    public float flickThresholdDistance = 0.3f;
    public float flickThresholdDuration = 0.4f;

    private RectTransform _rectTransform = null;
    private CatteryUI _cattery = null;

    private Vector2 _startDragPos;
    private float _swipeDuration;
    private bool _dragging;

    public void Awake()
    {
        _rectTransform = transform as RectTransform;
        _cattery = GetComponentInParent<CatteryUI>();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragging = true;
        _startDragPos = UIUtils.GetWorldPosFromEvent(_rectTransform, eventData);
        _swipeDuration = 0f;

        StartCoroutine(StartDragTimer());
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _dragging = false;
        // Drags slower than the duration threshold are ignored altogether, both vertical and
        // horizontal.
        if (_swipeDuration > flickThresholdDuration)
        {
            return;
        }

        // diff is start minus end, so a downward swipe gives a positive y and a rightward swipe
        // gives a negative x.
        var diff = _startDragPos - (Vector2)UIUtils.GetWorldPosFromEvent(_rectTransform, eventData);
        var diffX = Mathf.Abs(diff.x);
        var diffY = Mathf.Abs(diff.y);
        // When |y| equals |x| the swipe counts as horizontal.
        var didMoveVertically = diffY > diffX;

        // a vertical swipe toggles the cattery
        if (didMoveVertically)
        {
            // if the cattery is hidden and we swipe down nothing happens, opposite for when it's visible
            var dragInRightDirection = _cattery.CatteryVisible ? diff.y > 0f : diff.y < 0f;
            if (!dragInRightDirection)
                return;
            
            GameMessage.SendMsgUp(gameObject, new ToggleCattery());
            return;
        }
        
        // didn't meet the threshold to count
        if (diffX < flickThresholdDistance)
        {
            return;
        }

        // flick is to the right, so we move to the player to the left of us
        if (diff.x < 0)
        {
            // The index is sent without a bounds check, so at index 0 this sends -1.
            var leftPlayerIndex = _cattery.PlayerIndex - 1;
            GameMessage.SendMsgUp(gameObject, new SelectPlayer(leftPlayerIndex));
        }
        // move to the player to the right of us
        else
        {
            var rightPlayerIndex = _cattery.PlayerIndex + 1;
            GameMessage.SendMsgUp(gameObject, new SelectPlayer(rightPlayerIndex));
        }
    }

    /// <summary>
    /// Unity won't deliver the begin and end drag events unless IDragHandler is implemented.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        // required for movement to be detected
    }
    
    private System.Collections.IEnumerator StartDragTimer()
    {
        // The timer runs until OnEndDrag clears _dragging, and it counts scaled frame time.
        while (_dragging)
        {
            _swipeDuration += Time.deltaTime;
            yield return null;
        }
    }
}
