using System;
using ESRI.ArcGIS.ADF;

/// <summary>
/// Runs privileged work (files of other web applications, the web server's settings) as the account
/// the site keeps for the GIS server: the identity stored in the services configuration at the first
/// login. Impersonate starts, UndoImpersonation (or Dispose) ends it.
/// </summary>
public class WindowsVistaImpersonation : IDisposable
{
    private readonly Impersonation _impersonation = new Impersonation();
    private readonly bool _impersonate = true;

    public WindowsVistaImpersonation()
    {
    }

    /// <summary>With false (work on this machine that the process's own account may do), Impersonate does nothing.</summary>
    public WindowsVistaImpersonation(bool impersonate)
    {
        _impersonate = impersonate;
    }

    public bool IsImpersonating
    {
        get { return _impersonation.IsImpersonating; }
    }

    public void Impersonate()
    {
        WebPostInstall.ServicesConfig config = ESRI.ArcGIS.ADF.Manager.Configuration.ServicesConfig.Current;
        if (!_impersonate || config == null || config.GISServers == null || config.GISServers.Length == 0 || config.GISServers[0].Identity == null)
            return;
        Identity identity = Identity.FromString(config.GISServers[0].Identity.EncodedString);
        _impersonation.Impersonate(identity.UserName, identity.Password, identity.Domain);
    }

    public void UndoImpersonation()
    {
        if (_impersonation.IsImpersonating)
            _impersonation.UndoImpersonation();
    }

    public void Dispose()
    {
        UndoImpersonation();
    }
}
