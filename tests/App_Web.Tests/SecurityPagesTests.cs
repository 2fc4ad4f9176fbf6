/*
 * Exercises the security pages through one ManagerSite that every test of the class shares as an
 * xUnit class fixture. The user and role store, the web.config files and the logged-in session
 * therefore carry over from test to test. Each test posts forms or sends callbacks by page path
 * and control id, then checks the answer, a later page load or a written file. Some checks run
 * code inside the hosted application through Host.Run, and the token test starts a second host on
 * the tokens copy to request and decode tokens.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.TokenService;
using TestSupport;
using Xunit;

namespace App_Web.Tests
{
    /// <summary>The Security module's pages (Users, User, Roles, Role, Settings and the security wizard) as a browser
    /// uses them, on the security web application's user and role store, and the manager's log in page.</summary>
    public class SecurityPagesTests : IClassFixture<ManagerSite>
    {
        private const string Users = "Modules/Security/Users.aspx", Roles = "Modules/Security/Roles.aspx", Settings = "Modules/Security/Settings.aspx";
        private readonly ManagerSite site;

        public SecurityPagesTests(ManagerSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// The question and answer are fixed; roles go in listBox2Values, and only the e-mail is
        /// escaped because it holds @.
        /// </summary>
        private WebResponse AddUser(string name, string password, string verify, string email, string roles)
        {
            return site.Post("Modules/Security/User.aspx", string.Format("txtUserName={0}&txtPassword={1}&txtVerifyPassword={2}&txtEmail={3}" +
                "&txtSecurityQuestion=Pet&txtSecurityAnswer=Rex&listBox2Values={4}&btnOK=Add", name, password, verify, Uri.EscapeDataString(email), roles));
        }

        [Fact]
        public void UsersAreAddedFoundPagedEditedAndDeleted()
        {
            // A password mismatch and a bad address each keep the page with its message; a valid
            // add redirects with 302.
            Assert.Contains(">The passwords do not match.<", AddUser("carol", "carol.1", "carol.2", "carol@example.org", "Editors").Body);
            Assert.Contains(">Enter a valid e-mail address.<", AddUser("carol", "carol.1", "carol.1", "not-an-address", "Editors").Body);
            Assert.Equal(302, AddUser("carol", "carol.1", "carol.1", "carol@example.org", "Editors").Status);
            // A user without roles is made, then his e-mail changed, with no role added or removed.
            for (int i = 1; i <= 9; i++)
                Assert.Equal(302, AddUser("page" + i, "page.1", "page.1", "page@example.org", "").Status);
            // With both role lists empty, the update changes only the e-mail.
            Assert.Equal(302, site.Post("Modules/Security/User.aspx?User=page1", "txtEmail=page1%40example.org&listBox2Values=&listBox1Values=&btnOK=Update").Status);

            // arg1 is the search text; "car" finds carol alone.
            string found = site.Callback(Users, "userListView$cbtnSearch", "arg1=car&arg2=false");
            Assert.Contains("1 - 1 of 1", found);
            Assert.Contains("carol@example.org", found);
            // Page 1 is the second page, since pages count from zero, and it holds entries 11 to
            // 13, so a page holds ten users.
            Assert.Contains("11 - 13 of 13", site.Callback(Users, "userListView$btnSwitchPageNumber", "pagenumber=1&searchString=*&arg2=false"));

            // Viewers goes in as added and Editors as removed; the user page then lists Viewers
            // first among the assigned roles.
            site.Post("Modules/Security/User.aspx?User=carol", "txtEmail=carol%40gis.example.org&listBox2Values=Viewers&listBox1Values=Editors&btnOK=Update");
            string user = site.Get("Modules/Security/User.aspx?User=carol");
            Assert.Contains("value=\"carol@gis.example.org\"", user);
            Assert.Matches("lstAssignedRoles[^>]*>\\s*<option value=\"Viewers\">", user);

            site.Callback(Users, "userListView$cbtnDelete", "arg1=carol");
            // The same search after the delete no longer returns carol.
            Assert.DoesNotContain("carol", site.Callback(Users, "userListView$cbtnSearch", "arg1=car&arg2=false"));
        }

        /// <summary>Runs in the manager: logs on to the security store through the providers' helper, as the web
        /// applications that share the store do.</summary>
        public static bool LogOn(string user, string password)
        {
            // The helper is built from the instance's security folder and virtual path, the same
            // store that the pages write; Host.Run calls this method by name inside the hosted
            // application.
            return new MembershipHelper(AGSInstanceUtil.GetSecurityPhysicalPath(), AGSInstanceUtil.GetSecurityVirtualPath()).ValidateUser(user, password);
        }

        [Fact]
        public void UserIsLockedOutAfterWrongPasswords()
        {
            Assert.Contains(">Not locked<", site.Get("Modules/Security/User.aspx?User=analyst"));
            for (int i = 0; i < 5; i++)
                Assert.False((bool)site.Host.Run("/", typeof(SecurityPagesTests), "LogOn", "analyst", "wrong"));
            // After five failures the right password is refused too, and the user page shows the
            // account as locked.
            Assert.False((bool)site.Host.Run("/", typeof(SecurityPagesTests), "LogOn", "analyst", "analyst.1"));
            Assert.Contains(">Locked<", site.Get("Modules/Security/User.aspx?User=analyst"));
        }

        [Fact]
        public void LoginPageFillsInTheDefaultPasswordAsWritten()
        {
            Assert.Contains("getElementById('Login1_Password').value='gis\\u0027admin.1';", site.Get("Login.aspx"));
        }

        /// <summary>The user page's list of the user's roles holds Surveyors.</summary>
        private const string AssignedSurveyors = "lstAssignedRoles[^>]*>(\\s*<option[^>]*>[^<]*</option>)*\\s*<option value=\"Surveyors\">";

        [Fact]
        public void RolesAreAddedChangedAndDeleted()
        {
            // listBox2Values lists the role's users, so editor gains Surveyors.
            Assert.Equal(302, site.Post("Modules/Security/Role.aspx", "txtRoleName=Surveyors&listBox2Values=editor&btnOK=Add").Status);
            Assert.Matches(AssignedSurveyors, site.Get("Modules/Security/User.aspx?User=editor"));
            // Delete is refused while the role still has users.
            Assert.Contains("The role has users: Surveyors", site.Callback(Roles, "rolesListView$cbtnDelete", "arg1=Surveyors"));

            // An update with no users empties the role, after which the delete goes through.
            site.Post("Modules/Security/Role.aspx?Role=Surveyors", "listBox2Values=&btnOK=Update");
            Assert.DoesNotMatch(AssignedSurveyors, site.Get("Modules/Security/User.aspx?User=editor"));
            site.Callback(Roles, "rolesListView$cbtnDelete", "arg1=Surveyors");
            Assert.DoesNotContain("Surveyors", site.Get(Roles));

            // The name shown for everyone makes the built-in role "*".
            Assert.Equal(302, site.Post("Modules/Security/Role.aspx", "txtRoleName=Everyone&listBox2Values=&btnOK=Add").Status);
            // The display name Everyone is stored as the built-in role "*".
            Assert.Contains("<role name=\"*\" />", File.ReadAllText(Path.Combine(site.Site, "security/App_Data/users.xml")));
        }

        [Fact]
        public void SecurityIsEnabledAndTheTokenServiceFollowsTheTokenSettings()
        {
            Assert.Contains(">Security is not enabled.<", site.Get(Settings));
            // The enable button's callback takes an empty argument.
            site.Callback(Settings, "SecuritySettings1$EnableSecurity1$btnOk", "");
            Assert.Contains(">Security is enabled.<", site.Get(Settings));

            // shorttokentime 7 comes back below as about 7 minutes, and longtokentime 1 as 1440
            // minutes, one day.
            string saved = site.Callback(Settings, "SecuritySettings1$TokenSettings1$btnSaveTokenSettings", "shorttokentime=7&longtokentime=1&tokenkey=TestSharedKey");
            Assert.Contains("hideTokenSettingsModalDialog('')", saved);
            Assert.Contains("value=\"TestSharedKey\"", site.WebConfig("rest"));
            // The token service's copy stands alone: it keeps its own users whatever store the wizard gave it.
            using (AspNetHost tokens = new AspNetHost(Path.Combine(site.Site, "tokens"), "/tokens", root => File.WriteAllText(Path.Combine(root, "web.config"),
                File.ReadAllText(Path.Combine(root, "web.config")).Replace("../security/App_Data/users.xml", "~/App_Data/users.xml"))))
            {
                Assert.InRange(MinutesLeft(tokens.Get("/tokens/?request=getToken&username=viewer&password=viewer.1").Body), 6.9, 7.1);
                // With clientid and an expiration of 100000 minutes asked, the token still lasts
                // the long time, 1440 minutes.
                Assert.InRange(MinutesLeft(tokens.Get("/tokens/?request=getToken&username=viewer&password=viewer.1&clientid=requestip&expiration=100000").Body), 1439.9, 1440.1);
            }
        }

        private static double MinutesLeft(string token)
        {
            // The decrypted token is a colon-separated list, and field 1 is the expiry in
            // milliseconds since 1970 UTC.
            string[] parts = AesEncryptor.Decrypt(ESRI.ArcGIS.TokenService.Utility.UrlDecodeToken(token), "TestSharedKey").Split(':');
            // For example, an expiry 420000 ms ahead of now gives 420000 / 60000 = 7 minutes.
            return (Convert.ToInt64(parts[1]) - (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds) / 60000;
        }

        private string FinishWizard(string authentication, string membership, string roles, string connection)
        {
            // The wizard's settings JSON is built by hand; a connection string marks both stores
            // as SQL and adds the connection entry, while null keeps both non-SQL.
            string json = "{\"AuthenticationMode\":\"" + authentication + "\",\"MembershipSettings\":{\"Name\":\"" + membership + "\",\"IsSql\":" + (connection != null ? "true" : "false") +
                (connection != null ? ",\"ConnectionStringInfo\":{\"Name\":\"SecuritySqlStore\",\"ConnectionString\":\"" + connection + "\"}" : "") +
                "},\"RoleSettings\":{\"Name\":\"" + roles + "\",\"IsEnabled\":true,\"IsSql\":" + (connection != null ? "true" : "false") +
                "},\"SmtpSettings\":{\"FromAddress\":\"gis@example.org\",\"Host\":\"mail.example.org\",\"Port\":25}}";
            return site.Callback(Settings, "SecuritySettingsWizard1$btnFinishWizard", "securityinfo=" + json);
        }

        [Fact]
        public void WizardWritesEachStoreIntoTheWebApplications()
        {
            // Connect Timeout=1 limits each failed connection attempt to one second.
            Assert.Contains("OnSuccessfulSave('SQL server Users and roles'", FinishWizard("Forms", "AspNetSqlMembershipProvider", "AspNetSqlRoleProvider",
                "Data Source=localhost;Initial Catalog=GISUsers;Connect Timeout=1"));
            // Every one of the four applications gets the SQL provider and the connection string.
            foreach (string app in new[] { "security", "tokens", "rest", "services" })
            {
                Assert.Contains("<membership defaultProvider=\"AspNetSqlMembershipProvider\">", site.WebConfig(app));
                Assert.Contains("Initial Catalog=GISUsers", site.WebConfig(app));
            }
            // With the SQL store unreachable, the users page shows an error label that must be
            // non-empty and must not name SQLite.
            string error = Regex.Match(site.Get(Users), "id=\"userListView_lblErrMsg\"[^>]*>([^<]*)<").Groups[1].Value;
            Assert.NotEqual("", error);
            Assert.DoesNotContain("SQLite", error);

            Assert.Contains("OnSuccessfulSave('Windows Users and groups'", FinishWizard("Windows", "WindowsMembershipProvider", "AspNetWindowsTokenRoleProvider", null));
            // Windows mode writes Windows authentication into the tokens application, and roles
            // then come from Windows groups, where agsadmin is listed.
            Assert.Contains("<authentication mode=\"Windows\" />", site.WebConfig("tokens"));
            Assert.Contains(">agsadmin<", site.Get(Roles));

            // Switching back to the file providers brings back the file store's users, editor
            // among them.
            Assert.Contains("OnSuccessfulSave('FileMembership Users And FileRoles Roles'", FinishWizard("Forms", "FileMembership", "FileRoles", null));
            Assert.Contains("<membership defaultProvider=\"FileMembership\">", site.WebConfig("rest"));
            Assert.Contains(">editor<", site.Get(Users));
        }
    }
}
