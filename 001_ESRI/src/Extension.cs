/// <summary>
/// The server object extensions that publishing sets up on its own; a member's name is the extension's type name.
/// </summary>
public enum Extension
{
    GeoDataServer,
    GPServer,
    KmlServer,
    WCSServer,
    WFSServer,
    WMSServer
}
