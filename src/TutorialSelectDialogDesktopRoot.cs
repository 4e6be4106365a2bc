using Facebook.Unity;
using CatGame.Scripts.Audio;
using CatGame.Scripts.Behaviours;
using CatGame.Scripts.Behaviours.Buttons;
using CatGame.Scripts.Services;
using CatGame.Scripts.UI.Buttons;
using Shared.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Desktop variant with no overrides, kept as its own type for scene loading.
/// </summary>
public class TutorialSelectDialogDesktopRoot : TutorialSelectDialogRoot
{
}
