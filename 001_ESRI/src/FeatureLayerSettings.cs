using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A feature layer of a mobile project, as the mobile services step configures it: whether the mobile
/// application shows, searches and edits it, all its fields (with the indexes of the feature id,
/// geometry and global id columns, -1 when none), the fields viewed and edited, the field aliases and
/// its GPS settings. ServerEditable and AttributeEditable say what the service allows (new features,
/// changes of attributes). In the project file it is the mobile application's element:
/// &lt;FeatureLayer name editable visible queryable&gt; with &lt;EditMode&gt; and &lt;ViewMode&gt;
/// (&lt;Fields&gt;&lt;Field name/&gt;...), &lt;FieldAliases&gt; (&lt;FieldAlias name alias/&gt;, written when the
/// project's own aliases are used) and the GPS settings.
/// </summary>
[Serializable]
public class FeatureLayerSettings
{
    public FeatureLayerSettings(string name, bool serverEditable)
    {
        Name = name;
        ServerEditable = serverEditable;
        FidColumnIndex = GeometryColumnIndex = GlobalIdColumnIndex = -1;
        Viewable = Queryable = true;
        Fields = new List<FieldSettings>();
        ViewFields = new List<FieldSettings>();
        EditFields = new List<FieldSettings>();
        GpsSettings = new GpsSettings();
    }

    public string Name { get; set; }
    public bool ServerEditable { get; set; }
    public bool AttributeEditable { get; set; }
    public bool Viewable { get; set; }
    public bool Queryable { get; set; }
    public bool Editable { get; set; }
    public bool UseClientAliasValues { get; set; }
    public int FidColumnIndex { get; set; }
    public int GeometryColumnIndex { get; set; }
    public int GlobalIdColumnIndex { get; set; }
    public List<FieldSettings> Fields { get; set; }
    public List<FieldSettings> ViewFields { get; set; }
    public List<FieldSettings> EditFields { get; set; }
    public GpsSettings GpsSettings { get; set; }

    public void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement("FeatureLayer");
        writer.WriteAttributeString("name", Name ?? string.Empty);
        writer.WriteAttributeString("editable", Editable.ToString());
        writer.WriteAttributeString("visible", Viewable.ToString());
        writer.WriteAttributeString("queryable", Queryable.ToString());
        WriteFields(writer, "EditMode", EditFields);
        WriteFields(writer, "ViewMode", ViewFields);
        if (UseClientAliasValues)
        {
            writer.WriteStartElement("FieldAliases");
            for (int i = 0; i < Fields.Count; i++)
            {
                FieldSettings field = Fields[i];
                if (field == null || string.IsNullOrEmpty(field.Alias) || i == FidColumnIndex || i == GeometryColumnIndex || i == GlobalIdColumnIndex)
                    continue;
                writer.WriteStartElement("FieldAlias");
                writer.WriteAttributeString("name", field.Name);
                writer.WriteAttributeString("alias", field.Alias);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        if (GpsSettings != null)
            GpsSettings.WriteXml(writer);
        writer.WriteEndElement();
    }

    private static void WriteFields(XmlWriter writer, string mode, List<FieldSettings> fields)
    {
        writer.WriteStartElement(mode);
        writer.WriteStartElement("Fields");
        foreach (FieldSettings field in fields)
        {
            if (field == null)
                continue;
            writer.WriteStartElement("Field");
            writer.WriteAttributeString("name", field.Name);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>Reads a FeatureLayer element and moves the reader past it. The file holds only the viewed and
    /// edited fields and the aliases, so Fields gets the aliased ones.</summary>
    public void ReadXml(XmlReader reader)
    {
        Name = reader.GetAttribute("name");
        Editable = Convert.ToBoolean(reader.GetAttribute("editable"));
        Viewable = Convert.ToBoolean(reader.GetAttribute("visible"));
        Queryable = Convert.ToBoolean(reader.GetAttribute("queryable"));
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.Name == "EditMode" || reader.Name == "ViewMode")
            {
                List<FieldSettings> fields = reader.Name == "EditMode" ? EditFields : ViewFields;
                using (XmlReader mode = reader.ReadSubtree())
                    while (mode.ReadToFollowing("Field"))
                        fields.Add(new FieldSettings(mode.GetAttribute("name")));
                reader.Read();
            }
            else if (reader.Name == "FieldAliases")
            {
                UseClientAliasValues = true;
                using (XmlReader aliases = reader.ReadSubtree())
                    while (aliases.ReadToFollowing("FieldAlias"))
                        Fields.Add(new FieldSettings(aliases.GetAttribute("name")) { Alias = aliases.GetAttribute("alias") });
                reader.Read();
            }
            else if (reader.Name == "GpsAveraging" || reader.Name == "GpsQualityFilter")
                GpsSettings.ReadXml(reader);
            else
                reader.Skip();
        }
        reader.Read();
    }
}
