/*
 * A scene root that adds nothing to SceneRoot.
 */
using CatGame.Scripts.Logic;
using Shared.Scripts.Services.pribevex.Requests;
using Sirenix.OdinInspector;
using UnityEngine;

public class SceneDialogRoot : SceneRoot {
}
