using System.Collections.Specialized;

/// <summary>
/// Summary description for IFolderInfo
/// </summary>
public interface IFolderInfo 
{
    /// <summary>
    /// Settings of one server folder, including how it is reached over the web.
    /// </summary>
    string FolderName { get; set; }
    NameValueCollection Properties { get; }
    ServiceCatalogMessageFormatEnum WebProtocol { get; }
    bool WebEncrypted { get; }
    /// <summary>
    /// Resets the folder to its default settings.
    /// </summary>
    void SetDefault();
}
