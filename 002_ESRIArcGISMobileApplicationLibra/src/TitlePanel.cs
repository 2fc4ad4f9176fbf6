/*
 * Draws a page's title bar into an off-screen bitmap. It paints a gradient, the owning page's
 * small icon and the Text. While the GPS connection is open, it also draws the fix status
 * right-aligned, then a bottom border, and copies the bitmap to the screen. On its first real
 * paint with a project loaded, it subscribes to the GPS connection's opened, closed and changed
 * events. Those handlers marshal updates to the UI thread with BeginInvoke. They go through
 * GpsText, which repaints only when the text actually changes. Dispose releases the cached drawing
 * objects and removes the subscriptions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Threading;

using ESRI.ArcGIS.Mobile.Gps;

using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    [DesignerCategory("code")]
    public sealed class TitlePanel : EsriControl
    {
        #region private members

        /// <summary>
        /// A bit mask tested against GpsChangeType: a change value of 33 gives 33 &amp; 32 = 32 and
        /// counts as a fix status change, while 1 gives 0 and is ignored.
        /// </summary>
        private const int FixStatusChangeFlag = 32;

        /// <summary>
        /// Sized to the control on first use and dropped by OnResize when the size changes.
        /// </summary>
        private Bitmap m_offScreenBitmap;

        private SolidBrush m_textBrush;
        private SolidBrush m_backgroundBrush;

        /// <summary>
        /// Vertical text offset, recomputed on every resize.
        /// </summary>
        private int m_yOffset;
        private int m_xOffset;
        private int m_lineWidth;

        /// <summary>
        /// Set once by AttachToGpsConnection. It prevents repeated subscription and tells Dispose
        /// whether to unsubscribe.
        /// </summary>
        private bool m_attachedToGpsConnection;

        private Pen m_blackPen;

        private readonly string m_gpsOffText = String.Empty;
        private string m_gpsText = String.Empty;

        #endregion // private members

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TitlePanel"/> class.
        /// </summary>
        internal TitlePanel()
        {
            BackColor = SystemColors.Control;

            TabStop = false;

            // Scales with the display: a PixelResolutionFactor of 2 gives a 6-pixel horizontal
            // margin and a 2-pixel border line.
            m_xOffset = (int)Math.Floor(3 * PixelResolutionFactor);
            m_lineWidth = (int)Math.Floor(1 * PixelResolutionFactor);
        }

        #endregion // constructor

        #region event handlers

        /// <summary>
        /// GPS events may be raised off the UI thread, so the text change is marshalled with
        /// BeginInvoke before it touches the control. Under Mono a closed dialog's window is
        /// destroyed while its panel stays subscribed; such a panel has nothing to update.
        /// </summary>
        private void GpsConnectionClosed(object sender, EventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke(new ThreadStart(delegate() { GpsText = m_gpsOffText; }));
        }

        private void GpsConnectionOpened(object sender, EventArgs e)
        {
            if (IsHandleCreated)
                BeginInvoke(new ThreadStart(delegate() { UpdateGpsFixStatusString(); }));
        }

        private void GpsChanged(object sender, EventArgs e)
        {
            // The change type is read from the connection, not from the event arguments, and the
            // handler queues an update only when the fix status bit is set and a window handle
            // exists.
            if (((int)ApplicationManager.Gps.Connection.GpsChangeType & FixStatusChangeFlag) == FixStatusChangeFlag && IsHandleCreated)
            {
                BeginInvoke(new ThreadStart(delegate() { UpdateGpsFixStatusString(); }));
            }
        }

        private void UpdateGpsFixStatusString()
        {
            // NoFix, Unknown and any status not listed here all fall through to the NoFix resource
            // text.
            String fixStatusString = Resources.NoFix;

            switch (ApplicationManager.Gps.Connection.FixStatus)
            {
                case GpsFixStatus.DifferentialGPS:
                    fixStatusString = Resources.DGPS;
                    break;
                case GpsFixStatus.Float_RTK:
                    fixStatusString = Resources.FLOAT;
                    break;
                case GpsFixStatus.GPS:
                    fixStatusString = Resources.GPS;
                    break;
                case GpsFixStatus.PPS:
                    fixStatusString = Resources.PPS;
                    break;
                case GpsFixStatus.RTK:
                    fixStatusString = Resources.RTK;
                    break;
                case GpsFixStatus.Estimated:
                    fixStatusString = Resources.EST;
                    break;
                case GpsFixStatus.NoFix:
                case GpsFixStatus.Unknown:
                default:
                    fixStatusString = Resources.NoFix;
                    break;
            }
            GpsText = fixStatusString;
        }

        private String GpsText
        {
            get
            {
                return m_gpsText;
            }
            set
            {
                // Invalidating only on a real change keeps repeated GPS events with the same
                // status from forcing repaints.
                if (m_gpsText != value)
                {
                    m_gpsText = value;
                    Invalidate();
                }
            }
        }

        #endregion // event handlers

        #region private properties

        private Bitmap OffScreenBitmap
        {
            get
            {
                if (m_offScreenBitmap == null)
                {
                    // Created at the current size; OnResize disposes and clears it when the size
                    // changes, so the next access rebuilds it.
                    m_offScreenBitmap = new Bitmap(Width, Height);
                }
                return m_offScreenBitmap;
            }
        }

        private Pen BlackPen
        {
            get
            {
                if (m_blackPen == null)
                {
                    m_blackPen = new Pen(Color.Black);
                    // Width comes from m_lineWidth, so it follows the constructor's resolution
                    // scaling.
                    m_blackPen.Width = m_lineWidth;
                }
                return m_blackPen;
            }
        }

        private Brush TextBrush
        {
            get
            {
                if (m_textBrush == null)
                {
                    m_textBrush = new SolidBrush(ForeColor);
                }
                return m_textBrush;
            }
        }

        private Brush BackgroundBrush
        {
            get
            {
                if (m_backgroundBrush == null)
                {
                    m_backgroundBrush = new SolidBrush(BackColor);
                }
                return m_backgroundBrush;
            }
        }

        private bool DesignMode
        {
            get
            {
                // True only when the control is sited on a design surface.
                return (this.Site != null && this.Site.DesignMode);
            }
        }

        #endregion // private properties

        #region protected overridden methods

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // A bitmap already matching the new size is kept.
            if (m_offScreenBitmap != null)
            {
                if (m_offScreenBitmap.Width != Width || m_offScreenBitmap.Height != Height)
                {
                    m_offScreenBitmap.Dispose();
                    m_offScreenBitmap = null;
                }
            }

            // this offset centers the text vertically
            int cliArea = Height - FontHeight;
            // Half the space left after the font height: a 24-pixel panel with a 14-pixel font
            // gives (24 - 14) >> 1 = 5.
            m_yOffset = cliArea >> 1;
        }

        #endregion // protected overridden methods

        #region private methods

        /// <summary>
        /// Called from OnPaint. It stores the initial text on the field, not through GpsText, so no
        /// further Invalidate is requested from inside the paint.
        /// </summary>
        private void AttachToGpsConnection()
        {
            ApplicationManager.Gps.Connection.GpsOpened += GpsConnectionOpened;
            ApplicationManager.Gps.Connection.GpsClosed += GpsConnectionClosed;
            ApplicationManager.Gps.Connection.GpsChanged += GpsChanged;
            m_attachedToGpsConnection = true;

            if (ApplicationManager.Gps.Connection.IsOpen)
            {
                UpdateGpsFixStatusString();
            }
            else
            {
                m_gpsText = m_gpsOffText;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();

            base.OnTextChanged(e);
        }

        #endregion // private methods

        /// <summary>
        /// Subscription waits for the first non-design paint that has both a project and a GPS
        /// connection.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!DesignMode && ProjectManager.Project != null && ApplicationManager.Gps.Connection != null && !m_attachedToGpsConnection)
            {
                AttachToGpsConnection();
            }

            using (Graphics offScreenGraphics = Graphics.FromImage(OffScreenBitmap))
            {
                // In a designer only the background is filled and copied, so no GPS or page state
                // is touched.
                if (DesignMode)
                {
                    offScreenGraphics.FillRectangle(BackgroundBrush, ClientRectangle);
                    e.Graphics.DrawImage(OffScreenBitmap, 0, 0);
                    return;
                }

                Utility.CustomGradientFillVertical3(offScreenGraphics, ClientRectangle, BackColor);
                
                int x = 0;
                
                // draw icon
                if (TopLevelControl is PageBase)
                {
                    Bitmap titleImage = ((PageBase)TopLevelControl).SmallIcon;

                    if (titleImage != null)
                    {
                        ImageAttributes imageAttr = new ImageAttributes();
                        // The icon's top-left pixel becomes the transparent color, so that color
                        // is dropped wherever it appears in the icon.
                        Color c = titleImage.GetPixel(0, 0);
                        imageAttr.SetColorKey(c, c);

                        // Half the leftover space, clamped to 0: a 24-pixel panel and a 16-pixel
                        // icon give 4.
                        int iconOffset = (Height - titleImage.Width) >> 1;
                        if (iconOffset < 0)
                            iconOffset = 0;

                        Rectangle drawingRect = new Rectangle(m_xOffset + x, iconOffset, titleImage.Width, titleImage.Height);
                        offScreenGraphics.DrawImage(titleImage, drawingRect, 0, 0, titleImage.Width,
                                                    titleImage.Height, GraphicsUnit.Pixel, imageAttr);
                        // Moves the text start past the icon plus one margin.
                        x += titleImage.Width + m_xOffset;

                        titleImage = null;
                    }
                }

                // Draw text
                offScreenGraphics.DrawString(Text,
                                             Font,
                                             TextBrush,
                                             m_xOffset + x,
                                             m_yOffset);
                // The status is drawn only while the connection is open, so after GpsClosed it
                // disappears on the next paint.
                if (!DesignMode && m_attachedToGpsConnection && ApplicationManager.Gps.Connection.IsOpen)
                {
                    // draw GPS status
                    float gpsTextWidth = offScreenGraphics.MeasureString(GpsText, Font).Width;
                    // Right-aligns with two margins: a 240-pixel panel, 30-pixel text and a
                    // 3-pixel margin give x = 204.
                    float drawX = ClientRectangle.Width - gpsTextWidth - m_xOffset - m_xOffset;
                    offScreenGraphics.DrawString(GpsText,
                                             Font,
                                             TextBrush,
                                             drawX,
                                             m_yOffset);
                    
                }
                // Draw border
                offScreenGraphics.DrawLine(BlackPen, ClientRectangle.X, ClientRectangle.Bottom - 1, ClientRectangle.Right - 1, ClientRectangle.Bottom - 1);
                // One copy to the screen after all drawing, so partial frames are not shown.
                e.Graphics.DrawImage(OffScreenBitmap, 0, 0);
            }
            
        }

        /// <summary>
        /// Left empty because OnPaint covers the whole client area with the off-screen bitmap.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
                return;

            try
            {
                Utility.DisposeAndClearObject(m_textBrush);
                Utility.DisposeAndClearObject(m_backgroundBrush);
                Utility.DisposeAndClearObject(m_blackPen);
                Utility.DisposeAndClearObject(m_offScreenBitmap);

                // Unsubscribes only if subscription happened and the connection still exists,
                // since the handlers were attached to that connection.
                if (m_attachedToGpsConnection && ApplicationManager.Gps.Connection != null)
                {
                    ApplicationManager.Gps.Connection.GpsOpened -= GpsConnectionOpened;
                    ApplicationManager.Gps.Connection.GpsClosed -= GpsConnectionClosed;
                    ApplicationManager.Gps.Connection.GpsChanged -= GpsChanged;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
