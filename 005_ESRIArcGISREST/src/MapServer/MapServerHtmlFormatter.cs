/*
 * Renders the HTML description page of a map service from the metadata held by the shared
 * MapServerRequestHandler. WriteBody writes its sections in a fixed order: the "View in" links,
 * the KML footprint link, service and map properties, and the nested layer tree. Tile cache
 * details follow when the map has a single fused cache, then extents, units, image formats,
 * document info, supported interfaces and supported operations. Each helper method writes one
 * section through the inherited Write, WriteLine and WritePropertyLoc calls. If earlier processing
 * left messages in Errors the body is skipped, and any exception while writing becomes a 404
 * RestException. The ArcMap layer-file formatter derives from this class and uses this page for
 * its failures.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Globalization;
using System.Net;
using System.Xml.XPath;

using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;

namespace ESRI.ArcGIS.REST.MapServer
{
    class MapServerHtmlFormatter : HtmlFormatter
    {
        private MapServerRequestHandler handler;

        public MapServerHtmlFormatter(MapServerRequestHandler handler) : base(handler) 
        {
            this.handler = handler;
        }

        /// <summary>
        /// Localized heading pattern filled with the service name and the MapServer type name.
        /// </summary>
        protected override string Header
        {
            get 
            {
                return String.Format(GetString("Rest_ParenDescription"), handler.MapServiceName, Constants.MapServer.ToString()); 
            }
        }

        protected override void WriteBody()
        {
            // A non-empty Errors list means the request has already failed, so the body writes
            // nothing.
            if (Errors.Count > 0)
            {
                return;
            }

            try
            {
                MapServiceInfo mapServiceInfo = handler.MapServiceInfo;
                MapInfo mapInfo = mapServiceInfo.MapInfo;

                // ========== View in: ==========
                if (handler.MapServiceInfo.SupportsMapCapability)
                {
                    WriteViewInOptions();
                }
                
                // ========== view footprint in: ==========
                WriteViewFootprintOption();

                // ========== Properties ==========
                WritePropertyLoc("Rest_ServiceDescription", mapServiceInfo.ServiceDescription);
                WritePropertyLoc("Rest_MapName", handler.MapName);

                // ========== Layers with min/max scales ==========
                WritePropertyLoc("Rest_Layers", "");
                WriteLine("<ul id='mapLayerList'>");
                // When LayerNodes is null the layer list is written empty.
                if (handler.LayerNodes != null)
                {
                   WriteLayers(handler.LayerNodes);
                } 
                WriteLine("</ul>");

                WritePropertyLoc("Rest_Description", mapInfo.Description);
                WritePropertyLoc("Rest_CopyrightText", mapInfo.CopyrightText);

                WritePropertyLoc("Rest_SpatialReference", SpatialReferenceToString(mapInfo.SpatialReference));
                // Lower-cased so the page shows "true" or "false" rather than "True" or "False".
                WritePropertyLoc("Rest_SingleFusedMapCache", mapInfo.HasSingleFusedMapCache.ToString().ToLower());

                if (mapInfo.HasSingleFusedMapCache)
                {
                    WritePropertyLoc("Rest_TileInfo", "");
                    WriteLine("<ul id='tileCacheInfo'>");
                    WriteListItemPropertyLoc("Rest_Height", mapInfo.TileCacheInfo.TileRows.ToString());
                    WriteListItemPropertyLoc("Rest_Width", mapInfo.TileCacheInfo.TileCols.ToString());
                    WriteListItemPropertyLoc("Rest_DPI", mapInfo.TileCacheInfo.DPI.ToString());

                    // The localized level-count text is wrapped in italics and then used as a
                    // format pattern, so it must contain a {0} placeholder. With 20 levels, that
                    // placeholder shows 20 in italics.
                    string numLevels = String.Format("<i>{0}</i>", GetString("Rest_NumLevels"));
                    WriteListItemPropertyLoc("Rest_LOD", String.Format(numLevels, mapInfo.TileCacheInfo.LODInfos.Length.ToString()));
                    WriteLine("<ul>");

                    // Doubled braces survive this first Format as literal {0}, {1} and {2}
                    // placeholders, which are filled per level below. For level 3 with coordinates
                    // 5 and 7, the link ends in tile/3/5/7.
                    string urlBase = String.Format(
                        "{0}/{1}/tile/{{0}}/{{1}}/{{2}}",
                        handler.ServicesPath, handler.RawRestUriEncoded);

                    foreach (LODInfo lod in mapInfo.TileCacheInfo.LODInfos)
                    {
                        WriteLine("<li>");
                        WriteLine(String.Format(GetString("Rest_LevelIDValue"), lod.LevelID));
                        // Boundary tile coordinates of the full extent at this level: bounds[0]
                        // feeds the start-tile link and bounds[1] the end-tile link.
                        int[][] bounds = RestUtils.getBoundaryTileCoords(mapInfo.FullExtent, mapInfo.TileCacheInfo, lod);
                        string urlFirst = String.Format(urlBase, lod.LevelID, bounds[0][0], bounds[0][1]);
                        string urlLast = String.Format(urlBase, lod.LevelID, bounds[1][0], bounds[1][1]);
                        WriteLine(String.Format("[<a href=\"{0}\">{1}</a>,", urlFirst, GetString("Rest_StartTile")));
                        WriteLine(String.Format("<a href=\"{0}\">{1}</a>]", urlLast, GetString("Rest_EndTile")));
                        WriteLine("<ul>");
                        WriteBreakingLine(String.Format(GetString("Rest_ResolutionValue"), lod.Resolution));
                        WriteLine(String.Format(GetString("Rest_ScaleValue"), lod.Scale));
                        WriteLine("</ul>");
                        WriteLine("</li>");
                    }

                    WriteLine("</ul>");
                    WriteLine(String.Format(GetString("Rest_FormatListItemValue"), mapInfo.TileImageInfo.CacheTileFormat));
                    WriteLine(String.Format(GetString("Rest_CompQualListItemValue"), mapInfo.TileImageInfo.CompressionQuality));
                    WriteLine("<li>");
                    WriteLine(String.Format("<b>{0} </b>", GetString("Rest_OriginLabel")));
                    WriteLine("<ul>");
                    PointN origin = mapInfo.TileOrigin;
                    WriteBreakingLine(String.Format(GetString("Rest_XValue"), origin.X));
                    WriteBreakingLine(String.Format(GetString("Rest_YValue"), origin.Y));
                    // The origin's spatial reference is listed only when the origin carries one.
                    if (origin.SpatialReference != null)
                    {
                        WriteBreakingLine(String.Format(GetString("Rest_SpatialReferenceValue"), SpatialReferenceToString(origin.SpatialReference)));
                    }
                    WriteLine("</ul>");
                    WriteLine("</li>");
                    Write("<li>");
                    WriteLine(String.Format(GetString("Rest_SpatialReferenceBoldValue"), SpatialReferenceToString(mapInfo.TileCacheInfo.SpatialReference)));
                    WriteLine("</li>");
                    WriteLine("</ul>");
                }

                WriteExtentPropertyLoc("Rest_InitialExtent", mapInfo.InitialExtent);
                WriteExtentPropertyLoc("Rest_FullExtent", mapInfo.FullExtent);

                WritePropertyLoc("Rest_Units", mapInfo.Units);
                
                // Write supported image formats.
                WriteSupportedImageFormats();

                // Write service description.
                WritePropertyLoc("Rest_DocumentInfo", "");
                WriteLine("<ul id='documentInfoList'>");
                // Each document info property becomes one list item, with its key and value placed
                // into a localized pattern. An empty PropertyArray leaves the list empty.
                foreach (PropertySetProperty property in handler.MapServiceInfo.DocumentInfo.PropertyArray)
                {
                    Write("<li>");
                    Write(String.Format(GetString("Rest_GenericBoldDescription2"), property.Key, property.Value));
                    WriteLine("</li>");
                }
                WriteLine("</ul>");

                WriteSupportedInterfaces();
                WriteOperations();
            }
            catch
            {
                string message = String.Format(GetString("Rest_ServiceNotAvailable"), handler.MapServiceName, Constants.MapServer.ToString());
                throw new RestException(message, null, HttpStatusCode.NotFound);
            }
        }

        protected override void WriteBreadcrumbs()
        {
            // The breadcrumb trail for this map service is written by BreadcrumbWriter.
            BreadcrumbWriter.WriteMapServerBreadcrumbs(handler);
        }

        private void WriteSupportedInterfaces()
        {
            WriteLine(String.Format("<b>{0} </b>", GetString("Rest_SupportedInterfacesLabel")));

            // The REST link opens the pretty-printed JSON form of this resource in a new window,
            // and it is written even when no SOAP URL exists.
            WriteLine(String.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?f=json&pretty=true\">{2}</a>",
                handler.ServicesPath, handler.RawRestUriEncoded, GetString("Rest_REST")));
            
            // Without a SOAP URL only the REST link is shown, because the SOAP, OGC and mobile
            // links are all built on that URL.
            if (!String.IsNullOrEmpty(handler.SoapUrl))
            {
                string wmsUrl = null;
                string wfsUrl = null;
                string wcsUrl = null;
                string mobileUrl = null;

                // Extension names are compared exactly with the constant names, and unrecognized
                // extensions are ignored. Each match builds a GetCapabilities URL, or a WSDL URL
                // for the mobile server, under the SOAP URL and the service path, ending for
                // example in "WMSServer?request=GetCapabilities&service=WMS".
                foreach (string extension in handler.MapServiceInfo.Extensions)
                {
                    if (extension == Constants.WMSServer.ToString())
                    {
                        wmsUrl = String.Format("{0}/{1}/{2}?request=GetCapabilities&service=WMS",
                            handler.SoapUrl, handler.RawRestUriEncoded, Constants.WMSServer.ToString());
                    }
                    else if (extension == Constants.WFSServer.ToString())
                    {
                        wfsUrl = String.Format("{0}/{1}/{2}?request=GetCapabilities&service=WFS",
                            handler.SoapUrl, handler.RawRestUriEncoded, Constants.WFSServer.ToString());
                    }
                    else if (extension == Constants.WCSServer.ToString())
                    {
                        wcsUrl = String.Format("{0}/{1}/{2}?request=GetCapabilities&service=WCS",
                            handler.SoapUrl, handler.RawRestUriEncoded, Constants.WCSServer.ToString());
                    }
                    else if (extension == Constants.MobileServer.ToString())
                    {
                        mobileUrl = String.Format("{0}/{1}/{2}?wsdl",
                            handler.SoapUrl, handler.RawRestUriEncoded, Constants.MobileServer.ToString());
                    }
                }

                // Always write the soap capability
                WriteLine(String.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}/{1}?wsdl\">{2}</a>",
                    handler.SoapUrl, handler.RawRestUriEncoded, GetString("Rest_SOAP")));

                // Only write WMS and WFS capabilities if the server is actually configured to support them.
                if (wmsUrl != null)
                {
                   WriteLine(String.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}\">{1}</a>", wmsUrl, GetString("Rest_WMS")));
                }
                if (wfsUrl != null)
                {
                   WriteLine(String.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}\">{1}</a>", wfsUrl, GetString("Rest_WFS")));
                }
                if (wcsUrl != null)
                {
                   WriteLine(String.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}\">{1}</a>", wcsUrl, GetString("Rest_WCS")));
                }
                if (mobileUrl != null)
                {
                    WriteLine(String.Format("&nbsp;&nbsp;<a target=\"_blank\" href=\"{0}\">{1}</a>", mobileUrl, GetString("Rest_Mobile")));
                }
            }

            WriteBreakingLine("<br/>");
        }

        /// <summary>
        /// Writes one list item per node, linking to the layer's REST resource by its layer ID. It
        /// then recurses into the node's children inside a nested list, so the HTML nesting mirrors
        /// the layer tree. An empty node list writes nothing.
        /// </summary>
        private void WriteLayers(List<LayerNode> nodes)
        {
            foreach (LayerNode node in nodes)
            {
                MapLayerInfo info = node.MapLayerInfo;

                Write(String.Format("<li><a href=\"{0}/{1}/{2}\">{3}</a> ",
                    handler.ServicesPath,
                    handler.RawRestUriEncoded,
                    info.LayerID,
                    info.Name));

                Write(String.Format(GetString("Rest_ParentheticInfo"), info.LayerID));

                WriteLine("</li>");

                if (node.Children.Count > 0)
                {
                    WriteLine("<ul>");
                    WriteLayers(node.Children);
                    WriteLine("</ul>");
                }
            }
        }

        void WriteViewInOptions()
        {
            WriteLine(String.Format("<b>{0} </b>", GetString("Rest_ViewInLabel")));
            string url = null;
            // The ArcMap and ArcGIS Explorer links appear only when a SOAP URL exists, since both
            // generated files refer to it.
            if (!String.IsNullOrEmpty(handler.SoapUrl))
            {
                url = String.Format("{0}/{1}?f={2}",
                    handler.ServicesPath, handler.RawRestUriEncoded, Constants.FORMAT_LYR);

                if (!handler.RestAppConfig.SecurityEnabled)
                {
                    // The ArcGIS 9.2 REST endpoint sometimes fails to get the layer
                    // file from the GIS Server.  Supplying the v=9.2 forces the use of
                    // the deprecated SOAP code.  Don't use this option if security
                    // is enabled since the deprecated SOAP code does not support
                    // the TokenService.
                    url += "&v=9.2";
                }

                WriteLine(String.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>",
                    url, GetString("Rest_ArcMap")));

                // The Explorer link requires both a SOAP URL and AllowKml.
                if (handler.MapServiceInfo.AllowKml)
                {
                    url = String.Format("{0}/{1}?f={2}",
                        handler.ServicesPath, handler.RawRestUriEncoded, Constants.FORMAT_NMF);

                    WriteLine(String.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>",
                        url, GetString("Rest_ArcGIS_Explorer")));
                }
            }

            // The JavaScript API link is shown whenever a script URL is configured, whether or not
            // a SOAP URL exists.
            if (!String.IsNullOrEmpty(handler.RestConfig.JsApi.ArcGIS))
            {
                url = String.Format("{0}/{1}?f={2}",
                    handler.ServicesPath, handler.RawRestUriEncoded, Constants.FORMAT_JSAPI);

                WriteLine(String.Format("&nbsp;&nbsp;<a href=\"{0}\" target=\"_blank\">{1}</a>",
                    url, GetString("Rest_ArcGIS_JSAPI")));
            }

            // The KMZ map-image link sits under the service's kml path with the fixed name
            // mapImage.kmz.
            if (handler.MapServiceInfo.AllowKml)
            {
                url = String.Format(
                    "{0}/{1}/kml/{2}",
                    handler.ServicesPath, handler.RawRestUriEncoded, "mapImage.kmz" );

                WriteLine(String.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>",
                    url, GetString("Rest_GoogleEarth")));  
            }

            // The Virtual Earth and Google Maps links each need map support and a configured
            // script URL. Each is followed by a terms-of-use link taken from configuration.
            if (handler.MapInfo.SupportsVE && !String.IsNullOrEmpty(handler.RestConfig.JsApi.VE))
            {
                url = String.Format("{0}/{1}?f={2}",
                    handler.ServicesPath, handler.RawRestUriEncoded, Constants.FORMAT_VE);

                WriteLine(String.Format("&nbsp;&nbsp;<a href=\"{0}\" target=\"_blank\">{1}</a>",
                    url, GetString("Rest_VirtualEarth")));

                WriteLine(String.Format("<sup style=\"font-size:80%\">(<a href=\"{0}\" target=\"_blank\">{1}</a>)</sup>",
                    handler.RestConfig.JsApi.VETerms, GetString("Rest_TermsOfUse")));
            }

            if (handler.MapInfo.SupportsGMaps && !String.IsNullOrEmpty(handler.RestConfig.JsApi.GMaps))
            {
                url = String.Format("{0}/{1}?f={2}",
                    handler.ServicesPath, handler.RawRestUriEncoded, Constants.FORMAT_GMAPS);

                WriteLine(String.Format("&nbsp;&nbsp;<a href=\"{0}\" target=\"_blank\">{1}</a>",
                    url, GetString("Rest_GoogleMaps")));

                WriteLine(String.Format("<sup style=\"font-size:80%\">(<a href=\"{0}\" target=\"_blank\">{1}</a>)</sup>",
                    handler.RestConfig.JsApi.GMapsTerms, GetString("Rest_TermsOfUse")));
            }

            WriteBreakingLine("<br/>");
        }

        void WriteViewFootprintOption()
        {
            // The footprint section, including its heading and trailing break, is written only
            // when the service allows KML.
            if (handler.MapServiceInfo.AllowKml)
            {
                WriteLine(String.Format("<b>{0} </b>", GetString("Rest_ViewFootprintInLabel")));

                string url = String.Format(
                    "{0}/{1}?f={2}",
                    handler.ServicesPath, handler.RawRestUriEncoded, Constants.FORMAT_KMZ );

                WriteLine(String.Format("&nbsp;&nbsp;<a href=\"{0}\">{1}</a>",
                    url, GetString("Rest_GoogleEarth")));

                WriteBreakingLine("<br/>");
            }
        }

        void WriteOperations()
        {
            // Operations are collected as pairs of link and label, then written by
            // WriteSupportedOperations. With no capabilities, an empty list is passed.
            List<Pair> operations = new List<Pair>();

            if (handler.MapServiceInfo.Capabilities.Count > 0)
            {
                if (handler.MapServiceInfo.SupportsMapCapability)
                {
                    EnvelopeN extent = handler.MapInfo.InitialExtent;
                    // InvariantCulture keeps decimal points as '.', so they cannot be mistaken for
                    // the commas that separate the four values. An initial extent from (-180,-90)
                    // to (180,90) gives ?bbox=-180,-90,180,90 after the export path.
                    string url = String.Format(CultureInfo.InvariantCulture,
                    "{0}?bbox={1},{2},{3},{4}",
                    Constants.export,
                    extent.XMin, extent.YMin, extent.XMax, extent.YMax);

                    operations.Add(new Pair(url, GetString("Rest_ExportMap")));
                }

                // Identify and Find are both listed under the query capability.
                if (handler.MapServiceInfo.SupportsQueryCapability)
                {
                    operations.Add(new Pair(Constants.identify, GetString("Rest_Identify")));
                }

                if (handler.MapServiceInfo.SupportsQueryCapability)
                {
                    operations.Add(new Pair(Constants.find, GetString("Rest_Find")));
                }

                // Generate KML needs AllowKml and an extension named exactly KmlServer.
                if (handler.MapServiceInfo.AllowKml && handler.MapServiceInfo.Extensions.Contains("KmlServer"))
                {
                    operations.Add(new Pair(Constants.generatekml, GetString("Rest_GenerateKml")));
                }
            }

            WriteSupportedOperations(operations);
        }

        private void WriteSupportedImageFormats()
        {
            // The image formats string from the map info is written as it is.
            WritePropertyLoc("Rest_SupportedImageFormats", handler.MapInfo.ImageFormats);
        }
    }
}
