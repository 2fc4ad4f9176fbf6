using System;
using System.ComponentModel;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.SpatialReferences;
using ESRI.ArcGIS.Mobile.MobileServices;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile
{
	[DesignerCategory("code")]
	public abstract class DataSource : Component, ISpatialData, IBoundable
	{
		public abstract void Open();
		public abstract void Close();
		public abstract bool IsOpen { get; }
		public abstract SpatialReference SpatialReference { get; }
		public abstract ReadOnlyLayerCollection Layers { get; }
		public abstract Envelope GetExtent();
		public abstract Envelope GetInitialExtent();

		/// <summary>
		/// Takes the largest width and the largest height separately over all feature layer
		/// renderers, so the result can be wider and taller than any single swatch. Example: 16x32
		/// and 24x8 give 24x32.
		/// </summary>
		public Size GetRecommendedSwatchSize()
		{
			// Stays Size.Empty when there are no feature layers or renderers.
			Size recommendedSwatchSize = Size.Empty;
			for (int i=0, num=Layers.Count; i<num; i++)
			{
				// Other layer types add nothing to the size.
				FeatureLayer featureLayer = Layers[i] as FeatureLayer;
				if (featureLayer != null)
				{
					foreach (Renderer renderer in featureLayer.Renderers)
					{
						Size rendererSwatchSize = renderer.GetRecommendedSwatchSize();
						if (rendererSwatchSize.Width > recommendedSwatchSize.Width)
						{
							recommendedSwatchSize.Width = rendererSwatchSize.Width;
						}
						if (rendererSwatchSize.Height > recommendedSwatchSize.Height)
						{
							recommendedSwatchSize.Height = rendererSwatchSize.Height;
						}
					}
				}
			}
			return recommendedSwatchSize;
		}

		#region events

		/// <summary>
		/// Event notifying consumer that the data source has been opened.
		/// </summary>
		public event EventHandler Opened;

		/// <summary>
		/// Event notifying consumer that the data source is about to be closed.
		/// </summary>
		/// <remarks>
		/// Since this is an option means of doing any needed cleanup prior to closing, you would not close the
		/// datasource from within an event handler for this event. Doing so would cause event handlers for this
		/// event to be executed more than once, which is bad. The supported way to close the data source is to
		/// call <see cref="Close"/> to close the datasource. This event will be automatically fired at that time.
		/// </remarks>
		public event EventHandler Closing;

		/// <summary>
		/// Event notifying consumer that the data source has been closed.
		/// </summary>
		public event EventHandler Closed;

		#endregion

		#region protected methods

		/// <summary>
		/// Raises the <see cref="Opened"/> event.
		/// </summary>
		protected void OnOpened(EventArgs e)
		{
		    // The null check and the call each read the field, so a handler removed between them
		    // on another thread can cause a NullReferenceException.
		    if (Opened != null) Opened(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Closing"/> event.
		/// </summary>
		protected void OnClosing(EventArgs e)
		{
		    // Handlers must not call Close from here, since that raises Closing again.
		    if (Closing != null) Closing(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Closed"/> event.
		/// </summary>
		protected void OnClosed(EventArgs e)
		{
		    if (Closed != null) Closed(this, e);
		}

		#endregion
	}
}
