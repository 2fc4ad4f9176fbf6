using System;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	/// <summary>
	/// A class to provide information about a changed feature (added, updated, deleted).
	/// </summary>
	public class FeatureChangedEventArgs : EventArgs
	{
		private FeatureDataRow m_featureDataRow;
		private int m_objectId;
		private string m_featureLayerName;

		/// <summary>
		/// A class constructor using a specified <see cref="FeatureDataRow"/> object.
		/// </summary>
		/// <param name="featureDataRow">The data row of the changed feature.</param>
		public FeatureChangedEventArgs(FeatureDataRow featureDataRow)
		{
			m_featureDataRow = featureDataRow;
			// The row must be non-null and attached to a layer, since the id and layer name are
			// read from it.
			m_objectId = featureDataRow.Fid;
			m_featureLayerName = featureDataRow.FeatureLayer.Name;
		}

		/// <summary>
		/// A class constructor using the object Id of the changed feature.
		/// </summary>
		/// <param name="objectId">The object id of the changed feature.</param>
		/// <param name="featureLayerName">The name of the feature layer containing the changed feature.</param>
		public FeatureChangedEventArgs(int objectId, string featureLayerName)
		{
			// Built without a row, so FeatureDataRow stays null and handlers must check it.
			m_objectId = objectId;
			m_featureLayerName = featureLayerName;
		}

			/// <summary>
		/// The <see cref="FeatureDataRow">FeatureDataRow</see> of the changed feature.
		/// </summary>
		public FeatureDataRow FeatureDataRow
		{
			get
			{
				// Null when built from an object id and layer name.
				return m_featureDataRow;
			}
		}

		/// <summary>
		/// The <see cref="FeatureDataRow.Fid">object id</see> of the changed feature.
		/// </summary>
		public int ObjectId
		{
			get
			{
				return m_objectId;
			}
		}

		/// <summary>
		/// The <see cref="FeatureLayer.Name">name</see> of the layer containing the changed feature.
		/// </summary>
		public string FeatureLayerName
		{
			get
			{
				return m_featureLayerName;
			}
		}
	}
}
