/*
 * Writes a map-cache tile to the response. When the handler holds no tile, it falls back to a
 * blank tile downloaded from a path derived from MapInfo and the level, and answers 404 if that is
 * also null. With tile ETags enabled, an If-None-Match header equal to the hash of the tile bytes
 * yields an empty 304. Response headers are not set directly; they are collected in a Hashtable
 * stored in Context.Items["rest_headers"] for other code to apply.
 */
namespace ESRI.ArcGIS.REST.MapServer
{
	using System;
    using System.Web;
    using System.Net;
    using System.Collections;
    
    using ESRI.ArcGIS.ADF.ArcGISServer;
    
    internal class TileResponse : ResponseFormatter
    {
        private TileRequestHandler handler;
        private string hash;
        private bool isBlankTile;
        private string blankTilePath;
        
        public TileResponse(TileRequestHandler handler) : base(handler) 
        {
            this.handler = handler;
        }
        
        protected override void WriteResponse()
        {
			// Use the blank tile when no tile is available
			if (handler.Tile == null)
			{
				// The blank tile is stored back into handler.Tile, so the ETag hash and the
				// written bytes both come from the blank tile.
				handler.Tile = this.GetBlankTile();
				this.isBlankTile = true;

				if (handler.Tile == null)
				{
					Context.Response.StatusCode = 404;
					return;
				}
			}
			
			// Handle ETag
			if (handler.RestAppConfig.UseTileETags)
			{
				string eTag = Context.Request.Headers["if-none-match"];
				// An exact string comparison: the header value must equal the hash string
				// character for character to produce a 304.
				if (eTag != null && this.Hash == eTag)
				{
					Context.Response.Clear();
					Context.Response.StatusCode = 304;
					return;
				}
			}

			// Write out the tile
			Context.Response.OutputStream.Write(handler.Tile, 0, handler.Tile.Length);
					
				
			this.SetHeaders();
	    }
    
        private void SetHeaders()
        {
			string extension = handler.MapInfo.TileImageExtension;
			// "jpg" maps to "image/jpeg". Any other extension is used as is, e.g. "png" gives
			// "image/png".
			string contentMimeType = "image/" + (extension == "jpg" ? "jpeg" : extension);

			Hashtable headers = new Hashtable();
			headers.Add("Content-Type", contentMimeType);
			
			// Only let client cache if tile was supposed to be there.
			if (handler.MapInfo.ClientCachingAllowed && !IsBlankTile)
			{
				// 86400 seconds is one day. A real tile whose caching is not allowed gets no
				// Cache-Control header at all.
				headers.Add("Cache-Control", "max-age=86400");
			}
			// Make sure blank tiles are not cached
			else if (IsBlankTile)
			{
				headers.Add("Cache-Control", "max-age=0");
			}
			
			if (handler.RestAppConfig.UseTileETags)
			{
				headers.Add("ETag", this.Hash);
			}

			Context.Items["rest_headers"] = headers;
        }
        
        private byte[] GetBlankTile()
        {
			WebClient wc = new WebClient();
			// A failed download surfaces as an exception from DownloadData, not as a null result.
			return wc.DownloadData(this.BlankTilePath);
        }

        private string Hash
        {
            get
            {
                // Computed once per response, on first use, from whatever handler.Tile holds at
                // that moment.
                if (hash == null)
                    hash = RestUtils.GetHash(handler.Tile);

                return hash;
           }
        }
        
        private bool IsBlankTile
        {
            get
            {
                return this.isBlankTile;
            }
        }
        private string BlankTilePath
        {
            get
            {
                // Cached per instance and recomputed only while still empty.
                if (String.IsNullOrEmpty(this.blankTilePath))
                    this.blankTilePath = this.handler.MapInfo.GetBlankTilePath(null, handler.Level, this.handler.MapInfo.TileImageExtension);

                return this.blankTilePath;
           }
        }
    }
}
