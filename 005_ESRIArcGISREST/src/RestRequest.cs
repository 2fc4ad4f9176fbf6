using System;
using System.Collections.Generic;
using System.Web;

using ESRI.ArcGIS.REST.Catalog;

namespace ESRI.ArcGIS.REST
{
	/// <summary>
	/// Structure around REST URI token. 
	/// Example: services/NorthAmerica/MapServer/2?f=pjson&p=1&basic=true
	/// 
	/// Format = json
	/// Typetoken = services
	/// </summary>
	internal class RestRequest
	{
        #region Constants
        private const string key = "restRequestKey";
        #endregion

        #region Fields
        private string format;
		private List<string> uriTokens;
        private RequestType requestType;
        private string typeToken;
        #endregion
 
        #region Public Properties
		public string Format
		{
			get { return format; }
		}

		public List<string> UriTokens
		{
			get { return uriTokens; }
		}

		public RequestType RequestType
		{
			get { return requestType; }
		}

		public string TypeToken
		{
			get { return typeToken; }
		}

		public string Resource
		{
			get 
            {
                if (resource == null)
                    resource = GetResource();
                return resource;
            }
		}
        #endregion

        // cache the Resource string between requests, since 
        // GetResource() is computationally expensive
        private string resource;

        /// <summary>
        /// Method to get an instance of a RestRequest object.
        /// This method may be slow, because it may parse the request URI.
        /// Repeated calls to the request handler will return the initially cached value.
        /// </summary>
		/// <param name="context">The http context.</param>
		/// <returns>A RestRequest object.</returns>
		public static RestRequest GetRestRequest(HttpContext context)
        {
            // The parsed request is stored in HttpContext.Items, so all later calls in the same
            // request get the same instance and its already-consumed tokens.
            object obj = context.Items[key];

            if (obj != null)
            {
                return (RestRequest)obj;
            }

            // The format defaults to "html" when f is missing. "pjson" is treated as "json" and
            // the value is lowercased, so the Format property never holds "pjson".
            string f = RestUtils.GetParamIgnoreCase("f", context.Request) ?? "html";

            if(string.Compare(f, "pjson", true) == 0)
            {
                f = "json";
            }

			string rawURI = RestUtils.GetRawURI(context.Request);
            string[] URISplit = rawURI.Split('/');
            List<string> tokens = new List<string>();

            // remove empty strings from tokens
            foreach (string s in URISplit)
            {
                if (s.Length > 0)
					tokens.Add(s);
            }

            RestRequest returnedRequest = new RestRequest();

            if (tokens.Count > 0)
            {
                // pull off the type token first because it determines how we create the resource string
                returnedRequest.typeToken = tokens[0];
                // The type token is removed here, so uriTokens and Resource start after it, e.g.
                // "services/Folder/Map/MapServer/2" gives the tokens Folder, Map, MapServer, 2.
                tokens.RemoveAt(0);

                // determine the RequestType based on tokens
                if (rawURI.IndexOf("/MapServer/tile/", StringComparison.InvariantCultureIgnoreCase) != -1 || rawURI.IndexOf("/MapServer/vetile/", StringComparison.InvariantCultureIgnoreCase) != -1)
                    returnedRequest.requestType = RequestType.tile;
                else
                {
                    try
                    {
                        // Any first segment that is not a RequestType name, after lowercasing,
                        // becomes unknown instead of throwing.
                        returnedRequest.requestType = (RequestType)Enum.Parse(typeof(RequestType), returnedRequest.typeToken.ToLower());
                    }
                    catch
                    {
                        returnedRequest.requestType = RequestType.unknown;
                    }
                }
            }

            returnedRequest.format = f.ToLower();
            returnedRequest.uriTokens = tokens;

            // Items.Add throws if the key is already present, which the early return above
            // prevents.
            context.Items.Add(key, returnedRequest);
			return returnedRequest;
		}

		private string GetResource()
		{
			// GetResource consumes uriTokens, so after Resource is first read, UriTokens holds
			// only what follows the service type. For the tokens Folder, Map, MapServer, 2, the
			// result is "Folder/Map.MapServer" and the token 2 is left.
			if (uriTokens.Count == 0)
				return string.Empty;

			string part = uriTokens[0];
			uriTokens.RemoveAt(0);

			// All cases will end up breaking out of this loop
			while (true)
			{
				// This is our exit case, when no more tokens to process
                // return any folder tokens + service token
                if (uriTokens.Count < 1)
                    return part;

                string inPart = uriTokens[0];
                uriTokens.RemoveAt(0);

				if (ServiceInfo.IsSupportedType(inPart, true))
				{
					// NAServer resources are looked up under their MapServer name.
					if (inPart == "NAServer")
					{
                        inPart = "MapServer";
					}

					// e.g. "MyFolder" + "." + "MapServer"
					return part + "." + inPart;
				}
				else
				{
					// keep building folders
					part += "/" + inPart;
				}
			}
		}
	}
}
