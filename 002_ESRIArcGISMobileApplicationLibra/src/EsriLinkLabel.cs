using System;
using System.Windows.Forms;

using ESRI.ArcGIS.Mobile;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
  /// <summary>
  /// A Link label class used to display an underlined string on the screen
  /// that can be selected by tapping with the stylus or 'clicking' with the Enter key.
  /// </summary>
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  internal sealed class EsriLinkLabel : EsriLabel
  {
    /// <summary>
    /// Create an EsriLinkLabel
    /// </summary>
    /// <param name="text">The string to display</param>
    public EsriLinkLabel(string text)
      : base()
    {
      // The text appears as a link
      Text = text;
      ForeColor = System.Drawing.Color.Blue;

      // HighlightColor matches ForeColor so the link keeps its blue when the label is highlighted
      // or focused.
      HighlightColor = System.Drawing.Color.Blue;

      // Tap and Enter both route through OnLinkActivated, so subscribers see one event whatever
      // the input.
      Click += new EventHandler(EsriLinkLabelClick);
      KeyPress += new System.Windows.Forms.KeyPressEventHandler(EsriLinkLabelKeyPress);
    }

    /// <summary>
    /// Handle Enter key as a click
    /// </summary>
    void EsriLinkLabelKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {
      // Only the Enter key (character 13) activates the link; every other key is ignored here.
      if (e.KeyChar == (char)13)
      {
        OnLinkActivated(EventArgs.Empty);
      }
    }
    /// <summary>
    /// User clicked on label
    /// </summary>
    void EsriLinkLabelClick(object sender, EventArgs e)
    {
      OnLinkActivated(EventArgs.Empty);
    }

    /// <summary>
    /// User has clicked on label, or pressed Enter
    /// </summary>
    public event EventHandler LinkActivated;
    private void OnLinkActivated(EventArgs e)
    {
      // Raising with no subscribers is a no-op, so a label without a LinkActivated handler can
      // still be clicked safely.
      if (LinkActivated != null)
      {
        LinkActivated(this, e);
      }
    }

  }
}
