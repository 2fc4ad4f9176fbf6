/*
 * Renders the HTML page for running a geoprocessing task: a form with one row per input parameter,
 * environment fields for output and processing spatial references, a format selector and a submit
 * button. Init validates the request through the handler and stores any RestException instead of
 * letting it escape, and WriteBody rethrows that stored exception before writing any markup. Form
 * fields are prefilled with the user's earlier inputs, HTML-encoded. For a synchronous request
 * that returned a result with no recorded errors, the output values and job messages are written
 * below the form, each output rendered according to its value type.
 */
using System;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Server;

namespace ESRI.ArcGIS.REST.GPServer
{
  class SubmitGPTaskHtmlFormatter : HtmlFormatter
  {
    SubmitGPTaskRequestHandler handler;

    public SubmitGPTaskHtmlFormatter(SubmitGPTaskRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
      emptyBodyIfErrors = false;
    }

    public override void Init()
    {
      base.Init();

      // A validation failure is caught here so Init can finish; WriteBody throws it later.
      try
      {
        handler.ValidateRequest();
      }
      catch (RestException ex)
      {
        RestException = ex;
      }
    }

    protected override string Header
    {
      get
      {
        // Both resource strings take the task name as their {0} placeholder.
        if (handler.IsAsyncRequest)
          return String.Format(GetString("Rest_SubmitJobTaskName"), handler.TaskName);
        else
          return String.Format(GetString("Rest_ExecuteTaskName"), handler.TaskName);
      }
    }


    protected override void WriteBody()
    {
      // This rethrows the exception captured in Init, so an invalid request produces no form.
      if (RestException != null)
        throw RestException;

      WriteLine("<form>");
      WriteLine("<table>");

      // Every parameter is passed in, and WriteParameterInput writes rows only for input
      // parameters.
      foreach (GPParameterInfo param in handler.ToolInfo.ParameterInfo)
      {
        WriteParameterInput(param);
      }

      WriteLine("<tr><td>");
      WriteLine("<table style=\"border:1px solid #000;\">");
      WriteLine(String.Format("<tr><td colspan=\"2\">{0}</td></tr>", GetString("Rest_EnvironmentOptions")));

      WriteLine("<tr valign=\"top\">");
      WriteLine(String.Format("<td>{0} </td>", GetString("Rest_OutputSpatialRefWKIDLabel")));
      // The stored value is HTML-encoded so the user's text cannot break out of the value
      // attribute.
      WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" /></td>", "env:outSR", HttpUtility.HtmlEncode(handler.OutSrStr)));
      WriteLine("</tr>");

      WriteLine("<tr valign=\"top\">");
      WriteLine(String.Format("<td>{0} </td>", GetString("Rest_ProcessSpatialRefWKIDLabel")));
      WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" /></td>", "env:processSR", HttpUtility.HtmlEncode(handler.OutProcessStr)));
      WriteLine("</tr>");

      WriteLine("<tr>");
      WriteLine(String.Format("<td>{0} </td>", GetString("Rest_FormatLabel")));
      WriteLine("<td>");
      WriteLine("<select name=\"f\">");
      WriteLine(String.Format("<option value=\"{0}\"{1}>{2}</option>", "html", (handler.Format == "html" ? " selected='true'" : ""), GetString("Rest_HTML")));
      if (handler.GPServiceInfo.AllowKml)
        WriteLine(String.Format("<option value=\"{0}\"{1}>{2}</option>", "kmz", (handler.Format == "kmz" ? " selected='true'" : ""), GetString("Rest_KMZ")));
      WriteLine(String.Format("<option value=\"{0}\"{1}>{2}</option>", "pjson", (handler.Format == "json" ? " selected='true'" : ""), GetString("Rest_JSON")));
      WriteLine("</select>");
      WriteLine("</td>");
      WriteLine("</tr>");
      WriteLine("</table>");
      WriteLine("</td></tr>");
      
      WriteBreakingLine("</table>");
      // The button label comes from the service's ExecutionType, while the header comes from this
      // request's IsAsyncRequest flag.
      var submitLabel = (handler.ExecutionType == esriExecutionType.esriExecutionTypeAsynchronous ? GetString("Rest_SubmitJob") : GetString("Rest_ExecuteTask"));
      WriteLine(String.Format("<input type=\"submit\" value=\"{0}\" />", submitLabel));
      WriteLine("</form>");
      // Results appear only when the request is synchronous, an ExecuteResult exists, and no
      // errors were recorded.
      if (!handler.IsAsyncRequest && handler.ExecuteResult != null && Errors.Count == 0)
      {
        WriteTaskResult();
        WriteTaskMessages();
      }

    }


    private void WriteTaskMessages()
    {
      WritePropertyLoc("Rest_Messages", "");

      if (handler.ExecuteResult != null && handler.ExecuteResult.Messages != null)
      {
        WriteLine("<ul>");
        foreach (JobMessage message in handler.ExecuteResult.Messages)
          WriteJobMessage(message);
        WriteLine("</ul>");
      }
    }

    private void WriteTaskResult()
    {
      WritePropertyLoc("Rest_Results", "");

      // Output parameters and ExecuteResult.Values are paired by index, so the i-th value is shown
      // under the i-th output parameter's name.
      for (int i = 0; i < handler.OutputParameters.Count; i++)
      {
        WriteLine("<ul>");
        WriteLabel(handler.OutputParameters[i].Name);
        WriteBreakingLine("<ul>");
        WriteOutputParameter(handler.ExecuteResult.Values[i]);
        WriteBreakingLine("</ul>");
        WriteBreakingLine("</ul>");
      }
    }

    private void WriteOutputParameter(GPValue parameter)
    {
      // The feature-layer check comes first, so a value matching both types is written as a layer.
      // Any other type falls through to a plain value property.
      if (parameter is GPFeatureRecordSetLayer)
      {
        WriteOutputFeatureRecordSetLayerResultParameter(parameter as GPFeatureRecordSetLayer);
      }
      else if (parameter is GPRecordSet)
      {
        WriteOutputRecordSet(parameter as GPRecordSet);
      }
      else
      {
        WriteGPValueProperty(GetString("Rest_Value"), parameter);
      }

    }

    private void WriteOutputRecordSet(GPRecordSet gpRecordSet)
    {
      // When the transfer limit was exceeded, only a notice is written, with no record count or
      // rows.
      if (gpRecordSet.ExceededTransferLimit)
      {
        WriteBreakingLine(GetString("Rest_ExceedededTransferLimit"));
        return;
      }

      RecordSet recordSet = gpRecordSet.RecordSet;
      // The localized text is wrapped in markup once and then formatted again with the record
      // count, so it must hold a {0} placeholder. For example, 3 records gives a line showing 3.
      var NumRecordsString = String.Format("&nbsp;<i>{0}</i><br/>", GetString("Rest_NumRecords"));
      if (recordSet != null && recordSet.Records != null)
      {
        WriteBreakingLine(String.Format(NumRecordsString, recordSet.Records.Length));
        // -1 is passed in the position where the layer version passes the object ID index.
        WriteRecords(recordSet, -1, recordSet.Fields.FieldArray.Length, -1);
      }
      else
        WriteBreakingLine(String.Format(NumRecordsString, 0));

    }

    private void WriteOutputFeatureRecordSetLayerResultParameter(GPFeatureRecordSetLayer layer)
    {
      if (layer.ExceededTransferLimit)
      {
        WriteBreakingLine(GetString("Rest_ExceedededTransferLimit"));
        return;
      }

      esriGeometryType geomType;
      SpatialReference geomSR;
      int objectIdIndex;
      // The object ID index found here is passed to WriteRecords. The geometry type and spatial
      // reference are written only when geomFound is true.
      bool geomFound = GPUtils.GetGeomFromFields(layer.RecordSet, out geomType, out geomSR, out objectIdIndex);

      if (geomFound)
      {
        WritePropertyLoc("Rest_GeometryType", Enum.GetName(typeof(esriGeometryType), geomType));
        WritePropertyLoc("Rest_SpatialReference", SpatialReferenceToString(geomSR));
      }

      // Unlike the plain record set case, nothing is written when the records are missing.
      if (layer.RecordSet != null && layer.RecordSet.Records != null)
      {
        var NumRecordsString = String.Format("&nbsp;<i>{0}</i><br/>", GetString("Rest_NumRecords"));
        WriteBreakingLine(String.Format(NumRecordsString, layer.RecordSet.Records.Length));
        WriteRecords(layer.RecordSet, -1, layer.RecordSet.Fields.FieldArray.Length, objectIdIndex);
      }

    }

    private void WriteParameterInput(GPParameterInfo param)
    {
      if (param.Direction == esriGPParameterDirection.esriGPParameterDirectionInput)
      {
        WriteLine("<tr valign=\"top\">");
        WriteLine("<td>");
        // DisplayName is used when it is non-empty; otherwise the label falls back to Name.
        WriteLine(String.Format("{0} (<i>{1}</i>)", ((!String.IsNullOrEmpty(param.DisplayName)) ? param.DisplayName : param.Name), param.DataType));
        WriteLine("</td>");
        WriteLine("</tr>");
        WriteLine("<tr>");
        WriteLine("<td>");
        // Record-set-like values get a five-row textarea, and all other values get a single-line
        // text input.
        if (param.Value is GPFeatureRecordSetLayer
          ||
          param.Value is GPRecordSet)
        {
          WriteLine(String.Format("<textarea name=\"{0}\" rows=\"5\" cols=\"50\">{1}</textarea>", HttpUtility.HtmlEncode(param.Name), HttpUtility.HtmlEncode(GetParamValue(param.Name))));
        }
        else
        {
          WriteLine(String.Format("<input type=\"text\" name=\"{0}\" size=\"50\" value=\"{1}\" />", HttpUtility.HtmlEncode(param.Name), HttpUtility.HtmlEncode(GetParamValue(param.Name))));
        }
        WriteLine("</td>");
        WriteLine("</tr>");
      }
    }

    private string GetParamValue(string paramName)
    {
      // A parameter the user has not submitted yet starts with an empty field.
      if (handler.UserInputsStr.ContainsKey(paramName))
        return handler.UserInputsStr[paramName];

      return "";
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteGPTaskBreadcrumbs(handler);
    }

  }
}
