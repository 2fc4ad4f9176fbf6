/*
 * Describes one manager module: the resource file and header id for its text, its menu items, help
 * topics and home page links, its path from the root and first page, and a server level and
 * edition.
 */
using System.Collections.Generic;

/// <summary>
/// Summary description for IManagerModule
/// </summary>
public interface IManagerModule
{
    string ID { get; }
    string ResourceFileName { get; }
    string HeaderResourceID { get; }
    List<IManagerMenuItem> MenuItems { get; }
    List<IHelpTopic> HelpTopics { get; }
    List<IHomePageLink> HomePageLinks { get; }
    string PathFromRoot { get; }
    string InitialPagePath { get; }
    bool SOMDependent { get; }
    ServerLevel ServerLevel { get; }
    ServerEdition ServerEdition { get; }
}
