/*
 * Wraps the Win32 LogonUser and CloseHandle calls to get an access token for a user name, domain
 * and password, and to release it later. A token from GetWindowsTokenForUser should be handed to
 * ReleaseWindowsToken when the caller is done.
 */
using System;
using System.Web;
using System.Runtime.InteropServices;
using System.Security.Principal;


public abstract class WindowsTokenProvider
{


	const int LOGON32_PROVIDER_DEFAULT = 0;
	const int LOGON32_LOGON_INTERACTIVE = 2;
	const int LOGON32_LOGON_NETWORK = 3;

	[DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	static extern int LogonUser(string lpszUserName,
	string lpszDomain,
	string lpszPassword,
	int dwLogonType,
	int dwLogonProvider,
	out IntPtr phToken);

	[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
	static extern bool CloseHandle(IntPtr handle);

	public static IntPtr GetWindowsTokenForUser(string username, string domain, string password, out bool isValid)
	{
		IntPtr token = IntPtr.Zero;
		int logonType = LOGON32_LOGON_INTERACTIVE;
		// On NT with a major version above 5 a network logon is used; earlier systems use an
		// interactive logon.
		if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major > 5)
		{
			logonType = LOGON32_LOGON_NETWORK;
		}
		// LogonUser returns nonzero on success. The token is returned whatever the outcome, and
		// ReleaseWindowsToken skips IntPtr.Zero.
		isValid = LogonUser(username, domain, password, logonType, LOGON32_PROVIDER_DEFAULT, out token) != 0;
		return token;
	}

	public static void ReleaseWindowsToken(IntPtr token)
	{
		if (token != IntPtr.Zero) CloseHandle(token);

	}

}
