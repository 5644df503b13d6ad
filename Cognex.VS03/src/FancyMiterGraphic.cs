/*
 * Draws a miter tool as four bitmap layers (protractor, ruler bar, center piece and straightedge),
 * placed and rotated from the base class's angles, centres and offsets, and hit-tests against that
 * same layout. The static constructor builds each image once, in plain, sheer, dim and glow
 * variants, plus hit regions taken from the plain images. getLocations turns the base-class
 * geometry into DPI-scaled display offsets. Draw and HitTest both call it, so hits line up with
 * what was painted. Draw picks a bitmap set by ImageStyle and paints each layer under its own
 * saved graphics state.
 */
using System;
using System.Drawing;

using Cognex.Mathematics;
using Cognex.Utilities;
using Cognex.Windows.Forms;

namespace Cognex.VS03 {
  class FancyMiterGraphic : MiterGraphicBase {
    // Static pre-loaded images
    private static Bitmap ruler_;
    private static Bitmap protractor_;
    private static Bitmap center_;
    private static Bitmap straightEdge_;

    /// <summary>
    /// Variants for ImageStyle.Sheer, built with MakeTransparent factor 0.25; the ruler's sheer
    /// image is a separate resource instead.
    /// </summary>
    private static Bitmap rulerSheer_;
    private static Bitmap protractorSheer_;
    private static Bitmap centerSheer_;
    private static Bitmap straightEdgeSheer_;

    /// <summary>
    /// Variants for ImageStyle.Disabled (factor 0.5); the ruler has none and keeps its plain image.
    /// </summary>
    private static Bitmap protractorDim_;
    private static Bitmap centerDim_;
    private static Bitmap straightEdgeDim_;

    /// <summary>
    /// Variants for ImageStyle.Highlighted, tinted with factors 1.3, 1.3, 1.0.
    /// </summary>
    private static Bitmap protractorGlow_;
    private static Bitmap centerGlow_;
    private static Bitmap straightEdgeGlow_;

    /// <summary>
    /// Built from the plain images only, so hit testing does not change with the drawing style.
    /// </summary>
    private static Region protractorRegion_;
    private static Region centerRegion_;
    private static Region straightEdgeRegion_;

    /// <summary>
    /// Runs once before first use; the order matters because the sheer, dim, glow and region values
    /// are all derived from protractor_, center_ and straightEdge_, which must be assigned first.
    /// </summary>
    static FancyMiterGraphic() {
      ruler_ = Cognex.VS03.Properties.Resources.MiterBarTint;
      protractor_ =
        FancyGraphicUtils.WidenBitmap(Properties.Resources.MiterCircle);
      center_ = FancyGraphicUtils.Munge(Properties.Resources.MiterCenter);
      straightEdge_ =
        FancyGraphicUtils.Munge(Properties.Resources.MiterStraightedge);

      rulerSheer_ = Properties.Resources.MiterBarSheer;
      protractorSheer_ = FancyGraphicUtils.MakeTransparent(protractor_, 0.25);
      centerSheer_ = FancyGraphicUtils.MakeTransparent(center_, 0.25);
      straightEdgeSheer_ =
        FancyGraphicUtils.MakeTransparent(straightEdge_, 0.25);

      protractorDim_ = FancyGraphicUtils.MakeTransparent(protractor_, 0.5);
      centerDim_ = FancyGraphicUtils.MakeTransparent(center_, 0.5);
      straightEdgeDim_ = FancyGraphicUtils.MakeTransparent(straightEdge_, 0.5);

      protractorGlow_ = FancyGraphicUtils.Tint(protractor_, 1.3, 1.3,
                                               1.0);
      centerGlow_ =
        FancyGraphicUtils.Tint(center_, 1.3, 1.3, 1.0);
      straightEdgeGlow_ = FancyGraphicUtils.Tint(straightEdge_, 1.3, 1.3,
                                                 1.0);

      protractorRegion_ = FancyGraphicUtils.GetRegion(protractor_);
      centerRegion_ = FancyGraphicUtils.GetRegion(center_);
      straightEdgeRegion_ = FancyGraphicUtils.GetRegion(straightEdge_);
    }

    // Calculate sizes to adjust for DPI
    private void getLocations(
      Graphics graphics, Display display,
      out Vector2D rulerTranslation, out float rulerAngle,
      out Vector2D edgeTranslation, out float edgeAngle, out Vector2D
      protractorLoc, out Vector2D centerLoc, out Vector2D straightEdgeLoc,
      out PointF protractorSize, out PointF centerSize, out PointF
      straightEdgeSize, out RectangleF rulerDest, out RectangleF
      rulerExtent) {
      // Only the diagonal of this transform is read below, as pixels per image unit for
      // RulerOffset and the ruler extents.
      Transform2D image2display = display.ImageToDisplay;
      Transform2D ruler2rightvec = new Transform2D(Angle, 1.0, Centre);
      Transform2D rightvec2leftvec =
        new Transform2D(EdgeAngle, 1.0, EdgeCentre);
      Transform2D leftvec2display =
        image2display * ruler2rightvec * rightvec2leftvec;

      double scaleX = image2display.Element00;
      double scaleY = image2display.Element11;
      // Factor relative to 96 DPI; at 144 DPI dpiX is 1.5, so a 100-pixel-wide bitmap is drawn 150
      // pixels wide.
      float dpiX = graphics.DpiX / 96f;
      float dpiY = graphics.DpiY / 96f;

      // Convert angle to degrees
      rulerAngle = (float) Angle.ToDegrees();
      edgeAngle = (float) EdgeAngle.ToDegrees();

      // These two points become the origins that Draw translates to; EdgeCentre is rotated by the
      // ruler angle and added to Centre, so it is held relative to the ruler.
      rulerTranslation = image2display.MapPoint(Centre);
      edgeTranslation =
        image2display.MapPoint(Centre + EdgeCentre.Rotate(Angle.FromDegrees(rulerAngle)));

      // Ruler transformation to display/screen coordinates
      double yLoc =
        RulerOffset * scaleY -
        10 * dpiY; // border in local coordinates to correct ruler location

      // compute protractor X, Y offsets
      float diffAngle = rulerAngle - edgeAngle;
      // At exactly 90 degrees cos and tan are replaced by 1 and 0, which keeps 1 / cosdiffAngle
      // finite. For diffAngle 60, cos is 0.5, so 1 - 1/cos is -1.
      double cosdiffAngle =
        (diffAngle == 90 ? 1.0 : Math.Cos(Angle.FromDegrees(diffAngle).ToRadians()));
      double tandiffAngle =
        (diffAngle == 90 ? 0.0 : Math.Tan(Angle.FromDegrees(diffAngle).ToRadians()));
      // Because edgeAngle < rulerAngle exactly when diffAngle > 0, this is sign(diff) * (1 -
      // 1/cos): 60 gives -1 and -60 gives +1. At 0 it is 0, which leaves the protractor unshifted.
      double protractorXoffsetValue =
        ((double) edgeAngle < rulerAngle ? 1 - 1 / cosdiffAngle :
         -(1 - 1 / cosdiffAngle));
      // At diffAngle 0 this is -1, but protractorXoffsetValue and tandiffAngle are then 0, so both
      // offsets below become 0.
      double dirAngle = diffAngle > (float) 0.0 ? 1 : -1;
      double protractorXoffset =
        (dpiX * protractor_.Width / 2 * protractorXoffsetValue + scaleX *
         RulerOffset * tandiffAngle);
      double protractorYoffset =
        (dpiY * (protractor_.Height / 2 + 6) * tandiffAngle + scaleY *
         protractorXoffsetValue * RulerOffset * dirAngle);

      // compute protractor size and position
      protractorSize =
        new PointF(protractor_.Width * dpiX, protractor_.Height * dpiY);
      // All locations are relative to the origin Draw translates and rotates to. The protractor
      // sits left of it by its full width plus 4 scaled pixels and is centred vertically on yLoc.
      protractorLoc = new Vector2D(
        (-protractorSize.X - 4 * dpiX + protractorXoffset),
        (-protractorSize.Y / 2 - 1 * dpiY + yLoc));

      // compute straight edge center size and position
      centerSize = new PointF(center_.Width * dpiX, center_.Height * dpiY);
      // Shares the protractor's horizontal shift, so the center piece moves with it.
      centerLoc = new Vector2D(
        (-protractorSize.X + 1 * dpiX + protractorXoffset), (-9 * dpiY + yLoc));

      //find  the edge extends
      float extendSize = 30 * dpiX;
      // Ruler length in display pixels; extendSize adds 30 scaled pixels, split evenly because
      // loc2.X is moved left by half of it.
      float extentW2 = (float) ((-RulerExtentLeft + RulerExtentRight) * scaleX);
      // Minimum extent
      float extentH2 = 400;
      // Make horizontal offset to the left
      Vector2D loc2 =
        new Vector2D(RulerExtentLeft * scaleX - extendSize / 2,
                     12 * dpiY + yLoc);

      // This rectangle is in source-bitmap pixels and is cropped from ruler_ by resizeRulerBitmap,
      // so its width must fit inside the ruler bitmap for that Clone.
      rulerExtent = new RectangleF(0, 0, extentW2 + extendSize,
                                   (float) ruler_.Height);
      // A ruler shorter than 400 pixels is widened to 400 and shifted left by half the shortfall
      // to stay centred. With a total of 300, loc2.X drops by 50 and the width becomes 400.
      if ((extentW2 + extendSize) < extentH2) {
        loc2.X -= (extentH2 - (extentW2 + extendSize)) / 2;
        rulerExtent.Width = extentH2;
      }

      // Construct rectangle to draw ruler to, in orginal unrotated coordinate system
      rulerDest =
        new RectangleF((float) loc2.X,
                       (float) loc2.Y,
                       rulerExtent.Width,
                       (float) ruler_.Height);

      //StraightEdge transformation to display/screen coordinates
      straightEdgeSize = new PointF(straightEdge_.Width * dpiX,
                                    straightEdge_.Height * dpiY);
      // The straightedge ends at the origin horizontally and is shifted vertically by
      // protractorYoffset so it follows the protractor as the angles diverge.
      straightEdgeLoc = new Vector2D((-straightEdgeSize.X),
                                     -straightEdgeSize.Y / 2 - protractorYoffset -
                                     3 * dpiY + yLoc);
    }

    public override void Draw(Graphics graphics, Display display,
                              ImageStyle bladeStyle) {
      // Calculate positions
      Vector2D rulerLocation;
      float rulerAngle;
      Vector2D edgeLocation;
      float edgeAngle;
      Vector2D protractorLoc;
      Vector2D centerLoc;
      Vector2D straightEdgeLoc;
      PointF protractorSize;
      PointF centerSize;
      PointF straightEdgeSize;
      RectangleF rulerDest;
      RectangleF rulerExtent;
      getLocations(graphics, display, out rulerLocation, out rulerAngle,
                   out edgeLocation, out edgeAngle, out protractorLoc,
                   out centerLoc, out straightEdgeLoc, out protractorSize,
                   out centerSize, out straightEdgeSize, out rulerDest,
                   out rulerExtent);

      // Get images for display
      Bitmap ruler;
      Bitmap protractor;
      Bitmap center;
      Bitmap straightEdge;
      // Only Sheer has its own ruler image; Highlighted and Disabled change the other three
      // layers.
      switch (bladeStyle) {
      case ImageStyle.Highlighted:
        ruler = ruler_;
        protractor = protractorGlow_;
        center = centerGlow_;
        straightEdge = straightEdgeGlow_;
        break;
      case ImageStyle.Disabled:
        ruler = ruler_;
        protractor = protractorDim_;
        center = centerDim_;
        straightEdge = straightEdgeDim_;
        break;
      case ImageStyle.Sheer:
        ruler = rulerSheer_;
        protractor = protractorSheer_;
        center = centerSheer_;
        straightEdge = straightEdgeSheer_;
        break;
      case ImageStyle.Normal:
      default:
        ruler = ruler_;
        protractor = protractor_;
        center = center_;
        straightEdge = straightEdge_;
        break;
      }

      // Protractor during drawing
      using (new GraphicsStateSaver(graphics)) {
        graphics.TranslateTransform((float) edgeLocation.X,
                                    (float) edgeLocation.Y);
        graphics.RotateTransform(rulerAngle);
        graphics.DrawImage(protractor, (float) protractorLoc.X,
                           (float) protractorLoc.Y, protractorSize.X,
                           protractorSize.Y);
      }

      // Ruler
      using (new GraphicsStateSaver(graphics)) {
        graphics.TranslateTransform((float) rulerLocation.X,
                                    (float) rulerLocation.Y);
        graphics.RotateTransform(rulerAngle);
        // A new cropped bitmap is made on every draw and disposed right after use.
        using (Bitmap resizedRuler = resizeRulerBitmap(ruler, rulerExtent)) {
          graphics.DrawImage(resizedRuler, rulerDest);
        }
      }

      // Center
      using (new GraphicsStateSaver(graphics)) {
        graphics.TranslateTransform((float) edgeLocation.X,
                                    (float) edgeLocation.Y);
        graphics.RotateTransform(rulerAngle);
        graphics.DrawImage(center, (float) centerLoc.X, (float) centerLoc.Y,
                           centerSize.X, centerSize.Y);
      }

      // Straightedge
      using (new GraphicsStateSaver(graphics)) {
        graphics.TranslateTransform((float) edgeLocation.X,
                                    (float) edgeLocation.Y);
        // Only the straightedge turns by edgeAngle; the other layers follow the ruler angle.
        graphics.RotateTransform(edgeAngle);
        graphics.DrawImage(straightEdge, (float) straightEdgeLoc.X,
                           (float) straightEdgeLoc.Y, straightEdgeSize.X,
                           straightEdgeSize.Y);
      }
    }

    /// <summary>
    /// Crops the ruler from its top-left corner to the computed width, then copies columns 0 and 1
    /// mirrored onto the last two columns, so the cut end gets the same end cap as the left. At
    /// width 400, column 0 goes to 399 and column 1 to 398.
    /// </summary>
    private Bitmap resizeRulerBitmap(Bitmap ruler, RectangleF rulerExtent) {
      Bitmap resizedRuler = ruler.Clone(rulerExtent, ruler.PixelFormat);
      for (int col = 0; col < 2; col++) {
        int x = resizedRuler.Width - 1 - col;
        for (int y = 0; y < resizedRuler.Height; y++)
          resizedRuler.SetPixel(x, y, resizedRuler.GetPixel(col, y));
      }
      return resizedRuler;
    }

    /// <summary>
    /// Returns null unless the graphic is selected, and null again when no layer contains the
    /// point.
    /// </summary>
    public override ShapeHitInfo HitTest(Vector2D point, Display display,
                                         bool selected, bool outOfBounds) {
      if (!selected) {
        return null;
      }

      // Calculate positions
      Vector2D rulerLocation;
      float rulerAngle;
      Vector2D edgeLocation;
      float edgeAngle;
      Vector2D protractorLoc;
      Vector2D centerLoc;
      Vector2D straightEdgeLoc;
      PointF protractorSize;
      PointF centerSize;
      PointF straightEdgeSize;
      RectangleF rulerDest;
      RectangleF rulerExtent;

      // A Graphics is created only to read the display's DPI, which needs display to be a Control
      // for this cast.
      using (Graphics nulgraph = ((System.Windows.Forms.Control) display).
                                   CreateGraphics()) {
        getLocations(nulgraph, display, out rulerLocation, out rulerAngle,
                     out edgeLocation, out edgeAngle, out protractorLoc,
                     out centerLoc, out straightEdgeLoc, out protractorSize,
                     out centerSize, out straightEdgeSize, out rulerDest,
                     out rulerExtent);
      }

      // Rotations by the negated Draw angles bring the point from display space into each layer's
      // frame.
      Transform2D image2protRot =
        new Transform2D(Angle.FromDegrees(-rulerAngle), 1.0, new Vector2D(0, 0));
      Transform2D image2cernerRot =
        new Transform2D(Angle.FromDegrees(-edgeAngle), 1.0, new Vector2D(0, 0));

      // translate to center of straight edge
      Vector2D icproti = image2protRot * (point - rulerLocation);
      Vector2D icernerRoti = image2cernerRot * (point - edgeLocation);
      Vector2D irprotRot = image2protRot * (point - edgeLocation);

      // Checks run in priority order: straightedge, center, ruler, protractor. The ruler reports
      // Perimeter, the rest Interior, and each hit has distance 0.
      if (straightEdgeRegion_.IsVisible(
            (PointF) (icernerRoti - straightEdgeLoc)))
        return new ShapeHitInfo(0.0, EdgeHitKind.Interior);
      if (centerRegion_.IsVisible((PointF) (irprotRot - centerLoc)))
        return new ShapeHitInfo(0.0, EdgeHitKind.Interior);
      if (rulerDest.Contains((PointF) icproti))
        return new ShapeHitInfo(0.0, EdgeHitKind.Perimeter);
      if (protractorRegion_.IsVisible((PointF) (irprotRot - protractorLoc)))
        return new ShapeHitInfo(0.0, EdgeHitKind.Interior);
      return null;
    }
  }
}
