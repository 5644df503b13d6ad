/*
 * Draws an edge position detector in three steps. First comes a dashed search rectangle about the
 * sensor center. Then, when IsFound is set, a pass- or fail-colored line is drawn about the
 * feature center, followed by the type icon. Each rotation is 90 degrees minus the stored angle,
 * and each transform is restored before the next step, so the icon is placed in unrotated, scaled
 * coordinates.
 */
using Cognex.Checker.SDK.Core;
using Cognex.Checker.SDK.Utilities.Mathematics;

namespace Cognex.Checker.SDK.UserInterface
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Cognex.Checker.SDK.Core;
    using Cognex.Checker.SDK.Utilities.Mathematics;

    class EdgePositionDetector : Gadget
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public EdgePositionDetector(SensorData sd) : base(sd){
        }

		public override void draw(Graphics g, double aspX, double aspY, int imgW, int imgH)
		{
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			/// Transform the image.
			Matrix oldTransorm = g.Transform;
			g.TranslateTransform(this.sd.SensorCenterX * (float)aspX, this.sd.SensorCenterY * (float)aspY);
			// For example, SensorAngle 30 turns the rectangle by 60 degrees.
			g.RotateTransform(90.0f - (float)this.sd.SensorAngle);				
			/// Draw the search region.
			Pen	pen = GraphicsUtils.DashedBorderPen;
			Point TLS = this.TLS();

            int w = XMath.IRound(this.sd.SensorWidth * aspX);
            int h = XMath.IRound(this.sd.SensorHeight * aspY);
            int x = XMath.IRound(TLS.X * aspX);
            int y = XMath.IRound(TLS.Y * aspY);
						
			this.DrawRectangularRegion(g, -w/2, -h/2, w, h, false, pen, false);
			/// Transform the image back.
			g.Transform = oldTransorm;
			oldTransorm.Dispose();

			int X1, Y1, X2, Y2;
			if (this.IsFound)
			{
                // Draw the feature center line.
                X1 = 0;
                Y1 = 0;
                X2 = XMath.IRound(this.sd.FeatureHeight / 2 * aspY);
                Y2 = XMath.IRound(-this.sd.FeatureHeight / 2 * aspY);
						
				// The variable is reused for a new saved copy; the earlier one was already
				// disposed.
				oldTransorm = g.Transform;
				g.TranslateTransform(this.sd.FeatureCenterX * (float)aspX, this.sd.FeatureCenterY * (float)aspY);
				g.RotateTransform(90.0f - (float)this.sd.FeatureAngle);				
				g.DrawLine(IsPass ? GraphicsUtils.PassPen : GraphicsUtils.FailPen, X1, X2, Y1, Y2);
				g.Transform = oldTransorm;
				oldTransorm.Dispose();
			}
            System.Drawing.Image image = Image;
            int imageOffset = 6;
            // The icon's bottom-right corner sits 6 pixels up and to the left of the scaled
            // top-left of the sensor region.
            g.DrawImage(image, x - image.Width - imageOffset, y - image.Height - imageOffset);
        }
    }
}
