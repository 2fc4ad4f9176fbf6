namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Error codes returned by the mobile server in a response.</summary>
    public enum RequestErrorCode
    {
        NoError = 0,
        FatalServerError = 1,
        InvalidLayer = 2,
        FeatureChecksumError = 3,
        InvalidWorkspace = 4,
        NonVersionedWorkspace = 5,
        VersionAlreadyExists = 6,
        InvalidParentVersion = 7,
        InvalidChildVersion = 8,
        CannotCreateVersion = 9,
        CannotStartEditingSession = 10
    }
}
