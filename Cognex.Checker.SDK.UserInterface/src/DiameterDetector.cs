using Cognex.Checker.SDK.Core;
using Cognex.Checker.SDK.Utilities.Mathematics;

namespace Cognex.Checker.SDK.UserInterface
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Cognex.Checker.SDK.Core;
    using Cognex.Checker.SDK.Utilities.Mathematics;

    /// <summary>
    /// Summary description for DiameterDetector.
    /// </summary>
    class DiameterDetector : Gadget
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DiameterDetector(SensorData sd) : base(sd) { }
		
		public override void draw(Graphics g, double aspX, double aspY, int imgW, int imgH)
		{
			g.SmoothingMode = SmoothingMode.HighQuality;
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;

			/// Get the trasnformed center of the circle.
			int X = XMath.IRound(this.sd.FeatureCenterX * aspX);
			int Y = XMath.IRound(this.sd.FeatureCenterY * aspY);
			/// Get the transformed width and height of the ellipse.
			int w = XMath.IRound(this.sd.FeatureWidth * aspX);
			int h = XMath.IRound(this.sd.FeatureHeight * aspY);

			if (this.IsFound)
			{
				/// Draw a red ellipse and red diameter in case of failure.
				using (Pen pen = new Pen(this.IsPass ? GraphicsUtils.PassColor : GraphicsUtils.FailColor, 2.0f))
				{
					/// Draw the ellipse.
					g.DrawEllipse(pen, X - w/2, Y - h/2, w, h);
					/// Draw the diameter line.
					this.DrawLineWithArrowHeads(g, pen, X - w/2, Y, X + w/2, Y, 8.0f, 8.0f, true, false);
				}
			}
			else
			{
				/// Draw the search line.
				int X1 = XMath.IRound((this.sd.SensorCenterX - this.sd.SensorWidth/2.0) * aspX);
				int Y1 = XMath.IRound(this.sd.SensorCenterY * aspY);		
				int X2 = XMath.IRound((this.sd.SensorCenterX + this.sd.SensorWidth/2.0) * aspX);
				int Y2 = XMath.IRound(this.sd.SensorCenterY * aspY);

				/// Draw the failed search line.
				Pen pen = GraphicsUtils.FailedMeasureSensorPen;
				this.DrawFailedMeasSensor(g, pen, X1, Y1, X2, Y2);				
			}
		}
    }
}
