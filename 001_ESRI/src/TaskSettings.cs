using System;
using System.Xml;

/// <summary>
/// A task of a mobile project: its name and description. In the project file it is the mobile
/// application's &lt;Task assembly type&gt; element, type naming the application's class for the task,
/// holding that class's own element (named as the class) with the name and description attributes.
/// </summary>
[Serializable]
public abstract class TaskSettings
{
    /// <summary>The mobile application's assembly, which holds the task classes.</summary>
    private const string TaskAssemblyName = "ESRI.ArcGIS.Mobile.ApplicationLibrary";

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
        using (XmlReader task = reader.ReadSubtree())
        {
            task.Read();
            while (task.Read() && task.NodeType != XmlNodeType.Element)
            {
            }
            if (task.NodeType == XmlNodeType.Element)
            {
                Name = task.GetAttribute("name");
                Description = task.GetAttribute("description");
            }
        }
        reader.Read();
    }

    public virtual void WriteXml(XmlWriter writer)
    {
        writer.WriteStartElement("Task");
        writer.WriteAttributeString("assembly", TaskAssemblyName);
        writer.WriteAttributeString("type", TaskTypeName);
        writer.WriteStartElement(TaskTypeName.Substring(TaskTypeName.LastIndexOf('.') + 1));
        writer.WriteAttributeString("name", Name ?? string.Empty);
        writer.WriteAttributeString("description", Description ?? string.Empty);
        writer.WriteEndElement();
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
    protected override string TaskTypeName { get { return "ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.SynchronizePage"; } }
}

/// <summary>The task that shows the device's status.</summary>
[Serializable]
public class StatusTaskSettings : TaskSettings
{
    public StatusTaskSettings(string name) : base(name) { }
    protected override string TaskTypeName { get { return "ESRI.ArcGIS.Mobile.ApplicationLibrary.Status.StatusMenuPage"; } }
}

/// <summary>The task that shows the map.</summary>
[Serializable]
public class MapPageTaskSettings : TaskSettings
{
    public MapPageTaskSettings(string name) : base(name) { }
    protected override string TaskTypeName { get { return "ESRI.ArcGIS.Mobile.ApplicationLibrary.MapPage"; } }
}
