using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.Properties;
using ESRI.ArcGIS.Mobile.SpatialReferences;

namespace ESRI.ArcGIS.Mobile
{
	/// <summary>
	/// Used to draw features in the map. 
	/// </summary>
	public class SelectionGraphicLayer : MapGraphicLayer
	{
		/// <summary>
		/// These defaults are shared by ResetSelectionSymbol and ShouldSerializeSelectionSymbol and
		/// must stay in step in both places.
		/// </summary>
		private const int DefaultBrushTransparency = 50;
		private const int DefaultPenTransparency = 0;
		private const int DefaultPenWidth = 1;
		private const int DefaultPointSize = 6;

		private PointPaintOperation m_selectionSymbol;
		private BindingList<Geometry> m_geometries;
		
		/// <summary>
		/// Initializes a new instance of the SelectionGraphicLayer class.
		/// </summary>
		public SelectionGraphicLayer() : base(Resources.SelectionMapGraphicLayer)
		{
			m_geometries = new BindingList<Geometry>();
			// Every list change, including add, remove, clear and item replacement, raises
			// DataChanged.
			m_geometries.ListChanged += GeometryListChanged;

			m_selectionSymbol = new PointPaintOperation();
			ResetSelectionSymbol();
		}

		/// <summary>
		/// Holds the geometries to be highlighted in the Graphics layer
		/// </summary>
        public Collection<Geometry> SelectedGeometries
		{
			// BindingList derives from Collection, so edits made through this property still raise
			// ListChanged.
			get { return m_geometries; }
		}

		/// <summary>
		/// Determines the color when highlighting the features in the map
		/// </summary>
		public PointPaintOperation SelectionSymbol
		{
			get { return m_selectionSymbol; }
			set
			{
				// Assigning the same instance does nothing.
				if (m_selectionSymbol == value)
					return;

				m_selectionSymbol = value;
			}
		}

		private void ResetSelectionSymbol()
		{
			m_selectionSymbol.FillColor = Color.Cyan;
			m_selectionSymbol.LineColor = Color.Cyan;
			m_selectionSymbol.LineWidth = DefaultPenWidth;
			m_selectionSymbol.FillTransparency = DefaultBrushTransparency;
			m_selectionSymbol.LineTransparency = DefaultPenTransparency;
			m_selectionSymbol.PointSize = DefaultPointSize;
		}

		/// <summary>
		/// Found by name by the Windows Forms designer. It returns true when any symbol setting
		/// differs from the defaults, so only customized symbols are written.
		/// </summary>
		private bool ShouldSerializeSelectionSymbol()
		{
			if (m_selectionSymbol.FillColor != Color.Cyan || m_selectionSymbol.LineColor != Color.Cyan ||
				m_selectionSymbol.LineWidth != DefaultPenWidth || m_selectionSymbol.FillTransparency != DefaultBrushTransparency ||
				m_selectionSymbol.LineTransparency != DefaultPenTransparency || m_selectionSymbol.PointSize != DefaultPointSize)
				return true;

			return false;
		}

		private void GeometryListChanged(object sender, ListChangedEventArgs e)
		{
			// Without a map there is no extent to report, so the change is not announced.
			if (Map == null)
				return;

			// The whole map extent is reported, so any list change marks the entire view for
			// redraw.
			OnDataChanged(new DataChangedEventArgs(Map.GetExtent()));
		}

		/// <summary>
		/// This method draws actual selected features for the map 
		/// </summary>
		/// <param name="display">Used to display symbols</param>
		
		protected internal override void Draw(Display display)
		{
			if (m_geometries.Count == 0)
				return;

			foreach(Geometry geom in m_geometries)
			{
				// Cancellation is checked before each geometry, so a long list stops early and the
				// remaining geometries are left undrawn.
				if (display.DrawingCancelled) break;
				m_selectionSymbol.Draw(display, geom);
			}
		}

		/// <summary>
		/// Releases the unmanaged memory
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					if (m_selectionSymbol != null)
						m_selectionSymbol.Dispose();
					
					// The symbol is disposed only on the disposing path, because it is a managed
					// object.
					m_selectionSymbol = null;
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}
	}
}
