/*
 * Static entry points that forward to a migration utility found by reflection. When no type named
 * "MigrationUtility" resolves, they do nothing and the status stays None. The created instance is
 * cached for later calls.
 */
using System;

public class MigrationManager
{
    public static MigrationStatus GetMigrationStatus()
    {
        MigrationStatus ms = MigrationStatus.None;
        IMigrationUtility migrationUtility = GetMigrationUtility();
        if (migrationUtility != null)
            ms = migrationUtility.GetMigrationStatus();
        return ms;
    }

    public static void PerformMigration()
    {
        IMigrationUtility migrationUtility = GetMigrationUtility();
        if (migrationUtility != null)
            migrationUtility.PerformMigration();
    }

    private static IMigrationUtility _migrationUtility = null;
    private static IMigrationUtility GetMigrationUtility()
    {
        if (_migrationUtility == null)
        {
            // return null if this MigrationUtility is not supported.
            Type tp = Type.GetType("MigrationUtility");
            // If the type resolves but does not implement IMigrationUtility, the as-cast yields
            // null, the cache stays empty and the lookup is repeated on the next call.
            if (tp != null)
            {
                _migrationUtility = tp.Assembly.CreateInstance(tp.FullName) as IMigrationUtility;
            }
        }
        return _migrationUtility;
    }
}
