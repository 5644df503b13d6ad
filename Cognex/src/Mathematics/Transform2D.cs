/*
 * An affine 2-D transform: a 2x2 matrix (Element00..Element11) then a translation, so
 * MapPoint(p) = M p + t; a * b maps through b first, then a.
 */
using System;

namespace Cognex.Mathematics {
    [Serializable]
    public class Transform2D {
        private double e00_, e01_, e10_, e11_;
        private Vector2D translation_;

        public Transform2D(double e00, double e01, double e10, double e11, Vector2D translation) {
            e00_ = e00; e01_ = e01; e10_ = e10; e11_ = e11;
            translation_ = translation;
        }

        /// <summary>
        /// Rotates by rotation and scales by scale, then translates.
        /// </summary>
        public Transform2D(Angle rotation, double scale, Vector2D translation)
            : this(scale * Math.Cos(rotation.ToRadians()), -scale * Math.Sin(rotation.ToRadians()),
                   scale * Math.Sin(rotation.ToRadians()), scale * Math.Cos(rotation.ToRadians()), translation) {
        }

        public double Element00 { get { return e00_; } }
        public double Element01 { get { return e01_; } }
        public double Element10 { get { return e10_; } }
        public double Element11 { get { return e11_; } }
        public Vector2D Translation { get { return translation_; } set { translation_ = value; } }

        public Vector2D MapVector(Vector2D v) {
            return new Vector2D(e00_ * v.X + e01_ * v.Y, e10_ * v.X + e11_ * v.Y);
        }

        public Vector2D MapPoint(Vector2D p) { return MapVector(p) + translation_; }

        public Transform2D Inverse() {
            double det = e00_ * e11_ - e01_ * e10_;
            Transform2D inv = new Transform2D(e11_ / det, -e01_ / det, -e10_ / det, e00_ / det, new Vector2D());
            inv.translation_ = -inv.MapVector(translation_);
            return inv;
        }

        public Transform2D Clone() { return (Transform2D)MemberwiseClone(); }

        public static Vector2D operator *(Transform2D xf, Vector2D p) { return xf.MapPoint(p); }

        public static LineSegment operator *(Transform2D xf, LineSegment s) {
            return new LineSegment(xf.MapPoint(s.Start), xf.MapPoint(s.End));
        }

        public static Transform2D operator *(Transform2D a, Transform2D b) {
            return new Transform2D(a.e00_ * b.e00_ + a.e01_ * b.e10_, a.e00_ * b.e01_ + a.e01_ * b.e11_,
                a.e10_ * b.e00_ + a.e11_ * b.e10_, a.e10_ * b.e01_ + a.e11_ * b.e11_, a.MapPoint(b.translation_));
        }
    }
}
