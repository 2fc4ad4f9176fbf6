using System;

/// <summary>
/// A named connection string of a web application's configuration (the database of a SQL Server
/// membership or role store).
/// </summary>
[Serializable]
public class ConnectionStringInfo
{
    public ConnectionStringInfo()
    {
    }

    public ConnectionStringInfo(string name, string connectionString)
    {
        Name = name;
        ConnectionString = connectionString;
    }

    public string Name { get; set; }
    public string ConnectionString { get; set; }
}
