using System.Collections.Generic;

using ESRI.ArcGIS.Server;

/// <summary>
/// Summary description for IFileExtensionsProvider
/// </summary>
public interface IFileExtensionsProvider
{
    /// <summary>
    /// Returns the file extensions that the given server context can publish.
    /// </summary>
    List<string> GetFileExtensions(IServerContext serverContext);
}
