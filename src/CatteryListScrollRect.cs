/*
 * A horizontally paged scroll view that shows one cattery list per player and lets the user drag
 * or flick sideways between them, or scroll vertically within the current one. Each drag locks to
 * one axis on its first move, and a horizontal drag or flick raises a SelectPlayer message rather
 * than changing the page itself. SwitchCattery tweens the view to a page, showing the lists
 * crossed on the way and then only the current one. Mount must run before the other methods, since
 * they all index the lists it gathers. Update clips every child cat to the viewport mask each
 * frame.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CatteryListScrollRect : ScrollRect, IPointerUpHandler, IPointerDownHandler
{
    public float dragThreshold = 3;
    public float flickThresholdDistance = 0.5f;
    public float flickThresholdMagnitude = 230f;

    public bool shouldAnimate = false;
    public bool canSwitchTabs = true;

    /// <summary>
    /// The lists' first children are active only while this is true, whatever ActivateLists is
    /// asked to show.
    /// </summary>
    bool _isShown = false;
    bool _canDrag = true;
    bool _canScrollVertical = true;
    bool _startedDragging;
    Vector3 _startDragPos;
    int _currentPlayerIndex;
    bool _dragging;
    PointerEventData _lastEventData;

    CatteryScrollList[] _scrollLists;

    Mask m_ViewportMask;

    protected override void Awake()
    {
        base.Awake();

        m_ViewportMask = viewport.GetComponent<Mask>();
    }

    public void SetShown(bool isShown)
    {
        _isShown = isShown;
        shouldAnimate = isShown;
        // Passing -1 when hidden matches no index, so every list is turned off.
        ActivateLists(true, isShown ? _currentPlayerIndex : -1);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_dragging)
            return;

        // A release with no drag in progress turns off reorder mode in the current list.
        _scrollLists[_currentPlayerIndex].SetAllReorderModeEnabled(false);
    }

    public void ScrollTo(float normalisedPos)
    {
        this.DOVerticalNormalizedPos(normalisedPos, 1);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (!_canDrag)
            return;

        _dragging = true;
        _startedDragging = true;
        _startDragPos = UIUtils.GetWorldPosFromEvent(transform as RectTransform, eventData);

        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        _lastEventData = eventData;
        _dragging = false;
        base.OnEndDrag(eventData);
        if (!_canDrag)
            return;

        // Only a drag that OnDrag locked to the horizontal axis can flick.
        if (!horizontal) return;

        Vector3 endPos = UIUtils.GetWorldPosFromEvent(transform as RectTransform, eventData);
        // Positive when the pointer moved left, which selects the next index; negative selects the
        // previous one.
        float dragAmount = _startDragPos.x - endPos.x;

        if (Mathf.Abs(dragAmount) >= flickThresholdDistance)
        {
            if (velocity.magnitude > flickThresholdMagnitude)
            {
                StopMovement();
                GameMessage.SendMsgUp(gameObject, new SelectPlayer(dragAmount < 0 ? _currentPlayerIndex - 1 : _currentPlayerIndex + 1));
                return;
            }
        }

        // Without a flick, the view snaps back to the current page and afterwards shows only that
        // list.
        TweenHorizontalPos(GetCatteryXPos(_currentPlayerIndex), completeCallback: () =>
        {
            ActivateLists(false, _currentPlayerIndex, _currentPlayerIndex);
        });
    }

    public override void OnDrag(PointerEventData eventData)
    {
        _lastEventData = eventData;
        if (!_canDrag)
            return;

        // The axis is chosen once per drag, on its first move: sideways wins if tabs may switch
        // and the move is more horizontal than vertical, and vertical scrolling is lost while a
        // tween has turned it off.
        if (_startedDragging)
        {
            bool dragHorizontal = canSwitchTabs && Mathf.Abs(eventData.delta.x) > Mathf.Abs(eventData.delta.y);
            horizontal = dragHorizontal || !_canScrollVertical;
            vertical = !dragHorizontal && _canScrollVertical;

            if (horizontal)
                this.DOKill();

            _startedDragging = false;
        }

        base.OnDrag(eventData);

        if (!horizontal) return;

        Vector3 endPos = UIUtils.GetWorldPosFromEvent(transform as RectTransform, eventData);
        float dragAmount = _startDragPos.x - endPos.x;

        if (Mathf.Abs(dragAmount) >= dragThreshold)
        {
            StopMovement();
            GameMessage.SendMsgUp(gameObject, new SelectPlayer(dragAmount < 0 ? _currentPlayerIndex - 1 : _currentPlayerIndex + 1));
            // Resetting the start means each further dragThreshold of travel selects one more
            // index.
            _startDragPos = endPos;
        }

        // The neighbour in the drag direction is made visible as well, unless the current page is
        // at that end.
        if (dragAmount < 0 && _currentPlayerIndex != 0)
            ActivateLists(false, _currentPlayerIndex, _currentPlayerIndex - 1);
        else if (dragAmount > 0 && _currentPlayerIndex != _scrollLists.Length - 1)
            ActivateLists(false, _currentPlayerIndex, _currentPlayerIndex + 1);
    }

    public void SwitchCattery(int playerIndex)
    {
        _scrollLists[_currentPlayerIndex].SetAllReorderModeEnabled(false);

        if (shouldAnimate)
        {
            // For example, moving from 1 to 4 gives 3, so lists 1, 2, 3 and 4 are shown for the
            // tween.
            int amountToShow = Mathf.Abs(playerIndex - _currentPlayerIndex);

            int[] newShownIndexes = new int[amountToShow + 1];
            newShownIndexes[0] = _currentPlayerIndex;

            for (int i = 1; i <= amountToShow; i++)
                newShownIndexes[i] = playerIndex < _currentPlayerIndex ? _currentPlayerIndex - i : _currentPlayerIndex + i;

            ActivateLists(false, newShownIndexes);

            _scrollLists[playerIndex].SetShown(true);
        }

        // Must be set before GetCatteryXPos, which reads this field rather than its argument.
        _currentPlayerIndex = playerIndex;
        TweenHorizontalPos(GetCatteryXPos(playerIndex), completeCallback: () =>
        {
            ActivateLists(true, _currentPlayerIndex);
        });
    }

    void ActivateLists(bool triggerShownEvent, params int[] shownIndexes)
    {
        for (int i = 0; i < _scrollLists.Length; i++)
        {
            CatteryScrollList scrollList = _scrollLists[i];
            bool shouldShow = shownIndexes.Contains(i);
            // Only the first child is toggled; the list object itself stays active.
            scrollList.transform.GetChild(0).gameObject.SetActive(shouldShow && _isShown);

            if (triggerShownEvent && shouldAnimate)
                scrollList.SetShown(shouldShow);
        }
    }

    void Update()
    {
        var cats = GetComponentsInChildren<CatAnimController>();
        var rect = m_ViewportMask.rectTransform.rect;
        // The rect is placed in the grandparent's space with its centre at the mask's position.
        rect.y = transform.parent.parent.InverseTransformPoint(m_ViewportMask.transform.position).y;
        rect.y -= rect.height / 2;
        rect.x = transform.parent.parent.InverseTransformPoint(m_ViewportMask.transform.position).x;
        rect.x -= rect.width / 2;
        foreach (var cat in cats)
        {
            cat.SetClipRect(rect);
        }
    }

    void TweenHorizontalPos(float target, float duration = 0.6f, System.Action completeCallback = null)
    {
        this.DOKill();

        if (shouldAnimate)
        {
            // Vertical scrolling is blocked during the tween and comes back halfway through
            // through Invoke, or at the latest on completion.
            _canScrollVertical = false;
            this.DOHorizontalNormalizedPos(target, duration)
            .SetEase(Ease.OutCubic)
            .OnComplete(() =>
            {
                _canDrag = true;
                _canScrollVertical = true;

                // A drag still held after the tween starts over, so its start position is taken
                // afresh.
                if (_dragging)
                {
                    if (horizontal)
                        OnBeginDrag(_lastEventData);
                }

                completeCallback?.Invoke();
            });

            Invoke(nameof(EnableVerticalScrolling), duration * 0.5f);
        }
        else
        {
            // Without animation the view jumps and the callback runs at once.
            normalizedPosition = new Vector2(target, normalizedPosition.y);
            completeCallback?.Invoke();
        }
    }

    void EnableVerticalScrolling()
    {
        _canScrollVertical = true;
    }

    float GetCatteryXPos(int playerIndex)
    {
        // Pages are spaced evenly across 0 to 1; for 4 children and index 2 this gives 2/3.
        return (1 / (content.childCount - 1f)) * _currentPlayerIndex;
    }


    public void Mount()
    {
        _scrollLists = new CatteryScrollList[content.childCount];
        for (int i = 0; i < content.childCount; i++)
            _scrollLists[i] = content.GetChild(i).GetComponent<CatteryScrollList>();
    }
}

/// <summary>
/// Message payloads pairing a CatteryCat with the pointer event of its drag begin, end or move.
/// </summary>
public class CatteryCatBeginDragMsg : IGameMessage
{
    public CatteryCat card;
    public PointerEventData eventData;
}
public class CatteryCatEndDragMsg : IGameMessage
{
    public CatteryCat card;
    public PointerEventData eventData;
}
public class CatteryCatOnDragMsg : IGameMessage
{
    public CatteryCat card;
    public PointerEventData eventData;
}
