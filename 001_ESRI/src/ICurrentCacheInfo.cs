/// <summary>
/// Read-write cache settings: a tiling scheme, five boolean flags and three directory strings.
/// </summary>
public interface ICurrentCacheInfo
{
    ITilingSchemeInfo TilingScheme { get; set; }

	bool HasCache { get; set; }
    bool IsCached { get; set; }
    bool IsCacheOnDemand { get; set; }
	bool ClientCachingAllowed { get; set; }
	bool IsIgnoringCache { get; set; }

	string somCacheDirectory { get; set; }
	string PhysicalCacheDirectory { get; set; }
	string VirtualCacheDirectory { get; set; }
}
