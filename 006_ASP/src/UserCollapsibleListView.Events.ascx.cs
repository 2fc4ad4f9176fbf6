using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Security.Permissions;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Manager;
using ESRI.ArcGIS.ADF.Manager.Logging;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

public partial class Security_UserControls_UserCollapsibleListView : ESRI.ArcGIS.ADF.Manager.Framework.ManagerUserControl
{
    #region Events

    [PrincipalPermission(SecurityAction.Demand, Role = ManagerWebGlobals.UserDemandRoles)]
    protected void btnSearch_Click(object sender, EventArgs e)
    {      
        ESRI.ArcGIS.ADF.Manager.Logging.ESRILogMessage esriLogMessage = new ESRI.ArcGIS.ADF.Manager.Logging.ESRILogMessage(
                                                                   (int)MessageCodes.SearchUsers,
                                                                   ESRI.ArcGIS.ADF.Manager.Logging.Category.AccessControl,
                                                                   ESRI.ArcGIS.Server.esriLogPriority.LOG_PRIORITY_MESSAGE);
        
        ESRI.ArcGIS.ADF.Manager.Logging.LogController.Instance.Log(esriLogMessage);

        int utotal;
        CallbackButton cbtnSender = sender as CallbackButton;
        string searchString = cbtnSender.CallbackArguments["arg1"];
        String isdomain = cbtnSender.CallbackArguments["arg2"];

        bool isDomainSearch = false;

        if (isdomain == "true")
        {
            isDomainSearch = true;
        }
        
        String js1 = string.Empty;
        try
        {
            if (string.IsNullOrEmpty(searchString))
            {
                UserCollection uc = Page.Profile.GetAllUsers(isDomainSearch);
                dtlUsers.DataSource = uc;
                dtlUsers.DataBind();
            }
            else
            {

                UserCollection userWithMatchingNameCollection = Page.Profile.FindUsersByName(searchString, isDomainSearch, out utotal,0,-1);

            if (ApplicationInstance.IsAuthorizationEnabled())
            {
                    if (isDomainSearch == false)
                {
                        //get the user names of all users in the SharedRoles list
                    string[] filterList = Page.Profile.GetAllUserNamesInSharedRoles();
                        
                       /*If there is some problem with the profile provider, the Page.Profile.GetAllUserNamesInSharedRoles()
                        * will return null, in that case we skip the logic to remove 
                        * users with special username
                        */
                        if (null != filterList)
                        {
                      //remove all of the users whose username is in the collection
                          foreach (object currentElement in userWithMatchingNameCollection.Cast<object>().ToList())
                        {
                            ManagerUser currentUser = (ManagerUser)currentElement;
                            //name used is the ManagerUser's UniqueName attribute.
                                  if (filterList.Contains(currentUser.Name))
                            {
                                userWithMatchingNameCollection.Remove(currentUser);
                            }
                        }
                    }
                       //remove all of the users who have a role in the roles filter list
                       if (null != ApplicationInstance.RolesFilterList)
                        {
                            foreach (object currentElement in userWithMatchingNameCollection.Cast<object>().ToList())
                            {
                                ManagerUser currentUser = (ManagerUser)currentElement;
                                String[] currentUserRoles = Roles.GetRolesForUser(currentUser.Name);

                                bool matchFound = false;

                                for (int index = 0; index < ApplicationInstance.RolesFilterList.Length; index++)
                                {
                                            int result = Array.BinarySearch(currentUserRoles, ApplicationInstance.RolesFilterList[index]);
                                            if (result >= 0)
                                            {
                                                  matchFound = true;
                                                  break;
                                            }
                                }
                                if (matchFound == true)
                                {
                                    userWithMatchingNameCollection.Remove(currentUser);
                                }

                            }

                        }
                   }
                          // Retrieving only Local Users
                        else if (ApplicationInstance.PrivateRolesFilterList != null)
                {
                           foreach (object currentElement in userWithMatchingNameCollection.Cast<object>().ToList())
                    {
                        ManagerUser currentUser = (ManagerUser)currentElement;
                                String[] currentUserRoles = Roles.GetRolesForUser(currentUser.Name);

                                bool matchFound = false;

                                for (int index = 0; index < ApplicationInstance.PrivateRolesFilterList.Length; index++)
                                {
                                    int result = Array.BinarySearch(currentUserRoles, ApplicationInstance.PrivateRolesFilterList[index]);
                                    if (result >= 0)
                                    {
                                        matchFound = true;
                                        break;
                                    }
                                }
                                if (matchFound == false)
                                {
                                    userWithMatchingNameCollection.Remove(currentUser);
                                }

                            }
                            
                        }
                   
            }

            //Determine whether any users remain after filtering
            if (userWithMatchingNameCollection.Count == 0)
            {
                //no users, just return
                js1 = "ManageUsers.DisplayNoUsers();";
            }
            else
            {


            //bind the control
            dtlUsers.DataSource = userWithMatchingNameCollection;
            dtlUsers.DataBind();

            }

        }
        }
        catch (ArcGISServerException ex)
        {
            string messageforUser = Utility.FilterMessagesToShowUserToUser(ex.ErrorMessages, true);
             string guiNotification = Utility.MakeStringJavascriptSafe(messageforUser);
            guiNotification = "basicNotification('" + guiNotification + "');";
            globalResultCallback.Add(null, null, "javascript", guiNotification);
            return;
        }

        cbtnSearch.CallbackResults.Add(new CallbackResult(null, null, "javascript", js1));
        
    }

    [PrincipalPermission(SecurityAction.Demand, Role = ManagerWebGlobals.UserDemandRoles)]
    protected void btnDelete_Click(object sender, EventArgs e)
    {
        CallbackButton cbtnSender = sender as CallbackButton;

        //If string[] resultArray has a result in index 0 at this point, there was an error
        //deleting a user - check index 0 to display possible error messages
        string[] resultArray = null;

        string userNames = cbtnSender.CallbackArguments["arg1"];
        string[] usernameList = userNames.Split(';');

        foreach (string currentUsername in usernameList)
        {
            if (currentUsername == "")
                continue;

        //The result of a DeleteUser operation of one user is appended to the string[]
            resultArray = Profile.DeleteUser(currentUsername, resultArray);
        }

        //no errors
        if (null == resultArray)
        {
            ScriptManager.RegisterStartupScript(this, this.GetType(), "DeleteUser", "SearchUsers();  DeleteUserCallbackCompleted(true);", true);
        }
        else
        {

            //Only show notification(s) to the user and keep them on the login results page if a 
            //principal or scope name does not exist in the repository
            String errorMessage = Utility.FilterMessagesToShowUserToUser(resultArray, false);

            //errorMessage will either contain specific error messages that should be shown to the user or will just
            //have a default message stating that if a user(s) do not display, the user(s) may still exist in the repository
            ESRI.ArcGIS.ADF.Manager.Logging.ESRILog.TraceLog("errorMessage=" + errorMessage, ESRI.ArcGIS.Server.esriLogPriority.LOG_PRIORITY_DEBUG);
            if (null != errorMessage)
            {
                basicNotification.NotificationText = errorMessage;
                basicNotification.ShowAsError = false;
                basicNotification.ShowNotification();
            }

            ScriptManager.RegisterStartupScript(this, this.GetType(), "PolicyError", "searchString=null;g_searchString = null;SearchUsers();  DeleteUserCallbackCompleted(false);", true);
           
        }
    }
    
    /// <summary>
    /// This function will get called whenever there is the need to switch the users by page numbers
    /// This is applicable for situations such as when the number of users returned by search is more than 
    /// the cap amount(150 in case of search, and 50 in regular fashion)) and we need to load up the users from the next set
    /// </summary>
    protected void SwitchPageNumber(Object sender, EventArgs e)
    {

        int utotal;
        CallbackButton cbtnSender = sender as CallbackButton;
        string pagenumber = cbtnSender.CallbackArguments["pagenumber"];
        string searchString = cbtnSender.CallbackArguments["searchString"];
        bool isDomainSearch = bool.Parse(cbtnSender.CallbackArguments["arg2"]);

        try
        {
            int newpageNumber = int.Parse(pagenumber, System.Threading.Thread.CurrentThread.CurrentCulture);
            int maxRequestedRecord;
            int minRequestedRecord;

            minRequestedRecord = (newpageNumber - 1) * 50;
            maxRequestedRecord = ((minRequestedRecord + 50) - 1);

            //The number of users requested can never exceed 150. 
            maxRequestedRecord = Math.Min(maxRequestedRecord, 149);

            UserCollection uc;
            
            if (string.IsNullOrEmpty(searchString))
            {
                uc = Page.Profile.FindUserByPagination(isDomainSearch, minRequestedRecord, maxRequestedRecord, out utotal);
            }
            else
            {
                uc = Page.Profile.FindUsersByName(searchString, isDomainSearch, out utotal, minRequestedRecord, maxRequestedRecord);
            }

            if (uc.Count == 0)
            {
                //Display No users found in this Scope
                string js1 = "ShowNoMoreUsers_Pagination(" + newpageNumber + ");";
                cbtnSearch.CallbackResults.Add(new CallbackResult(null, null, "javascript", js1));
                return;

            }
            


            //bind the control
            dtlUsers.DataSource = uc;
            dtlUsers.DataBind();
        }
        catch (ArgumentException ex)
        {
            string guiNotification = Utility.MakeStringJavascriptSafe(ex.Message);
            guiNotification = "basicNotification('" + guiNotification + "');";
            globalResultCallback.Add(null, null, "javascript", guiNotification);
            return;
        }
      

    }

    #endregion

}
