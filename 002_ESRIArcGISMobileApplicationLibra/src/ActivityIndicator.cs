/*
 * Two controls are defined here. EsriControl gives its subclasses a cached screen DPI factor, a
 * Text that is never null, a cached Font with a font height measured once per font, and a
 * FontChanged event. ActivityIndicator draws optional centered text above a row of seven dots and
 * moves a highlight back and forth along them. Start launches a background thread that advances
 * m_step every 100 ms and marshals a partial repaint onto the UI thread through Invoke. Stop
 * clears the loop flag, aborts the thread and resets the step. Layout is recomputed in
 * CalculateDimensions whenever text, font or size changes, and painting goes through an off-screen
 * bitmap.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Properties;


namespace ESRI.ArcGIS.Mobile.ApplicationLibrary
{
    /// <summary>
    /// Abstract base control
    /// </summary>
    [DesignerCategory("code")]
    public class EsriControl : System.Windows.Forms.Control
    {
        /// <summary>
        /// Backing field for Text; it stays null until a value is assigned.
        /// </summary>
        private string m_text;
        private Font m_font;
        /// <summary>
        /// A value of -1 means the DPI has not been measured yet; afterwards this holds DpiX / 96,
        /// for example 1.5 at 144 DPI.
        /// </summary>
        private double m_pixelResolutionFactor = -1;
        /// <summary>
        /// A value of -1 means FontHeight must measure again; the Font setter resets it to -1.
        /// </summary>
        private int m_fontHeight = -1;
        private EventHandler fontChanged;

        /// <summary>
        /// Creates a new instance of EsriControl
        /// </summary>
        internal EsriControl()
        {

        }

        /// <summary>
        /// Gets a factor indicating the pixel density of this device relative to the
        /// standard 96 DPI.
        /// </summary>
        protected double PixelResolutionFactor
        {
            get
            {
                // The factor is measured once per instance and reused on every later read.
                if (m_pixelResolutionFactor == -1)
                {
                    // Measured on the screen rather than on this control: under Mono a control's
                    // graphics create its window, which then resizes the control while its
                    // constructor is still running.
                    using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        // For example, a DpiX of 192 gives 2.0, so the 4-pixel sizes in
                        // ActivityIndicator become 8 pixels.
                        m_pixelResolutionFactor = graphics.DpiX / 96.0;
                    }
                }
                return m_pixelResolutionFactor;
            }
        }

        #region "properties"

        public override string Text
        {
            get
            {
                // Like Control.Text, never null: Windows Forms under Mono gives the text to the
                // window it creates for the control, and refuses null.
                return m_text ?? string.Empty;
            }
            set
            {
                // Assigning an equal string raises nothing, so the derived OnTextChanged only
                // recomputes layout and repaints on a real change.
                if (m_text != value)
                {
                    m_text = value;
                    OnTextChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of the text displayed by the control.
        /// </summary>
        /// <returns>The <see cref="T:System.Drawing.Font"></see> to apply to the text displayed by the control. </returns>
        public override Font Font
        {
            get
            {
                // On the first read this copies base.Font, which can be the font inherited from
                // the parent.
                if (m_font == null)
                {
                    m_font = base.Font;
                }
                return m_font;
            }
            set
            {
                if (m_font == value)
                {
                    return;
                }
                // The new font goes to the base, and the cache is cleared so the next get reads it
                // back from base.Font.
                base.Font = value;
                m_font = null;
                // Resetting to -1 makes FontHeight measure again with the new font.
                m_fontHeight = -1;
                // This raises the event explicitly; ActivityIndicator overrides it to recompute
                // layout before subscribers are called.
                OnFontChanged(EventArgs.Empty);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the current font's height, in pixels.
        /// </summary>
        /// <value>The int value indicating in pixels the current font's height.</value>
        protected int FontHeight
        {
            get
            {
                if (m_fontHeight == -1)
                    using (Graphics g = this.CreateGraphics())
                    {
                        // The height of a sample string in this font is measured with this
                        // control's graphics and truncated to whole pixels.
                        m_fontHeight = (int)g.MeasureString(Resources.MeasureFontHeightString, this.Font).Height;
                    }

                return m_fontHeight;
            }
        }

        #endregion

        #region "events"

        /// <summary>
        /// Occurs when the font has changed.
        /// </summary>
        public event System.EventHandler FontChanged
        {
            // Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
            // calls cannot lose a handler.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                fontChanged += value;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                fontChanged -= value;
            }
        }

        /// <summary>
        /// Raises the <see cref="FontChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/></param>
        protected virtual void OnFontChanged(System.EventArgs e)
        {
            if (fontChanged != null)
            {
                fontChanged(this, e);
            }
        }
        #endregion

    }

    /// <summary>
    /// Represents an indicator for an ongoing process
    /// </summary>
    [DesignerCategory("code")]
    sealed class ActivityIndicator : EsriControl
    {
        #region constants

        /// <summary>
        /// Gets or sets the number of full and empty circles that make up this
        /// control
        /// </summary>
        const int m_numDots = 7;

        #endregion

        #region fields

        /// <summary>
        /// Sized to the control when created; OnResize drops it when the size differs, and the next
        /// paint recreates it.
        /// </summary>
        private Bitmap m_offScreenBitmap;
        /// <summary>
        /// Created on first paint from the ForeColor at that moment and kept until Dispose.
        /// </summary>
        private Brush m_textBrush;
        /// <summary>
        /// Fill for the inactive dots, while m_circleBrush2 fills the one dot at m_step.
        /// </summary>
        private Brush m_circleBrush1 = new SolidBrush(SystemColors.Control);
        private Brush m_circleBrush2 = new SolidBrush(SystemColors.Highlight);
        /// <summary>
        /// The BackColor setter disposes and nulls this brush, so the next paint builds one with
        /// the new color.
        /// </summary>
        private Brush m_backgroundBrush;
        /// <summary>
        /// Holds +1 or -1 and flips at either end of the row, so the highlight bounces.
        /// </summary>
        private int m_direction = 1;

        /// <summary>
        /// Index of the highlighted dot, in the range 0 to m_numDots - 1.
        /// </summary>
        private int m_step;

        private readonly int m_circleSize;
        private readonly int m_ySpaceBetween;
        private readonly int m_xCirclePad;

        /// <summary>
        /// One rectangle per dot, filled by CalculateDimensions; each is empty until that method
        /// first runs.
        /// </summary>
        private Rectangle[] m_circleRects = new Rectangle[m_numDots];
        private Thread m_animationThread;
        /// <summary>
        /// Loop condition for Animate: Start sets it before launching the thread, and Stop clears
        /// it.
        /// </summary>
        private bool m_animating;

        /// <summary>
        /// Left as an empty rectangle when Text is empty, so OnPaint skips drawing text.
        /// </summary>
        private Rectangle m_textRect;

        #endregion

        /// <summary>
        /// Constructs and instance of the ActivityIndicator control.
        /// </summary>
        public ActivityIndicator()
        {
            // For example, a factor of 1.5 gives floor(6.0) = 6 pixels for the dot size, the
            // vertical gap and the horizontal gap.
            m_circleSize = (int)Math.Floor(4 * PixelResolutionFactor);
            m_ySpaceBetween = (int)Math.Floor(4 * PixelResolutionFactor);
            m_xCirclePad = (int)Math.Floor(4 * PixelResolutionFactor);
            // This is only a starting height; changing Height raises a resize, which runs
            // CalculateDimensions and grows the control if the content needs more room.
            this.Height = 30;
            this.TabStop = false;
            // The control stays hidden until Start is called.
            this.Visible = false;
        }


        public void Start()
        {
            // A second Start while animating returns at once, so only one animation thread runs.
            if (m_animating)
            {
                return;
            }
            // Any earlier thread is ended before its reference is replaced.
            SafeAbortAnimationThread();
            m_animationThread = new Thread(Animate);
            m_animationThread.Priority = ThreadPriority.Normal;
            // The flag is set before the thread starts, so the loop in Animate does not exit on
            // its first check.
            m_animating = true;
            this.Visible = true;
            m_animationThread.Start();
        }

        public void Stop()
        {
            // First hide the control, then clear the flag so the loop ends, then abort the thread.
            this.Visible = false;
            m_animating = false;
            SafeAbortAnimationThread();
            // Resetting the step means the next Start lights dot 1 on its first tick, because at
            // step 0 the direction becomes +1.
            m_step = 0;
        }

        private void SafeAbortAnimationThread()
        {
            if (m_animationThread == null)
            {
                return; //If there's no thread, there's nothing to see here.
            }
            try
            {
                // A ThreadStateException from Abort is swallowed, so Stop and Dispose can
                // continue.
                m_animationThread.Abort();
            }
            catch (ThreadStateException)
            { }
        }

        private void Animate()
        {
            // The delegate is created once and reused for every Invoke.
            EventHandler safeRefresh = SafeRefreshDots;
            while (m_animating)
            {
                // This gives about ten steps per second.
                Thread.Sleep(100);
                // Trace of the steps: 1, 2, …, 6, then 5, 4, …, 0, then 1 again, because the
                // direction flips exactly at index 6 and index 0.
                if (m_step == m_numDots - 1)
                {
                    m_direction = -1;
                }
                else if (m_step == 0)
                {
                    m_direction = 1;
                }
                m_step += m_direction;
                try
                {
                    // Invoke runs the repaint on the UI thread and blocks until it finishes; an
                    // InvalidOperationException, such as having no window handle, ends the loop
                    // and the thread.
                    this.Invoke(safeRefresh);
                }
                catch (InvalidOperationException)
                {
                    break;
                }
            }
        }

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // The old brush is released here; BackgroundBrush rebuilds it lazily from the new
                // color.
                if (m_backgroundBrush != null)
                {
                    m_backgroundBrush.Dispose();
                } m_backgroundBrush = null;
                base.BackColor = value;
            }
        } // BackColor property

        /// <summary>
        /// Stacks the content from top to bottom as gap, text, gap, dots, gap. Example at factor 1
        /// with no text: the needed height is 4+4+4+4 = 16 and circleTop is 8. With Height 30, the
        /// adjustment is floor(14/2) = 7, so circleTop becomes 15. The row width is 7*(4+4)-4 = 52,
        /// so at Width 100 the dots start at x = 24, 32, …, 72.
        /// </summary>
        private void CalculateDimensions()
        {
            int circleTop = 0;

            int y = this.ClientRectangle.Height;
            int heightNeeded = m_ySpaceBetween;

            // Calculate the necessary height of the control
            m_textRect = new Rectangle();
            // The Text getter never returns null, so only the empty case has to be excluded here.
            if (!string.IsNullOrEmpty(Text))
            {
                m_textRect.X = 0;
                m_textRect.Width = this.Width;
                m_textRect.Y = heightNeeded;
                // The text height comes from TextRenderingHelper for this text at the full control
                // width, centered.
                m_textRect.Height =
                    TextRenderingHelper.GetTextHeight(this.Font,
                    this.Width, this.Text, StringAlignment.Center);

                heightNeeded += m_textRect.Height;
            }
            heightNeeded += m_ySpaceBetween;
            circleTop = heightNeeded;
            heightNeeded += m_circleSize;
            heightNeeded += m_ySpaceBetween;

            // When the control is too short, setting Height raises a resize, and that recomputes
            // the layout with enough room.
            if (y < heightNeeded)
            {
                this.Height = (int)heightNeeded;
            }
            else
            {
                // Spare height is split evenly above and below, which centers the text and dots
                // vertically.
                int adjustment =
                    (int)Math.Floor(((double)this.Height - (double)heightNeeded) / 2.0);
                m_textRect.Y += adjustment;
                circleTop += adjustment;
            }

            // Calculate the individual circle rects
            int width = m_numDots * (m_circleSize + m_xCirclePad);
            width -= m_xCirclePad;
            // The row of dots is centered horizontally; this value is negative when the control is
            // narrower than the row.
            int xTop = (this.Width - width) / 2;
            for (int i = 0; i < m_numDots; i++)
            {
                m_circleRects[i] =
                    new Rectangle(xTop, circleTop, m_circleSize, m_circleSize);
                xTop += m_circleSize + m_xCirclePad;
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            // Layout is recomputed before base raises FontChanged, so subscribers see the new
            // geometry.
            CalculateDimensions();
            base.OnFontChanged(e);
        }

        private Bitmap OffScreenBitmap
        {
            get
            {
                if (m_offScreenBitmap == null)
                {
                    // The bitmap takes the control's size at the moment it is created.
                    m_offScreenBitmap = new Bitmap(Width, Height);
                }
                return m_offScreenBitmap;
            }
        }

        private Brush TextBrush
        {
            get
            {
                if (m_textBrush == null)
                {
                    m_textBrush = new SolidBrush(this.ForeColor);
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
                    m_backgroundBrush = new SolidBrush(this.BackColor);
                }
                return m_backgroundBrush;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // New text changes the needed height, so the layout is recomputed and then the whole
            // control is repainted.
            CalculateDimensions();
            this.Invalidate();

            base.OnTextChanged(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The bitmap is replaced only when the size actually differs; a resize to the same
            // size keeps it.
            if (m_offScreenBitmap != null)
            {
                if (m_offScreenBitmap.Width != Width || m_offScreenBitmap.Height != Height)
                {
                    m_offScreenBitmap.Dispose();
                    m_offScreenBitmap = null;
                }
            }
            // A new width re-centers the dots and changes how the text wraps.
            CalculateDimensions();
        }

        /// <summary>
        /// Invalidates the union of the newly lit dot and the previous one. For example, at step 3
        /// with direction +1 the union covers dots 2 and 3.
        /// </summary>
        private void SafeRefreshDots(object sender, EventArgs args)
        {
            try
            {
                int x1 = m_step;
                int x2 = m_step + m_direction * -1;
                // When the previous index would fall outside 0 to 6, only the current dot is
                // redrawn.
                if (x2 < 0 || x2 >= m_numDots)
                {
                    x2 = x1;
                }
                Rectangle r = Rectangle.Union(m_circleRects[x1], m_circleRects[x2]);
                r.Width += 1;
                r.Height += 1;
                this.Invalidate(r);
                // Update paints the invalid area right away instead of waiting for the message
                // queue.
                this.Update();
            }
            catch (ObjectDisposedException) { }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Each paint redraws only the clip area into the off-screen bitmap; pixels outside the
            // clip keep their earlier content.
            Graphics g = Graphics.FromImage(OffScreenBitmap);
            g.FillRectangle(BackgroundBrush, e.ClipRectangle);
            if (m_textRect.IntersectsWith(e.ClipRectangle) &&
                !string.IsNullOrEmpty(this.Text))
            {
                StringFormat strFormat = new StringFormat();
                strFormat.Alignment = StringAlignment.Center;
                g.DrawString(Text, Font, TextBrush, m_textRect, strFormat);
            }
            for (int i = 0; i < m_numDots; i++)
            {
                Rectangle r = m_circleRects[i];
                if (r.IntersectsWith(e.ClipRectangle))
                {
                    Brush circleBrush = i == m_step ? m_circleBrush2 : m_circleBrush1;
                    g.FillEllipse(circleBrush, r);
                }
            }
            // Using the clip rectangle as both source and destination copies that area one to one
            // onto the screen.
            e.Graphics.DrawImage(
              OffScreenBitmap, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
            g.Dispose();
        }

        /// <devdoc>
        ///    <para>
        ///       Paints the background of the control.
        ///    </para>
        /// </devdoc>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Release resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // On the finalizer path this returns before releasing the brushes, bitmap or thread,
            // and before calling base.Dispose.
            if (!disposing)
            {
                return;
            }
            try
            {
                Utility.DisposeAndClearObject(m_textBrush);
                Utility.DisposeAndClearObject(m_backgroundBrush);
                Utility.DisposeAndClearObject(m_offScreenBitmap);
                Utility.DisposeAndClearObject(m_circleBrush1);
                Utility.DisposeAndClearObject(m_circleBrush2);
                // The animation thread is ended during disposal whether or not Stop was called.
                SafeAbortAnimationThread();
            }
            finally
            {
                // Base disposal runs even if a step above throws.
                base.Dispose(disposing);
            }
        }

    }
}
