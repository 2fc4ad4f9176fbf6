/// <summary>
/// Summary description for ISOMStatusProvider
/// </summary>
public interface ISOMStatusProvider
{
	/// <summary>
	/// Answers one status poll.
	/// </summary>
	ISOMServerStatus GetSOMStatusPollResponse();
    ServerLevel GetSOMServerLevel();
    ServerEdition GetSOMServerEdition();
    string GetServerLogPath();
    /// <summary>
    /// Start time returned as a string, unlike ISOMServerStatus.StartTime.
    /// </summary>
    string GetSOMStartUpTime();
}
