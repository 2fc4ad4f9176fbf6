/*
 * Describes an image service whose source and output directories are kept as text in the inherited
 * configuration properties. The source is either a dataset path or a service definition. Source
 * picks between these two inputs, and SetPublishDefault adds the image capabilities to the base
 * defaults. GetFromJSONStringDictionary copies the keys present in a parsed JSON object onto the
 * service, and GetAsJSONString writes the four values ahead of the inherited members.
 */
using System;
using System.Text;
using System.Web.Script.Serialization;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// An image service: the raster dataset (Path) or image service definition it publishes, and its
    /// output directory, kept in its configuration properties.
    /// </summary>
    [Serializable]
    public class ImageServiceInfo : ServiceInfo, IImageServiceInfo
    {
        public ImageServiceInfo()
            : base("ImageServer")
        {
        }

        public override string Source
        {
            // A non-empty Path wins, and the service definition stands as the source only when
            // Path is empty: with Path "" and a definition set, the definition is returned.
            get { return Path.Length > 0 ? Path : ServiceDefinition; }
        }

        public string Path
        {
            get { return getProperty("Path"); }
            set { setProperty("Path", value); }
        }

        public string ServiceDefinition
        {
            get { return getProperty("ServiceDefinition"); }
            set { setProperty("ServiceDefinition", value); }
        }

        public string OutputDir
        {
            get { return getProperty("OutputDir"); }
            set { setProperty("OutputDir", value); }
        }

        public string VirtualOutputDir
        {
            get { return getProperty("VirtualOutputDir"); }
            set { setProperty("VirtualOutputDir", value); }
        }

        public override void SetPublishDefault()
        {
            base.SetPublishDefault();
            this.Info["WebCapabilities"] = "Image,Catalog,Metadata";
        }

        public override void GetFromJSONStringDictionary(System.Collections.Generic.Dictionary<string, object> dict, IExtensionManager extManager)
        {
            base.GetFromJSONStringDictionary(dict, extManager);
            // Only keys present in dict are applied, so a partial object updates just those
            // values, and a JSON null becomes an empty string.
            if (dict.ContainsKey("Path")) Path = Convert.ToString(dict["Path"]);
            if (dict.ContainsKey("ServiceDefinition")) ServiceDefinition = Convert.ToString(dict["ServiceDefinition"]);
            if (dict.ContainsKey("OutputDir")) OutputDir = Convert.ToString(dict["OutputDir"]);
            if (dict.ContainsKey("VirtualOutputDir")) VirtualOutputDir = Convert.ToString(dict["VirtualOutputDir"]);
        }

        public override string GetAsJSONString()
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            StringBuilder json = new StringBuilder("{");
            // Each string is serialized so it comes out quoted and escaped. The trailing comma
            // leaves room for the members that SerializeAsJSON appends.
            json.AppendFormat("\"Path\":{0},", serializer.Serialize(Path));
            json.AppendFormat("\"ServiceDefinition\":{0},", serializer.Serialize(ServiceDefinition));
            json.AppendFormat("\"OutputDir\":{0},", serializer.Serialize(OutputDir));
            json.AppendFormat("\"VirtualOutputDir\":{0},", serializer.Serialize(VirtualOutputDir));
            json.Append(SerializeAsJSON());
            json.Append("}");
            return json.ToString();
        }
    }
}
