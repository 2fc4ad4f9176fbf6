/*
 * Keeps a folder name and a string property bag, and exposes two typed views over that bag: a
 * message format stored as a prefixed enum member name, and an encryption flag stored as Boolean
 * text. Each getter falls back to a default when its key is missing. SetDefault writes those
 * defaults back through the setters.
 */
using System;
using System.Collections.Specialized;

namespace ESRI.ArcGIS.ServerManager
{
    [Serializable]
    public class FolderInfo : IFolderInfo
    {
        public FolderInfo(string folderName)
        {
            _folderName = folderName;
        }
        private string _folderName;
        private NameValueCollection _properties = new NameValueCollection();
        private const string _valuePrefix = "esriServiceCatalogMessageFormat";

        public NameValueCollection Properties
        {
            get { return _properties; }
            set { _properties = value; }
        }
        public string FolderName
        {
            get { return _folderName; }
            set { _folderName = value; }
        }
        public ServiceCatalogMessageFormatEnum WebProtocol
        {
            get
            {
                if (_properties["WebProtocol"] == null)
                    return ServiceCatalogMessageFormatEnum.SoapOrBin;
                
                // The setter stores the prefix followed by the member name, so removing
                // prefix-length characters leaves the name; for example, "SoapOrBin" is stored
                // with the prefix and read back as "SoapOrBin". Enum.Parse throws if what remains
                // is not a member name.
                string strWeb = _properties["WebProtocol"].Substring(_valuePrefix.Length);
                return (ServiceCatalogMessageFormatEnum)(Enum.Parse(typeof(ServiceCatalogMessageFormatEnum), strWeb));

            }
            set { _properties["WebProtocol"] = _valuePrefix + value; }
        }
        public bool WebEncrypted
        {
            get 
            {
                if (string.IsNullOrEmpty(_properties["WebEncrypted"])) return false;
                return Boolean.Parse(_properties["WebEncrypted"]); 
            }
            set { _properties["WebEncrypted"] = value.ToString(); }
        }

        public void SetDefault()
        {
            // WebProtocol is written only when the folder name is null or empty, but WebEncrypted
            // is reset every time.
            if (string.IsNullOrEmpty(_folderName))
                WebProtocol = ServiceCatalogMessageFormatEnum.SoapOrBin;
            WebEncrypted = false;
        }
    }
}
