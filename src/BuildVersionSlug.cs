/*
 * On Start, writes a label such as "Dev -- local :: 0.0.1-WindowsEditor" into the object's
 * TMP_Text, or logs an error when none is attached.
 */
using TMPro;
using UnityEngine;

public class BuildVersionSlug : MonoBehaviour
{
    void Start()
    {
        var text = GetComponent<TMP_Text>();
        if (text == null)
        {
            Debug.LogError("This component requires a TMP_Text attached to this game object");
            return;
        }
        text.text = string.Format("{0} -- {1} :: {2}-{3}",
            BuildVersion.GetEnvironment(),
            BuildVersion.Branch,
            BuildVersion.GameVersion,
            BuildVersion.Platform);
    }
}
