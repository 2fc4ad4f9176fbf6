namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using ESRI.ArcGIS.Mobile;
	using ESRI.ArcGIS.Mobile.MobileServices;

	/// <summary>
	/// A feature layer that when selected during an edit operation results
	/// in a new feature being created in that layer.
	/// </summary>
	public class FeatureType: IDisposable
	{
		private string m_name;
		private System.Drawing.Bitmap m_swatch;
		private int m_symbolIndex;
		private FeatureLayer m_featureLayer;
		bool m_disposed;

		/// <summary>
		/// Name and featureLayer are required. The instance takes ownership of swatch and releases
		/// it in Dispose, so callers must not dispose it themselves.
		/// </summary>
		internal FeatureType(string name, Bitmap swatch, int symbolIndex, FeatureLayer featureLayer)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (featureLayer == null)
				throw new ArgumentNullException("featureLayer");
					
			m_name = name;
			m_swatch = swatch;
			m_symbolIndex = symbolIndex;
			m_featureLayer = featureLayer;
		}

		/// <summary>
		/// String identifier associated with this FeatureType.
		/// </summary>
		public string Name 
		{
			get {return m_name;}
		}

		/// <summary>
		/// The bitmap used by applications to represent this type of feature.
		/// </summary>
		/// <remarks>Applications can use this bitmap to identify this feature type
		/// in menus and dialogs as an alternative or supplement to using just the feature's 
		/// name.</remarks>
		public System.Drawing.Bitmap Swatch 
		{
			get {return m_swatch;}
		}

		public int SymbolIndex
		{
			get {return m_symbolIndex;}
		}

		/// <summary>
		/// Returns the FeatureLayer associated with this feature type.
		/// </summary>
		public FeatureLayer FeatureLayer
		{
			get {return m_featureLayer;}
		}

		public override string ToString()
		{
			return this.Name;
		}

		/// <summary>
		/// Passes false so the finalizer never touches the bitmap, which may already have been
		/// finalized.
		/// </summary>
		~FeatureType()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (m_disposed) 
				return;

			try
			{
				if (disposing)
				{
					// Dispose of managed resources here
					if (m_swatch != null)
						m_swatch.Dispose();
				}
			}
			finally
			{
				// Set in finally so that later calls return early even if releasing the swatch
				// throws.
				m_disposed = true;
			}
		}

	}
}
