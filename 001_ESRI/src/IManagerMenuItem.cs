/*
 * Describes one entry of a manager menu: its ids, title, page to load, visibility, help topic, and
 * server level and edition, with SubMenuItems nesting entries of the same type into a tree.
 */
using System.Collections.Generic;

/// <summary>
/// Summary description for IManagerMenuItem
/// </summary>
public interface IManagerMenuItem
{
    string ID { get; }
    string ResourceID { get; }
    string PageTitle { get; }
    string PageToLoad { get; }
    bool Display { get; }
    bool SOMDependent { get; }
    IHelpTopic HelpTopic { get; }
    List<IManagerMenuItem> SubMenuItems { get; }
    ServerLevel ServerLevel { get; }
    ServerEdition ServerEdition { get; }
}
