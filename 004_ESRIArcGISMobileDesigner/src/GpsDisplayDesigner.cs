/*
 * Design-time companion for a GPS display component that links it to a Map and a GpsConnection
 * through DesignerHelper.AssociateComponent. The link runs when the designer is initialized while
 * the host is not loading a saved design, and again whenever the default action is invoked.
 */
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace ESRI.ArcGIS.Mobile.Designer
{
	internal class GpsDisplayDesigner : System.ComponentModel.Design.ComponentDesigner
	{
		public GpsDisplayDesigner()
		{

		}
    public override void Initialize(System.ComponentModel.IComponent component)
    {
      base.Initialize(component);

      IDesignerHost host = (IDesignerHost)Component.Site.Container;
		  if(host.Loading)
        return;
		  AssociateComponents();			
    }
    public override void DoDefaultAction()
    {
      AssociateComponents();        
    }
    private void AssociateComponents()
    {
      DesignerHelper.AssociateComponent(this, "ESRI.ArcGIS.Mobile.Map, ESRI.ArcGIS.Mobile", "Map", false);      
      DesignerHelper.AssociateComponent(this, "ESRI.ArcGIS.Mobile.Gps.GpsConnection, ESRI.ArcGIS.Mobile", "GpsConnection", false);      
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose (disposing);
    }
  }
}
