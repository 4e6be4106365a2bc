/*
 * Loads the current language's LanguageData from the "locale" asset bundle and serves localized
 * strings from it. LoadRoutine restores the language saved in PlayerPrefs, falling back to
 * English, and SetLanguage switches the language, saves the choice and refreshes every
 * TextLocalizer. All text lookups read m_currentLanguage, so LoadRoutine or SetLanguage must have
 * run before any of them is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DalviTec;
using UnityEngine;
using System.Text;
using Zenject;

public class LocalisationService : AsyncService
{
    [Inject] private AssetBundleService _assetBundles;

    private static readonly string current_language_key = "current_language";
    private static readonly List<NMSystemLanguage> _supportedLanguages = new List<NMSystemLanguage>
    {
        NMSystemLanguage.English,
        NMSystemLanguage.Japanese,
        NMSystemLanguage.SimplifiedChinese,
        NMSystemLanguage.French,
        NMSystemLanguage.German,
        NMSystemLanguage.Italian,
        NMSystemLanguage.Spanish,
        NMSystemLanguage.Portuguese
    };

    public LanguageData m_currentLanguage { get; private set; }

    protected override IEnumerator LoadRoutine()
	{
	    // The language is stored as the enum's int value; the default argument is used only when
	    // no language has been saved yet.
	    int lang = PlayerPrefs.GetInt(current_language_key, (int)GetDefaultLanguage());
        // No broadcast here, so existing TextLocalizers are not refreshed during load.
        SetLanguageInternal((NMSystemLanguage)lang, false);

	    yield return null;
	}

    private NMSystemLanguage GetDefaultLanguage()
    {
        return NMSystemLanguage.English;
    }

    public bool TermExists(string key)
    {
        return m_currentLanguage.m_dictionary.ContainsKey(key);
    }

    /// <summary>
    /// Returns the text of the item at idx in the language's item list, or null when idx is at or
    /// past the end of that list.
    /// </summary>
    public string GetKey(int idx)
    {
        if (idx < m_currentLanguage.m_langItems.m_items.Count)
        {
            return m_currentLanguage.m_langItems.m_items[idx].m_text;
        }
        return null;
    }

    public string GetText(string key)
    {
        string value = m_currentLanguage.GetTerm(key);
        // Turns literal backslash-n sequences into real newlines; a missing term comes back
        // wrapped in asterisks, e.g. key "title" gives "*title*".
        return (value != null) ? value.Replace("\\n", "\n") : "*" + key + "*";
    }

    public string GetText(string key, params LocaleParam[] values)
    {
        string baseString = GetText(key);
        string valueString = baseString;
        if (values != null)
        {
            // Each LocaleParam replaces every occurrence of its ParamToken with its value's
            // ToString(); with a null values array the plain text is returned.
            StringBuilder builder = new StringBuilder(baseString);
            for(int i =0; i<values.Length; i++)
            {
                var value = values[i];
                builder.Replace(value.ParamToken, value.Value.ToString());
            }
            valueString = builder.ToString();
        }
        return valueString;
    }

    private void SetLanguageInternal(NMSystemLanguage language, bool broadcast)
    {
        if (CatGameGlobalSettings.LocalisationLogs)
        {
            Debug.Log("Setting language: " + language);
        }

        PlayerPrefs.SetInt(current_language_key, (int)language);
        PlayerPrefs.Save();

        // The prefab name is the language's IsoCode plus "LangPrefab"; LanguageData.Init runs
        // before the new instance is used for lookups.
        GameObject langObject = _assetBundles.LoadAsset<GameObject>("locale", language.IsoCode() + "LangPrefab");
        m_currentLanguage = langObject.GetComponent<LanguageData>();
        m_currentLanguage.Init();

        if (broadcast)
        {
            // FindObjectsOfTypeAll also finds inactive localizers; setting each one's own key
            // again makes it fetch its text from the new language.
            TextLocalizer[] localizers = Resources.FindObjectsOfTypeAll<TextLocalizer>();
            for (int i = 0; i < localizers.Length; ++i)
            {
                localizers[i].SetKey(localizers[i].GetKey());
            }
        }
    }

    public void SetLanguage(NMSystemLanguage language)
    {
        SetLanguageInternal(language, true);
    }

    /// <summary>
    /// Returns the shared static list itself, not a copy.
    /// </summary>
    public static List<NMSystemLanguage> GetSupportedLanguages()
    {
        return _supportedLanguages;
    }

    public NMSystemLanguage CurrentLanguage
    {
        get { return m_currentLanguage.m_language;  }
    }
}
