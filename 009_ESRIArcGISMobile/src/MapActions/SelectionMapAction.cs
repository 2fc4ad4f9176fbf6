/*
 * A left press starts the action and records the anchor; moves in Envelope mode draw a rubber-band
 * rectangle; the release, or a double click, runs Select. Select builds one search envelope,
 * either the dragged box or a square sized from the point tolerance, and queries each search layer
 * with a QueryFilter using GeometricRelationship. The results replace the previous selection in
 * SelectedFeatures and, when a SelectionGraphicLayer is set, in its geometry list. The handlers,
 * Box and the double-click handler share the anchor and last pointer positions.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using Microsoft.CompactFramework.Design;
using Point = System.Drawing.Point;

namespace ESRI.ArcGIS.Mobile.MapActions
{
    /// <summary>
    /// Selects features of the map's feature layers: a click selects around a point (within
    /// PointSelectionTolerance pixels), a dragged box (SelectionType Envelope) selects in the box.
    /// The found features are kept in SelectedFeatures, one table per layer with a hit, and their
    /// geometries are shown by the SelectionGraphicLayer.
    /// </summary>
    [DesktopCompatible(true)]
    public class SelectionMapAction : MapAction
    {
        /// <summary>
        /// One-pixel outline of the rubber-band box; disposed in Dispose(true).
        /// </summary>
        private readonly Pen m_outlinePen = new Pen(Color.Black, 1);
        /// <summary>
        /// One table per searched layer that returned at least one row, in search-layer order.
        /// </summary>
        private readonly List<FeatureDataTable> m_selectedFeatures = new List<FeatureDataTable>();
        /// <summary>
        /// Filled by callers through SelectionLayers; while it is empty, GetSearchLayers falls back
        /// to the map's own layers.
        /// </summary>
        private readonly List<FeatureLayer> m_selectionLayers = new List<FeatureLayer>();
        private SelectionGraphicLayer m_selectionGraphicLayer;
        /// <summary>
        /// Screen tolerance used as given; Select converts it with Map.ToMap before sizing the
        /// search envelope.
        /// </summary>
        private int m_pointSelectionTolerance = 5;
        /// <summary>
        /// When true, hidden layers and layers outside their scale range are searched too.
        /// </summary>
        private bool m_allLayers;
        /// <summary>
        /// Only Envelope mode draws a box while dragging; any other value turns every release into
        /// a point selection.
        /// </summary>
        private SelectionType m_selectionType = SelectionType.Envelope;
        /// <summary>
        /// Passed unchanged into every QueryFilter that Select builds.
        /// </summary>
        private GeometricRelationshipType m_geometricRelationship = GeometricRelationshipType.Intersect;
        /// <summary>
        /// Screen position of the left press; with m_last it spans Box.
        /// </summary>
        private Point m_anchor;
        /// <summary>
        /// Latest pointer position seen by a press, move or release; also the point a double click
        /// selects around.
        /// </summary>
        private Point m_last;

        public SelectionMapAction() { }

        /// <summary>
        /// Designer constructor: registers the action with the container; a null container throws
        /// ArgumentNullException.
        /// </summary>
        public SelectionMapAction(IContainer container)
            : this()
        {
            if (container == null)
                throw new ArgumentNullException("container");
            container.Add(this);
        }

        /// <summary>
        /// ReferenceConverter lets the property grid offer SelectionGraphicLayer components from
        /// the same design surface.
        /// </summary>
        [TypeConverter("System.ComponentModel.ReferenceConverter, System, Version=2.0.0.0, Culture=neutral")]
        [DefaultValue(typeof(object), "")]
        [Category("Selection")]
        [Description("The SelectionGraphicLayer used to represent the selection.")]
        public SelectionGraphicLayer SelectionGraphicLayer
        {
            get { return m_selectionGraphicLayer; }
            set { m_selectionGraphicLayer = value; }
        }

        public int PointSelectionTolerance
        {
            get { return m_pointSelectionTolerance; }
            set { m_pointSelectionTolerance = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IList<FeatureDataTable> SelectedFeatures
        {
            // Returns the internal list itself, so a caller holding it sees it cleared and
            // refilled by each selection.
            get { return m_selectedFeatures; }
        }

        [Category("Selection")]
        [DefaultValue(false)]
        [Description("Indicates the query will be performed in all layers, including not visible at map scale or visibility is off.")]
        public bool AllLayers
        {
            get { return m_allLayers; }
            set { m_allLayers = value; }
        }

        [Category("Selection")]
        [Description("Selection type.")]
        [RefreshProperties(RefreshProperties.All)]
        public SelectionType SelectionType
        {
            get { return m_selectionType; }
            set { m_selectionType = value; }
        }

        [Category("Selection")]
        [Description("Spatial relationships between a search geometry and feature geometry.")]
        public GeometricRelationshipType GeometricRelationship
        {
            get { return m_geometricRelationship; }
            set { m_geometricRelationship = value; }
        }

        /// <summary>
        /// Like SelectedFeatures, this list exists only at run time and is never serialized by the
        /// designer. When it holds layers, only those are searched.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public IList<FeatureLayer> SelectionLayers
        {
            get { return m_selectionLayers; }
        }

        /// <summary>
        /// The pen is disposed only on explicit disposal, and base.Dispose runs even if that
        /// throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    m_outlinePen.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>A double click selects around the point clicked last.</summary>
        protected override void OnMapDoubleClick(EventArgs e)
        {
            if (Map == null || !Map.InternalIsValid)
                return;
            // The release before a double click sets m_last, so the selection is made at that
            // click's position.
            Select(Map.ToMap(m_last.X, m_last.Y), null);
        }

        protected override void OnMapMouseDown(MapMouseEventArgs e)
        {
            // Only the left button starts a selection. The anchor and the last point both start at
            // the press position, so a release without movement compares equal and counts as a
            // click.
            if (!Map.InternalIsValid || e.Button != MouseButtons.Left)
                return;
            ActionInProgress = true;
            m_anchor.X = m_last.X = e.X;
            m_anchor.Y = m_last.Y = e.Y;
        }

        protected override void OnMapMouseMove(MapMouseEventArgs e)
        {
            // Moves are ignored outside Envelope mode, so m_last is not updated there until the
            // release.
            if (!Map.InternalIsValid || !ActionInProgress || m_selectionType != SelectionType.Envelope)
                return;
            m_last.X = e.X;
            m_last.Y = e.Y;
            // The rectangle is drawn on a Display of the map and sent out with
            // OutputDisplayObject; the using block disposes the Display after each move.
            using (Display display = new Display(Map))
            {
                display.Graphics.DrawRectangle(m_outlinePen, Box);
                Map.OutputDisplayObject(display);
            }
        }

        protected override void OnMapMouseUp(MapMouseEventArgs e)
        {
            if (!Map.InternalIsValid || !ActionInProgress)
                return;
            // The action ends before Select runs, so it is no longer in progress even if Select
            // throws.
            ActionInProgress = false;
            m_last.X = e.X;
            m_last.Y = e.Y;
            // A release at the press position is treated as a click even in Envelope mode.
            if (m_selectionType == SelectionType.Envelope && m_anchor != m_last)
            {
                Rectangle box = Box;
                // Width and height grow by one so the box includes its last pixel row and column.
                // For anchor (10,20) and release (4,25), Box is (4,20,6,5) and the box passed to
                // ToMap is 7 by 6 pixels.
                Select(null, Map.ToMap(new Rectangle(box.X, box.Y, box.Width + 1, box.Height + 1)));
            }
            else
            {
                // A point selection uses the release position converted to map coordinates.
                Select(Map.ToMap(e.X, e.Y), null);
            }
        }

        /// <summary>Searches the layers around the point (within the tolerance) or in the box.</summary>
        private void Select(Coordinate point, Envelope box)
        {
            // Throws InvalidOperationException, with this action's ToString text in the message,
            // when there is no valid map.
            if (Map == null || !Map.InternalIsValid)
                throw new InvalidOperationException(string.Format(Properties.Resources.SelectionMapAction_CannotPerformSection, ToString()));

            // For a box selection the envelope itself is the search geometry; a point replaces it
            // below.
            IGeometry searchGeometry = box;
            if (point != null)
            {
                // Both sides of the search envelope are twice the converted tolerance: if ToMap
                // turns 5 pixels into 10 map units, the envelope is 20 by 20.
                double tolerance = Map.ToMap(m_pointSelectionTolerance);
                searchGeometry = new Envelope(point, tolerance * 2, tolerance * 2);
            }

            // The previous selection is dropped before querying, so a search with no hits leaves
            // SelectedFeatures and the selected geometries empty.
            m_selectedFeatures.Clear();
            if (m_selectionGraphicLayer != null)
                m_selectionGraphicLayer.SelectedGeometries.Clear();

            // One filter serves every layer: the search geometry paired with the chosen
            // relationship.
            QueryFilter filter = new QueryFilter(searchGeometry, m_geometricRelationship);
            foreach (FeatureLayer layer in GetSearchLayers())
            {
                FeatureDataTable table = layer.GetDataTable(filter, new string[0]);
                // Layers without hits add no table, so SelectedFeatures only ever holds non-empty
                // tables.
                if (table.Rows.Count == 0)
                    continue;
                m_selectedFeatures.Add(table);
                // Tables are still collected when no graphic layer is set; only the geometry
                // copying is skipped.
                if (m_selectionGraphicLayer == null)
                    continue;
                foreach (System.Data.DataRow row in table.Rows)
                {
                    // Values in the geometry column that are not a Geometry, such as DBNull,
                    // become null through the cast and are skipped.
                    Geometry geometry = row[table.GeometryColumnIndex] as Geometry;
                    if (geometry != null)
                        m_selectionGraphicLayer.SelectedGeometries.Add(geometry);
                }
            }
            // Completed is reported once per Select, even when nothing was found.
            OnStatusChanged(Completed);
        }

        /// <summary>The layers given in SelectionLayers, else the feature layers of the map shown at its scale.</summary>
        private IList<FeatureLayer> GetSearchLayers()
        {
            // A non-empty SelectionLayers list is used as is, regardless of AllLayers, visibility
            // or scale.
            if (m_selectionLayers.Count > 0)
                return m_selectionLayers;
            List<FeatureLayer> layers = new List<FeatureLayer>();
            foreach (MapLayer mapLayer in Map.MapLayers)
            {
                // Only map layers whose data Layer is a FeatureLayer can be searched; all others
                // are passed over.
                IDataSourceMapLayer dataSourceLayer = mapLayer as IDataSourceMapLayer;
                FeatureLayer layer = dataSourceLayer == null ? null : dataSourceLayer.Layer as FeatureLayer;
                if (layer == null)
                    continue;
                // AllLayers skips both checks; otherwise a layer must be visible and within its
                // scale range at the map's current scale.
                if (m_allLayers || (mapLayer.Visible && mapLayer.InScaleRange(Map.Scale)))
                    layers.Add(layer);
            }
            // A new list on each call, so callers changing it do not affect the map.
            return layers;
        }

        /// <summary>
        /// Normalized rectangle between the anchor and the last point, whatever the drag direction:
        /// anchor (30,10) and last (20,40) give X 20, Y 10, width 10 and height 30.
        /// </summary>
        private Rectangle Box
        {
            get
            {
                return new Rectangle(Math.Min(m_anchor.X, m_last.X), Math.Min(m_anchor.Y, m_last.Y),
                    Math.Abs(m_anchor.X - m_last.X), Math.Abs(m_anchor.Y - m_last.Y));
            }
        }

        /// <summary>
        /// Ends the action and invalidates the map when there is one; base.Cancel runs in the
        /// finally block either way.
        /// </summary>
        public override void Cancel()
        {
            try
            {
                ActionInProgress = false;
                if (Map != null)
                    Map.Invalidate();
            }
            finally
            {
                base.Cancel();
            }
        }

        /// <summary>
        /// The same text appears in the error message Select throws.
        /// </summary>
        public override string ToString()
        {
            return "SelectionMapAction";
        }
    }
}
