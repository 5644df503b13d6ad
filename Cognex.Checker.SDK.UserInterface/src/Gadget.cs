/*
 * Base for overlay shapes that draw one detector's result from its SensorData. It maps the
 * detector type to an icon, reads pass and found bits from the result flags, and finds the
 * top-left corners of the sensor and feature regions. Subclasses implement draw and call the
 * shared helpers here: a triple-outlined rectangle, double-headed arrows, and a crossed circle for
 * a failed measurement.
 */
using Cognex.Checker.SDK.Core;
using System;

namespace Cognex.Checker.SDK.UserInterface
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using Cognex.Checker.SDK.Utilities.Mathematics;
    using resources;

    /// <summary>
    /// Summary description for Gadget.
    /// </summary>
    abstract class Gadget : Shape
    {
        /// <summary>
        /// Assigned by the constructor; the properties and helpers below read it at call time
        /// rather than caching values.
        /// </summary>
        protected SensorData sd;

        public abstract void draw(Graphics g, double aspX, double aspY, int imgW, int imgH);

        internal Gadget(SensorData sd)
        {
            this.sd = sd;
        }

        public System.Drawing.Image Image
        {
            get
            {
                // EdgeDetector and EdgePositionDetector share one icon. Unlisted types get none_
                // rather than null.
                switch (sd.Type)
                {
                    case GadgetDetectorType.PartFinder:
                        return Images.pattern;

                    case GadgetDetectorType.PatternPosition:
                        return Images.patternposition;

                    case GadgetDetectorType.WidthDetector:
                        return Images.bright;

                    case GadgetDetectorType.ContrastDetector:
                        return Images.contrast;

                    case GadgetDetectorType.EdgeDetector:
                    case GadgetDetectorType.EdgePositionDetector:
                        return Images.edge;

                    case GadgetDetectorType.BlobDetector:
                        return Images.blob;

                    case GadgetDetectorType.ColorDetector:
                        return Images.color;

                    default:
                        return none_;
                }
            }
        }

        /// <summary>
        /// A blank 1x1 bitmap, shared by every gadget as the fallback icon.
        /// </summary>
        static readonly System.Drawing.Image none_ = new Bitmap(1, 1);

        public bool IsPass
        {
            get
            {
                // Nonzero when any bit of the Pass mask is set in Flags; IsFound tests the Found
                // mask the same way.
                return ((sd.Flags & GadgetResult.Pass) != 0);
            }
        }

        public bool IsFound
        {
            get
            {
                return ((sd.Flags & GadgetResult.Found) != 0);
            }
        }

        protected Point TLS()
        {
            // Subtracts half the size from the center. Point takes ints, so the halves use integer
            // division, e.g. center (100, 60) and size 41x20 give (80, 50).
            return new Point(sd.SensorCenterX - (sd.SensorWidth / 2), sd.SensorCenterY - (sd.SensorHeight / 2));
        }

        protected Point TLF()
        {
            return new Point(sd.FeatureCenterX - (sd.FeatureWidth / 2), sd.FeatureCenterY - (sd.FeatureHeight / 2));
        }

        protected Point RotatePointAroundACenterPoint(Point point, Point center, double angle)
        {
            double theta = angle * (Math.PI / 180.0); // Convert to radians
            double cosTheta = Math.Cos(theta);
            double sinTheta = Math.Sin(theta);

            // Standard 2D rotation about center; with y pointing down on screen, a positive angle
            // turns clockwise. The int cast truncates toward zero, e.g. (10, 0) about (0, 0) at 90
            // degrees gives (0, 10), but a result like 9.9999 becomes 9.
            int newX = (int)(cosTheta * (point.X - center.X) - sinTheta * (point.Y - center.Y) + center.X);
            int newY = (int)(sinTheta * (point.X - center.X) + cosTheta * (point.Y - center.Y) + center.Y);

            Point newPoint = new Point(newX, newY);

            return newPoint;
        }

        internal void DrawRectangularRegion(Graphics graphics, int x, int y, int searchWidth, int searchHeight,
            bool selected, Pen borderPen, bool useRotation)
        {
            // The matrix starts as identity. With useRotation it turns about the unscaled sensor
            // center and replaces the Graphics transform outright. ResetTransform then leaves
            // identity rather than the caller's transform, so callers that set their own transform
            // pass false.
            using (Matrix oldTransform = new Matrix())
            {
                if (useRotation)
                {
                    oldTransform.RotateAt((float)sd.SensorAngle, new PointF((float)sd.SensorCenterX, (float)sd.SensorCenterY));
                    graphics.Transform = oldTransform;
                }
                // Three outlines are drawn 1 pixel apart: the border pen just outside, pass, fail
                // or yellow selection in the middle, and the border pen outermost. E.g. x = 10 and
                // width 20 give lefts 9, 8 and 7 with rights 30, 31 and 32.
                graphics.DrawRectangle(borderPen, x - 1, y - 1, searchWidth + 1, searchHeight + 1);
                if (!selected)
                {
                    graphics.DrawRectangle(IsPass ? 
												GraphicsUtils.PassPen : GraphicsUtils.FailPen,
                                                x - 2, y - 2, searchWidth + 3, searchHeight + 3);
                }
                else
                {
                    graphics.DrawRectangle(Pens.Yellow, x - 2, y - 2, searchWidth + 3, searchHeight + 3);
                }



                graphics.DrawRectangle(borderPen, x - 3, y - 3, searchWidth + 5, searchHeight + 5);
                if (useRotation)
                {
                    graphics.ResetTransform();
                }
            }
        }

        internal void DrawThermometer(Graphics graphics, int X, int Y, double radius, double aspX, double aspY,
            bool inverted, int imageHeight)
        {

        }

        /// <remarks>
        /// Arrows are drawn around the end points.
        /// </remarks>
        internal void DrawLineWithArrowHeads(Graphics graphics, Pen pen, int X1, int Y1, int X2, int Y2, float arrowW, float arrowL, bool horizontal, bool end)
        {
            graphics.DrawLine(pen, X1, Y1, X2, Y2);
            // With X1 left of X2, each head's two strokes run inward along the line, so the heads
            // point outward; the vertical case does the same with Y1 above Y2. When end is set, a
            // cross stop 6*arrowW long is added through each end point.
            if (horizontal)
            {
                graphics.DrawLine(pen, X1, Y1, X1 + arrowL, Y1 - arrowW);
                graphics.DrawLine(pen, X1, Y1, X1 + arrowL, Y1 + arrowW);
                graphics.DrawLine(pen, X2, Y2, X2 - arrowL, Y2 - arrowW);
                graphics.DrawLine(pen, X2, Y2, X2 - arrowL, Y2 + arrowW);
                if (end)
                {
                    graphics.DrawLine(pen, X1, Y1 - 3 * arrowW, X1, Y1 + 3 * arrowW);
                    graphics.DrawLine(pen, X2, Y2 - 3 * arrowW, X2, Y2 + 3 * arrowW);
                }
            }
            else
            {
                graphics.DrawLine(pen, X1, Y1, X1 + arrowW, Y1 + arrowL);
                graphics.DrawLine(pen, X1, Y1, X1 - arrowW, Y1 + arrowL);
                graphics.DrawLine(pen, X2, Y2, X2 + arrowW, Y2 - arrowL);
                graphics.DrawLine(pen, X2, Y2, X2 - arrowW, Y2 - arrowL);
                if (end)
                {
                    graphics.DrawLine(pen, X1 - 3 * arrowW, Y1, X1 + 3 * arrowW, Y1);
                    graphics.DrawLine(pen, X2 - 3 * arrowW, Y2, X2 + 3 * arrowW, Y2);
                }
            }
        }

        /// <remarks>
        /// Draws the picture states that a measurment tool failed to find the edge (for edge or width tools) or the center (for diameter tool). 
        /// The drawing draws a circle with crossline at the failed point. 
        /// </remarks>
        internal void DrawFailedMeasSensor(Graphics g, Pen pen, int X1, int Y1, int X2, int Y2)
        {
            // A null pen falls back to FailPen.
            Pen failedSearchPen = pen ?? GraphicsUtils.FailPen;
            try
            {
                g.DrawLine(failedSearchPen, X1, Y1, X2, Y2);
                // The midpoint uses integer division, e.g. (0, 0) to (21, 10) gives (10, 5). A
                // radius-5 circle is drawn there, crossed by the two diagonals of its bounding
                // square. Any exception from these calls is caught and dropped.
                int circleX = (X1 + X2) / 2;
                int circleY = (Y1 + Y2) / 2;
                const int cirlceRadius = 5;
                g.DrawEllipse(failedSearchPen, circleX - cirlceRadius, circleY - cirlceRadius, 2 * cirlceRadius, 2 * cirlceRadius);
                g.DrawLine(failedSearchPen, circleX - cirlceRadius, circleY - cirlceRadius, circleX + cirlceRadius, circleY + cirlceRadius);
                g.DrawLine(failedSearchPen, circleX + cirlceRadius, circleY - cirlceRadius, circleX - cirlceRadius, circleY + cirlceRadius);
            }
            catch (Exception)
            {
            }
        }

    }
}
