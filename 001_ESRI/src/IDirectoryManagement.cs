/// <summary>
/// Manages server directories of a given info type.
/// </summary>
public interface IDirectoryManagement<T> where T : IDirectoryInfo
{

    T[] GetDirectories();
    T[] GetDirectories(DirectoryTypeEnum dirType);

    /// <summary>
    /// Callers should check CanDeleteDirectory and IsDirectoryInUse first.
    /// </summary>
    void DeleteDirectory(string dirPath);

    /// <summary>
    /// Check where there are any services currently using this directory for the
    /// input if this is a cached directory
    /// </summary>
    bool CanAddDirectory(DirectoryTypeEnum dirType);

    /// <summary>
    /// Check if this directory is used by any of the standard directories (outputdir, cachedir).
    /// </summary>
    bool CanDeleteDirectory(DirectoryTypeEnum dirType);

    /// <summary>
    /// Callers should check CanAddDirectory for the type before adding.
    /// </summary>
    void AddDirectory(T directoryInfo);

    void UpdateDirectory(T directoryInfo);


    /// <summary>
    /// This is used when we will try to delete a directory so that we can be sure that it is not
    /// in use by any other service or the standard folders.
    /// </summary>
    bool IsDirectoryInUse(string dirPath, DirectoryTypeEnum dirType, IServiceInfo[] currentServices);

}
