/// <summary>
/// Enumeration to encapsulate SOM status.
/// </summary>
public enum SOMServerStatusEnum 
{
	/// <summary>
	/// No explicit values, so Online is 0 and Offline is 1.
	/// </summary>
	Online,
	Offline,
	// The pages' names for the same states.
	IsOnline = Online,
	IsOffline = Offline
}
