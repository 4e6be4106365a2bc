/*
 * Full-panel drag surface: records where a drag starts and reports each drag position as a
 * CatGridDragLine to a subscribed delegate. StartCard is null in these lines, which tells them
 * apart from lines that CatGridCard starts on a card. Each delegate is checked for null before it
 * is called, so a panel with no subscribers ignores drags.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CatGridInputPanel :
        MonoBehaviour,
        IDragHandler,
        IBeginDragHandler,
        IEndDragHandler
{
        public delegate void OnGridLine(CatGridDragLine gridLine);
        public delegate void OnGridLineComplete();
        public OnGridLine onDrawGridLine;
        public OnGridLineComplete onGridLineComplete;

        private Vector2 _startDragPos = Vector2.zero;

        public void OnBeginDrag(PointerEventData eventData)
        {
                Debug.Log("OnBeginDrag");

                Vector3 eventWorldPos = UIUtils.GetWorldPosFromEvent(transform as RectTransform, eventData);
                // Kept for the whole drag, so every line from this gesture has the same start
                // point.
                _startDragPos.Set(eventWorldPos.x, eventWorldPos.y);
        }

        public void OnDrag(PointerEventData eventData)
        {
                if (onDrawGridLine == null)
                {
                        return;
                }

                Vector3 eventWorldPos = UIUtils.GetWorldPosFromEvent(transform as RectTransform, eventData);
                onDrawGridLine(
                        new CatGridDragLine
                        {
                            StartCard = null,
                            StartPoint = _startDragPos,
                            EndPoint = new Vector2(eventWorldPos.x, eventWorldPos.y)
                        });
        }

        public void OnEndDrag(PointerEventData eventData)
        {
                if (onGridLineComplete != null)
                {
                        onGridLineComplete();
                }
        }
}
