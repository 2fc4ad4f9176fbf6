using ESRI.ArcGIS.Mobile;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	/// <summary>
	/// Pass this class to the Module_ActivateWithContext method to customize
	/// the MapPage with custom context specific action items.
	/// </summary>
	public class MapPageContext
	{
		#region member variables
		MenuItem m_leftMenuItem;
		/// <summary>
		/// Created once and exposed only through a getter, so callers fill this list instead of
		/// replacing it; it starts empty, never null.
		/// </summary>
		List<MenuItem> m_rightMenuItems = new List<MenuItem>();
		string m_title;
		/// <summary>
		/// The bitmap is stored by reference, so the caller keeps responsibility for disposing it.
		/// </summary>
		Bitmap m_image;
		#endregion

		/// <summary>
		/// Creates an instance of a MapPageContext
		/// </summary>
		public MapPageContext()
		{
		}

		/// <summary>
		/// The left menu item that is displayed when using a smartphone device.
		/// Use this menu item to do actions that occur based on the current context.
		/// For instance, when editing a polygon, you might want to use the left
		/// menu item to "Finish" the polygon.  Note that this property is ignored
		/// on non-smartphone devices.
		/// </summary>
		public MenuItem LeftMenuItem
		{
			get {return m_leftMenuItem;}
			set {m_leftMenuItem = value;}
		}

		/// <summary>
		/// The right menu items that are displayed when using a smartphone device.
		/// When using a different device, these menu items are added to the top menu
		/// bar of the MapListPage.  List the menu items to go in the top menu bar
		/// here.  Don't forget optionally the exit application menu item.  Use this
		/// menu item to do actions that occur based on the current context.  For example,
		/// when editing a polygon, you might want to use the the "Cancel" menu item here.
		/// </summary>
		public List<MenuItem> RightMenuItems
		{
			get {return m_rightMenuItems;}
		}

		/// <summary>
		/// The title of the current context.  For example, when editing a polygon,
		/// you might want to set the title to "Polygon Edit Context".  This title
		/// will be displayed in the TitleBanner using most devices.  Note that this
		/// property is ignored on a smartphone device.
		/// </summary>
		public string Title
		{
			get {return m_title;}
			set {m_title = value;}
		}

		/// <summary>
		/// Use this image to overlay on the map that is displayed on the
		/// MapView control of the MapListPage.  For instance, when editing
		/// a polygon, you might want to use an image that has help text on
		/// how to edit a polygon.  The image should have the same dimensions
		/// as the MapView control.  Note that this property is ignored on a
		/// smartphone device.
		/// </summary>
		public Bitmap Image
		{
			get {return m_image;}
			set {m_image = value;}
		}
	}
}
