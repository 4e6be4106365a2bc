/*
 * Serialized asset holding one language, fonts by key and translated terms; GetTerm returns null
 * for a missing key instead of throwing.
 */
using System.Collections.Generic;
using Sirenix.Serialization;
using Sirenix.OdinInspector;
using TMPro;

public class Locale : SerializedScriptableObject
{
    [ReadOnly]public DalviTec.NMSystemLanguage Language;
    public Dictionary<string, TMP_FontAsset> Fonts = new Dictionary<string, TMP_FontAsset>();
    public Dictionary<string, string> Terms = new Dictionary<string, string>();

    public string GetTerm(string key)
    {
        if (Terms.ContainsKey(key))
        {
            return Terms[key];
        }
        return null;
    }
}
