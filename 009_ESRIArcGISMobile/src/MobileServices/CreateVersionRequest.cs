/*
 * A Request that exposes the name and workspace of a version to create. Both getters return null
 * here.
 */
namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// The request for creating a version.
    /// </summary>
    public class CreateVersionRequest : Request
    {
        public string VersionName
        {
            get
            {
                return null;
            }
        }

        public Workspace Workspace
        {
            get
            {
                return null;
            }
        }
    }
}
