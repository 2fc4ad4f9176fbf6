/*
 * Draws a square zoom-in or zoom-out button in the top-right corner of the map. The first OnSetMap
 * sizes the button as 24 units square, 3 units in from the edge and 2 units apart, scaled by
 * PixelResolutionFactor. The zoom-out button is pushed down by one width plus the gap so it sits
 * below the zoom-in button. The screen rectangle is computed lazily from the map's right edge,
 * cached, and cleared when the map resizes. On each map paint the widget draws a rounded white
 * background only while focused, then centers its icon, treating fuchsia pixels as transparent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
  [DesignerCategory("code")]
  internal sealed class ZoomWidget:MapWidget
  {
    internal enum ZoomWidgetType
    {
      ZoomIn,
      ZoomOut
    }

    #region Public Members

    private Pen m_borderPen;
    private SolidBrush m_backgroundBrush;
    private Bitmap m_image;
    private Rectangle m_rectangle = Rectangle.Empty;

    private int m_width, m_height;
    private int m_xOffset, m_yOffset;
    private int m_distanceBetween;

    private ZoomWidgetType m_type;


    #endregion
    #region Public Methods

    public ZoomWidget(ZoomWidgetType type)
    {
      CanReceiveMouseDown = true;
      m_type = type;
      if(m_type == ZoomWidgetType.ZoomIn)
      {
        m_image = ApplicationManager.GetResourceIcon("ZoomIn", IconSize.Small);
      }else if(m_type == ZoomWidgetType.ZoomOut)
      {
        m_image = ApplicationManager.GetResourceIcon("ZoomOut", IconSize.Small);
        // At this point both fields are still zero, so this gives 2; OnSetMap later replaces it,
        // because m_width is still 0 then.
        m_yOffset = m_width+m_yOffset+2;
      }
    }

    protected override void OnSetMap(EventArgs e)
    {
      // A zero width marks the sizes as not yet computed, so later OnSetMap calls keep the first
      // values.
      if (m_width == 0)
      {
        m_width = (int)Math.Floor(24.0 * PixelResolutionFactor);
        m_height = (int)Math.Floor(24.0 * PixelResolutionFactor);
        m_distanceBetween = (int)Math.Floor(2.0 * PixelResolutionFactor);
        m_xOffset = (int)Math.Floor(3.0 * PixelResolutionFactor);
        m_yOffset = (int)Math.Floor(3.0 * PixelResolutionFactor);
        if (m_type == ZoomWidgetType.ZoomOut)
        {
          // With factor 1 the zoom-out button's y is 3 + 24 + 2 = 29, so it starts 2 pixels below
          // the zoom-in button, which spans 3 to 27.
          m_yOffset += m_width + m_distanceBetween;
        }
      }
      base.OnSetMap(e);
    }

    /// <summary>
    /// Returns a rectangle that defines where the widget is drawn
    /// </summary>
    public override Rectangle Rectangle
    {
      get
      {
        if (m_rectangle == Rectangle.Empty)
        {
          // The x position is measured from the map's right edge, for example 240 - 24 - 3 = 213
          // on a 240-pixel-wide map at factor 1.
          m_rectangle = new Rectangle
            (Map.Right - m_width - m_xOffset, m_yOffset, m_width, m_height);
        }
        return m_rectangle;
      }
    }

    private Pen BorderPen
    {
      get
      {
        if (m_borderPen == null)
        {
          m_borderPen = new Pen(Color.Black, 1);
        }
        return m_borderPen;
      }
    }

    private SolidBrush BackgroundBrush
    {
      get
      {
        if (m_backgroundBrush == null)
        {
          m_backgroundBrush = new SolidBrush(Color.White);
        }
        return m_backgroundBrush;
      }
    }

    /// <summary>
    /// Occurs when the map has resized, this forces the widget to recalculate
    /// its position
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void MapResized(object sender, EventArgs e)
    {
      // Clearing the cache makes the next Rectangle read recompute the position from the new map
      // width.
      m_rectangle = Rectangle.Empty;
      base.MapResized(sender, e);
    }

    protected override void OnGotFocus(EventArgs e)
    {
      Invalidate(Rectangle);
      base.OnGotFocus(e);
    }

    protected override void MapPainted(object sender, MapPaintEventArgs e)
    {
      if (!Visible)
        return;

      // Skips work when the repainted area does not touch the button.
      if (!Rectangle.IntersectsWith(e.ClipRectangle))
        return;

      if (m_image == null)
        return;

      if (Focused)
      {
        // Width and height are reduced by one so the one-pixel border stays inside the button's
        // rectangle.
        Utility.DrawRoundedRectangle(e.Graphics, BorderPen, BackgroundBrush, new Rectangle(Rectangle.X, Rectangle.Y,  Rectangle.Width- 1,  Rectangle.Height - 1), new Size(8, 8));
      }

      // Halving the spare space centers the icon; a 16-pixel icon in a 24-pixel button gets an
      // offset of 4.
      int xOffset = (m_width - m_image.Width) >> 1;
      int yOffset = (m_height - m_image.Height) >> 1;

      Rectangle drawRect = new Rectangle(Rectangle.X + xOffset, Rectangle.Y + yOffset,
        m_image.Width, m_image.Height);

      ImageAttributes attr = new ImageAttributes();
      Color transColor = Color.Fuchsia;
      // Using fuchsia for both low and high keys makes exactly that color transparent when the
      // icon is drawn.
      attr.SetColorKey(transColor, transColor);

      e.Graphics.DrawImage(m_image, drawRect, 0, 0, m_image.Width, m_image.Height, GraphicsUnit.Pixel, attr);
  
    }

    protected override void Dispose(bool disposing)
    {
      try
      {
        if (disposing)
        {
          // Only the lazily created pen and brush are released here; base.Dispose runs in finally
          // even if one of these calls throws.
          Utility.DisposeAndClearObject(m_borderPen);
          Utility.DisposeAndClearObject(m_backgroundBrush);
        }
      }
      finally
      {
        base.Dispose(disposing);
      }
    }

    #endregion

  }
}
