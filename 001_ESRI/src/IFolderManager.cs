/// <summary>
/// Summary description for IFolderManager
/// </summary>
public interface IFolderManager
{
    string[] GetFolders();
    void CreateFolder(string folderName);
    void DeleteFolder(string folderName);
    void RenameFolder (string oldName, string newName);
    IFolderInfo GetFolderInfo(string folderName);
    /// <summary>
    /// IFolderInfo exposes WebProtocol and WebEncrypted with getters only; this call takes new
    /// values for both by folder name.
    /// </summary>
    void UpdateFolderInfo(string name, ServiceCatalogMessageFormatEnum protocol, bool isEncrypted);
}
