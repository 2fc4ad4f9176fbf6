/*
 * Writes the results of a map find operation as JSON, after Init has checked that both layers and
 * searchText were given.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
  internal class FindMapJsonFormatter : JsonFormatter
  {
    FindMapRequestHandler handler;
    public FindMapJsonFormatter(FindMapRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    public override void Init()
    {
      base.Init();
      // Both parameters are checked before giving up, so a request missing both gets two errors
      // and one summary.
      bool stop = false;
      if (string.IsNullOrEmpty(handler.LayersStr))
      {
        Handler.Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "layers"));
        stop = true;
      }

      if (string.IsNullOrEmpty(handler.SearchText))
      {
        Handler.Errors.Add(string.Format(GetString("Rest_ParamNotSpecified"), "searchText"));
        stop = true;
      }

      if (stop)
      {
        Handler.ErrorSummary = GetString("Rest_CanNotPerformFind");
      }
    }

    protected override void WriteJsonResponse()
    {
      // Any error, from Init or elsewhere, means no JSON body is written here.
      if (Handler.Errors.Count > 0)
      {
        return;
      }
      using (JsonWriter jsonWriter = GetJsonWriter())
      {
        jsonWriter.StartObject();
        jsonWriter.WriteFindResults(handler.FindResults, handler.MapLayerInfos, handler.ReturnGeometry);
        jsonWriter.EndObjectIndented();
      }
    }
  }
}
