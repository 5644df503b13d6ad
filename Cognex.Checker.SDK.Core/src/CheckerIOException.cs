/*
 * Exception for a failed device connection: an IOException subclass offering the usual constructor
 * set.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Cognex.Checker.SDK.Core
{
	/// <summary>The device connection failed (005 names it SensorIOException).</summary>
	[Serializable]
	public class CheckerIOException : IOException {
		public CheckerIOException() : base() { }
		public CheckerIOException(string message) : base(message) { }
		public CheckerIOException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// Lets the exception be rebuilt from serialized data, as Serializable requires.
		/// </summary>
		protected CheckerIOException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
