/*
 * Desktop tutorial select dialog root, with no members of its own.
 */
using Facebook.Unity;
using CatGame.Scripts.Audio;
using Shared.Scripts.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TutorialSelectDialogDesktopRoot : TutorialSelectDialogRoot
{
}
