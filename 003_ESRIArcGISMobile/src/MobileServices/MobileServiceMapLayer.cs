using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
	/// <summary>
	/// A map layer representation of a <see cref="MobileServiceLayer"/> in 
	/// a <see cref="Map"/>.
	/// </summary>
	/// <remarks>
	/// This object is created for each <see cref="MapLayer"/> added to a <see cref="Map"/>
	/// object. Both the <see cref="MobileServiceLayer"/> and the <see cref="Map"/>
	/// are required when constructing the object. The map layer can be customized or defined
	/// in either the map or the service. The <see cref="Renderer"/> and <see cref="LabelDefinition"/>
	/// are copied to the map layer. These values can then be customized or set for each map layer used
	/// in a map.
	/// </remarks>
	public sealed class MobileServiceMapLayer : MapLayer, IDataSourceMapLayer
	{
		private MobileServiceLayer									m_mobileServiceLayer;
		private List<MapLabelClass>									m_mapLabelClasses;
		/// <summary>
		/// Zero means no native map layer exists. A handle exists only while this layer belongs to
		/// a map.
		/// </summary>
		private IntPtr												m_nativeHandle = IntPtr.Zero;

		
		/// <summary>
		/// Construct a map layer given a mobile service layer.
		/// </summary>
		/// <param name="layer"></param>
		public MobileServiceMapLayer(MobileServiceLayer layer)
		{
			if (layer == null)
				throw new ArgumentNullException("layer");

			Name = layer.Name;
			SetLayer(layer);

			m_mapLabelClasses = new List<MapLabelClass>();

			FeatureLayer labelLayer = layer as FeatureLayer;
			// Only feature layers carry label classes. Every other layer type gets an empty list,
			// never null.
			if (labelLayer != null && labelLayer.LabelClasses != null)
			{
				foreach (LabelClass mapLabelClass in labelLayer.LabelClasses)
					m_mapLabelClasses.Add(new MapLabelClass(this,mapLabelClass));
			}
		}
	
		
		private void SetLayer(MobileServiceLayer layer)
		{
			m_mobileServiceLayer = layer;
			// Transparency and visibility are copied once from the service layer. Later changes on
			// the service layer are not followed.
			Transparency = m_mobileServiceLayer.Transparency;
			Visible = m_mobileServiceLayer.DefaultVisibility;

			m_mobileServiceLayer.Closing += OnLayerClosing;
			m_mobileServiceLayer.DataChanged += OnLayerDataChanged;

			RasterLayer rasterLayer = m_mobileServiceLayer as RasterLayer;
			// Only raster layers report deleted tiles.
			if (rasterLayer != null)
				rasterLayer.DeletedTile += OnLayerTileDeleted;
		}

		/// <summary>
		/// Get the native handle for this object.
		/// </summary>
		internal IntPtr NativeHandle
		{
			get {return m_nativeHandle;}
		}		

		/// <summary>
		/// Get the underlying mobile service layer used to define this map layer.
		/// </summary>
		public MobileServiceLayer Layer
		{
			get { return m_mobileServiceLayer; }
		}

		/// <summary>
		/// Get the underlying mobile service layer used to define this map layer.
		/// </summary>
		Layer IDataSourceMapLayer.Layer
		{
			get {	return m_mobileServiceLayer; }
		}

		/// <summary>
		/// Return the extent of the mobile service layer 
		/// </summary>
		/// <returns></returns>
		public override Envelope GetExtent()
		{
			if (m_mobileServiceLayer == null) return null;
			return m_mobileServiceLayer.GetExtent();
		}

		/// <summary>
		/// Get or Set a short description about this layer.
		/// </summary>
		public override string DisplayExpression
		{
			get {return base.DisplayExpression;}

			set 
			{
				// The comparison ignores case, so a value that differs only in case is not sent to
				// the native layer. Two nulls also compare equal.
				if (string.Compare(value,DisplayExpression,true) == 0)  //Ignore Case. 
					return;

				// While detached the value is only stored, and OnMapChanging applies it when the
				// handle is created.
				if (m_nativeHandle != IntPtr.Zero)
					MobileCoreApi.MapLayer_SetDisplayExpression(m_nativeHandle,value);

				base.DisplayExpression = value;
			}
		}		

		/// <summary>
		/// This method is called when a layer is added to or removed from the map. 
		/// </summary>
		/// <remarks> <para>The passed in map object represents the map if a layer is being added. The map 
		/// object will be null if a layer is being removed. Use this method to to
		/// create or free native map layer resources. The native map layer resources should be created by 
		/// calling the <see cref="MobileCoreApi.MapLayer_Create"/> function. 
		/// </para>
		/// <para> Use overriden "MakeMapLayer" to work with layers directly
		/// instead of relying on default map layer to be given to this method.
		/// </para></remarks>
		/// <param name="map"></param>
		protected override void OnMapChanging(Map map)
		{
			// Any existing handle is released first, so moving between maps never leaves two
			// native layers alive.
			if (m_nativeHandle != IntPtr.Zero)
			{
				MobileCoreApi.MapLayer_Release(m_nativeHandle);
				m_nativeHandle = IntPtr.Zero;
			}

			if (map == null)
				return;

			try
			{
				// After the service layer closes, no native layer is created, but the finally
				// block still notifies the base class.
				if (m_mobileServiceLayer == null)
					return;

				m_nativeHandle = MobileCoreApi.MapLayer_Create(m_mobileServiceLayer.NativeHandle,map.NativeHandle);
				// Settings stored while detached are applied to the new native layer.
				MobileCoreApi.MapLayer_SetDisplayExpression(m_nativeHandle,DisplayExpression);
				MobileCoreApi.MapLayer_SetTransparency(m_nativeHandle,Transparency);
			}
			finally 
			{
				base.OnMapChanging(map);
			}
		}
		
		/// <summary>
		/// Gets or Sets the transparency value for this layer. Valies range from 0-100; 
		/// </summary>
		public override short Transparency
		{
			get { return base.Transparency; }
			set
			{
				// Setting an equal value skips the native call.
				if (value == Transparency)
					return;

				if (m_nativeHandle != IntPtr.Zero)
					MobileCoreApi.MapLayer_SetTransparency(m_nativeHandle,value);

				base.Transparency = value;
			}
		}
		
		/// <summary>
		/// Return whether the map layer is within the scale range
		/// </summary>
		/// <param name="scale"></param>
		/// <returns></returns>
		public override bool InScaleRange(double scale)
		{
			if (m_mobileServiceLayer == null) return false;
			return m_mobileServiceLayer.InScaleRange(scale);
		}

		/// <summary>
		/// Release this resouce. Sub classes should override and cleanup
		/// internal managed and native resources created in this class.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				// The native handle is released on both the dispose and finalizer paths. Managed
				// references are cleared only when disposing.
				if (m_nativeHandle != IntPtr.Zero)
				{
					MobileCoreApi.MapLayer_Release(m_nativeHandle);
					m_nativeHandle = IntPtr.Zero;
				}

				if (disposing)
				{
					if (m_mobileServiceLayer != null)
					{
						m_mobileServiceLayer.Closing -= OnLayerClosing;
						m_mobileServiceLayer.DataChanged -= OnLayerDataChanged;
						RasterLayer rasterLayer = m_mobileServiceLayer as RasterLayer;
						if (rasterLayer != null)
							rasterLayer.DeletedTile -= OnLayerTileDeleted;
					}
					m_mobileServiceLayer = null;
				}
			}
			finally 
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Determine whether this layer will redraw itself when its told to draw.
		/// </summary>
		/// <returns></returns>
		public override bool WillRedraw()
		{
			// A layer that is not in a map has nothing to render.
			if (m_nativeHandle == IntPtr.Zero)
				return false;                   

            return MobileCoreApi.MapLayer_WillRender(m_nativeHandle);
		}

		/// <summary>
		/// Draw this layer in the map.
		/// </summary>
		internal override void Draw()
		{
			if (!Visible)
				return;

			// Integer math gives these results: 0 becomes 255, 50 becomes 255 - 127 = 128, and 100
			// becomes 0, which is skipped. Values above 100 go negative and are skipped too.
			// Negative transparency draws fully opaque.
			int opacity = Transparency >= 0 ? 255 - Transparency * 255 / 100 : 255;
				if (opacity <= 0 || opacity > 255)
				    return;

			if (m_nativeHandle == IntPtr.Zero)
				return;

			MobileCoreApi.MapLayer_Draw(m_nativeHandle);      
		}

		/// <summary>
		/// Draw the map layer in the map.
		/// </summary>
		/// <param name="display"></param>
		protected override void Draw(Display display)
		{
		}

		/// <summary>
		/// Get the label classes for this map layer.
		/// </summary>
		public override IList<MapLabelClass> MapLabelClasses
		{
			get {return m_mapLabelClasses;}
		}

		private void OnLayerTileDeleted(object sender, RasterTileInfo tileInfo)
		{
			RasterLayer layer = sender as RasterLayer;
			// Tiles are cleared only for the bound raster layer, and only while attached. After
			// closing, the field is null and the event is ignored.
			if (m_nativeHandle == IntPtr.Zero || m_mobileServiceLayer == null || layer != m_mobileServiceLayer)
				return;

			MobileCoreApi.RasterMapLayer_ClearTiles(m_nativeHandle, tileInfo.NativeHandle);
		}

		private void OnLayerDataChanged(object sender, DataChangedEventArgs args)
		{
			MobileServiceLayer layer = sender as MobileServiceLayer;
			if (layer != m_mobileServiceLayer)
				return;

			if (m_nativeHandle == IntPtr.Zero)
				return;

			// The native core decides whether the changed envelope and level need a redraw. The
			// event is forwarded only when it says so.
			bool sendEvent = MobileCoreApi.MapLayer_MarkForRedraw(m_nativeHandle,args.Envelope,args.Level);
			if (!sendEvent)
				return;

			OnDataChanged(args);			
		}
		
		private void OnLayerClosing(object sender, EventArgs e)
		{
			MobileServiceLayer layer = sender as MobileServiceLayer;
			if (layer != m_mobileServiceLayer)
				return;

			// The handler is unsubscribed before the field is cleared, because it cannot be
			// reached afterwards.
			m_mobileServiceLayer.Closing -= OnLayerClosing;
			m_mobileServiceLayer = null;

			if (Map != null) 
				Map.MapLayers.Remove(this);
		}

		/// <summary>
		/// Return the spatial reference for this map layer.
		/// </summary>
		public override SpatialReference SpatialReference
		{
			// Valid only while a service layer is bound. After closing or disposing, Layer is
			// null.
			get { return Layer.MobileService.SpatialReference; }
		}
	}

}
