using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Text;
using Cognex.Utilities.Properties;
using System.Globalization;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// Class used to provide a custom brightness/contrast adjustment bar.  Same as the
    /// BrightnessLevelBar but with extended customization, and using designer serialization.
    /// </summary>
    public class CustomBrightnessLevelBar : Control
    {
        /// <summary>
        /// Choices between differnt cursor styles that can be used.
        /// </summary>
        public enum CursorStyleValue
        {
            /// <summary>
            /// Draw a large style cursor.
            /// </summary>
            Large,
            /// <summary>
            /// Draw a small style cursor.
            /// </summary>
            Small,
            /// <summary>
            /// Draw a thin style cursor.
            /// </summary>
            Thin,
            /// <summary>
            /// Draw a line style cursor.
            /// </summary>
            Line,
            /// <summary>
            /// Use the sketch settings to draw the cursor.
            /// </summary>
            Sketch,
            /// <summary>
            /// Do not draw a cursor.
            /// </summary>
            None,
            Triangle = Small,
        };

        #region CustomProperties
        /// <summary>
        /// Gets or sets the cursor style.
        /// </summary>
        /// <value>The cursor style value.</value>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Custom")]
        [Description("Cursors can be a large or small style.")]
        [DefaultValue(CursorStyleValue.Large)]
        public CursorStyleValue CursorStyle
        {
            get { return cursorStyle_; }
            set
            {
                if (value != cursorStyle_)
                {
                    cursorStyle_ = value;
                    Bitmap cursorStyle = null;
                    switch (CursorStyle)
                    {
                        case CursorStyleValue.Large: cursorStyle = Resources.sliderwd; break;
                        case CursorStyleValue.Small: cursorStyle = Resources.slidersm; break;
                        case CursorStyleValue.Thin: cursorStyle = Resources.slider; break;
                        case CursorStyleValue.Line: cursorStyle = Resources.sliderln; break;
                        default: break;
                    }

                    BrightnessLevelBar newbar;
                    if (cursorStyle == null)
                        newbar = new BrightnessLevelBar(CursorWidth, CursorHeight);
                    else
                        newbar = new BrightnessLevelBar(cursorStyle, ColumnScale);

                    newbar.SpecularAngle = bar_.SpecularAngle;
                    newbar.RangeMin = bar_.RangeMin;
                    newbar.RangeMax = bar_.RangeMax;
                    newbar.Value = bar_.Value;
                    newbar.Ticks = bar_.Ticks;
                    newbar.CursorCenterOffset = CursorCenterOffset;
                    newbar.ShowCursors = showCursors_ && CursorStyle != CursorStyleValue.None;

                    bar_.Dispose();
                    bar_ = newbar;

                    Invalidate();
                }
            }
        }

        private CursorStyleValue cursorStyle_ = CursorStyleValue.Large;

        /// <summary>
        /// Gets or sets a value indicating whether [show cursors].
        /// </summary>
        /// <value><c>true</c> if [show cursors]; otherwise, <c>false</c>.</value>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Custom")]
        [Description("Cursors can be hidden or drawn")]
        [DefaultValue(true)]
        public bool ShowCursors
        {
            get { return showCursors_; }
            set
            {
                if (value != showCursors_)
                {
                    showCursors_ = value;
                    bar_.ShowCursors = value && CursorStyle != CursorStyleValue.None;
                    Invalidate();
                }
            }
        }

        private bool showCursors_ = true;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is locked.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is locked; otherwise, <c>false</c>.
        /// </value>
        [Browsable(true)]
        public bool Locked
        {
            get { return locked_; }
            set { locked_ = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether tool tip is drawn
        /// </summary>
        /// <value>
        /// 	<c>true</c> if shows the tool tip; otherwise, <c>false</c>.
        /// </value>
        [Browsable(true)]
        public bool ShowToolTip
        {
            get { return showToolTip_; }
            set { showToolTip_ = value; }
        }

        private bool showToolTip_;

        /// <summary>
        /// Gets or sets a value indicating whether cursor text is drawn
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the text will be drawn; otherwise, <c>false</c>.
        /// </value>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Custom")]
        [Description("The text label can be hidden or drawn")]
        [DefaultValue(true)]
        public bool ShowText
        {
            get { return showText_; }
            set
            {
                if (value != showText_)
                {
                    showText_ = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the cursor that will be drawn if using the sketch type.
        /// </summary>
        /// <value>
        /// The width of the cursor, in pixels
        /// </value>
        [Category("Custom")]
        [Description("Cursor width for the sketch type")]
        [DefaultValue(19)]
        public int CursorWidth
        {
            get { return cursorWidth_; }
            set
            {
                if (cursorWidth_ != value)
                {
                    cursorWidth_ = value;

                    // Force re-creation of the bar if using the sketch type.
                    if (CursorStyle == CursorStyleValue.Sketch)
                    {
                        cursorStyle_ = CursorStyleValue.None;
                        CursorStyle = CursorStyleValue.Sketch;
                    }
                }
            }
        }

        private int cursorWidth_ = 19;

        /// <summary>
        /// Gets or sets the height of the cursor that will be drawn if using the sketch type.
        /// </summary>
        /// <value>
        /// The height of the cursor, in pixels
        /// </value>
        [Category("Custom")]
        [Description("Cursor height for the sketch type")]
        [DefaultValue(19)]
        public int CursorHeight
        {
            get { return cursorHeight_; }
            set
            {
                if (cursorHeight_ != value)
                {
                    cursorHeight_ = value;

                    // Force re-creation of the bar if using the sketch type.
                    if (CursorStyle == CursorStyleValue.Sketch)
                    {
                        cursorStyle_ = CursorStyleValue.None;
                        CursorStyle = CursorStyleValue.Sketch;
                    }
                }
            }
        }

        private int cursorHeight_ = 19;

        /// <summary>
        /// Gets or sets the scale applied to the tool tip value display.
        /// </summary>
        /// <value>The tool tip label scale.</value>
        /// <remarks>Default is 100, to display percentage.</remarks>
        [Category("Custom")]
        [Description("Scale Factor for the tooltip.")]
        [DefaultValue(100)]
        public int ToolTipScale
        {
            get { return toolTipScale_; }
            set { toolTipScale_ = value; }
        }

        private int toolTipScale_ = 100;
        #endregion

        #region BrightnessLevelBar Properties
        /// <summary>
        /// Gets or sets the number of tick marks on the column
        /// </summary>
        [Category("Custom")]
        [Description("Number of tick marks on the column")]
        [DefaultValue(5)]
        public int Ticks
        {
            get { return bar_.Ticks; }
            set
            {
                bar_.Ticks = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets value associated with the 1st tick accessible to the cursor
        /// </summary>
        [Category("Custom")]
        [Description("Value associated with the 1st tick accessible to the cursor")]
        [DefaultValue(0f)]
        public float RangeMin
        {
            get { return bar_.RangeMin; }
            set
            {
                bar_.RangeMin = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets value associated with the last tick accessible to the cursor
        /// </summary>
        [Category("Custom")]
        [Description("Value associated with the last tick accessible to the cursor")]
        [DefaultValue(1.0f)]
        public float RangeMax
        {
            get { return bar_.RangeMax; }
            set
            {
                bar_.RangeMax = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets value associated with the cursor
        /// </summary>
        [Category("Custom")]
        [Description("Value associated with the cursor")]
        [DefaultValue(0.5d)]
        public double Value
        {
            get { return bar_.Value; }
            set
            {
                bar_.Value = value;
                Invalidate();
                OnValueChanged();
            }
        }

        /// <summary>
        /// Occurs when the value associated with the cursor of this control is changed.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        protected virtual void OnValueChanged()
        {
            if (ValueChanged != null)
            {
                ValueChanged.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// The underlying bar that performs drawing and tracking.
        /// </summary>
        private BrightnessLevelBar bar_;

        /// <summary>
        /// Used to create tooltips.
        /// </summary>
        private ToolTip tip_ = new ToolTip();

        /// <summary>
        /// If true, the cursor is locked (not movable)
        /// </summary>
        private bool locked_;

        /// <summary>
        /// Defines which alignment will be used for the text.
        /// </summary>
        private ContentAlignment textAlign_ = ContentAlignment.TopLeft;

        /// <summary>
        /// Boolean value for showing the text.
        /// </summary>
        private bool showText_ = true;

        /// <summary>
        /// Initializes a new instance of the CustomBrightnessLevelBar class using the
        /// thin light slider image for its cursor.
        /// </summary>
        public CustomBrightnessLevelBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                 | ControlStyles.AllPaintingInWmPaint
                 | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();

            bar_ = new BrightnessLevelBar(Resources.sliderwd);
            bar_.SpecularAngle = 55.0f;
            bar_.RangeMin = 0;
            bar_.RangeMax = 1.0f;
            bar_.Value = 0.5;
            bar_.Ticks = 5;
            bar_.CursorCenterOffset = CursorCenterOffset;
            bar_.ShowCursors = true;
        }

        /// <summary>
        /// Cleans up Unmanaged Resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bar_.Dispose();
                tip_.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the scale to apply to the cursor style being used.
        /// </summary>
        public float ColumnScale
        {
            get
            {
                switch (CursorStyle)
                {
                    case CursorStyleValue.Large: return 1.0f / 3.0f;
                    case CursorStyleValue.Small: return 2.0f / 3.0f;
                    case CursorStyleValue.Thin: return 13.0f / 30.0f;
                    case CursorStyleValue.Line: return 2.0f / 3.0f;
                    case CursorStyleValue.Sketch: return 2.0f / 3.0f;
                    case CursorStyleValue.None: return 0.0f;
                    default: break;
                }
                return 0.0f;
            }
        }

        /// <summary>
        /// Gets the cursor center offset for the cursor style being used.
        /// </summary>
        public PointF CursorCenterOffset
        {
            get
            {
                switch (CursorStyle)
                {
                    case CursorStyleValue.Large:
                    case CursorStyleValue.Small:
                    case CursorStyleValue.Thin:
                    case CursorStyleValue.Line: return new PointF(-0.5f, -2.0f);

                    case CursorStyleValue.None:
                    case CursorStyleValue.Sketch:
                    default:
                        break;
                }
                return new PointF(0.0f, 0.0f);
            }
        }

        /// <summary>
        /// Gets the height required to display the control.
        /// </summary>
        private int FixedHeight
        {
            get
            {
                int cursorHeight = bar_.CursorHeight;
                int offset = (int)Math.Ceiling((float)(bar_.ColumnHeight + bar_.TickHeight + cursorHeight) / 2.0f);
                Size textHeight = TextRenderer.MeasureText(Text, Font);

                return Padding.Vertical + Math.Max(cursorHeight, (textHeight.Height + offset + 3));
            }
        }

        /// <summary>
        /// Sets ClientSizeCore (Required for design-time size processing)
        /// </summary>
        protected override void SetClientSizeCore(int x, int y)
        {
            base.SetClientSizeCore(x, this.FixedHeight);
        }

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        /// <value>The text that is to be shown.</value>
        [DefaultValue("")]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (value != Text)
                {
                    base.Text = value;
                    base.SetClientSizeCore(ClientSize.Width, FixedHeight);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text align.
        /// </summary>
        /// <value>The text align.</value>
        [DefaultValue(typeof(ContentAlignment), "TopLeft")]
        public ContentAlignment TextAlign
        {
            get { return textAlign_; }
            set
            {
                if (value != textAlign_)
                {
                    textAlign_ = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseMove"/> event.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Boolean showTip = (showToolTip_) && (bar_.Tracking || (!bar_.DrawingRect.IsEmpty && bar_.IsHit(new Point(e.X, e.Y))));

            if (bar_.Tracking)
            {
                double prevBarValue = bar_.Value;
                bar_.UpdateTrackingValues(e.X);
                if (bar_.Value != prevBarValue)
                {
                    OnValueChanged();
                    Invalidate();
                }
            }

            if (showTip)
            {
                tip_.Active = true;
                tip_.InitialDelay = 0;
                string text = (Math.Round(bar_.Value * toolTipScale_)).ToString(CultureInfo.CurrentUICulture);
                if (tip_.GetToolTip(this) != text)
                {
                    tip_.SetToolTip(this, text);
                }
            }
            else
            {
                tip_.Active = false;
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown"/> event.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!Locked)
            {
                if (!bar_.IsHit(e.Location))
                {
                    bar_.UpdateValueToPoint(e.X);
                    Invalidate();
                }

                bar_.StartTracking(e.X);
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"/> event.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (bar_.Tracking)
            {
                bar_.StopTracking();
                OnValueChanged();
            }

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseHover"/> event.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            if (Locked)
            {
                base.OnMouseHover(e);
                return;
            }

            bar_.HiliteCursor = true;
            base.OnMouseHover(e);
            Invalidate();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseLeave"/> event.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            bar_.HiliteCursor = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        /// <summary>
        /// Attempts to clean up the background of the color bar, to make it
        /// look transparent.
        /// </summary>
        /// <param name="g"></param>
        private void FixBackground(Graphics g)
        {
            GraphicsState savedState = g.Save();

            Rectangle clip = new Rectangle(Location, Size);
            PaintEventArgs tmpPa = new PaintEventArgs(g, clip);
            g.TranslateTransform(-Location.X, -Location.Y);

            InvokePaintBackground(Parent, tmpPa);
            InvokePaint(Parent, tmpPa);

            g.Restore(savedState);
        }

        /// <summary>
        /// Draw the text.
        /// </summary>
        /// <param name="g"></param>
        private void DrawText(Graphics g)
        {
            Point textOffset = ClientRectangle.Location;
            switch (this.TextAlign)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    textOffset.Offset(Padding.Left, Padding.Top);
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    textOffset.Offset(Padding.Left, ClientRectangle.Height - Padding.Bottom - (int)Font.GetHeight());
                    break;
            }

            Size stringSize = TextRenderer.MeasureText(g, Text, Font);
            Rectangle textArea = new Rectangle(textOffset, stringSize);
            TextRenderer.DrawText(g, Text, Font, textArea, ForeColor);
        }

        private Rectangle DrawingRect
        {
            get
            {
                int cursorHeight = bar_.CursorHeight;
                Rectangle rect = ClientRectangle;

                if (ShowCursors)
                    rect.Height = cursorHeight;

                switch (this.TextAlign)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        rect.Y += (ClientRectangle.Height - Padding.Bottom - cursorHeight);
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        rect.Y += Padding.Top;
                        break;
                }

                return rect;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            FixBackground(e.Graphics);

            if (ShowText)
            {
                DrawText(e.Graphics);
            }

            bar_.DrawingRect = DrawingRect;
            bar_.Draw(e.Graphics, e.ClipRectangle);
        }

        /// <summary>
        /// Scales the control.
        /// </summary>
        /// <param name="factor">The factor by which the height and width of the control will be
        /// scaled.</param>
        /// <param name="specified">A <see cref="T:System.Windows.Forms.BoundsSpecified"/>
        /// value that specifies the bounds of the control to use when defining its scale.</param>
        /// <remarks>This control is designed to have a fixed height.  Therefore we do no want to
        /// perform any scaling in that dimension.  When a form is loaded on a system with a
        /// different resolution than that which was used when the form was designed this method
        /// get called indirectly.  This is done to ensure that the height is properly scaled.</remarks>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            factor.Height = 1;
            base.ScaleControl(factor, specified);
        }
    }
}
