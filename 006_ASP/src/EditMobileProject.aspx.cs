/*
 * Code-behind for a web page derived from ManagerWebPage that adds no logic of its own, since its
 * only handler is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Resources;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.DataSources;

public partial class Modules_Applications_NonSiteBuilder_Mobile_EditMobileProject : ESRI.ArcGIS.ADF.Manager.Framework.ManagerWebPage
{

  #region Event and Form Handlers

  /// <summary>
  /// Empty, so loading the page runs no code from this class.
  /// </summary>
  protected void Page_Load(object sender, System.EventArgs e)
  {
  }

  #endregion

}
