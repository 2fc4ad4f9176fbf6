/*
 * Holds one help entry, with an id, display text, link and visibility flag, that XML serialization
 * maps so id, url and visible are attributes while DisplayText becomes a child element; Visible
 * stays true unless the XML sets it.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class HelpTopic : IHelpTopic
{
    private string _TopicID;
    private string _DisplayText;
    private string _HelpLinkUrl;
    private bool _Visible = true;

    public HelpTopic()
    {
    }

    [XmlAttribute("id")]
    public string TopicID
    {
        get { return _TopicID; }
        set { _TopicID = value; }
    }

    public string DisplayText
    {
        get { return _DisplayText; }
        set { _DisplayText = value; }
    }

    [XmlAttribute("url")]
    public string HelpLinkUrl
    {
        get { return _HelpLinkUrl; }
        set { _HelpLinkUrl = value; }
    }

    [XmlAttribute("visible")]
    public bool Visible
    {
        get { return _Visible; }
        set { _Visible = value; }
    }
}
