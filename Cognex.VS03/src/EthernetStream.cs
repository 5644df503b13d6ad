/*
 * Connects to a device over TCP and adapts the socket's asynchronous receive and send calls to the
 * stream's Begin/End pattern. ConnectionAttempt starts a BeginConnect and waits for it up to a
 * time limit, abandoning it if it runs late. Connection owns the socket and the device identity
 * used to reach it. BeginRead and BeginWrite wrap the socket's async result in
 * EthernetStreamAsyncResult, and EndOperation unwraps it to finish the receive or send. A
 * Deadline, keepAlive_, is turned on at connect, Reset, Reconnect and ClearError and snoozed
 * around each read and write; Expired reports it, and write completion throws once it has expired.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.IO;
using System.Net;

using Cognex.Cnx.Net;
using Cognex.Cnx.Net.Implementation;

namespace Cognex.VS03
{
	/// <summary>
	/// Wraps the socket's async result so that the caller's callback and EndOperation receive this
	/// object; the wait handle and completion flags are read from originalAR, so originalAR must be
	/// set before any of them is read.
	/// </summary>
	class EthernetStreamAsyncResult : IAsyncResult
	{
		#region Fields
		public Socket workSocket;
		public object state = null;
		public AsyncCallback callback = null;
		public byte[] buffer = null;
		public int offset = 0;
		public int count = 0;
		/// <summary>
		/// Set from the BeginReceive or BeginSend return value, then set again in the callback to
		/// the result passed there; EndOperation passes it to EndReceive or EndSend.
		/// </summary>
		public IAsyncResult originalAR = null;
		#endregion

		#region IAsyncResult Members
		public object AsyncState
		{
			get { return state; }
		}

		public WaitHandle AsyncWaitHandle
		{
			get { return originalAR.AsyncWaitHandle; }
		}

		public bool CompletedSynchronously
		{
			get { return originalAR.CompletedSynchronously; }
		}

		public bool IsCompleted
		{
			get { return originalAR.IsCompleted; }
		}
		#endregion
	}

	// Base sensor stream: 001's CheckerStream.
	public abstract class SensorStream : Cognex.Checker.SDK.Core.CheckerStream
	{
	}
	// Stream for Ethernet sensors

	public class ENetStream : SensorStream
	{
		public const int Timeout = 12000; // 12 second timeout for network messages

		#region Internal classes
		/// <summary>
		/// Owns the current socket and the device it was opened to; Client stays null until the
		/// first successful tryConnect, which closes any previous socket before replacing it.
		/// </summary>
		sealed class Connection : IDisposable
		{
			Socket client_;
			CnxCogNamerDevice device_; // used by error reporting

			bool disposed = false;
			internal Connection(CnxCogNamerDevice device)
			{
				device_ = device;
			}
			internal Socket Client { get { return client_; } set { client_ = value; } }

			/// <summary>
			/// Shutdown is tried only on a connected socket and its errors are ignored; the socket
			/// is then closed either way.
			/// </summary>
			internal void Close()
			{
				if (client_.Connected)
				{
					try
					{
						client_.Shutdown(SocketShutdown.Both);
					}
					catch (Exception) { }
				}
				client_.Close();
			}


			internal CnxCogNamerDevice Device { get { return device_; } set { device_ = value; } }

			public void Dispose()
			{
				Tracer.WriteLine("+Disposing Connection " + client_.LocalEndPoint);
				// The flag makes repeat calls only trace; the first call closes the socket and
				// then disposes it.
				if (!disposed)
				{
					Tracer.WriteLine("++Disposing Connection " + client_.LocalEndPoint);
					Close();
					client_.Dispose();
					disposed = true;
					GC.SuppressFinalize(this);
				}
				Tracer.WriteLine("-Disposing Connection ");
			}
		}

		// This class is basically from the MSDN socket ASync article
		class ConnectionAttempt
		{
			/// <summary>
			/// done_ is set by the connect callback and abort_ by a waiter that gave up; whichever
			/// side finishes last closes both events.
			/// </summary>
			ManualResetEvent abort_;
			ManualResetEvent done_;
			IPEndPoint ep_;
			Socket s_;
			public ConnectionAttempt(Socket s, IPEndPoint ipe)
			{
				done_ = new ManualResetEvent(false);
				abort_ = new ManualResetEvent(false);

				ep_ = ipe;
				s_ = s;
			}

			// Start the connection process
			public void Begin()
			{
				s_.BeginConnect(ep_, new AsyncCallback(completeCallback), this);
			}

			// This is run after the connection completes (not called if it aborts)
			private void completeCallback(IAsyncResult ar)
			{
				// Shares the lock with Complete; if Complete has already aborted, no one else will
				// close the events, so this callback closes them. Connect errors are swallowed
				// because success is read later from s_.Connected.
				lock (this)
				{
					if (Aborted())
					{
						abort_.Close();
						done_.Close();
						return;
					}

					try
					{
						s_.EndConnect(ar);
					}
					catch (SocketException) { }
					done_.Set();
				}
			}

			/**
			* Wait for the connection to complete if it does so within the specified timeout.
			* @returns      true if the connection succeeded
			*/
			public bool Complete(int msecs)
			{
				// The first wait runs without the lock so the callback can take it and set done_.
				if (done_.WaitOne(msecs, false))
				{
					closeHandles();
					return s_.Connected;
				}

				lock (this)
				{
					// Covers a callback that sets done_ after the timed wait ends but before the
					// lock is taken. Example: msecs is 1000 and the connect completes at 1200 ms.
					// The recheck finds done_ clear, so Abort runs under the lock, and the late
					// callback then sees Aborted and closes the events itself. Complete returns
					// false.
					if (done_.WaitOne(0, false)) // check once more while holding lock
					{
						closeHandles();
						return s_.Connected;
					}

					Abort();
				}

				return false;
			}
			private void Abort()
			{
				abort_.Set();
			}
			private bool Aborted()
			{
				return abort_.WaitOne(0, false);
			}
			private void closeHandles()
			{
				abort_.Close();
				done_.Close();
			}
			public IPEndPoint EndPoint { get { return ep_; } }
			public Socket Socket { get { return s_; } }
		}
		#endregion

		#region Private Members & Constructors
		Connection connection_;
		Cognex.Cnx.Net.Implementation.CnxCogNamerListener listener_;
		/// <summary>
		/// Runs for Timeout milliseconds; streams report it through Expired.
		/// </summary>
		Deadline keepAlive_ = new Deadline(Timeout);
		bool disposed = false;

		internal CnxCogNamerDevice Device
		{
			get
			{
				// If the listener has been monitoring the host, return the version
				// that includes version info for the services, etc.
				foreach (CnxCogNamerDevice d in listener_.Hosts)
				{
					if (d.MacAddressLong == connection_.Device.MacAddressLong)
						return d;
				}

				return connection_.Device;
			}
		}

		public ENetStream(Cognex.Cnx.Net.Implementation.CnxCogNamerListener listener,
						  Cognex.Cnx.Net.Implementation.CnxCogNamerDevice device)
		{
			Tracer.WriteLine("+ENetSteam ctor " + device.IPAddress);
			// Errors are only logged, so the stream can exist without a socket; Closed then
			// reports true because Client is null.
			try
			{
				listener_ = listener;
				connection_ = new Connection(device);
				connect();
				keepAlive_.On();
			}
			catch (Exception ex)
			{
				ENetStream.HandleError(ex, "ENetStream");
			}

			Tracer.WriteLine("-ENetSteam ctor " + device.IPAddress);
		}

		protected override void Dispose(bool disposing)
		{
			Tracer.WriteLine("+ENetSteam Dispose " + connection_.Client.LocalEndPoint);
			// Managed disposal closes the socket and stops the deadline; the base Dispose is
			// called even on repeat calls.
			if (!disposed)
			{
				Tracer.WriteLine("++ENetSteam Dispose " + connection_.Client.LocalEndPoint);
				if (disposing)
				{
					Tracer.WriteLine("+++ENetSteam Dispose " + connection_.Client.LocalEndPoint);

					// dispose managed resources
					connection_.Dispose();
					keepAlive_.Off();
				}
				disposed = true;
			}

			// call base class Dispose
			base.Dispose(disposing);
			Tracer.WriteLine("-ENetSteam Dispose ");
		}

		public override void Reset()
		{
			keepAlive_.On();
		}

		public override bool Closed
		{
			get
			{
				// True before any successful connect and whenever the socket reports it is not
				// connected.
				return connection_.Client == null || !connection_.Client.Connected;
			}
		}

		public System.Net.IPEndPoint LocalEndPoint()
		{
			return connection_.Client.LocalEndPoint as System.Net.IPEndPoint;
		}

		public override void Close()
		{
			// The base close is skipped after disposal, but the socket close always runs.
			if (!disposed)
				base.Close();
			connection_.Close();
		}

		// Connect to the socket (synchronous)
		private void connect()
		{
			// int.MaxValue milliseconds makes the wait effectively unbounded.
			tryConnect(int.MaxValue);
		}

		// Connect to a device (synchronously)
		// The method will return if the connection attempt takes more than msecs
		private bool tryConnect(int msecs)
		{
			Cognex.Cnx.Net.Implementation.CnxCogNamerDevice d = Device;

			// Get the port from the discovery information. If there's no info,
			// default to the usual port (50023). Note that GetServicePort returns
			// 0 if Checker is not found 
			int port = d.GetServicePort("Checker");
			// Example: a device that does not advertise the service gives 0, so the connection
			// goes to port 50023. An advertised port such as 50100 is used as given.
			if (port == -1 || port == 0)
				port = 50023;

			IPEndPoint ipe = new IPEndPoint(d.IPAddress, port);
			Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

			s.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.Debug, true);

			ConnectionAttempt ca = new ConnectionAttempt(s, ipe);
			ca.Begin();
			// On success the old socket is closed and replaced, and the device identity is
			// updated. On failure only the new socket is closed, and the existing connection stays
			// as it was.
			if (ca.Complete(msecs))
			{
				if (connection_.Client != null)
					connection_.Close();
				connection_.Client = ca.Socket;
				connection_.Device = d; // identity can change, need to update

				return true;
			}

			s.Close();
			return false;
		}

		public bool Reconnect()
		{
			Tracer.WriteLine("+ENetSteam reconnect" + Device.IPAddress);
			try
			{
				// A one-second limit. A timeout returns false; any error is logged and rethrown to
				// the caller.
				if (tryConnect(1000))
				{
					keepAlive_.On();
					return true;
				}

			}
			catch (Exception ex)
			{
				ENetStream.HandleError(ex, "ENetStream");
				throw ex;
			}
			Tracer.WriteLine("-ENetSteam ctor " + Device.IPAddress);
			return false;
		}

		#endregion

		#region TransferStream Implementation
		public override int MaxBufferSize
		{
			// 1024 * 1024 = 1,048,576 bytes.
			get { return 1024 * 1024; }
		}

		public override int PaddingSize(int msgSize)
		{
			return 0;
		}

		public override int ReadBufferSize(int expectedMessageSize)
		{
			return expectedMessageSize;
		}

		public override int ClearError()
		{
			// Restarts the deadline and always reports 0.
			keepAlive_.On();
			return 0;
		}

		public override bool Expired
		{
			get { return keepAlive_.Expired; }
		}
		#endregion
		#region Info
		private static void HandleError(Exception ex, string op)
		{
			Tracer.WriteLine(op + " error: " + ex.ToString());
		}
		#endregion

		#region Streaming Async Overrides
		public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			Tracer.WriteLine("+ENetSteam BeginRead " + connection_.Client.LocalEndPoint);
			// Returns null when the socket is not connected or BeginReceive throws, so callers
			// must handle a null result.
			if (connection_.Client.Connected)
			{
				try
				{
					keepAlive_.Snooze();
					EthernetStreamAsyncResult esAr = new EthernetStreamAsyncResult();
					esAr.buffer = buffer;
					esAr.callback = callback;
					esAr.state = state;
					esAr.offset = offset;
					esAr.count = count;
					esAr.workSocket = connection_.Client;
					IAsyncResult result =
						connection_.Client.BeginReceive(esAr.buffer, esAr.offset, esAr.count, SocketFlags.None,
							new AsyncCallback(ReceiveCallback), esAr);
					esAr.originalAR = result;
					Tracer.WriteLine("-ENetSteam BeginRead " + connection_.Client.LocalEndPoint);
					return esAr;
				}
				catch (Exception ex)
				{
					ENetStream.HandleError(ex, "BeginRead");
				}
			}
			Tracer.WriteLine("-ENetSteam BeginRead " + connection_.Client.LocalEndPoint);
			return null;
		}

		private static void ReceiveCallback(IAsyncResult ar)
		{
			Tracer.WriteLine("+ENetSteam ReceiveCallback");
			try
			{
				// The caller's callback receives the wrapper, not the socket's result, so that the
				// caller passes the wrapper to EndOperation. Exceptions thrown by that callback
				// are logged and dropped.
				EthernetStreamAsyncResult esAr = (EthernetStreamAsyncResult)ar.AsyncState;
				esAr.originalAR = ar;
				if (esAr.callback != null)
					esAr.callback(esAr);
			}
			catch (Exception ex)
			{
				ENetStream.HandleError(ex, "ReceiveCallback");
			}
			Tracer.WriteLine("-ENetSteam ReceiveCallback");
		}

		public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
		{
			Tracer.WriteLine("+ENetSteam BeginWrite");
			// Unlike BeginRead, this also checks for a null socket; only IOException is caught
			// here, so other errors from BeginSend reach the caller.
			if (connection_.Client != null && connection_.Client.Connected)
			{
				keepAlive_.Snooze();
				EthernetStreamAsyncResult esAr = new EthernetStreamAsyncResult();
				esAr.callback = callback;
				esAr.state = state;
				esAr.buffer = buffer;
				esAr.offset = offset;
				esAr.count = count;
				esAr.workSocket = connection_.Client;
				try
				{
					IAsyncResult result =
						connection_.Client.BeginSend(buffer, offset, count, SocketFlags.None,
							new AsyncCallback(SendCallback), esAr);
					esAr.originalAR = result;
					Tracer.WriteLine("-ENetSteam BeginWrite");
					return esAr;
				}
				catch (IOException ex)
				{
					ENetStream.HandleError(ex, "BeginWrite");
				}
			}
			Tracer.WriteLine("-ENetSteam BeginWrite");
			return null;
		}


		private static void SendCallback(IAsyncResult ar)
		{
			Tracer.WriteLine("+ENetSteam SendCallback");
			try
			{
				EthernetStreamAsyncResult esAr = (EthernetStreamAsyncResult)ar.AsyncState;
				esAr.originalAR = ar;
				if (esAr.callback != null)
					esAr.callback(esAr);
			}
			catch (Exception ex)
			{
				ENetStream.HandleError(ex, "SendCallback");
			}
			Tracer.WriteLine("-ENetSteam SendCallback");
		}

		/// <summary>
		/// Never returns false: it either lets the wait loop continue or throws once the deadline
		/// has expired.
		/// </summary>
		private bool CommRetry(bool isRead)
		{
			if (keepAlive_.Expired)
			{
				throw new IOException((isRead ? "Read" : "Write") + " operation timed out");
			}
			return true;
		}

		protected override int EndOperation(IAsyncResult asyncResult, bool isRead)
		{
			Tracer.WriteLine("+ENetSteam EndOperation");
			if (asyncResult != null)
			{
				EthernetStreamAsyncResult esAr = (EthernetStreamAsyncResult)asyncResult;
				Socket socket = esAr.workSocket;
				if (isRead)
				{
					Tracer.WriteLine("++ENetSteam EndOperation isRead");
					// A read waits with no time limit and does not check the deadline.
					esAr.AsyncWaitHandle.WaitOne(-1, false);
					Tracer.WriteLine("-ENetSteam EndOperation");
					keepAlive_.Snooze();
					return socket.EndReceive(esAr.originalAR);
				}
				else
				{
					if (socket.Connected)
					{
						Tracer.WriteLine("++ENetSteam EndOperation isWrite");
						// Polls every 1000 ms, so a stalled send throws "Write operation timed
						// out" at the first poll after keepAlive_ expires.
						do
						{
						} while (!esAr.AsyncWaitHandle.WaitOne(1000, false) && CommRetry(false));

						keepAlive_.Snooze();
						return socket.EndSend(esAr.originalAR);

					}
				}
			}
			Tracer.WriteLine("-ENetSteam EndOperation");
			// Reached for a null result or a write on a socket that is no longer connected; both
			// report zero bytes.
			return 0;
		}
		#endregion
		#region Stream overrides
		public override void Flush() { }
		public override void Cancel() { }
		#endregion
	}
}
