/*
 * Fills a drop-down with started map services whose KmlServer extension is enabled, shows the
 * selected service's KML layers as a tree of check boxes, and builds a KmlServer URL from the
 * chosen service, draw option and checked layers. Page_Load fills the list and tree only on the
 * first request. Later service changes arrive as callbacks from the show-layers button, which
 * rebuild the tree and send the service centroid to client script. Checking or unchecking a node
 * cascades to its descendants and ancestors, and GetKmlServiceUrl reads the checked leaves back
 * from that tree.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.Server;
using ESRI.ArcGIS.ADF.Manager;


public partial class Applications_CreateKML_ServicesAndLayers : System.Web.UI.UserControl
{


    #region Properties

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }

    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }


    #endregion


    #region PageEvents

    /// <summary>
    /// The guard skips callbacks and async postbacks, so the client ID globals are registered only
    /// on full page requests. This onchange assignment runs after Page_Load and so replaces the
    /// handler set by LoadDropDowns.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        // Ensure the script code behind the page runs only once (not on every post back)
        if (!Page.IsCallback && !System.Web.UI.ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
        {
            // Send ids of client objects so that they maybe accessed in scripts

            String script = String.Format(
                "btnShowLayersForServiceClientID = '{0}';" +
                "tvLayersClientID = '{1}';" +
                "ddlServicesClientID = '{2}';                                         " +
                "", btnShowLayersForService.ClientID, trvLayers.ClientID, ddlServices.ClientID);

            System.Web.UI.ScriptManager.RegisterStartupScript(this, this.GetType(), "ClientIDs", script, true);

            // Add these scripts only once at startup
            ddlServices.Attributes["onchange"] = "ServicesAndLayersTab_ServiceChanged(this);";
        }



    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Initial Page Load (not a postback)
        if (!IsPostBack)
        {
            // The list must be filled before ShowLayers reads SelectedIndex. With no services the
            // index is -1, and ShowLayers returns before it is used.
            GetServices();
            LoadDropDowns();
            ShowLayers(ddlServices.SelectedIndex);
        }
    }

    /// <summary>
    /// True when at least one service passed the filters in GetServices.
    /// </summary>
    public bool HasKmlServices
    {
        get
        {
            return (ddlServices.Items.Count > 0);
        }
    }

    /// <summary>
    /// Maps indexes 0, 1 and 2 to query fragments. Any other index returns an empty string, which
    /// leaves the URL ending in "?".
    /// </summary>
    public string GetSelectedDrawOption(int drawOptionIdx)
    {
        String selection = "";
        switch (drawOptionIdx)
        {
            case 0:
                selection =  "Composite=true";
                break;
            case 1:
                selection = "Composite=false&VectorsToRasters=true";
                break;
            case 2:
                selection = "Composite=false";
                break;
        }
        return selection;
    }

    /// <summary>
    /// The URL is built as follows: with host "" and service index "0" naming "Roads", draw option
    /// "1", and leaves 0 and 2 checked but 1 unchecked, the result is root +
    /// "Roads/MapServer/KmlServer?Composite=false&amp;VectorsToRasters=true&amp;LayerIDs=0,2". The
    /// indexes arrive as strings, so Convert.ToInt32 turns null into 0 and throws on non-numeric
    /// text.
    /// </summary>
    public String GetKmlServiceUrl(string host, string serviceNameIdx, string drawOptionIdx )
    {
        System.UriBuilder builder = new System.UriBuilder(AGSInstanceUtil.GetServicesRoot());
        builder.Host = (!String.IsNullOrEmpty(host) ? host : KMLLink.GetHostName() );

        string serviceName =  ddlServices.Items[Convert.ToInt32(serviceNameIdx)].Value.ToString();
        string kmlServiceUrl = builder.Uri + serviceName + "/MapServer/KmlServer";

        kmlServiceUrl = kmlServiceUrl + "?" + GetSelectedDrawOption(Convert.ToInt32(drawOptionIdx));
        bool allLayersSelected = true;
        List<string> layerIDs = new List<string>();
        BuildSelectedLayers(trvLayers.Nodes, layerIDs, ref allLayersSelected);
        // No checked leaf means there is no usable URL, and the empty string signals that to the
        // caller.
        if (layerIDs.Count == 0)
            return "";
        // LayerIDs is left out when nothing is unchecked, so every layer is served.
        if (!allLayersSelected)
            kmlServiceUrl = kmlServiceUrl + "&LayerIDs=" + string.Join(",", layerIDs.ToArray());
        return kmlServiceUrl;
    }

    public void GetServices()
    {
        IServicesManager servicesManager = ServerManagerFactory.GetServicesManager();

        IServiceInfo[] svcs = servicesManager.GetServices(null, "MapServer", "KmlServer");
        // The list is cleared first so that repeat calls do not add duplicates.
        ddlServices.Items.Clear();
        foreach (IServiceInfo svc in svcs)
        {
            if (svc.Status == ServiceStatusEnum.esriSvcStarted )
            {
                IExtensionInfo extInfo = svc.FindExtensionByName("KmlServer");
                if (extInfo.Enabled)
                {
                    ddlServices.Items.Add(new ListItem(svc.Name, svc.Name));
                }
            }

        }



    }



    /// <summary>
    /// The "servicename" argument carries the drop-down index, and a negative index means no
    /// service is selected. The tree results are copied first, then the centroid script.
    /// </summary>
    protected void ShowLayersForService(object sender, EventArgs e)
    {
        CallbackButton btn = sender as CallbackButton;
        // Update the Layers List

        int index = Convert.ToInt32(btn.CallbackArguments["servicename"]);

        if (index >= 0)
        {
            ShowLayers(index);
            trvLayers.Refresh();
            btn.CallbackResults.CopyFrom(trvLayers.CallbackResults);
            // Also update the center
            btn.CallbackResults.CopyFrom(GetCentroid(index));
        }
    }
    #endregion

    #region Private Methods

    private void LoadDropDowns()
    {
        // The handler is attached only when there is at least one service to choose.
        if (ddlServices.Items.Count > 0)
        {
            ddlServices.Attributes["onchange"] = "ServiceChanged(this);";
        }
    }

    private ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResultCollection GetCentroid(int serviceNameIdx)
    {
        string serviceName = ddlServices.Items[serviceNameIdx].Value.ToString();
        IMapDocumentInfoProvider mdip = ServerManagerFactory.GetMapDocumentInfoProvider();

        double longitude;
        double latitude;
        double range;
        // double.ToString uses the current culture's number format, so the values written into the
        // script follow that culture.
        mdip.GetCentroidValues(serviceName, out longitude, out latitude, out range);
        string js = String.Format("KmlWizard.KmlLinkInfo.Longitude='{0}';KmlWizard.KmlLinkInfo.Latitude='{1}';KmlWizard.KmlLinkInfo.Range='{2}';",
                  longitude.ToString(),
                  latitude.ToString(),
                  range.ToString());
        ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResultCollection res = new ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResultCollection();
        res.Add(ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackResult.CreateJavaScript(js));
        return res;
    }

    /// <summary>
    /// Each layer becomes a node whose value is the layer ID as text. The node starts checked with
    /// a visible check box. Group layers are expanded and their children are added recursively
    /// beneath them.
    /// </summary>
    private void AddLayers(TreeViewPlusNodeCollection nodes, ILayerInfo[] layers)
    {
        foreach (ILayerInfo layer in layers)
        {

            int layerId = layer.ID;
            TreeViewPlusNode node = new TreeViewPlusNode(layerId.ToString(), layer.Name);
            node.ShowCheckBox = true;
            node.Checked = true;
            nodes.Add(node);

            if (layer.ChildLayers != null)
            {
                node.Expanded = true;
                AddLayers(node.Nodes, layer.ChildLayers);
            }
        }
    }

    private void ShowLayers(int serviceNameIdx)
    {
        // This guard keeps the indexer below from running on an empty list.
        if (ddlServices.Items.Count <= 0)
            return;

        string serviceName = ddlServices.Items[serviceNameIdx].Value.ToString();

        IMapDocumentInfoProvider mdip = ServerManagerFactory.GetMapDocumentInfoProvider();
        trvLayers.Nodes.Clear();

        // Any failure from GetKmlLayers is swallowed and leaves the tree empty.
        try
        {

            ILayerInfo[] layerarr = mdip.GetKmlLayers(serviceName);

            trvLayers.Nodes.Clear();
            AddLayers(trvLayers.Nodes, layerarr);

        }
        catch {}
        
    }


    /// <summary>
    /// Only leaf IDs are collected, and a checked group contributes its checked leaves through
    /// recursion. An unchecked node clears the flag and its whole subtree is skipped. For example,
    /// group 0 with children 1 (checked) and 2 (unchecked) gives ["1"] with the flag false.
    /// </summary>
    private void BuildSelectedLayers(TreeViewPlusNodeCollection nodes, List<string> layerIDs, ref bool allLayersSelected)
    {
        foreach (TreeViewPlusNode node in nodes)
        {
            if (node.Checked)
            {
                if (node.Nodes != null && node.Nodes.Count > 0)
                {
                    BuildSelectedLayers(node.Nodes, layerIDs, ref allLayersSelected);
                }
                else
                    layerIDs.Add(node.Value);
            }
            else
                allLayersSelected = false;
        }
    }

    #endregion

    /// <summary>
    /// Keeps the tree consistent: a node's descendants take its state. Checking a node also checks
    /// each unchecked ancestor. Unchecking clears any ancestor whose children are now all
    /// unchecked.
    /// </summary>
    protected void Layers_NodeChecked(object sender, TreeViewPlusNodeEventArgs e)
    {
        CheckChildren(e.Node.Nodes, e.Node.Checked);

        TreeViewPlusNode refreshNode = e.Node;
        if (e.Node.Checked)
        {
            TreeViewPlusNode parent = (e.Node.Parent as TreeViewPlusNode);
            while (parent != null)
            {
                if (!parent.Checked)
                {
                    parent.Checked = true;
                    // refreshNode ends as the highest ancestor whose state changed, so the single
                    // Refresh below redraws every changed node in its subtree.
                    refreshNode = parent;
                }
                parent = (parent.Parent as TreeViewPlusNode);
            }
        }
        else
        {
            TreeViewPlusNode parent = (e.Node.Parent as TreeViewPlusNode);
            while (parent != null)
            {
                bool allUnchecked = true;
                foreach (TreeViewPlusNode childNode in parent.Nodes)
                {
                    if (childNode.Checked)
                    {
                        allUnchecked = false;
                        break;
                    }
                }
                if (allUnchecked && parent.Checked)
                {
                    parent.Checked = false;
                    refreshNode = parent;
                }

                parent = (parent.Parent as TreeViewPlusNode);
            }
        }

        refreshNode.Refresh();
    }

    /// <summary>
    /// Recursively sets every descendant to the given state, depth first.
    /// </summary>
    void CheckChildren(TreeViewPlusNodeCollection nodes, bool nodeChecked) 
    {
        foreach (TreeViewPlusNode node in nodes)
        {
            node.Checked = nodeChecked;
            if (node.Nodes != null && node.Nodes.Count > 0)
            {
                CheckChildren(node.Nodes, nodeChecked);
            }
        }

    }
}
