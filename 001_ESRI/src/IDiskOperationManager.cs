/// <summary>
///		This interface defines some useful managment operations that work on
///		files and directores of an IIS instance hosted on this machine.
/// </summary>
public interface IDiskOperationManager
{
    /// <summary>
    /// Reports success through the return value, with the result or message in the out parameter.
    /// </summary>
    bool ReadFileContentsFromDiskFile(string filePath, out string fileContents);
    bool WriteFileContentsToDiskFile(string filePath, string fileContents, out string status);
}
