namespace ESRI.ArcGIS.Mobile.CatalogServices
{
    /// <summary>
    /// Used to define a username and password to from the web service.
    /// </summary>
    public class TokenCredential
    {
        /// <summary>
        /// The same values can be changed afterwards through UserName and Password.
        /// </summary>
        public TokenCredential(string username, string password)
        {

        }

        /// <summary>
        /// The username for the web service connection.
        /// </summary>
        public string UserName
        {
            set
            { }
        }

        /// <summary>
        /// Gets or sets the password property for the web service connection.
        /// </summary>
        public string Password
        {
            set
            { }
        }
    }
}
