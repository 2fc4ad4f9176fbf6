using System;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// Abstract base for the service renderers. Each shown subclass is sealed.
    /// The renderer of a layer is read from the cache: its kind, and the scale range the layer is
    /// drawn at.
    /// </summary>
    public abstract class MobileServiceRenderer : Renderer
    {
        private readonly MobileServiceLayer m_layer;

        internal MobileServiceRenderer(MobileServiceLayer layer, double minScale, double maxScale)
            : base(minScale, maxScale)
        {
            m_layer = layer;
        }

        internal MobileServiceLayer Layer
        {
            get { return m_layer; }
        }

        /// <summary>Creates the renderer of the layer from the renderer stored in the cache.</summary>
        internal static MobileServiceRenderer CreateRenderer(MobileServiceLayer layer)
        {
            double minScale = 0;
            double maxScale = 0;
            MobileCoreApi.Layer_QueryScaleRange(layer.NativeHandle, ref minScale, ref maxScale);
            if (layer is RasterLayer)
                return new RasterRenderer(layer, minScale, maxScale);
            if (layer is AnnotationLayer)
                return new AnnotationRenderer(layer, minScale, maxScale);

            using (RendererHandle rendererHandle = MobileCoreApi.FeatureLayer_GetRenderer(layer.NativeHandle))
            {
                if (rendererHandle.IsInvalid)
                    return new SimpleRenderer(layer, minScale, maxScale);
                switch (MobileCoreApi.Renderer_GetType(rendererHandle))
                {
                    case RendererType.UniqueValue:
                        return new UniqueValueRenderer(layer, minScale, maxScale, rendererHandle);
                    case RendererType.ClassBreaks:
                        return new ClassBreaksRenderer(layer, minScale, maxScale, rendererHandle);
                    default:
                        return new SimpleRenderer(layer, minScale, maxScale);
                }
            }
        }
    }
}
