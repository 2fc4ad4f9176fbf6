/*
 * Produces KML or KMZ output for one geoprocessing job parameter. Init reads handler.Parameter
 * early and records a RestException when the value is missing or the read throws. WriteResponse
 * either streams the parameter's embedded KMZ bytes straight to the client or falls back to the
 * base KMZ output, which calls WriteKmlContent. That method writes one of three shapes: a list of
 * records, a map image drawn by the map-export KMZ formatter, or a single folder that describes
 * the value as text.
 */
using System;
using System.Xml;
using System.Net;

using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.REST.MapServer;

namespace ESRI.ArcGIS.REST.GPServer
{
    internal class GPParameterKmzFormatter : KmzFormatter
    {
        GPParameterRequestHandler handler;
        public GPParameterKmzFormatter(GPParameterRequestHandler handler, string filename) : base(handler, filename)
        {
            this.handler = handler;
        }

        /// <summary>
        /// Any exception from reading Parameter is swallowed, and the finally turns both a throw
        /// and a null value into the same 500 RestException naming ParamName and JobID.
        /// </summary>
        public override void Init()
        {
            // issue request on init so issues can eventually show up as RestException
            GPValue gpValue = null;
            try
            {
                gpValue = handler.Parameter;
            }
            catch 
            {
            }

            finally
            {
                if (gpValue == null)
                {
                    string message = string.Format(GetString("Rest_GPParamNotAvailable"), handler.ParamName, handler.JobID);
                    RestException = new RestException(message, null, HttpStatusCode.InternalServerError);
                }
            }
        }
       
        protected override void WriteResponse()
        {
            // This path runs only when embedded KMZ is requested and the value is a GPDataFile.
            // Its EmbeddedData bytes are written unchanged as an attachment named filename plus
            // ".kmz", and no KML is generated.
            if (handler.KmzEmbedded && handler.Parameter is GPDataFile)
            {
                GPDataFile gpDataFile = (GPDataFile)handler.Parameter;
                Context.Response.AddHeader("Content-Disposition", String.Format("attachment; filename=\"{0}.kmz\"", filename));
                Context.Response.OutputStream.Write(gpDataFile.Data.EmbeddedData, 0, gpDataFile.Data.EmbeddedData.Length);
                return;
            }
            else
                base.WriteResponse();
        }

        protected override void WriteKmlContent(XmlTextWriter writer)
        {
            GPValue gpValue = handler.Parameter;
            bool shouldReturnImage = ShouldReturnImage();
            // Records are built only when no image is returned, so the record branch and the image
            // branch below never both run.
            GPRecords gpRecords = shouldReturnImage ? null : GPRecords.CreateGPRecords(gpValue);

            string documentName = XmlEscape(handler.ParameterInfo.DisplayName);
            // For example, a display name "Output" with 12 records becomes "Output (12)".
            if (gpRecords != null)           
                documentName = string.Format("{0} ({1})", documentName, gpRecords.Records.Length);

            writer.WriteStartElement("Document");
            writer.WriteElementString("name", documentName);
            writer.WriteElementString("open", "1");
            writer.WriteElementString("Snippet", "");

            if (gpRecords != null)
                WriteGPRecords(writer, gpRecords, handler.StyleUrl);

            if (shouldReturnImage)
            {
                // The map handler is built from this GP handler, and its formatter writes the map
                // into the Document element that is still open.
                ExportMapRequestHandler mapHandler = new ExportMapRequestHandler(handler);
                ExportMapKmzFormatter mapFormat = new ExportMapKmzFormatter(mapHandler, "nofile");
                mapFormat.WriteMap(writer);
            }
            
            // This is the fallback when the value yields neither records nor an image.
            if (gpRecords == null && !shouldReturnImage)
            {
                writer.WriteStartElement("Folder"); // the last point/polyline/polygon
                writer.WriteElementString("name", XmlEscape(handler.ParameterInfo.DisplayName));
                writer.WriteStartElement("description");
                writer.WriteCData(string.Format(GetString("Rest_GenericBoldDescription"), GetString("Rest_Value"), GPValueToString(gpValue)));
                writer.WriteEndElement(); // /description
                writer.WriteEndElement(); // /Folder
            }

            writer.WriteEndElement(); // /Document
        }

        /// <summary>
        /// Returns true only when a result map service name is set and the parameter's DataType is
        /// exactly GPFeatureRecordSetLayer or GPRasterDataLayer.
        /// </summary>
        private bool ShouldReturnImage()
        {
            string layerName = handler.ResultMapServerName;
            if (String.IsNullOrEmpty(layerName))
                return false;

            string dataType = handler.ParameterInfo.DataType;
            if (dataType != "GPFeatureRecordSetLayer" && dataType != "GPRasterDataLayer")
                return false;

            return true;
        }
        protected override void WriteBreadcrumbs()
        {
			BreadcrumbWriter.WriteGPParameterBreadcrumbs(handler);
		}

        private delegate void WriteXmlGeometry(XmlTextWriter writer, object geom);
	}
}
