namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Result of a native feature edit; NoError means the edit was stored.</summary>
    public enum TransactionErrors
    {
        NoError = 0,
        WrittingError = 1,
        NewFeatureAlreadyExists = 2,
        InvalidFIDForNewFeature = 3,
        FeatureIsDeleted = 4,
        InvalidDataStructure = 5
    }
}
