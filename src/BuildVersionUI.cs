/*
 * Component whose Start and Update are empty, so it does nothing.
 */
using UnityEngine;

public class BuildVersionUI : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
