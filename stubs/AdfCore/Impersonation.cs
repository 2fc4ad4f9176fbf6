// Stand-in for the maker's ADF Impersonation class. Windows logon does not exist here: the credentials are
// checked against the host accounts file (HostAccounts); the process identity itself is not changed.
using System;
using WindowsHost;

namespace ESRI.ArcGIS.ADF
{
    public class Impersonation
    {
        public enum LogonSessionType
        {
            Interactive = 2,
            Network = 3
        }

        private bool impersonating;

        public bool IsImpersonating
        {
            get { return impersonating; }
        }

        public static bool LogonUser(string user, string password, string domain, LogonSessionType logonType, out IntPtr token)
        {
            bool valid = HostAccounts.ValidateLogon(user, password, domain);
            token = valid ? new IntPtr(1) : IntPtr.Zero;
            return valid;
        }

        /// <summary>Whether the logon succeeded (and the impersonation started).</summary>
        public bool Impersonate(string user, string password, string domain)
        {
            return Impersonate(user, password, domain, LogonSessionType.Interactive);
        }

        public bool Impersonate(string user, string password, string domain, LogonSessionType logonType)
        {
            IntPtr token;
            impersonating = LogonUser(user, password, domain, logonType, out token);
            return impersonating;
        }

        public void UndoImpersonation()
        {
            impersonating = false;
        }
    }
}
