/*
 * Describes a server object type: its CLSID, names, isolation level, enabled extensions and file
 * extensions, plus FileExtensionProvider, which is held as a string rather than an object.
 */
using System.Collections.Generic;
using System.Data;


/// <summary>
/// Summary description for IServerObjectType
/// </summary>
public interface IServerObjectType
{
    string CLSID { get; }
    string Description { get; }
    string Name { get; }
    string DisplayName { get; }
    ServerIsolationLevelEnum IsolationLevel { get; }
    List<IExtensionInfo> EnabledExtensions { get;}
    List<string> FileExtensions { get;}
    string FileExtensionProvider { get; }
}
