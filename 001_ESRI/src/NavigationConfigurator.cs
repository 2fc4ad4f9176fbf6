using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

/// <summary>
/// Settings panel for a Navigation control: a north arrow image (from the application's images folder) or a font
/// character. Changes come as callbacks "EventArg=..." (displayTypeChanged&amp;UseDisplayImage=,
/// displayImageChanged&amp;DisplayImageUrl=, displayCharacterChanged&amp;FontName=&amp;Character=) and are raised as
/// events; a change of display type answers with what the page then shows.
/// </summary>
public class NavigationConfigurator : ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl
{
    public delegate void OnDisplayCharacterChanged(object sender, DisplayCharacter displayCharacter);
    public delegate void OnDisplayImageChanged(object sender, string displayImageUrl);
    public delegate void OnNavigationDisplayTypeChanged(object sender, bool useDisplayImage, out string displayImageDirectoyPhysicalPath, out string displayImagesFolder, out string fileName, out DisplayCharacter displayCharacter);

    public event OnDisplayCharacterChanged DisplayCharacterChanged;
    public event OnDisplayImageChanged DisplayImageChanged;
    public event OnNavigationDisplayTypeChanged NavigationDisplayTypeChanged;

    /// <summary>The navigation control being configured (null when the page has none).</summary>
    public Navigation Navigation { get; set; }
    /// <summary>The folder that holds the application's images folder, and that folder's name.</summary>
    public string NavigationImagesDirectoryPath { get; set; }
    public string ImagesFolderName { get; set; }

    protected override void CreateChildControls()
    {
        Controls.Clear();
        Label description = new Label();
        description.Text = Resources.ManagerResources.NavigationTooltip;
        Controls.Add(description);
    }

    public override string GetCallbackResult()
    {
        NameValueCollection nvc = CallbackUtility.ParseStringIntoNameValueCollection(CallbackEventArgument);
        switch (nvc["EventArg"])
        {
            case "displayTypeChanged":
                if (NavigationDisplayTypeChanged != null)
                {
                    string directory, folder, fileName;
                    DisplayCharacter character;
                    NavigationDisplayTypeChanged(this, Convert.ToBoolean(nvc["UseDisplayImage"]), out directory, out folder, out fileName, out character);
                    CallbackResults.Add(CallbackResult.CreateJavaScript(string.Format("$find('{0}')._onDisplayTypeChanged({1},{2});", ClientID,
                        new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(fileName), character == null ? "null" : "'" + character + "'")));
                }
                break;
            case "displayImageChanged":
                if (DisplayImageChanged != null)
                    DisplayImageChanged(this, nvc["DisplayImageUrl"]);
                break;
            case "displayCharacterChanged":
                if (DisplayCharacterChanged != null)
                    DisplayCharacterChanged(this, new DisplayCharacter { FontName = nvc["FontName"], Character = (nvc["Character"] ?? "A")[0] });
                break;
        }
        return base.GetCallbackResult();
    }

    protected override HtmlTextWriterTag TagKey
    {
        get { return HtmlTextWriterTag.Div; }
    }
}
