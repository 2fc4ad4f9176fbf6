/// <summary>
/// Interface to shield access to the modules provider assembly, and lazy load it.
/// </summary>
public interface IManagerModuleProvider
{
    /// <summary>
    /// Loads the module with the given ID from the given path.
    /// </summary>
    IManagerModule GetManagerModule(string moduleId, string pathOfModule);
}
