/*
 * Generic event arguments carry one or two values from an event source to its handlers, exposing
 * them read-only and rendering them as text.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Cognex.Utilities
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]
    public class DataEventArgs<T> : EventArgs
    {
        public DataEventArgs(T data)
        {
            data_ = data;
        }
        
        public T Data { get { return data_; } }

        private T data_;

        public override string ToString() {
			// A null payload renders as an empty string instead of throwing.
			return data_ == null ? string.Empty : data_.ToString();
		}
	}

    public class DataEventArgs<T1, T2> : EventArgs
    {
        public DataEventArgs(T1 first, T2 second)
        {
            first_ = first;
            second_ = second;
        }
        
        public T1 First { get { return first_; } }
        public T2 Second { get { return second_; } }

        private T1 first_;
        private T2 second_;

        public override string ToString() {
			// Each value renders separately, with null as empty, joined by one space, so a null
			// First and a Second of 5 give " 5".
			return (first_ == null ? string.Empty : first_.ToString()) + " " + (second_ == null ? string.Empty : second_.ToString());
		}
	}
}
