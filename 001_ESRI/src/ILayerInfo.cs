/// <summary>

/// Interface to layer info class.   Conveys identifying information about a map layer.
/// </summary>
public interface ILayerInfo
{
    /// <summary>
    /// Returns the name of the layer
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Returns the unique ID of this layer
    /// </summary>
    int ID { get; }

    /// <summary>
    /// Returns the ID of the parent layer
    /// </summary>
    int ParentID { get; }

    /// <summary>
    /// returns true if this layer is Composite
    /// </summary>
    bool Composite { get; }

    /// <summary>
    /// Returns the sub-layers
    /// </summary>
    ILayerInfo[] ChildLayers { get; }
}
