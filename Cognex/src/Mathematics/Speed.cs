/*
 * A speed with its unit; ToDouble converts it to another unit.
 */
using System;

namespace Cognex.Mathematics {
    /// <summary>
    /// Speed units, in the order of SpeedEditor's unit list.
    /// </summary>
    public enum SpeedUnitType { InchesPerSecond, FeetPerMinute, FeetPerSecond, MillimetersPerSecond, MetersPerMinute, MetersPerSecond }

    public enum LengthUnitType { Inches, Millimeters }

    [Serializable]
    public class Speed {
        // Millimetres per second in one of each unit, indexed by SpeedUnitType.
        private static readonly double[] mmPerSecond_ = { 25.4, 304.8 / 60, 304.8, 1, 1000.0 / 60, 1000 };
        private double value_;
        private SpeedUnitType unit_;

        public Speed(double value, SpeedUnitType unit) {
            value_ = value;
            unit_ = unit;
        }

        public double ToDouble(SpeedUnitType unit) {
            return value_ * mmPerSecond_[(int)unit_] / mmPerSecond_[(int)unit];
        }
    }
}
