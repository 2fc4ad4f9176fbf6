/*
 * Renders the HTML page for one geoprocessing job, reading all its data from the
 * GPJobRequestHandler passed to it. WriteHead adds a script that submits a form when Enter is
 * pressed. WriteBody builds a job-lookup form, whose target URL the browser computes from the
 * current URL. It then writes a Google Earth link, the job id and the job status. After that it
 * shows either a re-check link, while the job is still running, or the results and inputs.
 * Messages are listed only when the handler's ReturnMessages flag is set, so the handler must
 * already hold the job state when the body is written.
 */
namespace ESRI.ArcGIS.REST.GPServer
{
	using System;
	using System.Text;
	using System.Web;
	
	using ESRI.ArcGIS.ADF.ArcGISServer;
	
	/// <summary>
	/// Formatter for html representations of GP jobs.
	/// </summary>
	internal class GPJobHtmlFormatter : HtmlFormatter
	{
		/// <summary>
		/// Typed reference to the same handler the base class receives, kept so job-specific
		/// members such as JobID, Result and JobMessages can be reached.
		/// </summary>
		private GPJobRequestHandler handler;
		
		public GPJobHtmlFormatter(GPJobRequestHandler handler) : base(handler)
		{
			this.handler = handler;
		}
		
		protected override void WriteHead()
		{
			base.WriteHead();

            // The script treats keycode 13 (Enter) as a submit. It calls onsubmit before submit()
            // because a scripted submit() does not fire the onsubmit handler, and that handler is
            // what rewrites the form action.
            WriteLine("<script type=\"text/javascript\">");
            WriteLine("<!--");
            WriteLine("function submitOnEnter(e, formId) {");
            WriteLine("var keycode;");
            WriteLine("if (window.event) keycode = window.event.keyCode;");
            WriteLine("else if (e) keycode = e.which;");
            WriteLine("else return true;");
            WriteLine("if (keycode == 13) {");
            WriteLine("document.forms[formId].onsubmit();");
            WriteLine("document.forms[formId].submit();");
            WriteLine("return false;");
            WriteLine("}");
            WriteLine("else");
            WriteLine("return true;");
            WriteLine("}");
            WriteLine("//-->");
            WriteLine("</script>");

        }
		
		protected override string Header
		{
			get 
			{
				return String.Format("Job Details: {0}", handler.TaskName);
			}
		}

        protected override void WriteBody()
        {
            // Takes the raw URL up to the first occurrence of the job id, e.g. "/a/jobs/j1?f=html"
            // with JobID "j1" gives "/a/jobs/". JobID must occur in RawUrl, otherwise IndexOf
            // returns -1 and Substring throws.
            string gpUrlPattern = handler.RawUrl.Substring(0, handler.RawUrl.IndexOf(handler.JobID));

            WriteLine("<table style=\"border:1px solid #000;\">");
            WriteLine("<tr>");
            WriteLine("<td><b>Check Job Details: </b></td>");
            WriteLine("<td>");
            // This text box sits outside the form, so it is not sent as a field. The onsubmit
            // script reads it by id and appends its value to the action path instead.
            WriteLine(String.Format("<input type=\"text\" name=\"jobId\" id=\"jobId\" size=\"50\" value=\"{0}\" />", HttpUtility.HtmlAttributeEncode(handler.JobID)));

            WriteLine("</td>");
            WriteLine("</tr>");
            // onsubmit sets the action to the URL prefix plus the typed id, so submitting opens
            // that job's page. The prefix is JS-string-encoded because it sits inside a quoted
            // script literal.
            WriteLine("<form name=\"checkDetails\" onsubmit='document.forms[\"checkDetails\"].action = \"" + JsStringEncode(gpUrlPattern) + "\" + document.getElementById(\"jobId\").value;'>");
            WriteLine("<tr>");
            WriteLine("<td>Return Messages: </td>");
            WriteLine("<td>");
            // Exactly one of the two radios is checked, mirroring the current ReturnMessages
            // value. The form has no method attribute, so it defaults to GET and returnMessages
            // travels in the query string.
            WriteLine(String.Format("<input type=\"radio\" name=\"returnMessages\" value=\"true\" {0}/> Yes &nbsp;", handler.ReturnMessages ? "checked='true'" : ""));
            WriteLine(String.Format("<input type=\"radio\" name=\"returnMessages\" value=\"false\" {0}/> No", handler.ReturnMessages ? "" : "checked='true'"));
            WriteLine("</td>");
            WriteLine("</tr>");
            WriteLine("<tr><td colspan=\"2\">");
            WriteLine("<input type=\"submit\" value=\"Check\" />");
            WriteLine("</td></tr>");
            WriteLine("</form>");
            WriteLine("</table>");
            WriteBreakingLine();

            // Builds the link to this job's KMZ rendering, ending in "/kml/job.kmz" under the
            // encoded REST URI.
            string kmlUrl = String.Format("{0}/{1}/kml/{2}", handler.ServicesPath, handler.RawRestUriEncoded, "job.kmz");
            WriteLine(String.Format("<b>{0} </b>", GetString("Rest_ViewInLabel")));
            WriteLine(String.Format(@"&nbsp;&nbsp;<a href=""{0}"">{1}</a>", kmlUrl, GetString("Rest_GoogleEarth")));

            WriteBreakingLine("<br/>");


            //Write Job Details
            WritePropertyLoc("Rest_JobID", HttpUtility.HtmlEncode(handler.JobID));
            // Enum.GetName yields the member name, e.g. "esriJobExecuting", and null for a value
            // the enum does not define.
            WritePropertyLoc("Rest_JobStatus", Enum.GetName(typeof(esriJobStatus), handler.JobStatus));

            // Running or submitted jobs have no results yet, so only a link that reloads the same
            // URL is offered. Results and inputs are written only for other states and only when
            // Result is non-null.
            if (handler.JobStatus == esriJobStatus.esriJobExecuting || handler.JobStatus == esriJobStatus.esriJobSubmitted)
            {
                WriteBreakingLine(String.Format(@"<a href=""{0}"">{1}</a><br/> ", HttpUtility.HtmlAttributeEncode(handler.RawUrl), GetString("Rest_CheckJobDetailsAgain")));
            }
            else if (handler.Result != null)
            {
                WriteJobResult();
                WriteJobInputs();
            }
            // The messages heading is written even when there are no messages; the list itself
            // appears only for a non-empty array.
            if (handler.ReturnMessages)
            {
                WritePropertyLoc("Rest_JobMessages", "");
                if (handler.JobMessages != null && handler.JobMessages.Length > 0)
                {
                    WriteLine("<ul>");
                    foreach (JobMessage msg in handler.JobMessages)
                    {
                        WriteJobMessage(msg);
                    }
                    WriteLine("</ul>");
                }
            }

		}	

		/// <summary>
		/// Pairs the i-th output parameter with the i-th result value by position, so Result.Values
		/// must hold at least as many entries as OutputParameters.
		/// </summary>
		private void WriteJobResult()
		{
			WritePropertyLoc("Rest_Results", "");
			WriteLine("<ul>");
            for (int i = 0; i < handler.OutputParameters.Count; i++)
            {
                WriteGPValueResultProperty(handler.OutputParameters[i].Name, handler.Result.Values[i], handler.ResultMapServerName);
                WriteBreakingLine();
            }
			WriteLine("</ul>");

		}

        private void WriteJobInputs()
        {
            int inputParamCount = handler.InputParameters.Count;
            // The whole inputs section is skipped when the task has no input parameters or the job
            // inputs are null.
            if (inputParamCount > 0 && handler.JobInputs != null)
            {
                WritePropertyLoc("Rest_Inputs", "");
                WriteLine("<ul>");

                // Bounded by both counts, so a JobInputs array shorter than the parameter list
                // stops the loop instead of indexing past its end.
                for (int i = 0; i < inputParamCount && i < handler.JobInputs.Length; i++)
                {
                    WriteGPValueInputProperty(handler.InputParameters[i].Name, handler.JobInputs[i], handler.ResultMapServerName);
                    WriteBreakingLine();
                }
                WriteLine("</ul>");

            }
        }

		protected override void WriteBreadcrumbs()
		{
			BreadcrumbWriter.WriteGPJobBreadcrumbs(this.handler);
		}
	}
}
