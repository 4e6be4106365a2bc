using UnityEngine;

/// <summary>
/// Desktop variant with no overrides, kept as its own type for scene loading.
/// </summary>
public class TutorialSelectDialogDesktopRoot : TutorialSelectDialogRoot
{
}
