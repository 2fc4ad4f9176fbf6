/*
 * Handles requests for KML vectors of a map service. It records an error when the service lacks
 * the KmlServer extension, and reads the optional minLodPixels and maxLodPixels query parameters.
 * It then hands a document name to MapServerKmlVectorsFormatter.
 */
using System;

using System.Web;


using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer
{
    class MapServerKmlVectorsRequestHandler : MapServerRequestHandler
    {
        public MapServerKmlVectorsRequestHandler(HttpContext context, string folder, string mapServiceName)
            : base(context, folder, mapServiceName)
        {
            // The missing-extension check adds to Errors instead of throwing, so construction
            // still succeeds.
            if( ! MapServiceInfo.Extensions.Contains( "KmlServer" ) )
            {
                Errors.Add(GetString("Rest_KmlVectorsNotSupported"));
            }
        }

        /// <summary>
        /// Null means the parameter was not given, in which case MinLodPixels reports 128.
        /// </summary>
        private int? minLodPixels = null;
        public int MinLodPixels { get { return minLodPixels == null ? 128 : (int)minLodPixels; } }

        private int? maxLodPixels = null;
        /// <summary>
        /// Null means the parameter was not given, in which case MaxLodPixels reports -1.
        /// </summary>
        public int MaxLodPixels { get { return maxLodPixels == null ? -1 : (int)maxLodPixels; } }

        protected override void ProcessQueryParameter(string name, string value)
        {
            int intValue;

            // Names match case-insensitively. A value that does not parse as an integer is
            // ignored, so the earlier value or the default stays. All other parameters go to the
            // base handler.
            if( String.Compare( name, "minLodPixels", true ) == 0 )
            {
                if( Int32.TryParse( value, out intValue ) )
                {
                    minLodPixels = intValue;
                }
            }
            else if( String.Compare( name, "maxLodPixels", true ) == 0 )
            {
                if( Int32.TryParse( value, out intValue ) )
                {
                    maxLodPixels = intValue;
                }
            }
            else
            {
                base.ProcessQueryParameter(name, value);
            }
        }

        protected override ResponseFormatter GetFormatter()
        {
            // For example, "Folder/My Map" gives "Folder_My_Map_vectors".
            string docName = MapServiceName.Replace(' ', '_').Replace('/', '_') + "_vectors";

            return new MapServerKmlVectorsFormatter(this, docName);
        }
    }
}
