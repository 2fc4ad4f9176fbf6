namespace WebPostInstall
{
    /// <summary>
    /// The account that the web services use to reach the GIS server: a user, its password and its
    /// domain (empty for an account local to the GIS server machine).
    /// </summary>
    public class WebUser
    {
        private string _domain;
        private string _user;
        private string _password;

        public string Domain
        {
            get
            {
                return _domain;
            }
            set
            {
                _domain = value;
            }
        }

        public string User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        /// <summary>
        /// The account in the encoded form that the config files keep, which Identity.FromString
        /// (of ESRI.ArcGIS.ADF) reads back.
        /// </summary>
        public string EncodedIdentity()
        {
            return new ESRI.ArcGIS.ADF.Identity(_user, _password, _domain).ToString();
        }
    }
}
