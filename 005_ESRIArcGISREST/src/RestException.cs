/*
 * Exception for REST request failures that carries the HTTP status code to report, alongside the
 * message and inner exception.
 */
using System;
using System.Net;

namespace ESRI.ArcGIS.REST
{
  internal class RestException : System.Exception
  {
    HttpStatusCode code;

    public System.Net.HttpStatusCode Code
    {
      get { return code; }
      set { code = value; }
    }

    public RestException(string msg, Exception e, HttpStatusCode code)
      : base(msg, e)
    {
      this.code = code;
    }
  }
}
