namespace ESRI.ArcGIS.ADF.ApplicationBuilder
{
    /// <summary>
    /// New is zero, so a wizard whose mode is never set behaves as New rather than Edit.
    /// </summary>
    public enum WizardMode
    {
        New = 0,
        Edit = 1,
        // The pages' name for New.
        Create = New
    }
}
