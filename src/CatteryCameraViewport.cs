/*
 * A component whose per-frame Update has an empty body.
 */
using UnityEngine;

public class CatteryCameraViewport : MonoBehaviour
{
    private void Update()
    {
    }
}
