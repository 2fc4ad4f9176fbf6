using System;
using System.ComponentModel;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile
{
	/// <summary>
	/// Defines the base class of a custom map graphics layer
	/// </summary>
	
    [DesignerCategory("code")]
    [Designer("ESRI.ArcGIS.Mobile.Designer.MapGraphicLayerDesigner, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86")]
    public abstract class MapGraphicLayer : Component, INotifyPropertyChanged
	{
		

		/// <summary>
		/// Event handlers are kept in explicit delegate fields so that the add and remove accessors
		/// and the raising methods all share one list.
		/// </summary>
		private EventHandler<DataChangedEventArgs> m_dataChangedEventHandlers;
		private PropertyChangedEventHandler m_propertyChangedHandlers;
		
		/// <summary>
		/// Draw the map graphic layer
		/// </summary>
		/// <param name="display"></param>
		protected internal abstract void Draw(Display display);

		#region Event methods

		/// <summary>
		/// Triggered when the data changes. 
		/// </summary>
		/// <remarks>
		/// The event is triggered when a particular data has changed, all the while still maintaining synchronocity between
		/// the different co-ordinating actions.
		/// </remarks>
		public event EventHandler<DataChangedEventArgs> DataChanged
		{
			add { m_dataChangedEventHandlers += value; }
			remove { m_dataChangedEventHandlers -= value; }
		}

		/// <summary>
		/// The event is raised when the value of a property is
		/// changed on a component.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add { m_propertyChangedHandlers += value; }
			remove { m_propertyChangedHandlers -= value; }
		}

		#endregion

		#region protected methods and event triggers


		/// <summary>
		/// Triggers the data changed event
		/// </summary>
		/// <param name="args"></param>
		protected void OnDataChanged(DataChangedEventArgs args)
		{
			// A delegate field with no subscribers is null, and invoking it would throw.
			if (m_dataChangedEventHandlers != null)
				m_dataChangedEventHandlers(this, args);
		}

		protected void OnPropertyChanged(string propertyName)
		{
		  if (m_propertyChangedHandlers != null)
				m_propertyChangedHandlers(this,new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the MapGraphicLayer class given a layer name.
		/// </summary>
		/// <param name="layerName"></param>
		protected MapGraphicLayer(string layerName)
		{
			// Goes through the property, so PropertyChanged is raised here too, but no handler can
			// be attached yet during construction.
			LayerName = layerName;
		}

		private string m_layerName;

		/// <summary>
		/// Represents the about the layer
		/// </summary>
		public string LayerName
		{
			get { return m_layerName; }
			set
			{
				m_layerName = value;
				// Raised on every assignment, even when the value has not changed.
				OnPropertyChanged("LayerName");
			}
		}
		private Map m_map;

		/// <summary>
		/// This method is called when this layer is added to or removed from a
		/// <see cref="Map"/>.
		/// </summary>
		/// <param name="map"></param>
		protected virtual void OnMapChanging(Map map) {}

		/// <summary>
		/// The <see cref="Map"/> at which this is displayed. This is <b>null</b>
		/// when this layer is not added to the <see cref="Map.MapLayers"/>
		/// </summary>
		public Map Map
		{
			get { return m_map; }
			internal set
			{
				// The override runs before the field is assigned. Inside it, the Map property
				// still returns the previous map and the argument holds the new one, or null on
				// removal.
				OnMapChanging(value);
				m_map = value;
			}
		}

		/// <summary>
		/// Layers start visible.
		/// </summary>
		private bool m_visible = true;

		public virtual bool Visible
		{
			get { return m_visible; }
			set
			{
				m_visible = value;
				OnPropertyChanged("Visible");
			}
		}
    }
}
