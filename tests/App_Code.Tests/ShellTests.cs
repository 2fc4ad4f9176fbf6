/*
 * Covers the manager shell: log in, the Default.aspx shell and its status poll, the home page
 * online and offline, error routing, and the debug console. Each test gets a fresh ManagerHost
 * from xUnit's per-test instance, and the host is disposed afterwards. Every test except the first
 * logs in as gisadmin before it makes requests. ManagerHost keeps the session cookie between
 * calls, and SetOnline rewrites server.xml so that later requests see the server offline.
 */
using System;
using TestSupport;
using Xunit;

namespace App_Code.Tests
{
    public class ShellTests : IDisposable
    {
        private readonly ManagerHost manager = new ManagerHost();

        public void Dispose() { manager.Dispose(); }

        [Fact]
        public void LogInRefusesWrongPasswordAndNonAdminsThenOpensTheShell()
        {
            // With no log in yet the cookie carries no session, so the shell redirects to the log
            // in page with a ReturnUrl.
            WebResponse anonymous = manager.Get("/manager/Default.aspx");
            Assert.Equal(302, anonymous.Status);
            Assert.Contains("/manager/Login.aspx?ReturnUrl=", anonymous.Headers["Location"]);

            // Failed log ins return the log in page itself with its error text, not a redirect.
            WebResponse wrong = manager.LogIn("gisadmin", "wrong");
            Assert.Contains("The user name or password is not valid.", wrong.Body);
            WebResponse notAdmin = manager.LogIn("viewer", "viewer.1");
            Assert.Contains("not a member of the GIS server's administrators group", notAdmin.Body);

            // Only the administrator's log in answers 302 to Default.aspx.
            WebResponse admin = manager.LogIn("gisadmin", "gisadmin.1");
            Assert.Equal(302, admin.Status);
            Assert.EndsWith("/manager/Default.aspx", admin.Headers["Location"]);
        }

        [Fact]
        public void ShellShowsModulesHelpTopicsAndPollsTheServerStatus()
        {
            manager.LogIn("gisadmin", "gisadmin.1");
            WebResponse shell = manager.Get("/manager/Default.aspx");
            // The body is passed as the message, so a failing status prints the page.
            Assert.True(shell.Status == 200, shell.Body);
            // &#39; is the HTML-encoded apostrophe inside the menu item's attribute.
            Assert.Contains("ManagerApplication.LoadPageForMenuItem(&#39;GISServer&#39;,&#39;ViewLogFiles&#39;)", shell.Body);
            Assert.Contains(">Mobile Projects</a>", shell.Body);
            Assert.Contains("Building web applications", shell.Body);
            Assert.Contains("ManagerApplication.SetSOMServerStatus('Online')", shell.Body);

            // The poll posts only the view state and event validation from Form, not CallbackForm,
            // with an empty argument.
            WebResponse poll = manager.Host.Post("/manager/Default.aspx", ManagerHost.Form(shell.Body) +
                "&__CALLBACKID=btnPollSOMForStatus&__CALLBACKPARAM=", "Cookie: " + manager.Cookie);
            Assert.Contains("On_SOMStatusMessageRecieved(true,", poll.Body);
            // Flips server.xml to offline between the two polls; the second poll reuses the first
            // shell's form fields.
            manager.SetOnline(false);
            poll = manager.Host.Post("/manager/Default.aspx", ManagerHost.Form(shell.Body) +
                "&__CALLBACKID=btnPollSOMForStatus&__CALLBACKPARAM=", "Cookie: " + manager.Cookie);
            Assert.Contains("On_SOMStatusMessageRecieved(false,", poll.Body);
        }

        [Fact]
        public void HomeShowsModuleLinksAndOfflineOnlyTheServerFreeOnes()
        {
            manager.LogIn("gisadmin", "gisadmin.1");
            WebResponse home = manager.Get("/manager/ManagerHome.aspx");
            Assert.Contains("HomePageTextLink_OrganizeServices", home.Body);
            Assert.Contains("HomePageTextLink_ManageWebApplications", home.Body);

            manager.SetOnline(false);
            home = manager.Get("/manager/ManagerHome.aspx");
            // Offline, the server-bound link disappears, the web applications link stays, and a
            // script opens the not-connected dialog.
            Assert.DoesNotContain("HomePageTextLink_OrganizeServices", home.Body);
            Assert.Contains("HomePageTextLink_ManageWebApplications", home.Body);
            Assert.Contains("$find('LaunchNotConnectedToSOMDialog').show()", home.Body);

            // A page that needs the server then goes the not-connected way, through Application_Error.
            WebResponse page = manager.Get("/manager/Modules/Applications/NonSiteBuilder/Mobile/ManageMobileApplications.aspx");
            Assert.Contains("The manager is not connected to the GIS server: The GIS server on localhost is not running.", page.Body);
        }

        [Fact]
        public void ErrorsGoToTheErrorPageTheDeltaReplyOrTheLicencePage()
        {
            manager.LogIn("gisadmin", "gisadmin.1");
            // The resource name does not exist, so the page fails and the error page names the
            // missing resources file.
            const string failing = "/manager/InsufficientPrivileges.aspx?resource=NoSuchResources&msgid=Any";
            WebResponse error = manager.Get(failing);
            Assert.Contains("id=\"lblErrorMsg\"", error.Body);
            Assert.Contains("Resources.NoSuchResources.resources", error.Body);

            // The same request with the Ajax delta header gets a pipe-delimited partial reply
            // whose data item holds a script for the message display.
            WebResponse delta = manager.Get(failing, "x-microsoftajax: Delta=true");
            Assert.Matches("^\\d+\\|dataItemJson\\|\\|var f = window.ClientSideMessageDisplay", delta.Body);
            Assert.EndsWith("|0|asyncPostBackControlIDs|||", delta.Body);

            // Online but under-licensed, this page shows the licence page with the edition and
            // level that ServerManagerTests reads for localhost.
            WebResponse licence = manager.Get("/manager/Modules/Applications/NonSiteBuilder/Mobile/ManageMobileApplications.aspx");
            Assert.Contains("This page needs a higher licence of the GIS server than it has (edition basic, level workgroup).", licence.Body);
        }

        [Fact]
        public void DebugConsoleEchoesItsMessage()
        {
            manager.LogIn("gisadmin", "gisadmin.1");
            WebResponse console = manager.Get("/manager/DebugConsole.aspx?msg=it%27s+here");
            Assert.Contains("WriteInitialMessage(\"it\\u0027s here\");", console.Body);
        }
    }
}
