/*
 * Draws a circular sensor's search area as three nested outlines around a translucent fill that is
 * green on pass and red on fail, then puts the gadget's icon at its upper left. draw scales the
 * top-left of the search area and the sensor size by the aspect factors and hands them to
 * DrawCircularRegion, which does all the region drawing.
 */
using Cognex.Checker.SDK.Core;
using Cognex.Checker.SDK.Utilities.Mathematics;

namespace Cognex.Checker.SDK.UserInterface
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Cognex.Checker.SDK.Core;
    using Cognex.Checker.SDK.Utilities.Mathematics;

    /// <summary>
    /// Draws a CircleDetector in the UI
    /// </summary>
    class CircleDetector : Gadget
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CircleDetector(SensorData sd) : base(sd)
        {
        }

        /// <summary>
        /// Each outline sits one pixel further out on every side; with x 10 and width 100 the three
        /// span 9–110, 8–111 and 7–112.
        /// </summary>
        internal void DrawCircularRegion(Graphics graphics, int x, int y, int searchWidth, int searchHeight,
            bool selected, Pen borderPen)
        {
            // Draw the circular region for the search.
            graphics.DrawEllipse(borderPen, x - 1, y - 1, searchWidth + 1, searchHeight + 1);
            if (!selected)
            {
                graphics.DrawEllipse(IsPass ?
					           GraphicsUtils.PassPen : GraphicsUtils.FailPen,
                               x - 2, y - 2, searchWidth + 3, searchHeight + 3);
            }
            else
            {
                // When selected, the middle ring becomes a yellow rectangle, so the selection
                // shows as a bounding box.
                graphics.DrawRectangle(Pens.Yellow, x - 2, y - 2, searchWidth + 3, searchHeight + 3);
            }
            graphics.DrawEllipse(borderPen, x - 3, y - 3, searchWidth + 5, searchHeight + 5);
            Brush brush = IsPass ? GraphicsUtils.TransparentPassBrush : GraphicsUtils.TransparentFailBrush;
            // The fill spans x-0.5 to x+width-0.5, inside the innermost outline.
            graphics.FillEllipse(brush, x - 0.5f, y - 0.5f, (float)searchWidth, (float)searchHeight);

        }

        public override void draw(Graphics g, double aspX, double aspY, int imgW, int imgH)
        {
            Pen pen = GraphicsUtils.DashedBorderPen;

            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            Point TLS = this.TLS();
            var x = XMath.IRound(TLS.X * aspX);
            var y = XMath.IRound(TLS.Y * aspY);

            // Size is truncated by the cast, not rounded: width 101 at aspX 0.5 gives 50.
            DrawCircularRegion(g, x, y , (int)(sd.SensorWidth * aspX), (int)(sd.SensorHeight * aspY), false, pen);

            System.Drawing.Image image = Image;
            // A negative offset moves the icon inward; with x 100 and a 16 px image it spans
            // 90–106, overlapping the region's left edge.
            int imageOffset = -6;
            g.DrawImage(image, x - image.Width - imageOffset, y - image.Height - imageOffset);
        }
    }
}
