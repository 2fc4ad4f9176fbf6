/// <summary>
/// Specifies the migration status of the site
/// </summary>
public enum MigrationStatus
{
    /// <summary>
    /// Indicates no migration is necessary
    /// </summary>
    None = 0,

    /// <summary>
    /// Indicates migration is necessary after a software update
    /// </summary>
    MigrationRequired = 1
}
