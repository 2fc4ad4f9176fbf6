using System;
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;
using System.Drawing;

using ESRI.ArcGIS.Mobile;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
  [System.ComponentModel.DesignerCategoryAttribute("code")]
  internal sealed class EsriTextBox : TextBox
  {
    private EsriTextBoxMode m_mode;
    private string m_tipText;
    /// <summary>
    /// True while the grey hint is shown in place of user text; Text, Font and ForeColor then
    /// report the saved values, not the displayed ones.
    /// </summary>
    private bool m_tipTextSet;
    private Color m_tipTextColor = Color.Gray;
    private Font m_tipFont;
    private Color m_savedForeColor;
    private Font m_savedFont;
    /// <summary>
    /// NaN means no limit; a bound is enforced only when it is set to a number.
    /// </summary>
    private double m_minValue = double.NaN;
    private double m_maxValue = double.NaN;
    private bool m_allowSpace = false;
    private bool m_allowAutoValidate = true;

    public EsriTextBox()
      : base()
    {
      // Handle validation of the value to make sure it is within limits
      this.Validating += new CancelEventHandler(TextBoxValidating);
    }

    [DefaultValue(EsriTextBoxMode.String)]
    public EsriTextBoxMode Mode
    {
      get { return m_mode; }
      set { m_mode = value; }
    }

    public string TipText
    {
      get
      {
        return m_tipText;
      }
      set
      {
        // If tip text is change while tip is displayed make sure text gets updated.
        m_tipText = value;
        // If the hint is already displayed, the new hint text replaces it at once.
        if (m_tipTextSet)
        {
          // Tip is displayed so update text to show it
          base.Text = TipText;
        }
        else if (!m_tipTextSet && (!Focused && (!String.IsNullOrEmpty(m_tipText) && String.IsNullOrEmpty(base.Text))))
        {
          SetTipText();
        }
      }
    }

    public Font TipFont
    {
      get
      {
        if (m_tipFont == null)
        {
          // The default hint font is the current font in regular style; the Font setter clears
          // this cache so it follows font changes.
          m_tipFont = new Font(Font.Name, Font.Size, FontStyle.Regular);
        }
        return m_tipFont;
      }
      set
      {
        m_tipFont = value;
      }
    }


    /// <summary>
    /// Validate the value, normally validation is automatic, with this feature
    /// it can manually be invoked.
    /// </summary>
    public bool Validate()
    {
      if (m_mode == EsriTextBoxMode.Numeric)
      {
        if (!double.IsNaN(MinValue))
        {
          // An empty box gives NaN, so with a limit set, empty input fails validation. The message
          // shows both bounds, so a NaN bound prints as NaN.
          if (double.IsNaN(DoubleValue) || (DoubleValue < MinValue))
          {
            MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat, Resources.EnterValueBetweenFormatString, MinValue, MaxValue),
              Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            return false;
          }
        }

        if (!double.IsNaN(MaxValue))
        {
          if (double.IsNaN(DoubleValue) || (DoubleValue > MaxValue))
          {
            MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat, Resources.EnterValueBetweenFormatString, MinValue, MaxValue),
              Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            return false;
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Indicate whether validation happens after every exit or not
    /// </summary>
    public bool AllowAutoValidate
    {
      get
      {
        return m_allowAutoValidate;
      }
      set
      {
        m_allowAutoValidate = value;
      }
    }

    private void TextBoxValidating(object sender, CancelEventArgs e)
    {
      // With auto-validation off, leaving the box never blocks focus; callers then use Validate()
      // themselves.
      if (!m_allowAutoValidate) return;

      if (m_mode == EsriTextBoxMode.Numeric)
      {
        if (!double.IsNaN(MinValue))
        {
          if (double.IsNaN(DoubleValue) || (DoubleValue < MinValue))
          {
            MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat, Resources.EnterValueBetweenFormatString, MinValue, MaxValue),
              Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            // Cancelling the Validating event keeps focus in the box until the value is in range.
            e.Cancel = true;
            return;
          }
        }

        if (!double.IsNaN(MaxValue))
        {
          if (double.IsNaN(DoubleValue) || (DoubleValue > MaxValue))
          {
            MessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat, Resources.EnterValueBetweenFormatString, MinValue, MaxValue),
              Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            e.Cancel = true;
          }
        }
      }
    }

    protected override void OnLostFocus(EventArgs e)
    {
      // Show tip text if required
      if (!String.IsNullOrEmpty(m_tipText) && String.IsNullOrEmpty(base.Text))
      {
        SetTipText();
      }
      base.OnLostFocus(e);
    }

    protected override void OnTextChanged(EventArgs e)
    {
      // Only raise the event when we are not showing the tip text.
      if (!m_tipTextSet)
      {
        base.OnTextChanged(e);
      }
    }

    private void SetTipText()
    {
      // Save the real appearance before switching to the hint look so ClearTipText can restore it.
      m_savedForeColor = ForeColor;
      m_savedFont = Font;
      m_tipTextSet = true;
      base.Font = TipFont;
      base.ForeColor = m_tipTextColor;
      base.Text = TipText;
    }

    public override Color ForeColor
    {
      get
      {
        // If the tip text is set return the saved appearance values to make it look like the property has been set.
        if (m_tipTextSet)
        {
          return m_savedForeColor;
        }
        else
        {
          return base.ForeColor;
        }
      }
      set
      {
        // While the hint shows, a new colour is only saved for later and the grey hint colour
        // stays on screen.
        if (m_tipTextSet)
        {
          m_savedForeColor = value;
          base.ForeColor = m_tipTextColor;
        }
        else
        {
          base.ForeColor = value;
        }
      }
    }

    public override Font Font
    {
      get
      {
        if (m_tipTextSet)
        {
          return m_savedFont;
        }
        else
        {
          return base.Font;
        }
      }
      set
      {
        // Clear the cached font
        m_tipFont = null;

        // Same pattern as ForeColor: the new font is kept for when the hint clears, and the hint
        // font is rebuilt from it.
        if (m_tipTextSet)
        {
          m_savedFont = value;
          base.Font = TipFont;
        }
        else
        {
          base.Font = value;
        }
      }
    }

    protected override void OnGotFocus(EventArgs e)
    {
      // Clear the tip text if showing it
      if (m_tipTextSet)
      {
        ClearTipText();
      }
      // A caret at either end means focus did not come from clicking inside the text, so the whole
      // value is selected for quick overwrite.
      if ((SelectionStart == 0) || (SelectionStart == Text.Length))
      {
        SelectAll();
      }
      base.OnGotFocus(e);
    }
    
    private void ClearTipText()
    {
      base.Text = null;
      base.Font = m_savedFont;
      base.ForeColor = m_savedForeColor;
      m_tipTextSet = false;
    }

    public override string Text
    {
      get
      {
        if (m_tipTextSet)
        {
          // The hint is never reported as content; callers and DoubleValue see an empty string.
          return String.Empty;
        }
        return base.Text;
      }
      set
      {
        // Always clear tip text if it is been set to some non-empty value
        if (m_tipTextSet && !String.IsNullOrEmpty(value))
        {
          ClearTipText();
        }
        base.Text = value;

        // Show the tip text if it is set
        if (!m_tipTextSet && String.IsNullOrEmpty(value) && !Focused && !String.IsNullOrEmpty(m_tipText))
        {
          SetTipText();
        }
      }
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);
      if (m_mode == EsriTextBoxMode.Numeric)
      {
        // Check the current 
        System.Globalization.NumberFormatInfo info = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
        string decimalSeparator = info.NumberDecimalSeparator;
        string digitSeparator = info.NumberGroupSeparator;
        string negativeSeparator = info.NegativeSign;

        // Make sure the number is a decimal and not a string, no spaces.
        string strKeyPressed = e.KeyChar.ToString();
        // Filtering is by single characters, so a multi-character separator can never match and
        // stays blocked.
        if (!(Char.IsDigit(e.KeyChar)))
        {
          if (!strKeyPressed.Equals(decimalSeparator) &&
            (!strKeyPressed.Equals(digitSeparator)))
          {
            // The minus sign is allowed anywhere; a misplaced sign is only caught when DoubleValue
            // parses.
            if (strKeyPressed.Equals(negativeSeparator))
            {
              return;
            }
            // Process Backspace separately
            if (e.KeyChar == 8)
            {
              return;
            }
            // Allow space if the properties allows it.
            if (m_allowSpace && e.KeyChar == ' ')
            {
              return;
            }
            e.Handled = true;
          }
        }
      }
    }

    /// <summary>
    /// Minimum value used in validation
    /// </summary>
    public double MinValue
    {
      get { return m_minValue; }
      set { m_minValue = value; }
    }

    /// <summary>
    /// Maximum value used in validation.
    /// </summary>
    public double MaxValue
    {
      get { return m_maxValue; }
      set { m_maxValue = value; }
    }

    /// <summary>
    /// Returns the textbox values as a int, if appropriate.
    /// </summary>
    public int IntValue
    {
      get
      {
        if (Mode != EsriTextBoxMode.Numeric)
        {
          throw new InvalidOperationException();
        }
        // Parsing throws on empty or non-integer text, including the hint state, since Text is
        // then empty.
        return int.Parse(Text, System.Globalization.CultureInfo.CurrentUICulture.NumberFormat);
      }
    }

    /// <summary>
    /// Returns the textbox values as a Double, if appropriate.
    /// </summary>
    public double DoubleValue
    {
      get
      {
        if (Mode != EsriTextBoxMode.Numeric)
        {
          throw new InvalidOperationException();
        }
        // Empty text, or text that is no number (such as "-" or "1.2.3"), gives NaN rather than
        // throwing, so range checks treat it as out of range.
        if (String.IsNullOrEmpty(Text)) return double.NaN;
        try
        {
          return double.Parse(Text, System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
        }
        catch (FormatException)
        {
          return double.NaN;
        }
        catch (OverflowException)
        {
          return double.NaN;
        }
      }
    }

    /// <summary>
    /// Set whether the space key is a valid input
    /// </summary>
    public bool AllowSpace
    {
      get { return m_allowSpace; }
      set { m_allowSpace = value; }
    }
  }
}
