namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Edit state of a cached feature and the state filter of a feature cursor. The number crosses to
    /// the native engine. Edited and Updated name the modified state, Unknown the undefined one.
    /// </summary>
    public enum EditState
    {
        NotDefined = 0,
        Unknown = NotDefined,
        Current = 1,
        Added = 2,
        Modified = 3,
        Updated = Modified,
        Edited = Modified,
        Deleted = 4
    }
}
