/// <summary>
/// Provides startup type options for a service.
/// </summary>
public enum StartupTypeEnum
{
	/// <summary>
	/// Automatic is 0, so an unset startup type means automatic.
	/// </summary>
	Automatic,
	Manual,
	// The pages' name for Automatic.
	AutoStart = Automatic
}
