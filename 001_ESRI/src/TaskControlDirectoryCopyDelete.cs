using System;
using System.IO;
using System.Web;
using System.Xml;
using ESRI.ArcGIS.ADF.ApplicationBuilder;

/// <summary>
/// An action of a web application's model: copies a user control task's folder into the application (at a path
/// relative to the application's folder), or deletes such a folder from it, when the application is saved.
/// </summary>
[Serializable]
public class TaskControlDirectoryCopyDelete : ActionBase
{
    private string _sourcePath;
    private string _destinationRelativePath;
    private bool _delete;
    private bool _recursive;

    public override ActionType ActionType
    {
        get { return ActionType.DirectoryCopyDelete; }
    }

    /// <summary>Copies the folder of a task control file (a physical path) to the relative path.</summary>
    public void SetDirectoryCopy(string sourceFilePhysicalPath, string destinationRelativePath)
    {
        _sourcePath = Path.GetDirectoryName(sourceFilePhysicalPath);
        _destinationRelativePath = destinationRelativePath;
        _delete = false;
    }

    /// <summary>Deletes the folder of the task control at the relative path.</summary>
    public void SerDirectoryDelete(string destinationRelativePath, bool recursive)
    {
        _destinationRelativePath = destinationRelativePath;
        _delete = true;
        _recursive = recursive;
    }

    /// <summary>Copies or deletes the folder in the application's folder.</summary>
    public void Execute(string websitePhysicalPath)
    {
        string folder = Path.GetDirectoryName(Path.Combine(websitePhysicalPath, _destinationRelativePath.TrimStart('~', '/').Replace('/', Path.DirectorySeparatorChar)));
        if (_delete)
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, _recursive);
        }
        else
            IOHelper.CopyDirectoryContents(_sourcePath, folder, true);
    }

    public override void ReadXml(XmlReader reader)
    {
        _sourcePath = reader.GetAttribute("Source");
        _destinationRelativePath = reader.GetAttribute("Destination");
        _delete = reader.GetAttribute("Delete") == "true";
        _recursive = reader.GetAttribute("Recursive") == "true";
    }

    public override void WriteXml(XmlWriter writer)
    {
        if (_sourcePath != null)
            writer.WriteAttributeString("Source", _sourcePath);
        writer.WriteAttributeString("Destination", _destinationRelativePath);
        writer.WriteAttributeString("Delete", _delete ? "true" : "false");
        writer.WriteAttributeString("Recursive", _recursive ? "true" : "false");
    }
}
