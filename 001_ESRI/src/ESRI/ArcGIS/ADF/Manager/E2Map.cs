using System;
using System.Security.Principal;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace ESRI.ArcGIS.ADF.Manager
{ 
    /// <summary>
    /// Class which holds the name, location and description of a map document.
    /// </summary>
    [Serializable]
    public class E2Map
    {
        /// <summary>
        /// E2Map default constructor.
        /// </summary>
        public E2Map() { }
        /// <summary>
        /// E2Map constructor which sets the name, location and description of the map.
        /// </summary>
        /// <param name="name">user-specified name for the map</param>
        /// <param name="uri">Uri to a locally stored map document (.mxd) file</param>
        /// <param name="description">user-specified description for the map</param>
        public E2Map(string name, string uri, string description)
        {
            // Values are kept exactly as given, with no checks. Null or empty strings pass
            // through, and the parameterless constructor leaves all three null.
            _name = name;
            _uri = uri;
            _desc = description;
        }

        /// <summary>
        /// These fields, not the properties, are what [Serializable] writes out, so renaming or
        /// retyping them changes the stored form of copies already saved.
        /// </summary>
        string _name;
        string _uri;
        string _desc;

        /// <summary>
        /// Name of user-specified map.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Uri path to local map document (.mxd) file.
        /// </summary>
        public string Uri
        {
            get { return _uri; }
            // Nothing here checks that the path exists or names an .mxd file.
            set { _uri = value; }
        }
        /// <summary>
        /// User-specified description for map.
        /// </summary>
        public string Description
        {
            get { return _desc; }
            set { _desc = value; }
        }
    }
}
