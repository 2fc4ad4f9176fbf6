using System;
using ESRI.ArcGIS.ADF.Manager;

/// <summary>
/// Answers the manager's status polls and licence questions from the GIS server, through the server
/// manager: its state and start time, and the level and edition the server reports.
/// SOMStatusProviderFactory finds this class by its name.
/// </summary>
public class SOMStatusProvider : ISOMStatusProvider
{
    private static IArcGISServerManager ServerManager
    {
        get { return ServerManagerFactory.GetArcGISServerManager(); }
    }

    public ISOMServerStatus GetSOMStatusPollResponse()
    {
        return ServerManager.GetServerStatus();
    }

    public ServerLevel GetSOMServerLevel()
    {
        return (ServerLevel)Enum.Parse(typeof(ServerLevel), ServerManager.GetServerLevel(), true);
    }

    public ServerEdition GetSOMServerEdition()
    {
        return (ServerEdition)Enum.Parse(typeof(ServerEdition), ServerManager.GetServerEdition(), true);
    }

    public string GetServerLogPath()
    {
        return ServerManager.GetServerInfo(false, false, false).LogPath;
    }

    public string GetSOMStartUpTime()
    {
        return ServerManager.GetServerInfo(false, false, false).StartTime.ToString();
    }
}
