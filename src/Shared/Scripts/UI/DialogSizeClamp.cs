/*
 * Keeps a dialog's rect at least a set distance inside its anchor edges. RectOffset reads a
 * RectTransform's inset from offsetMin and from the negated offsetMax, so a positive value on each
 * side means inside the anchors. ClampSize places the target at the requested position, enables
 * the size-controlling components, rebuilds the layout and measures. If any side falls short of
 * the minimum, it disables those components, pushes the offsets out to the minimum, rebuilds again
 * and takes the resulting position. Finally it restores the original position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Shared.Scripts.UI {
    [Serializable]
    public struct RectOffset {
        public RectOffset(RectTransform transform) {
            var min = transform.offsetMin;
            // Negated so that, as with offsetMin, a positive value means the edge lies inside its
            // anchor.
            var max = -transform.offsetMax;
            
            Top = max.y;
            Bottom = min.y;
            Left = min.x;
            Right = max.x;
        }
        
        public float Top;
        public float Bottom;
        public float Left;
        public float Right;

        public override string ToString() {
            return $"Top: {Top}, Bottom: {Bottom}, Left: {Left}, Right: {Right}";
        }
    }
    
    public class DialogSizeClamp : MonoBehaviour
    {
        [SerializeField] private RectTransform _targetTransform;
        [SerializeField] private RectOffset _minOffset;
        [SerializeField] private MonoBehaviour[] _sizeControllingComponents;

        public Vector2 ClampSize(Vector2 targetPos) {
            var originalPos = _targetTransform.localPosition;
            var clampedPos = (Vector3)targetPos;
            
            _targetTransform.localPosition = targetPos;
            foreach(var component in _sizeControllingComponents) {
                component.enabled = true;
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(_targetTransform);
            var offset = new RectOffset(_targetTransform);
            // Example: a measured Top of 10 with a minimum Top of 40 triggers the correction, and
            // offsetMax.y becomes -40.
            if(offset.Top < _minOffset.Top || offset.Bottom < _minOffset.Bottom || offset.Left < _minOffset.Left || offset.Right < _minOffset.Right) {
                //UI is too small, locking scale with components and correcting transform offsets
                foreach(var component in _sizeControllingComponents) {
                    // Disabled so they cannot resize the rect back over the corrected offsets;
                    // they stay disabled after the method returns.
                    component.enabled = false;
                }
                _targetTransform.offsetMin = new Vector2(Mathf.Max(offset.Left, _minOffset.Left), Mathf.Max(offset.Bottom, _minOffset.Bottom));
                _targetTransform.offsetMax = new Vector2(-Mathf.Max(offset.Right, _minOffset.Right), -Mathf.Max(offset.Top, _minOffset.Top));
                
                LayoutRebuilder.ForceRebuildLayoutImmediate(_targetTransform);
                // Takes the position after the correction; if no side fell short, the requested
                // position comes back unchanged.
                clampedPos = _targetTransform.localPosition;
            }
            
            // The move was only for measuring, so the target goes back to where the caller had it.
            _targetTransform.localPosition = originalPos;

            return clampedPos;
        }
    }
}
