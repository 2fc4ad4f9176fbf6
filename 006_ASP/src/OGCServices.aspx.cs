using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Web.Script.Serialization;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.ADF.Manager.Framework;

/// <summary>
/// Not partial, so the controls the page uses are declared here as fields.
/// </summary>
public class Modules_Applications_NonSiteBuilder_OGCServices
    : ManagerWebPage
{
    protected System.Web.UI.ScriptManager ScriptManager1;
    protected Label lblOGCDescription;
    protected Label lblShow;
    protected DropDownList ddlServiceType;
    protected Label Label1;
    protected Label Label2;
    protected Label Label3;
    protected HtmlForm form1;


    #region FrameworkMembers
    /*** ApplicationInstance property exposes the global.asax Application object directly. ***/
    new protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    /*** Profile property exposes the Profile of your site. Each user of your site gets
    /*** a profile, allowing you to store per-user data. You can put things in your profile
    /*** like "favorite color" and read them back the next time the user visits. ***/
    new protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }

    #endregion


    #region Helper Methods

    /// <summary>
    /// Rebuilds the service list on every request, just before rendering.
    /// </summary>
    private void Page_PreRender(object sender, EventArgs e)
    {
        //get the service info from the service manager API
        IServicesManager servicesManager = ServerManagerFactory.GetServicesManager();
        IServiceInfo[] services = servicesManager.GetServices(null); 

        List<ESRI.ArcGIS.ADF.Manager.OGCServiceInfo> serviceList = new List<ESRI.ArcGIS.ADF.Manager.OGCServiceInfo>();
        //add only supporter OGC services
        foreach (IServiceInfo service in services)
        {
            // Only map, image and geodata services are kept; every other service type is skipped.
            bool unsupported = !(service is IMapServiceInfo);
            unsupported = unsupported && !(service is IImageServiceInfo);
            unsupported = unsupported && !(service is IGeoDataServiceInfo);

            if (!unsupported)
            {
                List<IExtensionInfo> extensions = service.Extensions;
                // A service adds one entry for each enabled WMS, WFS or WCS extension, so a map
                // service with WMS and WFS enabled appears twice.
                foreach (IExtensionInfo extension in extensions)
                {
                    if (extension.Enabled)
                    {
                        string serviceName = service.Name;
                        // The lowercased service type name is passed to the client as the
                        // service's root property.
                        string rootProperty = service.TypeName.ToLower(); 
                        // The comparison is case-sensitive, so only the exact names "WMSServer",
                        // "WFSServer" and "WCSServer" match.
                        if (String.Compare(extension.TypeName, "WMSServer") == 0 || String.Compare(extension.TypeName, "WFSServer") == 0 || String.Compare(extension.TypeName, "WCSServer") == 0)
                        {
                            serviceList.Add(new OGCServiceInfo(serviceName, rootProperty, extension.TypeName));;
                        }
                    }
                }
            }

        }

        //serialize the array to a JavaScript array for the client to consume
        JavaScriptSerializer jss = new JavaScriptSerializer();
        // If no service qualifies, Services is set to an empty array "[]".
        string jsDef = String.Format(
                                        @"OGCServicesUIManager.Services = {0};
							OGCServicesUIManager.ServicesRoot = '{1}';
                                            OGCServicesUIManager.OfTextString = '{2}';
							",
                                jss.Serialize(serviceList),
                                AGSInstanceUtil.GetServicesRoot(),
                                Resources.ManagerResources.Of
                                         );
        //Register the start up script to populate the client's ServiceInfos array.
        ScriptManager.RegisterStartupScript(this, this.GetType(), "initial", jsDef, true);

    }
    #endregion

    
}
