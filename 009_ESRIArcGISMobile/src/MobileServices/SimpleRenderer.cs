namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Sealed renderer with no members beyond its parameterless constructor.
    /// </summary>
    public sealed class SimpleRenderer : MobileServiceRenderer
    {
        public SimpleRenderer() { }
    }
}
