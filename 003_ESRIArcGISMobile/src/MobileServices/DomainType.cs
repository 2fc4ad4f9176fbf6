namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>Kind of an attribute domain, as the native engine reports it.</summary>
    public enum DomainType
    {
        RangeDomain = 1,
        CodedDomain = 2
    }
}
