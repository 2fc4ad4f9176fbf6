namespace ESRI.ArcGIS.ADF.Manager.Json
{
    /// <summary>
    /// The manager's JSON namespace, which the share browser imports; the JSON helpers it uses are
    /// global (JSONHelper), so the namespace holds no other type.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
