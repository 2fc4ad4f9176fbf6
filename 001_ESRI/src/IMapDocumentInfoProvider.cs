/*
 * Reads map information in two ways: by document path for capabilities, data frames, the active
 * frame and anti-aliasing settings, and by service name for layer trees, KML layers and the
 * centroid.
 */
using System.Collections.Generic;

using ESRI.ArcGIS.Server;

public interface IMapDocumentInfoProvider
{
    /// <summary>
    /// Returns the capabilities and, through out parameters, a data frame name and the capabilities
    /// that are not allowed.
    /// </summary>
    List<string> GetMapCapabilities(string path, out string dataFrame, out List<string> disallowedCapabilities);
    string[] GetMapDataFrames(string path);
    ILayerInfo[] GetMapServiceLayers(string serviceName);
    ILayerInfo[] GetKmlLayers(string serviceName);
    void GetCentroidValues(string serviceName, out double x, out double y, out double range);
    string GetMapActiveDataFrame(string path);
    void GetAntiAliasingValuesForMsd(string path, out string antiAliasingType, out string textAntiAliasingType);
}
