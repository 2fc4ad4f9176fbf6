using System;
using System.Configuration;
using System.Web.Configuration;

/// <summary>
/// The default membership provider of a web application's configuration: its name, whether it is a
/// SQL Server provider, and that provider's connection string.
/// </summary>
[Serializable]
public class MembershipInfo : IConfigInitializable
{
    public string Name { get; set; }
    public bool IsSql { get; set; }
    public ConnectionStringInfo ConnectionStringInfo { get; set; }

    public void LoadFromConfig(Configuration config)
    {
        MembershipSection section = (MembershipSection)config.GetSection("system.web/membership");
        Name = section.DefaultProvider;
        ProviderSettings provider = section.Providers[Name];
        ProviderConfig.Read(config, provider, out bool isSql, out ConnectionStringInfo connection);
        IsSql = isSql;
        ConnectionStringInfo = connection;
    }
}

/// <summary>What a provider entry of a configuration tells about its store.</summary>
internal static class ProviderConfig
{
    public static void Read(Configuration config, ProviderSettings provider, out bool isSql, out ConnectionStringInfo connection)
    {
        isSql = false;
        connection = null;
        if (provider == null)
            return;
        isSql = provider.Type != null && provider.Type.StartsWith("System.Web.Security.Sql", StringComparison.Ordinal);
        string name = provider.Parameters["connectionStringName"];
        if (string.IsNullOrEmpty(name))
            return;
        ConnectionStringSettings settings = config.ConnectionStrings.ConnectionStrings[name];
        connection = new ConnectionStringInfo(name, settings == null ? null : settings.ConnectionString);
    }
}
