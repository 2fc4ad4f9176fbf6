/*
 * Label class whose name and priority are read from the native feature layer for one label class
 * group index at construction. Drawing is handed to the native layer with the display canvas, the
 * tracker's label engine, the map handle, that index, the extent and the expression.
 */
namespace ESRI.ArcGIS.Mobile.MobileServices
{
	internal sealed class MobileServiceLabelClass : ESRI.ArcGIS.Mobile.LabelClass
	{
		private FeatureLayer m_featureLayer;

		internal MobileServiceLabelClass (FeatureLayer featureLayer, int labelClassGroupId) : base ()
		{
			m_featureLayer = featureLayer;

			this.Name = MobileCoreApi.FeatureLayer_GetLabelName (m_featureLayer.NativeHandle,
				labelClassGroupId);

			this.Priority = MobileCoreApi.FeatureLayer_GetLabelPriority (m_featureLayer.NativeHandle,
				labelClassGroupId);

			this.LabelClassGroupIndex = labelClassGroupId;
		}

		internal override void DrawLabels (Display display, LabelTracker labelTracker, Geometries.Envelope extent, string expression)
		{			
			MobileCoreApi.FeatureLayer_DrawLabels (m_featureLayer.NativeHandle, display.Canvas, labelTracker.LabelEngine,
				display.Map.NativeHandle, LabelClassGroupIndex, extent, expression);
		}
	}
}
