/// <summary>
/// Enumeration to encapsulate map status.
/// </summary>
public enum ServiceStatusEnum 
{
	/// <summary>
	/// Values follow declaration order from 0; inserting a member in the middle changes every
	/// stored number after it.
	/// </summary>
	Started,
	Paused,
	Stopped,  
    Starting, 
    Stopping, 
    Deleted,
    // A service that failed; the names below are the pages' names for Started.
    Error,
    Running = Started,
    esriSvcStarted = Started
}
