/*
 * Draws a rectangular sensor: a dashed search region, a translucent pass or fail fill rotated
 * about the sensor centre, and the gadget icon beside the rotated top-left corner. The search
 * rectangle itself is drawn before any rotation is applied.
 */
using Cognex.Checker.SDK.Core;
using Cognex.Checker.SDK.Utilities.Mathematics;

namespace Cognex.Checker.SDK.UserInterface
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Cognex.Checker.SDK.Core;
    using Cognex.Checker.SDK.Utilities.Mathematics;

    class RectangularDetector : Gadget
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public RectangularDetector(SensorData sd) : base(sd) { }

        public override void draw(Graphics g, double aspX, double aspY, int imgW, int imgH)
        {
            Pen pen = GraphicsUtils.DashedBorderPen;
            Point TLS = this.TLS();
            int w = XMath.IRound(sd.SensorWidth * aspX);
            int h = XMath.IRound(sd.SensorHeight * aspY);
            int x = XMath.IRound(TLS.X * aspX);
            int y = XMath.IRound(TLS.Y * aspY);

            DrawRectangularRegion(g, x, y, w, h, false, pen, true);

            // The rotation by SensorAngle replaces g's transform and affects only the fill.
            using (Matrix oldTransform = new Matrix())
            {
                oldTransform.RotateAt((float)sd.SensorAngle, new PointF((float)sd.SensorCenterX, (float)sd.SensorCenterY));
                g.Transform = oldTransform;
                Brush brush = IsPass ? GraphicsUtils.TransparentPassBrush : GraphicsUtils.TransparentFailBrush;
                g.FillRectangle(brush, x - 0.5f, y - 0.5f, (float)w, (float)h);
                // After this call g holds the identity transform, so the icon below is placed with
                // explicitly rotated coordinates.
                g.ResetTransform();
            }

            System.Drawing.Image image = Image;
            int imageOffset = 4;
            // The icon follows the rotated corner; a 16x16 icon at corner (100,60) is drawn at
            // (80,40).
            Point imagePoint = RotatePointAroundACenterPoint(new Point(x, y), new Point(XMath.IRound(sd.SensorCenterX * aspX), XMath.IRound(sd.SensorCenterY * aspY)), sd.SensorAngle);
            g.DrawImage(image, imagePoint.X - image.Width - imageOffset, imagePoint.Y - image.Height - imageOffset);
        }
    }
}
