/*
 * Draws, hit-tests and constrains a rotatable rectangle over an image display. Each box is given
 * in its own frame together with a transform: displayFromBox maps it to display pixels for drawing
 * and hit tests, and imageFromBox (or an angle and centre with unit scale) maps it to image pixels
 * for limits. The box frame's origin is the rotation centre. Hit tests hand back distances and
 * flags for the caller to rank. The clip and compute methods take a proposed move, rotation or
 * resize and keep the box at least gutter + 0.1 pixel inside the image, clamping it or returning
 * the previous value when needed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Utility=Cognex.Utilities.Utility;

namespace Cognex.VS03 {

	/// <summary>
	/// method of drawing Search and Model boxes
	/// </summary>
	public class SearchBox {

		// Draw box
		public const int HandleRadius = 4;
		public const int RotationHandleRadius = 5;

		/// <summary>
		/// Draws the outline in three passes over the same corners. Pass 0 is undilated and pass 1
		/// is dilated by 2 display pixels, both with the border pen (dashed if requested). Pass 2
		/// is dilated by 1 pixel with the selection or pass/fail pen, so the coloured line lands
		/// between the two border lines and on top of them.
		/// </summary>
		public static void DrawBox(Graphics graphics, Box box, Transform2D displayFromBox, Transform2D displayFromImage, bool selected, bool pass, bool dashed) {
			// Only the diagonal of displayFromImage is read; dividing a pixel count by it gives
			// image units, e.g. at 2 display pixels per image pixel a 2-pixel dilation is 1 unit.
			double xScale = displayFromImage.Element00; double yScale = displayFromImage.Element11;
			// Shrink down one image pixel, due to improper anti-aliasing in GDI+
			box = new Box(new Vector2D(box.Left-1.0/xScale, box.Top-1.0/yScale), box.LowerRight);

			for (int i = 0; i < 3; ++i) {
				// Maps i = 0, 1, 2 to dilations 0, 2, 1.
				int dilation = i == 0 ? 0 : i == 1 ? 2 : 1;
				Box dilatedBox = box.Dilate(new Vector2D(dilation/xScale, dilation/yScale));
				// UpperLeft is repeated at the end so DrawLines closes the outline.
				Vector2D[] points = new Vector2D[]{ dilatedBox.UpperLeft, dilatedBox.UpperRight, dilatedBox.LowerRight, dilatedBox.LowerLeft, dilatedBox.UpperLeft };
				Point[] displayPoints = new Point[points.Length];
				for (int j = 0; j < points.Length; ++j) {
					Vector2D temp = displayFromBox*points[j];
					// Draw as a polygon, because DrawRectangle is improperly anti-aliased.
					displayPoints[j] = new Point((int)Math.Round(temp.X, MidpointRounding.AwayFromZero), (int)Math.Round(temp.Y, MidpointRounding.AwayFromZero));
				}
				Pen pen;
				if (i == 2) {
					if (selected) {
						pen = Gadget.SearchRegionPen;
					} else {
						pen = pass ? Gadget.PassPen : Gadget.FailPen;
					}
				} else if (dashed) {
					pen = Gadget.DashedBorderPen;
				} else {
					pen = Gadget.BorderPen;
				}
				graphics.DrawLines(pen, displayPoints);
			}
		}

		/// <summary>
		/// Each mapped corner is shifted half a pixel up and left before filling; with a null brush
		/// nothing is drawn.
		/// </summary>
		public static void DrawFilledBox(Graphics graphics, Box box, Transform2D displayFromBox, Brush brush) {
			Vector2D[] points = new Vector2D[]{ box.UpperLeft, box.UpperRight, box.LowerRight, box.LowerLeft };
			PointF[] displayPoints = new PointF[points.Length];
			for (int i = 0; i < points.Length; ++i) {
				displayPoints[i] = (PointF)(displayFromBox*points[i]-new Vector2D(0.5, 0.5));
			}
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddLines(displayPoints);
				if (brush != null)
					graphics.FillPath(brush, path);
			}
		}

		/// <summary>
		/// Returns the smallest display-space distance from point, already in display coordinates,
		/// to any of the four mapped edges; whether that counts as a hit is left to the caller.
		/// </summary>
		public static double BoxHitTest(Vector2D point, Box box, Transform2D displayFromBox) {
			// Assume that the region is not too small.
			// There may be maximum hit distance as a function of box size.
			LineSegment[] test = new LineSegment[]{ new LineSegment(box.UpperLeft, box.UpperRight), new LineSegment(box.UpperRight, box.LowerRight), new LineSegment(box.LowerRight, box.LowerLeft), new LineSegment(box.LowerLeft, box.UpperLeft) };
			double distance = Double.MaxValue;
			foreach (LineSegment line in test) {
				distance = Math.Min(distance, (displayFromBox*line).DistanceFrom(point));
			}
			return distance;
		}

		/// <summary>
		/// Draws a yellow L-shaped tick at each corner, both arms running from the corner along its
		/// edges toward the box interior. The upper-left, upper-right and lower-left anchors are
		/// offset by one unit outward past the top and left edges; the lower-right is not.
		/// </summary>
		public static void DrawModelRegion(Graphics graphics, Box box, Transform2D displayFromBox) {
			const double size = 8.0;
			// scale is the box-frame length that maps to 8 display pixels along the box x axis: if
			// one unit spans 2 pixels, scale is 4. Both arms use it.
			double scale = size/displayFromBox.MapVector(new Vector2D(1.0, 0.0)).Length;
			Pen pen = Pens.Yellow;
			Vector2D temp = box.UpperLeft+new Vector2D(-1.0, -1.0);
			Vector2D temp1 = displayFromBox*(temp+new Vector2D(scale, 0.0));
			Vector2D temp2 = displayFromBox*(temp+new Vector2D(0.0, scale));
			temp = displayFromBox*temp;
			graphics.DrawLine(pen, XMath.IRound(temp.X), XMath.IRound(temp.Y), XMath.IRound(temp1.X), XMath.IRound(temp1.Y));
			graphics.DrawLine(pen, XMath.IRound(temp.X), XMath.IRound(temp.Y), XMath.IRound(temp2.X), XMath.IRound(temp2.Y));
			temp = box.UpperRight+new Vector2D(0.0, -1.0);
			temp1 = displayFromBox*(temp+new Vector2D(-scale, 0.0));
			temp2 = displayFromBox*(temp+new Vector2D(0.0, scale));
			temp = displayFromBox*temp;
			graphics.DrawLine(pen, XMath.IRound(temp.X), XMath.IRound(temp.Y), XMath.IRound(temp1.X), XMath.IRound(temp1.Y));
			graphics.DrawLine(pen, XMath.IRound(temp.X), XMath.IRound(temp.Y), XMath.IRound(temp2.X), XMath.IRound(temp2.Y));
			temp = box.LowerLeft+new Vector2D(-1.0, 0.0);
			temp1 = displayFromBox*(temp+new Vector2D(scale, 0.0));
			temp2 = displayFromBox*(temp+new Vector2D(0.0, -scale));
			temp = displayFromBox*temp;
			graphics.DrawLine(pen, XMath.IRound(temp.X), XMath.IRound(temp.Y), XMath.IRound(temp1.X), XMath.IRound(temp1.Y));
			graphics.DrawLine(pen, XMath.IRound(temp.X), XMath.IRound(temp.Y), XMath.IRound(temp2.X), XMath.IRound(temp2.Y));
			temp = box.LowerRight+new Vector2D(0.0, 0.0);
			temp1 = displayFromBox*(temp+new Vector2D(-scale, 0.0));
			temp2 = displayFromBox*(temp+new Vector2D(0.0, -scale));
			temp = displayFromBox*temp;
			graphics.DrawLine(pen, XMath.IRound(temp.X), XMath.IRound(temp.Y), XMath.IRound(temp1.X), XMath.IRound(temp1.Y));
			graphics.DrawLine(pen, XMath.IRound(temp.X), XMath.IRound(temp.Y), XMath.IRound(temp2.X), XMath.IRound(temp2.Y));
		}

		public static void DrawHandle(Graphics graphics, Box box, Transform2D displayFromBox, SearchBoxCorner corner) {
			DrawHandle(graphics, displayFromBox*getCornerPoint(box, corner));
		}
		public static void DrawHandle(Graphics graphics, Box box, Transform2D displayFromBox, SearchBoxSide side) {
			DrawHandle(graphics, displayFromBox*getSidePoint(box, side));
		}
		/// <summary>
		/// The square is 2*HandleRadius = 8 pixels, placed from the truncated centre minus 4. The
		/// fill is inset half a pixel and one pixel smaller so the black outline drawn after it
		/// stays visible.
		/// </summary>
		public static void DrawHandle(Graphics graphics, Vector2D centre) {
			int x = (int)centre.X-HandleRadius, y = (int)centre.Y-HandleRadius;
			graphics.FillRectangle(Brushes.LightBlue, x+0.5f, y+0.5f, 2*HandleRadius-1, 2*HandleRadius-1);
			graphics.DrawRectangle(Pens.Black, x, y, 2*HandleRadius, 2*HandleRadius);
		}

		public static bool HandleHitTest(Vector2D point, double hitDistance, Box box, Transform2D displayFromBox, SearchBoxCorner corner, ref double distance) {
			return HandleHitTest(point, hitDistance, box, displayFromBox, getCornerPoint(box, corner), ref distance);
		}
		public static bool HandleHitTest(Vector2D point, double hitDistance, Box box, Transform2D displayFromBox, SearchBoxSide side, ref double distance) {
			return HandleHitTest(point, hitDistance, box, displayFromBox, getSidePoint(box, side), ref distance);
		}
		/// <summary>
		/// distance is written even on a miss, so callers can pick the nearest of several handles;
		/// a hit needs distance &lt;= HandleRadius + hitDistance, e.g. up to 6 pixels when
		/// hitDistance is 2.
		/// </summary>
		private static bool HandleHitTest(Vector2D point, double hitDistance, Box box, Transform2D displayFromBox, Vector2D handlePoint, ref double distance) {
			Vector2D location = displayFromBox*handlePoint;
			distance = (point-location).Length;
			return distance <= HandleRadius+hitDistance;
		}

		/// <summary>
		/// Degrees are rounded, shifted by 22 and reduced modulo 180, since opposite directions
		/// share a cursor, then split into 45-degree bands. Rotation 0 gives 22, so SizeNWSE for
		/// top-left and bottom-right corners; rotation 30 gives 52, so SizeNS.
		/// </summary>
		public static Cursor GetHandleCursor(SearchBoxCorner corner, Angle rotation) {
			int angle = (XMath.IRound(rotation.Normalized().ToDegrees())+22)%180;

			if (corner == SearchBoxCorner.BottomRight || corner == SearchBoxCorner.TopLeft) {
				if (angle <= 45) {
					return Cursors.SizeNWSE;
				} else if (angle <= 90) {
					return Cursors.SizeNS;
				} else if (angle <= 135) {
					return Cursors.SizeNESW;
				} else {
					return Cursors.SizeWE;
				}
			} else {
				// The other two corners use the same cursors moved two bands along, i.e. turned by
				// 90 degrees.
				if (angle <= 45) {
					return Cursors.SizeNESW;
				} else if (angle <= 90) {
					return Cursors.SizeWE;
				} else if (angle <= 135) {
					return Cursors.SizeNWSE;
				} else {
					return Cursors.SizeNS;
				}
			}
		}

		public static void DrawRotationHandle(Graphics graphics, Box box, Transform2D displayFromBox, SearchBoxSide side) {
			DrawRotationHandle(graphics, displayFromBox*getSidePoint(box, side));
		}
		/// <summary>
		/// Same layout as the square handle, but a circle 2*RotationHandleRadius = 10 pixels
		/// across.
		/// </summary>
		private static void DrawRotationHandle(Graphics graphics, Vector2D centre) {
			int x = (int)centre.X-RotationHandleRadius, y = (int)centre.Y-RotationHandleRadius;
			graphics.FillEllipse(Brushes.LightBlue, x+0.5f, y+0.5f, 2*RotationHandleRadius-1, 2*RotationHandleRadius-1);
			graphics.DrawEllipse(Pens.Black, x, y, 2*RotationHandleRadius, 2*RotationHandleRadius);
		}

		/// <summary>
		/// Same rule as HandleHitTest, with the handle at the side point and a radius of 5 plus
		/// hitDistance.
		/// </summary>
		public static bool RotationHandleHitTest(Vector2D point, double hitDistance, Box box, Transform2D displayFromBox, SearchBoxSide side, ref double distance) {
			Vector2D location = displayFromBox*getSidePoint(box, side);
			distance = (point-location).Length;
			return distance <= RotationHandleRadius+hitDistance;
		}

		public static Cursor GetRotationHandleCursor() {
			return Utility.LoadColorCursor(Cognex.VS03.Properties.Resources.RotationCursor);
		}

		/// <summary>
		/// The usable area is the image shrunk by gutter + 0.1 per side: a 640-wide image with
		/// gutter 2 allows x from 2.1 to 637.9. The returned box keeps its box-frame extents, but
		/// its Centre is set to an image position.
		/// </summary>
		public static Box ClipAndMove(Size size, Box box, Transform2D imageFromBox, int gutter) {
			const double Epsilon = 0.1;
			Box size1 = new Box(size).Dilate(new Vector2D(-gutter-Epsilon, -gutter-Epsilon));
			Box size2 = box.BoundingBox(imageFromBox);
			Box result;
			// Too large in either dimension: the corners are clipped instead. A clone is passed so
			// the caller's imageFromBox is left untouched.
			if (size2.Height > size1.Height || size2.Width > size1.Width) {
				Transform2D transform = imageFromBox.Clone();
				result = box.ClipCornersToFitInsideOf(size1, transform, Epsilon);
				result.Centre = transform*result.Centre;
			} else {
				// Fits in both dimensions: only the bounding box is slid inside the limits, and
				// its centre becomes the new centre.
				size2.MoveToFitInsideOf(size1);
				// Include original angle.
				result = box.Clone();
				result.Centre = size2.Centre;
			}
			return result;
		}
		public static Box ClipAndMove(Size size, Vector2D center, Box box, Angle angle, int gutter) {
			Transform2D imageFromBox = new Transform2D(angle, 1.0, center);
			return ClipAndMove(size, box, imageFromBox, gutter);
		}

		public static Vector2D ClipCentre(Size size, Vector2D center, Box box, Angle angle, int gutter) {
			Transform2D imageFromBox = new Transform2D(angle, 1.0, center);
			return ClipCentre(size, box, imageFromBox, gutter);
		}
		/// <summary>
		/// Like ClipAndMove but never resizes: the bounding box is capped to the usable size only
		/// to locate the centre, so a too-large box is centred as if it just fitted.
		/// </summary>
		public static Vector2D ClipCentre(Size size, Box box, Transform2D imageFromBox, int gutter) {
			Box size1 = new Box(size).Dilate(new Vector2D(-gutter-0.1, -gutter-0.1));
			Box size2 = box.BoundingBox(imageFromBox);
			size2.Height = Math.Min(size2.Height, size1.Height);
			size2.Width = Math.Min(size2.Width, size1.Width);
			size2.MoveToFitInsideOf(size1);
			return size2.Centre;
		}

		/// <summary>
		/// Each corner is rotated about center, rounded to 0.1 and must lie at least gutter + 0.1
		/// from every image edge; e.g. gutter 2 and width 640 allow x in 2.1..637.9.
		/// </summary>
		public static bool AngleOk(Box box, Vector2D center, Angle angle, Size imageSize, int gutter) {
			Transform2D imageFromBox = new Transform2D(angle, 1.0, center);
			Vector2D[] points = new Vector2D[]{ box.UpperLeft, box.UpperRight, box.LowerLeft, box.LowerRight };
			double limit = gutter+0.1;
			for (int i = 0; i < points.Length; ++i) {
				Vector2D temp = Round(imageFromBox*points[i], 1);
				if (temp.X < limit || temp.Y < limit || temp.X > imageSize.Width-limit || temp.Y > imageSize.Height-limit) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// point is in the box frame, whose origin is the rotation centre. The rotation added is
		/// the angle from the origin to point minus the angle to the handle's side point. The
		/// result is snapped to whole degrees and then approached one degree at a time, so rotation
		/// stops at the last angle that keeps every corner inside.
		/// </summary>
		public static Angle ComputeNewAngle(Cognex.Windows.Forms.Display display, Vector2D point, Box box, Transform2D imageFromBox, Angle originalAngle, SearchBoxSide side, int gutter) {
			Vector2D center = imageFromBox*new Vector2D(0.0, 0.0);
			// An angle that is already out of bounds is returned unchanged.
			if (!AngleOk(box, center, originalAngle, display.Image.Size, gutter))
				return originalAngle;
			Vector2D center1 = getSidePoint(box, side);
			Vector2D center2 = new Vector2D(0.0, 0.0);
			Angle angle1 = (center1-center2).Angle;
			Angle angle2 = (point-center2).Angle;
			Angle angle = originalAngle+(angle2-angle1);
			// Round it to an integer degrees for speed and consistency.
			angle = Angle.FromDegrees(XMath.IRound(angle.ToDegrees()));
			int originalDegrees = XMath.IRound(originalAngle.ToDegrees());
			int endDegrees = XMath.IRound(angle.ToDegrees());
			// Unwraps the target into [original-180, original+180) so the sweep takes the shorter
			// way: original 10 with target 350 gives -10, swept 10, 9, ..., -10.
			while (endDegrees < originalDegrees-360/2)
				endDegrees += 360;
			while (endDegrees >= originalDegrees+360/2)
				endDegrees -= 360;
			if (endDegrees > originalDegrees) {
				for (int endDegrees1 = originalDegrees; endDegrees1 <= endDegrees; ++endDegrees1) {
					// The first failing degree ends the sweep and the previous degree is returned;
					// e.g. a sweep up from 10 that fails at 14 returns 13.
					if (!AngleOk(box, center, Angle.FromDegrees(endDegrees1), display.Image.Size, gutter)) {
						Angle result = Angle.FromDegrees(endDegrees1-1);
						return result.Normalized();
					}
				}
			} else {
				for (int endDegrees2 = originalDegrees; endDegrees2 >= endDegrees; --endDegrees2) {
					if (!AngleOk(box, center, Angle.FromDegrees(endDegrees2), display.Image.Size, gutter)) {
						return Angle.FromDegrees(endDegrees2+1).Normalized();
					}
				}
			}
			return angle.Normalized();
		}

		/// <summary>
		/// Resizes a box symmetrically about its origin. The dragged corner is reflected into all
		/// four quadrants and each reflection is clamped to the usable area. The smallest absolute
		/// X and Y become the half-width and half-height, so every corner fits. Only the height is
		/// further capped by maxHeight.
		/// </summary>
		public static Box ComputeSymmetricResizeDimensions(Size imageSize, Vector2D point, Box box, Transform2D imageFromBox, SearchBoxCorner corner, Size minimumSize, Size maximumHeight, int gutter) {
			// halfMin covers both axes: minimumSize 20x30 gives 15. maxHeight is half the smaller
			// side of maximumHeight.
			double halfMin = Math.Max(minimumSize.Width, minimumSize.Height) / 2.0;
			double maxHeight = Math.Min(maximumHeight.Width, maximumHeight.Height) / 2.0;
			// Pushes the point outward on the dragged corner's side: with halfMin 15, a top-left
			// drag to (5, -40) becomes (-15, -40).
			point.Y = isTop(corner) ? Math.Min(point.Y, -halfMin) : Math.Max(point.Y, halfMin);
			point.X = isLeft(corner) ? Math.Min(point.X, -halfMin) : Math.Max(point.X, halfMin);
			Box screenBox = new Box(imageSize).Dilate(new Vector2D(-gutter-0.1, -gutter-0.1));
			Vector2D center = imageFromBox*new Vector2D(0.0, 0.0);
			Transform2D transform = imageFromBox.Inverse();
			Vector2D inter = findClampPointSymmetric(point, screenBox, imageFromBox, halfMin);
			Vector2D inter2 = findClampPointSymmetric(new Vector2D(-point.X, point.Y), screenBox, imageFromBox, halfMin);
			Vector2D inter3 = findClampPointSymmetric(new Vector2D(point.X, -point.Y), screenBox, imageFromBox, halfMin);
			Vector2D inter4 = findClampPointSymmetric(new Vector2D(-point.X, -point.Y), screenBox, imageFromBox, halfMin);
			// A mirror with no valid position returns (0,0), making this minimum, and that axis of
			// the box, zero.
			double ret = Math.Min(Math.Abs(inter.X), Math.Abs(inter2.X));
			ret = Math.Min(ret, Math.Abs(inter3.X));
			ret = Math.Min(ret, Math.Abs(inter4.X));
			double ret2 = Math.Min(Math.Abs(inter.Y), Math.Abs(inter2.Y));
			ret2 = Math.Min(ret2, Math.Abs(inter3.Y));
			ret2 = Math.Min(ret2, Math.Abs(inter4.Y));
			ret2 = Math.Min(ret2, maxHeight);
			Box result = new Box(new Vector2D(-ret, -ret2), new Vector2D(ret, ret2));
			Box result2 = result.BoundingBox(imageFromBox);
			return result;
		}

		/// <summary>
		/// Tries clamp segments ending at point in image space, starting from the centre, then from
		/// the X, Y and XY mirrors of point. It returns the first result whose |X| and |Y| in the
		/// box frame, rounded to 0.1, both reach halfMin, or (0,0) if none does.
		/// </summary>
		private static Vector2D findClampPointSymmetric(Vector2D point, Box screenBox, Transform2D imageFromBox, double halfMin) {
			Transform2D transform = imageFromBox.Inverse();
			Vector2D center = imageFromBox*new Vector2D(0.0, 0.0);
			Vector2D imagePoint = imageFromBox*point;
			Vector2D result = transform*screenBox.ClampSegmentEndPoint(center, imagePoint);
			if (Math.Round(Math.Abs(result.X), 1) >= halfMin && 
				Math.Round(Math.Abs(result.Y), 1) >= halfMin)
			{
				return result;
			}
			Vector2D imagePoint2 = imageFromBox*new Vector2D(-point.X, point.Y);
			result = transform*screenBox.ClampSegmentEndPoint(imagePoint2, imagePoint);
			if (Math.Round(Math.Abs(result.X), 1) >= halfMin && 
				Math.Round(Math.Abs(result.Y), 1) >= halfMin)
			{
				return result;
			}
			Vector2D imagePoint3 = imageFromBox*new Vector2D(point.X, -point.Y);
			result = transform*screenBox.ClampSegmentEndPoint(imagePoint3, imagePoint);
			if (Math.Round(Math.Abs(result.X), 1) >= halfMin && 
				Math.Round(Math.Abs(result.Y), 1) >= halfMin)
			{
				return result;
			}
			Vector2D imagePoint4 = imageFromBox*new Vector2D(-point.X, -point.Y);
			result = transform*screenBox.ClampSegmentEndPoint(imagePoint4, imagePoint);
			if (Math.Round(Math.Abs(result.X), 1) >= halfMin && 
				Math.Round(Math.Abs(result.Y), 1) >= halfMin)
			{
				return result;
			}
			return new Vector2D(0,0);//not valid
		}

		/// <summary>
		/// Top corners are handled by a 180-degree turn. Negating the box and point and adding a
		/// 180-degree rotation to the transform leaves every image position unchanged, and the old
		/// top edge becomes the bottom. The private overload then only resizes from the bottom, and
		/// its result is negated back. Because the turn also swaps left and right, top corners pass
		/// isLeft and bottom corners !isLeft as the right flag.
		/// </summary>
		public static Box ComputeResizeDimensions(Size imageSize, Vector2D point, Box box, Transform2D imageFromBox, SearchBoxCorner corner, Size minimumSize, Size maximumSize, int gutter) {
			if (isTop(corner)) {
				Transform2D transform = imageFromBox*new Transform2D(Angle.FromDegrees(180), 1.0, new Vector2D(0.0, 0.0));
				Box temp = new Box(-box.LowerRight, -box.UpperLeft);
				Vector2D temp1 = -point;
				Box temp2 = ComputeResizeDimensions(imageSize, temp1, temp, transform, isLeft(corner), minimumSize, maximumSize, gutter);
				return new Box(-temp2.LowerRight, -temp2.UpperLeft);
			} else {
				return ComputeResizeDimensions(imageSize, point, box, imageFromBox, !isLeft(corner), minimumSize, maximumSize, gutter);
			}
		}

		private static void AssertBadDimension() {
		}

		/// <summary>
		/// The top edge stays fixed while the bottom-right corner moves (right true, left edge
		/// fixed) or the bottom-left corner moves (right edge fixed). The point is clamped to the
		/// size limits in the box frame, then in image space in steps, each mapped back with
		/// boxFromImage. If the final rounded bounding box is not inside the rounded usable area,
		/// the original box is returned.
		/// </summary>
		private static Box ComputeResizeDimensions(Size imageSize, Vector2D point, Box box, Transform2D imageFromBox, bool right, Size minimumSize, Size maximumSize, int gutter) {
			Box screenSize = new Box(imageSize).Dilate(new Vector2D(-gutter-0.1, -gutter-0.1));
			Box bsize = box.BoundingBox(imageFromBox);
			if (!Round(screenSize, 0).Contained(Round(bsize, 1))) {
				AssertBadDimension();
			}
			if (right) {
				// E.g. Left -50 with widths 20..200 keeps X in -30..150.
				point.X = XMath.Clamp(point.X, box.Left+minimumSize.Width, box.Left+maximumSize.Width);
			} else {
				point.X = XMath.Clamp(point.X, box.Right-maximumSize.Width, box.Right-minimumSize.Width);
			}
			point.Y = XMath.Clamp(point.Y, box.Top+minimumSize.Height, box.Top+maximumSize.Height);

			//  Label this point as UpperRight and apply transform to normalize angle
			Transform2D boxFromImage = imageFromBox.Inverse();

			//  Clamp point y direction
			Vector2D imageCorner;
			Vector2D imagePoint;
			if (right) {
				// Clamp order: X along the top edge from the fixed corner, X again at minimum
				// height, Y down the fixed side, and finally the point on the segment from (new X,
				// top), so the new edges and corner all stay inside.
				imageCorner = imageFromBox*box.UpperLeft;
				imagePoint = screenSize.ClampSegmentEndPoint(imageCorner, imageFromBox*new Vector2D(point.X, box.Top));
				if (!Round(screenSize, 0).Contained(imagePoint)) {
					AssertBadDimension();
				}
				point = new Vector2D((boxFromImage*imagePoint).X, point.Y);

				Vector2D imageCorner2 = imageFromBox*new Vector2D(box.Left, box.Top+minimumSize.Height);
				imagePoint = screenSize.ClampSegmentEndPoint(imageCorner2, imageFromBox*new Vector2D(point.X, box.Top+minimumSize.Height));
				if (!Round(screenSize, 0).Contained(imagePoint)) {
					AssertBadDimension();
				}
				point = new Vector2D((boxFromImage*imagePoint).X, point.Y);
				imagePoint = screenSize.ClampSegmentEndPoint(imageCorner, imageFromBox*new Vector2D(box.Left, point.Y));
				if (!Round(screenSize, 0).Contained(imagePoint)) {
					AssertBadDimension();
				}
				point = new Vector2D(point.X, (boxFromImage*imagePoint).Y);

				imagePoint = imageFromBox*point;
				Vector2D imageCorner3 = imageFromBox*new Vector2D(point.X, box.Top);
				if (!Round(screenSize, 0).Contained(Round(imageCorner3, 1))) {
					AssertBadDimension();
				}
				imagePoint = screenSize.ClampSegmentEndPoint(imageCorner3, imagePoint);
				if (!Round(screenSize, 0).Contained(imagePoint)) {
					AssertBadDimension();
				}
				point = boxFromImage*imagePoint;
			} else {
				// Same steps mirrored, anchored at the upper-right corner and right edge.
				Vector2D imageCorner4 = imageFromBox*box.UpperRight;
				Vector2D imagePoint2 = screenSize.ClampSegmentEndPoint(imageCorner4, imageFromBox*new Vector2D(point.X, box.Top));
				point = new Vector2D((boxFromImage*imagePoint2).X, point.Y);

				Vector2D imageCorner5 = imageFromBox*new Vector2D(box.Right, box.Top+minimumSize.Height);
				imagePoint2 = screenSize.ClampSegmentEndPoint(imageCorner5, imageFromBox*new Vector2D(point.X, box.Top+minimumSize.Height));
				point = new Vector2D((boxFromImage*imagePoint2).X, point.Y);
				imagePoint2 = screenSize.ClampSegmentEndPoint(imageCorner4, imageFromBox*new Vector2D(box.Right, point.Y));
				point = new Vector2D(point.X, (boxFromImage*imagePoint2).Y);

				imagePoint2 = imageFromBox*point;
				Vector2D imageCorner6 = imageFromBox*new Vector2D(point.X, box.Top);
				imagePoint2 = screenSize.ClampSegmentEndPoint(imageCorner6, imagePoint2);
				point = boxFromImage*imagePoint2;
			}
			Box result3;
			// The point sets the moved corner, while the fixed top corner stays.
			if (right) {
				result3 = new Box(box.UpperLeft, point);
			} else {
				result3 = new Box(new Vector2D(point.X, box.Top), new Vector2D(box.Right, point.Y));
			}
			if (Round(screenSize, 0).Contained(Round(result3.BoundingBox(imageFromBox), 1))) {
				return result3;
			}
			return box;
		}

		private static Vector2D Round(Vector2D point, int decimals) {
			return new Vector2D(Math.Round(point.X, decimals), Math.Round(point.Y, decimals));
		}
		/// <summary>
		/// Left, top, width and height are rounded separately, so Right and Bottom are sums of
		/// rounded values.
		/// </summary>
		private static Box Round(Box box, int decimals) {
			return new Box(Math.Round(box.Left, decimals), Math.Round(box.Top, decimals), Math.Round(box.Width, decimals), Math.Round(box.Height, decimals));
		}

		private static bool isTop(SearchBoxCorner corner) {
			return corner == SearchBoxCorner.TopLeft || corner == SearchBoxCorner.TopRight;
		}
		private static bool isBottom(SearchBoxCorner corner) { return !isTop(corner); }
		private static bool isLeft(SearchBoxCorner corner) {
			return corner == SearchBoxCorner.TopLeft || corner == SearchBoxCorner.BottomLeft;
		}
		private static bool isRight(SearchBoxCorner corner) { return !isLeft(corner); }

		private static Vector2D getCornerPoint(Box box, SearchBoxCorner corner) {
			switch (corner) {
				case SearchBoxCorner.BottomLeft: return box.LowerLeft;
				case SearchBoxCorner.BottomRight: return box.LowerRight;
				case SearchBoxCorner.TopLeft: return box.UpperLeft;
				case SearchBoxCorner.TopRight: return box.UpperRight;
			}
			return new Vector2D();
		}
		/// <summary>
		/// Returns the point on the named side at 0 on the other axis, which is the side's midpoint
		/// when the box is centred on its origin; unlisted values give a default Vector2D.
		/// </summary>
		private static Vector2D getSidePoint(Box box, SearchBoxSide side) {
			switch (side) {
				case SearchBoxSide.Bottom: return new Vector2D(0.0, box.Bottom);
				case SearchBoxSide.Top: return new Vector2D(0.0, box.Top);
				case SearchBoxSide.Left: return new Vector2D(box.Left, 0.0);
				case SearchBoxSide.Right: return new Vector2D(box.Right, 0.0);
			}
			return new Vector2D();
		}
	}
}
