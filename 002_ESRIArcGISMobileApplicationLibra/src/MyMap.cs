/*
 * A map that owns an ordered list of widgets and routes input to them before the map handles it.
 * Each mouse and key override walks the list in order and hands the event to the first eligible
 * widget, then returns without calling the base handler. If no widget qualifies, the map handles
 * the event as usual.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    class MyMap : Map
    {
        /// <summary>
        /// Exposed directly through Widgets, so callers add and remove widgets, and list order sets
        /// routing priority.
        /// </summary>
        private List<MapWidget> m_widgets = new List<MapWidget>();

        public MyMap()
            : base()
        { }

        public List<MapWidget> Widgets
        { get { return m_widgets; } }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            for (int i = 0; i < m_widgets.Count; i++)
            {
                // Mouse-down needs only visibility, willingness and a hit. For example, if two
                // visible widgets both contain (10, 20), the one earlier in the list gets the
                // event.
                if (m_widgets[i].Visible && m_widgets[i].CanReceiveMouseDown)
                {
                    if (m_widgets[i].Rectangle.Contains(e.X, e.Y))
                    {
                        m_widgets[i].SendOnMouseDown(e);
                        return;
                    }
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            for (int i = 0; i < m_widgets.Count; i++)
            {
                // Mouse-up and mouse-move also require the widget to be focused and to contain the
                // point.
                if (m_widgets[i].Visible && m_widgets[i].CanReceiveMouseUp && m_widgets[i].Focused)
                {
                    if (m_widgets[i].Rectangle.Contains(e.X, e.Y))
                    {
                        m_widgets[i].SendOnMouseUp(e);
                        return;
                    }
                }
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            for (int i = 0; i < m_widgets.Count; i++)
            {
                if (m_widgets[i].Visible && m_widgets[i].CanReceiveMouseMove && m_widgets[i].Focused)
                {
                    if (m_widgets[i].Rectangle.Contains(e.X, e.Y))
                    {
                        m_widgets[i].SendOnMouseMove(e);
                        return;
                    }
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            for (int i = 0; i < m_widgets.Count; i++)
            {
                // Key events go to the first visible focused widget whatever the pointer position.
                if (m_widgets[i].Visible && m_widgets[i].Focused)
                {
                    m_widgets[i].SendOnKeyDown(e);
                    return;
                }
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            for (int i = 0; i < m_widgets.Count; i++)
            {
                if (m_widgets[i].Visible && m_widgets[i].Focused)
                {
                    m_widgets[i].SendOnKeyUp(e);
                    return;
                }
            }

            base.OnKeyUp(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            for (int i = 0; i < m_widgets.Count; i++)
            {
                if (m_widgets[i].Visible && m_widgets[i].Focused)
                {
                    m_widgets[i].SendOnKeyPress(e);
                    return;
                }
            }

            base.OnKeyPress(e);
        }
    }
}
