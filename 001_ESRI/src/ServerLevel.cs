/// <summary>
/// Defines Server level
/// </summary>
public enum ServerLevel
{
    /// <summary>
    /// Lower-case names are kept, as for ServerEdition.
    /// </summary>
    workgroup = 0,
    enterprise = 1
}
