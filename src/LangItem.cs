/*
 * XmlSerializer shapes for localisation text: a LangItemContainer root holding a LangItems element
 * whose Item children each carry id, name and text attributes.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

[XmlRoot("LangItemContainer")]
public class LangItemContainer
{
    [XmlArray("LangItems")]
    [XmlArrayItem("Item")]
    public List<LangItem> m_items = new List<LangItem>();
}

public class LangItem
{
    [XmlAttribute("m_ID")]
    public int m_ID;
    [XmlAttribute("m_name")]
    public string m_name;
    [XmlAttribute("m_text")]
    public string m_text;

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to create items while reading.
    /// </summary>
    public LangItem(){ }

    public LangItem(int id,string name,string text)
    {
        m_ID =id;
        m_name =name;
        m_text =text;
    }
}
