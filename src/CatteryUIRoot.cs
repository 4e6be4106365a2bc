/*
 * Scene root for the cattery UI; its start-up step does nothing.
 */
using CatGame.Scripts.Logic;
using CatGame.Scripts.UI;
using Sirenix.OdinInspector;
using UnityEngine;
using Zenject;

public class CatteryUIRoot : SceneRoot
{

    protected override void Go()
    {
        
    }
}
