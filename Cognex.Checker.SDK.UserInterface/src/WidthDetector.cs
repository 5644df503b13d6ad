/*
 * Draws a width measurement onto a Graphics whose coordinates are image coordinates scaled by aspX
 * and aspY. When the feature is found, it draws a two-headed ruler across the found width at the
 * feature centre, colored by pass or fail. Otherwise it draws the failed-measurement mark across
 * the full sensor width at the sensor centre. Both branches rotate by the sensor angle and then
 * restore the caller's transform.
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
    /// Draws a WidthDetector in the UI
    /// </summary>
    class WidthDetector : Gadget
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WidthDetector(SensorData sd) : base(sd) { }

		public override void draw(Graphics g, double aspX, double aspY, int imgW, int imgH)
        {

            g.SmoothingMode = SmoothingMode.HighQuality;
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;

            // Saved so that the translate and rotate below are undone at the end; the caller's
            // Graphics gets its transform back, and this Matrix, owned here, is then disposed.
            Matrix oldTransorm = g.Transform;

            if (this.IsFound)
            {
                /// Translate the coordinate system origin.
                g.TranslateTransform(this.sd.FeatureCenterX * (float)aspX, this.sd.FeatureCenterY * (float)aspY);
                /// Rotate the coordinate system.
                g.RotateTransform((float)this.sd.SensorAngle);
                /// Draw the width ruler.
                int X1 = XMath.IRound(- this.sd.FeatureWidth / 2.0 * aspX);
                int Y1 = XMath.IRound(0.0);
                int X2 = XMath.IRound(this.sd.FeatureWidth / 2.0 * aspX);
                int Y2 = XMath.IRound(0.0);

                using (Pen pen = new Pen(this.IsPass ? GraphicsUtils.PassColor : GraphicsUtils.FailColor, 2.0f))
                {
                    // In the rotated frame the ruler lies on the local x axis, centred on the
                    // origin; e.g. FeatureWidth 40 and aspX 0.5 give X1 -10 and X2 10, with 8-unit
                    // arrowheads at both ends.
                    this.DrawLineWithArrowHeads(g, pen, X1, Y1, X2, Y2, 8.0f, 8.0f, true, true);
                }
            }
            else
            {
                /// Translate the coordinate system origin.
                g.TranslateTransform(this.sd.SensorCenterX * (float)aspX, this.sd.SensorCenterY * (float)aspY);
                /// Rotate the coordinate system.
                g.RotateTransform((float)this.sd.SensorAngle);
                /// Draw the width ruler.
                int X1 = XMath.IRound(-this.sd.SensorWidth / 2.0 * aspX);
                int Y1 = XMath.IRound(0.0);
                int X2 = XMath.IRound(this.sd.SensorWidth / 2.0 * aspX);
                int Y2 = XMath.IRound(0.0);
                /// Draw the failed search line.
                Pen pen = GraphicsUtils.FailedMeasureSensorPen;

                // The pen comes from GraphicsUtils rather than being created here, so it is not
                // put in a using block.
                this.DrawFailedMeasSensor(g, pen, X1, Y1, X2, Y2);
            }

            g.Transform = oldTransorm;
            oldTransorm.Dispose();

        }
    }
}
