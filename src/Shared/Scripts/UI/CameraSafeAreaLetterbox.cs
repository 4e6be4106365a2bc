using UnityEngine;

namespace Shared.Scripts.UI
{
    public class CameraSafeAreaLetterbox : MonoBehaviour
    {
        /// <summary>
        /// Shrinks the camera viewport by the fraction of the screen height that falls outside the
        /// safe area.
        /// </summary>
        public void Awake()
        {
            //find height difference between screen height and safe area height
            var subtractHeight = (1f - Screen.safeArea.height / Screen.height);
            // A value of 0 or less means the safe area covers the full height, so the viewport is
            // left as it is.
            if(subtractHeight <= 0) {
                return;
            }

            //grab camera and make it shorter and recenter camera
            var camera = GetComponent<Camera>();
            // Half of the cut is taken off the bottom. For example, with 0.1 cut the viewport gets
            // y + 0.05 and height - 0.1.
            camera.rect = new Rect(camera.rect.x, camera.rect.y + subtractHeight / 2f, camera.rect.width, camera.rect.height - subtractHeight);
        }
    }
}
