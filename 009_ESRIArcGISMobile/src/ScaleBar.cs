/*
 * Scale bar component tied to a Map and configured entirely through designer properties. These
 * cover bar, outline, text and halo colours, font, size, position, unit system and unit labels. A
 * progress indicator can follow a MobileService's synchronization requests, with its own width,
 * speed and colour. ScaleBarUnitLabels, declared below, is the abstract base for label sets such
 * as MetricUnitLabels.
 */
using System;
using System.Drawing;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.SpatialReferences;
using System.ComponentModel;
using Microsoft.CompactFramework.Design;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// The designer is named by a type string, so this assembly needs no compile-time reference to
    /// the designer assembly.
    /// </summary>
    [Designer("ESRI.ArcGIS.Mobile.Designer.ScaleBarDesigner, ESRI.ArcGIS.Mobile.Designer, Version=9.3.0.0, Culture=neutral, PublicKeyToken=8fc3cc631e44ad86")]
    [DesktopCompatible(true)]
    public class ScaleBar : Component
    {
        public ScaleBar() { }
        public ScaleBar(IContainer container) { }
        
        [Category("Appearance")]
        [Description("The color of the ScaleBar bar.")]
        [RefreshProperties(RefreshProperties.All)]
        public Color BarColor { set { } }
        
        [Description("ScaleBar's position on the Map.")]
        [Category("Layout")]
        public ScaleBarDisplayPosition DisplayPosition { set { } }
        
        /// <summary>
        /// Read-only result rather than a setting, so it is hidden from the property grid and not
        /// serialized.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RoundedWidth { get; }

        [Category("Appearance")]
        [DefaultValue(false)]
        public bool FixedWidth { set { } }

        [Description("The font of the ScaleBar text.")]
        [Category("Appearance")]
        public Font Font { set { } }

        [Description("The foreground color of the text in the ScaleBar.")]
        [Category("Appearance")]
        public Color TextColor { set { } }

        [Category("Appearance")]
        [Description("The color of the halo of the text in the ScaleBar.")]
        public Color HaloColor { set { } }

        [Category("Appearance")]
        [DefaultValue(5)]
        public int Height { set { } }

        /// <summary>
        /// ReferenceConverter lets the property grid offer Map components from the same design
        /// surface; MobileService below uses the same pattern.
        /// </summary>
        [TypeConverter("System.ComponentModel.ReferenceConverter, System, Version=2.0.0.0, Culture=neutral")]
        [DefaultValue(typeof(object), "")]
        [AmbientValue(typeof(object), "")]
        [Category("Map")]
        [Description("Map control the ScaleBar is associated with.")]
        [RefreshProperties(RefreshProperties.All)]
        public Map Map { set { } }

        [DefaultValue(typeof(object), "")]
        [AmbientValue(typeof(object), "")]
        [TypeConverter("System.ComponentModel.ReferenceConverter, System, Version=2.0.0.0, Culture=neutral")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Synchronization Progress")]
        [Description("Monitor synchronization requests (progress) for the associated MobileService.")]
        public MobileService MobileService { set { } }

        [Description("The outline color of the ScaleBar bar.")]
        [Category("Appearance")]
        public Color OutlineBarColor { set { } }

        [Description("Show or hide progress feedback when fetching data.")]
        [DefaultValue(true)]
        [Category("Synchronization Progress")]
        public bool ShowProgress { set { } }

        /// <summary>
        /// A percentage of the scale bar width: the default 25 makes the progress bar a quarter as
        /// wide as the scale bar.
        /// </summary>
        [Description("The progress bar width expressed as a percentage of the ScaleBar width.")]
        [Category("Synchronization Progress")]
        [DefaultValue(25)]
        public int ProgressWidth { set { } }

        [Description("Speed of the progress bar in milliseconds.")]
        [DefaultValue(250)]
        [Category("Synchronization Progress")]
        public int ProgressSpeed { set { } }

        [Description("The color of the progress bar in ScaleBar.")]
        [Category("Synchronization Progress")]
        public Color ProgressColor { set { } }
        
        /// <summary>
        /// Read-only and not serialized; MetricUnitLabels turns a unit of this kind into its label
        /// through ToString(Unit).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Unit SpatialUnit { get; }

        [DefaultValue(true)]
        [Description("Shows or hides the scale's decimal separator in the ScaleBar text.")]
        [Category("Appearance")]
        public bool ShowNumericSeparator { set { } }

        [RefreshProperties(RefreshProperties.All)]
        [Category("Appearance")]
        [Description("ScaleBar unit system.")]
        public ScaleBarUnitSystem UnitSystem { set { } }

        [Category("Layout")]
        [Description("The vertical position of the ScaleBar text in relation to the bar.")]
        public ScaleBarUnitLabelPosition UnitLabelPosition { set { } }

        /// <summary>
        /// Content serialization makes the designer write the label object's own properties instead
        /// of replacing the object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Appearance")]
        [Description("Shows the untis abbreaviations associated with each unit in the unit system.")]
        [RefreshProperties(RefreshProperties.All)]
        public ScaleBarUnitLabels UnitLabels { set { } }

        [DefaultValue(96)]
        [Category("Layout")]
        public int Width { set { } }

        protected override void Dispose(bool disposing) { }
    }

    /// <summary>
    /// The converter is resolved by name from the designer assembly, like the ScaleBar designer
    /// above.
    /// </summary>
    [TypeConverter("ESRI.ArcGIS.Mobile.Designer.ScaleBarUnitLabelsConverter, ESRI.ArcGIS.Mobile.Designer")]
    [DesktopCompatible(true)]
    public abstract class ScaleBarUnitLabels
    {
        /// <summary>
        /// The abstract override forces each label set to supply its own text; MetricUnitLabels
        /// joins its three labels with commas.
        /// </summary>
        public abstract override string ToString();
    }
}
