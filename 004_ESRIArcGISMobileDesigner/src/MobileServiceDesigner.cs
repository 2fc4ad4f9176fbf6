/*
 * Design-time support for a mobile service component whose Url this designer shadows and splits
 * into four design-only parts: scheme, server, instance and service name. Setting Url parses it
 * into those parts. Setting any part rebuilds Url from all four, or clears it when any part is
 * empty. PreFilterProperties swaps in descriptors that point at this designer, and a smart-tag
 * action list exposes Server and Service.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms.Design;
using System.Text;

namespace ESRI.ArcGIS.Mobile.Designer
{
  internal class MobileServiceDesigner : ComponentDesigner
  {
    /// <summary>
    /// Parts of the shadowed Url. ParseUrlProperty fills them from a Url, and the part setters
    /// rebuild the Url from them.
    /// </summary>
    private string m_scheme;
    private string m_serverName;
    private string m_serviceName;
    private string m_serverInstance = "ArcGIS";
    private DesignerActionListCollection m_actionLists;

    public MobileServiceDesigner()
    {
      ResetProperties();
    }
    public override void Initialize(System.ComponentModel.IComponent component)
    {
      base.Initialize(component);
    }
    private void ResetProperties()
    {
      m_scheme = "http";
      m_serverName = "";
      m_serviceName = "";
      m_serverInstance = "ArcGIS";
    }
    private void ParseUrlProperty(string url)
    {
      // Empty input only resets the parts. A string that is not an absolute URI makes the Uri
      // constructor below throw out of the Url setter.
      if(string.IsNullOrEmpty(url))
      {
        ResetProperties();
        return;
      }
      // Parse out the parts of the string url into the individual properties
      // to display in our property grid
      Uri uri = new Uri(url);
      if(uri.Segments.Length < 5) // example string: http://localhost/arcgis/services/SRTM/MapServer/MobileServer
      {
        ResetProperties();
        return;
      }

      // Server and scheme are written straight to the fields without rebuilding Url; if a later
      // check fails they are reset anyway.
      m_serverName = uri.GetComponents(UriComponents.HostAndPort, UriFormat.SafeUnescaped);
      m_scheme = uri.Scheme;
      string lastSegment = uri.Segments[uri.Segments.Length - 1];
      if(string.Compare(lastSegment.TrimEnd(new char[]{'/'}), "mobileserver",true) != 0)
      {
        ResetProperties();
        return;
      }
      lastSegment = uri.Segments[uri.Segments.Length - 2];
      if (string.Compare(lastSegment.TrimEnd(new char[] { '/' }), "mapserver", true) != 0)
      {
        ResetProperties();
        return;
      }
      // parse out the part until "services"
      int iServices = Array.IndexOf(uri.Segments, "services/");
      // The match on "services/" is exact and case-sensitive, so a segment spelled "Services/"
      // resets the parts.
      if(iServices < 0)
      {
        ResetProperties();
        return;
      }
      // concatenate the service segments, it may be in a sub folder as well. i.e. mydocs/streets
      StringBuilder sbMyService = new StringBuilder();
      for (int i = iServices + 1; i < uri.Segments.Length - 2; i++)
        sbMyService.Append(uri.Segments[i]);
      Service = sbMyService.ToString();

      // now concatenate the segments leading up to /services/ (these are possibilities: /arcgis/ or /restful/arcgisimg/)
      StringBuilder sbServerInstance = new StringBuilder();
      // Index 0 is the root "/", so /restful/arcgisimg/ yields "/restful/arcgisimg/", which the
      // ServerInstance setter trims to "restful/arcgisimg".
      for(int i =0; i < iServices;i++)
        sbServerInstance.Append(uri.Segments[i]);
      ServerInstance = sbServerInstance.ToString();
    }
    private void SetUrlProperty()
    {
      // Any empty part, null included, clears Url to an empty string rather than building a
      // partial address.
      if (string.IsNullOrEmpty(Server) || 
          string.IsNullOrEmpty(ServerInstance) || 
          string.IsNullOrEmpty(ServerScheme) || 
          string.IsNullOrEmpty(Service))
      {
        ShadowProperties["Url"] = "";
        return;
      }
      
      // recreate the url string with the individual components
      //  format:  http://localhost/arcgis/services/<name of service>/MapServer/MobileServer
      string urlTemplate = "{3}://{0}/{1}/services/{2}/MapServer/MobileServer";
      string url = string.Format(urlTemplate, Server, ServerInstance, Service, ServerScheme);
      ShadowProperties["Url"] = url;
    }
    [Category("Service")]
    [DefaultValue("")]
    [RefreshProperties(RefreshProperties.All)]
    [Description("The name of the service on the Web Server.")]
    [DesignOnly(true)]
    public string Service
    {
      get { return m_serviceName; }
      set
      {
        m_serviceName = value;
        if (!string.IsNullOrEmpty(m_serviceName))
          m_serviceName = m_serviceName.Trim(new char[]{'/'});
        SetUrlProperty();
      }
    }
    [Description("The instance of ArcGIS Server usually 'ArcGIS'.")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue("ArcGIS")]
    [Category("Service")]
    [DesignOnly(true)]
    public string ServerInstance
    {
      get { return m_serverInstance; }
      set 
      {
        m_serverInstance = value;
        if (!string.IsNullOrEmpty(m_serverInstance))
          m_serverInstance = m_serverInstance.Trim(new char[] { '/' });
        SetUrlProperty();
      }
    }
    [RefreshProperties(RefreshProperties.All)]
    [Category("Service")]
    [DesignOnly(true)]
    [DefaultValue("")]
    [Description("The name of the Web Server.")]
    public string Server
    {
      get { return m_serverName; }
      set 
      { 
        m_serverName = value;
        if (!string.IsNullOrEmpty(m_serverName))
          m_serverName = m_serverName.Trim(new char[] { '/' });
        SetUrlProperty();
      }
    }
    [DefaultValue("http")]
    [RefreshProperties(RefreshProperties.All)]
    [DesignOnly(true)]
    [Category("Service")]
    [Description("The scheme of the Web Server.")]
    public string ServerScheme
    {
      get { return m_scheme; }
      set
      { 
        m_scheme = value;
        SetUrlProperty();
      }
    }
    [RefreshProperties(RefreshProperties.All)]
    [Category("Service")]
    [DefaultValue("")]
    [Description("The Mobile Service Url.")]
    public string Url
    {
      get
      {
        return ShadowProperties["Url"] as string;
      }
      set
      {
        // The value is stored before parsing. A Url that fails the checks therefore stays as
        // entered while the parts reset to defaults, and a Url that parses is then rewritten by
        // the part setters.
        ShadowProperties["Url"] = value;
        ParseUrlProperty(value);
      }
    }
    protected override void PreFilterProperties(IDictionary properties)
    {
      base.PreFilterProperties(properties);
      {
        // Url is assigned through the indexer, so it replaces the component's own descriptor; the
        // four part properties are added as new entries. Because the descriptors are created for
        // this designer type, the property grid reads and writes the values on the designer.
        PropertyDescriptor prop = TypeDescriptor.CreateProperty(typeof(MobileServiceDesigner), "Url", typeof(string));
        properties["Url"] = prop;
      }
      {
        PropertyDescriptor prop = TypeDescriptor.CreateProperty(typeof(MobileServiceDesigner), "Service", typeof(string));
        properties.Add("Service", prop);
      }
      {
        PropertyDescriptor prop = TypeDescriptor.CreateProperty(typeof(MobileServiceDesigner), "Server", typeof(string));
        properties.Add("Server", prop);
      }
      {
        PropertyDescriptor prop = TypeDescriptor.CreateProperty(typeof(MobileServiceDesigner), "ServerInstance", typeof(string));
        properties.Add("ServerInstance", prop);
      }
      {
        PropertyDescriptor prop = TypeDescriptor.CreateProperty(typeof(MobileServiceDesigner), "ServerScheme", typeof(string));
        properties.Add("ServerScheme", prop);
      }
    }
    public override DesignerActionListCollection ActionLists
    {
      get
      {
        if (m_actionLists == null)
        {
          m_actionLists = new DesignerActionListCollection();
          m_actionLists.Add(new MobileServiceActionList(this));
        }
        return m_actionLists;
      }
    }
  }
  /// <summary>
  /// Smart-tag panel for the mobile service that shows the Server and Service parts.
  /// </summary>
  internal class MobileServiceActionList : DesignerActionList
  {
    private MobileServiceDesigner m_owner;
    public MobileServiceActionList(MobileServiceDesigner designer)
      : base(designer.Component)
    {
      m_owner = designer;
    }
    public override DesignerActionItemCollection GetSortedActionItems()
		{
      DesignerActionItemCollection arrActions = new DesignerActionItemCollection();
			arrActions.Add(
        new DesignerActionPropertyItem("Server", "Server", "Service", "Server Name"));
      arrActions.Add(
        new DesignerActionPropertyItem("Service", "Service", "Service", "Service Name"));
      return arrActions;
    }

    [Category("Service")]
    [DefaultValue("")]
    [Description("The service name of the Web Server.")]
    [DesignOnly(true)]
    public string Service
    {
      get { return m_owner.Service; }
      // Setting through the component's filtered property descriptor, rather than the designer
      // field, runs the designer's setter the same way an edit in the property grid does.
      set { TypeDescriptor.GetProperties(Component)["Service"].SetValue(Component, value); }
    }
    [DefaultValue("")]
    [Category("Service")]
    [Description("The name of the Web Server.")]
    [DesignOnly(true)]
    public string Server
    {
      get { return m_owner.Server; }
      set { TypeDescriptor.GetProperties(Component)["Server"].SetValue(Component, value); }
    }
  }
}
