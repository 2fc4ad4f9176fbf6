/*
 * Holds a layer name and a flag saying whether that layer is cached. The class is marked
 * serializable, so .NET serialization can store or transfer instances, and the constructor sets
 * both values through the public properties.
 */
using System;

/// <summary>
/// Core class that is used by the service wizard.
/// </summary>

[Serializable]
public class CachedLayerInfo
{
    #region Private Members

    private string _LayerName;
    /// <summary>
    /// Defaults to true, but the single constructor always overwrites it with the caller's value.
    /// </summary>
    private bool _isCachedLayer = true;

    #endregion

    #region Constructor

    public CachedLayerInfo(string layerName, bool isCachedLayer)
    {
        this.LayerName = layerName;
        this.IsCachedLayer = isCachedLayer;
    }

    #endregion
    #region Public Properties

    public string LayerName
    {
        get { return _LayerName; }
        set { _LayerName = value; }
    }

    public bool IsCachedLayer
    {
        get { return _isCachedLayer; }
        set { _isCachedLayer = value; }
    }

    #endregion
}
