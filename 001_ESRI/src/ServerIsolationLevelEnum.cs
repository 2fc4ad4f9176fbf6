/// <summary>
/// Provide the various service isolation level settings
/// </summary>
/// 
public enum ServerIsolationLevelEnum
{
	/// <summary>
	/// No explicit values, so High is 0, Low 1 and Any 2.
	/// </summary>
	High,
	Low,
	Any
}
