using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// A scrolling panel that stacks the labels and controls added to it from top to bottom, each as
    /// wide as the panel, in the order they are added. Controls added to it take part in the form's
    /// key navigation through FormNavigation.
    /// </summary>
    [DesignerCategory("code")]
    internal class DynamicPanel : Panel
    {
        /// <summary>Space between the panel's edges and its controls, in pixels.</summary>
        private const int m_margin = 4;

        /// <summary>Indent and space above of each stacked control, by control.</summary>
        private readonly Dictionary<Control, Point> m_placement = new Dictionary<Control, Point>();

        /// <summary>Labels this panel created itself; the panel disposes them when they are cleared.</summary>
        private readonly List<Control> m_ownLabels = new List<Control>();

        private FormNavigation m_formNavigation;
        private bool m_layingOut;

        public DynamicPanel()
        {
            AutoScroll = true;
        }

        /// <summary>The navigation that the added controls are registered with, or null.</summary>
        public FormNavigation FormNavigation
        {
            get { return m_formNavigation; }
            set { m_formNavigation = value; }
        }

        /// <summary>Adds a line of text.</summary>
        public EsriLabel AddLabel(string text)
        {
            return AddLabel(text, ForeColor, false);
        }

        /// <summary>Adds a line of text in the given colour, bold or not.</summary>
        public EsriLabel AddLabel(string text, Color color, bool bold)
        {
            EsriLabel label = CreateLabel(text, color, bold ? FontStyle.Bold : FontStyle.Regular, Font.Size);
            AddOwnLabel(label, m_margin, 0);
            return label;
        }

        /// <summary>Adds a bold heading over a group of lines or controls.</summary>
        public EsriLabel AddGroupLabel(string text)
        {
            EsriLabel label = CreateLabel(text, ForeColor, FontStyle.Bold, Font.Size);
            AddOwnLabel(label, 0, m_margin);
            return label;
        }

        /// <summary>Adds a line of centred text in the given font size, style and colour.</summary>
        public EsriLabel AddCenteredLabel(string text, float size, FontStyle style, Color color)
        {
            return AddCenteredLabel(text, size, style, color, 0);
        }

        /// <summary>Adds a line of centred text, the given space below the control above it.</summary>
        public EsriLabel AddCenteredLabel(string text, float size, FontStyle style, Color color, int spaceAbove)
        {
            EsriLabel label = CreateLabel(text, color, style, size);
            label.HStringAlignment = StringAlignment.Center;
            AddOwnLabel(label, 0, spaceAbove);
            return label;
        }

        /// <summary>Adds a control below the others.</summary>
        public void AddControl(Control control)
        {
            AddControl(control, 0, 0);
        }

        /// <summary>Adds a control below the others, indented by the given pixels.</summary>
        public void AddControl(Control control, int indent)
        {
            AddControl(control, indent, 0);
        }

        /// <summary>Adds a control below the others, indented, and the given space below the control above it.</summary>
        public void AddControl(Control control, int indent, int spaceAbove)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            m_placement[control] = new Point(indent, spaceAbove);
            control.TabIndex = Controls.Count;
            Controls.Add(control);
            if (m_formNavigation != null)
                m_formNavigation.RegisterDynamicControl(control);
            LayoutControls();
        }

        /// <summary>Removes every control, and disposes the labels the panel made.</summary>
        public void ClearDynamicControls()
        {
            SuspendLayout();
            List<Control> ownLabels = new List<Control>(m_ownLabels);
            m_ownLabels.Clear();
            Controls.Clear();
            m_placement.Clear();
            foreach (Control label in ownLabels)
                label.Dispose();
            AutoScrollPosition = new Point(0, 0);
            ResumeLayout();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            m_placement.Remove(e.Control);
            e.Control.Resize -= ChildResize;
            LayoutControls();
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.Resize += ChildResize;
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);
            LayoutControls();
        }

        private void ChildResize(object sender, EventArgs e)
        {
            LayoutControls();
        }

        private void AddOwnLabel(EsriLabel label, int indent, int spaceAbove)
        {
            m_ownLabels.Add(label);
            AddControl(label, indent, spaceAbove);
        }

        private EsriLabel CreateLabel(string text, Color color, FontStyle style, float size)
        {
            EsriLabel label = new EsriLabel();
            label.TabStop = false;
            label.ForeColor = color;
            label.HighlightColor = color;
            label.BackColor = BackColor;
            label.Font = new Font(Font.FontFamily, size, style);
            label.Width = Math.Max(1, ClientSize.Width - 2 * m_margin);
            label.Text = text;
            return label;
        }

        /// <summary>
        /// Places the controls one below the other in the order they were added, each as wide as the
        /// panel less its indent, taking the scroll position into account.
        /// </summary>
        private void LayoutControls()
        {
            if (m_layingOut)
                return;
            m_layingOut = true;
            try
            {
                int y = AutoScrollPosition.Y + m_margin;
                int width = ClientSize.Width;
                foreach (Control control in Controls)
                {
                    Point placement;
                    if (!m_placement.TryGetValue(control, out placement))
                        continue;
                    int left = m_margin + placement.X;
                    control.SetBounds(left + AutoScrollPosition.X, y + placement.Y,
                        Math.Max(1, width - left - m_margin), control.Height);
                    y = control.Bottom + 1;
                }
            }
            finally
            {
                m_layingOut = false;
            }
        }
    }
}
