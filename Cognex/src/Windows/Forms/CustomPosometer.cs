using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Cognex.Utilities.Properties;
using System.Globalization;

namespace Cognex.Windows.Forms
{
    [Designer(typeof(HorizontalResizeDesigner))]
    public class CustomPosometer : Control
    {
        private Posometer bar_ = null;
        private int cursorHeight_ = 19;
        private int cursorWidth_ = 19;
        private CursorStyleValue cursorStyle_ = CursorStyleValue.Line;
        private bool enableCursors_ = false;
        private bool showText_ = false;
        private ContentAlignment textAlign_ = ContentAlignment.TopLeft;

        public CustomPosometer()
        {
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer, true);                

            UpdateStyles();

            bar_ = new Posometer(Resources.sliderln, ColumnScale);
            bar_.SpecularAngle = 55;
            bar_.BezelDepth = 3;
            bar_.RangeMin = 0;
            bar_.RangeMax = 100;
            bar_.MinCursorValue = 5;
            bar_.MaxCursorValue = 95;
            bar_.ColumnPosition1 = 40;
            bar_.ColumnPosition2 = 60;
            bar_.FillCenter = true;
            bar_.ShowBubbles = true;
            bar_.Ticks = 9;
            bar_.CursorCenterOffset = CursorCenterOffset;
            bar_.ShowCursors = true;
            bar_.Enabled = Enabled;
        }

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
        /// depending on the cursor scale factor, we need to rescale the column that displays under the cursor
        /// </summary>
        public float ColumnScale
        {
            get
            {
                switch (CursorStyle)
                {
                    case CursorStyleValue.Large:
                        return 1.0f/3.0f;

                    case CursorStyleValue.Small:
                        return 2.0f/3.0f;

                    case CursorStyleValue.Line:
                        return 2.0f/3.0f;

                    case CursorStyleValue.Sketch:
                        return 2.0f/3.0f;

                    default:
                        return 0.0f;
                }
            }
        }

        public PointF CursorCenterOffset
        {
            get
            {
                switch (CursorStyle)
                {
                    case CursorStyleValue.Large:
                    case CursorStyleValue.Small:
                    case CursorStyleValue.Line:
                        return new PointF(-0.5f, -2.0f);

                    case CursorStyleValue.Sketch:
                        // Cursor is a rect whose edges we want centered
                    default:
                        return new PointF(0.0f, 0.0f);
                }
            }
        }

        /// <summary>
        /// This property is only valid if the cursor style is set to CursorStyleValue.Sketch
        /// It defines this size in pixels for the height of the sketch cursor
        /// </summary>
        [Category("Custom"),
        Description("Cursor height for the sketch type"),
        DefaultValue(19)]
        public int CursorHeight
        {
            get
            {
                return cursorHeight_;
            }
            set
            {
                if (cursorHeight_ != value)
                {
                    cursorHeight_ = value;

                    if (CursorStyle == CursorStyleValue.Sketch)
                    {
                        cursorStyle_ = CursorStyleValue.None;
                        CursorStyle = CursorStyleValue.Sketch;      // force the size change
                    }
                }
            }
        }

        /// <summary>
        /// This property is only valid if the cursor style is set to 
        /// CursorStyleValue.Sketch
        /// It defines this size in pixels for the width of the sketch cursor
        /// </summary>
        [Category("Custom"),
        Description("Cursor width for the sketch type"),
        DefaultValue(19)]
        public int CursorWidth
        {
            get
            {
                return cursorWidth_;
            }
            set
            {
                if (cursorWidth_ != value)
                {
                    cursorWidth_ = value;

                    if (CursorStyle == CursorStyleValue.Sketch)
                    {
                        cursorStyle_ = CursorStyleValue.None;
                        CursorStyle = CursorStyleValue.Sketch;      // force the size change
                    }
                }
            }
        }

        /// <summary>
        /// This property specifies if we're using a line or arrow cursor or freehand sketch
        /// </summary>
        [Category("Custom"),
        Description("Cursors can be a large or small style."),
        DefaultValue(CursorStyleValue.Line)]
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
                    cursorStyle_ = value;                       // set the new value

                    Bitmap cursorBitmap = null;

                    switch (CursorStyle)
                    {
                        case CursorStyleValue.Large:
                            cursorBitmap = Resources.sliderwd;
                            break;

                        case CursorStyleValue.Small:
                            cursorBitmap = Resources.slidersm;
                            break;

                        case CursorStyleValue.Line:
                            cursorBitmap = Resources.sliderln;
                            break;
                    }

                    Posometer tmpPosometer;

                    if (cursorBitmap != null)
                    {
                        tmpPosometer = new Posometer(cursorBitmap, ColumnScale);
                    }
                    else
                    {
                        tmpPosometer = new Posometer(CursorWidth, CursorHeight);
                    }

                    tmpPosometer.SpecularAngle = bar_.SpecularAngle;
                    tmpPosometer.BezelDepth = bar_.BezelDepth;
                    tmpPosometer.RangeMin = bar_.RangeMin;
                    tmpPosometer.RangeMax = bar_.RangeMax;
                    tmpPosometer.MinCursorValue = bar_.MinCursorValue;
                    tmpPosometer.MaxCursorValue = bar_.MaxCursorValue;
                    tmpPosometer.ColumnPosition1 = bar_.ColumnPosition1;
                    tmpPosometer.ColumnPosition2 = bar_.ColumnPosition2;
                    tmpPosometer.FillCenter = bar_.FillCenter;
                    tmpPosometer.ShowBubbles = bar_.ShowBubbles;
                    tmpPosometer.Ticks = bar_.Ticks;
                    tmpPosometer.CursorCenterOffset = CursorCenterOffset;
                    tmpPosometer.ShowCursors = bar_.ShowCursors;
                    tmpPosometer.PassColor = bar_.PassColor;
                    tmpPosometer.FailColor = bar_.FailColor;
                    tmpPosometer.NeutralColor = bar_.NeutralColor;
                    tmpPosometer.Flatten = bar_.Flatten;
                    tmpPosometer.Enabled = Enabled;
                    tmpPosometer.ValidData = bar_.ValidData;

                    bar_.Dispose();
                    bar_ = tmpPosometer;

                    Invalidate();                               // paint the change
                }
            }
        }

        [Category("Custom"),
        Description("Cursors can be hidden or drawn"),
        DefaultValue(true)]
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

        [Category("Custom"),
        Description("Enable cursor movement"),
        DefaultValue(false)]
        public bool EnableCursors
        {
            get
            {
                return enableCursors_;
            }
            set
            {
                if (enableCursors_ != value)
                {
                    enableCursors_ = value;     // the field

                    bar_.Flatten = !value;      // if its enabled, it's not flat. and vice-versa

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// This controls whether there is a text label above the bar
        /// The text comes from Control.Text as do other control's labels
        /// </summary>
        [Category("Custom"),
        Description("The text label can be hidden or drawn"),
        DefaultValue(false)]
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
                    Invalidate(); // repaint the text
                }
            }
        }

        [Category("Custom"),
        Description("If true, fill the space between Value1 and Value2"),
        DefaultValue(true)]
        public bool FillCenter
        {
            get
            {
                return bar_.FillCenter;
            }
            set
            {
                if (value != bar_.FillCenter)
                {
                    bar_.FillCenter = value;  // set the new value
                    Invalidate();               // paint the change
                }
            }
        }

        [Category("Custom"),
        Description("If true, draw one or both bubbles"),
        DefaultValue(true)]
        public bool ShowBubbles
        {
            get
            {
                return bar_.ShowBubbles;
            }
            set
            {
                if (value != bar_.ShowBubbles)
                {
                    bar_.ShowBubbles = value;  // set the new value
                    Invalidate();               // paint the change
                }
            }
        }

        /// <summary>
        /// Gets and sets the color used when the value is "pass"
        /// </summary>
        [Category("Custom"),
        Description("Color displayed when between limits")]
        public Color PassColor
        {
            get
            {
                return bar_.PassColor;
            }
            set
            {
                if (value != bar_.PassColor)
                {
                    bar_.PassColor = value;
                    Invalidate(); // repaint to show new colors
                }
            }
        }

        public static Color DefaultPassColor { get { return Posometer.DefaultPassColor; } }

        /// <summary>
        /// Gets and sets the color used when the value is "fail"
        /// </summary>
        [Category("Custom"),
        Description("Color displayed when outside limits")]
        public Color FailColor
        {
            get
            {
                return bar_.FailColor;
            }
            set
            {
                if (value != bar_.FailColor)
                {
                    bar_.FailColor = value;
                    Invalidate(); // repaint to show new colors
                }
            }
        }

        public static Color DefaultFailColor { get { return Posometer.DefaultFailColor; } }

        public static Color DefaultNeutralColor { get { return Posometer.DefaultNeutralColor; } }

        [Category("Custom"),
        Description("Color displayed when we don't care if pass or fail")]
        public Color NeutralColor
        {
            get
            {
                return bar_.NeutralColor;
            }
            set
            {
                if (value != bar_.NeutralColor)
                {
                    bar_.NeutralColor = value;
                    Invalidate();
                }
            }
        }

        [Category("Custom"),
        Description("Number of tick marks on the column"),
        DefaultValue(9)]
        public int Ticks
        {
            get
            {
                return bar_.Ticks;
            }
            set
            {
                bar_.Ticks = value;  // set the new value
                Invalidate();       // paint the change
            }
        }

        [Category("Custom"),
        Description("Value associated with the 1st tick accessible to the cursor"),
        DefaultValue(0.0f)]
        public float RangeMin
        {
            get
            {
                return bar_.RangeMin;
            }
            set
            {
                bar_.RangeMin = value;  // set the new value
                Invalidate();           // paint the change
            }
        }

        [Category("Custom"),
        Description("Value associated with the last tick accessible to the cursor"),
        DefaultValue(100.0f)]
        public float RangeMax
        {
            get
            {
                return bar_.RangeMax;
            }
            set
            {
                bar_.RangeMax = value;  // set the new value
                Invalidate();           // paint the change
            }
        }

        // provide a notification that the min cursor value has been recalculated
        public event EventHandler MinCursorValueChanged;

        /// <summary>
        /// Raises an MinCursorValueChanged event
        /// </summary>
        protected virtual void OnMinCursorValueChanged()
        {
            if (MinCursorValueChanged != null)
            {
                MinCursorValueChanged(this, EventArgs.Empty);
            }
        }

        // provide a notification that the max cursor value has been recalculated
        public event EventHandler MaxCursorValueChanged;

        /// <summary>
        /// Raises an MaxCursorValueChanged event
        /// </summary>
        protected virtual void OnMaxCursorValueChanged()
        {
            if (MaxCursorValueChanged != null)
            {
                MaxCursorValueChanged(this, EventArgs.Empty);
            }
        }

        [Category("Custom"),
        Description("Value associated with the minimum tolerance cursor"),
        DefaultValue(-50.0f)]

        public float MinCursorValue
        {
            get
            {
                return bar_.MinCursorValue;
            }
            set
            {
                if (value != bar_.MinCursorValue)
                {
                    bar_.MinCursorValue = value; // set the new value
                    Invalidate();                // paint the change
                    OnMinCursorValueChanged();   // raise an event if anyone is subscribed
                }
            }
        }

        [Category("Custom"),
        Description("Value associated with the maximum tolerance cursor"),
        DefaultValue(50.0f)]
        public float MaxCursorValue
        {
            get
            {
                return bar_.MaxCursorValue;
            }
            set
            {
                if (value != bar_.MaxCursorValue)
                {
                    bar_.MaxCursorValue = value; // set the new value
                    Invalidate();                // paint the change
                    OnMaxCursorValueChanged();   // raise an event if anyone is subscribed
                }
            }
        }

        [Category("Custom"),
        Description("Use a single value for position"),
        DefaultValue(0.0f)]
        public float Value
        {
            get
            {
                return bar_.ColumnPosition1;
            }
            set
            {
                bool value_is_valid = (value >= RangeMin) && (value <= RangeMax);

                if (value_is_valid)
                {
                    bar_.ColumnPosition1 = value; // the new value is valid... set it
                    bar_.ColumnPosition2 = value;
                }

                bar_.ValidData = value_is_valid;        // this invalidates the view

                if (bar_.UpdateDrawing)
                {
                    Invalidate(); // paint the change
                }
            }
        }

        [Category("Custom"),
        Description("Use both values for position"),
        DefaultValue(0.0f)]
        public PointF Values
        {
            get
            {
                return new PointF(bar_.ColumnPosition1, bar_.ColumnPosition2);
            }
            set
            {
                bool values_are_valid = (value.X >= RangeMin) && (value.X <= RangeMax)
                    && (value.Y >= RangeMin) && (value.Y <= RangeMax);

                if (values_are_valid)
                {
                    bar_.ColumnPosition1 = value.X; // the new values are valid... set them
                    bar_.ColumnPosition2 = value.Y;
                }

                bar_.ValidData = values_are_valid;       // this invalidates the view

                if (bar_.UpdateDrawing)
                {
                    Invalidate(); // paint the change
                }
            }
        }

        [Category("Custom"),
        Description("Whether there is valid data to display and force a redraw"),
        DefaultValue(true)]
        public bool ValidData
        {
            get
            {
                return bar_.ValidData;
            }
            set
            {
                bar_.ValidData = value;
                Invalidate();
            }
        }

        private int FixedHeight
        {
            get
            {
                // if no cursor, but text, the fixed height must be text + column height
                int cursorHeight = bar_.CursorHeight;                                      // this is the height of the cursor
                int textHeight = (int)Math.Ceiling((bar_.ColumnHeight + bar_.TickHeight + cursorHeight) / 2.0f);   // this is the minimum height for text

                Size textSize = TextRenderer.MeasureText(Text, Font);

                return Padding.Vertical + Math.Max(cursorHeight, textSize.Height + textHeight + 3);
            }
        }

        protected override void SetClientSizeCore(int x, int y)
        {
            base.SetClientSizeCore(x, FixedHeight);
        }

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

        [DefaultValue(typeof(System.Drawing.ContentAlignment), "TopLeft")]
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

        protected override void OnMouseMove(MouseEventArgs e)
        {
            bool bubbleMin = false;
            bool bubbleMax = false;
            bool showTip = showToolTip_ && !bar_.DrawingRect.IsEmpty;

            // set the tooltips
            if (showTip)
            {
                using (Region r = bar_.CursorMinRegion) bubbleMin = r.IsVisible(e.Location);
                if (!bubbleMin)
                    using (Region r = bar_.CursorMaxRegion) bubbleMax = r.IsVisible(e.Location);
            }

            // if we're tracking the mouse, update the tooltips as we go
            if (bar_.Tracking && EnableCursors)
            {
                float oldValMin = bar_.MinCursorValue; // save current value
                float oldValMax = bar_.MaxCursorValue;

                bar_.UpdateTrackingValues(e.X);

                if (bar_.MinCursorValue != oldValMin)          // has the cursor move enough to update
                {
                    bubbleMin = true;
                    bubbleMax = false;
                    OnMinCursorValueChanged();  // raise an event if anyone is subscribed
                    Invalidate();               // paint the change
                }
                if (bar_.MaxCursorValue != oldValMax)          // has the cursor move enough to update
                {
                    bubbleMin = false;
                    bubbleMax = true;
                    OnMaxCursorValueChanged();  // raise an event if anyone is subscribed
                    Invalidate();               // paint the change
                }
            }

            // if it's hidden then not really relevant
            if (showTip && (bubbleMin || bubbleMax))
            {
                tip_.Active = true;
                tip_.InitialDelay = 0;

                string tipVal = bubbleMin
                    ? Math.Round((bar_.MinCursorValue * ToolTipValueScalingFactor) + ToolTipValueOffset).
                        ToString(CultureInfo.CurrentUICulture)
                    : Math.Round((bar_.MaxCursorValue * ToolTipValueScalingFactor) + ToolTipValueOffset).
                        ToString(CultureInfo.CurrentUICulture);

                if (tip_.GetToolTip(this) != tipVal)
                {
                    tip_.SetToolTip(this, tipVal);
                }
            }
            else
            {
                tip_.Active = false;
            }

            if (EnableCursors)
            {
                base.OnMouseMove(e);
            }
        }

        /// <summary>
        /// We use the tooltip for showing the value of the cursors. You can disable the feature.
        /// </summary>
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

        ToolTip tip_ = new ToolTip();
        float toolTipValueScalingFactor_ = 1.0f;
        float toolTipValueOffset_ = 0.0f;
        bool showToolTip_;

        /// <summary>
        /// This value is multiplied by the current cursor value before it is processed through
        /// the offset value.
        /// </summary>
        public float ToolTipValueScalingFactor
        {
            get { return toolTipValueScalingFactor_; }
            set { toolTipValueScalingFactor_ = value; }
        }

        /// <summary>
        /// This value will be added to the cursor value for display in the cursor tool tip.
        /// </summary>
        public float ToolTipValueOffset
        {
            get { return toolTipValueOffset_; }
            set { toolTipValueOffset_ = value; }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (EnableCursors == false)
            {
                return;
            }

            float oldValMin = bar_.MinCursorValue; // save current value
            float oldValMax = bar_.MaxCursorValue;

            base.OnMouseDown(e);

            if (false == bar_.IsHit(e.Location))
            {
                bar_.UpdateValueToPoint(e.X);

                if (bar_.MinCursorValue != oldValMin)   // has the cursor move enough to update
                {
                    OnMinCursorValueChanged();          // raise an event if anyone is subscribed
                    Invalidate();                       // paint the change
                }
                if (bar_.MaxCursorValue != oldValMax)   // has the cursor move enough to update
                {
                    OnMaxCursorValueChanged();          // raise an event if anyone is subscribed
                    Invalidate();                       // paint the change
                }
            }

            bar_.StartTracking(e.Location);             // any subsequent cursor movement yields new values
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (EnableCursors == false)
            {
                return;
            }

            if (bar_.Tracking)
            {
                if (bar_.TrackingMin)
                {
                    OnMinCursorValueChanged();  // raise an event if anyone is subscribed
                }
                else
                {
                    OnMaxCursorValueChanged();  // raise an event if anyone is subscribed
                }
                bar_.StopTracking();
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseHover(EventArgs e)
        {
            if (EnableCursors && ShowCursors)
            {
                bar_.HiliteCursor = true;                   // set internal flags and test redraw of the bar
                base.OnMouseHover(e);
                Invalidate();                               // paint the change
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (EnableCursors && ShowCursors)
            {
                bar_.HiliteCursor = false;                  // set internal flags and test redraw of the bar
                base.OnMouseLeave(e);
                Invalidate();                               // paint the change
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            bar_.Enabled = Enabled;                         // we need specific notification, not just the overridden one
            Invalidate();                                   // paint the change
        }

        /// <summary>
        /// Now that transparency is an integral part of the graphics drawing process, we need to 
        /// figure out how to get the background to be drawn 1st before we layer this controls content
        /// over the top of the background
        /// </summary>
        private void FixBackground(Graphics g)
        {
            GraphicsState gs = g.Save();

            Rectangle paintBounds = new Rectangle(Location, Size);
            PaintEventArgs pe = new PaintEventArgs(g, paintBounds);

            g.TranslateTransform(-Location.X, -Location.Y);

            InvokePaintBackground(Parent, pe);
            InvokePaint(Parent, pe);

            g.Restore(gs);
        }

        /// <summary>
        /// This uses the TextAlign property to determine where to put the text. Bottom alignment options
        /// do not work as we need the space in that area of the control to draw the bar.
        /// </summary>
        private void DrawText(Graphics g)
        {
            Point drawPoint = ClientRectangle.Location;

            switch (TextAlign)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    drawPoint.Offset(Padding.Left, Padding.Top);
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    drawPoint.Offset(Padding.Left, ClientRectangle.Height - Padding.Bottom - (int)Font.GetHeight());
                    break;
            }

            Size textSize = TextRenderer.MeasureText(g, Text, Font);

            int freeWidth = ClientRectangle.Width - Padding.Horizontal - textSize.Width;

            if ((TextAlign & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
            {
                drawPoint.X += freeWidth / 2;
            }
            else if ((TextAlign & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
            {
                drawPoint.X += freeWidth;
            }

            TextRenderer.DrawText(g, Text, Font, new Rectangle(drawPoint, textSize), ForeColor);
        }

        private Rectangle DrawingRect
        {
            get
            {
                int cursorHeight = bar_.CursorHeight;

                Rectangle clientRect = ClientRectangle;

                if (ShowCursors)
                {
                    clientRect.Height = cursorHeight;
                }

                switch (TextAlign)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        clientRect.Y += ClientRectangle.Height - Padding.Bottom - cursorHeight;
                        break;

                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        clientRect.Y += Padding.Top;
                        break;
                }

                return clientRect;
            }
        }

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

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            factor.Height = 1; // we don't scale the height because we need it for the text label

            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// This supplies the possible values of the page's scheme property
        /// CursorStyleValue.Large defines a large cursor
        /// CursorStyleValue.Small defines a compact cursor
        /// CursorStyleValue.Line defines the standard cursor
        /// </summary>
        public enum CursorStyleValue
        {
            Large,                              // defines a large cursor
            Small,                              // defines a compact cursor
            Line,                               // defines the standard cursor
            Sketch,                             // defines a freehand sketch cursor
            None,                               // no cursor; the default is Line
            LeftArrow = Large,
            Diamond = Small
        }
    }
}
