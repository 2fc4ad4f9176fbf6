using System.Configuration;

/// <summary>
///		Interface that is implemeneted by any class (defined by the configuration file)
///		to initialize its state from a config object.
/// </summary>
public interface IConfigInitializable
{
	/// <summary>
	/// Called to set up state from the loaded configuration.
	/// </summary>
	void LoadFromConfig(Configuration config);
}
