/*
 * Lists the server directories returned by ServicesHelper in a paged data list of eight items per
 * page, filtered by a directory type chosen from a dropdown. The full directory array lives in
 * session state under SessionValues.SERVER_DIRECTORY_OBJECT, and each filtered list is cached in
 * session under its dropdown value, so later requests can rebuild pages without fetching again.
 * The callback handlers for paging, type switching, create or edit, and delete all end in
 * LoadDirectories. LoadDirectories runs SelectByDirType to fill the per-request fields
 * PaginatedArray and length, then binds one page. After a successful change the session copies are
 * refreshed before the list is reloaded.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.ArcGISServer;
using System.Globalization;

public partial class GISServer_Directories : System.Web.UI.Page
{
    /// <summary>
    /// Page size used by LoadDirectories and by the page count. Only Page_Load assigns it, so the
    /// callback handlers depend on Page_Load having run in the same request; left at zero, no rows
    /// would be bound.
    /// </summary>
    int ItemsPerPage;

    protected void Page_Load(object sender, EventArgs e)
    {
        int numPages;

        ItemsPerPage = 8;

        if (!Page.IsPostBack)
        {
            // The full array is fetched only once per session; later first loads reuse the session
            // copy and only redo the count label.
            if (Session[SessionValues.SERVER_DIRECTORY_OBJECT] == null)
            {
                ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[] serverDirectoriesArray = ServicesHelper.GetServerDirectories();
                lblInformation.Text = string.Format(System.Convert.ToString(GetLocalResourceObject("TotalNumDirectoriesPrompt"), CultureInfo.CurrentCulture), serverDirectoriesArray.Length.ToString());

                Session[SessionValues.SERVER_DIRECTORY_OBJECT] = serverDirectoriesArray;
                // Rounds up so a partial last page counts: 20 directories at 8 per page give 2.5,
                // so 3 pages, and an empty array gives 0. The else branch below does not recompute
                // this stored count.
                numPages = (int)(Math.Ceiling((double)serverDirectoriesArray.Length / (double)ItemsPerPage));
                Session[SessionValues.SERVER_DIRECTORY_NUM_PAGES] = numPages;
            }
            else
            {
                ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[] serverDirectoriesArray = (ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[])Session[SessionValues.SERVER_DIRECTORY_OBJECT];
                lblInformation.Text = string.Format(System.Convert.ToString(GetLocalResourceObject("TotalNumDirectoriesPrompt"), CultureInfo.CurrentCulture), serverDirectoriesArray.Length.ToString());
            }

            // Builds the type dropdown from a two-column table. The Value column is the code
            // passed around as dirtype, where "11111" means every directory and every other value
            // must parse as a DirectoryTypeEnum in PaginateDestination.
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("Value"));
            dt.Columns.Add(new DataColumn("Text"));

            DataRow row = dt.NewRow();
            row[0] = "11111";
            row[1] = System.Convert.ToString(GetLocalResourceObject("AllPrompt"), CultureInfo.CurrentCulture);
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "00010";
            row[1] = System.Convert.ToString(GetLocalResourceObject("ImagePrompt"), CultureInfo.CurrentCulture);
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "02000";
            row[1] = System.Convert.ToString(GetLocalResourceObject("LogsText"));
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "04000";
            row[1] = System.Convert.ToString(GetLocalResourceObject("PdfPagesPrompt"));
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "00100";
            row[1] = System.Convert.ToString(GetLocalResourceObject("PrintingOutputPrompt"), CultureInfo.CurrentCulture);
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "00020";
            row[1] = System.Convert.ToString(GetLocalResourceObject("ResultsPrompt"), CultureInfo.CurrentCulture);
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "00001";
            row[1] = System.Convert.ToString(GetLocalResourceObject("STKPrompt"), CultureInfo.CurrentCulture);
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "00004";
            row[1] = System.Convert.ToString(GetLocalResourceObject("TempPrompt"), CultureInfo.CurrentCulture);
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "00040";
            row[1] = System.Convert.ToString(GetLocalResourceObject("ThUMBNAILPrompt"), CultureInfo.CurrentCulture);
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "00002";
            row[1] = System.Convert.ToString(GetLocalResourceObject("TileCachePrompt"), CultureInfo.CurrentCulture);
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "01000";
            row[1] = System.Convert.ToString(GetLocalResourceObject("TypeLibraryPrompt"), CultureInfo.CurrentCulture);
            dt.Rows.Add(row);

            row = dt.NewRow();
            row[0] = "08000";
            row[1] = System.Convert.ToString(GetLocalResourceObject("XmlAndKmlPrompt"), CultureInfo.CurrentCulture);
            dt.Rows.Add(row);

            DataView dv = new DataView(dt);
            ddlServerDirectoryTypes.DataSource = dv;
            ddlServerDirectoryTypes.DataValueField = "Value";
            ddlServerDirectoryTypes.DataTextField = "Text";
            // Preselects the all-directories entry so the dropdown matches the first page loaded
            // below.
            ddlServerDirectoryTypes.SelectedValue = "11111";
            ddlServerDirectoryTypes.DataBind();

            int currentPageNum = 1;

            LoadDirectories(currentPageNum, "11111");
        }
        else
        {
            // On a postback the server directory object may no longer be
            // in the session, so re-set it
            if (Session[SessionValues.SERVER_DIRECTORY_OBJECT] == null)
            {
                Session[SessionValues.SERVER_DIRECTORY_OBJECT] = ServicesHelper.GetServerDirectories();
            }
        }
    }

    #region Callback button handlers

    /// <summary>
    /// Handles go to a specified page number directories.
    /// </summary>
    /// <param name="sender">Callback button that sends the notification.</param>
    /// <param name="e">Callback event.</param>
    protected void SwitchPageNumber(object sender, CallbackButtonClickEventArgs e)
    {
        string dirType;

        // LoadDirectories resets length again, so the page is computed only from the type passed
        // in here.
        length = 0;

        // Get the input parameters
        int pageNum = System.Convert.ToInt32(e.Input.GetValue("pageNum"), CultureInfo.CurrentCulture);
        // Values come from the callback input keys and are converted with the current culture;
        // pageNum is one-based, as LoadDirectories expects.
        dirType = System.Convert.ToString(e.Input.GetValue("dirtype"), CultureInfo.CurrentCulture);

        LoadDirectories(pageNum, dirType);
    }

    /// <summary>
    /// Handles a switch from one directory type to another.
    /// </summary>
    /// <param name="sender">Callback button that sends the notification.</param>
    /// <param name="e">Callback event.</param>
    protected void SwitchDirectoryType(object sender, CallbackButtonClickEventArgs e)
    {
        string dirType;

        length = 0;

        // Get the input parameters
        int pageNum = System.Convert.ToInt32(e.Input.GetValue("pageNum"), CultureInfo.CurrentCulture);
        dirType = System.Convert.ToString(e.Input.GetValue("dirtype"), CultureInfo.CurrentCulture);

        // Builds and caches the list for the new type in session if it is not there yet; the
        // SelectByDirType call inside LoadDirectories then finds the cached copy.
        SelectByDirType(dirType);

        LoadDirectories(pageNum, dirType);
    }

    /// <summary>
    /// Handles the update directories action. This action is either a new directory creation
    /// action or a directory modification action depending on the input value for the mode.
    /// </summary>
    /// <param name="sender">Callback button that sends the notification.</param>
    /// <param name="e">Callback event.</param>
    protected void UpdateServerDirectories(object sender, CallbackButtonClickEventArgs e)
    {
        string dirType;

        // Get the input parameters
        bool isEdit = System.Convert.ToBoolean(e.Input.GetValue("isEdit"), CultureInfo.CurrentCulture);
        bool success;
        string returnInfo = null;

        int pageNum = System.Convert.ToInt32(e.Input.GetValue("pageNum"), CultureInfo.CurrentCulture);
        dirType = System.Convert.ToString(e.Input.GetValue("dirtype"), CultureInfo.CurrentCulture);
        string dir = System.Convert.ToString(e.Input.GetValue("dir"), CultureInfo.CurrentCulture);

        // The "dir" input is a JSON string deserialized into one ServerDirectory; its
        // serverDirName goes into the result message below.
        ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory sdir = (ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory)
                   ESRI.ArcGIS.ADF.Connections.AGS.Utilities.ParseJSon(dir, typeof(ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory));

        // isEdit picks the call: true updates an existing directory and false creates one. Either
        // way the message is the localized prompt formatted with the name, followed by " SUCCESS"
        // or " FAILURE".
        if (isEdit)
        {
            // Update existing server directory
            success = ServicesHelper.UpdateServerDirectory(sdir);
            returnInfo = String.Format(System.Convert.ToString(GetLocalResourceObject("DirectoryModifyResultPrompt"), CultureInfo.CurrentCulture), sdir.serverDirName);
            if (!success)
                returnInfo += " FAILURE";
            else
                returnInfo += " SUCCESS";
        }
        else
        {
            // Update new server directory
            success = ServicesHelper.UpdateNewServerDirectory(sdir);
            returnInfo = String.Format(System.Convert.ToString(GetLocalResourceObject("DirectoryCreateResultPrompt"), CultureInfo.CurrentCulture), sdir.serverDirName);
            if (!success)
                returnInfo += " FAILURE";
            else
                returnInfo += " SUCCESS";
        }


        if (returnInfo != null)
            e.Result.ReturnInformation = returnInfo;

        // The list is rebuilt from the session copies (the full array and the per-type lists), and
        // this handler refreshes those copies first.
        if (success)
        {
            // Only reached on success; a failed call leaves both the session copies and the bound
            // list unchanged.
            RefreshSessionDirectories();
            // Re-laod the directory list into the datalist
            LoadDirectories(pageNum, dirType);
        }
    }


    /// <summary>
    /// Deletes directories on the server.
    /// </summary>
    /// <param name="sender">Callback button that sends the notification.</param>
    /// <param name="e">Callback event.</param>
    protected void DeleteServerDirectories(object sender, CallbackButtonClickEventArgs e)
    {
        string dirType;

        // Get the input parameters
        int pageNum = System.Convert.ToInt32(e.Input.GetValue("pageNum"), CultureInfo.CurrentCulture);
        dirType = System.Convert.ToString(e.Input.GetValue("dirtype"), CultureInfo.CurrentCulture);
        string dirNamesString = System.Convert.ToString(e.Input.GetValue("names"), CultureInfo.CurrentCulture);

        char[] delimiter = new char[1];
        delimiter[0] = ',';
        // Names arrive as one comma-separated string, so "a,b" becomes two names. An empty string
        // yields a single empty name, which is still passed to the server.
        string[] dirNameArray = dirNamesString.Split(delimiter);

        bool success = ServicesHelper.DeleteServerDirectories(dirNameArray);

        string returnInfo;
        if (success)
        {
             returnInfo = System.Convert.ToString(GetLocalResourceObject("DirectoryDeleteSuccessResultPrompt"), CultureInfo.CurrentCulture);
             
             // Reload the directory list
             RefreshSessionDirectories();
             string dirtype = dirType;
             length = 0;
             // Reloads the same page number, which may now lie past the end if the delete emptied
             // that page; LoadDirectories then binds an empty list.
             LoadDirectories(pageNum, dirtype);

        }
        else
        {
            returnInfo = System.Convert.ToString(GetLocalResourceObject("DirectoryDeleteFailResultPrompt"), CultureInfo.CurrentCulture);
        }

        // The message is set on both outcomes, while the list is rebound only after a successful
        // delete.
        e.Result.ReturnInformation = returnInfo;
    }

    #endregion

    #region Private methods

    #region Paginating directories

    /// <summary>
    /// Fetches the full list again and drops the cached per-type lists.
    /// </summary>
    private void RefreshSessionDirectories()
    {
        // Per-type lists were filtered from the old array, so each key matching a dropdown value
        // is removed. Removing a key that was never stored does nothing, and the next
        // SelectByDirType rebuilds whatever it needs.
        Session[SessionValues.SERVER_DIRECTORY_OBJECT] = ServicesHelper.GetServerDirectories();
        foreach (System.Web.UI.WebControls.ListItem item in ddlServerDirectoryTypes.Items)
            Session.Remove(item.Value);
    }

    private void Paginate(string dirType)
    {
        SelectByDirType(dirType);

        // length becomes the count of the list just selected and is the upper bound that
        // LoadDirectories reads.
        length = numToWhichToPaginate;
    }

    private void SelectByDirType(string dirType)
    {
        int numDirs;
        // Clears any earlier results first, so an empty or missing list leaves PaginatedArray null
        // and the count at zero instead of keeping a previous type's list.
        numToWhichToPaginate = 0;
        PaginatedArray = null;

        // "11111" is the all-directories entry and uses the full session array directly, without
        // caching a filtered copy.
        if (dirType == "11111")
        {
            ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[] serverDirectoriesArray;
            serverDirectoriesArray = (ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[])Session[SessionValues.SERVER_DIRECTORY_OBJECT];

            numDirs = (serverDirectoriesArray == null ? 0 : serverDirectoriesArray.Length);
            if (numDirs > 0)
            {
                PaginatedArray = serverDirectoriesArray;
                numToWhichToPaginate = numDirs;
            }
        }
        else
        {
            // Per-type lists are cached under the raw type string as an ArrayList and are
            // converted back to a typed array on each use.
            if ((Session[dirType] != null))
            {
                ArrayList paginatedArrayList = (ArrayList)Session[dirType];
                PaginatedArray = (ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[])paginatedArrayList.ToArray(typeof(ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory));
                numToWhichToPaginate = PaginatedArray.Length;
            }
            else
            {
                PaginateDestination(dirType);
            }
        }
    }

    /// <summary>
    /// Filters the full session array down to one directory type, stores the result in
    /// PaginatedArray and numToWhichToPaginate, and caches it in session under dirType. Nothing is
    /// set or cached when the full array is missing or empty.
    /// </summary>
    private void PaginateDestination(string dirType)
    {
        int numDirs;
        int nextDirNum;
        ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[] serverDirectoriesArray;
        ESRI.ArcGIS.ADF.ArcGISServer.DirectoryTypeEnum iDirectoryType;

        serverDirectoriesArray = (ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[])Session[SessionValues.SERVER_DIRECTORY_OBJECT];

        numDirs = (serverDirectoriesArray == null ? 0 : serverDirectoriesArray.Length);

        // Create a working array and fill it with the server directories
        // whose directory types match the input type.
        ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[] directoryArray = new ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[numDirs];
        if (numDirs > 0)
        {
            // dirType must parse as a DirectoryTypeEnum name or number; Enum.Parse throws
            // otherwise.
            iDirectoryType = (ESRI.ArcGIS.ADF.ArcGISServer.DirectoryTypeEnum)System.Enum.Parse(typeof(ESRI.ArcGIS.ADF.ArcGISServer.DirectoryTypeEnum), dirType);
            nextDirNum = 0;
            // iterate through the entire directory array, which has the same number as the total number
            // server directory array, and keep only those whose directory types match
            for (int dirNum = 0; dirNum < numDirs; dirNum++)
            {
                // Null entries are skipped and matches are packed at the front, so nextDirNum ends
                // as the match count.
                if (serverDirectoriesArray[dirNum] != null && serverDirectoriesArray[dirNum].serverDirectoryType == iDirectoryType)
                {
                    directoryArray[nextDirNum] = serverDirectoriesArray[dirNum];
                    nextDirNum++;
                }
            }

            // copy the relevant array elements out of the original
            PaginatedArray = new ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[nextDirNum];
            // Example: 5 directories with 2 matches leave the working array at length 5, while the
            // copy has exactly 2 elements.
            for (int i = 0; i < nextDirNum; i++)
                PaginatedArray[i] = directoryArray[i];

            numToWhichToPaginate = PaginatedArray.Length;

            ArrayList paginatedArrayList = new ArrayList(PaginatedArray);
            // Caching happens even for zero matches, so an empty filtered list is not rebuilt
            // until RefreshSessionDirectories drops it.
            Session[dirType] = paginatedArrayList;
        }
    }

    /// <summary>
    /// Filtered list for the current request, set by SelectByDirType or PaginateDestination and
    /// read by LoadDirectories. A new page instance serves each request, so this does not carry
    /// over between requests.
    /// </summary>
    private ESRI.ArcGIS.ADF.ArcGISServer.ServerDirectory[] PaginatedArray = null;
    private int numToWhichToPaginate = 0;
    /// <summary>
    /// Copy of numToWhichToPaginate made by Paginate; LoadDirectories uses it as the end bound of
    /// the page loop.
    /// </summary>
    private int length = 0;

    #endregion

    #region Load directories

    private void LoadDirectories(int currentPageNum, string dirType)
    {
        length = 0;

        Paginate(dirType);

        // Bind only the directories of the requested page
        ArrayList pageItems = new ArrayList();
        if (PaginatedArray != null)
        {
            int startIndex = (currentPageNum - 1) * ItemsPerPage;
            // A page number of zero or below is clamped to the first page.
            if (startIndex < 0)
                startIndex = 0;

            // Stops at whichever comes first, the list end or one full page. Page 3 of 20 items at
            // 8 per page binds indexes 16 to 19, and a page past the end binds nothing.
            for (int i = startIndex; i < length && i < startIndex + ItemsPerPage; i++)
                pageItems.Add(PaginatedArray[i]);
        }

        // An empty list is still bound, so the data list is cleared when no directories match.
        dtlDirectories.DataSource = pageItems;
        dtlDirectories.DataBind();
    }

    #endregion
    #endregion
}
