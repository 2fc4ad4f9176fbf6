/*
 * Writes the JSON catalog for one folder, listing the current version, its child folders and its
 * services, or raises a not-found error when the folder is missing.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.Catalog
{
    internal class CatalogJsonFormatter : JsonFormatter
    {
        /// <summary>
        /// The handler is kept with its catalog type so that Folder, ChildFolders and Services can
        /// be read, since the base class holds it only as a RequestHandler.
        /// </summary>
        CatalogRequestHandler handler;

        #region Constructors
        public CatalogJsonFormatter(CatalogRequestHandler handler)
            : base(handler)
        {
            this.handler = handler;
        }
        #endregion

        #region Overriden Methods
        protected override void WriteJsonResponse()
        {
            if (handler.Folder == null)
            {
                string message = string.Format(
                    "Folder '{0}' does not exist or is inaccessible.", handler.FolderName);

                // The base WriteResponse catches this exception and writes its message as a JSON
                // error with code 404.
                throw new RestException(message, null, System.Net.HttpStatusCode.NotFound);
            }

            using (JsonWriter jsonWriter = GetJsonWriter())
            {
                jsonWriter.StartObject();
                jsonWriter.WriteProperty("currentVersion", handler.RestConfig.CurrentVersion);
                jsonWriter.AppendArrayProperty("folders", handler.ChildFolders);
                // Report the services.
                jsonWriter.AppendServiceDescriptionsProperty("services", handler.Services);
                jsonWriter.EndObjectIndented();
            }
        }
        #endregion
    }
}
