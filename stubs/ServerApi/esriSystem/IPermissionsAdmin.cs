// Stand-in for the GIS server's COM IPermissionsAdmin: allows or denies a principal an operation on a folder or
// service ("", "Folder", "Folder/Name.Type").
namespace ESRI.ArcGIS.esriSystem
{
    public interface IPermissionsAdmin
    {
        void AllowPermission(string principal, string resource, string operation);
        void DenyPermission(string principal, string resource, string operation);
    }
}
