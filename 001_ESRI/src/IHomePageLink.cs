/// <summary>
/// Summary description for IHomePageLink
/// </summary>
public interface IHomePageLink
{
    /// <summary>
    /// A link on the console home page; SOMDependent marks links tied to the server object manager.
    /// </summary>
    string IconPath { get; }
    string OnClickMenuItem_id { get; }
    /// <summary>
    /// Priority is a string, so any ordering by it follows text, not numbers.
    /// </summary>
    string Priority { get; }
    string DisplayText_resourceid { get; }
    bool SOMDependent { get; }
}
