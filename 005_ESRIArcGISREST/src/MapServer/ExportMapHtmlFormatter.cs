/*
 * Builds the HTML page for a map export request. WriteBody shows the exported image with its
 * width, height, extent, spatial reference and scale, but only when no errors were recorded. It
 * then always writes a form prefilled with the request's inputs, so the user can change them and
 * export again. Every value echoed into an input passes through EncodeValue, while localized
 * labels and the handler's image URL are written as given.
 */
using System;
using System.Web;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;

namespace ESRI.ArcGIS.REST.MapServer
{
    class ExportMapHtmlFormatter : HtmlFormatter
    {
        ExportMapRequestHandler handler;

        public ExportMapHtmlFormatter(ExportMapRequestHandler handler) : base(handler)
        {
            this.handler = handler;
            // Sets the inherited flag to false; WriteBody itself leaves out the map when Errors is
            // non-empty and still writes the form.
            emptyBodyIfErrors = false;
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteMapServerBreadcrumbs(handler);
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, and HTML encoding stops quotes or
        /// angle brackets in a value from closing the value attribute.
        /// </summary>
        private static String EncodeValue(Object value)
        {
            return HttpUtility.HtmlEncode(Convert.ToString(value));
        }

        protected override string Header
        {
            get 
            {
                return String.Format(GetString("Rest_ExportMapImageMapName"), handler.MapServiceName);
            }
        }
        
        protected override void WriteBody()
        {
            // The map section depends on a successful export, while the form is written either way
            // so that a bad request can be corrected.
            if (Errors.Count == 0)
            {
                WriteMap();
            }
            WriteForm();
        }

        private void WriteForm()
        {
            // The form has no action or method, so a browser resubmits it with GET to this page's
            // URL, and each input name becomes a query parameter.
            WriteLine("<form>");
            WriteLine("<table style=\"border:1px solid #000000;\">");
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_BoundingBox");
            WriteLine("</td>");
            WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" size=\"75\"/></td>",
                "bbox", EncodeValue(handler.InBbox)));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_BoundingBoxSpatialReference");
            WriteLine("</td>");
            WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>",
                "bboxSR", EncodeValue(handler.InBboxWkid)));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_Layers");
            WriteLine("</td>");
            WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>",
                "layers", EncodeValue(handler.InLayers)));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_LayerDefs");
            WriteLine("</td>");
            WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\" size=\"75\"/></td>",
                "layerdefs", EncodeValue(handler.InLayerDefs)));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_ImageSize");
            WriteLine("</td>");
            WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>",
                "size", EncodeValue(handler.InSize)));
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_ImageSpatialReference");
            WriteLine("</td>");
            WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>",
                "imageSR", EncodeValue(handler.InImageSR)));
            WriteLine("</tr>");

            WriteLine("<tr>");
            Write("<td>");
            Write(GetString("Rest_ImageFormat"));
            WriteLine("</td>");
            WriteLine("<td>");
            WriteLine(String.Format("<select name=\"{0}\">", "format"));
            // The option equal to InImageFormat, compared case-sensitively, is preselected; when
            // no format was given, the first supported one is. For example, with formats png and
            // jpg, no input selects png and input jpg selects jpg.
            for (int i = 0; i < handler.SupportedImageFormats.Count; i++)
            {
                String format = handler.SupportedImageFormats[i];
                bool selected = (handler.InImageFormat == format);
                if (i == 0 && String.IsNullOrEmpty(handler.InImageFormat))
                    selected = true;
                WriteLine(String.Format("<option value=\"{0}\"{1}>{0}</option>", format,
                    selected ? " selected='true'" : ""));
            }
            WriteLine("</select>");
            WriteLine("</td>");
            WriteLine("</tr>");

            WriteLine("<tr>");
            Write("<td>");
            Write(GetString("Rest_BackgroundTransparent"));
            WriteLine("</td>");
            WriteLine("<td>");
            // Exactly one of the two radio buttons carries checked, matching the handler's
            // Transparent value.
            Write(String.Format("<input type=\"radio\" name=\"{0}\" value=\"{1}\"{2}/>",
                "transparent", "true", handler.Transparent ? " checked='true'" : ""));
            Write(GetString("Rest_Yes"));
            WriteLine("&nbsp;");
            Write(String.Format("<input type=\"radio\" name=\"{0}\" value=\"{1}\"{2}/>",
                "transparent", "false", !handler.Transparent ? " checked='true'" : ""));
            Write(GetString("Rest_No"));
            WriteLine("</td>");
            WriteLine("</tr>");

            WriteLine("<tr valign=\"top\">");
            WriteLine("<td>");
            WriteLabelLoc("Rest_DPI");
            WriteLine("</td>");
            WriteLine(String.Format("<td><input type=\"text\" name=\"{0}\" value=\"{1}\"/></td>",
                "dpi", EncodeValue(handler.InDPI)));
            WriteLine("</tr>");

            WriteLine("<tr>");
            Write("<td>");
            Write(GetString("Rest_FormatLabel")); 
            WriteLine(" </td>");
            WriteLine("<td>");
            WriteLine(String.Format("<select name=\"{0}\">", "f"));
            WriteLine(String.Format("<option value=\"{0}\"{1}>{2}</option>", 
                "html", handler.Format == "html" ? " selected='true'" : "", GetString("Rest_HTML")));
            WriteLine(String.Format("<option value=\"{0}\"{1}>{2}</option>", 
                "image", handler.Format == "image" ? " selected='true'" : "", GetString("Rest_Image")));
            // The KMZ choice is offered only when the map service allows KML.
            if (handler.MapServiceInfo.AllowKml)
            {
                WriteLine(String.Format("<option value=\"{0}\"{1}>{2}</option>",
                    "kmz", handler.Format == "kmz" ? " selected='true'" : "", GetString("Rest_KMZ")));
            }
            WriteLine(String.Format("<option value=\"{0}\"{1}>{2}</option>", 
                "pjson", handler.Format == "json" ? " selected='true'" : "", GetString("Rest_JSON")));
            WriteLine("</select>");
            WriteLine("</td>");
            WriteLine("</tr>");

            WriteLine(String.Format("<tr><td colspan=\"2\" align=\"left\"><input type=\"submit\" value=\"{0}\" /></td></tr>", 
                GetString("Rest_ExportMapImage")));
            WriteLine("</table>");
            WriteLine("</form>");
            WriteBreakingLine();

        }

        /// <summary>
        /// Writes nothing unless the handler holds a map image. Otherwise it writes a two-cell
        /// table, with the picture or its substitute on the left and the image facts on the right.
        /// </summary>
        internal void WriteMap()
        {
            if (handler.MapImage != null)
            {
                // get the extent of image (not of map)
                EnvelopeN extent = (EnvelopeN)handler.MapImage.Extent;

                // use a table to create a grid
                WriteLine("<table cellspacing=\"5\" border=\"0\">");
                WriteLine("<tr valign=\"top\">");
                WriteLine("<td>");

                // map image
                if (!String.IsNullOrEmpty(handler.MapImage.ImageURL))
                {
                    // For the html response format, PDF and SVG exports get a download box instead
                    // of an inline image; every other case, including non-html formats, embeds the
                    // URL in an img tag.
                    if (handler.Format == "html")
                    {
                        // asking for PDF or SVG and a response format of HTML
                        // we have to display a download link
                        if (handler.ImageDescription.ImageType.ImageFormat == esriImageFormat.esriImagePDF
                            || handler.ImageDescription.ImageType.ImageFormat == esriImageFormat.esriImageSVG)
                        {
                            String vurl = handler.MapImage.ImageURL;
                            // The box takes the image's pixel width and height, so it fills the
                            // same space the picture would.
                            WriteLine(String.Format(
                                "<div style=\"border:2px solid #000000;text-align:center;width:{0}px;height:{1}px;\"><a href=\"{2}\">{3}</a></div>",
                                handler.MapImage.ImageWidth, handler.MapImage.ImageHeight, vurl, GetString("Rest_DownloadLink")));
                        }
                        else
                        {
                            WriteLine(String.Format(
                                "<img style=\"background-color:#000000;border:2 solid #000000;\" src=\"{0}\"/>",
                                handler.MapImage.ImageURL));
                        }
                    }
                    else
                    {
                        WriteLine(String.Format(
                            "<img style=\"background-color:#000000;border:2 solid #000000;\" src=\"{0}\"/>",
                            handler.MapImage.ImageURL));
                    }

                }
                else
                {
                    // When there is no image URL, a box of the image's size holds a localized
                    // error message instead.
                    WriteLine(String.Format(
                        "<div style=\"border:2px solid #000000;color:#ffaaaa;width:{0}px;height:{1}px;\">{2}</div>",
                        handler.MapImage.ImageWidth, handler.MapImage.ImageHeight, GetString("Rest_CouldNotGetImageUrl")));
                }

                WriteLine("</td>");
                WriteLine("<td>");

                // Each localized pattern receives its single value as {0}.
                WriteBreakingLine(String.Format(GetString("Rest_WidthValue"), handler.MapImage.ImageWidth));
                WriteBreakingLine(String.Format(GetString("Rest_HeightValue"), handler.MapImage.ImageHeight));
                WriteLine(GetString("Rest_ExtentLabel"));
                WriteLine("<ul>");
                WriteBreakingLine(String.Format(GetString("Rest_XMinValue"), extent.XMin));
                WriteBreakingLine(String.Format(GetString("Rest_YMinValue"), extent.YMin));
                WriteBreakingLine(String.Format(GetString("Rest_XMaxValue"), extent.XMax));
                WriteBreakingLine(String.Format(GetString("Rest_YMaxValue"), extent.YMax));
                // The spatial reference line is written only when the extent carries one.
                if (extent.SpatialReference != null)
                {
                    WriteBreakingLine(String.Format(GetString("Rest_SpatialReferenceValue"),
                        SpatialReferenceToString(extent.SpatialReference)));
                }
                WriteBreakingLine();
                WriteBreakingLine("</ul>");
                WriteBreakingLine(String.Format(GetString("Rest_ScaleValue"), handler.MapImage.MapScale));
                WriteLine("</td>");
                WriteLine("</tr>");
                WriteLine("</table>");

            }
        }
    }
}
