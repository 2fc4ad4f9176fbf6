/*
 * Formats an export-map result as a single JSON object built from the handler's map image: image
 * URL, pixel width and height, extent and map scale. WriteMap takes the writer as a parameter, so
 * it can also write into a writer that was not created by WriteJsonResponse.
 */
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;


namespace ESRI.ArcGIS.REST.MapServer
{
	internal class ExportMapJsonFormatter : JsonFormatter
	{
		private ExportMapRequestHandler handler;

		public ExportMapJsonFormatter(ExportMapRequestHandler handler) : base(handler)
		{
			this.handler = handler;
		}

		#region Base Class Overrides
		protected override void WriteJsonResponse()
		{
			using (JsonWriter json = GetJsonWriter())
			{
				WriteMap(json);
			}
		}
		#endregion

		#region Writers
		internal void WriteMap(JsonWriter json)
		{
			MapImage im = handler.MapImage;
			json.StartObject();
			json.WritePropertyIndented("href", im.ImageURL);
			json.AppendPropertyIndented("width", im.ImageWidth);
			json.AppendPropertyIndented("height", im.ImageHeight);
			// This cast throws InvalidCastException if the image extent is not an EnvelopeN.
			json.AppendExtentProperty("extent", (EnvelopeN)im.Extent);
			json.AppendPropertyIndented("scale", im.MapScale);
			json.EndObjectIndented();
		}

		#endregion // Writers
	}
}
