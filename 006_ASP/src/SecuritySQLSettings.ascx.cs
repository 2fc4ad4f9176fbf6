/*
 * Configures the SQL Server database that backs the security providers, driven by a hidden
 * callback button whose argument is a URL-encoded query string. For a local instance it updates
 * the provider settings, membership schema and optional roles in place under impersonation. For a
 * network server it lists the server's databases, keeps those the given login may use as a store,
 * saves the props-to-name map on the application instance and renders them as an HTML select. Both
 * paths then record the SQL credentials on StartupWizard.DEPENDANTS, and
 * SetDatabaseAsSecurityStore later applies a chosen database by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using System.Collections.Specialized;

using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;

using ESRI.ArcGIS.ADF.Connection.Local;
using ESRI.ArcGIS.ADF;
using System.Security.Permissions;

public partial class Modules_Security_Wizard_SecuritySQLSettings : System.Web.UI.UserControl
{


    // Fires when the user clicks the Server Connect button (hidden button - called programatically).
    protected void ConnectServer(object sender, CallbackButtonEventArgs e)
    {
        string arg = e.Argument;
        // Keys read from the argument are local, storegdb, windowsAuth, sqlUsername, sqlPassword
        // and serverName; bool.Parse throws on a missing key, so local and windowsAuth must always
        // be sent.
        System.Collections.Specialized.NameValueCollection urlParams = HttpUtility.ParseQueryString(arg, System.Text.Encoding.UTF8);

        // Main Option: User chose Local Instance
        //
        if (bool.Parse(urlParams["local"]))
        {
            // Only UnauthorizedAccessException is caught here, and it is dropped silently; other
            // errors are already caught and shown inside UpdateProviderSettingsLocal.
            try
            {
                WindowsVistaImpersonation impersonate = new WindowsVistaImpersonation();
                impersonate.Impersonate();
                try
                {
                    // Get SQLServer instance info...
                    UpdateProviderSettingsLocal(urlParams["storegdb"].ToString(), bool.Parse(urlParams["windowsAuth"]), urlParams["sqlUsername"], urlParams["sqlPassword"]);
                }
                finally
                {
                    // Undo sits in finally so the request thread never keeps the impersonated
                    // identity, even when the update throws.
                    impersonate.UndoImpersonation();
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
        else // User chose network sql instance
        {

            // Get inputs to satisfy IServerSqlAdmin interface
            //
            string serverName = urlParams["serverName"].ToString();

            // Unlike the local branch, a missing windowsAuth or serverName here throws out of the
            // callback uncaught.
            bool windowsAuth = bool.Parse(urlParams["windowsAuth"]);
            string username = urlParams["sqlUsername"];
            string password = urlParams["sqlPassword"];


            // cache the selected database name
            ASP.global_asax app = (ASP.global_asax)this.Context.ApplicationInstance;

            // Keys are the connection-props objects and values their database names, so the
            // rendered list can show a name while posting back a connection string.
            Dictionary<object, object> dict = new Dictionary<object, object>();

            // Get list of databases...
            //
            try
            {
                SqlDatabaseHelper sqlDbHelper = new SqlDatabaseHelper(serverName, windowsAuth, username, password);
                AGSSQLConnectionProps[] arrDatabases = sqlDbHelper.GetDatabases();

                int count = arrDatabases.Length;

                for (int i = 0; i < count; i++)
                {

                    // For example "SERVER=gis;DATABASE=store1;UID=u" splits into three parts, and
                    // the loop below picks "DATABASE=store1".
                    string[] arrConnect = arrDatabases[i].ConnectionString.Split(';');
                    string name = "";

                    // Retrieve the string that contains the database name from the connection string                                                    
                    foreach (string s in arrConnect)
                    {
                        // The match is case-sensitive, so a segment written "Database=" is not
                        // found and the name stays empty.
                        if (s.StartsWith("DATABASE="))
                        {
                            name = s;
                            break;
                        }
                    }

                    // Keeps the text after the first '='; if no segment matched, IndexOf gives -1
                    // and Substring(0) of "" leaves the name empty.
                    name = name.Substring(name.IndexOf("=") + 1);

                    // Indexer assignment overwrites rather than throws if the same props object
                    // appears twice.
                    dict[arrDatabases[i]] = name;
                }
            }
            catch (Exception e0)
            {
                string msg = ManagerResource.GetException(e0, "SecurityErrorRetrieveListDb");
                ManagerLogger.LogException("Modules_Security_Wizard_SecuritySQLSettings.ConnectServer", "880", e0, msg);
                Page.SetMessageBox(msg, PageBase.MessageBoxTitle.Error);
            }


            // store dictionary of connection props that correspond to db names in the app context for use at Finish step time (if user selects new store/return later)
            app.SQLAdminConnectProps = dict;

            // Bind list of databases
            Dictionary<object, AGSSQLConnectionProps> dbList = PopulateKeyValuesDataTable(dict);

            // Clearing first stops repeated connects from stacking several lists in the panel.
            pnlDatabases.Controls.Clear();
            // The posted value of lstDatabases is the HTML-encoded connection string of the chosen
            // option.
            LiteralControl lc = new LiteralControl("<select id=\"lstDatabases\" name=\"lstDatabases\" style=\"width: 200px\" size=\"10\" >");
            pnlDatabases.Controls.Add(lc);

            // Counts options so only the first one gets the selected attribute; an empty filtered
            // list renders an empty select.
            int i2 = 0;
            // build up list as select options
            foreach (KeyValuePair<object, AGSSQLConnectionProps> pair in dbList)
            {
                // for demo, use the db name in the connectionstring for display
                lc = new LiteralControl("<option value=\"" + HttpUtility.HtmlEncode(pair.Value.ConnectionString) + "\" " + (i2 == 0 ? "selected='selected'" : "") + ">" + HttpUtility.HtmlEncode(dict[pair.Value].ToString()) + "</option>");
                // The display text comes from dict, which always holds the key because dbList is
                // built from dict's own keys.
                pnlDatabases.Controls.Add(lc);

                i2++;
            }

            lc = new LiteralControl("</select>");
            pnlDatabases.Controls.Add(lc);
        }

        // Runs after both branches; Convert.ToBoolean returns false for a missing value, and
        // NameValueCollection lookups ignore case, so sqlUserName reads the sqlUsername value.
        StartupWizard.DEPENDANTS.SQLServerWindowsAuth = Convert.ToBoolean(urlParams["windowsAuth"]);
        StartupWizard.DEPENDANTS.SQLServerUsername = urlParams["sqlUserName"];
        StartupWizard.DEPENDANTS.SQLServerPassword = urlParams["sqlPassword"];
    }

    /// <summary>
    /// Works on AppSetup.SQLServerInstance and its admin database with the given login; errors are
    /// logged and shown in a message box, never rethrown.
    /// </summary>
    private void UpdateProviderSettingsLocal(string databaseName, bool useWindowsAuth, string username, string password)
    {

        WindowsVistaImpersonation impersonate = new WindowsVistaImpersonation();
        try
        {

            impersonate.Impersonate();

            // Instantiate our list object within the context of the appsetup object
            LocalSqlDbHelper localSqlHelper = new LocalSqlDbHelper(AppSetup.SQLServerInstance, AppSetup.SQLServerInstance.AdminDatabase, useWindowsAuth, username, password, null);

            
            // Update Provider with valid settings...
            StartupWizard.DEPENDANTS.UpdateProviderSettings(localSqlHelper);

            // Update Auth and Roles/Membership
            ISite pSite = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();
            // UpdateSchema runs after UpdateProviderSettings so the schema is built through the
            // newly configured provider.
            MembershipAdmin memberAdmin = (MembershipAdmin)pSite.GetObject(typeof(MembershipAdmin));
            memberAdmin.UpdateSchema();


            DataSourceHelper dataHelper = new DataSourceHelper(AppSetup.SQLServerInstance);

            // Add roles and users if needed
            if (StartupWizard.ADDROLES.AddNewRoles)
            {
                // An inner try gives a failure while adding roles its own message, distinct from
                // the outer catch used for the provider and schema steps.
                try
                {
                    dataHelper.AddRolesAndMembers(StartupWizard.ADDROLES.AddAnonymousUserMembership, StartupWizard.ADDROLES.AnonymousUsername);
                }
                catch (Exception ex)
                {
                    string errMsg = ManagerResource.GetException(ex, "SecurityAddRolesAndMembers");
                    ManagerLogger.LogException("Modules_Security_Wizard_SecuritySqlSettingsClass.ConnectServer", "580", ex, errMsg);
                    Page.SetMessageBox(errMsg, PageBase.MessageBoxTitle.Error);
                }
            }
        }
        catch (Exception ex)
        {
            string errMsg = ManagerResource.GetException(ex, "SecurityErrorAddingRoles");
            ManagerLogger.LogException("Modules_Security_Wizard_SecuritySqlSettingsClass.ConnectServer", "600", ex, errMsg);
            Page.SetMessageBox(errMsg, PageBase.MessageBoxTitle.Error);
        }
        finally
        {
            // Undoes this method's own impersonation; the caller's separate impersonation is
            // undone by the caller.
            impersonate.UndoImpersonation();
        }
    }


    /// <summary>
    /// Returns the subset of dbList keys that are non-null, are not the internal database (compared
    /// ignoring case), and whose user owns the database and holds read/write roles; an exception
    /// stops the loop, is shown to the user, and the entries kept so far are still returned.
    /// </summary>
    private Dictionary<object, AGSSQLConnectionProps> PopulateKeyValuesDataTable(Dictionary<object, object> dbList)
    {

        Dictionary<object, AGSSQLConnectionProps> filteredList = new Dictionary<object, AGSSQLConnectionProps>();

        try
        {
            foreach (KeyValuePair<object, object> kv in dbList)
            {
                AGSSQLConnectionProps connProps = (AGSSQLConnectionProps)kv.Key;

                if (connProps != null)
                {

                    // A helper is built per entry from that entry's own server, since each props
                    // object carries its server name.
                    AGSDatabaseHelper agsDbHelper = new AGSDatabaseHelper(connProps.Server);
                    LocalSqlDbHelper localSqlHelper = new LocalSqlDbHelper(agsDbHelper.GetSQLServerInstanceObj(), connProps, false);

                    // Validation checks-
                    // Can't use internal database as security store
                    // Must be owner on database, and have read/write permissions
                    if ((connProps.Database.ToLower() != agsDbHelper.DefaultInternalDatabase.ToLower())
                        &&
                        (localSqlHelper.IsDatabaseOwner(connProps.Database, connProps.Username))
                        &&
                        (localSqlHelper.IsDatabaseReadWriteCapable(connProps.Database, connProps.Username, "db_datareader", "db_datawriter", "db_owner")))
                    {
                        // The same props object is stored as key and value, which lets the caller
                        // look up the database name in dict by the value.
                        filteredList.Add(kv.Key, (AGSSQLConnectionProps)kv.Key);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            string errMsg = ManagerResource.GetException(ex, "SecurityErrorTestDbProps");
            ManagerLogger.LogException("Modules_Security_Wizard_SecuritySQLSettings.PopulateKeyValuesDataTable", "607", ex, errMsg);
            Page.SetMessageBox(errMsg, PageBase.MessageBoxTitle.Error);
        }

        return filteredList;
    }



    /// <summary>
    /// Static so it can be called from the Finish step without this control's instance; it shows no
    /// message box: it logs an error and throws it on to the caller.
    /// </summary>
    public static void SetDatabaseAsSecurityStore(string databaseName)
    {

        // Impersonation starts only after the admin objects are created, yet finally calls
        // UndoImpersonation even if Impersonate never ran.
        WindowsVistaImpersonation impersonate = new WindowsVistaImpersonation();

        try
        {
            SQLServerAdmin sqlServerAdmin = new SQLServerAdmin();
            ServerSQLAdmin serverAdmin = new AGSSQLServerAdmin(sqlServerAdmin);

            impersonate.Impersonate();

            // Get the properties of the selected database
            AGSSQLConnectionProps connProps = serverAdmin.GetDatabaseConnectionProperties(AppSetup.SQLServerInstance, databaseName);

            // Instantiate a new local helper with connectioninfo
            LocalSqlDbHelper localSqlHelper = new LocalSqlDbHelper(AppSetup.SQLServerInstance, connProps, false);

            // Update our providers with proper settings
            StartupWizard.DEPENDANTS.UpdateProviderSettings(localSqlHelper);

            // Clear out the role provider cache!
            ISite site = AGSInstanceUtil.GetWebApplicationForSecurityDirectory();
            MembershipAdmin memberAdmin = (MembershipAdmin)site.GetObject(typeof(MembershipAdmin));
            memberAdmin.UpdateSchema();

            DataSourceHelper dataHelper = new DataSourceHelper(AppSetup.SQLServerInstance);

            // Add roles and users if needed
            if (StartupWizard.ADDROLES.AddNewRoles)
            {
                // No inner try here, so a failure adding roles reaches the catches below and goes
                // back to the caller.
                dataHelper.AddRolesAndMembers(StartupWizard.ADDROLES.AddAnonymousUserMembership, StartupWizard.ADDROLES.AnonymousUsername);
            }

        }
        catch (AGSManagerException hex)
        {
            string errMsg = ManagerResource.GetException(hex, "SecurityErrorAddingRoles");
            ManagerLogger.LogException("Modules_Security_Wizard_SecuritySqlSettingsClass.SetDatabaseAsSecurityStore", "700", hex, errMsg);           
            // Rethrows with the original stack after logging; exception types other than these two
            // pass through unlogged.
            throw;
        }
        catch (InvalidOperationException ire)
        {
            string errMsg = ManagerResource.GetException(ire, "SecurityInvalidOperationAgs");
            ManagerLogger.LogException("Modules_Security_Wizard_SecuritySqlSettingsClass.SetDatabaseAsSecurityStore", "700", ire, errMsg);
            throw;
        }
        finally
        {
            impersonate.UndoImpersonation();
        }

    }

}
