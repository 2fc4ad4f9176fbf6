/*
 * Renders the HTML page for one geoprocessing task from data its GPTaskRequestHandler already
 * holds. Title and Header plug the task and service names into fixed text. WriteBody writes the
 * tool's properties, a nested list per parameter and then the single supported operation, and
 * WriteBreadcrumbs hands off to BreadcrumbWriter. If the handler has no ToolInfo, WriteBody throws
 * a 404 RestException before writing any property.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GPServer
{
  class GPTaskHtmlFormatter : HtmlFormatter
  {
    private GPTaskRequestHandler handler;
    public GPTaskHtmlFormatter(GPTaskRequestHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override string Title
    {
      get
      {
        return string.Format(GetString("Rest_GPServerTitle"), handler.TaskName, handler.GPServiceName);
      }
    }

    protected override string Header
    {
      get
      {
        return string.Format("Task: {0}", handler.TaskName);
      }
    }
    protected override void WriteBody()
    {
      // Checked first because every later line reads ToolInfo; a missing task becomes a NotFound
      // error rather than a null dereference.
      if (handler.ToolInfo == null)
      {
        string message = string.Format(GetString("Rest_GPTaskNotAvailable"), handler.TaskName);
        throw new RestException(message, null /* errorDetails */, System.Net.HttpStatusCode.NotFound);
      }
      
      WritePropertyLoc("Rest_DisplayName", handler.ToolInfo.DisplayName);
      WritePropertyLoc("Rest_Category", handler.ToolInfo.Category);
      // The Help value fills both the href and the visible link text through the same {0}
      // placeholder.
      WritePropertyLoc("Rest_HelpURL", string.Format("<a target=\"_blank\" href=\"{0}\">{0}</a>", handler.ToolInfo.Help));
      WritePropertyLoc("Rest_ExecutionType", Enum.GetName(typeof(esriExecutionType), handler.ExecutionType));
      // Written with an empty value so the label heads the parameter list that follows.
      WritePropertyLoc("Rest_Parameters", "");
      WriteLine("<ul>");
      foreach (GPParameterInfo param in handler.ToolInfo.ParameterInfo)
        WriteGPParameterInfo(param);
      WriteLine("</ul>");
      WriteSupportedOperations();
    }

    private void WriteSupportedOperations()
    {
      List<Pair> supportedOperations = new List<Pair>();
      // Exactly one operation is listed: submitJob for asynchronous tasks, execute for every other
      // execution type.
      if (handler.ExecutionType == esriExecutionType.esriExecutionTypeAsynchronous)
        supportedOperations.Add(new Pair(Constants.submitJob, GetString("Rest_SubmitJob")));
      else
        supportedOperations.Add(new Pair(Constants.execute, GetString("Rest_ExecuteTask")));
      WriteSupportedOperations(supportedOperations);
    }

    private void WriteGPParameterInfo(GPParameterInfo info)
    {
      WritePropertyNoBr(GetString("Rest_Parameter"), info.Name);
      WriteLine("<ul>");
      WritePropertyNoBr(GetString("Rest_DataType"), info.DataType);
      WritePropertyNoBr(GetString("Rest_DisplayName"), info.DisplayName);
      WritePropertyNoBr(GetString("Rest_Direction"), Enum.GetName(typeof(esriGPParameterDirection), info.Direction));
      // Write the default value for input params or the record description for the output params
      if (info.Direction == esriGPParameterDirection.esriGPParameterDirectionInput ||
          info.DataType == "GPFeatureRecordSetLayer" ||
          info.DataType == "GPRecordSet")
        WriteGPValueProperty(GetString("Rest_DefaultValue"), info.Value);
      WritePropertyNoBr(GetString("Rest_ParameterType"), Enum.GetName(typeof(esriGPParameterType), info.ParamType));
      WritePropertyNoBr(GetString("Rest_Category"), info.Category);
      if (info.ChoiceList != null)
      {
        WritePropertyNoBr(GetString("Rest_ChoiceList"), "");
        WriteLine("<ul>");
        foreach (string choice in info.ChoiceList)
          WriteLine(string.Format("<li>{0}</li>", choice));
        WriteLine("</ul>");
      }
      // Closes the inner list opened at the top of this method.
      WriteBreakingLine("</ul>");
    }

    protected override void WriteBreadcrumbs()
    {
      BreadcrumbWriter.WriteGPTaskBreadcrumbs(handler);
    }
  }
}
