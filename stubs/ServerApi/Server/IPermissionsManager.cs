// Stand-in for the GIS server's IPermissionsManager: whether principals may use a folder or service.
namespace ESRI.ArcGIS.Server
{
    public partial interface IPermissionsManager
    {
        /// <summary>principals: comma-separated roles ("?" anonymous, "*" everyone); objectName: "", "Folder",
        /// "Folder/Name.Type"; permission: "*" for any.</summary>
        bool CheckPermission(string principals, string objectName, string permission);
        bool CheckForDescendentsWithDifferentPermissions(string principals, string objectName, string permission);
    }
}
