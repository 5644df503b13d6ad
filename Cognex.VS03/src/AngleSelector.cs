/*
 * Draws and edits a pair of angle limits, shown as two lines fanning out from a point just left of
 * an edge centre, with an arc between them and signed degree labels. Draw, DrawHandles and both
 * hit tests build the same line geometry through getLine, mapping from client coordinates into
 * display coordinates. Label placement goes through getTextAngle and getTextPath in both drawing
 * and hit testing, so clicks land on the labels where they were drawn. ComputeNewAngle turns a
 * dragged display point back into a limit kept within the bounds and the other limit.
 */
using System;
using Drawing = System.Drawing;
using Forms = System.Windows.Forms;
using Cognex.Mathematics;

namespace Cognex.VS03 {
	internal class AngleSelector {
		/// <summary>
		/// Scale factors are read from the diagonal of displayFromImage and used as display pixels
		/// per client unit. The three pens pick selection, pass or fail for the colored line, and
		/// dashed or solid for the outline.
		/// </summary>
		static public void Draw(Drawing.Graphics graphics, Angle lowAngle, Angle highAngle, Vector2D edgeCenter, double edgeLength, Transform2D displayFromClient, Transform2D displayFromImage, bool selected, bool pass, bool dashed, bool minimal) {
			double ppcX = displayFromImage.Element00;
			double ppcY = displayFromImage.Element11;

			Drawing.Brush fillBrush = selected ? Gadget.SearchRegionBrush : pass ? Gadget.PassBrush : Gadget.FailBrush;
			Drawing.Pen borderPen = selected ? Gadget.SearchRegionPen : pass ? Gadget.PassPen : Gadget.FailPen;
			Drawing.Pen outlinePen = dashed ? Gadget.DashedBorderPen : Gadget.BorderPen;

			// draw the lines that make up the selector
			for (int i = 0; i < 3; ++i) {
				// offset 1 screen pixel away from the edge
				double borderOffset = (i == 0 ? -1 : i == 1 ? 1 : 0) / ppcX;
				// Passes 0 and 1 draw the outline pen on either side of each line, and pass 2
				// draws the colored pen on the line itself, so the colored stroke ends up on top
				// of both outlines.
				Drawing.Pen pen = (i == 2) ? borderPen : outlinePen;

				LineSegment lowLine = getLine(lowAngle, edgeCenter, edgeLength, displayFromClient, displayFromImage, borderOffset);
				graphics.DrawLine(pen, lowLine.Start, lowLine.End);

				LineSegment highLine = getLine(highAngle, edgeCenter, edgeLength, displayFromClient, displayFromImage, borderOffset);
				graphics.DrawLine(pen, highLine.Start, highLine.End);
				// Draw an arc at the end of the line to match the angle selector in Display Image Mode
				float arcRadius = (float) ((lowLine.End - lowLine.Start).Length + (borderOffset * ppcX));
				// The arc radius is the line's display length plus the same offset (borderOffset
				// times ppcX is -1, +1 or 0), so the three arcs nest like the lines; each arc
				// starts at the high line's direction and sweeps by low minus high degrees.
				float arcStartAngle = (float) (highLine.End - highLine.Start).Angle.Normalized().ToDegrees();
				float arcSweepAngle = (float) (lowAngle - highAngle).ToDegrees();
				Vector2D edgeRectCenter = displayFromClient * new Vector2D(edgeCenter.X - (1 / ppcX), 0.0);
				Drawing.RectangleF arcRect = new Drawing.RectangleF((float) edgeRectCenter.X - arcRadius, (float) edgeRectCenter.Y - arcRadius, arcRadius * 2, arcRadius * 2);
				// Arcs of radius 1 or less are skipped, as happens when the lines are too short to
				// show.
				if (arcRadius > 1) {
					graphics.DrawArc(pen, arcRect, arcStartAngle, arcSweepAngle);
				}
			}
			// draw horizontal in Display Image Mode
			Vector2D horizontalLineStart = displayFromClient * new Vector2D(edgeCenter.X - (2 / ppcX), 1 / ppcY);
			// A short tick two screen pixels long, one screen pixel below client y 0, ending at
			// edgeCenter.X.
			Vector2D horizontalLineEnd = displayFromClient * new Vector2D(edgeCenter.X, 1 / ppcY);
			graphics.DrawLine(Gadget.BorderPen, horizontalLineStart, horizontalLineEnd);

			// draw the the textual labels
			Angle lowTextAngle = lowAngle;
			Angle highTextAngle = highAngle;

			// Labels are positioned from the spread-out angles that getTextAngle gives, but the
			// text itself shows the real lowAngle and highAngle.
			getTextAngle(ref lowTextAngle, ref highTextAngle);
			LineSegment lowTextLine = getLine(lowTextAngle, edgeCenter, edgeLength, displayFromClient, displayFromImage, 0.0);
			LineSegment highTextLine = getLine(highTextAngle, edgeCenter, edgeLength, displayFromClient, displayFromImage, 0.0);
			// With minimal set, only the lines, arcs and tick are drawn.
			if (!minimal) {
				DrawText(graphics, lowAngle, lowTextLine, outlinePen, fillBrush);
				DrawText(graphics, highAngle, highTextLine, outlinePen, fillBrush);
			}
		}

		/// <summary>
		/// Builds one line in client space and maps it to display space. The pivot sits one screen
		/// pixel left of edgeCenter.X on client y 0; in the frame rotated by angle, the line starts
		/// borderOffset along x and runs edgeLength along negative y.
		/// </summary>
		static private LineSegment getLine(Angle angle, Vector2D edgeCenter, double edgeLength, Transform2D displayFromClient, Transform2D displayFromImage, double borderOffset) {
			double currentPpc = displayFromImage.Element00;
			// account for the offset of the edge ruler
			Vector2D imageOrigin = new Vector2D(edgeCenter.X - (1.0 / currentPpc), 0);
			Transform2D angleRotation = new Transform2D(angle, 1, new Vector2D());

			// position the line near the edge
			Vector2D startPoint = angleRotation * new Vector2D(borderOffset, 0.0);
			startPoint = displayFromClient * (startPoint + imageOrigin);

			// then rotate it to the line angle
			Vector2D endPoint = angleRotation * new Vector2D(borderOffset, -edgeLength);
			endPoint = displayFromClient * (endPoint + imageOrigin);
			return new LineSegment(startPoint, endPoint);
		}

		/// <summary>
		/// Only the end point changes, clamped by a Box built from the visible bounds, so handles
		/// are placed on that clamped end.
		/// </summary>
		static private LineSegment clipLine(Drawing.RectangleF bounds, LineSegment seg) {
			Box box = new Box(bounds.X, bounds.Y, bounds.Width, bounds.Height);

			seg.End = box.ClampSegmentEndPoint(seg.Start, seg.End);
			return seg;
		}

		/// <summary>
		/// Spreads the label angles so the arc between them spans 40 to 320 degrees. Example: low
		/// 10 and high 30 sweep 20, so each moves out by 10, giving 0 and 40; a sweep of 340 moves
		/// each in by 10. Only the caller's copies change, through ref.
		/// </summary>
		static private void getTextAngle(ref Angle lowAngle, ref Angle highAngle) {
			double arcSweepAngle = (highAngle - lowAngle).Normalized().ToDegrees();
			if (arcSweepAngle < 40) {
				// we have too tight an arc: move the angles in a little to give the text and arrows some room
				lowAngle -= Angle.FromDegrees((40 - arcSweepAngle) / 2.0);
				highAngle += Angle.FromDegrees((40 - arcSweepAngle) / 2.0);
			} else if (arcSweepAngle > 320) {
				// we have too wide an arc: move the angles in a little to give the text and arrows some room
				lowAngle += Angle.FromDegrees((arcSweepAngle - 320) / 2.0);
				highAngle -= Angle.FromDegrees((arcSweepAngle - 320) / 2.0);
			}
		}

		/// <summary>
		/// Builds the label path already translated to its screen position; the caller owns and
		/// disposes it.
		/// </summary>
		static private Drawing.Drawing2D.GraphicsPath getTextPath(Drawing.RectangleF bounds, float dpiY, Angle angle, LineSegment angleLine) {
			// get a font and compute its size in pixels so we can get a good string size
			Drawing.Font font = new Drawing.Font("Tahoma", 13);
			// Converts the font size in points to pixels for AddString; e.g. 13 points at 96 dpi
			// gives 13 * 96 / 72 = 17.33.
			float fontSize = ((dpiY * font.SizeInPoints) / 72.0f);

			// Draw the text first so we can get its actual size on this screen
			string angleString = angle.ToDegrees().ToString();
			// Non-negative values get a leading plus, so labels read as +30 or -15.
			if (angleString[0] != '-') {
				angleString = '+' + angleString;
			}
			Drawing.Drawing2D.GraphicsPath textPath = new Drawing.Drawing2D.GraphicsPath();
			textPath.AddString(angleString,
				font.FontFamily, (int) font.Style, fontSize,
				new Drawing.PointF(0.0f, 0.0f),
				Drawing.StringFormat.GenericTypographic);

			// Position the text in the middle of the outer end of the angle line
			// position the text a little out past the end of the angle line
			Drawing.PointF textSize = new Drawing.PointF(textPath.GetBounds(new Drawing.Drawing2D.Matrix(), Gadget.BorderPen).Width, font.Height);
			font.Dispose();
			double r = (angleLine.End - angleLine.Start).Angle.Normalized().ToRadians();
			// The label centre is placed along the line direction, half the text width plus 4
			// pixels beyond the line end (half the text height in y), and then shifted back by
			// half the size to give the top-left corner.
			double idealTextLeftP = angleLine.End.X + (Math.Cos(r) * ((textSize.X / 2) + 4)) - (textSize.X / 2);
			double idealTextTopP = angleLine.End.Y + (Math.Sin(r) * ((textSize.Y / 2) + 4)) - (textSize.Y / 2);

			// clamp the text to the visible area
			double maxLeft = bounds.Width - textSize.X;
			double maxTop = bounds.Height - textSize.Y;
			// The corner is clamped to 0 and to the bounds minus the text size, so a label near a
			// window edge slides inward instead of being cut off.
			double clampedTextLeft = idealTextLeftP < 0 ? 0 : idealTextLeftP > maxLeft ? maxLeft : idealTextLeftP;
			double clampedTextTop = idealTextTopP < 0 ? 0 : idealTextTopP > maxTop ? maxTop : idealTextTopP;

			// draw the text
			Drawing.Drawing2D.Matrix mat = new Drawing.Drawing2D.Matrix();
			mat.Translate((float) clampedTextLeft, (float) clampedTextTop);
			textPath.Transform(mat);
			textPath.GetBounds(new Drawing.Drawing2D.Matrix(), Gadget.BorderPen);	// here for debugging. It also checks that the textPath is OK
			return textPath;
		}

		/// <summary>
		/// Fills the label with the pass, fail or selection brush and strokes it with the outline
		/// pen; the using block disposes the path that getTextPath returns.
		/// </summary>
		static private void DrawText(Drawing.Graphics graphics, Angle angle, LineSegment angleLine, Drawing.Pen borderPen, Drawing.Brush fillBrush) {
			using (Drawing.Drawing2D.GraphicsPath textPath = getTextPath(graphics.VisibleClipBounds, graphics.DpiY, angle, angleLine)) {
				graphics.FillPath(fillBrush, textPath);
				graphics.DrawPath(borderPen, textPath);
			}
		}

		/// <summary>
		/// Handles sit on the clipped end points of the real limit lines, the same points
		/// HandleHitTest tests against.
		/// </summary>
		static public void DrawHandles(Drawing.Graphics graphics, Angle lowAngle, Angle highAngle, Vector2D edgeCenter, double edgeLength, Transform2D displayFromClient, Transform2D displayFromImage) {
			LineSegment lowAngleLine = getLine(lowAngle, edgeCenter, edgeLength, displayFromClient, displayFromImage, 0.0);
			lowAngleLine = clipLine(graphics.VisibleClipBounds, lowAngleLine);
			LineSegment highAngleLine = getLine(highAngle, edgeCenter, edgeLength, displayFromClient, displayFromImage, 0.0);
			highAngleLine = clipLine(graphics.VisibleClipBounds, highAngleLine);
			SearchBox.DrawHandle(graphics, lowAngleLine.End);
			SearchBox.DrawHandle(graphics, highAngleLine.End);
		}

		/// <summary>
		/// Returns 0 with the matching side when the point falls inside either label's bounds,
		/// testing the low label first. Otherwise it returns the distance to the nearer limit line,
		/// with ties going to the low angle.
		/// </summary>
		static public double AngleSelectorHitTest(Vector2D point, Drawing.Graphics graphics, Angle lowAngle, Angle highAngle, Vector2D edgeCenter, double edgeLength, Transform2D displayFromClient, Transform2D displayFromImage, out bool isLowerAngle) {
			Angle lowTextAngle = lowAngle;
			Angle highTextAngle = highAngle;

			getTextAngle(ref lowTextAngle, ref highTextAngle);
			LineSegment lowLine = getLine(lowTextAngle, edgeCenter, edgeLength, displayFromClient, displayFromImage, 0.0);
			LineSegment highLine = getLine(highTextAngle, edgeCenter, edgeLength, displayFromClient, displayFromImage, 0.0);

			using (Drawing.Drawing2D.GraphicsPath textPath = getTextPath(graphics.VisibleClipBounds, graphics.DpiY, lowAngle, lowLine)) {
				Drawing.RectangleF lowerTextBounds = textPath.GetBounds(new Drawing.Drawing2D.Matrix(), Gadget.SearchRegionPen);
				if (lowerTextBounds.Contains(new Drawing.PointF((float) point.X, (float) point.Y))) {
					isLowerAngle = true;
					return 0;
				}
			}

			using (Drawing.Drawing2D.GraphicsPath textPath = getTextPath(graphics.VisibleClipBounds, graphics.DpiY, highAngle, highLine)) {
				Drawing.RectangleF highTextBounds = textPath.GetBounds(new Drawing.Drawing2D.Matrix(), Gadget.SearchRegionPen);
				if (highTextBounds.Contains(new Drawing.PointF((float) point.X, (float) point.Y))) {
					isLowerAngle = false;
					return 0;
				}
			}

			LineSegment lowAngleLine = getLine(lowAngle, edgeCenter, edgeLength, displayFromClient, displayFromImage, 0.0);
			LineSegment highAngleLine = getLine(highAngle, edgeCenter, edgeLength, displayFromClient, displayFromImage, 0.0);

			double lowDistance = lowAngleLine.DistanceFrom(point);
			double highDistance = highAngleLine.DistanceFrom(point);
			if (lowDistance <= highDistance) {
				isLowerAngle = true;
				return lowDistance;
			} else {
				isLowerAngle = false;
				return highDistance;
			}
		}

		/// <summary>
		/// A hit is a point within 4 display pixels of the clipped end point; distance is written
		/// only on a hit, so on a miss the caller's value stays as it was.
		/// </summary>
		static public bool HandleHitTest(Vector2D point, Drawing.Graphics graphics, Angle angle, Vector2D edgeCenter, double edgeLength, Transform2D displayFromClient, Transform2D displayFromImage, ref double distance) {
			LineSegment line = getLine(angle, edgeCenter, edgeLength, displayFromClient, displayFromImage, 0.0);
			line = clipLine(graphics.VisibleClipBounds, line);

			double lineDist = (point - line.End).Length;
			if (lineDist <= 4) {
				distance = lineDist;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The shift by 22 gives each cursor a band around its direction, and the modulo folds
		/// opposite directions together; e.g. 100 degrees gives 122, which picks SizeNS, and 30
		/// degrees gives 52, which picks SizeNWSE.
		/// </summary>
		static public Forms.Cursor GetHandleCursor(Angle rotation) {
			// compute which of the 4 possible rotated cursors we should use
			int cursorNumber = ((int) rotation.Normalized().ToDegrees() + 22) % 180;
			if (cursorNumber <= 45) {
				return Forms.Cursors.SizeWE;
			} else if (cursorNumber <= 90) {
				return Forms.Cursors.SizeNWSE;
			} else if (cursorNumber <= 135) {
				return Forms.Cursors.SizeNS;
			} else {
				return Forms.Cursors.SizeNESW;
			}
		}

		/// <summary>
		/// The point is mapped back into client space and its direction from edgeCenter is taken;
		/// adding 90 degrees undoes the quarter turn in getLine, whose lines run along negative y.
		/// The change from the dragged limit is wrapped to at most 180 degrees either way, so base
		/// 10 and pointer 350 give -20 and a new angle of -10, not 350.
		/// </summary>
		static public Angle ComputeNewAngle(Vector2D point, Vector2D edgeCenter, Transform2D displayFromClient, Angle lowAngle, Angle highAngle, bool isLowAngle, Angle lowerBound, Angle upperBound) {
			// Compute new angle
			Transform2D clientFromDisplay = displayFromClient.Inverse();
			Vector2D unmappedPoint = clientFromDisplay * point;
			Vector2D fromCenter = unmappedPoint - edgeCenter;
			Angle newAngle = fromCenter.Angle + Angle.FromDegrees(90);
			Angle baseAngle = isLowAngle ? lowAngle : highAngle;
			Angle deltaAngle = (newAngle - baseAngle).Normalized();
			if (deltaAngle > Angle.FromDegrees(180)) {
				deltaAngle -= Angle.FromDegrees(360);
			}
			newAngle = baseAngle + deltaAngle;
			// The result is clamped to lowerBound and upperBound, and then the dragged limit is
			// kept from crossing the other one: a low limit above highAngle returns highAngle, and
			// the reverse for the high limit.
			newAngle = newAngle > upperBound ? upperBound : newAngle < lowerBound ? lowerBound : newAngle;

			if (isLowAngle && newAngle > highAngle) {
				return highAngle;
			} else if (!isLowAngle && newAngle < lowAngle) {
				return lowAngle;
			}

			return newAngle;
		}
	}
}
