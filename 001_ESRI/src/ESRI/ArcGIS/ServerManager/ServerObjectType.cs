/*
 * Holds the descriptive settings of one server object type as plain settable properties, and
 * orders instances by display name so that collections of types can be sorted for display.
 */
using System;
using System.Collections.Generic;

using System.Runtime.CompilerServices;


namespace ESRI.ArcGIS.ServerManager
{
  /// <summary>
  /// Being serializable, all the fields below form part of an instance's serialized state.
  /// </summary>
  [System.Serializable]
  public class ServerObjectType : IComparable, IServerObjectType
  {
    private string _clsid;
    private string _description;
    private string _name;
    private string _displayName;
    private ServerIsolationLevelEnum _isolationLevel;
    private List<string> _fileExtensions;
    private string _fileExtensionProvider;

    #region IServerObjectType Members

    public string CLSID
    {
      get { return _clsid; }
      set { _clsid = value; }
    }
    public string Description
    {
      get { return _description; }
      set { _description = value; }
    }
    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }
    public string DisplayName
    {
      get { return _displayName; }
      set { _displayName = value; }
    }
    public ServerIsolationLevelEnum IsolationLevel
    {
      get { return _isolationLevel; }
      set { _isolationLevel = value; }
    }
    /// <summary>
    /// Starts as an empty list, while FileExtensions stays null until assigned; either setter can
    /// replace its list outright.
    /// </summary>
    private List<IExtensionInfo> _EnabledExtensions = new List<IExtensionInfo>();
    public List<IExtensionInfo> EnabledExtensions
    {
        get { return _EnabledExtensions; }
        set { _EnabledExtensions = value; }
    }
    public List<string> FileExtensions
    {
        get { return _fileExtensions; }
        set { _fileExtensions = value; }
    }
    public string FileExtensionProvider
    {
        get { return _fileExtensionProvider; }
        set { _fileExtensionProvider = value; }
    }

    #endregion

    #region IComparable Members

    /// <summary>
    /// Order comes only from the culture-sensitive string CompareTo on both display names, so
    /// "Geocode" sorts before "Map".
    /// </summary>
    public int CompareTo(object obj)
    {
      IServerObjectType sot = obj as IServerObjectType;
      return DisplayName.CompareTo(sot.DisplayName);
    }

    #endregion
  }
}
