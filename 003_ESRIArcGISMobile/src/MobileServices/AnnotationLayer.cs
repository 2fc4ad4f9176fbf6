using System;
using System.Diagnostics.CodeAnalysis;

namespace ESRI.ArcGIS.Mobile.MobileServices
{
    /// <summary>
    /// A layer that contains annotation features.
    /// </summary>
    public class AnnotationLayer : FeatureLayerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AnnotationLayer"/> class.
        /// </summary>
        /// <param name="mobileService">A reference to the <see cref="MobileService"/> that this
        /// annotation layer will be added to.</param>
        /// <param name="nativeHandle">The native handle of the annotation layer.</param>
        internal AnnotationLayer(MobileService mobileService, IntPtr nativeHandle)
            : base(mobileService, nativeHandle)
        {
        }
    }
}
