/// <summary>
/// Manages the GIS server's directories by type and path only.
/// </summary>
public interface IDirectoryManager : IDirectoryManagement<IDirectoryInfo>
{
}
