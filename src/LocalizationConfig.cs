/*
 * Serialized asset listing the languages the game supports.
 */
using System.Collections.Generic;
using DalviTec;
using Sirenix.OdinInspector;

public class LocalizationConfig : SerializedScriptableObject
{
    public List<NMSystemLanguage> SupportedLanguages = new List<NMSystemLanguage>();
}
