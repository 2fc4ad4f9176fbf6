using System;
using System.ComponentModel;
using System.Collections.Generic;
using ESRI.ArcGIS.Mobile.MobileServices;
using Microsoft.CompactFramework.Design;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    [DesktopCompatible(true)]
    public class SelectionMapAction : MapAction
    {
        public SelectionMapAction() { }
        public SelectionMapAction(IContainer container) { }
        
        /// <summary>
        /// ReferenceConverter lets the designer pick an existing SelectionGraphicLayer instance
        /// from the form instead of creating a new one.
        /// </summary>
        [TypeConverter("System.ComponentModel.ReferenceConverter, System, Version=2.0.0.0, Culture=neutral")]
        [DefaultValue(typeof(object), "")]
        [Category("Selection")]
        [Description("The SelectionGraphicLayer used to represent the selection.")]
        public SelectionGraphicLayer SelectionGraphicLayer { set { } }

        /// <summary>
        /// The tolerance for point selection, taken as an int.
        /// </summary>
        public int PointSelectionTolerance { set { } }
        
        /// <summary>
        /// Hidden and not browsable, so the designer neither shows this list nor writes it to
        /// generated code. It is only available at run time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IList<FeatureDataTable> SelectedFeatures { get; }
               
        [Category("Selection")]
        [DefaultValue(false)]
        [Description("Indicates the query will be performed in all layers, including not visible at map scale or visibility is off.")]
        public bool AllLayers { set { } }

        /// <summary>
        /// RefreshProperties.All makes the property grid reread every property after a change, so
        /// values that depend on the selection type stay current.
        /// </summary>
        [Category("Selection")]
        [Description("Selection type.")]
        [RefreshProperties(RefreshProperties.All)]
        public SelectionType SelectionType { set { } }

        [Category("Selection")]
        [Description("Spatial relationships between a search geometry and feature geometry.")]
        public GeometricRelationshipType GeometricRelationship { set { } }
        
        /// <summary>
        /// Like SelectedFeatures, this list exists only at run time and is never serialized by the
        /// designer.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IList<FeatureLayer> SelectionLayers { get; }
        
        protected override void Dispose(bool disposing) { }
        protected override void OnMapDoubleClick(EventArgs e) { }
        protected override void OnMapMouseDown(MapMouseEventArgs e) { }
        protected override void OnMapMouseMove(MapMouseEventArgs e) { }
        protected override void OnMapMouseUp(MapMouseEventArgs e) { }
        public override void Cancel() { }
    }
}
