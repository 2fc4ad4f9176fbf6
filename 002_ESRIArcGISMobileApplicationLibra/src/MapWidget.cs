/*
 * Provides a base for items that draw on and react to input from a MyMap host without being
 * controls themselves. Assigning Map moves the Paint and Resize subscriptions to the new host, so
 * subclasses draw in MapPainted and re-lay out in MapResized. The host's assembly delivers input
 * through the internal SendOn methods, which raise the matching public events via overridable On
 * methods. Focus is kept exclusive across the host's Widgets list, and Dispose unhooks from the
 * host's events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
	[DesignerCategory("code")]
	abstract class MapWidget
	{
		MyMap m_map;
		bool m_visible = true;
		bool m_focused = false;

		/// <summary>
		/// -1 means not yet measured; the getter replaces it on first use while a map is set.
		/// </summary>
		double m_pixelResolutionFactor = -1;

		bool m_canReceiveMouseDown = false;
		bool m_canReceiveMouseUp = false;
		bool m_canReceiveMouseMove = false;

		public MapWidget()
		{
		}

		#region Properties

		/// <summary>
		/// Screen DPI relative to 96, e.g. 192 DPI gives 2.0, for scaling sizes given in 96-DPI
		/// pixels. Without a map it returns 1 and caches nothing.
		/// </summary>
		protected double PixelResolutionFactor
		{
			get
			{
				if (Map == null)
					return 1;

				if (m_pixelResolutionFactor == -1)
				{
					using (Graphics g = Map.CreateGraphics())
					{
						m_pixelResolutionFactor = g.DpiX / 96d;
					}
				}

				return m_pixelResolutionFactor;
			}
		}

		/// <summary>
		/// These three flags are only stored here; nothing in this class reads them.
		/// </summary>
		internal protected bool CanReceiveMouseDown
		{
			get { return m_canReceiveMouseDown; }
			set { m_canReceiveMouseDown = value; }
		}

		internal protected bool CanReceiveMouseUp
		{
			get { return m_canReceiveMouseUp; }
			set { m_canReceiveMouseUp = value; }
		}

		internal protected bool CanReceiveMouseMove
		{
			get { return m_canReceiveMouseMove; }
			set { m_canReceiveMouseMove = value; }
		}

		#endregion

		#region Appearance

		public abstract Rectangle Rectangle { get; }

		public bool Visible
		{
			get { return m_visible; }
			set
			{
				// Assigning the current value returns early, so no repaint is requested.
				if (m_visible == value)
					return;

				m_visible = value;

				OnVisibleChanged();
			}
		}

		protected virtual void OnVisibleChanged()
		{
			// Repaints only the widget's own area; with no map nothing happens.
			if (m_map != null)
				Map.Invalidate(Rectangle);
		}

		#endregion

		#region Focus

		public bool Focused
		{
			get { return m_focused; }
			set
			{
				if (m_focused == value)
					return;

				// Other widgets are cleared first, so LostFocus fires on the previous holder
				// before GotFocus fires here.
				if (value)
				{
					if (m_map != null)
					{
						for (int i = 0; i < m_map.Widgets.Count; i++)
						{
							if (m_map.Widgets[i].Focused)
								m_map.Widgets[i].Focused = false;
						}
					}

					m_focused = true;

					OnGotFocus(EventArgs.Empty);
				}
				else
				{
					m_focused = false;

					OnLostFocus(EventArgs.Empty);
				}
			}
		}

		public void Focus()
		{
			this.Focused = true;
		}

		public event EventHandler GotFocus;
		protected virtual void OnGotFocus(EventArgs e)
		{
			if (GotFocus != null)
				GotFocus(this, e);
		}

		public event EventHandler LostFocus;
		protected virtual void OnLostFocus(EventArgs e)
		{
			if (LostFocus != null)
				LostFocus(this, e);
		}

		#endregion

		#region Map

		public MyMap Map
		{
			get { return m_map; }
			set
			{
				// Unhooking the old map stops it calling into this widget. Reassigning the same
				// map removes and then re-adds the handlers, so they are never attached twice.
				if (m_map != null)
				{
					m_map.Paint -= MapPainted;
					m_map.Resize -= MapResized;
				}

				m_map = value;

				// Runs once m_map holds the new value but before the handlers are attached; the
				// value may be null.
				OnSetMap(EventArgs.Empty);

				if (m_map != null)
				{
					m_map.Paint += MapPainted;
					m_map.Resize += MapResized;
				}
			}
		}

		protected virtual void OnSetMap(EventArgs e)
		{
		}

		protected virtual void MapResized(object sender, EventArgs e)
		{
		}

		protected virtual void MapPainted(object sender, MapPaintEventArgs e)
		{
		}

		#endregion

		#region User actions

		/// <summary>
		/// Lets the host deliver input while OnMouseDown stays protected and overridable.
		/// </summary>
		internal void SendOnMouseDown(MouseEventArgs e)
		{
			OnMouseDown(e);
		}

		public event EventHandler<MouseEventArgs> MouseDown;
		protected virtual void OnMouseDown(MouseEventArgs e)
		{
			if (MouseDown != null)
				MouseDown(this, e);
		}

		internal void SendOnMouseUp(MouseEventArgs e)
		{
			OnMouseUp(e);
		}

		public event EventHandler<MouseEventArgs> MouseUp;
		protected virtual void OnMouseUp(MouseEventArgs e)
		{
			if (MouseUp != null)
				MouseUp(this, e);
		}

		internal void SendOnMouseMove(MouseEventArgs e)
		{
			OnMouseMove(e);
		}

		public event EventHandler<MouseEventArgs> MouseMove;
		protected virtual void OnMouseMove(MouseEventArgs e)
		{
			if (MouseMove != null)
				MouseMove(this, e);
		}

		internal void SendOnKeyDown(KeyEventArgs e)
		{
			OnKeyDown(e);
		}

		public event EventHandler<KeyEventArgs> KeyDown;
		protected virtual void OnKeyDown(KeyEventArgs e)
		{
			if (KeyDown != null)
				KeyDown(this, e);
		}

		internal void SendOnKeyUp(KeyEventArgs e)
		{
			OnKeyUp(e);
		}

		public event EventHandler<KeyEventArgs> KeyUp;
		protected virtual void OnKeyUp(KeyEventArgs e)
		{
			if (KeyUp != null)
				KeyUp(this, e);
		}

		internal void SendOnKeyPress(KeyPressEventArgs e)
		{
			OnKeyPress(e);
		}

		public event EventHandler<KeyPressEventArgs> KeyPress;
		protected virtual void OnKeyPress(KeyPressEventArgs e)
		{
			if (KeyPress != null)
				KeyPress(this, e);
		}

		#endregion

		/// <summary>
		/// Does nothing when no map is set.
		/// </summary>
		public void Invalidate(Rectangle rect)
		{
			if (m_map != null)
				m_map.Invalidate(rect);
		}

		#region Disposal

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only unhooks the handlers; m_map is kept, so Map still returns the host afterwards.
			if (disposing && m_map != null)
			{
				m_map.Paint -= MapPainted;
				m_map.Resize -= MapResized;
			}
		}

		#endregion
	}
}
