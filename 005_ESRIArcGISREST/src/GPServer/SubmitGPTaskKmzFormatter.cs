/*
 * Renders the result of a submitted geoprocessing task as KMZ. Init validates the request and
 * keeps any RestException in the base formatter instead of throwing it. WriteResponse streams the
 * first result value's file straight to the client when the task ran synchronously, embedded KMZ
 * was requested, and that value is a data file. Otherwise the base class builds the KML, calling
 * back into WriteKmlContent. That method emits a folder containing an HTML description of simple
 * outputs and messages, followed by a folder or network link for each complex output.
 */
using System;
using System.Xml;
using System.Text;
using System.Net;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.GPServer
{
	internal class SubmitGPTaskKmzFormatter : KmzFormatter
	{
		private SubmitGPTaskRequestHandler handler;

		public SubmitGPTaskKmzFormatter(SubmitGPTaskRequestHandler handler, string filename)
			: base(handler, filename)
		{
			this.handler = handler;
		}

		public override void Init()
		{
			// Base initialization runs before validation, so the base formatter is ready to
			// receive the stored exception.
			base.Init();
			try
			{
				handler.ValidateRequest();
			}
			catch (RestException restException)
			{
				base.RestException = restException;
			}
		}

		protected override void WriteResponse()
		{
			// Only Values[0] is examined here; any other result values are ignored on this path.
			if (handler.ExecutionType == esriExecutionType.esriExecutionTypeSynchronous && handler.KmzEmbedded && handler.ExecuteResult != null)
			{
				GPDataFile gpDataFile = handler.ExecuteResult.Values[0] as GPDataFile;
				if (gpDataFile != null && gpDataFile.Data != null)
				{
		            Context.Response.AddHeader("Content-Disposition",
						string.Format("attachment; filename=\"{0}.kmz\"", filename));

					// Embedded data is copied from memory. Otherwise the bytes are fetched in full
					// from the file's URL before being written out.
					if (gpDataFile.Data.TransportType == esriGDSTransportType.esriGDSTransportTypeEmbedded)
					{
						Context.Response.OutputStream.Write(gpDataFile.Data.EmbeddedData, 0, gpDataFile.Data.EmbeddedData.Length);
					}
					else
					{
						// pull data from URL and write to stream
		                WebClient client = new WebClient();
		                byte[] embeddedData = client.DownloadData(gpDataFile.Data.URL);
						Context.Response.OutputStream.Write(embeddedData, 0, embeddedData.Length);
					}

					// Returning here skips base.WriteResponse, so no KML document is appended
					// after the raw file bytes.
					return;
				}
			}
			
			base.WriteResponse();
		}

		protected override void WriteKmlContent(XmlTextWriter writer)
		{
			writer.WriteStartElement("Folder");
			writer.WriteElementString("name", XmlEscape(handler.ToolInfo.DisplayName));
			writer.WriteElementString("open", "1");
			writer.WriteElementString("Snippet", "");			

			WriteResults(writer);

			writer.WriteEndElement();
		}
		
		private void WriteResults(XmlTextWriter writer)
		{
			GPResult gpResult = handler.ExecuteResult;

			// With no result, the folder holds only its name, open flag and empty snippet.
			if (gpResult != null)
			{
				writer.WriteStartElement("description");
				writer.WriteCData(GetDescription());
				writer.WriteEndElement();

				// The i-th output parameter is paired with the i-th result value, so both lists
				// must share order and length.
				for (int i = 0; i < handler.OutputParameters.Count; i++)
				{
					WriteComplexOutputParameter(writer, handler.OutputParameters[i], handler.ExecuteResult.Values[i]);
				}			
			}
		}
		
 		private string GetDescription()
        {
            StringBuilder sb = new StringBuilder();
            // The resulting HTML is placed inside a CDATA section by WriteResults, so its markup
            // is not XML-escaped.
            sb.AppendLine();
            
			sb.AppendLine("<table>");
            for (int i = 0; i < handler.OutputParameters.Count; i++)
			{
				string paramName = handler.OutputParameters[i].Name;
                WriteSimpleOutputParameter(sb, paramName, handler.ExecuteResult.Values[i]);
			}
			sb.AppendLine("</table>");
			
			AppendPropertyLocNoBr("Rest_Messages", sb, "");
			sb.AppendLine("<ul>");
			// When there are no messages, an empty list is still written under the heading.
			if (handler.ExecuteResult != null && handler.ExecuteResult.Messages != null)
            {
                foreach (JobMessage message in handler.ExecuteResult.Messages)
                {
					sb.Append("<li>");
					// Each message is shown as its type's enum name and its text, laid out by the
					// localized "Rest_GenericItalicValue" format.
					sb.AppendFormat(GetString("Rest_GenericItalicValue"),
							System.Enum.GetName(typeof(esriJobMessageType), message.MessageType), message.MessageDesc);
					sb.AppendLine("</li>");
                }
            }
			sb.AppendLine("</ul>");

			sb.AppendLine();
            return sb.ToString();
        }
		
		private void WriteSimpleOutputParameter(StringBuilder sb, string name, GPValue gpValue)
        {
            // Record sets and feature layers are left out of the table because
            // WriteComplexOutputParameter renders them as folders. A value that GPValueToString
            // turns into null gets no row either.
            if (gpValue == null || gpValue is GPFeatureRecordSetLayer || gpValue is GPRecordSet)
                return;

			string value = GPValueToString(gpValue);
            if (value != null) 
            { 
                sb.AppendLine("<tr valign=\"top\">");
                sb.AppendLine(string.Format("<td>{0}</td>", name));
                sb.AppendLine(string.Format("<td>{0}</td>", value));
                sb.AppendLine("</tr>");
            }
        }
		
		protected override void WriteBreadcrumbs()
		{
			BreadcrumbWriter.WriteGPTaskBreadcrumbs(handler);
		}
		
		private void WriteComplexOutputParameter(XmlTextWriter writer, GPParameterInfo paramInfo, GPValue gpValue)
		{
			// Record-like values become a folder whose name includes the record count; for
			// example, 12 records under a parameter named Output gives "Output (12)".
			GPRecords gpRecords = GPRecords.CreateGPRecords(gpValue);
			if (gpRecords != null)
			{
				writer.WriteStartElement("Folder");
				writer.WriteElementString("name", string.Format("{0} ({1})", XmlEscape(paramInfo.DisplayName), gpRecords.Records.Length));
				writer.WriteElementString("open", "1");
				writer.WriteElementString("Snippet", "");			
				
				WriteGPRecords(writer, gpRecords, handler.StyleUrl);
		
				writer.WriteEndElement();
			}
			else if (gpValue is GPDataFile)
			{
				string dataType = paramInfo.DataType;
				// Data file outputs get a NetworkLink to their URL only for these three declared
				// types; any other data file output writes nothing. The link uses onRequest, so
				// the client loads it only on demand.
				if (dataType == "GPFeatureRecordSetLayer" || dataType == "GPRasterDataLayer" || dataType == "GPRasterData")
				{
					GPDataFile gpDataFile = (GPDataFile)gpValue;

					writer.WriteStartElement("NetworkLink");
					writer.WriteElementString("name", XmlEscape(paramInfo.DisplayName));
					writer.WriteElementString("open", "1");
					writer.WriteStartElement("Url");
					writer.WriteElementString("viewRefreshMode", "onRequest");
					writer.WriteElementString("href", gpDataFile.Data.URL);
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
			}
		}
	}
}
