namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    /// <summary>
    /// Names how the members of a content group combine; an unset field is None.
    /// </summary>
    internal enum GroupType
    {
        None = 0,
        And = 1,
        Or = 2,
        Sequence = 3
    }
}
