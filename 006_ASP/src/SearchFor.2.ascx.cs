using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls;

public partial class Modules_Security_UserControls_SearchFor : System.Web.UI.UserControl
{
    
}
