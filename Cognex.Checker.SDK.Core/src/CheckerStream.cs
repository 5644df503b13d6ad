/*
 * Abstract stream that cannot seek and builds its synchronous reads and writes on the subclass's
 * asynchronous Begin calls. Every End call is routed to one EndOperation, which tells reads from
 * writes. Subclasses supply the transfer itself and the buffer, padding, error and expiry members.
 */
using System;
using System.IO;

namespace Cognex.Checker.SDK.Core
{
	/// <summary>Base of the device streams (005 names it SensorStream).</summary>
	public abstract class CheckerStream : Stream
	{
		protected abstract int EndOperation(IAsyncResult asyncResult, bool isRead);
		public abstract bool Closed
		{
			get;
		}
		public abstract int ClearError();

		public abstract override void Flush();
		public abstract void Cancel();
		public abstract void Reset();
		public abstract int MaxBufferSize
		{
			get;
		}
		public abstract bool Expired
		{
			get;
		}
		public abstract int PaddingSize(int msgSize);
		public abstract int ReadBufferSize(int expectedMessageSize);

		public override int Read(byte[] buffer, int offset, int count)
		{
			// Starts an asynchronous read with no callback and waits on it at once, returning the
			// count that EndOperation reports.
			return EndRead(BeginRead(buffer, offset, count, null, null));
		}

		public override int EndRead(IAsyncResult asyncResult)
		{
			return EndOperation(asyncResult, true);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			EndWrite(BeginWrite(buffer, offset, count, null, null));
		}

		/// <summary>
		/// Same as Write, but returns the count EndOperation reports instead of discarding it.
		/// </summary>
		public int WriteExtended(byte[] buffer, int offset, int count)
		{
			return EndOperation(BeginWrite(buffer, offset, count, null, null), false);
		}

		/// <summary>
		/// Writes the whole array from offset 0.
		/// </summary>
		public int Write(byte[] buffer)
		{
			return EndOperation(BeginWrite(buffer, 0, buffer.Length, null, null), false);
		}

		public override void EndWrite(IAsyncResult asyncResult)
		{
			EndOperation(asyncResult, false);
		}

		public override bool CanRead
		{
			get { return true; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		/// <summary>
		/// Length and Position throw because the stream cannot seek.
		/// </summary>
		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}
		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
