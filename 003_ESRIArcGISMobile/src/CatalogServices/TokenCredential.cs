namespace ESRI.ArcGIS.Mobile.CatalogServices
{
    /// <summary>
    /// TokenCredential class containing the user name and password used to obtain the
    /// token.
    /// </summary>
    public class TokenCredential
    {
        /// <summary>
        /// The user name and password are held as given and sent when a token is requested; neither
        /// is checked here.
        /// </summary>
        private string m_userName;
        private string m_password;

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenCredential"/> class.
        /// </summary>
        /// <param name="userName">The user name used to generate token.</param>
        /// <param name="password">The password used to generate token.</param>
        public TokenCredential(string userName, string password)
        {
            // Null or empty values are accepted as they are.
            m_userName = userName;
            m_password = password;
        }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName
        {
            get { return m_userName; }
            set { m_userName = value; }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }
    }
}
