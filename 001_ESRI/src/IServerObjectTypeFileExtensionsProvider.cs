/*
 * Maps between server object types and file extensions in both directions, lists the extensions
 * that can be published, and returns the whole mapping as a dictionary from string keys to
 * extension lists.
 */
using System.Collections.Generic;

/// <summary>
/// Summary description for IServerObjectTypeFileExtensionsProvider
/// </summary>
public interface IServerObjectTypeFileExtensionsProvider
{
    List<string> GetFileExtensionsForServerObjectType(string typeName);
    string GetServerObjectTypeForFileExtension(string fileExtension);
    List<string> GetPublishableFileExtensions();
    Dictionary<string, List<string>> GetServerObjectTypeFileExtensionMapping();
}
