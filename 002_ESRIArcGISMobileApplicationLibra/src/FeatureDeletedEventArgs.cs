using System;
using ESRI.ArcGIS.Mobile.MobileServices;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	/// <summary>
	/// A class to provide information about a <see cref="FeatureDataRow">feature</see> that was removed from a <see cref="FeatureDataTable">table</see>.
	/// </summary>
	public class FeatureDeletedEventArgs : EventArgs
	{
		private int m_objectId;
		private string m_featureLayerName;

		/// <summary>
		/// A class constructor using the object Id of the deleted feature.
		/// </summary>
		/// <param name="objectId">The object id of the changed feature.</param>
		/// <param name="featureLayerName">The name of the feature layer containing the changed feature.</param>
		public FeatureDeletedEventArgs(int objectId, string featureLayerName)
		{
			// Only the id and layer name are kept, since no row is passed for a removed feature.
			m_objectId = objectId;
			m_featureLayerName = featureLayerName;
		}

		/// <summary>
		/// The <see cref="FeatureDataRow.Fid">object id</see> of the deleted feature.
		/// </summary>
		public int ObjectId
		{
			get
			{
				return m_objectId;
			}
		}

		/// <summary>
		/// The <see cref="FeatureLayer.Name">name</see> of the layer containing the deleted feature.
		/// </summary>
		public string FeatureLayerName
		{
			get
			{
				return m_featureLayerName;
			}
		}
	}

	/// <summary>
	/// A class to provide information about a <see cref="FeatureDataRow">feature</see> that was added to a <see cref="FeatureDataTable">table</see>.
	/// </summary>
	public class FeatureAddedEventArgs : EventArgs
	{
		private int m_objectId;
		private string m_featureLayerName;

		/// <summary>
		/// A class constructor using the object Id of the added feature.
		/// </summary>
		/// <param name="objectId">The object id of the feature.</param>
		/// <param name="featureLayerName">The name of the feature layer containing the feature.</param>
		public FeatureAddedEventArgs(int objectId, string featureLayerName)
		{
			// Carries only the id and layer name; unlike FeatureChangedEventArgs no row is kept.
			m_objectId = objectId;
			m_featureLayerName = featureLayerName;
		}

		/// <summary>
		/// The <see cref="FeatureDataRow.Fid">object id</see> of the added feature.
		/// </summary>
		public int ObjectId
		{
			get
			{
				return m_objectId;
			}
		}

		/// <summary>
		/// The <see cref="FeatureLayer.Name">name</see> of the layer containing the added feature.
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
