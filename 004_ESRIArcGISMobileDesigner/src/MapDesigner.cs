/*
 * Control designer for the Map that sets up collection editing for its DataSources, MapActions and
 * MapGraphicLayers properties and accepts DataSource components dropped onto it. On initialization
 * outside host loading, and on the default action, it links MobileService components into
 * DataSources through DesignerHelper. Drag handling reads the current selection rather than the
 * drag data, and a drop appends every selected DataSource instance to the Map's DataSources list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.Designer
{
  internal class MapDesigner : ControlDesigner
  {
    private DesignerVerbCollection m_verbs;
    private DesignerActionListCollection m_actionLists;
    
    public MapDesigner()
    {
      // Turns on design-time drag and drop for the control so the drag overrides below take part.
      EnableDragDrop(true);
    }
    public override void Initialize(System.ComponentModel.IComponent component)
    {
      base.Initialize(component);

      IDesignerHost host = (IDesignerHost)this.Component.Site.Container;
      // Each EditorServiceContext receives this designer, one collection property descriptor and a
      // label; the created objects are not stored in a field here.
      new EditorServiceContext(this, TypeDescriptor.GetProperties(this.Component)["DataSources"], "DataSources...");
      new EditorServiceContext(this, TypeDescriptor.GetProperties(this.Component)["MapActions"], "MapActions...");
      new EditorServiceContext(this, TypeDescriptor.GetProperties(this.Component)["MapGraphicLayers"], "MapGraphicsLayers...");

      // The contexts are created before this check, so loaded designs get them too; only the
      // association step is skipped while loading.
      if(host.Loading)
        return;      
      AssociateComponents();        
    }
  	public override DesignerActionListCollection ActionLists
		{
			get
			{
				if(m_actionLists == null)
				{
					m_actionLists = new DesignerActionListCollection();
					m_actionLists.Add(new MapDesignerActionList(this));
				}

				return base.ActionLists;
			}
		}
    public override void DoDefaultAction()
    {
      AssociateComponents();      
    }
    private void AssociateComponents()
    {
   		DesignerHelper.AssociateComponentToCollection(this, "ESRI.ArcGIS.Mobile.MobileServices.MobileService, ESRI.ArcGIS.Mobile", "DataSources", true);
    }
		public override DesignerVerbCollection Verbs
		{
			get
			{
				// Created empty on first use; no verbs are added anywhere in this class.
				if(m_verbs == null)
				{
					m_verbs = new DesignerVerbCollection();
				}

				return m_verbs;
			}
		}
    protected override void OnDragDrop(DragEventArgs de)
    {
      ITypeResolutionService trs = (ITypeResolutionService)GetService(typeof(ITypeResolutionService));
      Type datasourceType = trs.GetType("ESRI.ArcGIS.Mobile.DataSource, ESRI.ArcGIS.Mobile");

      ISelectionService svc = (ISelectionService)GetService(typeof(ISelectionService));
      ICollection objs = svc.GetSelectedComponents();
      
      // If the Map has no DataSources property, or its value is not an IList, the drop adds
      // nothing and the host is not activated.
      PropertyDescriptor prop = TypeDescriptor.GetProperties(Component)["DataSources"];
      if (prop == null)
        return;
      IList layers = prop.GetValue(Component) as IList;
      if (layers == null)
        return;

      foreach (object o in objs)
      {
        if (datasourceType.IsInstanceOfType(o))
        {
          layers.Add(o);
        }
      }

      IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
      if (host != null)
        host.Activate();
    }

    protected override void OnDragOver(DragEventArgs de)
    {
      ITypeResolutionService trs = (ITypeResolutionService)GetService(typeof(ITypeResolutionService));
      Type datasourceType = trs.GetType("ESRI.ArcGIS.Mobile.DataSource, ESRI.ArcGIS.Mobile");

      ISelectionService svc = (ISelectionService)GetService(typeof(ISelectionService));
      ICollection objs = svc.GetSelectedComponents();
      // Copy is set only when at least one selected component is a DataSource; otherwise the
      // effect is left as it was. The finally block runs the base handler on both paths, the early
      // return included.
      try
      {
        bool validComponent = false;
        foreach (object o in objs)
        {
          validComponent = datasourceType.IsInstanceOfType(o);
          if (validComponent)
            break;
        }
        if (!validComponent)
          return;

        de.Effect = DragDropEffects.Copy;
      }
      finally
      {
        base.OnDragOver(de);
      }
    }

    protected override void OnDragEnter(DragEventArgs de)
    {
      ITypeResolutionService trs = (ITypeResolutionService)GetService(typeof(ITypeResolutionService));
      Type datasourceType = trs.GetType("ESRI.ArcGIS.Mobile.DataSource, ESRI.ArcGIS.Mobile");

      ISelectionService svc = (ISelectionService)GetService(typeof(ISelectionService));
      ICollection objs = svc.GetSelectedComponents();
      // Same selection check as OnDragOver, applied when the drag first enters the control.
      try
      {
        bool validComponent = false;
        foreach (object o in objs)
        {
          validComponent = datasourceType.IsInstanceOfType(o);
          if (validComponent)
            break;
        }
        if (!validComponent)
          return;

        de.Effect = DragDropEffects.Copy;
			}
      finally
      {
        base.OnDragEnter(de);
      }
    }
    
    /// <summary>
    /// Keeps the owning designer but defines no action items of its own.
    /// </summary>
    private class MapDesignerActionList : System.ComponentModel.Design.DesignerActionList
    {
      private MapDesigner m_mapDesigner;
      public MapDesignerActionList(MapDesigner designer)
        : base(designer.Component)
      {
        m_mapDesigner = designer;
      }
    }
  }
}
