/*
 * Public catalog-services class with only a parameterless constructor.
 */
namespace ESRI.ArcGIS.Mobile.CatalogServices
{
    public class TokenGenerator
    {
        public TokenGenerator() { }
    }
}
