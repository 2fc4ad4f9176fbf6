using System;
using System.IO;
using System.Net;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
	/// <summary>
	/// WebService implementation to allow raw binary read and write traffic on a ASP.NET web service.
	/// </summary>
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	internal class BinaryWebService : HttpWebClientProtocol, ISynchronizationProtocol, IDisposable
	{
		private Uri m_uri;

		internal BinaryWebService(String url) {
			Url = url;
			m_uri = new Uri(Url);
		}

		protected override WebRequest GetWebRequest(Uri uri) {
			WebRequest req = base.GetWebRequest(uri);
			// Every request goes out as a raw binary POST, not as a SOAP envelope.
			req.ContentType = "application/octet-stream";
			req.Method = "POST";
			return req;
		}

		/// <summary>
		/// Sends request data and gets the response.
		/// </summary>
		/// <param name="requestData"></param>
		/// <returns></returns>
		public byte[] ExecuteRequest(byte[] requestData) {

			// The URL as it is now: the connection puts its token on it after construction.
			WebRequest req = GetWebRequest(new Uri(Url));
			using (Stream stmwreq = req.GetRequestStream()) {
				stmwreq.Write(requestData, 0, requestData.Length);
			}

			HttpWebResponse response = null;
			try {
				response = req.GetResponse() as HttpWebResponse;

		        // A missing HTTP response or an explicitly empty body is treated as a protocol
		        // failure. The same status is used for status 3xx or higher and for a wrong
		        // content type.
		        if (response == null || response.ContentLength==0) {
					throw new WebException(null, null, WebExceptionStatus.ProtocolError, response);
		        }
		        int httpStatusCode = (int)response.StatusCode;
				if (httpStatusCode >= 300)	{
					throw new WebException(null, null, WebExceptionStatus.ProtocolError, response);
				}

				if (String.Compare(response.ContentType, "application/octet-stream", true) != 0) {
					throw new WebException(null, null, WebExceptionStatus.ProtocolError, response);
				}

				using (Stream stmRead = response.GetResponseStream()) {
					// A known length is read in one call. A length of -1, meaning unknown, falls
					// through to the chunked copy until end of stream.
					if (response.ContentLength > 0) {
						using (BinaryReader reader = new BinaryReader(stmRead)) {
							return reader.ReadBytes(Convert.ToInt32(response.ContentLength));
						}
					} else {
						MemoryStream msResponse = new MemoryStream(64 * 1024); // create a 64k memory stream									
						byte[] tmpbuf = new byte[4096];         // 4k at a time being read / written

						// read the response from the input (read) stream
						int bytesRead;
						while ((bytesRead = stmRead.Read(tmpbuf, 0, tmpbuf.Length)) > 0) {
							msResponse.Write(tmpbuf, 0, bytesRead);
						}
						return msResponse.ToArray();
					}
				}
			} finally {
				// Closing the response releases the connection even when a check above throws.
				if (response != null) {
					response.Close();
				}
			}
		}
	}
}
