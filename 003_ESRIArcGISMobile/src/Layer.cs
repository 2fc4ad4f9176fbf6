using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile
{
	/// <summary>
	/// A layer is a representation of a collection of geographic features and their attributes.
	/// The layer essentially has two main responsibilities, provide access to its data extent,
	/// and provide a representation of itself that can be drawn on a map.
	/// </summary>
    /// <remarks><para>The <see cref="DataSource.ActiveLayer"/> determines
    /// what <b>Layer</b> tasks will be performed against. Layers define
    /// how their features are displayed on a map, they contain information 
    /// like <see cref="Renderer"/> and <see cref="LabelDefinition"/>.
    /// Layers provide access to their extents, feature sets, and their attributes.
    /// They are also responsible for defining a map layer which can be
    /// displayed on a <see cref="Map"/>.  
    /// </para>
    /// <para>Layers can be constructed from an equivalent layer defined on a  <see cref="MobileService"/>.
    /// They can also be defined on a desktop and made available as a <see cref="LocalDataSource"/>.
    /// </para>
    /// </remarks>
	public abstract class Layer
	{
		/// <summary>
		/// Return a collection of renderers for this layer.
		/// </summary>
		public abstract IList<Renderer> Renderers
		{ get; }
		
		/// <summary>
		/// Return a collection of <see cref="LabelDefinition"/>s for this layer.
		/// </summary>
		public abstract IList<LabelClass> LabelClasses
		{get; }

		/// <summary>
		/// This method is used to construct a <see cref="MapLayer"/> so that
		/// this Layer can be drawn in a <see cref="Map"/>.
		/// </summary>
		public abstract MapLayer MakeMapLayer();
		
		/// <summary>
		/// Get the envelope defining the layers geographic extent.
		/// </summary>
		public abstract Envelope GetExtent();

		#region Event methods


		/// <summary>
		/// Event handlers are kept in explicit delegate fields, shared by the accessors and the
		/// raising methods.
		/// </summary>
		private EventHandler<DataChangedEventArgs> m_dataChangedEventHandlers;
		private EventHandler m_closingEventHandlers;

		/// <summary>
		/// This layer's underlying data has changed. The map will be updated with this change,
		/// but this event allows layers to customize drawing when the underlying data has changed
		/// </summary>
		public event EventHandler<DataChangedEventArgs> DataChanged
		{
			add { m_dataChangedEventHandlers += value; }
			remove { m_dataChangedEventHandlers -= value; }
		}

		/// <summary>
		/// Event triggered when the data source is being shutdown including 
		/// any native resources. Any resources like the tile cache in a raster
		/// layer should be flushed/invalidated/cleared/etc when the closing 
		/// event is triggered.
		/// </summary>
		public event EventHandler Closing
		{
			add { m_closingEventHandlers += value; }
			remove { m_closingEventHandlers -= value; }
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the Layer class.
		/// </summary>
		/// <param name="dataSource"></param>
		protected Layer(DataSource dataSource)
		{
			// The data source is fixed at construction and has no setter.
			m_dataSource = dataSource;
		}

		private DataSource m_dataSource;

		/// <summary>
		/// Get the data source of this layer.
		/// </summary>
		public DataSource DataSource
		{
			get { return m_dataSource; }
		}
		private string m_name;

		/// <summary>
		/// Gets the display name for this layer
		/// </summary>
		public string Name
		{
			get { return m_name; }
			protected set { m_name = value; }
		}

        /// <summary>
        /// Determine whether this layer is in the scale range.  Both minimum and maximum scale are inclusive. 0 is a valid value and reperesents an infinite value.
        /// </summary>
        /// <remarks>Valid for layers created in ArcGIS and have a minimum and/or maximum scale defined.</remarks>
        public bool InScaleRange(double scale)
        {
	        // A scale of 0 counts as in range for every layer, even one with no renderers.
	        if (scale == 0)
		        return true;

	        // The layer is in range if any single renderer accepts the scale. With no renderers,
	        // every nonzero scale is out of range.
	        foreach (Renderer renderer in this.Renderers)
	        {
		        // MaxScale is the smaller scale denominator and MinScale the larger one. The test
		        // is MaxScale <= scale <= MinScale, with both ends inclusive.
		        var upper = renderer.MaxScale;  
		        var lower = renderer.MinScale;

		        // Zero for both limits means the renderer has no scale limits.
		        if (lower == 0 && upper == 0)
			        return true;
		        // A MinScale of 0 removes the outer limit. For example, with MinScale 50000 and
		        // MaxScale 1000, scale 10000 is in range, while 500 and 100000 are not. With
		        // MinScale 0 and MaxScale 5000, scale 8000 is in range and 2000 is not.
		        if (scale >= upper && (scale <= lower || lower == 0))
					return true; 
	        } 
	        return false;
        }
		private short m_transparency;

		/// <summary>
		/// Returns the transparency value to be apply when rendering within the map.
		/// </summary>
        public short Transparency
		{
			get { return m_transparency; }
			// Only subclasses set transparency. MobileServiceMapLayer copies it when it is
			// constructed.
			protected set { m_transparency = value; }
		}
        
		/// <summary>
		/// Returns a string value representing the layer name.
		/// </summary>
		public override string ToString() { return Name; }

		#region protected methods

		/// <summary>
		/// Triggers the data changed event when the underlying data has changed.
		/// </summary>
		/// <param name="args">Used to obtain the extent/zoom level of the data changed</param>
		protected void OnDataChanged(DataChangedEventArgs args)
		{
			// Null arguments throw, but an empty or missing envelope silently suppresses the
			// event.
			if (args == null) throw new ArgumentNullException("args");
			
			if (args.Envelope == null || args.Envelope.IsEmpty)
				return;
			
			if (m_dataChangedEventHandlers != null)
				m_dataChangedEventHandlers(this, args);
		}
		
		
		/// <summary>
		/// Triggers the closing event
		/// </summary>
		protected void OnClosing()
		{
			// The closing event is raised with empty arguments, and subscribers identify the layer
			// by the sender.
			if (m_closingEventHandlers != null)
				m_closingEventHandlers(this, EventArgs.Empty);
		}
		#endregion
	}
}
