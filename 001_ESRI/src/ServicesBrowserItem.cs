/*
 * Serializable holder for how one entry of a services browser is shown and what value it carries.
 * The constructor sets the type, name, value, selectability and display type, and copies the name
 * into the tooltip. The image URL and both click scripts start empty and can only be set
 * afterwards through their properties. None of the setters validate or change their input.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;


/* Holds the display information of a single item in the services browser. */
[Serializable]
public class ServicesBrowserItem
{
    private ServicesBrowserItemType _browserItemType;
    private bool _isItemSelectable;
    private string _displayName = string.Empty;
    private string _displayImageUrl = string.Empty;
    private string _displayType = string.Empty;
    private string _itemValue = string.Empty;
    private string _tooltip = string.Empty;

    /// <summary>
    /// Script text for single and double clicks. It is stored only; no member of this class runs or
    /// checks it.
    /// </summary>
    private string _onclickJavascript = string.Empty;
    private string _ondblClickJavascript = string.Empty;

    public ServicesBrowserItem(ServicesBrowserItemType browserItemType, string displayName, string itemValue, bool isItemSelectable, string displayType)
    {
        this.BrowserItemType = browserItemType;

        // The chained assignment gives the tooltip the same text as the display name. Setting
        // DisplayName later does not update ToolTip.
        DisplayName = ToolTip = displayName;
        ItemValue = itemValue;
        IsItemSelectable = isItemSelectable;
        DisplayType = displayType;
    }

    public ServicesBrowserItemType BrowserItemType
    {
        get { return _browserItemType; }
        set { _browserItemType = value; }
    }

    public bool IsItemSelectable
    {
        get
        {
            return _isItemSelectable;
        }
        set
        {
            _isItemSelectable = value;
        }
    }

    public string DisplayName
    {
        get
        {
            return _displayName;
        }
        set
        {
            _displayName = value;
        }
    }

    public string DisplayImageUrl
    {
        get
        {
            return _displayImageUrl;
        }
        set
        {
            _displayImageUrl = value;
        }
    }

    public string DisplayType
    {
        get
        {
            return _displayType;
        }
        set
        {
            _displayType = value;
        }
    }

    public string ItemValue
    {
        get
        {
            return _itemValue;
        }
        set
        {
            _itemValue = value;
        }
    }

    public string ToolTip
    {
        get
        {
            return _tooltip;
        }
        set
        {
            _tooltip = value;
        }
    }

    public string OnClickJavascript
    {
        get
        {
            return _onclickJavascript;
        }
        set
        {
            _onclickJavascript = value;
        }
    }

    public string OnDblClickJavascript
    {
        get
        {
            return _ondblClickJavascript;
        }
        set
        {
            _ondblClickJavascript = value;
        }
    }


}
