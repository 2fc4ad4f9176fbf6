/*
 * Declares an abstract Windows Forms control base that only subclasses can construct.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile
{
    [DesignerCategory("code")]
    abstract public class MapBase : Control
    {
        protected MapBase()
        { }
    }
}
