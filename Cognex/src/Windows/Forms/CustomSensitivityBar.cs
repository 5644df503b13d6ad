/*
 * A slider control that lets the user pick a number by dragging a cursor along a ruled column,
 * with an optional caption, an optional value tooltip and a choice of cursor shapes. All drawing
 * state, hit testing and value tracking live in the SensitivityBar held in bar_; the public
 * properties forward to it and repaint. Changing the cursor style, or the sketch cursor size,
 * builds a fresh bar and copies the value settings into it. The mouse handlers drive the bar
 * through the order StartTracking, UpdateTrackingValues, StopTracking, and ValueChanged is raised
 * from those handlers and from the Value setter.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Linq;
using Cognex.Utilities.Properties;
using System.Globalization;

// Wrapper class for the SensitivityBar
//
namespace Cognex.Windows.Forms
{
    /// <summary>
    ///   CustomSensitivityBar. A user control to display a sensitivity bar on the user interface.
    /// </summary>
    public class CustomSensitivityBar : Control
    {
        /// <summary>
        /// Owns the drawing and tracking state. CursorStyle replaces this instance and disposes the
        /// old one, so other code must never keep a reference to it.
        /// </summary>
        SensitivityBar bar_;

        public CustomSensitivityBar()
        {
            // The control paints itself fully, double buffered, and repaints on every resize,
            // because the layout of caption and bar depends on the client size.
            SetStyle(ControlStyles.UserPaint
                        | ControlStyles.ResizeRedraw
                        | ControlStyles.AllPaintingInWmPaint
                        | ControlStyles.OptimizedDoubleBuffer,
                        true);

            UpdateStyles();

            // Starts with the image that CursorStyle uses for Large, which matches cursorStyle_,
            // since Large is the enum's first and default value.
            bar_ = new SensitivityBar(Resources.sliderwd);
            bar_.SpecularAngle = 55;
            bar_.RangeMin = 0f;
            bar_.RangeMax = 100f;
            bar_.Value = 50f;
            bar_.Ticks = 5;

            // CursorStyle is still Large here, so this picks up the offset used by the image-based
            // cursors.
            bar_.CursorCenterOffset = CursorCenterOffset;
            bar_.useDefaultRuling();
        }

        protected override void Dispose(bool disposing)
        {
            // bar_ is owned by this control and is released only on explicit disposal.
            if (disposing)
            { bar_.Dispose(); tip_.Dispose(); }

            base.Dispose(disposing);
        }

        /// <summary>
        ///   Color displayed when above threshold
        /// </summary>
        [Category("Custom"), Description("Color displayed when above threshold")]
        public Color BarColor
        {
            get { return bar_.BarColor; }
            set
            {
                // Repaints only when the color actually changes.
                if (value != bar_.BarColor)
                {
                    bar_.BarColor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        ///   Number of tick marks on the column
        /// </summary>
        [Category("Custom"), Description("Number of tick marks on the column")]
        [DefaultValue(21)]
        public int Ticks
        {
            get { return bar_.Ticks; }
            set
            {
                // Unlike BarColor there is no change check, so every assignment repaints.
                bar_.Ticks = value;
                Invalidate();
            }
        }

        /// <summary>
        ///   Value associated with the 1st tick accessible to the cursor
        /// </summary>
        [Category("Custom"), Description("Value associated with the 1st tick accessible to the cursor")]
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
        ///   Value associated with the last tick accessible to the cursor
        /// </summary>
        [Category("Custom"), Description("Value associated with the last tick accessible to the cursor")]
        [DefaultValue(100.0f)]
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
        ///   Fires when the value changes.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        ///   Allows users to build a separate routine to call when the Value changes.
        /// </summary>
        protected virtual void OnValueChanged()
        {
            // Raises the event only when a handler is attached.
            if (ValueChanged != null)
            { ValueChanged(this, EventArgs.Empty); }
        }

        /// <summary>
        ///   Ratio of Cursor height to Column height
        /// </summary>
        [Category("Custom"), Description("Ratio of Cursor height to Column height")]
        [DefaultValue(0.5f)]
        public float ColumnScale
        {
            get
            {
                // Fixed ratio per style, passed to the bar when CursorStyle builds it from an
                // image. None falls to the default of 1.0.
                switch (CursorStyle)
                {
                    case CursorStyleValue.Large:
                        return 0.33333334f;

                    case CursorStyleValue.Small:
                        return 0.6666667f;

                    case CursorStyleValue.Thin:
                        return 0.43333334f;

                    case CursorStyleValue.Line:
                        return 0.6666667f;

                    case CursorStyleValue.Sketch:
                        return 0.6666667f;

                    default:
                        return 1.0f;
                }
            }
        }

        /// <summary>
        ///   The offset to the center of the cursor's arrow (pointing at a tick).
        /// </summary>
        public PointF CursorCenterOffset
        {
            get
            {
                // All image-based styles share one arrow offset; Sketch and None use no offset.
                switch (CursorStyle)
                {
                    case CursorStyleValue.Large:
                    case CursorStyleValue.Small:
                    case CursorStyleValue.Thin:
                    case CursorStyleValue.Line:
                        return new PointF(-0.5f, -2f);

                    default:
                    case CursorStyleValue.Sketch:
                        return new PointF(0f, 0f);
                }
            }
        }

        // Cursor hight and width.  We need to have a default value so that the
        // reset option works.
        int cursorHeight_ = 19;

        /// <summary>
        ///  Gets or sets <see cref="Cognex.Windows.Forms.CustomSensitivityBar.CursorHeight"/>
        /// </summary>
        [Category("Custom"), Description("Cursor height for the sketch type")]
        [DefaultValue(19)]
        public int CursorHeight
        {
            get { return this.cursorHeight_; }
            set
            {
                // Same-value assignments are ignored, so the bar is not rebuilt needlessly.
                if (this.cursorHeight_ != value)
                {
                    this.cursorHeight_ = value;
                    if (CursorStyle == CursorStyleValue.Sketch)
                    {
                        // CursorStyle only rebuilds when its value changes, so it is first reset
                        // to None without going through the setter, then set back to Sketch so the
                        // bar is rebuilt at the new size.
                        cursorStyle_ = CursorStyleValue.None;
                        CursorStyle = CursorStyleValue.Sketch;
                    }
                }
            }
        }

        int cursorWidth_ = 19;
        /// <summary>
        ///  Gets or sets <see cref="Cognex.Windows.Forms.CustomSensitivityBar.CursorWidth"/>
        /// </summary>
        [Category("Custom"), Description("Cursor width for the sketch type")]
        [DefaultValue(19)]
        public int CursorWidth
        {
            get { return this.cursorWidth_; }
            set
            {
                if (this.cursorWidth_ != value)
                {
                    this.cursorWidth_ = value;
                    if (CursorStyle == CursorStyleValue.Sketch)
                    {
                        // Same rebuild step as in CursorHeight, so a new width takes effect on a
                        // sketch cursor at once.
                        cursorStyle_ = CursorStyleValue.None;
                        CursorStyle = CursorStyleValue.Sketch;
                    }
                }
            }
        }

        /// <summary>Cursor Styles</summary>
        public enum CursorStyleValue
        {
            ///<summary>Large</summary>
            Large,
            ///<summary>Small</summary>
            Small,
            ///<summary>Thin</summary>
            Thin,
            ///<summary>Line</summary>
            Line,
            ///<summary>Sketch</summary>
            Sketch,
            ///<summary>None</summary>
            None,
            Arrow = Large
        }

        // This sets the default value for the cursor style
        CursorStyleValue cursorStyle_;

        /// <summary>
        ///  Changes the cursor style for the sensitivity bar from a large to a small red triangle.
        /// </summary>
        [Category("Custom"), Description("Cursors can be a large or small style.")]
        [DefaultValue(CursorStyleValue.Large)]
        public CursorStyleValue CursorStyle
        {
            get { return cursorStyle_; }
            set
            {
                // Every real style change rebuilds the bar, since a SensitivityBar is built around
                // one cursor shape.
                if (value != cursorStyle_)
                {
                    cursorStyle_ = value;

                    Bitmap cursorImage = null;
                    // Sketch and None fall to default and leave cursorImage null.
                    switch (CursorStyle)
                    {
                        case CursorStyleValue.Large:
                            cursorImage = Resources.sliderwd;
                            break;
                        case CursorStyleValue.Small:
                            cursorImage = Resources.slidersm;
                            break;
                        case CursorStyleValue.Thin:
                            cursorImage = Resources.slider;
                            break;
                        case CursorStyleValue.Line:
                            cursorImage = Resources.sliderln;
                            break;
                        default:
                            break;
                    }

                    SensitivityBar newBar;
                    // With no image, the cursor is drawn at CursorWidth by CursorHeight; otherwise
                    // the image is used and scaled by ColumnScale.
                    if (cursorImage == null)
                    { newBar = new SensitivityBar(CursorWidth, CursorHeight); }
                    else
                    { newBar = new SensitivityBar(cursorImage, ColumnScale); }
                    // Carries the range, value and tick count over, so switching style does not
                    // move the cursor or lose the range.
                    newBar.SpecularAngle = bar_.SpecularAngle;
                    newBar.RangeMin = bar_.RangeMin;
                    newBar.RangeMax = bar_.RangeMax;
                    newBar.Value = bar_.Value;
                    newBar.Ticks = bar_.Ticks;
                    newBar.CursorCenterOffset = CursorCenterOffset;
                    newBar.BarColor = bar_.BarColor;

                    // The old bar is disposed only after its values have been copied.
                    bar_.Dispose();
                    bar_ = newBar;

                    Invalidate();
                }
            }
        }


        /// <summary>
        ///   Value associated with the cursor
        /// </summary>
        [Category("Custom"), Description("Value associated with the cursor")]
        [DefaultValue(50f)]
        public float Value
        {
            get { return bar_.Value; }
            set
            {
                // Only a real change repaints and raises ValueChanged.
                if (value != bar_.Value)
                {
                    bar_.Value = value;
                    Invalidate();
                    OnValueChanged();
                }
            }
        }

        /// <summary>Setup for finer resolution on the column's ruling.</summary>
        public void UseDefaultRuling()
        { bar_.useDefaultRuling(); }

        /// <summary>Setup for coarser resolution on the column's ruling.</summary>
        public void UseCoarseTenRuling()
        { bar_.useCoarseTenRuling(); }

        /// <summary>Height of the Large cursor image; the resource gives a new bitmap on each read.</summary>
        private static int LargeCursorHeight
        {
            get { using (Bitmap cursorBitmap = Resources.sliderwd) { return cursorBitmap.Height; } }
        }

        // Base class asks for the height to be at least this
        // but size given controls actual size.  We return our
        // own height to indicated fixed sized based upon our look.
        //
        private int FixedHeight
        {
            // Caption height plus margin, at least the cursor height, plus padding. For example,
            // with a 20-pixel cursor image, an 8-pixel column and 6-pixel ticks, margin is ceil(34
            // / 2) = 17; a 15-pixel caption gives max(20, 15 + 17 + 4) = 36, and a padding of 2
            // above and below makes 40.
            get
            {
                // The cursor always defines the minimum height.
                int fixedHeight = LargeCursorHeight;

                // The margin is fixed to half the height of the column and the tick marks.
                int margin = (int)Math.Ceiling((bar_.ColumnHeight + bar_.TickHeight + fixedHeight) / 2f);

                // Get the size of the string
                Size textSize = TextRenderer.MeasureText(this.Text, this.Font);

                // Both the override of SetClientSizeCore and the Text setter use this value, so it
                // is the only height the control ever takes, whatever height is asked for.
                return Padding.Vertical + Math.Max(fixedHeight, textSize.Height + margin + 4);
            }
        }

        // Force our height to be fixed to avoid artifacts when tick marks are drawn
        // outside of control.
        //
        protected override void SetClientSizeCore(int x, int y)
        { base.SetClientSizeCore(x, FixedHeight); }

        // Resize control to our liking.
        //
        [DefaultValue("")]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // The height depends on the measured caption, so a new caption must reapply the
                // fixed height. Assigning the same text does nothing.
                if (value != this.Text)
                {
                    base.Text = value;

                    // Redo the height correctly
                    //
                    base.SetClientSizeCore(ClientSize.Width, FixedHeight);

                    Invalidate();
                }
            }
        }

        ContentAlignment textAlign_ = ContentAlignment.TopLeft;
        /// <summary>
        ///   Align text
        /// </summary>
        [DefaultValue(typeof(ContentAlignment), "TopLeft")]
        public ContentAlignment TextAlign
        {
            get { return textAlign_; }
            set
            {
                // Changes where the caption goes and, through DrawingRect, where the bar goes.
                if (value != textAlign_)
                {
                    textAlign_ = value;
                    Invalidate();
                }
            }
        }

        // Describes if tooltip will be shown.
        //
        ToolTip tip_ = new ToolTip();

        /// <summary>
        /// Track the mouse and see if it is over the slider/cursor to
        /// set flags that drive the display's state.
        /// </summary>
        /// <param name="e">Mouse movement information</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // See if we can show a tooltip
            bool doToolTip = showToolTip_ && (bar_.Tracking
                                || !bar_.DrawingRect.IsEmpty && bar_.IsHit(new Point(e.X, e.Y)));

            // Remember previous value of the slider
            float oldslidevalue = 0;
            // While dragging, the value follows the mouse X, and the event fires only when the
            // value really moves.
            if (bar_.Tracking)
            {
                oldslidevalue = bar_.Value; // remember previous value
                bar_.UpdateTrackingValues(e.X);

                // If value actually changed, fire value changed event
                // and repaint the control
                //
                if (bar_.Value != oldslidevalue)
                {
                    OnValueChanged();
                    Invalidate();
                }
            }

            if (doToolTip)
            {
                // This code will only get executed when hovering.
                //
                tip_.Active = true;
                // A zero delay shows the value at once while hovering or dragging.
                tip_.InitialDelay = 0;

                // Math.Round converts to double and rounds halves to even, so 49.6 shows "50" and
                // 50.5 shows "50". The text follows the UI culture.
                string tipString = Math.Round(bar_.Value)
                                            .ToString(System.Globalization.CultureInfo.CurrentUICulture);
                // The tooltip is set only when its text changes, so moving the mouse without
                // changing the value does not reset it.
                if (tip_.GetToolTip(this) != tipString)
                { tip_.SetToolTip(this, tipString); }
            }
            else
            { tip_.Active = false; }

            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The base handler runs first, so MouseDown subscribers see the value from before the
            // click.
            base.OnMouseDown(e);

            // A click off the cursor jumps the value to the click's X position. Tracking then
            // starts either way, so the same press can go on to drag.
            if (!bar_.IsHit(new Point(e.X, e.Y)))
            {
                // Moving the cursor directly to the desired spot.
                bar_.UpdateValueToPoint(e.X);

                OnValueChanged();
                Invalidate();
            }

            // We are now in tracking mode
            bar_.StartTracking(e.X);
        }

        /// <summary>
        ///   Mouse is released
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Cancel tracking
            //
            bar_.StopTracking();

            // Fire event in case value changed
            OnValueChanged();

            // OnValueChanged above runs on every release, even without a change, so handlers must
            // tolerate repeated notifications with the same value.
            base.OnMouseUp(e);
        }

        // the mouse is over the slider/cursor area
        //
        protected override void OnMouseHover(EventArgs e)
        {
            // Hover fires once after the mouse rests, so the highlight stays on until OnMouseLeave
            // clears it.
            bar_.HiliteCursor = true;
            base.OnMouseHover(e);

            Invalidate();
        }

        // The mouse is no longer over the bar control
        //
        protected override void OnMouseLeave(EventArgs e)
        {
            bar_.HiliteCursor = false;
            base.OnMouseLeave(e);

            Invalidate();
        }

        /// <summary>
        /// Tooltips are off unless ShowToolTip is set.
        /// </summary>
        bool showToolTip_ = false;
        /// <summary>
        ///   Ability to set show/hide tooltip display.  Be default it is false.
        /// </summary>
        public bool ShowToolTip
        {
            get { return showToolTip_; }
            set { showToolTip_ = value; }
        }

        // Draw background from parent control assuming the control has no transparent elements
        //
        void FixBackground(Graphics g)
        {
            // Paints the parent's background and content behind this control, so the parts of the
            // control left unpainted show the parent.
            GraphicsState gs = g.Save();

            Rectangle area = new Rectangle(Location, Size);
            PaintEventArgs pe = new PaintEventArgs(g, area);

            // The passed rectangle is in parent coordinates, so the origin is shifted by the
            // control's location. The saved state is restored so that text and bar draw in client
            // coordinates.
            g.TranslateTransform(-Location.X, -Location.Y);

            InvokePaintBackground(Parent, pe);
            InvokePaint(Parent, pe);

            g.Restore(gs);
        }

        // Description text if desired
        //
        void DrawText(Graphics g)
        {
            Point textPt = ClientRectangle.Location;

            // Top alignments place the caption at the top padding. Middle alignments match no case
            // and leave it at the client origin.
            switch (TextAlign)
            {
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    textPt.X += DefaultPadding.Left;
                    textPt.Y += DefaultPadding.Top;
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    textPt.X += DefaultPadding.Left;
                    // Bottom alignments place the caption one font line above the bottom padding.
                    textPt.Y += ClientRectangle.Height - Padding.Bottom - (int)Font.GetHeight();
                    break;
            }

            Size textSize = TextRenderer.MeasureText(g, Text, Font);

            TextRenderer.DrawText(g, Text, Font, new Rectangle(textPt, textSize), ForeColor);
        }

        // Used to invalidate region for repainting and mouse hit test
        //
        Rectangle DrawingRect
        {
            get
            {
                // The band is always as tall as the Large cursor image, whatever style is in use.
                int rectHeight = LargeCursorHeight;

                Rectangle drawRect = new Rectangle(ClientRectangle.Location, ClientRectangle.Size);

                // Top-aligned captions put the band at the bottom and bottom-aligned captions put
                // it at the top. Middle alignments keep the whole client area.
                switch (TextAlign)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        drawRect.Y += ClientRectangle.Height - Padding.Bottom - rectHeight;
                        drawRect.Height = rectHeight;
                        break;

                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        drawRect.Y += Padding.Top;
                        drawRect.Height = rectHeight;
                        break;
                }

                return drawRect;
            }
        }

        /// <summary>
        ///   Paint entire control - background, text and slider
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The order matters: parent background first, then caption, then the bar on top.
            FixBackground(e.Graphics);
            DrawText(e.Graphics);
            // The rectangle is refreshed on every paint, and OnMouseMove skips hit testing while
            // it is still empty, before the first paint.
            bar_.DrawingRect = DrawingRect;
            bar_.Draw(e.Graphics, e.ClipRectangle);
        }

        /// <summary>
        ///   When scaling, only scale horizontal direction
        /// </summary>
        /// <param name="factor"></param>
        /// <param name="specified"></param>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Height is kept at 1 because FixedHeight governs the height, so scaling only widens
            // the control.
            factor.Height = 1.0f;

            // Allow base class to now do the work.
            base.ScaleControl(factor, specified);
        }
    }
}
