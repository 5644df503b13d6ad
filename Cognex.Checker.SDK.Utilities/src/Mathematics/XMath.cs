/*
 * Supplies generic Max, Min and Clamp for IComparable<T> values, with Clamp built by nesting Min
 * inside Max. It also has double helpers for rounding to int, equality within a tolerance and an
 * absolute remainder. All methods are static and keep no state.
 */
using System;

namespace Cognex.Checker.SDK.Utilities.Mathematics
{
    /// <summary>
    /// Exposes some useful mathematical functions.
    /// </summary>
    public static class XMath
    {
        /// <summary>
        /// Returns the maximum of the two specified IComparable objects.
        /// </summary>
        /// <typeparam name="T">The type of the objects to compare.</typeparam>
        /// <param name="value1">
        /// An IComparable to compare to value2.
        /// </param>
        /// <param name="value2">
        /// An IComparable to compare to value1.
        /// </param>
        /// <returns>The greater of value1 or value2</returns>
        public static T Max<T>(T value1, T value2) where T : IComparable<T>
        {
            // On a tie value1 is returned. For reference types value1 must be non-null, since
            // CompareTo is called on it.
            if (value1.CompareTo(value2) >= 0)
            {
                return value1;
            }
            return value2;
        }

        /// <summary>
        /// Returns the minimum of the two specified IComparable objects.
        /// </summary>
        /// <typeparam name="T">The type of the objects to compare.</typeparam>
        /// <param name="value1">
        /// An IComparable to compare to value2.
        /// </param>
        /// <param name="value2">
        /// An IComparable to compare to value1.
        /// </param>
        /// <returns>The smaller of value1 or value2</returns>
        public static T Min<T>(T value1, T value2) where T : IComparable<T>
        {
            // On a tie value2 is returned, the reverse of Max. This only matters when equal
            // instances can be told apart.
            if (value1.CompareTo(value2) >= 0)
            {
                return value2;
            }
            return value1;
        }

        /// <summary>
        /// Confines the given IComparable object to the given range.
        /// </summary>
        /// <typeparam name="T">The type of the objects to compare.</typeparam>
        /// <param name="value">is the IComparable object to confine.</param>
        /// <param name="minValue">is the minimum value in the range.</param>
        /// <param name="maxValue">
        /// is the maximum allowable value in the range.
        /// </param>
        /// <returns>
        /// An IComparable object containing the result of the clamping operation.
        /// </returns>
        public static T Clamp<T>(T value, T minValue, T maxValue) where T : IComparable<T>
        {
            // Min applies the upper bound first, then Max applies the lower bound. Example with
            // range 0 to 10: 15 gives Min(15,10)=10, then Max(10,0)=10; -3 gives Min(-3,10)=-3,
            // then Max(-3,0)=0. If minValue exceeds maxValue, the result is always minValue.
            return Max(Min(value, maxValue), minValue);
        }

        /// <summary>
        /// Rounds a double precision floating-point number to the nearest integral
        /// value, and rounds midpoint values to the nearest even number.
        /// </summary>
        /// <param name="value">A double-precision floating-point number.</param>
        /// <returns>The nearest integer.</returns>
        public static int IRound(double value)
        {
            // Math.Round without a MidpointRounding argument rounds halves to even: 2.5 gives 2,
            // 3.5 gives 4 and -2.5 gives -2. The cast then drops the zero fraction.
            return (int) Math.Round(value);
        }

        /// <summary>
        /// Defines how two real numbers (double-precision floating points) are equal, abstracting
        /// the barfibilities of the == operator with doubles.
        /// </summary>
        /// <param name="value1">is the first value to compare.</param>
        /// <param name="value2">is the second value to compare.</param>
        /// <param name="epsilon">
        /// is the minimum precision needed for determining equality.
        /// A good default is 1e-10.
        /// </param>
        /// <returns>
        /// <c>True</c> if value1 is within epsilon of value2; otherwise
        /// <c>false</c>.
        /// </returns>
        public static bool RealEqual(double value1, double value2, double epsilon)
        {
            // The comparison is strict, so a difference exactly equal to epsilon counts as
            // unequal. With epsilon 1e-10, 1.0 and 1.0 + 5e-11 are equal. Any NaN input gives
            // false.
            return Math.Abs(value1 - value2) < epsilon;
        }

        /// <summary>
        /// Finds the dimension based mod of value, making the result always positive
        /// for a positive y.
        /// </summary>
        /// <param name="x">The double value</param>
        /// <param name="y">The double mod</param>
        public static double PMod(double x, double y)
        {
            // The % operator keeps the sign of x, and Math.Abs removes it: PMod(7.5, 2) gives 1.5,
            // and PMod(-7.5, 2) also gives 1.5. A zero y yields NaN.
            return Math.Abs((double)(x % y));
        }
    }
}
