/*
 * Holds a tile's URL and its envelope, clipped to the horizon at construction. It computes the
 * geographic version of that clipped envelope on first read and caches it for later reads.
 */
using ESRI.ArcGIS.ADF.ArcGISServer;

namespace ESRI.ArcGIS.REST.MapServer.KML
{
    internal class TileCell
    {
        private EnvelopeN envelope;
        private string url;
        private EnvelopeN geogEnvelope;

        /// <summary>
        /// Construct a Tile instance / CachedTile
        /// </summary>
        public TileCell(string url, EnvelopeN envelope)
        {
            this.url = url;
            this.envelope = RestUtils.ClipToHorizon(envelope);
        }

        public string URL
        { get { return this.url; } }

        public EnvelopeN GeogEnvelope
        {
            get
            {
                if (this.geogEnvelope == null)
                {
                    // Converted from the clipped envelope, not the one passed in; if the
                    // conversion returns null, it is retried on every read.
                    this.geogEnvelope = RestUtils.ToGeographicExtent(this.envelope);
                }

                return this.geogEnvelope;
            }
        }

        public EnvelopeN Envelope
        {
            get { return this.envelope; }
        }

        public override string ToString()
        {
            // Produces "url [envelope]" with the envelope text from RestUtils.EnvelopeToString.
            return string.Format("{0} [{1}]", this.url, RestUtils.EnvelopeToString(this.envelope));
        }
    }
}
