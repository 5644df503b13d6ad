/*
 * Holds two values of possibly different types as a mutable value type with value equality. Equals
 * accepts only an object of exactly the same closed Pair type and then defers to ==. The ==
 * operator calls each component's own Equals, checking X first and Y only after X matches. !=
 * negates ==, and the hash combines the two component hashes with XOR.
 */
#region Using directives

using System;

#endregion

namespace Cognex.Utilities
{
    /// <summary>
    /// Represents an ordered pair of values.  The elements of the values
    /// may be of differing types.  This is often used as a return type
    /// for routines that might need to return two values instead of one.
    /// </summary>
    public struct Pair<T1, T2>
    {
        /// <summary>
        /// x element of the pair.
        /// </summary>
        private T1 x_;
        
        /// <summary>
        /// y element of the pair.
        /// </summary>
        private T2 y_;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public Pair(T1 x, T2 y)
        {
            // A struct constructor must assign both fields. The values are stored as given, so for
            // reference types the pair shares the objects rather than copying them.
            x_ = x;
            y_ = y;
        }

        /// <summary>
        /// Determines if the current object is equal to another.
        /// </summary>
        /// <param name="obj">The object to compare to.</param>
        /// <returns>True if obj refers to an object equal to this instance;
        /// False, otherwise.</returns>
        public override bool Equals(object obj)
        {
            // First check for null to avoid NullReferenceException.
            if (obj == null)
            {
                return false;
            }
            // Next check for any strange type of object.
            if (obj.GetType() != typeof(Pair<T1, T2>))
            {
                // The exact type comparison means a boxed Pair<int, string> compared with a
                // Pair<long, string> returns false, even when the values would look alike.
                return false;
            }
            else
            {
                // Now we can do a type-safe comparison.
                return (this == (Pair<T1, T2>)obj);
            }
        }
        
        /// <summary>
        /// Determines if a Pair is equal to another.
        /// </summary>
        /// <param name="lhs">The Pair that's on the left-hand-side of the
        /// equality operator (==).</param>
        /// <param name="rhs">The Pair that's on the right-hand-side of the
        /// equality operator (==).</param>
        /// <returns>True if lhs == rhs. False, otherwise.</returns>
        public static bool operator== (Pair<T1, T2> lhs, Pair<T1, T2> rhs)
        {
            // Compare individual components of the pair.
            if (object.Equals(lhs.X, rhs.X))
            {
                // Y is compared only once X has matched, and the result depends on each type's
                // Equals override, not on reference identity.
                return object.Equals(lhs.Y, rhs.Y);
            }
            
            return false;
        }

        /// <summary>
        /// Determines if a Pair is not equal to another.
        /// </summary>
        /// <param name="lhs">The pair that's on the left-hand-side of the
        /// inequality operator (!=).</param>
        /// <param name="rhs">The pair that's on the right-hand-side of the
        /// inequality operator (!=).</param>
        /// <returns>True if lhs != rhs. False, otherwise.</returns>
        public static bool operator!= (Pair<T1, T2> lhs, Pair<T1, T2> rhs)
        {
            // Use the == operator we already defined.
            return !(lhs == rhs);
        }

        /// <summary>
        /// Calculates the hash code of the object.
        /// </summary>
        /// <returns>The hash code.</returns>
        /// <remarks>
        /// <para>This XOR's both the X and Y before calculating
        /// the hash code since either may have a negative hash
        /// code and XOR assures the positive and negative codes
        /// will be handled.</para>
        /// </remarks>
        public override int GetHashCode()
        {
            // Equal pairs hash equally because == relies on the same components' Equals. XOR means
            // a pair whose two hashes match gives 0, and when T1 and T2 are the same type, (a, b)
            // and (b, a) collide. For example, hashes 5 and 3 give 6.
            return (X == null ? 0 : X.GetHashCode()) ^ (Y == null ? 0 : Y.GetHashCode());
        }

        /// <summary>
        /// Gets or sets the x component of the pair.
        /// </summary>
        public T1 X
        {
            get
            {
                return x_;
            }

            // Changing a component of a pair already used as a hashtable key changes its hash, so
            // the entry can no longer be found.
            set
            {
                x_ = value;
            }
        }
        /// <summary>
        /// Gets or sets the y component of the pair.
        /// </summary>
        public T2 Y
        {
            get
            {
                return y_;
            }

            set
            {
                y_ = value;
            }
        }
    }
}
