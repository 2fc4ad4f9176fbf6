/*
 * Filters a map action's type attributes for the designer. It adds a component-scoped EventsTab
 * property tab, and it adds ToolboxItem(false) to hide the type from the toolbox only when no
 * ToolboxItem attribute is already present.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace ESRI.ArcGIS.Mobile.Designer
{
  internal class MapActionDesigner : ComponentDesigner
  {
    public MapActionDesigner()
    {
    }
    protected override void PreFilterAttributes(IDictionary attributes)
    {
      base.PreFilterAttributes(attributes);

      Attribute att = new PropertyTabAttribute(typeof(System.Windows.Forms.Design.EventsTab), PropertyTabScope.Component);
      attributes.Add(att.GetType(), att);

      ToolboxItemAttribute noToolboxAtt = new ToolboxItemAttribute(false);
		  if (!attributes.Contains(noToolboxAtt.GetType()))
		  {
			  attributes.Add(noToolboxAtt.GetType(), noToolboxAtt);
		  }
    }
  }
}
