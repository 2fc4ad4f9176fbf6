/*
 * Posts a user name and password as a form-encoded getToken request to a token service and returns
 * the response body, minus one trailing CRLF, as the token. ApplyToken then puts a token into a
 * request URL, either replacing an existing token parameter or appending a new one. Both methods
 * are static and keep no state, so a caller can generate a token once and apply it to each URL it
 * sends.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace ESRI.ArcGIS.Mobile.CatalogServices
{
    public class TokenGenerator
    {
        /// <summary>
		/// Requests an access token from a token service.
        /// </summary>
        /// <param name="tokenServiceUrl">Token service URL</param>
        /// <param name="credential">Credential used to request the token</param>
        /// <returns>The token, or null if the arguments are incomplete</returns>
		public static string GenerateToken(string tokenServiceUrl, TokenCredential credential)
        {
            // Any missing input (an empty URL, a null credential, or an empty user name or
            // password) yields null before any request is made, so callers must check for null
            // rather than catch an exception.
            if (string.IsNullOrEmpty(tokenServiceUrl))
                return null;

            if (credential == null)
                return null;

            if (string.IsNullOrEmpty(credential.UserName) || string.IsNullOrEmpty(credential.Password))
                return null;

			Uri uri = new Uri(tokenServiceUrl);
			uri.GetLeftPart(UriPartial.Path);			

			// Both values are percent-escaped so that characters such as & or = in a password
			// cannot split the form fields; a space becomes %20.
			string postData = string.Format("request=getToken&username={0}&password={1}",
                Uri.EscapeDataString(credential.UserName),
                Uri.EscapeDataString(credential.Password));
            byte[] requestBody = Encoding.UTF8.GetBytes(postData);

			WebRequest gettokenRequest = WebRequest.Create(uri);
            gettokenRequest.Method = "POST";
            gettokenRequest.ContentType = "application/x-www-form-urlencoded";
            gettokenRequest.ContentLength = requestBody.Length;
            using (Stream requestStream = gettokenRequest.GetRequestStream())
            {
                requestStream.Write(requestBody, 0, requestBody.Length);
            }

            WebResponse tokenWebResponse = null;
            try
            {
                // Errors from the service surface here as exceptions from GetResponse and are not
                // caught; the finally block still closes any response that was obtained.
                tokenWebResponse = gettokenRequest.GetResponse();
                string token = "";

                using (StreamReader sr = new StreamReader(tokenWebResponse.GetResponseStream()))
                {
                    token = sr.ReadToEnd();
                    if (token.EndsWith("\r\n"))
                        token = token.Substring(0, token.Length - 2 );
                }

                return token;
            }
            finally
            {
                if (tokenWebResponse != null)
                    tokenWebResponse.Close();
            }
        }

        /// <summary>
        /// Applies an access token to a URL
        /// </summary>
        /// <param name="url">HTTP request URL</param>
        /// <param name="token">Access token</param>
        /// <returns>The URL carrying the token</returns>
        static public string ApplyToken(string url, string token)
        {
            // If the URL already has a token parameter, the text from token= up to the next & (or
            // to the end) is swapped for the new one: a?f=json&token=abc&x=1 with token xyz gives
            // a?f=json&token=xyz&x=1. Otherwise the parameter is appended after ? or &, depending
            // on whether a query string exists.
            string strtoken = "token=" + token;
            int nMatchIndex = url.IndexOf("token=");
            if (nMatchIndex > -1) 
            {
                int nAndSympol = url.IndexOf('&',nMatchIndex);
                string oldtoken = null;
                if (nAndSympol > -1 && nAndSympol > nMatchIndex)
                {
                    oldtoken = url.Substring(nMatchIndex, nAndSympol - nMatchIndex);
                }
                else
                {
                    oldtoken = url.Substring(nMatchIndex);
                }
                return url.Replace(oldtoken, strtoken);
            }

            int nIndex = url.IndexOf('?');
            if (nIndex >= 0)
                return url + "&" + strtoken;
            else
                return url + "?" + strtoken;
        }
    }
}
