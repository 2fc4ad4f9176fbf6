namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Abstract base for the service renderers. Each shown subclass is sealed.
    /// </summary>
    public abstract class MobileServiceRenderer : Renderer
    {
        public MobileServiceRenderer() { }
    }
}
