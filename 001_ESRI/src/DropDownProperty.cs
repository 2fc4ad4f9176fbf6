/*
 * Holds a drop-down property's options, selected option, selected index and width, and converts
 * them to JSON fragments and back from a deserialized dictionary. The constructor derives the
 * index from the selected option. The options, index and width are written and read apart from the
 * value, which is the selected option text.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text;

public class DropDownProperty : Property
{
    private string[] dropDownOptions;
    public string[] DropDownOptions
    {
        get { return dropDownOptions; }
        set { dropDownOptions = value; }
    }
    private string selectedOption;
    public string SelectedOption
    {
        get { return selectedOption; }
        set { selectedOption = value; }
    }

    private int _dropDownWidth = 0;
    public int DropDownWidth
    {
        get { return _dropDownWidth; }
        set { _dropDownWidth = value; }
    }

    private int _selectedIndex;
    public int SelectedIndex
    {
        get { return _selectedIndex; }
        set { _selectedIndex = value; }
    }

    // used for deserialization
    public DropDownProperty() { }

    /// <summary>
    /// When options are given, the index is the first option equal to selectedOpt and stays 0 if
    /// none matches. selIndex is therefore used only when options is null and selIndex is not
    /// negative. Example: options {"A","B","B"} with "B" gives index 1.
    /// </summary>
    public DropDownProperty(string propertyID, string labelText, string[] options, string selectedOpt, string helpText, string width, int selIndex)
        : base(propertyID, labelText, String.Empty, helpText)
    {
        dropDownOptions = options;
        this.SelectedOption = selectedOpt;
        
        
        
        if ( dropDownOptions != null)
        {
            for ( int i=0; i<dropDownOptions.Length; i++)
            {
                if ( dropDownOptions[i] == selectedOption)
                {
                    _selectedIndex = i;
                    break;
                }
            }
        }
        else if (selIndex > -1)
            _selectedIndex = selIndex;


        // If the width does not parse, DropDownWidth becomes 0, because TryParse writes 0 on
        // failure. A null or empty width leaves the default 0.
        if (!String.IsNullOrEmpty(width))
        {
            int w = 0;
            Int32.TryParse(width, out w);
            DropDownWidth = w;
        }
    }

    /// <summary>
    /// Builds an unbraced fragment that ends in a comma. Options {"A","B"}, index 1 and width 120
    /// give "DropDownOptions":["A","B"],"selectedIndex":1,"DropDownWidth":120, and a null option
    /// array gives an empty list.
    /// </summary>
    protected override string GetAdditionalJSON()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("\"DropDownOptions\":[");

        int count = 0;
        if (DropDownOptions != null)
        {
            int length = DropDownOptions.Length;
            foreach (string s in DropDownOptions)
            {
                // Each option is serialized so that quotes and backslashes are escaped.
                sb.Append(serializer.Serialize(s ?? String.Empty));
                if (count != length - 1)
                    sb.Append(",");
                count++;
            }
        }

        sb.AppendFormat("],\"selectedIndex\":{0},", _selectedIndex);

        sb.AppendFormat("\"DropDownWidth\":{0},", this.DropDownWidth);

        return sb.ToString();
    }

    protected override string GetValueAsJSON()
    {
        string val = serializer.Serialize(this.SelectedOption);
        return String.Format("\"Value\":{0}", val);
    }

    protected override void GetAdditionalFromJSONDictionary(Dictionary<string, object> dict)
    {
        if (dict == null) return;
        if (dict.ContainsKey("DropDownOptions"))
        {
            // Array.Copy into the string array throws if any element is not a string. A value that
            // is not an object array leaves the old options in place.
            object[] options = dict["DropDownOptions"] as object[];
            if (options != null)
            {
                dropDownOptions = new string[options.Length];
                Array.Copy(options, dropDownOptions, options.Length);
            }
        }

        // Missing keys keep the current values, and the index is stored as given without checking
        // it against the options.
        if (dict.ContainsKey("DropDownWidth"))
            _dropDownWidth = Convert.ToInt32(dict["DropDownWidth"]);

        if (dict.ContainsKey("selectedIndex"))
            _selectedIndex = Convert.ToInt32(dict["selectedIndex"]);
    }

    protected override void GetValueFromJSONDictionary(Dictionary<string, object> dict)
    {
        base.GetValueFromJSONDictionary(dict);

        if (dict != null && dict.ContainsKey("Value"))
        {
            // A Value that is not a string becomes null through the as cast.
            this.SelectedOption = dict["Value"] as string;
        }

    }
}
