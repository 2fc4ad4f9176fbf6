using System.ComponentModel;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// The combo box used on the application's pages.
    /// </summary>
    [DesignerCategory("code")]
    internal class EsriComboBox : ComboBox
    {
        /// <summary>
        /// True while the combo box's list is open, when the arrow keys move through its items
        /// rather than between controls.
        /// </summary>
        public static bool IsDroppedDown(ComboBox comboBox)
        {
            return comboBox != null && comboBox.DroppedDown;
        }
    }
}
