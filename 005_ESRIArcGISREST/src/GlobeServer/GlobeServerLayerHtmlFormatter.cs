/*
 * Renders the HTML page for one globe service layer: a View In line, links to the parent and child
 * layers, then the layer's properties in a fixed order. The header is built lazily from the layer
 * name and id. If formatting it fails, the header becomes empty and a layer-not-found error is
 * recorded. That error also suppresses the body, since WriteBody writes only when Errors is empty
 * and a layer node exists. Layer links are formed from the request's raw URL.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Web;
using System.Web.UI;

namespace ESRI.ArcGIS.REST.GlobeServer
{
    internal class GlobeServerLayerHtmlFormatter : HtmlFormatter
    {
        private GlobeLayerRequestHandler handler;
        private string header;

        public GlobeServerLayerHtmlFormatter(GlobeLayerRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        } 

        protected override string Header
        {
            get
            {
                // Computed once. A failure leaves an empty string rather than null, so the error
                // is added only on the first read.
                if (header == null)
                {
                    try
                    {
                        header = string.Format(GetString("Rest_LayerAndIDValues"), handler.LayerName, handler.LayerID);
                    }
                    catch
                    {
                        header = "";
                        Errors.Add(string.Format(GetString("Rest_ErrorLayerNotFound"), handler.LayerID));
                    }
                }

                return header;
            }
        }

        protected override void WriteBody()
        {
            if (Errors.Count == 0 && handler.LayerNode != null)
            {
                WriteViewInOptions();
                // The parent link appears only for a layer that has a parent, and the sub-layer
                // list only when there is at least one child.
                if (handler.LayerNode.Parent != null)
                {
                    WritePropertyLoc("Rest_ParentLayer", GetParentLayerLink());
                }
                if (handler.LayerNode.Children.Count > 0)
                {
                    WriteListPropertyLoc("Rest_SubLayers", GetSublayerLinksList());
                }

                // NOTE: the order of additions in this block determines the rest api property order
                GlobeLayerInfo info = handler.LayerInfo;
                WritePropertyLoc("Rest_DisplayField", info.DisplayField);
                WritePropertyLoc("Rest_Type", info.LayerType);
                WritePropertyLoc("Rest_Description", info.Description);
                // Extent is optional. When present it is passed with an as cast, so an extent of
                // any other envelope type arrives as null.
                if (info.Extent != null)
                {
                    WriteExtentPropertyLoc("Rest_Extent", info.Extent as EnvelopeN);
                }
                // Enum values are shown by their member names through Enum.GetName, which returns
                // null for a value outside the enum.
                WritePropertyLoc("Rest_DataType", System.Enum.GetName(typeof(esriGlobeDataType), info.DataType));
                WritePropertyLoc("Rest_MinDistance", info.MinDistance.ToString());
                WritePropertyLoc("Rest_MaxDistance", info.MaxDistance.ToString());
                WritePropertyLoc("Rest_SamplingMode", System.Enum.GetName(typeof(esriGlobeImageSamplingMode), info.SamplingMode));
                WritePropertyLoc("Rest_BaseID", info.BaseID.ToString());
                WritePropertyLoc("Rest_BaseOption", System.Enum.GetName(typeof(esriGlobeLayerBaseOption), info.BaseOption));
                WritePropertyLoc("Rest_ExtrusionType", System.Enum.GetName(typeof(esriExtrusionType), info.ExtrusionType));
                WritePropertyLoc("Rest_ExtrusionExpression", info.ExtrusionExpression);
                WritePropertyLoc("Rest_CullingMode", System.Enum.GetName(typeof(esri3DFaceCulling), info.CullMode));
                WritePropertyLoc("Rest_CopyrightText", info.CopyrightText);
                WriteFieldsPropertyLoc("Rest_Fields", info.Fields);
            }
        }

        private List<string> GetSublayerLinksList()
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();

            // this is a hack, but we have to, we we are including the guid as a suffix for layer 0 (part of 
            // the service url) and not actually part of the layerid
            string rawUrl = handler.RawUrl;
            // Keeps everything up to and including the last slash, then appends each child's id. A
            // request for .../GlobeServer/3 therefore links child 5 to .../GlobeServer/5.
            string prefix = rawUrl.Substring(0, rawUrl.LastIndexOf('/') + 1);

            foreach (LayerNode sublayer in handler.LayerNode.Children)
            {
                list.Add(string.Format("<a href=\"{0}\">{1}</a>",
                    HttpUtility.HtmlAttributeEncode(prefix + sublayer.LayerID),
                    HttpUtility.HtmlEncode(sublayer.Name)));
            }

            return list;
        }

        private string GetParentLayerLink()
        {
            LayerNode parent = handler.LayerNode.Parent;

            // this is a hack, but we have to, we we are including the guid as a suffix for layer 0 (part of 
            // the service url) and not actually part of the layerid
            string rawUrl = handler.RawUrl;
            string prefix = rawUrl.Substring(0, rawUrl.LastIndexOf('/') + 1);
            // Uses the same prefix rule as the sub-layer links, with the parent's id appended. The
            // URL and the name are HTML-encoded before going into the anchor.
            prefix += parent.LayerID;

            return string.Format("<a href=\"{0}\">{1}</a>",
                HttpUtility.HtmlAttributeEncode(prefix),
                HttpUtility.HtmlEncode(parent.Name));
        }

        protected override void WriteBreadcrumbs()
        {
            BreadcrumbWriter.WriteGlobeLayerBreadcrumbs(handler);
        }

        private void WriteViewInOptions()
        {
            WriteLine(string.Format("<b>{0} </b>", GetString("Rest_ViewInLabel")));
            string href = null;

            // Links appear only when the service has a SOAP URL. The ArcGlobe link (f=lyr) is
            // offered only with security disabled, and the ArcGIS Explorer link (f=nmf) only when
            // the service allows KML.
            if (!string.IsNullOrEmpty(handler.SoapUrl))
            {
                if (!handler.RestAppConfig.SecurityEnabled)
                {
                    href = string.Format("{0}/{1}?f={2}", handler.ServicesPath, handler.RawRestUriEncoded, "lyr");
                    WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>", href, GetString("Rest_ArcGlobe")));
                }

                if (handler.GlobeServiceInfo.AllowKml)
                {
                    href = string.Format("{0}/{1}?f={2}", handler.ServicesPath, handler.RawRestUriEncoded, "nmf");
                    WriteLine(string.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>", href, GetString("Rest_ArcGIS_Explorer")));
                }
            }

            // The closing break is written even when no links were added.
            WriteBreakingLine("<br/>");
        }
    }
}
