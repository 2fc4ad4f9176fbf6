using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;
using System.Xml;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Diagnostics;
using System.Web;
using System.Security.Permissions;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Web;
using System.Xml.Serialization;

/// <summary>
/// Class represents the entire application as a collection of modules.
/// </summary>
public abstract class ManagerApplication
{

    /// <summary>
    /// Both the module list and the application help topics are read from this one file, under
    /// /Modules/Module and /Modules/HelpTopics/HelpTopic.
    /// </summary>
    private static string ModulesXmlFile = "~/Modules/ManagerConfig.xml";
    /// <summary>
    /// Application-state key for the cached help topics; the list is built once per application and
    /// kept until the application restarts.
    /// </summary>
    private static string ApplicationHelpTopicsString = "ManagerApplicationHelpTopics";
    /// <summary>
    /// Application-state key for the cached module list; edits to the XML file take effect only
    /// after the application restarts.
    /// </summary>
    private static string ManagerModulesString = "ManagerModules";

    /// <summary>
    /// Returns a list of modules for the current user
    /// </summary>
    /// <returns></returns>
    public static List<IManagerModule> GetModulesForUser()
    {
        // NOTE: Since there is no security in the application the assumption is made
        // that all users have access to the same views.
        return GetAllManagerModules();
    }

    /// <summary>
    /// This method finds a menu item for a given module
    /// </summary>
    /// <param name="moduleId"></param>
    /// <param name="menuItemId"></param>
    /// <returns></returns>
    public static IManagerMenuItem FindMenuItem(string moduleId, string menuItemId)
    {
        // Returns null when either the module or the menu item is not found; callers must handle
        // both cases the same way.
        IManagerMenuItem retitem = null;
        IManagerModule targetmodule = FindModuleById(moduleId);

        if (targetmodule != null)
        {
            retitem = FindMenuItemForModule(targetmodule, menuItemId);
        }
        return retitem;
    }

    /// <summary>
    /// This method finds an IManagerModule instance given the module's ID
    /// </summary>
    /// <param name="moduleId"></param>
    /// <returns>ManagerModule or null</returns>
    public static IManagerModule FindModuleById(string moduleId)
    {
        List<IManagerModule> managerModules = ManagerApplication.GetAllManagerModules();
        IManagerModule retModule = null;
        foreach (IManagerModule module in managerModules)
        {
            // Module IDs are compared case-insensitively, so "Maps" and "maps" match; the first
            // match in file order wins.
            if (string.Compare(module.ID, moduleId, true) == 0)
            {
                retModule = module;
                break;
            }
        }
        return retModule;
    }

    /// <summary>
    /// Skips modules whose MenuItems is null and returns null for them; item IDs are compared
    /// case-insensitively.
    /// </summary>
    private static IManagerMenuItem FindMenuItemForModule(IManagerModule module, string menuItemId)
    {
        IManagerMenuItem retitem = null;
        if (module.MenuItems != null)
        {
            foreach (IManagerMenuItem item in module.MenuItems)
            {
                if (string.Compare(item.ID, menuItemId, true) == 0)
                {
                    retitem = item;
                    break;
                }
            }
        }
        return retitem;
    }

    /// <summary>
    /// This method creates a list of ManagerModule instances based on the data
    /// contained in the modules configuration file.
    /// </summary>
    /// <returns>List<IManagerModule></returns>
    public static List<IManagerModule> GetAllManagerModules()
    {
        // Modules aren't changed very frequently, so we'll store the list in the application object
        if (HttpContext.Current.Application[ManagerModulesString] == null)
        {
            // Initialize the list
            List<IManagerModule> rv = new List<IManagerModule>();

            // Read in the modules XML
            string managerModulesXmlPhysicalPath = HttpContext.Current.Server.MapPath(ModulesXmlFile);
            // Debug.Assert fires only in debug builds; in release builds a missing file surfaces
            // as the exception from Load.
            Debug.Assert(File.Exists(managerModulesXmlPhysicalPath), "Could not find Modules.xml. Tried looking under " + managerModulesXmlPhysicalPath);
            XmlDocument ManagerModulesDoc = new XmlDocument();
            ManagerModulesDoc.Load(managerModulesXmlPhysicalPath);   // This should throw if the file doesn't exist
            IManagerModuleProvider provider;
            // Get the list of manager modules
            XmlNodeList ManagerModulesList = ManagerModulesDoc.SelectNodes("/Modules/Module");
            // Each Module element produces exactly one module, in document order, so the file
            // order is the display order.
            foreach (XmlNode node in ManagerModulesList)
            {
                // Create a ManagerModule instance
                string ManagerModuleId = Utility.GetXmlAttribute(node, "id");
                string ManagerModuleVirtualPath = Utility.GetXmlAttribute(node, "path");
                string assembly = Utility.GetXmlAttribute(node, "assembly");
                string moduleProvider = Utility.GetXmlAttribute(node, "moduleProvider");
                provider = null;
                // An assembly value of "*" means the provider type is resolved with Type.GetType,
                // which searches the calling assembly and mscorlib; the moduleProvider value must
                // then be a full type name.
                if (assembly.CompareTo("*") == 0)// This is in the same place as the current assembly (app_code)
                {
                    provider = Activator.CreateInstance(Type.GetType(moduleProvider)) as IManagerModuleProvider;
                }
                else
                {
                    // Any other value is used as an assembly name; CreateInstance returns a handle
                    // that Unwrap turns into the object.
                    provider = Activator.CreateInstance(assembly, moduleProvider).Unwrap() as IManagerModuleProvider;
                }
                // If the created object does not implement IManagerModuleProvider, the as-cast
                // yields null and this call throws NullReferenceException, which stops the whole
                // list from being cached.
                rv.Add(provider.GetManagerModule(ManagerModuleId,ManagerModuleVirtualPath));
            }
            // Cached only after every module has loaded, so a failure leaves the cache empty and
            // the next request retries from scratch.
            HttpContext.Current.Application[ManagerModulesString] = rv;
        }
        return HttpContext.Current.Application[ManagerModulesString] as List<IManagerModule>;
    }

    /// <summary>
    /// This method constructs the help topics that belong to the Managet application instead
    /// of individual modules. This would include topics like "About", "Help" whoch are not specific
    /// to modules or views but to the manager applicatioon as a whole.
    /// </summary>
    /// <returns></returns>
    public static List<IHelpTopic> GetManagerApplicationHelpTopics()
    {
        // The check and the store are not locked, so concurrent first requests may each build the
        // list; the last store wins.
        if (HttpContext.Current.Application[ApplicationHelpTopicsString] == null)
        {
            // Read in the modules XML
            XmlDocument helpDoc = new XmlDocument();
            string helpFileName = HttpContext.Current.Server.MapPath(ModulesXmlFile);
            if (!File.Exists(helpFileName))
            {
                throw new ApplicationException(String.Format("Could not find Modules.xml. I looked under {0}. Please check if it exists.", helpFileName));
            }
            helpDoc.Load(helpFileName);

            List<IHelpTopic> helpTopics = new List<IHelpTopic>();
            XmlNodeList helpTopicsList = helpDoc.SelectNodes("/Modules/HelpTopics/HelpTopic");
            foreach (XmlNode node in helpTopicsList)
            {
                HelpTopic topic = new HelpTopic();
                topic.TopicID = Utility.GetXmlAttribute(node, "id");
                string resourceid = Utility.GetXmlAttribute(node, "resourceid");
                // The display text comes from the ManagerResources global resource; if that key is
                // missing, the raw resourceid is shown instead.
                topic.DisplayText = HttpContext.GetGlobalResourceObject("ManagerResources", resourceid) as string;
                topic.DisplayText = topic.DisplayText ?? resourceid;
                topic.HelpLinkUrl = Utility.GetXmlAttribute(node, "url");
                bool visible;
                // A missing or unparsable visible attribute leaves Visible at the HelpTopic
                // default.
                if (bool.TryParse(Utility.GetXmlAttribute(node, "visible"), out visible))
                {
                    topic.Visible = visible;
                }

                helpTopics.Add(topic);
            }
            HttpContext.Current.Application[ApplicationHelpTopicsString] = helpTopics;
        }
        return HttpContext.Current.Application[ApplicationHelpTopicsString] as List<IHelpTopic>;
    }
    private static IManagerModuleProvider GetManagerModuleProvider(String moduleId)
    {
        string ManagerModulesXmlPhysicalPath = HttpContext.Current.Server.MapPath(ModulesXmlFile);
        Debug.Assert(File.Exists(ManagerModulesXmlPhysicalPath), "Could not find Modules.xml. Tried looking under " + ManagerModulesXmlPhysicalPath);
        XmlDocument ManagerModulesDoc = new XmlDocument();
        ManagerModulesDoc.Load(ManagerModulesXmlPhysicalPath); // This should throw if the file doesn't exist
        // The moduleId is inserted into the XPath as is, so an ID containing an apostrophe
        // produces an invalid expression.
        string xpath = String.Format("Modules/Module[@id='{0}']", moduleId);
        XmlNode module = ManagerModulesDoc.SelectSingleNode(xpath);
        System.Diagnostics.Debug.Assert(module != null);
        string assembly = Utility.GetXmlAttribute(module, "assembly");
        string moduleProvider = Utility.GetXmlAttribute(module, "moduleProvider");
        IManagerModuleProvider provider = null;
        if (assembly.CompareTo("*") == 0)// This is in the same place as the current assembly (app_code)
        {
            provider = Activator.CreateInstance(Type.GetType(moduleProvider)) as IManagerModuleProvider;
        }
        else
        {
            provider = Activator.CreateInstance(assembly, moduleProvider).Unwrap() as IManagerModuleProvider;
        }
        return provider;
    }


}
