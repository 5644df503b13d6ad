using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

using Cognex.Utilities.Properties;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// CustomBrightnessRangeBar is used to allow selection of a
    /// minimum and maximum brightness from a horizontal bar.
    /// </summary>
    public class CustomBrightnessRangeBar : Control
    {
        /// <summary>
        /// Indicates if the cursor image is large or small
        /// </summary>
        public enum CursorStyleValue
        {
            /// <summary>
            /// The cursor is drawn as a large icon
            /// </summary>
            Large,
            /// <summary>
            /// The cursor is drawn as a small icon
            /// </summary>
            Small
        }

        #region Members

        /// <summary>
        /// the core control is something drawn by hand
        /// </summary>
        private BrightnessRangeBar bar_;
        /// <summary>
        /// indicates whether the big or small cursor is drawn
        /// </summary>
        private CursorStyleValue cursorStyle_;
        /// <summary>
        /// indicates if a toolip is shown when the mouse hovers over the cursor
        /// </summary>
        private bool showToolTip_;
        /// <summary>
        /// indicates if the text label is drawn
        /// </summary>
        private bool showText_ = true;
        /// <summary>
        /// where the text label is placed relative to the body of the widget
        /// </summary>
        private ContentAlignment textAlign_ = ContentAlignment.TopLeft;
        /// <summary>
        /// the tool tip that is shown
        /// </summary>
        private ToolTip tip_ = new ToolTip();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomBrightnessRangeBar"/> class.
        /// </summary>
        public CustomBrightnessRangeBar()
        {
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();

            bar_ = new BrightnessRangeBar(Resources.sliderwd);
            bar_.SpecularAngle = 55.0f;
            bar_.BezelDepth = 3.0f;
            bar_.RangeMin = 0;
            bar_.RangeMax = 100;
            bar_.ValueMax = 100;
            bar_.ValueMin = 0;
            bar_.Ticks = 11;
            bar_.CursorCenterOffset = new PointF(-0.5f, -2.0f);
            bar_.ShowCursors = true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Releases all resources used by this <see cref="CustomBrightnessRangeBar"/>.
        /// </summary>
        /// <param name="disposing">true if disposing is used</param>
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
        /// Gets or sets a value indicating what style to use to display the cursors.
        /// </summary>
        /// <value>The cursor style.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [Category("Custom")]
        [Description("Cursors can be a large or small style.")]
        [DefaultValue(Cognex.Windows.Forms.CustomBrightnessRangeBar.CursorStyleValue.Large)]
        public CursorStyleValue CursorStyle
        {
            get
            {
                return cursorStyle_;
            }
            set
            {
                if (value != cursorStyle_)
                {
                    Bitmap thn = null;
                    float height = 0;
                    switch (value)
                    {
                        case CursorStyleValue.Large:
                            thn = Resources.sliderwd;
                            height = 0.33333333334f;
                            break;
                        case CursorStyleValue.Small:
                        default:
                            thn = Resources.slidersm;
                            height = 0.6f;
                            break;
                    }
                    BrightnessRangeBar newBar = new BrightnessRangeBar(thn, height);
                    newBar.SpecularAngle = bar_.SpecularAngle;
                    newBar.BezelDepth = bar_.BezelDepth;

                    newBar.RangeMin = bar_.RangeMin;
                    newBar.RangeMax = bar_.RangeMax;
                    newBar.Precision = bar_.Precision;
                    newBar.HiliteCursor = bar_.HiliteCursor;
                    newBar.ValueMin = bar_.ValueMin;
                    newBar.ValueMax = bar_.ValueMax;
                    newBar.Ticks = bar_.Ticks;
                    newBar.CursorCenterOffset = bar_.CursorCenterOffset;
                    newBar.ShowCursors = bar_.ShowCursors;

                    bar_.Dispose();
                    bar_ = newBar;
                    cursorStyle_ = value;

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Indicates if the cursors are shown or draw
        /// </summary>
        [Browsable(true)]
        [Category("Custom")]
        [DefaultValue(true)]
        [Description("Cursors can be hidden or drawn")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ShowCursors
        {
            get
            {
                return bar_.ShowCursors;
            }
            set
            {
                if (value != bar_.ShowCursors)
                {
                    bar_.ShowCursors = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text label is shown in the screen
        /// </summary>
        /// <value><c>true</c> if [show text]; otherwise, <c>false</c>.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        [Category("Custom")]
        [DefaultValue(true)]
        [Description("The text label can be hidden or drawn")]
        public bool ShowText
        {
            get
            {
                return showText_;
            }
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
        /// Gets or sets the number of tick marks on the column
        /// </summary>
        /// <value>The ticks.</value>
        [Browsable(true)]
        [Category("Custom")]
        [DefaultValue(11)]
        [Description("Number of tick marks on the column")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Ticks
        {
            get
            {
                return bar_.Ticks;
            }
            set
            {
                bar_.Ticks = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the minimum permissible value to determine the low end of the range.
        /// </summary>
        /// <value>The range min.</value>
        
        [Browsable(true)]
        [Category("Custom")]
        [DefaultValue(0.0f)]
        [Description("Value associated with the 1st tick accessible to the cursor")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public float RangeMin
        {
            get
            {
                return bar_.RangeMin;
            }
            set
            {
                bar_.RangeMin = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the maximum permissible value to determine the high end of the range.
        /// </summary>
        /// <value>The range max.</value>
        [Browsable(true)]
        [Category("Custom")]
        [DefaultValue(100.0f)]
        [Description("Value associated with the last tick accessible to the cursor")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public float RangeMax
        {
            get
            {
                return bar_.RangeMax;
            }
            set
            {
                bar_.RangeMax = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Precision determines the minimum difference between the cursor values.
        /// Precision -> (RangeMax-RangeMin)/Precision
        /// Precision=100 gives 1% resolution.
        /// </summary>
        /// <value>The precision.</value>
        [Browsable(true)]
        [Category("Custom")]
        [DefaultValue(100.0f)]
        [Description("The minimum difference between the cursor values is limited to (RangeMax-RangeMin)/Precision")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public float Precision
        {
            get
            {
                return bar_.Precision;
            }
            set
            {
                bar_.Precision = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Occurs when [value min changed].
        /// </summary>
        public event EventHandler ValueMinChanged;

        /// <summary>
        /// Called when [value min changed].
        /// </summary>
        protected virtual void OnValueMinChanged()
        {
            if (ValueMinChanged != null)
                ValueMinChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Value associated with the left range cursor
        /// </summary>
        /// <value>The value min.</value>
        [Category("Custom")]
        [DefaultValue(0.0f)]
        [Description("Value associated with the left range cursor")]
        public float ValueMin
        {
            get
            {
                return bar_.ValueMin;
            }
            set
            {
                bar_.ValueMin = value;
                Invalidate();
                OnValueMinChanged();
            }
        }

        /// <summary>
        /// Occurs when [value max changed].
        /// </summary>
        public event EventHandler ValueMaxChanged;

        /// <summary>
        /// Called when [value max changed].
        /// </summary>
        protected virtual void OnValueMaxChanged()
        {
            if (ValueMaxChanged != null)
                ValueMaxChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Value associated with the right range cursor
        /// </summary>
        /// <value>The value max.</value>
        
        [Browsable(true)]
        [Category("Custom")]
        [DefaultValue(100.0f)]
        [Description("Value associated with the right range cursor")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public float ValueMax
        {
            get
            {
                return bar_.ValueMax;
            }
            set
            {
                bar_.ValueMax = value;
                Invalidate();
                OnValueMaxChanged();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the height of the control given the cursor and tick size and the font height
        /// </summary>
        /// <value>The height of the fixed.</value>
        private int FixedHeight
        {
            get
            {
                int cursorHeight = bar_.Cursor.Height;
                int tickHeight = (int)Math.Ceiling((bar_.ColumnHeight + bar_.TickHeight + cursorHeight) / 2.0f);
                Size textHeight = TextRenderer.MeasureText(Text, Font);
                return (Padding.Vertical + Math.Max(cursorHeight, textHeight.Height + tickHeight + 3));
            }
        }

        /// <summary>
        /// Keeps the client height fixed to the height required by the cursor, ticks and text
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        protected override void SetClientSizeCore(int x, int y)
        {
            base.SetClientSizeCore(x, FixedHeight);
        }

        /// <summary>
        /// The text label of the control
        /// </summary>
        [DefaultValue("")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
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
        /// where the text label is located relative to the body of the widget
        /// </summary>
        [DefaultValue(typeof(ContentAlignment), "TopLeft")]
        public ContentAlignment TextAlign
        {
            get
            {
                return textAlign_;
            }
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
        /// On OnMouseMove event check to see if we are Tracking, if so update
        /// and fire events.
        /// </summary>      
        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool canTip = false;
            bool isMin = false, isMax = false;
            canTip = ShowToolTip;
            if (canTip)
            {
                if (bar_.DrawingRect.IsEmpty)
                    canTip = false;
                if (canTip)
                {
                    using (Region r = bar_.CursorMinRegion) isMin = r.IsVisible(e.X, e.Y);
                    isMax = !isMin;
                    if (isMax)
                        using (Region r = bar_.CursorMaxRegion) isMax = r.IsVisible(e.X, e.Y);
                }
            }
            if (bar_.Tracking)
            {
                float oldMin = bar_.ValueMin;
                float oldMax = bar_.ValueMax;
                bar_.UpdateTrackingValues(e.X);
                if (bar_.ValueMin != oldMin)
                {
                    isMin = true;
                    isMax = false;
                    OnValueMinChanged();
                    Invalidate();
                }
                if (bar_.ValueMax != oldMax)
                {
                    isMin = false;
                    isMax = true;
                    OnValueMaxChanged();
                    Invalidate();
                }
            }
            if (canTip && (isMax || isMin))
            {
                tip_.Active = true;
                tip_.InitialDelay = 0;

                String current = null;
                if (isMax)
                    current = Math.Round(bar_.ValueMax).ToString(CultureInfo.CurrentUICulture);
                else
                    current = Math.Round(bar_.ValueMin).ToString(CultureInfo.CurrentUICulture);

                if (tip_.GetToolTip(this) != current)
                {
                    tip_.SetToolTip(this, current);
                }
            }
            else
            {
                tip_.Active = false;
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cursor shows a tool tip when the mouse hovers over the cursor.
        /// </summary>
        /// <value><c>true</c> if [show tool tip]; otherwise, <c>false</c>.</value>
        public bool ShowToolTip
        {
            get
            {
                return showToolTip_;
            }
            set
            {
                showToolTip_ = value;
            }
        }

        /// <summary>
        /// On OnMouseDown event check to see if we are hitting the some part of 
        /// slider. If so do needed actions.
        /// </summary>      
        protected override void OnMouseDown(MouseEventArgs e)
        {
            float oldMin = bar_.ValueMin;
            float oldMax = bar_.ValueMax;
            base.OnMouseDown(e);
            if (!bar_.IsHit(e.Location))
            {
                bar_.UpdateValueToPoint(e.X);
                if (bar_.ValueMin != oldMin)
                {
                    OnValueMinChanged();
                    Invalidate();
                }
                if (bar_.ValueMax != oldMax)
                {
                    OnValueMaxChanged();
                    Invalidate();
                }
            }
            bar_.StartTracking(e.Location);
        }

        /// <summary>
        /// Callback to stop the movement of the cursor when the mouse is not held down
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (bar_.Tracking)
            {
                if (bar_.TrackingMin)
                    OnValueMinChanged();
                else
                    OnValueMaxChanged();

                bar_.StopTracking();
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Callback to cue people that the cursors can be dragged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseHover(EventArgs e)
        {
            bar_.HiliteCursor = true;
            base.OnMouseHover(e);
            Invalidate();
        }

        /// <summary>
        /// Callback to unlight the cursors
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(EventArgs e)
        {
            bar_.HiliteCursor = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        /// <summary>
        /// Callback to copy the background object as the drawing rectangle as drawn 
        /// </summary>
        /// <param name="g"></param>
        private void FixBackground(Graphics g)
        {
            Graphics g2 = g;
            GraphicsState gstate = g2.Save();
            Rectangle rect = new Rectangle(Location, Size);
            PaintEventArgs pe = new PaintEventArgs(g2, rect);
            g2.TranslateTransform(-Location.X, -Location.Y);
            InvokePaintBackground(this.Parent, pe);
            InvokePaint(this.Parent, pe);
            g2.Restore(gstate);
        }

        /// <summary>
        /// Callback to draw the text label of the control
        /// </summary>
        /// <param name="g"></param>
        private void DrawText(Graphics g)
        {
            Point loc;
            Size textSize;
            loc = ClientRectangle.Location;
            switch (TextAlign)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    loc.Offset(Padding.Left, Padding.Top);
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    loc.Offset(Padding.Left, ClientRectangle.Height - Padding.Bottom - (int)Font.GetHeight());
                    break;
            }
            textSize = TextRenderer.MeasureText(g, Text, Font);
            TextRenderer.DrawText(g, Text, Font, new Rectangle(loc, textSize), ForeColor);
        }

        /// <summary>
        /// Gets the drawing rect.
        /// </summary>
        /// <value>The drawing rect.</value>
        private Rectangle DrawingRect
        {
            get
            {
                int cursorHeight = bar_.Cursor.Height;
                Rectangle drawableRegion = ClientRectangle;
                if (ShowCursors)
                    drawableRegion.Height = cursorHeight;
                switch (TextAlign)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        drawableRegion.Y += ClientRectangle.Height - Padding.Bottom - cursorHeight;
                        break;
                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        drawableRegion.Y += Padding.Top;
                        break;
                }
                return drawableRegion;
            }
        }

        /// <summary>
        /// Callback to repaint the control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            FixBackground(e.Graphics);

            if (ShowText)
                DrawText(e.Graphics);
            bar_.DrawingRect = DrawingRect;
            bar_.Draw(e.Graphics, e.ClipRectangle);
        }

        /// <summary>
        /// Callback that allows this class to override the default scaling of the control.
        /// When the control is scaled, the height is overridden to always be equal to the cursor height.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            factor.Height = 1f;
            base.ScaleControl(factor, specified);
        }

        #endregion
    }
}
