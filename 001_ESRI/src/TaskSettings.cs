using System;
using System.Xml;

/// <summary>
/// A task of a mobile project: its name and description, kept in the project file as a Task element
/// whose type attribute names the mobile application's task class.
/// </summary>
[Serializable]
public abstract class TaskSettings
{
    protected TaskSettings(string name)
    {
        Name = name;
        Description = string.Empty;
    }

    public string Name { get; set; }
    public string Description { get; set; }

    /// <summary>The full name of the mobile application's class for the task.</summary>
    protected abstract string TaskTypeName { get; }

    /// <summary>Reads a Task element and moves the reader past it.</summary>
    public virtual void ReadXml(XmlReader reader)
    {
        bool empty = reader.IsEmptyElement;
        reader.ReadStartElement("Task");
        if (empty)
            return;
        while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
                reader.Read();
            else if (reader.Name == "Name")
                Name = reader.ReadElementContentAsString();
            else if (reader.Name == "Description")
                Description = reader.ReadElementContentAsString();
            else
                reader.Skip();
        }
        reader.ReadEndElement();
    }

    public virtual void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement("Task");
        writer.WriteAttributeString("type", TaskTypeName);
        writer.WriteElementString("Name", Name ?? string.Empty);
        writer.WriteElementString("Description", Description ?? string.Empty);
        writer.WriteEndElement();
    }
}

/// <summary>The task that collects new features.</summary>
[Serializable]
public class CollectTaskSettings : TaskSettings
{
    public CollectTaskSettings(string name) : base(name) { }
    protected override string TaskTypeName { get { return "ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.CollectFeaturesModule"; } }
}

/// <summary>The task that searches features.</summary>
[Serializable]
public class SearchTaskSettings : TaskSettings
{
    public SearchTaskSettings(string name) : base(name) { }
    protected override string TaskTypeName { get { return "ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.SearchFeaturesModule"; } }
}

/// <summary>The task that lists features.</summary>
[Serializable]
public class FeatureListTaskSettings : TaskSettings
{
    public FeatureListTaskSettings(string name) : base(name) { }
    protected override string TaskTypeName { get { return "ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.FeatureListPage"; } }
}

/// <summary>The task that synchronizes with the server.</summary>
[Serializable]
public class SynchronizeTaskSettings : TaskSettings
{
    public SynchronizeTaskSettings(string name) : base(name) { }
    protected override string TaskTypeName { get { return "ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.SynchronizeMenuPage"; } }
}

/// <summary>The task that shows the device's status.</summary>
[Serializable]
public class StatusTaskSettings : TaskSettings
{
    public StatusTaskSettings(string name) : base(name) { }
    protected override string TaskTypeName { get { return "ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.StatusMenuPage"; } }
}

/// <summary>The task that shows the map.</summary>
[Serializable]
public class MapPageTaskSettings : TaskSettings
{
    public MapPageTaskSettings(string name) : base(name) { }
    protected override string TaskTypeName { get { return "ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.MapPage"; } }
}
