using System.Web.UI;

namespace ESRI.ArcGIS.ADF.Manager.Framework
{
    /// <summary>
    /// Base for the user controls of the manager's module pages; the page they sit on is a
    /// ManagerWebPage.
    /// </summary>
    public abstract class ManagerUserControl : UserControl
    {
        protected ManagerWebPage ManagerPage
        {
            get { return Page as ManagerWebPage; }
        }
    }
}
