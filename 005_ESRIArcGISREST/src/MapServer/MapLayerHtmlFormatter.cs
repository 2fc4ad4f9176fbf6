/*
 * Renders the HTML page for one map service layer. Title and header text are computed once and
 * cached, falling back to a layer-not-found message when the layer's details cannot be read. The
 * body lists parent and sub-layer links, the layer's properties and, for queryable layers, a query
 * operation; breadcrumbs come from BreadcrumbWriter.WriteMapLayerBreadcrumbs.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
namespace ESRI.ArcGIS.REST.MapServer
{
    internal class MapLayerHtmlFormatter : HtmlFormatter
    {
        public MapLayerHtmlFormatter(MapLayerRequestHandler handler) : base(handler)
        {
            this.handler = handler;
        }
        protected override void WriteBreadcrumbs()
        {
            
            BreadcrumbWriter.WriteMapLayerBreadcrumbs(handler);
        }
        protected override string Title
        {
            get
            {
                // Cached in the title field after the first read; any exception, such as from
                // MapLayerInfo being null, switches to the not-found text with the layer id.
                if (title == null)
                {
                    try
                    {
                        title = string.Format("{0} - {1}", handler.MapLayerInfo.Name, handler.MapServiceName);
                    }
                    catch
                    {
                        title = string.Format(GetString("Rest_ErrorLayerNotFound"), handler.LayerID);
                    }
                }
                return title;
            }
        }
        protected override string Header
        {
            get
            {
                if (header == null)
                {
                    try
                    {
                        
                        // The resource string receives the layer name and id as arguments; an
                        // exception here also yields the not-found text.
                        header = string.Format(GetString("Rest_LayerAndIDValues"), handler.LayerName, handler.LayerID);
                    }
                    catch
                    {
                        header = string.Format(GetString("Rest_ErrorLayerNotFound"), handler.LayerID);
                    }
                }
                return header;
            }
        }
        protected override void WriteBody()
        {
            // The body stays empty when errors exist or the layer was not found.
            if (Errors.Count > 0 || handler.MapLayerInfo == null)
                return;
            // Parent and sub-layer rows appear only when the layer has them.
            if (handler.ParentLayerInfo != null)
                WritePropertyLoc("Rest_ParentLayer", GetParentLayerLink());

            if (handler.SubLayerInfos.Count > 0)
                WriteListPropertyLoc("Rest_SubLayers", GetSublayerLinksList());
            
            WritePropertyLoc("Rest_DisplayField", handler.DisplayField);
            WritePropertyLoc("Rest_Type", handler.LayerType);
            WritePropertyLoc("Rest_GeometryType", handler.GeometryType);
            WritePropertyLoc("Rest_Description", handler.Description);
            WritePropertyLoc("Rest_DefinitionExpression", handler.DefinitionExpression);
            WritePropertyLoc("Rest_CopyrightText", handler.CopyrightText);
            WritePropertyLoc("Rest_MinScale", handler.MinScale.ToString());
            WritePropertyLoc("Rest_MaxScale", handler.MaxScale.ToString());
            WriteExtentPropertyLoc("Rest_Extent", handler.Extent);
            WriteFieldsPropertyLoc("Rest_Fields", handler.Fields);
            
            WriteOperations();
        }
        List<string> GetSublayerLinksList()
        {
            List<string> sublayerLinks = new List<string>();
            string baseUrl = handler.RawUrl;
            // Cutting after the last '/' keeps the path up to the layer segment, so
            // ".../MapServer/3" gives ".../MapServer/", and each sublayer id is appended to it,
            // e.g. ".../MapServer/5".
            baseUrl = baseUrl.Substring(0, baseUrl.LastIndexOf('/') + 1);
            foreach (var subLayerInfo in handler.SubLayerInfos)
            {
                // The base path is attribute-encoded for the href and the sublayer name
                // HTML-encoded for the link text.
                sublayerLinks.Add(string.Format("<a href=\"{0}{1}\">{2}</a>", System.Web.HttpUtility.HtmlAttributeEncode(baseUrl), subLayerInfo.LayerID, System.Web.HttpUtility.HtmlEncode(subLayerInfo.Name)));
            }
            return sublayerLinks;
        }
        string GetParentLayerLink()
        {
            string baseUrl = handler.RawUrl;
            baseUrl = baseUrl.Substring(0, baseUrl.LastIndexOf('/') + 1);
            // Same base-path cut as the sublayer links, with the parent's id appended before
            // encoding.
            baseUrl += handler.ParentLayerInfo.LayerID;
            return string.Format("<a href=\"{0}\">{1}</a>", System.Web.HttpUtility.HtmlAttributeEncode(baseUrl), System.Web.HttpUtility.HtmlEncode(handler.ParentLayerInfo.Name));

        }
        void WriteOperations()
        {
            // Query is the only operation offered, and only for queryable layers; other layers get
            // no operations list.
            if (handler.IsQueryable.Value)
            {
                var ops = new List<Pair>();

                ops.Add(new Pair("query", GetString("Rest_QueryLayer")));

                WriteSupportedOperations(ops);
            }
        }

        MapLayerRequestHandler handler;
        /// <summary>
        /// Null until the Header getter first computes it.
        /// </summary>
        string header;
        /// <summary>
        /// Null until the Title getter first computes it.
        /// </summary>
        string title;
    }
}
