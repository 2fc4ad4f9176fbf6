/*
 * Internal enums naming response caching modes and the kinds of REST request.
 */
namespace ESRI.ArcGIS.REST
{
    internal enum ResponseCacheMode
    {
        STATIC = 0,
        DYNAMIC = 1,
        NONE = 2
    };

    internal enum RequestType
    {
        unknown = 0,
        services = 1,
        admin = 2,
        tile = 3
    }
}
