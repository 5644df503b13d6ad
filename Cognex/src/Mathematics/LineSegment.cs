/*
 * A line segment between two points.
 */
using System;

namespace Cognex.Mathematics {
    [Serializable]
    public class LineSegment {
        public LineSegment(Vector2D start, Vector2D end) {
            Start = start;
            End = end;
        }

        public Vector2D Start { get; set; }
        public Vector2D End { get; set; }

        /// <summary>
        /// Distance from point to the nearest point of the segment.
        /// </summary>
        public double DistanceFrom(Vector2D point) {
            Vector2D d = End - Start;
            double len2 = d.Dot(d);
            double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, (point - Start).Dot(d) / len2));
            return (point - (Start + t * d)).Length;
        }
    }
}
