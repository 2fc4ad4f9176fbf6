/*
 * Writes a geoprocessing task's description as JSON: name, display name, category, help URL,
 * execution type and the tool parameters, taken from the handler's tool info.
 */
using System;
using System.Net;
using System.Web;
using System.Web.Caching;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GPServer
{
  class GPTaskJsonFormatter : JsonFormatter
  {
    private GPTaskRequestHandler handler;

    public GPTaskJsonFormatter(GPTaskRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteJsonResponse()
    {
      using (JsonWriter jsonWriter = GetJsonWriter())
      {
        try
        {
          GPToolInfo toolInfo = handler.ToolInfo;
          jsonWriter.StartObject();
          jsonWriter.WritePropertyIndented("name", handler.TaskName);
          jsonWriter.AppendPropertyIndented("displayName", toolInfo.DisplayName);
          jsonWriter.AppendPropertyIndented("category", toolInfo.Category);
          jsonWriter.AppendPropertyIndented("helpUrl", toolInfo.Help);
          // The execution type is written as its enum member name rather than its number.
          jsonWriter.AppendPropertyIndented("executionType", Enum.GetName(typeof(esriExecutionType), handler.ExecutionType));
          jsonWriter.AppendGPParameters("parameters", toolInfo.ParameterInfo);

          jsonWriter.EndObjectIndented();
        }
        catch
        {
          string msg = string.Format(GetString("Rest_GPTaskNotAvailable"), handler.TaskName);
          throw new RestException(msg, null, HttpStatusCode.InternalServerError);
        }
      }
    }
  }
}
