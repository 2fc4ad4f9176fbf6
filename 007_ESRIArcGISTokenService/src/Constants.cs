/*
 * Names of request parameters and the values compared against them, used by the module and the
 * token handler when reading form or query fields.
 */
namespace ESRI.ArcGIS.TokenService
{
    internal class Constants
    {
        internal const string UserName = "username";
        internal const string Password = "password";
        internal const string ClientID = "clientid";
        internal const string RequestIP = "requestip";
        internal const string Expiration = "expiration";
        internal const string Request = "request";
        internal const string GetToken = "getToken";
        internal const string Post = "POST";
    }
}
