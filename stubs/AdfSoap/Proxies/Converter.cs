// Stand-in for the maker's Converter between SOAP value objects and the server's COM objects. The stand-in makes no
// COM objects (see ServerApi's ServerContext), so a conversion fails as the server would without its engine.
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.ADF.ArcGISServer
{
    public static class Converter
    {
        public static object ValueObjectToComObject(object valueObject, IServerContext serverContext)
        {
            throw new COMException("The GIS server stand-in has no COM objects to convert " + valueObject.GetType().Name + " to.");
        }

        public static object ComObjectToValueObject(object comObject, IServerContext serverContext, Type valueType)
        {
            throw new COMException("The GIS server stand-in has no COM objects to convert to " + valueType.Name + ".");
        }
    }
}
