/*
 * Contract for a domain that checks whether a value is valid.
 */
namespace ESRI.ArcGIS.Mobile.MobileServices
{
    public interface IDomain
    {
        bool Validate(object value);
    }
}
