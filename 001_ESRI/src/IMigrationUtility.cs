/// <summary>
/// Summary description for IMigrationUtility
/// </summary>
public interface IMigrationUtility
{
    /// <summary>
    /// Reports whether the site needs migrating.
    /// </summary>
    MigrationStatus GetMigrationStatus();
    /// <summary>
    /// Run only when GetMigrationStatus reports MigrationRequired.
    /// </summary>
    void PerformMigration();
}
