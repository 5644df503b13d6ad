/*
 * CustomSensitivityBar's helper: a BrightnessLevelBar with a float value, a tick ruling and the
 * part of the column above the value shaded in BarColor.
 */
using System.Drawing;

namespace Cognex.Windows.Forms
{
    internal class SensitivityBar : BrightnessLevelBar
    {
        public SensitivityBar(Bitmap cursor) : base(cursor) { }
        public SensitivityBar(Bitmap cursor, float columnScale) : base(cursor, columnScale) { }
        public SensitivityBar(int cursorWidth, int cursorHeight) : base(cursorWidth, cursorHeight) { }

        public new float Value
        {
            get { return (float)base.Value; }
            set { base.Value = value; }
        }

        public Color BarColor { get; set; } = Color.Green;

        /// <summary>A tick every 5 units of the range.</summary>
        public void useDefaultRuling()
        {
            Ticks = (int)System.Math.Abs((RangeMax - RangeMin) / 5) + 1;
        }

        /// <summary>A tick every 10 units of the range.</summary>
        public void useCoarseTenRuling()
        {
            Ticks = (int)System.Math.Abs((RangeMax - RangeMin) / 10) + 1;
        }

        public new void Draw(Graphics g, Rectangle clipRectangle)
        {
            base.Draw(g, clipRectangle);
            if (g == null || DrawingRect.Width <= 0 || DrawingRect.Height <= 0)
                return;
            float left = DrawingRect.X + (float)RelativeLocation(Value);
            float right = DrawingRect.X + (float)RelativeLocation(RangeMax);
            float top = DrawingRect.Y + (DrawingRect.Height - ColumnHeight + TickHeight) / 2;
            using (Brush brush = new SolidBrush(Color.FromArgb(96, BarColor)))
                g.FillRectangle(brush, left, top, right - left, ColumnHeight);
        }
    }
}
