/*
 * Creates and checks admin tokens. A new token encrypts the user name, an expiry 60 minutes ahead,
 * and the admin path as referrer, using the configured admin key; FromString decrypts such a
 * string back. IsValid accepts a decrypted token only while it is unexpired and when the request's
 * referrer is empty or contains the token's path, and it caches its answer.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.Hosting;

using ESRI.ArcGIS.TokenService;

namespace ESRI.ArcGIS.REST.Security
{
    internal class AdminToken
    {
        public string UserName
        {
            get
            {
                return username;
            }
        }

        string username;
        string token;
        string[] tokenArray;
        RequestHandler handler;
        bool? isValid = null;

        /// <summary>
        /// A token built for a user is valid from the start, so IsValid skips the expiry and
        /// referrer checks.
        /// </summary>
        internal AdminToken(string username, RequestHandler handler)
        {
            this.username = username;
            this.handler = handler;
            isValid = true;
        }

        private AdminToken()
        {
        }

        internal static AdminToken FromString(string token)
        {
            try
            {
                HttpContext context = HttpContext.Current;
                RestAppConfig conf = RestUtils.GetRestAppConfig(context);
                AdminToken at = new AdminToken();
                at.token = token;

                string tokenString = AesEncryptor.Decrypt(token, conf.AdminKey);
                // Splits into at most four parts, user:expiry:?:ref.path, so any colons in the
                // path stay in the fourth part.
                at.tokenArray = tokenString.Split(":".ToCharArray(), 4);
                at.username = at.tokenArray[0];
                return at;
            }
            catch
            {
                // A decryption or format failure yields null rather than an exception.
                return null;
            }
        }

        public override string ToString()
        {
            if (token == null)
            {
                HttpContext context = HttpContext.Current;
                RestAppConfig conf = RestUtils.GetRestAppConfig(context);
                string referrer = string.Format("ref.{0}", handler.AdminFullPath);
                // Built once and cached in token; the plain text is user:expiry:?:ref.<admin
                // path>, with the expiry in milliseconds since the Unix epoch.
                string format = string.Format("{0}:{1}:?:{2}", username, GetDateString("60"), referrer);
                token = AesEncryptor.Encrypt(format, conf.AdminKey);
            }

            return token;
        }

        internal bool IsValid()
        {
            try
            {
                if (isValid.HasValue)
                {
                    return isValid.Value;
                }

                // Set to false first, so any exception below, such as a token with too few parts,
                // leaves it false.
                isValid = false;

                string tokenRefererPath = tokenArray[3];
                string actualReferPath = HttpContext.Current.Request.ServerVariables["HTTP_REFERER"];
                if (string.IsNullOrEmpty(actualReferPath) || actualReferPath.ToLower().Contains(tokenRefererPath.TrimStart("ref.".ToCharArray()).ToLower()))
                {
                    isValid = GetEpochTime(DateTime.Now) < Convert.ToInt64(tokenArray[1]);
                }
            }
            catch
            {
                isValid = false;
            }

            return isValid.Value;
        }

        private static string GetDateString(string validTokenTime)
        {
            double doubleValidTokenTime = Convert.ToDouble(validTokenTime, CultureInfo.InvariantCulture);
            DateTime dt = DateTime.Now.AddMinutes(doubleValidTokenTime);

            return Convert.ToString(GetEpochTime(dt));
        }

        private static long GetEpochTime(DateTime dt)
        {
            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0);
            DateTime newDate = dt.ToUniversalTime();

            TimeSpan epochT = newDate - origin;

            // Ticks are 100 nanoseconds, so dividing by 10000 gives milliseconds since the Unix
            // epoch.
            long epochTime = epochT.Ticks / 10000;

            return epochTime;
        }
    }
}
