/*
 * Handles a file posted from the page's upload control. It checks that the name ends in .kmz, then
 * saves the file under the folder returned by AGSInstanceUtil.GetKMLPhysicalPath while
 * impersonating. It reports the outcome to the browser by registering a startup script that calls
 * UploadSuccess or UploadFailure with an escaped message. The click handler uses the validation
 * and escaping helpers, and each branch after a file is found sets exactly one script to register.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Permissions;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class Modules_Applications_NonSiteBuilder_KMLFileUpload : Page, IRequiresSessionState
{
    protected Label lblPublishDesc;
    protected Label lblKMZPrompt;
    protected FileUpload uploadKMZ;
    protected Button btnUpload;
    protected Button btnReturn;
    protected HtmlForm form1;

    protected void btnUpload_Click(object sender, EventArgs e)
    {
        string script = string.Empty;
        string message = string.Empty;

        // With no file posted, the handler returns before any script is registered, so the page
        // shows no status message.
        if (!uploadKMZ.HasFile)
            return;

        string fileName = uploadKMZ.FileName;
        if (isFileValid(fileName, out message))
        {
            string kmlFolder = AGSInstanceUtil.GetKMLPhysicalPath();
            string filePath = Path.Combine(kmlFolder, fileName);
            // An existing file of the same name is never overwritten; the FileAlreadyExists
            // message is sent instead.
            if (!File.Exists(filePath))
            {
                WindowsVistaImpersonation impersonation = new WindowsVistaImpersonation();
                try
                {
                    try
                    {
                        // Write permission is demanded before impersonating, so a refusal raises
                        // SecurityException and lands in the insufficient-privilege branch.
                        FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.Write, filePath);
                        permission.Demand();
                        impersonation.Impersonate();
                        uploadKMZ.SaveAs(filePath);
                        script = string.Format("UploadSuccess('{0}');", EscapeForScript(Resources.ManagerResources.KmlFileUploadSuccess));
                    }
                    catch (UnauthorizedAccessException)
                    {
                        message = string.Format(Resources.ManagerResources.InsufficientPrivilegeToAccess, filePath);
                        script = string.Format("UploadFailure('{0}');", EscapeForScript(message));
                    }
                    catch (SecurityException)
                    {
                        message = string.Format(Resources.ManagerResources.InsufficientPrivilegeToAccess, filePath);
                        script = string.Format("UploadFailure('{0}');", EscapeForScript(message));
                    }
                    catch (Exception ex)
                    {
                        message = Resources.ManagerResources.ErrUploadFailed + " " + ex.ToString();
                        script = string.Format("UploadFailure('{0}');", EscapeForScript(message));
                    }
                }
                finally
                {
                    // Runs after every outcome of the inner try, including when the demand failed
                    // before Impersonate was reached.
                    impersonation.UndoImpersonation();
                }
            }
            else
            {
                script = string.Format("UploadFailure('{0}');", EscapeForScript(Resources.ManagerResources.FileAlreadyExists));
            }
        }
        else
        {
            script = string.Format("UploadFailure('{0}');", EscapeForScript(message));
        }

        // Passing true has ScriptManager wrap the script in script tags.
        ScriptManager.RegisterStartupScript(this, GetType(), "UploadStatus", script, true);
    }

    private bool isFileValid(string fileName, out string message)
    {
        message = string.Empty;
        // The comparison ignores case, so "map.KMZ" passes, while "map.kml" or a name with no
        // extension fails with the KMLInvalidkmz message.
        if (string.Compare(Path.GetExtension(fileName), ".kmz", true) != 0)
        {
            message = Resources.ManagerResources.KMLInvalidkmz;
            return false;
        }
        return true;
    }

    private static string EscapeForScript(string text)
    {
        // Null or empty text is returned unchanged.
        if (string.IsNullOrEmpty(text))
            return text;
        // Backslashes are doubled first so that those added by later replacements are not doubled
        // again; for example, It's becomes It\'s. Encoding < as \x3C keeps a message containing
        // </script> from closing the script block.
        return text.Replace("\\", "\\\\")
                   .Replace("'", "\\'")
                   .Replace("\"", "\\\"")
                   .Replace("\r", "\\r")
                   .Replace("\n", "\\n")
                   .Replace("<", "\\x3C");
    }
}
