/*
 * A spinning loading indicator; Show and Hide toggle it by activating its game object.
 */
using UnityEngine;

namespace Shared.Scripts.Social.Leaderboards
{
    public class LeaderboardLoader : MonoBehaviour
    {
        [SerializeField] private Transform _loader;
        
        void Update()
        {
            // Turns 100 degrees per second, scaled by frame time so the speed does not depend on
            // frame rate.
            _loader.transform.Rotate(Vector3.back, Time.deltaTime * 100);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }
    }
}
