/*
 * Flashes geometries on a Map by toggling their drawing from a thread-pool timer. Flash stores the
 * geometries, pen, brush and point size, and sets a counter to twice the requested flash count. It
 * then hooks the map's Paint event and starts the timer. Each tick decrements the counter and
 * repaints the screen area covering all geometries, and MapPaint draws only while the counter is
 * odd, so the geometries appear and vanish on alternate ticks. Because the timer runs off the UI
 * thread, shared fields are accessed under lock(this) and repaints are marshalled through Invoke.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using ESRI.ArcGIS.Mobile.Geometries;

using Point = ESRI.ArcGIS.Mobile.Geometries.Point;

namespace ESRI.ArcGIS.Mobile
{
	internal class GeometryFlasher : IDisposable
	{
		private Map m_map;
		private System.Threading.Timer m_timer;
		private IGeometry[] m_geometryArray;
		private Pen m_pen;
		private SolidBrush m_brush;
		private int m_pointSize;
		private int m_count;
		private bool m_disposed;
		private EventHandler<MapPaintEventArgs> m_paintHandler;
		private MapRefreshHandler m_mapRefreshHandler;
		private delegate void MapRefreshHandler(Rectangle rect);

		public event EventHandler FlashingStarted;
		public event EventHandler FlashingStopped;

    public GeometryFlasher(Map map)
    {
      if (map == null)
        throw new ArgumentNullException("map");

      m_map = map;
      m_paintHandler = new EventHandler<MapPaintEventArgs>(MapPaint);
      m_mapRefreshHandler = new MapRefreshHandler(MapRefresh);
    }

    ~GeometryFlasher()
    {
      Dispose(false);
    }

    public void Flash(Pen pen, SolidBrush brush, int pointSize, int delay, int count, IGeometry[] geometryArray)
    {
      // Invalid arguments return without touching any flash already in progress.
      if (geometryArray == null || geometryArray.Length < 1 || pointSize <= 0 || delay <= 0 || count <= 0)
        return;

      // Ends an earlier flash first, so two timers and paint handlers never run together.
      StopFlashing();

      lock (this)
      {
        m_geometryArray = geometryArray;
        m_pen = pen;
        m_brush = brush;
        m_pointSize = pointSize;
        // One tick shows and the next hides. For count 3 the counter starts at 6, ticks yield
        // 5,4,3,2,1,0, and the odd values 5, 3 and 1 draw, giving three flashes.
        m_count = count << 1;
      }

      m_map.Paint += m_paintHandler;

      if (FlashingStarted != null)
        FlashingStarted(this, EventArgs.Empty);

      // A due time of 0 makes the first visible phase start immediately; later ticks come every
      // delay milliseconds.
      m_timer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimer), this, 0, delay);
    }

    public void StopFlashing()
    {
      if (m_timer != null)
      {
        m_timer.Dispose();
        m_timer = null;

        if (FlashingStopped != null)
          FlashingStopped(this, EventArgs.Empty);

        m_map.Paint -= m_paintHandler;
      }

      int count;
      lock (this)
      {
        count = m_count;
        m_count = 0;
      }

      // An odd counter means the geometries are on screen. The counter has already been zeroed, so
      // this repaint draws nothing and erases them.
      if ((count & 1) != 0)
      {
        Rectangle rect = GetArea();

        if (!rect.IsEmpty)
          MapRefresh(rect);
      }

      lock (this)
      {
        // Cleared only after the final refresh, because GetArea still needs the geometries and
        // pen.
        m_geometryArray = null;
        m_pen = null;
        m_brush = null;
        m_pointSize = 0;
      }
    }

    private void OnTimer(Object state)
    {
      int count;
      lock (this)
      {
        count = --m_count;
      }

      Rectangle rect = GetArea();

      if (!rect.IsEmpty)
        MapRefresh(rect);

      // Reaching zero ends the flash from the timer thread; MapRefresh handles the thread switch.
      if (count <= 0)
        StopFlashing();
    }

    private void MapPaint(object sender, MapPaintEventArgs e)
    {
      int count;
      IGeometry[] geometryArray;

      lock (this)
      {
        count = m_count;
        geometryArray = m_geometryArray;
      }

      // Even counts are the hidden phase.
      if ((count & 1) == 0 || geometryArray == null)
        return;

      for (int i = 0; i < geometryArray.Length; i++)
      {
        IGeometry geometry = geometryArray[i];

        switch (geometry.GeometryType)
        {
          case GeometryType.Point:
            {
              // m_pointSize is in screen pixels and is converted to map units for the ellipse's
              // envelope.
              double size = e.Display.Map.ToMap(m_pointSize);
              Envelope rect = new Envelope(((Point)geometry).Coordinate, size, size);
              e.Display.DrawEllipse(m_pen, m_brush, rect);
            }
            break;

          case GeometryType.Polyline:
            e.Display.DrawPolyline(m_pen, (Polyline)geometry);
            break;

          case GeometryType.Polygon:
            // Polygons and envelopes are only filled with the brush, with no outline.
            e.Display.DrawPolygon((Pen)null, m_brush, (Polygon)geometry);
            break;

          case GeometryType.Envelope:
            e.Display.DrawEnvelope(null, m_brush, (Envelope)geometry);
            break;
        }
      }
    }

    private void MapRefresh(Rectangle rect)
    {
      if (m_map.InvokeRequired)
      {
        // Re-enters this method on the control's thread through the stored delegate.
        m_map.Invoke(m_mapRefreshHandler, new object[] { rect });
      }
      else
      {
        m_map.Invalidate(rect);
        // Update forces the invalidated area to paint now rather than when the message queue gets
        // to it.
        m_map.Update();
      }
    }

    private Rectangle GetArea()
    {
      IGeometry[] geometryArray;
      Pen pen;
      lock (this)
      {
        geometryArray = m_geometryArray;
        pen = m_pen;
      }

      if (geometryArray == null || geometryArray.Length < 1)
        return Rectangle.Empty;

      // The pen width, rounded to whole pixels, pads the area so stroke edges are repainted too.
      int width = pen != null ? Convert.ToInt32(pen.Width) : 0;

      IGeometry geometry = geometryArray[0];
      Envelope envelope = geometry.GetExtent();
      Rectangle rect = m_map.ToClient(envelope);

      switch (geometry.GeometryType)
      {
        case GeometryType.Point:
          // Points are padded by the pen width plus half the point size, with the vertical half
          // rounded up. For pointSize 5 and width 1, the rectangle grows by 3 horizontally and 4
          // vertically on each side.
          rect.Inflate(width + (m_pointSize >> 1), width + ((m_pointSize + 1) >> 1));
          break;

        case GeometryType.Polyline:
          rect.Inflate(width, width);
          break;
      }

      // Unions each remaining geometry's padded client rectangle. Types other than point and
      // polyline get no padding.
      for (int i = 1; i < geometryArray.Length; i++)
      {
        geometry = geometryArray[i];
        envelope = geometry.GetExtent();
        Rectangle inflated = m_map.ToClient(envelope);

        switch (geometry.GeometryType)
        {
          case GeometryType.Point:
            inflated.Inflate(width + (m_pointSize >> 1), width + ((m_pointSize + 1) >> 1));
            break;

          case GeometryType.Polyline:
            inflated.Inflate(width, width);
            break;

          default:
            break;
        }

        rect = Rectangle.Union(rect, inflated);
      }

      return rect;
    }

    #region IDisposable Members

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!m_disposed)
      {
        if (disposing)
        {
          // Stops any running flash so the timer and Paint handler are released.
          StopFlashing();
          m_disposed = true;
        }
      }
    }

    #endregion
  }
}
