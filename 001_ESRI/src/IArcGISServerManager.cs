/// <summary>
/// Server queries for info, status, edition and level; one overload chooses whether services,
/// folders and machines are fetched.
/// </summary>
public interface IArcGISServerManager
{
    IServerInfo GetServerInfo();
    IServerInfo GetServerInfo(bool getServices, bool getFolders, bool getMachines);

    ISOMServerStatus GetServerStatus();

    void ValidateConnectionToSOM();

    string GetServerEdition();

    string GetServerLevel();

    void GetVEAccountDetails(out int veStatus, out string userName, out string password);
}
