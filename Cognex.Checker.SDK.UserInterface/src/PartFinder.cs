/*
 * Draws a part-finding sensor: a dashed search rectangle, then the found feature's rectangle
 * outlined and filled translucent green or red under a rotation about the sensor centre.
 */
namespace Cognex.Checker.SDK.UserInterface {
  using System;
  using System.Drawing;
  using Cognex.Checker.SDK.Core;
  using Cognex.Checker.SDK.Utilities.Mathematics;
  using System.Drawing.Drawing2D;

  /// <summary>
  /// Summary description for PartFinder.
  /// </summary>
  class PartFinder : Gadget {

    /// <summary>
    /// Constructor
    /// </summary>
    internal PartFinder(SensorData sd) : base(sd){}
    
    public override void draw(Graphics g, double aspX, double aspY, int imgW, int imgH) {
      Pen pen = GraphicsUtils.DashedBorderPen;

      Point TLS = this.TLS();
      Point TLF = this.TLF();

      // Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
      int searchWidth  = (int)Math.Round(sd.SensorWidth*aspX);
      int searchHeight = (int)Math.Round(sd.SensorHeight*aspY);
      int x  = (int)Math.Round(TLS.X*aspX);
      int y  = (int)Math.Round(TLS.Y*aspY);
						
      DrawRectangularRegion(g, x, y, searchWidth, searchHeight, false, pen, true);
						
      int X  = (int)Math.Round(TLF.X * aspX);
      int Y  = (int)Math.Round(TLF.Y * aspY);
      int w  = (int)Math.Round(sd.FeatureWidth * (double)aspX);
      int h  = (int)Math.Round(sd.FeatureHeight * (double)aspY);
						
						
      // A new matrix replaces whatever transform g had; using disposes it after drawing.
      using (Matrix oldTransform = new Matrix())
      {
        oldTransform.RotateAt((float)sd.SensorAngle, new PointF((float)sd.SensorCenterX, (float)sd.SensorCenterY));
        g.Transform = oldTransform;
        // The outline sits one pixel outside the fill, which starts half a pixel before X and Y.
        g.DrawRectangle(pen, X - 1, Y - 1, w + 1, h + 1);
        g.FillRectangle(IsPass ? GraphicsUtils.TransparentPassBrush : GraphicsUtils.TransparentFailBrush, 
                        X - 0.5f, Y - 0.5f, (float)w, (float)h);
        // The Graphics is left with the identity transform, not the one it had on entry.
        g.ResetTransform();
      }
    }
  }
}
