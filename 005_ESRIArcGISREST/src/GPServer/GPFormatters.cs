/*
 * Builds KML for geoprocessing jobs. GPRasterParamKmzFormatter writes one NetworkLink that asks
 * the server for KMZ map images of a job's result parameter, sized to the client's current view.
 * GPJobKmlFormatter writes a job document: a status folder, links to results and inputs when the
 * job succeeded, and the job messages. In each class, Init turns handler data that cannot be read
 * into a RestException with status 500. WriteKmlContent then writes nested elements through the
 * XmlTextWriter, and every WriteStartElement must be matched by a WriteEndElement in the same
 * order.
 */
using System; 
using System.Collections.Generic;
using System.Web;
using System.Text;
using System.Net;
using System.Xml;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;

using ESRI.ArcGIS.REST.MapServer; 

namespace ESRI.ArcGIS.REST.GPServer
{
   #region GPRasterParamKmzFormatter Class

    internal class GPRasterParamKmzFormatter : KmzFormatter
    {
        #region Fields

        /// <summary>
        /// Holds the handler under its parameter-specific type so the class can use Parameter,
        /// ParamName, JobID and the LOD settings that the base formatter does not know about.
        /// </summary>
        private GPParameterRequestHandler handler = null;

        #endregion

        #region Constructor(s)

        public GPRasterParamKmzFormatter(GPParameterRequestHandler handler, string filename) : base(handler, filename) 
        {
            this.handler = handler; 
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Any exception from reading handler.Parameter is swallowed, so the finally block treats a
        /// failed read and a null value the same way: it sets a 500 RestException naming the
        /// parameter and the job.
        /// </summary>
        public override void Init()
        {
            GPValue gpValue = null;
            try
            {
                gpValue = handler.Parameter;
            }
            catch { }
            finally
            {
                if (gpValue == null)
                {
                    string errMsg = string.Format(GetString("Rest_GPParamNotAvailable"), handler.ParamName, handler.JobID);
                    RestException = new RestException(errMsg, null, HttpStatusCode.InternalServerError);
                }
            }
        }

        #endregion

        #region Protected Methods
                
        protected override void WriteKmlContent(System.Xml.XmlTextWriter writer)
        {            
            // Builds the address of the parameter under the result map service, for example
            // {appPath}/{mapService}/GPServer/{task}/jobs/{jobId}/results/{param}. Only the task
            // and parameter names are URL-encoded.
            string jobParamUrl = string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{7}",                 
                handler.ServicesApplicationPath, 
                handler.ResultMapServerName,
                "GPServer",
                RestUtils.UrlEncode(handler.TaskName),
                "jobs",
                handler.JobID,
                "results",
                RestUtils.UrlEncode(handler.ParamName));
                                   
            // The bracketed tokens are KML viewFormat placeholders that the client fills with its
            // view box and pixel size. SR 4326 keeps the box and the image in WGS84 degrees, as
            // KML expects. The incoming query string is appended so the request's own options
            // carry into each refresh.
            string hrefFormat = string.Format("f=kmz&bboxSR=4326&imageSR=4326&transparent=true&bbox=[bboxWest],[bboxSouth],[bboxEast],[bboxNorth]&size=[horizPixels],[vertPixels]&{0}",
                Context.Request.QueryString.ToString());
            
            // Builds a map-export handler from the parameter handler to get map extents in
            // geographic coordinates. The initial extent places the camera and the full extent
            // bounds the Region.
            MapServer.ExportMapRequestHandler handler2 = new ExportMapRequestHandler(handler); 
            EnvelopeN mapExtent = handler2.MapInfo.GeogInitialExtent;
            EnvelopeN fullExtent = handler2.MapInfo.GeogFullExtent;
                        
            writer.WriteStartElement("NetworkLink");
            writer.WriteElementString("open", "1");
            writer.WriteElementString("name", XmlEscape(handler.ParameterInfo.DisplayName));

            writer.WriteStartElement("LookAt");
            // The camera looks at the centre of the initial extent. The range is the extent's
            // width in degrees times 65000, so an extent 2 degrees wide gives a range of 130000.
            writer.WriteElementString("longitude", XmlConvert.ToString((mapExtent.XMin + mapExtent.XMax) / 2)); 
            writer.WriteElementString("latitude", XmlConvert.ToString((mapExtent.YMin + mapExtent.YMax) / 2));
            writer.WriteElementString("range", XmlConvert.ToString((mapExtent.XMax - mapExtent.XMin) * 65000));
            writer.WriteEndElement();

            // The Region makes the link load only while the full extent is on screen at a suitable
            // size.
            writer.WriteStartElement("Region");

            writer.WriteStartElement("LatLonAltBox");
            writer.WriteElementString("north", XmlConvert.ToString(fullExtent.YMax)); 
            writer.WriteElementString("south", XmlConvert.ToString(fullExtent.YMin));
            writer.WriteElementString("east", XmlConvert.ToString(fullExtent.XMax)); 
            writer.WriteElementString("west", XmlConvert.ToString(fullExtent.XMin));
            writer.WriteEndElement();

            writer.WriteStartElement("Lod");
            // When the handler sets no limits, minLodPixels defaults to 128 and maxLodPixels to
            // -1, which KML reads as no upper limit.
            writer.WriteElementString("minLodPixels", (handler.MinLodPixels == null ? 128 : handler.MinLodPixels.Value).ToString()); 
            writer.WriteElementString("maxLodPixels", (handler.MaxLodPixels == null ? -1 : handler.MaxLodPixels.Value).ToString());
            writer.WriteEndElement();

            // Closes Region, which is still open after LatLonAltBox and Lod are written.
            writer.WriteEndElement();            

            writer.WriteStartElement("Url");
            // onStop with a time of 2 asks for a new image 2 seconds after the camera stops
            // moving.
            writer.WriteElementString("viewRefreshMode", "onStop");
            writer.WriteElementString("viewRefreshTime", "2");
            writer.WriteElementString("href", jobParamUrl);
            writer.WriteElementString("viewFormat", hrefFormat);
            writer.WriteEndElement();

            // Closes the NetworkLink opened at the start of the method.
            writer.WriteEndElement();
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteGPParameterBreadcrumbs(handler); 
        }

        #endregion
        
    }

    #endregion

    #region GPJobKmlFormatter Class

    internal class GPJobKmlFormatter : KmzFormatter
    {
        #region Fields

        /// <summary>
        /// Holds the handler under its job-specific type for job status, messages and parameter
        /// lists.
        /// </summary>
        private GPJobRequestHandler handler = null;        

        #endregion

        #region Constructor(s)

        public GPJobKmlFormatter(GPJobRequestHandler handler, string filename) : base(handler, filename) 
        {
            this.handler = handler;           
        }
        
        #endregion        

        #region Public Methods

        /// <summary>
        /// The status is read after base.Init and before Errors is checked, so a failure recorded
        /// while the status is fetched becomes a 500 RestException. The handler's own errors are
        /// cleared so that only this message remains.
        /// </summary>
        public override void Init()
        {
            base.Init();
            esriJobStatus status = this.handler.JobStatus;
            if (this.handler.Errors.Count > 0)
            {
                this.handler.Errors.Clear();
                string errMsg = string.Format(GetString("Rest_UnableToGetJobStatus"), handler.TaskName, handler.JobID);
                RestException = new RestException(errMsg, null, HttpStatusCode.InternalServerError);
            }
        }
                                
        /// <summary>
        /// Writes a Document containing one Folder. The folder is named with the tool and status,
        /// for example "Buffer (esriJobSucceeded)", and its Snippet is the job id. Results are
        /// added only for a succeeded job; messages are added for any status.
        /// </summary>
        protected override void WriteKmlContent(System.Xml.XmlTextWriter writer)
        {
            writer.WriteStartElement("Document"); 
            writer.WriteElementString("name", string.Format("{0} ({1})", XmlEscape(handler.ToolInfo.DisplayName), GetString("Rest_JobDetails")));
            writer.WriteElementString("open", "1");

            //status
            writer.WriteStartElement("Folder");
            writer.WriteElementString("name", string.Format("{0} ({1})", XmlEscape(handler.ToolInfo.DisplayName), Enum.GetName(typeof(esriJobStatus), handler.JobStatus)));
            writer.WriteElementString("open", "1");
            writer.WriteElementString("Snippet", handler.JobID);

            //results
            if (handler.JobStatus == esriJobStatus.esriJobSucceeded)
            {                
                WriteResults(writer);
            }

            //messages
            WriteMessages(writer);

            //end Folder
            writer.WriteEndElement();

            //end Document
            writer.WriteEndElement(); 
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteGPTaskBreadcrumbs(handler);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called only for succeeded jobs. Result links come first and input links second, as
        /// sibling folders.
        /// </summary>
        void WriteResults(XmlTextWriter writer)
        {
            WriteResultParameters(writer);
                        
            WriteInputs(writer); 
        }

        /// <summary>
        /// Writes no folder when the tool has no output parameters.
        /// </summary>
        void WriteResultParameters(XmlTextWriter writer)
        {
            List<GPParameterInfo> resultParams = handler.OutputParameters;

            if (resultParams.Count > 0)
            {
                string href = null;

                // The job's results base path without a parameter name. Unlike the parameter names
                // added below, the task name is not URL-encoded here.
                string urlFormat = string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}",
                   handler.ServicesApplicationPath,
                   handler.GPServiceName,
                   "GPServer",
                   handler.TaskName,
                   "jobs", 
                   handler.JobID, 
                   "results");

                writer.WriteStartElement("Folder");
                writer.WriteElementString("name", GetString("Rest_Results"));
                writer.WriteElementString("open", "1");
                // Empty Snippet, so the client shows no preview line under the folder.
                writer.WriteElementString("Snippet", ""); 

                foreach (GPParameterInfo param in resultParams)
                {                    
                    writer.WriteStartElement("NetworkLink");
                    writer.WriteElementString("name", XmlEscape(param.DisplayName));
                    writer.WriteElementString("open", "1"); 

                    writer.WriteStartElement("Url");
                    writer.WriteElementString("viewRefreshMode", "onRequest");                    

                    //mapserver feature
                    if (!String.IsNullOrEmpty(handler.ResultMapServerName))
                    {
                        //record set
                        if (param.DataType == "GPFeatureRecordSetLayer" || param.DataType == "GPRasterDataLayer")
                        {
                            // When a result map service exists, feature record set and raster
                            // layers link to a KMZ image, for example
                            // .../jobs/j1/results/out/kml/mapImage.kmz.
                            href = string.Format("{0}/{1}/{2}/{3}", urlFormat, RestUtils.UrlEncode(param.Name), "kml", "mapImage.kmz"); 
                        }
                        else //rest 
                        {                            
                            // Other data types under a result map service ask the parameter
                            // resource for f=kmz.
                            href = string.Format("{0}/{1}?f={2}", urlFormat, RestUtils.UrlEncode(param.Name), "kmz"); 
                        }
                    }
                    //rest
                    else
                    {                        
                        // With no result map service, every parameter uses the plain f=kmz
                        // resource.
                        href = string.Format("{0}/{1}?f={2}", urlFormat, RestUtils.UrlEncode(param.Name), "kmz"); 
                    }
                    writer.WriteElementString("href", href); 
                    writer.WriteElementString("viewFormat", "");

                    //end Url
                    writer.WriteEndElement();

                    //end NetworkLink
                    writer.WriteEndElement(); 
                }

                //end Results folder
                writer.WriteEndElement();                     
            }                        
        }

        /// <summary>
        /// Writes one NetworkLink per input parameter inside a folder that starts collapsed; writes
        /// nothing when there are no inputs.
        /// </summary>
        void WriteInputs(XmlTextWriter writer)
        {
            //get input parameters            
            List<GPParameterInfo> inputParams = handler.InputParameters;

            if (inputParams.Count > 0)
            {
                // The doubled braces survive this Format call as {0}, which is filled later with
                // each encoded parameter name, for example .../jobs/j1/inputs/{0}?f=kmz.
                string urlFormat = string.Format("{0}/{1}/{2}/{3}/{4}/{5}/{6}/{{0}}?f={7}",
                   handler.ServicesApplicationPath,
                   handler.GPServiceName,
                   "GPServer",
                   handler.TaskName,                    
                   "jobs", 
                   handler.JobID, 
                   "inputs",
                   "kmz");

                writer.WriteStartElement("Folder");
                writer.WriteElementString("name", GetString("Rest_Inputs"));
                writer.WriteElementString("open", "0");
                writer.WriteElementString("Snippet", "");

                foreach (GPParameterInfo param in inputParams)
                {
                    writer.WriteStartElement("NetworkLink");
                    writer.WriteElementString("name", XmlEscape(param.DisplayName));

                    writer.WriteStartElement("Url");
                    writer.WriteElementString("viewRefreshMode", "onRequest");
                    // Fills the remaining {0} with the URL-encoded parameter name.
                    writer.WriteElementString("href", string.Format(urlFormat, RestUtils.UrlEncode(param.Name))); 
                    writer.WriteElementString("viewFormat", "");
                    writer.WriteEndElement();

                    writer.WriteEndElement();                    
                }

                writer.WriteEndElement(); 
            }                      
        }       

        void WriteMessages(XmlTextWriter writer)
        {
            //get messages
            JobMessage[] jobMessages = handler.JobMessages; 
            // Writes the messages folder only when at least one message exists.
            if (jobMessages != null && jobMessages.Length > 0)
            {
                writer.WriteStartElement("Folder"); 
                writer.WriteElementString("name", GetString("Rest_JobMessages"));
                writer.WriteElementString("open", "0");
                // The snippet previews the newest message, taken as the last element of the array.
                writer.WriteElementString("Snippet", jobMessages[jobMessages.Length - 1].MessageDesc); 
                
                writer.WriteStartElement("description");
                // CDATA lets the HTML list pass into the description without XML escaping.
                writer.WriteCData(GetMessagesDescription()); 
                writer.WriteEndElement();

                writer.WriteEndElement(); 
            }            
        }

        /// <summary>
        /// Reads handler.JobMessages again and builds a &lt;ul&gt; with one &lt;li&gt; per message.
        /// Each item is formatted by the localized pattern with the message type's enum name and
        /// its text.
        /// </summary>
        string GetMessagesDescription()
        {
            StringBuilder html = new StringBuilder();            

            //messages
            html.AppendLine();
            html.AppendLine("<ul>");
            foreach (JobMessage message in handler.JobMessages)
            {                
                html.Append("<li>");
                html.AppendFormat(GetString("Rest_GenericItalicValue"), Enum.GetName(typeof(esriJobMessageType), message.MessageType), message.MessageDesc);
                html.AppendLine("</li>");
            }
            html.AppendLine("</ul>");           
            html.AppendLine();

            return html.ToString();
        }

        /// <summary>
        /// Appends a two-cell table row to sb. Nothing is appended for a null value, a feature
        /// record set layer, a record set, or a value whose string form is null.
        /// </summary>
        void WriteSimpleOutputParameter(StringBuilder sb, string name, GPValue gpValue)
        {            
            //no value
            if (gpValue == null)
            {
                return;
            }

            //record sets and data files not suported            
            if ((gpValue is GPFeatureRecordSetLayer) ||
               (gpValue is GPRecordSet))
            {
                return;
            }

            //get string value
            string gpValueString = GPValueToString(gpValue); 

            //write string value when not null
            if(gpValueString != null)
            {
                sb.AppendLine("<tr valign=\"top\">");
                sb.AppendLine(string.Format("<td>{0}</td>", name));
                sb.AppendLine(string.Format("<td>{0}</td>", gpValueString));
                sb.AppendLine("</tr>");
            }
        }
        #endregion
    }

    #endregion
}
