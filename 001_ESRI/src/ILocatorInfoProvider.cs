/// <summary>
/// Interface to shield access to the locator info provider assembly, and lazy load it.
/// </summary>
public interface ILocatorInfoProvider
{
    /// <summary>
    /// Gets the list of the locators in the source path, for the corresponding workspace
    /// </summary>
    string[] GetLocatorsFromPath(string path, out string connectionString);
}
