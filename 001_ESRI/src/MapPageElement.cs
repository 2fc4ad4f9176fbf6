/// <summary>
/// A map element of a web application's page (table of contents, overview map, ...) as the map elements step sends
/// it to the browser: its name, the text shown for it, and whether the page has it.
/// </summary>
public class MapPageElement
{
    public MapPageElement(string name, string displayName, string tooltip, bool visible, bool showDescription)
    {
        Name = name;
        DisplayName = displayName;
        Tooltip = tooltip;
        Visible = visible;
        ShowDescription = showDescription;
    }

    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string Tooltip { get; set; }
    public bool Visible { get; set; }
    public bool ShowDescription { get; set; }
}
