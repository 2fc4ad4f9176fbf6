/*
 * Drives a user search box. Choosing a column in ddlColumns switches which validator applies and
 * reloads the page with the chosen index. The search button copies the entered text into one
 * filter property of the srcUsers data source. Branches compare SelectedValue against the values
 * of items 0 to 3 of ddlColumns, so the list must keep at least four items in that order.
 * getSelectMethodAsString then picks the select operation name the data source uses.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class Modules_Security_UserControls_SearchFor : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
    protected void ddlColumns_IndexChanged(object sender, EventArgs e)
    {

        // Exactly one of the three validators stays enabled: item 1 uses the email validator,
        // items 2 and 3 the expression validator, and any other choice, including item 0, the
        // minimum-length validator.
        if (ddlColumns.SelectedValue == ddlColumns.Items[1].Value) // Email
        {
            rgValidationEmail.Enabled = true;
            rvExpression.Enabled = false;
            rvMinLength.Enabled = false;
        }
        else if (ddlColumns.SelectedValue == ddlColumns.Items[2].Value) // Username
        {
            rgValidationEmail.Enabled = false;
            rvExpression.Enabled = true;
            rvMinLength.Enabled = false;
        }

        else if (ddlColumns.SelectedValue == ddlColumns.Items[3].Value) // ProviderUserKey
        {
            rgValidationEmail.Enabled = false;
            rvExpression.Enabled = true;
            rvMinLength.Enabled = false;

        }
        else
        {
            rgValidationEmail.Enabled = false;
            rvExpression.Enabled = false;
            rvMinLength.Enabled = true;
        }

        string newPageContent = ddlColumns.SelectedIndex.ToString();
        // GetLeftPart(UriPartial.Path) drops the query string and fragment, so only the scheme,
        // host and path are passed along with the new index.
        string currentUrl = Request.Url.GetLeftPart(UriPartial.Path);
        endCallBackHandler.redirectUrl(currentUrl, newPageContent);
    }
    protected void txtSearchText_TextChanged(object sender, EventArgs e)
    {

    }
    protected void cmdSearch_Click(object sender, EventArgs e)
    {

        Page.Validate();

        // Item 0 appends a percent sign so the text acts as a LIKE pattern prefix; for example
        // "ad" becomes "ad%".
        if (ddlColumns.SelectedValue == ddlColumns.Items[0].Value) // Username LIke
        {
            srcUsers.MembershipUserDataSourceInternal.SpecialUserFilterValue = txtSearchText.Text + "%";
            setSelserviceToSrcUsers(ddlColumns.SelectedValue);
        }
        if (ddlColumns.SelectedValue == ddlColumns.Items[1].Value) // Email
        {
            srcUsers.MembershipUserDataSourceInternal.EmailToMatch = txtSearchText.Text;
            setSelserviceToSrcUsers(ddlColumns.SelectedValue);
        }

        if (ddlColumns.SelectedValue == ddlColumns.Items[2].Value) // Username
        {
            srcUsers.MembershipUserDataSourceInternal.UserNameToMatch = txtSearchText.Text;
            setSelserviceToSrcUsers(ddlColumns.SelectedValue);
        }

        if (ddlColumns.SelectedValue == ddlColumns.Items[3].Value) // ProviderUserKey
        {
            srcUsers.MembershipUserDataSourceInternal.ProviderUserKey = txtSearchText.Text;
            setSelserviceToSrcUsers(ddlColumns.SelectedValue);
        }

    }

    private void setSelserviceToSrcUsers(String searchColumn)
    {

        srcUsers.MembershipUserDataSourceInternal.ServiceSelect = getSelectMethodAsString(searchColumn);
    }

    public static String getSelectMethodAsString(String searchColumn)
    {
        // Returns the AdvancedSearch resource string unless the column value equals the SqlLike
        // resource, in which case SimpleSearch is returned instead.
        String strSelectString = Resources.ManagerResources.AdvancedSearch;

        if (searchColumn == Resources.ManagerResources.SqlLike) // Simple Search
            strSelectString = Resources.ManagerResources.SimpleSearch;

        return strSelectString;
    }
}
