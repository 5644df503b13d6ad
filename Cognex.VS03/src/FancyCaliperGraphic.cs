using System;
using System.Drawing;

using Cognex.Mathematics;
using Cognex.Utilities;
using Cognex.Windows.Forms;

namespace Cognex.VS03
    {
	//===== FancyCaliperGraphic caliper graphic displayed on clone ==========================

	/// <summary>
	///   Caliper graphic displayed for VS03 clone
	/// </summary>
	/// <remarks>
	///   This shape is derived from the <see cref="CaliperGraphicBase"/> class.
	/// </remarks>
	class FancyCaliperGraphic : CaliperGraphicBase
		{
		// Resource bitmaps, given in argb color space
		private static int rulerHeight_;
		private static int bladeHeight_;

		private static Bitmap bar_;
		private static Bitmap barSheer_;

		private static Bitmap leftCaliper_;
		private static Bitmap leftCaliperGlowing_;
		private static Bitmap leftCaliperDim_;
		private static Bitmap leftCaliperSheer_;

		private static Bitmap rightCaliper_;
		private static Bitmap rightCaliperGlowing_;
		private static Bitmap rightCaliperDim_;
		private static Bitmap rightCaliperSheer_;

		private static Bitmap display_;
		private static Bitmap displaySheer_;

		private static Region leftCaliperRegion_;
		private static Region rightCaliper_Region_;
		private static Region displayRegion_;

		static FancyCaliperGraphic()
			{
			/**
			 * They're grab-bag routines for dealing with incoming bitmaps from the resources. 
			 * They bring the bitmaps into the desired color space, DPI, etc.
			 */
			Color transparentExceptionColor = Color.FromArgb(86, 95, 102);

			bar_ = FancyGraphicUtils.Munge(Properties.Resources.bar1);
			barSheer_ = FancyGraphicUtils.MakeTransparent(bar_, 0.25);
			rulerHeight_ = bar_.Size.Height;

			leftCaliper_ = FancyGraphicUtils.Munge(Properties.Resources.lft_blade0);
			bladeHeight_ = leftCaliper_.Height;
			leftCaliperGlowing_ = FancyGraphicUtils.Tint(FancyGraphicUtils.WidenBitmap(Properties.Resources.lft_blade0), 1.3, 1.3, 1.0);
			leftCaliperDim_ = FancyGraphicUtils.MakeTransparent(leftCaliper_, 0.5);
			leftCaliperSheer_ = FancyGraphicUtils.MakeTransparent(leftCaliper_, 0.25);
			leftCaliperRegion_ = FancyGraphicUtils.GetRegion(leftCaliper_, transparentExceptionColor);

			rightCaliper_ = FancyGraphicUtils.Munge(Properties.Resources.rt_blade0);
			rightCaliperGlowing_ = FancyGraphicUtils.Tint(FancyGraphicUtils.WidenBitmap(Properties.Resources.rt_blade0), 1.3, 1.3, 1.0);
			rightCaliperDim_ = FancyGraphicUtils.MakeTransparent(rightCaliper_, 0.5);
			rightCaliperSheer_ = FancyGraphicUtils.MakeTransparent(rightCaliper_, 0.25);
			rightCaliper_Region_ = FancyGraphicUtils.GetRegion(rightCaliper_, transparentExceptionColor);

			display_ = FancyGraphicUtils.Munge(Properties.Resources.display3);
			displaySheer_ = FancyGraphicUtils.MakeTransparent(display_, 0.25);
			displayRegion_ = FancyGraphicUtils.GetRegion(display_, transparentExceptionColor);

			}
		public static int RulerHeight 
			{ get { return rulerHeight_; } }
		public static int BladeHeight
			{ get { return bladeHeight_; } }

		public override void Draw(Graphics graphics, Display display, ImageStyle leftBladeStyle, ImageStyle rightBladeStyle, bool drawDisplay)
			{
			Transform2D iToD = display.ImageToDisplay;
			Vector2D cntr = iToD.MapPoint(this.Centre);
			double iToDScale = iToD.Element00; // For scaling the point from image to display DPI

			using (new GraphicsStateSaver(graphics))
				{
				graphics.TranslateTransform((float)cntr.X, (float)cntr.Y);
				float adjustedAngle = 0.0f;
				adjustedAngle = (float)this.Angle.ToDegrees();
				if (Math.Abs(adjustedAngle) < 0.1) adjustedAngle = 0.1f;
				if (Math.Abs(adjustedAngle - 90) < 0.1) adjustedAngle = 89.9f;
				if (Math.Abs(adjustedAngle + 90) < 0.1) adjustedAngle = -89.9f;
				graphics.RotateTransform((float)adjustedAngle);

				//Draw the ruler
				float horDpiScaling = (graphics.DpiX / 96.0f);
				float verDpiScaling = (graphics.DpiY / 96.0f);

				using (new GraphicsStateSaver(graphics))
					{
					graphics.TranslateTransform((float)(this.RulerExtentLeft * iToDScale), -bar_.Height * horDpiScaling / 2);
					graphics.ScaleTransform((float)((this.RulerExtentRight - this.RulerExtentLeft) * iToDScale / bar_.Width), (float)verDpiScaling);
					graphics.DrawImage(leftBladeStyle == ImageStyle.grayed ? barSheer_ : bar_, 0, 0);
					}

				// Draw the left blade
				// Note that the image being scaled is probably larger than
				// needed (e.g., in ccl the blade is narrower than the image).
				graphics.DrawImage(
					leftBladeStyle == ImageStyle.active ? leftCaliperGlowing_ : leftBladeStyle == ImageStyle.grayed ? leftCaliperSheer_ : leftBladeStyle == ImageStyle.normal ? leftCaliper_ : leftCaliperDim_,
					(float)(this.Blade1Position * iToDScale) - (leftCaliper_.Width + 1) * horDpiScaling,
					(float)(bar_.Height * horDpiScaling / 2 - 2),
					(float)(leftCaliper_.Width * horDpiScaling),
					(float)(leftCaliper_.Height * verDpiScaling)
					);
				// Draw the right blade
				graphics.DrawImage(
					rightBladeStyle == ImageStyle.active ? rightCaliperGlowing_ : rightBladeStyle == ImageStyle.grayed ? rightCaliperSheer_ : rightBladeStyle == ImageStyle.normal ? rightCaliper_ : rightCaliperDim_,
					(float)(this.Blade2Position * iToDScale),
					(float)(bar_.Height * horDpiScaling / 2 - 2),
					(float)(rightCaliper_.Width * horDpiScaling),
					(float)(rightCaliper_.Height * verDpiScaling)
					);
				// Draw the little display field
				if (drawDisplay)
					{
					graphics.DrawImage(leftBladeStyle == ImageStyle.grayed ? displaySheer_ : display_,
						(float)(this.Blade2Position * iToDScale),
						(float)(-display_.Height * verDpiScaling / 2),
						// in source image, display is oversized in ratio of image width to ccl width of 800/640
						(float)(display_.Width * horDpiScaling * 0.800f),
						(float)(display_.Height * verDpiScaling)
						);

					}

				}
			}

		/**
         * A hit here means that the mouse pointer falls within one of the active regions of the 
         * graphic's display. 
         */
		public override ShapeHitInfo HitTest(Vector2D point, Display display, bool selected, bool outOfBounds)
			{
			Transform2D iToD = display.ImageToDisplay;
			double iToDScale = iToD.Element00; // For scaling the point from image to display DPI

			// Find the center and scaling point
			Vector2D cntr = iToD.MapPoint(this.Centre);

			// DPI scaling 
			float dpi;
			using (Graphics graphics = display.CreateGraphics())
				{
				dpi = (float)(graphics.DpiX / 96.0);
				}

			// Rotate the point back to the original orientation
			// The rotation transform maps from the rotated frame to the unrotated frame,
			// so we need the reverse transformation
			Transform2D rot = new Transform2D(-this.Angle, 1.0, new Vector2D());
			point = rot * (point - cntr);

			// Compute positions of the parts in the rotated frame
			Vector2D pt = point + new Vector2D(-this.RulerExtentLeft * iToDScale, bar_.Height * dpi / 2);
			if (selected)
				{
				if (pt.X > 0 && pt.X < (this.RulerExtentRight - this.RulerExtentLeft) * iToDScale && pt.Y > -2.0 && pt.Y <= bar_.Height*dpi+2)
					return new ShapeHitInfo(0.0, CaliperHitKind.Interior);

				pt = point + new Vector2D(-this.Blade1Position * iToDScale + leftCaliper_.Width * dpi, -bar_.Height * dpi / 2);
				if (leftCaliperRegion_.IsVisible((PointF)pt))
					return new ShapeHitInfo(0.0, (object)(outOfBounds ? CaliperHitKind.InteriorWithOffDisplayBlade : CaliperHitKind.Blade1));
				pt = point + new Vector2D(-this.Blade2Position * iToDScale, -bar_.Height * dpi / 2);
				if (rightCaliper_Region_.IsVisible((PointF)pt))
					return new ShapeHitInfo(0.0, (object)(outOfBounds ? CaliperHitKind.InteriorWithOffDisplayBlade : CaliperHitKind.Blade2));
				pt = point + new Vector2D(-this.Blade2Position * iToDScale, display_.Height * dpi / 2);
				if (displayRegion_.IsVisible((PointF)pt))
					return new ShapeHitInfo(0.0, (object)CaliperHitKind.Interior);
				}
			return null;
			}
		}
    // end namespace Cognex.VS03
    }
