/*
 * Keeps one process-wide list of data source connections. The list is loaded from the connections
 * config file on first use and written back to that file after every add or remove. Loading and
 * saving take the same lock object. C# locks are reentrant, so the nested lock taken when the
 * getter loads the list, or when a save reads the list, does not block the same thread.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.Web.DataSources;
using ESRI.ArcGIS.ADF.Web.DataSources.ArcGISServer;
using ESRI.ArcGIS.ADF.Web.Migration;

public class ServerConnectionInfoConfiguration
{
    private static object m_LockObject = new object();

    #region Private Methods

    private static ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfoCollection _DataSources = null;
    private static ESRI.ArcGIS.ADF.Web.DataSources.DataSourceInfoCollection DataSources
    {
        get
        {
            if (_DataSources == null)
            {
                // Guard with lock. 
                lock (m_LockObject)
                {
                    DeserializeDataSourceInformation();
                }
            }
            return _DataSources;
        }
    }

    #endregion Private Methods

    #region Public Methods

    public static DataSourceInfoCollection GetDataSources()
    {
        return DataSources;
    }

    //This method should be called after cleaning up the data source configuration file. This is for internal 
    //usage and should never be used by the clients. 
    public static void ClearDataSourceList()
    {
        // Dropping the cached list makes the next access reload it from the config file.
        _DataSources = null;
    }

    public static void AddNewDataSource(DataSourceInfo newDataSource)
    {
        // Local connections are saved without an Identity; any other type keeps the one it was
        // given.
        if (newDataSource.DataSourceType.Equals("ArcGIS Server Local"))
        {
            newDataSource.Identity = null;
        }
        DataSources.Add(newDataSource);
        SerializeDataSourceInformation();
    }

    public static void RemoveDataSource(DataSourceInfo dataSource)
    {
        DataSources.Remove(dataSource);
        SerializeDataSourceInformation();
    }

    private static void SerializeDataSourceInformation()
    {
        string ConfigFile;

        // Guard with lock. 
        lock (m_LockObject)
        {
            ConfigFile = GetConfigFilePhysicalPath();
            // Reading DataSources here loads the file first if the list has been cleared.
            DataSourceInfoHelper.SerializeDataSourceInfoCollection(ConfigFile, DataSources);
        }
    }

    private static void DeserializeDataSourceInformation()
    {
        string ConfigFile;

        // Guard with lock. 
        lock (m_LockObject)
        {
            ConfigFile = GetConfigFilePhysicalPath();
            _DataSources = new DataSourceInfoCollection(ConfigFile);
        }
    }
    
    private static string GetConfigFilePhysicalPath()
    {
        return AppSettings.MapPath(AppSettings.ConnectionsConfigFile);
    }

    #endregion Public Methods
}
