/*
 * Handles a map service's generateKml operation. Query parameters are turned into entries of a
 * separate parameter collection (Composite, LayerIDs, VectorsToRasters), which QueryString
 * URL-encodes; the document name and the view refresh mode are kept as separate values. A request
 * with no query string gets the HTML form, and any other request gets a KMZ formatter named after
 * the document. Responses are never cached.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace ESRI.ArcGIS.REST.MapServer
{
  class GenerateKmlRequestHandler : MapServerRequestHandler
  {
    string _docName;
    string _queryString;
    NameValueCollection _parameters = new NameValueCollection();
    string _viewRefreshMode = "onStop";

    public GenerateKmlRequestHandler(HttpContext context, string folder, string mapServiceName)
      : base(context, folder, mapServiceName)
    {
      
      // A service without the KmlServer extension is recorded in Errors instead of causing an
      // exception in the constructor.
      if (!MapServiceInfo.Extensions.Contains("KmlServer"))
      {
        this.Errors.Add(GetString("Rest_GenerateKmlOperationNotSupported"));
      }

      _docName = GetString("Rest_GenerateKml");
      // Composite starts as true; only layerOptions can turn it off.
      _parameters.Add("Composite", "true");
    }

    public string DocName
    {
      get
      {
        return _docName;
      }
    }

    public string ViewRefreshMode
    {
      get
      {
        return _viewRefreshMode;
      }
    }

    /// <summary>
    /// Built on first read and then cached, so parameters changed after that read are not
    /// reflected. Example: Composite "true" and LayerIDs "0,2" give
    /// "Composite=true&amp;LayerIDs=0%2c2" in insertion order.
    /// </summary>
    public string QueryString
    {
      get
      {
        if (_queryString == null)
        {
          if (_parameters.Count == 0)
          {
            _queryString = "";
          }
          else
          {
            bool isFirst = true;
            StringBuilder sb = new StringBuilder();
            UTF8Encoding enc = new UTF8Encoding();
            foreach (string key in _parameters.Keys)
            {
              try
              {
                // "&" is placed before every pair except the first; values are UTF-8 URL-encoded.
                sb.AppendFormat("{0}{1}={2}", isFirst ? "" : "&", key, HttpUtility.UrlEncode(_parameters[key], enc));
                isFirst = false;
              }
              catch {}
            }
            _queryString = sb.ToString();
          }
        }
        return _queryString;
      }
    }
    
    protected override ResponseFormatter GetFormatter()
    {
      // This counts the raw request query string, so any parameter at all, even only f, selects
      // KMZ output.
      if (Context.Request.QueryString.Count == 0)
      {
        return new GenerateKmlHtmlFormatter(this);
      }
      
      return new GenerateKmlKmzFormatter(this, _docName);
    }

    public override string HelpPage
    {
      get
      {
        return RestConfig.Help.MapService.GenerateKml;
      }
    }

    public override ResponseCacheMode ResponseCacheMode
    {
      get
      {
        return ResponseCacheMode.NONE;
      }
    }

    protected override void ProcessQueryParameter(string name, string value)
    {
      // Parameter names are compared case-insensitively; an empty docName keeps the localized
      // default name.
      if (string.Compare(name, "docName", true) == 0)
      {
        if (!string.IsNullOrEmpty(value))
          _docName = value;
        return;
      }

      if (string.Compare(name, "layerOptions", true) == 0)
      {
        SetLayerOptions(value);
        return;
      }

      if (string.Compare(name, "layers", true) == 0)
      {
        SetLayers(value);
        return;
      }

      // Parameters not handled here go to the base map service handler.
      base.ProcessQueryParameter(name, value);
    }

    private void SetLayers(string value)
    {
      if (!string.IsNullOrEmpty(value))
        _parameters["LayerIDs"] = value;
    }
    /// <summary>
    /// Only "separateImage" and "nonComposite" are recognised, case-insensitively; any other value
    /// leaves the defaults. separateImage turns Composite off and sets VectorsToRasters, while
    /// nonComposite turns Composite off and changes the refresh mode from onStop to onRequest.
    /// </summary>
    private void SetLayerOptions(string value)
    {
      if (!string.IsNullOrEmpty(value))
      {
        if (string.Compare(value, "separateImage", true) == 0)
        {
          _parameters["Composite"] = "false";
          _parameters["VectorsToRasters"] = "true";
          return;
        }
        if (string.Compare(value, "nonComposite", true) == 0)
        {
          _parameters["Composite"] = "false";
          _viewRefreshMode = "onRequest";
          return;
        }
      }
    }
  }
}
