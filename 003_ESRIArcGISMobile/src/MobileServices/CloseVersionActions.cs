namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>What the server does with a dedicated version when it is closed.</summary>
    public enum CloseVersionActions
    {
        /// <summary>Leaves the version intact, but closes it.</summary>
        Retain = 0,
        /// <summary>Removes the closed version without changes.</summary>
        Discard = 1
    }
}
