using System;

namespace ESRI.ArcGIS.ServerManager
{
    /// <summary>
    /// A host machine of the GIS server: its name, description and capacity (the most service instances it runs).
    /// </summary>
    [Serializable]
    public class MachineInfo : IMachineInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int Capacity { get; set; }
    }
}
