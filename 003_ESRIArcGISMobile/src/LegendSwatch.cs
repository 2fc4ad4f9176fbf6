using System.Drawing;

namespace ESRI.ArcGIS.Mobile
{
	#region LegendSwatch class

	/// <summary>
	/// A legend entry made of a label and its image.
	/// </summary>
	public sealed class LegendSwatch
    {
		/// <summary>
		/// Label and image are kept exactly as passed, including null, and cannot be replaced after
		/// construction.
		/// </summary>
		private string m_label;
		private Bitmap m_image;

		/// <summary>
		/// Initializes a new instance of the <see cref="LegendSwatch"/> class.
		/// </summary>
		/// <param name="label">The label of the entry.</param>
		/// <param name="image">The image of the entry.</param>
		public LegendSwatch(string label, Bitmap image)
        {
			m_label = label;
			m_image = image;
		}

		/// <summary>
		/// Gets the label of the entry.
		/// </summary>
		public string Label
        {
			get { return m_label; }
		}

		/// <summary>
		/// Gets the image of the entry.
		/// </summary>
		public Bitmap Image
        {
			get { return m_image; }
		}
	}

	#endregion
}
