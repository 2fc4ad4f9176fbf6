/*
 * Writes one geodata version as a JSON object, using the version the handler resolved. When the
 * handler finds none, the output is an empty object rather than an error.
 */
using System;

namespace ESRI.ArcGIS.REST.GeoDataServer
{
  using ADF = ESRI.ArcGIS.ADF.ArcGISServer;
  /// <summary>
  /// Contains the JSON formatting methods for a geodata service version.
  /// </summary>
  internal class GeoDataVersionJsonFormatter : JsonFormatter
  {
    private GeoDataVersionRequestHandler handler;

    public GeoDataVersionJsonFormatter(GeoDataVersionRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }
    
    protected override void WriteJsonResponse()
    {
      using ( JsonWriter writer = GetJsonWriter() )
      {
        writer.StartObject();
        ADF.GPVersionInfo versionInfo = handler.VersionInfo;
        if ( versionInfo != null )
        {
          // The name is written with the Write form and the following properties with the Append
          // form, so it stays first.
          writer.WritePropertyIndented("name", versionInfo.VersionName);
          writer.AppendPropertyIndented("description", versionInfo.Description);
          writer.AppendPropertyIndented("created", versionInfo.Created);
          writer.AppendPropertyIndented("modified", versionInfo.Modified);
          // Access is written as the enum member's name, not its numeric value. Enum.GetName
          // returns null for a value the enum does not define.
          writer.AppendPropertyIndented("access", Enum.GetName(typeof(ADF.esriVersionAccess), versionInfo.Access));
          writer.AppendPropertyIndented("parentVersion", versionInfo.ParentName);
          writer.AppendArrayProperty("childVersions", versionInfo.ChildrenNames);
          writer.AppendArrayProperty("ancestorVersions", versionInfo.AncestorNames);
        }
        writer.EndObjectIndented();
      }
    }
  }
}
