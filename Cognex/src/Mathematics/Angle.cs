/*
 * An angle held in radians; Normalized folds it into [0, 2 pi).
 */
using System;

namespace Cognex.Mathematics {
    [Serializable]
    public struct Angle {
        private double radians_;

        /// <summary>
        /// The value is stored exactly as given, without folding, and the arithmetic operators
        /// below keep it that way. So sums can leave [0, 2 pi) until Normalized is called.
        /// </summary>
        public static Angle FromRadians(double radians) { Angle a; a.radians_ = radians; return a; }
        public static Angle FromDegrees(double degrees) { return FromRadians(degrees * Math.PI / 180.0); }
        public double ToRadians() { return radians_; }
        public double ToDegrees() { return radians_ * 180.0 / Math.PI; }

        public Angle Normalized() {
            // The C# % operator keeps the dividend's sign, so a negative angle leaves a negative
            // remainder that gets 2 pi added. For example, -pi/2 gives r = -pi/2 and returns 3
            // pi/2.
            double r = radians_ % (2 * Math.PI);
            return FromRadians(r < 0 ? r + 2 * Math.PI : r);
        }

        public static Angle operator +(Angle a, Angle b) { return FromRadians(a.radians_ + b.radians_); }
        public static Angle operator -(Angle a, Angle b) { return FromRadians(a.radians_ - b.radians_); }
        public static Angle operator -(Angle a) { return FromRadians(-a.radians_); }
        /// <summary>
        /// Comparisons and equality use raw radians with no wrap-around, so 0 and 2 pi are unequal
        /// unless both are normalized first.
        /// </summary>
        public static bool operator <(Angle a, Angle b) { return a.radians_ < b.radians_; }
        public static bool operator >(Angle a, Angle b) { return a.radians_ > b.radians_; }
        public static bool operator ==(Angle a, Angle b) { return a.radians_ == b.radians_; }
        public static bool operator !=(Angle a, Angle b) { return a.radians_ != b.radians_; }
        public override bool Equals(object obj) { return obj is Angle && this == (Angle)obj; }
        public override int GetHashCode() { return radians_.GetHashCode(); }
    }
}
