/*
 * Hosts a Tolerometer as a control, with cursor values, column level, colours and range minimum
 * stored in the bar and a repaint after each change. A mouse down off both cursors passes its x to
 * UpdateValueToPoint, and tracking then starts. A mouse move updates the dragged cursor and shows
 * the hovered cursor's value as a tooltip, and a mouse up stops tracking. Change events come from
 * comparing cursor values read before and after the bar is updated. With ShowText on, painting
 * reserves one text line above or below and gives the rest to the bar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Cognex.Utilities.Properties;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// The tolerance bar control over the library's Tolerometer: a value column between two
    /// cursors (MinCursorValue, MaxCursorValue) that the user drags.
    /// </summary>
    [Designer(typeof(HorizontalResizeDesigner))]
    public class CustomTolerometer : Control
    {
        private Tolerometer bar_;
        private bool showText_;
        private ContentAlignment textAlign_ = ContentAlignment.TopLeft;
        private ToolTip tip_ = new ToolTip();

        public CustomTolerometer()
        {
            // With ResizeRedraw every resize repaints, and OnPaint hands the bar its new
            // rectangle.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // The bar gets the slider bitmap resource and starts with a 0–100 range, five ticks
            // and visible cursors.
            bar_ = new Tolerometer(Resources.sliderwd);
            bar_.SpecularAngle = 55;
            bar_.BezelDepth = 3;
            bar_.RangeMin = 0;
            bar_.RangeMax = 100;
            bar_.Ticks = 5;
            bar_.ShowCursors = true;
            // A factor of 1 with the default offset of 0 makes the tooltip show the raw cursor
            // value.
            ToolTipValueScalingFactor = 1.0f;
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

        public event EventHandler MinCursorValueChanged;
        public event EventHandler MaxCursorValueChanged;

        public Color HighColor { get { return bar_.PassColor; } set { bar_.PassColor = value; Invalidate(); } }
        public Color LowColor { get { return bar_.FailColor; } set { bar_.FailColor = value; Invalidate(); } }
        public float RangeMin { get { return bar_.RangeMin; } set { bar_.RangeMin = value; Invalidate(); } }
        public bool ShowText { get { return showText_; } set { showText_ = value; Invalidate(); } }
        public ContentAlignment TextAlign { get { return textAlign_; } set { textAlign_ = value; Invalidate(); } }
        public bool ShowToolTip { get; set; }
        public float ToolTipValueScalingFactor { get; set; }
        public float ToolTipValueOffset { get; set; }

        public float MinCursorValue
        {
            get { return bar_.MinCursorValue; }
            // The event fires only when the new value differs from the bar's current one.
            set { if (value != bar_.MinCursorValue) { bar_.MinCursorValue = value; Invalidate(); Raise(MinCursorValueChanged); } }
        }

        public float MaxCursorValue
        {
            get { return bar_.MaxCursorValue; }
            set { if (value != bar_.MaxCursorValue) { bar_.MaxCursorValue = value; Invalidate(); Raise(MaxCursorValueChanged); } }
        }

        public float Value
        {
            get { return bar_.ColumnLevel; }
            set { bar_.ColumnLevel = value; Invalidate(); }
        }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>Raises the events of the cursors that moved since min and max were read.</summary>
        private void RaiseMoved(float min, float max)
        {
            // Each event fires only for a cursor whose value differs from the one read before the
            // bar was updated.
            if (bar_.MinCursorValue != min) { Raise(MinCursorValueChanged); Invalidate(); }
            if (bar_.MaxCursorValue != max) { Raise(MaxCursorValueChanged); Invalidate(); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Both values are captured first so that RaiseMoved can tell which cursor the click
            // changed.
            float min = bar_.MinCursorValue, max = bar_.MaxCursorValue;
            base.OnMouseDown(e);
            // Tracking starts whether or not the click hit a cursor; the bar's own hit test
            // decides what is dragged.
            if (!bar_.IsHit(e.Location))
                bar_.UpdateValueToPoint(e.X);
            RaiseMoved(min, max);
            bar_.StartTracking(e.Location);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (bar_.Tracking)
            {
                float min = bar_.MinCursorValue, max = bar_.MaxCursorValue;
                bar_.UpdateTrackingValues(e.X);
                RaiseMoved(min, max);
            }
            // The min region is checked first and the max region only when the point is not on
            // min. With ShowToolTip off, both stay false and the tooltip is deactivated.
            bool onMin = false, onMax = false;
            if (ShowToolTip)
                using (Region r = bar_.CursorMinRegion) onMin = r.IsVisible(e.Location);
            if (ShowToolTip && !onMin)
                using (Region r = bar_.CursorMaxRegion) onMax = r.IsVisible(e.Location);
            tip_.Active = onMin || onMax;
            if (tip_.Active)
            {
                float v = onMin ? bar_.MinCursorValue : bar_.MaxCursorValue;
                // The shown value is scaled, offset and rounded to a whole number: with factor
                // 100, a value of 0.125 gives 12.5, which rounds to 12.
                tip_.SetToolTip(this, Math.Round(v * ToolTipValueScalingFactor + ToolTipValueOffset).ToString(CultureInfo.CurrentUICulture));
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Ends any drag, whether or not one was in progress.
            bar_.StopTracking();
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect = ClientRectangle;
            if (showText_)
            {
                // Only the vertical placement follows TextAlign: the three top alignments put the
                // text above the bar and all others put it below, and the text always starts at
                // Padding.Left.
                int textHeight = (int)Math.Ceiling(Font.GetHeight());
                bool top = textAlign_ == ContentAlignment.TopLeft || textAlign_ == ContentAlignment.TopCenter || textAlign_ == ContentAlignment.TopRight;
                TextRenderer.DrawText(e.Graphics, Text, Font, new Point(Padding.Left, top ? Padding.Top : rect.Height - textHeight), ForeColor);
                // The bar gets the rest: a 40-pixel client with a font height of 13.3 gives 14
                // rows of text and 26 for the bar.
                rect = new Rectangle(rect.X, top ? rect.Y + textHeight : rect.Y, rect.Width, rect.Height - textHeight);
            }
            bar_.DrawingRect = rect;
            bar_.Draw(e.Graphics, e.ClipRectangle);
        }
    }
}
