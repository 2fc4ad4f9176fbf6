/*
 * Decides per request whether the caller may reach a REST resource. Admin requests always get an
 * admin-token check. When security is enabled in the app config, tile requests get a cached
 * permission check and services requests get a token or IIS-identity check. A check ends by
 * returning, throwing an HttpException, redirecting to a login page, setting status 401, or
 * setting "unauthorized", "invalidToken" or "invalidURL" in context.Items. Any permission check
 * not answered from the tile cache opens a fresh GIS server connection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Security.Principal;

using ESRI.ArcGIS.ADF.ArcGISServer;
using ESRI.ArcGIS.ADF.Connection.AGS;

using ESRI.ArcGIS.Server;

using ESRI.ArcGIS.TokenService;
using System.Configuration;

namespace ESRI.ArcGIS.REST.Security
{
    class SecurityFilter
    {
        /// <summary>
        /// Status thrown when an admin token is present but invalid and the request is not HTML.
        /// </summary>
        private static int INVALID_TOKEN_CODE = 498;

        /// <summary>
        /// A filter to set up authorization and security for the current request
        /// </summary>
        /// <param name="context">The current http context</param>
        public static void DoFilter(HttpContext context)
        {
            RestRequest rreq = RestRequest.GetRestRequest(context);
            RequestType reqType = rreq.RequestType;

            // Admin requests are checked even when security is disabled, and their responses are
            // marked no-cache.
            if (reqType == RequestType.admin)
            {
                context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                DoAdminFilter(context, rreq);
                return;
            }

            RestAppConfig config = RestUtils.GetRestAppConfig(context);
            // With no config, or with security off, non-admin requests pass unfiltered.
            if (config == null || !config.SecurityEnabled)
                return;

            if (reqType == RequestType.tile)
            {
                DoTileFilter(context, rreq, config);
                return;
            }

            // Service responses are marked private so shared caches do not serve one user's result
            // to another. Request types other than tile and services pass without any check.
            context.Response.Cache.SetCacheability(HttpCacheability.Private);
            if (reqType == RequestType.services)
            {
                if (config.RequireToken)
                    DoServiceFilterToken(context, rreq);
                else
                    DoServiceFilterIIS(context, rreq);
            }
        }

        private static void DoAdminFilter(HttpContext context, RestRequest rreq)
        {
            // The login and logout pages must stay reachable without a token, or the redirect
            // below would point back at a blocked page. The last URI segment is compared ignoring
            // case.
            if (rreq.UriTokens.Count > 0)
            {
                string resource = rreq.UriTokens[rreq.UriTokens.Count - 1];
                if (string.Compare(resource, "login", true) == 0 || string.Compare(resource, "logout", true) == 0)
                {
                    return;
                }
            }

            string format = rreq.Format;

            AdminToken adminToken = RestUtils.GetAdminToken(context.Request);
            if (adminToken != null)
            {
                if (adminToken.IsValid())
                {
                    return;
                }
                else
                {
                    // The stale admin token is cleared. HTML requests then fall through to the
                    // login redirect, while other formats get a 498.
                    RestUtils.ClearToken("a");
                    if (format != "html")
                        throw new HttpException(INVALID_TOKEN_CODE, RestUtils.GetString("Rest_InvalidToken"));
                }
            }

            // With no valid admin token, JSON callers get 401. Every other format is redirected to
            // admin/login with the current URL as the redirect parameter, and the response is
            // ended.
            if (format == "json")
                throw new HttpException(401, RestUtils.GetString("Rest_UnauthorizedAccess"));

            string redirect = string.Format("{0}/{1}/{2}?{3}={4}",
                context.Request.ApplicationPath,
                "admin",
                "login",
                "redirect",
                GetLoginRedirectUrl(context));
            context.Response.Redirect(redirect);
            context.Response.End();
        }

        private static void DoServiceFilterToken(HttpContext context, RestRequest rreq)
        {
            string format = rreq.Format;

            Token agsToken = new Token(false);

            if (agsToken != null)
            {
                // The token is stored under "token" in context.Items whether or not it later
                // proves valid.
                context.Items.Add("token", agsToken);

                if (rreq.Format == "html" && !agsToken.IsValid())
                {
                    // If for some reason getting the token returned something not anticipated
                    // dig into HTTP_REFERER to try and find a valid (non-empty) refferer. This handles
                    // the case where a token is invalid because the policy is for the referrer
                    // to be in an unexpected format ('http' vs 'https' or a prefixing of 'www')

                    string referer = context.Request.ServerVariables["HTTP_REFERER"];
                    string host = RestUtils.GetHost(context);
                    Uri url = context.Request.Url;
                    // With no referer, or when the request host differs from RestUtils.GetHost,
                    // the token is revalidated against the request URL itself. In the second case
                    // that URL is rebuilt with the configured host, keeping the scheme, path and
                    // query.
                    if (string.IsNullOrEmpty(referer) || url.Host != host)
                    {
                        if (url.Host == host)
                        {
                            agsToken.Referer = context.Request.Url.ToString();
                        }
                        else
                        {
                            agsToken.Referer = string.Format("{0}://{1}{2}", url.Scheme, host, url.PathAndQuery);
                        }

                        agsToken.Validate();
                    }
                    else if (referer.Contains("http:") && context.Request.Url.Scheme != "http")
                    {
                        // A referer given as http on a request that is not http is retried as
                        // https, so a token bound to the https referer can still match.
                        agsToken.Referer = referer.Replace("http:", "https:");
                        agsToken.Validate();
                    }
                }

                if (!agsToken.IsValid())
                {
                    // An invalid token is cleared and flagged, and the request then falls through
                    // to the anonymous-access check at the end.
                    RestUtils.ClearToken("agstoken");
                    context.Items["invalidToken"] = true;
                }
                else if (agsToken.UserName != "?")
                {
                    // Reached only for a valid token whose user is not "?". Roles are passed as
                    // one comma-delimited string, and a user with no roles gets the single role
                    // "@". If the role lookup throws, the string stays empty, which IsAuthorized
                    // rejects.
                    CommaDelimitedStringCollection roles = new CommaDelimitedStringCollection();
                    try
                    {
                        string[] rls = System.Web.Security.Roles.GetRolesForUser(agsToken.UserName);
                        if (rls.Length > 0)
                            roles.AddRange(rls);
                        else
                            roles.Add("@");
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Could not retrieve roles for user " + agsToken.UserName, e);
                    }

                    if (IsAuthorized(agsToken.UserName, roles.ToString(), rreq, context, true))
                    {
                        return;
                    }
                    else
                    {
                        // An authenticated user who is denied is only flagged here; no redirect or
                        // status is set.
                        context.Items["unauthorized"] = true;
                        return;
                    }
                }
            }

            // User is anonymous and token-based; check for anonymous access
            // will show login dialog box if response will be html
            CheckForAnonymousAccess(context, rreq, format, true);
        }

        private static void DoServiceFilterIIS(HttpContext context, RestRequest rreq)
        {
            string format = rreq.Format;

            // IIS authentication: apply when not using tokens and not anonymous
            string userInfo = Utility.GetUserInfo(context);
            // An empty user info, or one starting with "?", is treated as anonymous. Otherwise the
            // part before the first ";" is the user name and the rest is the roles. For example,
            // "user1;viewers,editors" gives user "user1" and roles "viewers,editors".
            if (!string.IsNullOrEmpty(userInfo) && !userInfo.StartsWith("?"))
            {

                // Test if user has permission to access resource
                int ind = userInfo.IndexOf(";");
                // A value with no ";", or with ";" as its first character, skips the per-user
                // check and goes to the anonymous check.
                if (ind > 0)
                {
                    string roles = userInfo.Substring(ind + 1);
                    // An empty role part is replaced by the placeholder role "@", because
                    // IsAuthorized rejects empty roles.
                    if (string.IsNullOrEmpty(roles))
                        roles = "@";

                    if (IsAuthorized(userInfo.Substring(0, ind), roles, rreq, context, false))
                    {
                        return;
                    }
                    else
                    {
                        if (rreq.Format == "json")
                        {
                            context.Items["unauthorized"] = true;
                        }
                        else
                        {
                            // will trigger default login dialog box from IIS
                            context.Response.StatusCode = 401;
                        }
                        return;
                    }
                }
            }

            CheckForAnonymousAccess(context, rreq, format, false);
        }

        private static void CheckForAnonymousAccess(HttpContext context, RestRequest rreq, string format, bool usingToken)
        {
            // Anonymous access is tested with "?" as both user and roles, and an exception during
            // the check counts as a denial.
            bool unauthorized = false;

            try
            {
                if (!IsAuthorized("?",
                      "?", rreq, context, usingToken))
                {
                    unauthorized = true;
                }
            }
            catch (Exception e)
            {
                Logger.Error("Unable to authorize anonymous user.", e);
                unauthorized = true;
            }

            // Denied JSON requests are only flagged. Any other format is redirected to the login
            // page under token security, or gets 401 under IIS security.
            if (unauthorized)
            {
                if (format == "json")
                {
                    context.Items["unauthorized"] = true;
                }
                else
                {
                    if (usingToken)
                    {
                        // if not authorized, as anonymous, and format is html, display login
                        string redirect = string.Format("{0}/{1}?{2}={3}",
                            context.Request.ApplicationPath,
                            "login",
                            "redirect",
                            GetLoginRedirectUrl(context));

                        context.Response.Redirect(redirect);
                        context.Response.End();
                    }
                    else
                    {
                        // will trigger default login dialog box from IIS
                        context.Response.StatusCode = 401;
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Returns the URL-encoded request URL. When the request arrived under a host other than
        /// RestUtils.GetHost, the URL is first rebuilt with that host, keeping the scheme, path and
        /// query.
        /// </summary>
        private static string GetLoginRedirectUrl(HttpContext context)
        {
            string host = RestUtils.GetHost(context);
            Uri url = context.Request.Url;
            if (url.Host == host)
            {
                return context.Server.UrlEncode(context.Request.Url.ToString());
            }

            string urlString = string.Format("{0}://{1}{2}", url.Scheme, host, url.PathAndQuery);
            return context.Server.UrlEncode(urlString);
        }

        /// <summary>
        /// Returns false at once for null or empty roles. Otherwise it opens a connection to the
        /// configured GIS server and asks the permissions manager whether the roles may access the
        /// resource. For a resource name with no dot, it also returns true when
        /// CheckForDescendentsWithDifferentPermissions reports true. Under token security, each
        /// success sets context.User to a GenericPrincipal carrying the user name and the roles.
        /// </summary>
        public static bool IsAuthorized(string userName, string roles, RestRequest rreq, HttpContext context, bool usingToken)
        {
            // Role "unassigned" is used to detect when a user is assigned to no roles (which means user is allowed no services)
            // Role "unknown" is used to detect when a user is not a member of any roles (may still be allowed some services)
            if (string.IsNullOrEmpty(roles))
            {
                return false;
            }

            string resource = rreq.Resource;

            try
            {
                GISServer gisServer = RestUtils.GetRestAppConfig(context).RestConfig.GISServer;
                using (AGSServerConnection conn = new AGSServerConnection(gisServer.ServerName, RestUtils.GetIdentity(), true))
                {
                    IPermissionsManager pm = conn.ServerObjectManager as IPermissionsManager;

                    if (pm.CheckPermission(roles, resource, "*"))
                    {
                        if (usingToken)
                        {
                            // Roles are split on commas with empty entries dropped, so "a,,b"
                            // yields the roles a and b.
                            context.User = new GenericPrincipal(new GenericIdentity(userName), roles.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                        }
                        return true;
                    }

                    // Check for inheritance
                    // Descendants should only find permission after doing base name checks above - need to see if anybody is not inheriting
                    if (resource.IndexOf('.') == -1 &&
                        pm.CheckForDescendentsWithDifferentPermissions(roles, resource, "*"))
                    {
                        if (usingToken)
                        {
                            context.User = new GenericPrincipal(new GenericIdentity(userName), roles.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Error authorizing user", ex);
                context.Items["invalidURL"] = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// A bounded set of strings, used as a cache of authorized "user:resource" pairs. Add
        /// queues each entry, and once the queue grows past the limit, the oldest queued entry is
        /// removed from the set. Both methods lock on the queue.
        /// </summary>
        private class AllowedUserList
        {
            private int maxNumAllowedUsers;
            private Queue<string> userQueue = new Queue<string>();
            private SortedDictionary<string, object> userList = new SortedDictionary<string, object>();

            public AllowedUserList(int maxNumAllowedUsers)
            {
                this.maxNumAllowedUsers = maxNumAllowedUsers;
            }

            public void Add(string user)
            {
                lock (userQueue)
                {
                    userQueue.Enqueue(user);
                    // With a limit of 2, adding a, b and c leaves three entries queued, so a is
                    // dequeued and dropped from the set, leaving b and c.
                    if (userQueue.Count > maxNumAllowedUsers)
                    {
                        userList.Remove(userQueue.Dequeue());
                    }
                    userList[user] = null;
                }
            }

            public bool Contains(string user)
            {
                lock (userQueue)
                {
                    return userList.ContainsKey(user);
                }
            }
        }

        /// <summary>
        /// Key of the shared AllowedUserList in the application cache.
        /// </summary>
        private static readonly string allowedUsersCacheKey = "rest_auck";

        /// <summary>
        /// The user name comes from the token or from the IIS identity. Each "user:resource" pair
        /// that passes a permission check is remembered, so repeated tile requests for it skip the
        /// server call.
        /// </summary>
        private static void DoTileFilter(HttpContext context, RestRequest rreq, RestAppConfig config)
        {
            string username = null;

            // Get the user name - depending on token or IIS authentication
            if (config.RequireToken)
            {
                Token agsToken = new Token(false);
                username = agsToken.UserName;
            }
            else
            {
                username = context.User.Identity.Name;
            }

            AllowedUserList allowedUsers = null;
            if (!RestUtils.ReadFromCache<AllowedUserList>(allowedUsersCacheKey, ref allowedUsers))
            {
                // On a cache miss, a new list limited by UsersServicesCacheLimit is created, and
                // the instance returned by AddToCache is used from then on.
                allowedUsers = RestUtils.AddToCache<AllowedUserList>(context, allowedUsersCacheKey, new AllowedUserList(config.RestConfig.UsersServicesCacheLimit));
            }

            // For example, user "user1" and resource "Maps" give the key "user1:Maps".
            string userServicePair = username + ":" + rreq.Resource;
            bool authorized = false;

            // Look in the cache to see if the request was already authorized
            if (allowedUsers.Contains(userServicePair))
            {
                return;
            }

            try
            {
                using (AGSServerConnection conn = new AGSServerConnection(config.RestConfig.GISServer.ServerName, RestUtils.GetIdentity(), true))
                {
                    IPermissionsManager pm = conn.ServerObjectManager as IPermissionsManager;
                    string userInfo = Utility.GetUserInfo(username);
                    // The split stops at the first ";", so ui[1] holds the whole roles part. Any
                    // exception here, including user info without a ";", leaves authorized false.
                    string[] ui = userInfo.Split(";".ToCharArray(), 2);
                    authorized = pm.CheckPermission(ui[1], rreq.Resource, "*");
                }

            }
            catch
            {
            }

            if (authorized)
            {
                // Only successes are cached; a denied pair is checked again on every request.
                allowedUsers.Add(userServicePair);
                return;
            }
            if (rreq.Format == "json")
            {
                context.Items["unauthorized"] = true;
                return;
            }
            else
            {
                // will trigger default login dialog box from IIS
                context.Response.StatusCode = 401;
                return;
            }
        }
    }
}
