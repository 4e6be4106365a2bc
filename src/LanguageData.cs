/*
 * Loads one language's terms from an XML text asset into a name-to-text dictionary, and GetTerm
 * reads that dictionary. Init parses only while the dictionary is empty, so later calls do nothing
 * except optionally log.
 */
using DalviTec;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class LanguageData : MonoBehaviour {
    public NMSystemLanguage m_language;
    public TMPro.TMP_FontAsset m_font;

    public TextAsset m_textAsset;

    public LangItemContainer m_langItems = new LangItemContainer();
    public Dictionary<string, string> m_dictionary = new Dictionary<string, string>();

    public void Init() {
        // An asset with no items leaves the dictionary empty, so a later Init call parses the
        // asset again.
        if (m_dictionary.Count == 0) {
            var serializer = new XmlSerializer(typeof(LangItemContainer));

            var reader = new StringReader(m_textAsset.text);
            m_langItems = serializer.Deserialize(reader) as LangItemContainer;
            reader.Close();

            foreach (var item in m_langItems.m_items) {
                // Dictionary.Add throws if two items share the same m_name.
                m_dictionary.Add(item.m_name, item.m_text);
            }

            if (CatGameGlobalSettings.LocalisationLogs) {
                Debug.Log("New Language Loaded");
            }
        }
        else {
            if (CatGameGlobalSettings.LocalisationLogs) {
                Debug.Log("Attempted to overwrite Dictionary");
            }
        }
    }

    // Getter for a value using its key
    public string GetTerm(string key) {

        // A key that is missing returns null rather than throwing.
        if (m_dictionary.ContainsKey(key)) {
            return m_dictionary[key];
        }

        return null;

    }
}
