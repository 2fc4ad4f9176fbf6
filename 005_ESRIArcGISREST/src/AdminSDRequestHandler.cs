/*
 * Handles admin requests that turn the HTML services directory on or off. The constructor copies
 * the current enabled flag from the config. ProcessQueryParameter can then change that local copy
 * for "enable" or "disable" without touching the config. EnableHTMLFormat writes the flag into the
 * config and saves it while impersonating the GIS server identity. Responses are never cached, and
 * any format other than html gets the HTML formatter carrying an invalid-format exception.
 */
using System.Web;
using ESRI.ArcGIS.ADF;

using ESRI.ArcGIS.REST;

namespace ESRI.ArcGIS.REST
{
  internal class AdminSDRequestHandler: RequestHandler
  {
    private string operation;
    private bool servicesDirectoryEnabled;
    
    /// <param name="context"></param>
    /// <param name="operation"></param>
    public AdminSDRequestHandler(HttpContext context, string operation)
      :base(context, null)
    {
      this.operation = operation;      
      // A snapshot taken at construction; afterwards it changes only through ProcessQueryParameter
      // or a successful EnableHTMLFormat.
      this.servicesDirectoryEnabled = RestConfig.GetCurrentConfig(context).ServicesDirectory.Enabled;
    }

    public string Operation
    {
      get { return operation; }
    }

    public bool ServicesDirectoryEnabled
    {
      get { return servicesDirectoryEnabled; }
    }


    /// <summary>
    /// Gets the default formatter for this type of request
    /// </summary>
    /// <value></value>
    protected override ResponseFormatter GetFormatter()
    {
      // The check is case-sensitive, so only the exact value "html" avoids the invalid-format
      // exception.
      if (Format == "html")
        return new AdminSDHtmlFormatter(this);
      else
        return new AdminSDHtmlFormatter(this) { RestException = RestUtils.GetInvalidFormatException() };
    }
    
    /// <summary>
    /// Determines how long the responses while last in the cache 
    /// </summary>
    /// <value></value>
    public override ResponseCacheMode ResponseCacheMode
    {
      get
      {
        // NONE keeps the admin response from being cached, so each request shows the current
        // enabled state.
        return ResponseCacheMode.NONE;
      }
    }

    protected override void ProcessQueryParameter(string name, string value)
    {
      switch (name)
      {
        // Only the parameter name matters and its value is ignored; if both enable and disable are
        // present, whichever is processed last wins.
        case "disable":
          servicesDirectoryEnabled = false;
          break;
        case "enable":
          servicesDirectoryEnabled = true;
          break;
        default:
          base.ProcessQueryParameter(name, value);
          break;
      }
    }

    public void EnableHTMLFormat(bool enable)
    {
      // The in-memory config is changed before the save is attempted; the local field is updated
      // only after the save succeeds.
      RestConfig.GetCurrentConfig(Context).ServicesDirectory.Enabled = enable;
      Impersonation impersonation = null;
      try
      {
        Identity identity = Identity.FromString(RestConfig.GISServer.Identity.EncodedString);
        impersonation = new Impersonation();
        // The identity decoded from the server config is impersonated so SaveCurrentConfig runs
        // under that account.
        impersonation.Impersonate(identity.UserName, identity.Password, identity.Domain);
        RestConfig.SaveCurrentConfig(Context);
        servicesDirectoryEnabled = enable;
      }
      catch
      {
        // Any failure, from decoding the identity through saving, is recorded as a localized error
        // instead of being thrown.
        this.Errors.Add(GetString("Rest_CouldNotPersistChanges"));
      }
      finally
      {
        // Runs even after a failure, so impersonation is undone whenever it was started.
        if (impersonation != null) impersonation.UndoImpersonation();
      }
    }
  }
}
