using Cognex.Checker.SDK.Core;
using Cognex.Checker.SDK.Utilities.Mathematics;

namespace Cognex.Checker.SDK.UserInterface
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Cognex.Checker.SDK.Core;
    using Cognex.Checker.SDK.Utilities.Mathematics;

    /// <summary>
    /// Summary description for PatternPositionDetector.
    /// </summary>
    class PatternPositionDetector : Gadget
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PatternPositionDetector(SensorData sd) : base(sd) { }
		
		public override void draw(Graphics g, double aspX, double aspY, int imgW, int imgH)
		{
			/// If the pattern has a rotation angle use it; else use the sensor rotation angle.
			float angle = (this.sd.FeatureAngle == 0) ? (float)this.sd.SensorAngle : (float)this.sd.FeatureAngle;

			if (this.IsFound)
			{
				/// Transorm the coordinate system origin.
				Matrix oldTransform = g.Transform;

				g.TranslateTransform(this.sd.FeatureCenterX * (float)aspX, this.sd.FeatureCenterY * (float)aspY);
				/// Rotate the coordinate system.
				g.RotateTransform(angle);
				/// Draw the sarching area with its search region and the image.
				Pen	pen = GraphicsUtils.DashedBorderPen;

				int w = XMath.IRound(this.sd.FeatureWidth * aspX);
				int h = XMath.IRound(this.sd.FeatureHeight * aspY);

				this.DrawRectangularRegion(g, - w/2, -h/2, w, h, false, pen, false);
				Brush brush = IsPass ? GraphicsUtils.TransparentPassBrush : GraphicsUtils.TransparentFailBrush;
				g.FillRectangle(brush, - w/2 - 0.5f, -h/2 - 0.5f, (float)w, (float)h);
		
				System.Drawing.Image image = Image;
				int imageOffset = 4;
                g.DrawImage(image, -w / 2 - image.Width - imageOffset, -h / 2 - image.Height - imageOffset);

				/// Draw the two crossed lines.
				g.DrawLine(GraphicsUtils.BorderPen, 0, -h/2, 0, h/2);
				g.DrawLine(GraphicsUtils.BorderPen, -w/2, 0, w/2, 0);
			
				g.Transform = oldTransform;
				oldTransform.Dispose();
			}
			else
			{
				/// Transorm the coordinate system origin.
				Matrix oldTransform = g.Transform;

				g.TranslateTransform(this.sd.FeatureCenterX * (float)aspX, this.sd.FeatureCenterY * (float)aspY);
				/// Rotate the coordinate system.
				g.RotateTransform(angle);
				/// Draw the sarching area with its search region and the image.
				Pen	pen = GraphicsUtils.DashedBorderPen;

				int w = XMath.IRound(this.sd.FeatureWidth * aspX);
				int h = XMath.IRound(this.sd.FeatureHeight * aspY);

                DrawRectangularRegion(g, -w / 2, -h / 2, w, h, false, pen, false);
				Brush brush = GraphicsUtils.TransparentFailBrush;
				g.FillRectangle(brush, - w/2 - 0.5f, -h/2 - 0.5f, (float)w, (float)h);
		
				System.Drawing.Image image = Image;
				int imageOffset = 4;
                g.DrawImage(image, -w / 2 - image.Width - imageOffset, -h / 2 - image.Height - imageOffset);

				/// Draw the two crossed lines.
				g.DrawLine(GraphicsUtils.BorderPen, 0, -h/2, 0, h/2);
				g.DrawLine(GraphicsUtils.BorderPen, -w/2, 0, w/2, 0);
			
				g.Transform = oldTransform;
				oldTransform.Dispose();
			}
		}
    }
}
