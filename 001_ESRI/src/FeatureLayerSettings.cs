using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A feature layer of a mobile project: its name, whether it is edited, its fields and which of them
/// hold the feature id, the geometry and the global id (-1 when none). In the project file:
/// &lt;FeatureLayer name editable fidColumnIndex geometryColumnIndex globalIdColumnIndex&gt;
/// &lt;Field name type alias/&gt;...&lt;/FeatureLayer&gt;.
/// </summary>
[Serializable]
public class FeatureLayerSettings
{
    private List<FieldSettings> _fields = new List<FieldSettings>();

    public FeatureLayerSettings(string name, bool editable)
    {
        Name = name;
        Editable = editable;
        FidColumnIndex = GeometryColumnIndex = GlobalIdColumnIndex = -1;
    }

    public string Name { get; set; }
    public bool Editable { get; set; }
    public int FidColumnIndex { get; set; }
    public int GeometryColumnIndex { get; set; }
    public int GlobalIdColumnIndex { get; set; }

    public List<FieldSettings> Fields
    {
        get { return _fields; }
        set { _fields = value ?? new List<FieldSettings>(); }
    }

    /// <summary>Reads a FeatureLayer element and moves the reader past it.</summary>
    public void ReadXml(XmlReader reader)
    {
        Name = reader.GetAttribute("name");
        Editable = reader.GetAttribute("editable") == "true";
        FidColumnIndex = IndexAttribute(reader, "fidColumnIndex");
        GeometryColumnIndex = IndexAttribute(reader, "geometryColumnIndex");
        GlobalIdColumnIndex = IndexAttribute(reader, "globalIdColumnIndex");
        _fields = new List<FieldSettings>();
        bool empty = reader.IsEmptyElement;
        reader.ReadStartElement("FeatureLayer");
        if (empty)
            return;
        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "Field")
            {
                string type = reader.GetAttribute("type");
                _fields.Add(new FieldSettings(reader.GetAttribute("name"), string.IsNullOrEmpty(type) ? null : Type.GetType(type), reader.GetAttribute("alias")));
                reader.Skip();
            }
            else if (reader.NodeType == XmlNodeType.Element)
                reader.Skip();
            else
                reader.Read();
        }
        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement("FeatureLayer");
        writer.WriteAttributeString("name", Name ?? string.Empty);
        writer.WriteAttributeString("editable", Editable ? "true" : "false");
        writer.WriteAttributeString("fidColumnIndex", FidColumnIndex.ToString());
        writer.WriteAttributeString("geometryColumnIndex", GeometryColumnIndex.ToString());
        writer.WriteAttributeString("globalIdColumnIndex", GlobalIdColumnIndex.ToString());
        foreach (FieldSettings field in _fields)
        {
            if (field == null)
                continue;
            writer.WriteStartElement("Field");
            writer.WriteAttributeString("name", field.Name ?? string.Empty);
            writer.WriteAttributeString("type", field.DataType == null ? string.Empty : field.DataType.FullName);
            writer.WriteAttributeString("alias", field.Alias ?? string.Empty);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private static int IndexAttribute(XmlReader reader, string name)
    {
        int value;
        return int.TryParse(reader.GetAttribute(name), out value) ? value : -1;
    }
}
