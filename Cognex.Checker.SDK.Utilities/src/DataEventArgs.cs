/*
 * Carries one or two values through standard .NET events by deriving from EventArgs and storing
 * the values at construction. The values sit in private fields that only the constructors set, and
 * read-only properties expose them, so a handler cannot swap the payload of a raised event.
 * ToString passes through to the stored values, joining two values with a single space.
 */
using System;

namespace Cognex.Checker.SDK.Utilities
{
    /// <summary>
    /// Wraps one piece of data in an event args type.
    /// </summary>
    /// <typeparam name="T">Type of data in the event args</typeparam>
    public class DataEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of DataEventArgs with the
        /// given data.
        /// </summary>
        /// <param name="data">Data to be wrapped.</param>
        public DataEventArgs(T data)
        {
            // For a reference type only the reference is stored, so the caller and every handler
            // see the same object.
            data_ = data;
        }

        /// <summary>
        /// Gets the wrapped data.
        /// </summary>
        public T Data
        {
            get
            {
                return data_;
            }
        }

        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // A null reference-type value gives an empty string instead of throwing.
            return data_ == null ? string.Empty : data_.ToString();
        }

        private T data_;
    }

    /// <summary>
    /// Wraps two pieces of data in an event args type.
    /// </summary>
    /// <typeparam name="T1">Type of first data</typeparam>
    /// <typeparam name="T2">Type of second data</typeparam>
    public class DataEventArgs<T1, T2> : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of DataEventArgs with the
        /// given data.
        /// </summary>
        /// <param name="first">First data to be wrapped.</param>
        /// <param name="second">Second data to be wrapped.</param>
        public DataEventArgs(T1 first, T2 second)
        {
            first_ = first;
            second_ = second;
        }

        /// <summary>
        /// Gets the first wrapped data.
        /// </summary>
        public T1 First
        {
            get
            {
                return first_;
            }
        }

        /// <summary>
        /// Gets the second wrapped data.
        /// </summary>
        public T2 Second
        {
            get
            {
                return second_;
            }
        }

        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            // Example: first 3 and second "mm" give "3 mm". A null reference in either value
            // gives an empty string for that value, as in the one-value form.
            return (first_ == null ? string.Empty : first_.ToString()) + " " + (second_ == null ? string.Empty : second_.ToString());
        }

        private T1 first_;
        private T2 second_;
    }
}
