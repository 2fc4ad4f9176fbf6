/*
 * Holds application-level REST settings: the token service address, token key, token requirement
 * and tile ETag use from appSettings, plus whether a membership provider is configured and whether
 * the GIS server has security enabled. The constructor runs in order: app settings, then the
 * current RestConfig, then the security checks that need that config. It then caches the instance
 * under restAppConfig with a dependency on the RestConfig file, so the entry is dropped when that
 * file changes.
 */
using System;
using System.Web.Caching;
using System.Web;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF;
using System.Globalization;
using System.Configuration;
using System.Collections.Specialized;
using System.Web.Configuration;
using System.Security.Cryptography;

namespace ESRI.ArcGIS.REST
{
    public class RestAppConfig
    {
      private const string adminKeyCacheKey = "adminKeyCacheKey";
      public RestAppConfig(HttpContext context)
      {
        LoadApplicationSettings();
		    m_restConfig = RestConfig.GetCurrentConfig(context);		    
		    CheckSecuritySetting(context);	
		      
		    CacheDependency dep = new CacheDependency(RestConfig.GetFilename(context));
        HttpRuntime.Cache.Insert("restAppConfig", this, dep);        
      }
      private RestConfig m_restConfig;
      public RestConfig RestConfig
      {
		get { return this.m_restConfig; }
      }      
      private bool m_isMembershipProviderConfigured;
      private bool m_isSecurityEnabled;
      private bool m_securityCheckFailed;   
      public bool SecurityEnabled
      {
        get
        {
            return this.m_isSecurityEnabled;
        }
      }    
	  internal bool SecurityCheckFailed
	  {
		get
		{
			return this.m_securityCheckFailed;
		}
	  }      
      private string m_tokenKey;
      public string TokenKey
      {
          get
          {
              return this.m_tokenKey;
          }
      }
      /// <summary>
      /// Returns the configured TokenKey when present. Otherwise it reuses a key cached
      /// application-wide under adminKeyCacheKey, or builds one from a new RijndaelManaged key (256
      /// bits by default, so 44 Base64 characters) and caches it with no dependency. The result is
      /// also stored in m_tokenKey, so TokenKey then returns the same value.
      /// </summary>
      public string AdminKey
      {
        get 
        {
          if (m_tokenKey==null)
          {
            object o = HttpRuntime.Cache.Get(adminKeyCacheKey);
            if (o != null)
            {
              m_tokenKey=(string)o;
            }
            else
            {
              Logger.Info("Admin key not specified. A random key will be generated.");
              RijndaelManaged alg = new RijndaelManaged();  	  
              m_tokenKey = Convert.ToBase64String(alg.Key);   
              HttpRuntime.Cache.Insert(adminKeyCacheKey, m_tokenKey);
            }
          }
          return m_tokenKey;
        }
      }

      private string m_tokenServiceURL = "";
      public string TokenServiceURL
      {
          get
          {
            return this.m_tokenServiceURL;
          }
      }
      public bool IsMembershipProviderConfigured
      {
          get 
          { 
            return this.m_isMembershipProviderConfigured;
          }
      }
	  private bool m_requireToken;
	  public bool RequireToken
	  {
		get
		{
			return this.m_requireToken;
		}
	  }
	  /// <summary>
	  /// Defaults to true when UseTileETags is absent from appSettings, while RequireToken defaults
	  /// to false.
	  /// </summary>
	  private bool m_useTileETags = true;
	  public bool UseTileETags
	  {
		get
		{
			return this.m_useTileETags;
		}
	  }

        
	  private void CheckSecuritySetting(HttpContext ctx)
	  {
			CheckForMembershipProvider(ctx);
      
			Identity identity = null;
			// With impersonation on, the connection uses the identity decoded from the GIS server
			// settings; otherwise a null identity is passed.
			if(m_restConfig.Impersonate)
			{
				identity = Identity.FromString(m_restConfig.GISServer.Identity.EncodedString);
			}
			using (AGSServerConnection c = new AGSServerConnection(m_restConfig.GISServer.ServerName, identity, true))
			{  
			  Server.IServerObjectAdmin4 soAdmin4 = c.ServerObjectAdmin as Server.IServerObjectAdmin4;
			  // If the server object admin lacks IServerObjectAdmin4, SecurityEnabled stays false
			  // and SecurityCheckFailed is set, which separates an unknown state from a disabled
			  // one.
			  if (soAdmin4 != null)
			  {
				m_isSecurityEnabled = soAdmin4.IsSecurityEnabled;
			  }
			  else
			  {
				this.m_securityCheckFailed = true;        
			  }
			}
    	}

	    private void CheckForMembershipProvider(HttpContext ctx)
	    {
		  Configuration serverConfig = WebConfigurationManager.OpenWebConfiguration(ctx.Request.ApplicationPath);
		  if (serverConfig != null)
		  {
			MembershipSection member = serverConfig.GetSection("system.web/membership") as MembershipSection;
			if (member!=null)
			{
			  foreach (ProviderSettings config in member.Providers)
			  {
				// Any provider element actually present in the configuration counts, and the loop
				// stops at the first one.
				if (config.ElementInformation.IsPresent == true)
				{
				  m_isMembershipProviderConfigured=true;
				  break;
				}            
			  }
			}
		  }
	    }

	    private void LoadApplicationSettings()
	    {      
           NameValueCollection appSettings = ConfigurationManager.AppSettings;
           if ( appSettings[ "TokenServiceURL" ] != null )
           {
             string tokenServiceURL = appSettings["TokenServiceURL"].ToString();
			 // Appends gettoken.html with exactly one slash, so tokens and tokens/ both become
			 // tokens/gettoken.html.
			 if (tokenServiceURL.EndsWith("/"))
			 {
				 m_tokenServiceURL = String.Format("{0}{1}", tokenServiceURL, "gettoken.html");
			 }
			 else
			 {
				 m_tokenServiceURL = String.Format("{0}/{1}", tokenServiceURL, "gettoken.html");
			 }
           }
           if(appSettings["TokenKey"] != null)
           {
               m_tokenKey = Convert.ToString(appSettings["TokenKey"], CultureInfo.InvariantCulture);
           }
		   if(appSettings["RequireToken"] != null)
		   {
			   // Convert.ToBoolean on a string accepts True or False in any case and throws
			   // FormatException for other text, which fails the constructor.
			   m_requireToken = Convert.ToBoolean(appSettings["RequireToken"]);
		   }
		   if(appSettings["UseTileETags"] != null)
		   {
			   m_useTileETags = Convert.ToBoolean(appSettings["UseTileETags"]);
		   }
      }

    }
}
