// Stand-in for the framework's SQL Server store installer (System.Web.Management.SqlServices), which Mono's
// System.Web does not have: it reaches the SQL Server that the connection string names and makes the store's
// database there when it is missing. The framework's schema scripts for the membership and role stores are not
// part of the stand-in, so no tables are installed.
using System.Data.SqlClient;
using System.Web.Management;

namespace WebAdministration
{
    public static class SqlServices
    {
        /// <summary>Makes the database (the given one, else the connection string's catalog) on the server.</summary>
        public static void Install(string database, string connectionString, SqlFeatures features)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
            if (string.IsNullOrEmpty(database))
                database = builder.InitialCatalog;
            builder.InitialCatalog = "master";
            using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
            {
                connection.Open();
                if (string.IsNullOrEmpty(database))
                    return;
                SqlCommand command = connection.CreateCommand();
                command.CommandText = "IF DB_ID(@name) IS NULL EXEC('CREATE DATABASE ' + QUOTENAME(@name))";
                command.Parameters.AddWithValue("@name", database);
                command.ExecuteNonQuery();
            }
        }
    }
}
