/*
 * Declares two serializable exceptions for sensor communication. SensorTimeoutException derives
 * directly from Exception, while SensorIOException derives from CheckerIOException, so handlers
 * written for that base class also catch it.
 */
namespace Cognex.VS03 {
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security;
using Cognex.Utilities;

[Serializable]
public class SensorTimeoutException : Exception {
	public SensorTimeoutException() { }
	public SensorTimeoutException(string message) : base(message) { }
	public SensorTimeoutException(string message, Exception innerException) : base(message, innerException) { }
	/// <summary>
	/// The protected serialization constructor lets the exception be rebuilt on deserialization,
	/// which the Serializable attribute expects.
	/// </summary>
	protected SensorTimeoutException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}

[Serializable]
public class SensorIOException : Cognex.Checker.SDK.Core.CheckerIOException {
	public SensorIOException() : base() { }
	public SensorIOException(string message) : base(message) { }
	public SensorIOException(string message, Exception innerException) : base(message, innerException) { }
	protected SensorIOException(SerializationInfo info, StreamingContext context) : base(info, context) { }
}
}
