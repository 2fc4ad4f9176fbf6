/*
 * Holds the data for one selectable or non-selectable entry: its kind, display text, image, value,
 * tooltip, domain and client-side click script text. The constructor fills the core values, and
 * the image and script strings are set afterwards through their properties.
 */
using System;

/// <summary>
/// Runtime serialization writes the private fields, so any field added later must also be of a
/// serializable type.
/// </summary>
[Serializable]
public class BrowserItem
{
	private BrowserItemType _browserItemType;
	private bool _isItemSelectable ;
	/// <summary>
	/// String fields start as empty strings so unset ones read as "" rather than null, though the
	/// constructor and setters still store a null if one is passed.
	/// </summary>
	private string _displayName = string.Empty;
	private string _displayImageUrl = string.Empty;
	private string _itemValue = string.Empty;
	private string _tooltip = string.Empty;
	private string _domain = string.Empty;
	private string _onclickJavascript = string.Empty;
	private string _ondblClickJavascript = string.Empty;


	#region Constructor

	public BrowserItem(BrowserItemType browserItemType, string displayName, string itemValue, string domain, bool isItemSelectable)
	{
		this.BrowserItemType = browserItemType;
		// The chained assignment copies the display name into the tooltip once, so changing
		// DisplayName later leaves ToolTip unchanged.
		this.DisplayName = this.ToolTip = displayName;
		this.ItemValue = itemValue;
		this.Domain = domain;
		this.IsItemSelectable = isItemSelectable;
	}

	#endregion 

	#region Properties

	public BrowserItemType BrowserItemType
	{
		get { return this._browserItemType; }
		set { this._browserItemType = value; }
	}

	public bool IsItemSelectable
	{
		get { return this._isItemSelectable; }
		set { this._isItemSelectable = value; }
	}

	public string DisplayName
	{
		get { return this._displayName; }
		set { this._displayName = value; }
	}
	public string DisplayImageUrl
	{
		get { return this._displayImageUrl; }
		set { this._displayImageUrl = value; }
	}

	public string ItemValue
	{
		get { return this._itemValue; }
		set { this._itemValue = value; }
	}

	public string ToolTip
	{
		get { return this._tooltip; }
		set { this._tooltip = value; }
	}

	public string Domain
	{
		get { return this._domain; }
		set { this._domain = value; }
	}

	/// <summary>
	/// The script is kept as plain text and is not checked or run here.
	/// </summary>
	public string OnClickJavascript
	{
		get { return this._onclickJavascript; }
		set { this._onclickJavascript = value; }
	}

	public string OnDblClickJavascript
	{
		get { return this._ondblClickJavascript; }
		set { this._ondblClickJavascript = value; }
	}
	

	#endregion
}
