/*
 * Shows a description label and turns the browser's callbacks into typed events. GetCallbackResult
 * parses CallbackEventArgument into name-value pairs and switches on EventArg. It converts the
 * matching parameter to its type and raises the event only when there is a handler. An EventArg
 * that matches no case, or is absent, raises nothing. Either way the base result is returned. The
 * Scalebar property is not read here, so applying a change is up to the handlers.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using ESRI.ArcGIS.ADF.Web.UI.WebControls;

/// <summary>
/// Settings panel for a ScaleBar. Changes come as callbacks "EventArg=..." (scaleBarStyleChanged&amp;ScaleBarStyle=,
/// significantDigitsChanged&amp;SignificantDigits=, labelTextChanged&amp;LabelText=, unitConversionGroupChanged&amp;
/// ScaleBarUnitConversionGroup=, barColorChanged&amp;BarColor=, foreColorChanged&amp;ForeColor=; colors in HTML form)
/// and are raised as events.
/// </summary>
public class ScaleBarConfigurator : ESRI.ArcGIS.ADF.Web.UI.WebControls.CompositeControl
{
    public delegate void OnScaleBarStyleChanged(object sender, ScaleBarStyle style);
    public delegate void OnSignificantDigitsChanged(object sender, int significantDigits);
    public delegate void OnLabelTextChanged(object sender, string labelText);
    public delegate void OnScaleBarUnitConversionGroupChanged(object sender, ScaleBarUnitConversionGroup group);
    public delegate void OnBarColorChanged(object sender, Color chosenColor);
    public delegate void OnForeColorChanged(object sender, Color chosenColor);

    public event OnScaleBarStyleChanged ScaleBarStyleChanged;
    public event OnSignificantDigitsChanged SignificantDigitsChanged;
    public event OnLabelTextChanged LabelTextChanged;
    public event OnScaleBarUnitConversionGroupChanged ScaleBarUnitConversionGroupChanged;
    public event OnBarColorChanged BarColorChanged;
    public event OnForeColorChanged ForeColorChanged;

    /// <summary>The scale bar being configured (null when the page has none).</summary>
    public ScaleBar Scalebar { get; set; }

    protected override void CreateChildControls()
    {
        // Clearing first keeps the label from being added twice if child controls are created
        // again.
        Controls.Clear();
        Label description = new Label();
        description.Text = Resources.ManagerResources.ScaleBarTooltip;
        Controls.Add(description);
    }

    public override string GetCallbackResult()
    {
        NameValueCollection nvc = CallbackUtility.ParseStringIntoNameValueCollection(CallbackEventArgument);
        switch (nvc["EventArg"])
        {
            case "scaleBarStyleChanged":
                if (ScaleBarStyleChanged != null)
                    ScaleBarStyleChanged(this, (ScaleBarStyle)Enum.Parse(typeof(ScaleBarStyle), nvc["ScaleBarStyle"]));
                break;
            case "significantDigitsChanged":
                if (SignificantDigitsChanged != null)
                    SignificantDigitsChanged(this, Convert.ToInt32(nvc["SignificantDigits"]));
                break;
            case "labelTextChanged":
                if (LabelTextChanged != null)
                    LabelTextChanged(this, nvc["LabelText"]);
                break;
            case "unitConversionGroupChanged":
                if (ScaleBarUnitConversionGroupChanged != null)
                    ScaleBarUnitConversionGroupChanged(this, (ScaleBarUnitConversionGroup)Enum.Parse(typeof(ScaleBarUnitConversionGroup), nvc["ScaleBarUnitConversionGroup"]));
                break;
            case "barColorChanged":
                if (BarColorChanged != null)
                    BarColorChanged(this, ColorTranslator.FromHtml(nvc["BarColor"]));
                break;
            case "foreColorChanged":
                if (ForeColorChanged != null)
                    ForeColorChanged(this, ColorTranslator.FromHtml(nvc["ForeColor"]));
                break;
        }
        // The event handler has already run when the base callback result is built.
        return base.GetCallbackResult();
    }

    protected override HtmlTextWriterTag TagKey
    {
        // The control renders as a div element.
        get { return HtmlTextWriterTag.Div; }
    }
}
