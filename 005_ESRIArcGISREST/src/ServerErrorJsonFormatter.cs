namespace ESRI.ArcGIS.REST
{
  /// <summary>
  /// Writes a server error as the JSON error object (code, message, details) that every JSON
  /// response uses for its errors.
  /// </summary>
  internal class ServerErrorJsonFormatter : JsonFormatter
  {
    private ServerErrorHandler handler;

    public ServerErrorJsonFormatter(ServerErrorHandler handler)
      : base(handler)
    {
      this.handler = handler;
    }

    protected override void WriteJsonResponse()
    {
      // The base formatter writes a thrown RestException as the error object with its code.
      throw handler.RestException;
    }
  }
}
