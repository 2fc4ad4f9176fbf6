/// <summary>
/// Manages the GIS server's directories (output, cache, jobs, input) with their URLs, cleaning modes
/// and descriptions.
/// </summary>
public interface IServerDirectoryManager : IDirectoryManagement<IServerDirectoryInfo>
{
}
