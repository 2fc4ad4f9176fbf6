/// <summary>
/// Summary description for IMachineInfo
/// </summary>
public interface IMachineInfo
{                                               
    /// <summary>
    /// A host machine; Capacity is its count of allowed instances as set through the manager.
    /// </summary>
    string Name { get; set; }
    string Description { get; set; }
    int Capacity { get; set; }
}
