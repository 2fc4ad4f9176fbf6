/// <summary>
/// Specifies the type of provider
/// </summary>
public enum ProviderType
{
    /// <summary>
    /// Kinds of membership and role providers.
    /// </summary>
    Sql = 0,
    Windows = 1,
    Custom = 2
}
