/*
 * Describes a geoprocessing service's settings on top of IServiceInfo: its map, data frame, map
 * server and toolbox, job and output folders each as a physical and virtual path pair, a message
 * setting held as a string, and a record limit.
 */
using ESRI.ArcGIS.ADF;

/// <summary>
/// Defines the interface for a GPService.
/// </summary>
public interface IGPServiceInfo : IServiceInfo
{
    string MapFile { get; set; }
    string DataFrame { get; set; }
    string MapServer { get; set; }
    string JobsDir { get; set; }
    string VirtualJobsDir { get; set; }
    string OutputDir { get; set; }
    string VirtualOutputDir { get; set; }
    string ToolBox { get; set; }
    string ShowMessages { get; set; }
    int MaximumRecords { get; set; }
    ExecutionTypeEnum ExecutionType { get; set; }
}
