/*
 * Maps a REST request URL to the RequestHandler that serves it. The constructor splits the path
 * below the application root into '/'-separated tokens. CreateHandler then walks them left to
 * right with the tokenIndex cursor, branching into ResolveAdminHandler or, under "services",
 * collecting a folder and calling ResolveServer, which dispatches by service type to
 * ResolveMapRequest, ResolveLayer, ResolveGPTask and ResolveJobParameter. These share folder,
 * serviceName, taskName and jobID as they fill them in, and DoneParsing tells each whether any
 * token remains. An exception during the walk, such as a read past the end or a non-numeric id,
 * yields the catalog handler with an invalid-URL error.
 */
using System;
using System.Web;
using System.Text;
namespace ESRI.ArcGIS.REST
{
    internal class RequestHandlerFactory
    {
        /// <summary>
        /// Context of the request being routed, passed to every handler created.
        /// </summary>
        HttpContext context;
        public RequestHandlerFactory(HttpContext context)
        {
            this.context = context;
            Init();
        }
        private void Init()
        {
            // The application path is cut off the front and the query string off the end: with
            // ApplicationPath "/rest", "/rest/services/a/Roads/MapServer?f=json" becomes
            // "/services/a/Roads/MapServer".
            string rawUrl = context.Request.RawUrl;
            int index = context.Request.ApplicationPath.Length;
            int endIndex = rawUrl.IndexOf('?');
            if (endIndex != -1)
            {
                rawUrl = rawUrl.Substring(index, endIndex - index);
            }
            else
            {
                rawUrl = rawUrl.Substring(index);
            }
            // RemoveEmptyEntries drops the empty pieces from leading, trailing or doubled slashes,
            // giving the tokens services, a, Roads, MapServer for the example above.
            tokens = rawUrl.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            
        }
        /// <summary>
        /// Each call advances tokenIndex and nothing resets it, so one factory instance serves a
        /// single CreateHandler call.
        /// </summary>
        public RequestHandler CreateHandler()
        {
            try
            {
                // Flags placed in context.Items before routing take precedence over the URL
                // itself.
                if (context.Items.Contains("unauthorized"))
                {
                    return RedirectToUnauthorized();
                }
                else if (context.Items.Contains("invalidURL"))
                {
                    return InvalidURI();
                }
                // handle root services redirect
                if (tokens.Length == 0)
                {
                    return RedirectToServices();
                }
                // Only the first token is lowercased here; later tokens are compared per branch,
                // some of them case-sensitively.
                string firstToken = tokens[0].ToLower();
                if (firstToken == "services")
                {
                    // tokenIndex now points past "services" at the first candidate folder token.
                    tokenIndex++;
                    StringBuilder sb = new StringBuilder("");
                    // get the remaining tokens that are the folder name 
                    for (int i=1;i < tokens.Length;i++)
                    {
                        // A token is taken as the service name, ending the folder, when the token
                        // after it is a service type; the last token never ends the loop, so it is
                        // always taken as a folder. Trace: services/a/b/Roads/MapServer gives
                        // folder "a/b", with tokenIndex left at "Roads".
                        if (i < tokens.Length - 1  && Constants.ServiceTypes.Contains(tokens[i + 1]))
                            break;
                            
                        // The separator goes before every folder segment but the first, since
                        // tokenIndex is 1 only for the first one.
                        if (tokenIndex > 1)
                        {
                            sb.Append("/");
                        }
                        sb.AppendFormat("{0}", tokens[i]);
                        tokenIndex++;
                    }
                    folder = sb.ToString();
                    // All tokens consumed means no service type followed, so the whole path is a
                    // folder listing; "services" alone gives folder "".
                    if (DoneParsing)
                        return new Catalog.CatalogRequestHandler(context, folder);
                    // Here tokens[tokenIndex] is the service name and the next token is a service
                    // type, since the loop could only break on that check.
                    return ResolveServer();

                }
                else if (firstToken == "admin".ToLower())
                {
                    tokenIndex++;
                    return ResolveAdminHandler();
                }
                else if (firstToken == "login" && RestUtils.GetRestAppConfig(context).RequireToken)
                {
                    return new Security.LoginRequestHandler(context, false);
                }
                else if (firstToken == "logout" && RestUtils.GetRestAppConfig(context).RequireToken)
                {
                    return new Security.LogoutRequestHandler(context, false);
                }
                // Any other first token redirects to the services root.
                return RedirectToServices();
            }
            catch
            {
                // Exceptions thrown anywhere below, including inside the Resolve methods, land
                // here.
                return InvalidURI();
            }
        }
        private RequestHandler ResolveAdminHandler()
        {
            // /admin with nothing after it gives the plain admin page.
            if (DoneParsing)
                return new AdminRequestHandler(context);
            // The action token is consumed and lowercased; cache and sd read the next token
            // without consuming it and pass null when there is none.
            string adminAction = tokens[tokenIndex++].ToLower();
            if (adminAction == "cache")
            {
                string cacheAction = DoneParsing ? null : tokens[tokenIndex];
                return new AdminCacheRequestHandler(context, cacheAction);
            }
            else if (adminAction == "sd")
            {
                string sdAction = DoneParsing ? null : tokens[tokenIndex];
                return new AdminSDRequestHandler(context, sdAction);
            }
            else if (adminAction == "login")
            {
                // Admin login and logout pass true where the top-level routes pass false.
                return new Security.LoginRequestHandler(context, true);
            }
            else if (adminAction == "logout")
            {
                return new Security.LogoutRequestHandler(context, true);
            }
            // Unknown actions still get the admin page, with an error naming the action added to
            // its Errors collection.
            return new AdminRequestHandler(context) { Errors = { String.Format("Invalid Operation: {0}", adminAction) } };
        }
        private RequestHandler ResolveServer()
        {
            // The service name keeps its folder prefix, e.g. "a/b/Roads"; WriteServerHref later
            // trims it back to the last segment for breadcrumbs.
            serviceName = (folder != String.Empty) ? String.Format("{0}/{1}", folder, tokens[tokenIndex++]) : tokens[tokenIndex++];
            // serviceType is compared with == below, so it must match each type name's case
            // exactly; a type with no branch falls through to InvalidURI.
            serviceType = tokens[tokenIndex++];
            
            if (serviceType == "MapServer")
            {
                if (DoneParsing)
                    return new ESRI.ArcGIS.REST.MapServer.MapServerRequestHandler(context, folder, serviceName);
                return ResolveMapRequest();
            }
            else if (serviceType == "GeocodeServer")
            {
                if (DoneParsing)
                    return new GeocodeServer.GeocodeServerRequestHandler(context, folder, serviceName);
                // GeocodeServer operations are lowercased before comparing; an unknown operation
                // falls through to InvalidURI.
                if (tokens[tokenIndex].ToLower() == "findaddresscandidates")
                    return new GeocodeServer.FindAddressCandidatesRequestHandler(context, folder, serviceName);
                if (tokens[tokenIndex].ToLower() == "reversegeocode")
                    return new GeocodeServer.ReverseGeocodeRequestHandler(context, folder, serviceName);
            }
            else if (serviceType == "NAServer")
            {
                if (DoneParsing) // services/foo/bar/NAServer
                {
                    return new ESRI.ArcGIS.REST.NAServer.NAServerRequestHandler(context, folder, serviceName);
                }
                // After the skip, tokens[tokenIndex-1] is the layer name; any token after the
                // layer, whatever its text, selects the solve handler.
                tokenIndex++; // skip past NAServer/<layer> tokens
                // services/foo/bar/NAServer/<layer>
                if (DoneParsing)
                    return new ESRI.ArcGIS.REST.NAServer.NAServerLayerRequestHandler(context, folder, serviceName, tokens[tokenIndex-1]);
                // services/foo/bar/NAServer/<layer>/solve
                return new ESRI.ArcGIS.REST.NAServer.SolveNAServerLayerRequestHandler(context, folder, serviceName, tokens[tokenIndex-1]);
            }
            else if (serviceType == "GPServer")
            {
                if (DoneParsing)
                    return new ESRI.ArcGIS.REST.GPServer.GPServerRequestHandler(context, folder, serviceName);
      
                return ResolveGPTask();
            }
            else if (serviceType == "GeometryServer")
            {
                if (DoneParsing)
                    return new ESRI.ArcGIS.REST.GeometryServer.GeometryServerRequestHandler(context, folder, serviceName);

                // Operation names here match case-insensitively; an unknown operation leaves the
                // branch and reaches InvalidURI.
                if (string.Compare(tokens[tokenIndex], "project", true) == 0)
                    return new ESRI.ArcGIS.REST.GeometryServer.ProjectGeometryRequestHandler(context, folder, serviceName);

                if (string.Compare(tokens[tokenIndex], "simplify", true) == 0)
                    return new ESRI.ArcGIS.REST.GeometryServer.SimplifyGeometryRequestHandler(context, folder, serviceName);

                if (string.Compare(tokens[tokenIndex], "buffer", true) == 0)
                    return new ESRI.ArcGIS.REST.GeometryServer.BufferGeometryRequestHandler(context, folder, serviceName);

                if (string.Compare(tokens[tokenIndex], "areasAndLengths", true) == 0)
                    return new ESRI.ArcGIS.REST.GeometryServer.AreasAndLengthsGeometryRequestHandler(context, folder, serviceName);

                if (string.Compare(tokens[tokenIndex], "lengths", true) == 0)
                    return new ESRI.ArcGIS.REST.GeometryServer.LengthsGeometryRequestHandler(context, folder, serviceName);

                if (string.Compare(tokens[tokenIndex], "labelPoints", true) == 0)
                    return new ESRI.ArcGIS.REST.GeometryServer.LabelPointsGeometryRequestHandler(context, folder, serviceName);

                if (string.Compare(tokens[tokenIndex], "relation", true) == 0)
                    return new ESRI.ArcGIS.REST.GeometryServer.RelationGeometryRequestHandler(context, folder, serviceName);
            }
            else if (serviceType == "ImageServer")
            {
                if (DoneParsing)
                    return new ESRI.ArcGIS.REST.ImageServer.ImageServerRequestHandler(context, folder, serviceName);
              
                if (string.Compare(tokens[tokenIndex], "exportImage", true) == 0)
                    return new ESRI.ArcGIS.REST.ImageServer.ExportImageRequestHandler(context, folder, serviceName);

                // kml must be followed by image.kmz; kml alone or followed by another token
                // reaches InvalidURI.
                if (string.Compare(tokens[tokenIndex], "kml", true) == 0)
                {
                    tokenIndex++;
                    if (!DoneParsing && string.Compare(tokens[tokenIndex], "image.kmz", true) == 0)
                        return new ESRI.ArcGIS.REST.ImageServer.ImageServerKmlRequestHandler(context, folder, serviceName);
                }
            }
            else if (serviceType == "GlobeServer")
            {
                if (DoneParsing)
                    return new ESRI.ArcGIS.REST.GlobeServer.GlobeServerRequestHandler(context, folder, serviceName);
      
                // The token after the service must parse as an integer layer id, otherwise
                // int.Parse throws and CreateHandler returns InvalidURI; later tokens are ignored.
                return new ESRI.ArcGIS.REST.GlobeServer.GlobeLayerRequestHandler(context, folder, serviceName, int.Parse(tokens[tokenIndex]));
                
            }
            else if (serviceType == "GeoDataServer")
            {
                if (DoneParsing)
                    return new ESRI.ArcGIS.REST.GeoDataServer.GeoDataServerRequestHandler(context, folder, serviceName);

                // versions and replicas each need a name token after them; without one the branch
                // falls through to InvalidURI.
                if (string.Compare(tokens[tokenIndex], "versions", true) == 0)
                {
                    tokenIndex++;
                    if (!DoneParsing)
                        return new ESRI.ArcGIS.REST.GeoDataServer.GeoDataVersionRequestHandler(context, folder, serviceName, tokens[tokenIndex]);
                }
                else if (string.Compare(tokens[tokenIndex], "replicas", true) == 0)
                {
                    tokenIndex++;
                    if (!DoneParsing)
                        return new ESRI.ArcGIS.REST.GeoDataServer.GeoDataReplicaRequestHandler(context, folder, serviceName, tokens[tokenIndex]);
                }
                
            }
            // Reached for service types with no branch and for operations that matched nothing
            // above.
            return InvalidURI();
        }
        private RequestHandler ResolveGPTask()
        {
            // The task name is the token after GPServer.
            taskName = tokens[tokenIndex++];
            if (DoneParsing)
                return new ESRI.ArcGIS.REST.GPServer.GPTaskRequestHandler(context, folder, serviceName, taskName);
          
            // The action token is consumed; submitJob and execute both build
            // SubmitGPTaskRequestHandler, differing only in the bool argument, which is true for
            // submitJob.
            string action = tokens[tokenIndex++];
            if (string.Compare(action, "submitJob", true) == 0)
            {
                return new ESRI.ArcGIS.REST.GPServer.SubmitGPTaskRequestHandler(context, folder, serviceName, taskName, true);
            }
            else if (string.Compare(action, "execute", true) == 0)
            {
                return new ESRI.ArcGIS.REST.GPServer.SubmitGPTaskRequestHandler(context, folder, serviceName, taskName, false);
            }
            else if (string.Compare(action, "jobs", true) == 0)
            {
                // Handle getting a job's results. jobId is like:  j023a7b3f75e14fd9b9752e6a7313b075
                jobID = tokens[tokenIndex++];
                
                // jobs with no id after it throws on the read above and becomes InvalidURI; an id
                // with nothing after it gives the job handler.
                if (DoneParsing) // /jobs
                    return new ESRI.ArcGIS.REST.GPServer.GPJobRequestHandler(context, folder, serviceName, taskName, jobID);
                
                // Handle whether the client is using KML as well as whether the client is explicitly requesting the flat, linear Network Link 
                // as opposed to being directed to it via the service description in the Dynamic Network Link:
                if (string.Compare(tokens[tokenIndex], "kml", true) == 0) // GP Service Jobs: KML and Network Links
                {
                    // kml must be followed by job.kmz; otherwise control reaches the
                    // unsupported-operation result below.
                    tokenIndex++;
                    if (!DoneParsing && string.Compare(tokens[tokenIndex], "job.kmz", true) == 0)
                        return new ESRI.ArcGIS.REST.GPServer.GPJobNetworkLinkRequestHandler(context, folder, serviceName, taskName, jobID);
                }
                else
                {
                    // Any other token after the job id is taken as a parameter name.
                    return ResolveJobParameter();
                }                
            }
            // Unknown actions, and a jobs/kml path not ending in job.kmz, return the task page
            // with an unsupported-operation error naming the action.
            return new ESRI.ArcGIS.REST.GPServer.GPTaskRequestHandler(context, folder, serviceName, taskName) { Errors = {String.Format(RestUtils.GetString("Rest_UnsupportedOperation"), action)} };
        }
        private RequestHandler ResolveJobParameter()
        {
            // After the job id, one token gives paramName with an empty fmt, and two give
            // paramName and fmt: X/Y yields paramName "X" and fmt "Y".
            string paramName = tokens[tokenIndex++];
            string fmt = DoneParsing ? "" : tokens[tokenIndex++];
            if (DoneParsing)
                return new ESRI.ArcGIS.REST.GPServer.GPParameterRequestHandler(context, folder, serviceName, taskName, jobID, paramName, fmt);

            // The token after fmt is consumed and must be kml, followed by mapImage or
            // mapImage.kmz; a missing token throws and becomes InvalidURI through CreateHandler.
            if (string.Compare(tokens[tokenIndex++], "kml", true) == 0)
            {
                if (string.Compare(tokens[tokenIndex], "mapImage.kmz", true) == 0 || string.Compare(tokens[tokenIndex], "mapImage", true) == 0)
                    return new ESRI.ArcGIS.REST.GPServer.GPRasterParamKmlRequestHandler(context, folder, serviceName, taskName, jobID, paramName, fmt);
            }
            return InvalidURI();
        }
        private RequestHandler ResolveMapRequest()
        {
            // The operation is lowercased so the cases below match any letter case; the cursor
            // still points at it.
            string operation = tokens[tokenIndex].ToLower();
            switch (operation)
            {
                case "export":
                    return new MapServer.ExportMapRequestHandler(context, folder, serviceName);
                case "identify":
                    return new MapServer.IdentifyMapRequestHandler(context, folder, serviceName);
                case "find":
                    return new MapServer.FindMapRequestHandler(context, folder, serviceName);
                case "generatekml":
                    return new MapServer.GenerateKmlRequestHandler(context, folder, serviceName);
                case "tile":
                    tokenIndex++;
                    // Exactly three tokens must remain after tile: level, row and column.
                    if ((tokens.Length - tokenIndex) == 3)
                    {
                        int level = int.Parse(tokens[tokenIndex++]);
                        int row = int.Parse(tokens[tokenIndex++]);
                        // The column token may carry an extension, dropped at the first '.', so
                        // tile/3/5/7.png gives level 3, row 5 and column 7.
                        int col = int.Parse(tokens[tokenIndex++].Split('.')[0]);
                        return new MapServer.TileRequestHandler(context, folder, serviceName, level, row, col);
                    }
                    // A wrong token count ends at the map service page with an invalid-URL error,
                    // not at the catalog.
                    break;
                
                case "vetile":
                    // The pre-increment moves past vetile to the next token, which
                    // RestUtils.MapQuadkeyToTile converts; only a true result yields a tile
                    // handler.
                    if (RestUtils.MapQuadkeyToTile(tokens[++tokenIndex], out int level2, out int row2, out int col2))
                    {
                        return new MapServer.TileRequestHandler(context, folder, serviceName, level2, row2, col2);
                    }
                    break;
                #region kml resolution
                case "kml":
                    // Both the bare and the .kmz forms of each kml operation are accepted.
                    string kmlOperation = tokens[++tokenIndex];
                    if (string.Compare(kmlOperation, "mapImage.kmz", true) == 0 || string.Compare(kmlOperation, "mapImage", true) == 0)
                    {
                        return new MapServer.MapServerKmlRequestHandler(context, folder, serviceName);
                    }
                    else if (string.Compare(kmlOperation, "mapVectors.kmz", true) == 0 || string.Compare(kmlOperation, "mapVectors", true) == 0)
                    {
                        return new MapServer.MapServerKmlVectorsRequestHandler(context, folder, serviceName);
                    }
                    else if (string.Compare(kmlOperation, "regions.kmz", true) == 0 || string.Compare(kmlOperation, "regions", true) == 0)
                    {                       
                        string layerId = tokens[++tokenIndex];
                        // The layer id is the part of the token before its first '.', e.g. "2.kmz"
                        // gives "2"; a token with no '.' makes Substring throw, which
                        // CreateHandler turns into InvalidURI.
                        layerId = layerId.Substring(0, layerId.IndexOf('.'));
                        return new MapServer.MapServerKmlRequestHandler(context, folder, serviceName, layerId);
                    }
                    else if (string.Compare(kmlOperation, "export", true) == 0)
                    {
                        return new MapServer.ExportMapKmlRequestHandler(context, folder, serviceName);
                    }
                    break;
                #endregion
                default:
                    try
                    {
                        // Any token not matched above is tried as a numeric layer id; a parse
                        // failure is swallowed and reaches the map service error below.
                        return ResolveLayer();
                    }
                    catch
                    {
                        //invalid request
                    }
                    break;
            }
            return new MapServer.MapServerRequestHandler(context, folder, serviceName) { Errors = { RestUtils.GetString("Rest_InvalidURL") } };
        }
        private RequestHandler ResolveLayer()
        {
            // Throws on a non-numeric id, which the catch in ResolveMapRequest handles.
            int layerId = int.Parse(tokens[tokenIndex++]);
            if (DoneParsing) // services/foo/bar/MapServer/0
                return new MapServer.MapLayerRequestHandler(context, folder, serviceName, layerId);
            
            string operation = tokens[tokenIndex];
            if (string.Compare(operation, "query", true) == 0) // services/foo/bar/MapServer/0/query
                return new MapServer.QueryMapLayerRequestHandler(context, folder, serviceName, layerId);

            // An unknown layer operation returns the catalog error handler for the folder rather
            // than the map service one.
            return InvalidURI();
        }
        
        #region helpers
        /// <summary>
        /// True once the cursor has passed the last token; reading tokens[tokenIndex] while it
        /// holds throws IndexOutOfRangeException.
        /// </summary>
        bool DoneParsing { get { return tokenIndex == tokens.Length; } }
        #endregion
        #region variables
        /// <summary>
        /// Folder path under services: "" for root-level services, and null until the services
        /// branch sets it.
        /// </summary>
        string folder;
        /// <summary>
        /// Folder-qualified service name, e.g. "a/b/Roads".
        /// </summary>
        string serviceName;
        string serviceType;
        string taskName;
        string jobID;
        string[] tokens;
        /// <summary>
        /// Cursor into tokens; every Resolve method starts at it and advances it.
        /// </summary>
        int tokenIndex;
        #endregion
        #region invalid handler
        RequestHandler InvalidURI()
        {
            // Invalid routes show the catalog of the current folder with the invalid-URL error.
            return new Catalog.CatalogRequestHandler(context, folder) { Errors = { RestUtils.GetString("Rest_InvalidURL") } };
        }
        RequestHandler RedirectToUnauthorized()
        {
            // Returns the root catalog handler carrying the unauthorized-access error; no
            // RedirectUrl is set.
            return new Catalog.CatalogRequestHandler(context, "") { Errors = { RestUtils.GetString("Rest_UnauthorizedAccess") } };
        }
        RequestHandler RedirectToServices()
        {
            Catalog.CatalogRequestHandler h = new Catalog.CatalogRequestHandler(context, "");
            // Root catalog handler whose RedirectUrl is set to its own ServicesPath.
            h.RedirectUrl = h.ServicesPath;
            return h;
        }
        #endregion
    }
}
