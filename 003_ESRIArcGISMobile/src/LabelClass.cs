using ESRI.ArcGIS.Mobile.Geometries;

namespace ESRI.ArcGIS.Mobile
{
    /// <summary>
    /// A group of labels of a layer. The map draws the label classes in order of Priority, then of
    /// LabelClassGroupIndex, after the layers.
    /// </summary>
    public abstract class LabelClass
    {
        private string m_name;
        private int m_priority;
        private int m_labelClassGroupIndex;

        public string Name
        {
            get { return m_name; }
            protected set { m_name = value; }
        }

        public int Priority
        {
            get { return m_priority; }
            protected set { m_priority = value; }
        }

        public int LabelClassGroupIndex
        {
            get { return m_labelClassGroupIndex; }
            protected set { m_labelClassGroupIndex = value; }
        }

        public override string ToString()
        {
            return m_name;
        }

        internal abstract void DrawLabels(Display display, LabelTracker labelTracker, Envelope extent, string expression);
    }
}
