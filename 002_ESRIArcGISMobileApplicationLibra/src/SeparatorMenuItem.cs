/*
 * Menu item whose text is a single dash, used as a separator.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	[DesignerCategory("code")]
	internal sealed class SeparatorMenuItem : MenuItem
	{
		public SeparatorMenuItem()
		{
			Text = "-";
		}
	}

}
