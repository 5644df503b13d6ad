/*
 * Draws an area detector's overlay: its type icon and a dashed search rectangle. When IsFound is
 * set they are centered on and rotated to the feature; otherwise they use the sensor region.
 * Positions are scaled by aspX and aspY, and the caller's transform is saved and put back at the
 * end.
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
    /// Summary description for AreaPositionDetector.
    /// </summary>
    class AreaPositionDetector : Gadget
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AreaPositionDetector(SensorData sd) : base(sd) { }
		
		public override void draw(Graphics g, double aspX, double aspY, int imgW, int imgH)
		{
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;

			Matrix oldTransform = g.Transform;

			Point TLS = this.TLS();
			// This is the scaled top-left of the sensor region, e.g. TLS (100, 50) with aspX 0.5
			// gives x = 50. Both branches use it inside the translated and rotated space.
			int x = XMath.IRound(TLS.X * aspX);
			int y = XMath.IRound(TLS.Y * aspY);
			if(this.IsFound)
			{
				/// Transform the coordinate system origin.
				g.TranslateTransform(this.sd.FeatureCenterX * (float)aspX, this.sd.FeatureCenterY * (float)aspY);
				/// Rotate the coordinate system.
				g.RotateTransform((float)this.sd.SensorAngle);
				/// Draw the image.
				System.Drawing.Image image = Image;

				int imageOffset = 6;
				g.DrawImage(image, x - image.Width - imageOffset, y - image.Height - imageOffset);

				/// Draw the search area.
				DrawRectangularRegion(g, XMath.IRound(-this.sd.FeatureWidth * aspX/2.0), XMath.IRound(-this.sd.FeatureHeight * aspY/2.0),
									  XMath.IRound(this.sd.FeatureWidth * aspX), XMath.IRound(this.sd.FeatureHeight * aspY), 
									  false, GraphicsUtils.DashedBorderPen, false);
			}
			else
			{
				/// Transform the coordinate system origin.
				g.TranslateTransform(this.sd.SensorCenterX * (float)aspX, this.sd.SensorCenterY * (float)aspY);
				/// Rotate the coordinate system.
				g.RotateTransform((float)this.sd.SensorAngle);
				/// Draw the image.
				System.Drawing.Image image = Image;

				int imageOffset = 6;
				// The rectangle that follows is centered on the translated origin, e.g.
				// SensorWidth 80 at aspX 0.5 starts at -20 and is 40 wide. useRotation is false,
				// so the helper keeps the rotation set here.
				g.DrawImage(image, x - image.Width - imageOffset, y - image.Height - imageOffset);

				/// Draw the search area.
				this.DrawRectangularRegion( g, XMath.IRound(- this.sd.SensorWidth * aspX/2.0), XMath.IRound(- this.sd.SensorHeight * aspY/2.0), 
											XMath.IRound(this.sd.SensorWidth * aspX), XMath.IRound(this.sd.SensorHeight * aspY), 
											false, GraphicsUtils.DashedBorderPen, false);
			}

			// The Transform getter returns a copy, so the saved matrix is assigned back and then
			// disposed.
			g.Transform = oldTransform;
			oldTransform.Dispose();
		}
    }
}
