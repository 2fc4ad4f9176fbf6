using System;
using System.Configuration;
using System.Web.Configuration;

/// <summary>
/// The role manager of a web application's configuration: whether it is enabled, its default
/// provider's name, whether that is a SQL Server provider, and its connection string.
/// </summary>
[Serializable]
public class RoleInfo : IConfigInitializable
{
    public string Name { get; set; }
    public bool IsEnabled { get; set; }
    public bool IsSql { get; set; }
    /// <summary>Whether the built-in roles are added when the store is set up.</summary>
    public bool AddBuiltInRoles { get; set; }
    public ConnectionStringInfo ConnectionStringInfo { get; set; }

    public void LoadFromConfig(Configuration config)
    {
        RoleManagerSection section = (RoleManagerSection)config.GetSection("system.web/roleManager");
        IsEnabled = section.Enabled;
        Name = section.DefaultProvider;
        ProviderConfig.Read(config, section.Providers[Name], out bool isSql, out ConnectionStringInfo connection);
        IsSql = isSql;
        ConnectionStringInfo = connection;
    }
}
