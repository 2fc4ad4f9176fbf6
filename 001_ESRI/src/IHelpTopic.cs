/// <summary>
/// Summary description for IHelpTopic
/// </summary>
public interface IHelpTopic
{
    /// <summary>
    /// A help entry shown in the console; Visible decides whether it is listed.
    /// </summary>
    string TopicID { get; }
    string DisplayText { get; }
    string HelpLinkUrl { get; }
    bool Visible { get; } 
}
