/*
 * Clips an endless line, held as a start point and angle, to a box by crossing it with the four
 * box edges, and projects points onto the line; times along the line equal distances because the
 * direction (cos, sin) has unit length.
 */
using System;
using Cognex.Checker.SDK.Utilities.Mathematics;

namespace Cognex.Mathematics {
    public sealed class Line {
        private Vector2D start_;
        private Angle angle_;

        public Line(Vector2D start, Angle angle) {
            start_ = start;
            angle_ = angle;
        }

        public LineSegment Clip(Box box) {
            double[] times = new double[4];

            // Top and bottom
            double sin = Math.Sin(angle_.ToRadians());
            // A line parallel to the top and bottom never crosses them; these extremes sort to the
            // ends, leaving the other pair of times in the middle.
            if (XMath.RealEqual(sin, 0, 0.0000001)) {
                times[0] = double.MaxValue;
                times[1] = double.MinValue;
            }
            else {
                times[0] = (box.Top - start_.Y) / sin;
                times[1] = (box.Top + box.Height - start_.Y) / sin;
            }

            // Left and right
            double cos = Math.Cos(angle_.ToRadians());
            if (XMath.RealEqual(cos, 0, 0.0000001)) {
                times[2] = double.MaxValue;
                times[3] = double.MinValue;
            }
            else {
                times[2] = (box.Left + box.Width - start_.X) / cos;
                times[3] = (box.Left - start_.X) / cos;
            }

            // For angle 0, start (0,5) and a 10 by 10 box at the origin, the sorted times are Min,
            // 0, 10, Max, giving (0,5) to (10,5).
            Array.Sort(times);

            // The segment of the line within the box consists of the
            // two middle times.
            Vector2D movement = new Vector2D(cos, sin);
            Vector2D one = start_ + times[1] * movement;
            Vector2D two = start_ + times[2] * movement;

            // Test if the line entirely misses the box.
            Vector2D midpoint = (one + two) / 2;
            // On a miss the middle times still give points, but their midpoint falls outside the
            // box, so a NaN segment is returned.
            if (midpoint.X < box.Left - 0.0000001 ||
                midpoint.X > box.Right + 0.0000001 ||
                midpoint.Y < box.Top - 0.0000001 ||
                midpoint.Y > box.Bottom + 0.0000001) {
                Vector2D nan = new Vector2D(double.NaN, double.NaN);
                return new LineSegment(nan, nan);
            }

            return new LineSegment(one, two);
        }

        public Vector2D Project(Vector2D point) {
            Vector2D movement = new Vector2D(Math.Cos(angle_.ToRadians()),
                Math.Sin(angle_.ToRadians()));
            // Signed distance from the start along the line.
            double distance = movement.Dot(point - start_);
            return start_ + distance * movement;
        }
    }
}
