/*
 * Abstract helper class with only a public parameterless constructor.
 */
namespace ESRI.ArcGIS.Mobile
{
    public abstract class WindowsExceptionHelper
    {
        public WindowsExceptionHelper() { }
    }
}
