/*
 * Provides a CheckerStream over a TCP socket to a device. The constructor looks up the device's
 * "Checker" port, connects through a ConnectionAttempt that waits with a timeout, and starts a
 * keep-alive Deadline. BeginRead and BeginWrite start socket receives and sends, wrapping the
 * caller's callback and state in an EthernetStreamAsyncResult whose status comes from the socket's
 * own async result; EndOperation waits on it and completes the socket call. Reads and writes
 * snooze the keep-alive, and a write wait throws IOException once it has expired. Reconnect swaps
 * in a new socket after a one-second attempt.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TelvarenCogNamerDevice = Cognex.Cnx.Net.Implementation.CnxCogNamerDevice;
using System.Diagnostics;

namespace Cognex.Checker.SDK.Core
{
    static class Tracer
    {
        internal static TraceSwitch EnetStreamSwitch
            = new TraceSwitch("ENetStream", "ENet Stream Tracing");
        /// <summary>
        /// Calls are removed, arguments included, when TRACE is undefined; otherwise output also
        /// needs the ENetStream switch at Verbose.
        /// </summary>
        [Conditional("TRACE")]
        internal static void WriteLine(String message)
        {
            if (Tracer.EnetStreamSwitch.TraceVerbose)
            {
                Trace.WriteLine(message);
            }
        }

    }

    /// <summary>
    /// Hands callers their own callback and state while completion and the wait handle come from
    /// originalAR, which must be set before any status property is read.
    /// </summary>
    class EthernetStreamAsyncResult : IAsyncResult
    {
        public Socket workSocket;
        public Object state;
        public AsyncCallback callback;
        public byte[] buffer;
        public int offset;
        public int count;
        /// <summary>
        /// Set both after Begin* returns and again in the callback, because the callback can run
        /// before Begin* has returned.
        /// </summary>
        public IAsyncResult originalAR;

        public Object AsyncState
        {
            get { return state; }
        }
        public System.Threading.WaitHandle AsyncWaitHandle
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
    }

    class ENetStream : CheckerStream
    {
        internal TelvarenCogNamerDevice Device
        {
            get { return connection_.Device; }
        }

        #region fields
        /// <summary>
        /// Holds the device and the current socket; Close shuts down only a connected socket and
        /// swallows errors, and Dispose closes and disposes once.
        /// </summary>
        sealed class Connection : IDisposable
        {
            Socket client_;
            TelvarenCogNamerDevice device_;
            internal Connection(TelvarenCogNamerDevice device)
            {
                device_ = device;
            }
                internal Socket Client
                {
                    get { return client_; }
                    set { client_ = value; }
                }

                internal void Close()
                {
                    if ((client_ != null) && client_.Connected)
                    {
                        try
                        {
                            client_.Shutdown(SocketShutdown.Both);
                            client_.Close();
                        }
                        catch (Exception) { }
                    }
                } // Close()

                internal TelvarenCogNamerDevice Device
                {
                    get { return device_; }
                }

                #region IDisposable Members
                private bool disposed = false;

                /// <summary>
                /// ENetStream.Dispose calls this only after Client is known non-null, which the
                /// trace lines and client_.Dispose depend on.
                /// </summary>
                public void Dispose()
                {
                    Tracer.WriteLine("+Disposing Connection " + client_.LocalEndPoint);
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
                #endregion
            }

        /// <summary>
        /// Connects asynchronously with a timeout. The caller waits on done_; on timeout it sets
        /// abort_, and the callback, when it finally runs, closes both events. The lock on this
        /// ensures exactly one side closes them.
        /// </summary>
        private class ConnectionAttempt
        {
            ManualResetEvent abort_;
            ManualResetEvent done_;
            IPEndPoint ep_;
            Socket s_;
                public ConnectionAttempt(Socket s, IPEndPoint ipe)
                {
                    done_ = new ManualResetEvent(false);        // calling code will wait until done
                    abort_ = new ManualResetEvent(false);       // calling code has given up
                    ep_ = ipe;
                    s_ = s;
                } // ConnectionAttempt()

                public void Begin()
                {
                    s_.BeginConnect(ep_, new AsyncCallback(completeCallback), this);
                } // Begin()

                private void completeCallback(IAsyncResult ar)
                {
                    // Pairs with the lock in Complete: without it the callback could set done_
                    // just after Complete saw it unset, Complete would then abort, and neither
                    // side would close the events.
                    lock (this)                     // can't introduce a race condition
                    {
                        if (Aborted())              // check as early as possible
                        {
                            abort_.Close();
                            done_.Close();          // calling code isn't waiting for us
                            return;
                        }
                        try                         // Most likely cause is 'connection refused'.
                        {                           // If the callback fails they'll never call EndConnect
                            // A swallowed failure leaves the socket unconnected, which Complete
                            // then reports as false.
                            s_.EndConnect(ar);      // but if they have an end we usually need to call it
                        }                           // EndConnect may fail reporting [Bad file descriptor]
                        catch (SocketException) { }
                        done_.Set();                // let the calling code know it can ask about it's result
                    }
                }

                /// <summary>
                /// Returns whether the socket connected within msecs, and false on timeout;
                /// Reconnect passes 1000, and connect passes Int32.MaxValue so it waits as long as
                /// the connect takes.
                /// </summary>
                public bool Complete(int msecs)
                {
                    if (done_.WaitOne(msecs, false))
                    {
                        abort_.Close();
                        done_.Close();
                        return s_.Connected;            // success or failure? we have to find out on calling thread
                    }

                    lock (this)
                    {
                        if (done_.WaitOne(0, false))    // may have completed in time since we last checked
                        {
                            abort_.Close();
                            done_.Close();
                            return s_.Connected;
                        }

                        // Done under the lock so the callback sees the abort before it decides who
                        // closes the events.
                        Abort();                        // says completeCallback() can close abort_ and done_
                    }

                    return false;                       // timed out on this thread, completeCallback() can handle failure
                }

                private void Abort()
                {
                    abort_.Set();
                }

                private bool Aborted()
                {
                    return abort_.WaitOne(0, false);
                }

                public IPEndPoint EndPoint
                {
                    get { return ep_; }
                }

                public Socket Socket
                {
                    get { return s_; }
                }
            } // class ConnectionAttempt

            private Connection connection_;
            /// <summary>
            /// Started by the constructor, Reset, ClearError and Reconnect, snoozed around each
            /// read and write; its expiry is reported by Expired and ends write waits in CommRetry.
            /// </summary>
            private Deadline keepAlive_ = new Deadline(12000);
            private bool disposed = false;
        #endregion

        #region constructor and destructor
        /// <summary>
        /// Errors are only traced, so a failed connect still yields a stream whose Closed reports
        /// true when no socket was assigned.
        /// </summary>
        public ENetStream(TelvarenCogNamerDevice device)
        {
            Tracer.WriteLine("+ENetSteam ctor " + device.IPAddress);
            try
            {
                connection_ = new Connection(device);
                connect();
                keepAlive_.On();
            }
            catch (Exception ex)
            {
                HandleError(ex, "ENetStream");
            }
            Tracer.WriteLine("-ENetSteam ctor " + device.IPAddress);
        }

        private void connect()
        {
            tryConnect(Int32.MaxValue);
        }

        private bool tryConnect(Int32 msecs)
        {
            // Either -1 or 0 from the lookup falls back to port 50023.
            Int32 port = Device.GetServicePort("Checker");
            if (port == -1 || port == 0)
            {
                port = 50023;
            }

            IPEndPoint ipe = new IPEndPoint(Device.IPAddress, port);
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            s.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.Debug, true);

            ConnectionAttempt tryMe = new ConnectionAttempt(s, ipe);
            tryMe.Begin();
            // On success the old socket, if any, is closed and replaced; on failure only the new
            // socket is closed, so a failed Reconnect keeps the previous socket.
            if (tryMe.Complete(msecs))
            {
                if (connection_.Client != null)
                    connection_.Client.Close();
                connection_.Client = tryMe.Socket;
                return true;
            }
            s.Close();
            return false;
        }
        #endregion
        #region Disposal
        /// <summary>
        /// With no socket ever assigned only the base runs and disposed stays false; otherwise the
        /// connection is disposed and the keep-alive stopped once, while base.Dispose runs on every
        /// call.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (connection_.Client == null)
            {
                base.Dispose(disposing);
                return;
            }
            Tracer.WriteLine("+ENetSteam Dispose " + connection_.Client.LocalEndPoint);
            if (!disposed)
            {
                Tracer.WriteLine("++ENetSteam Dispose " + connection_.Client.LocalEndPoint);
                if (disposing)
                {   // Managed resource cleanup code goes here
                    Tracer.WriteLine("+++ENetSteam Dispose " + connection_.Client.LocalEndPoint);
                    connection_.Dispose();
                    keepAlive_.Off();
                }

                // Set a flag that we've already disposed of the managed + unmanaged resources 
                disposed = true;
            }

            base.Dispose(disposing);
            Tracer.WriteLine("-ENetSteam Dispose ");
        }
        #endregion
        #region Activity
        public override void Reset()
        {
            keepAlive_.On();
        }
        #endregion
        #region State
        /// <summary>
        /// Socket.Connected reflects the last I/O operation rather than probing the peer, so this
        /// can stay false-positive until a read or write fails.
        /// </summary>
        public override Boolean Closed
        {
            get { return connection_.Client == null || !connection_.Client.Connected; }
        }

        public IPEndPoint LocalEndPoint()
        {
            return connection_.Client.LocalEndPoint as IPEndPoint;
        }

        /// <summary>
        /// The socket stays in Client after closing, so Closed turns true while Reconnect can still
        /// replace it.
        /// </summary>
        public override void Close()
        {
            connection_.Close();
        }
        #endregion
        #region Client Timeout
        public override Boolean Expired
        {
            get { return keepAlive_.Expired; }
        }
        #endregion
        #region Comm Retry
        /// <summary>
        /// Returns true to keep a wait looping until the keep-alive expires, then throws
        /// IOException naming Read or Write; only writes call it.
        /// </summary>
        private Boolean CommRetry(Boolean isRead)
        {
            if (keepAlive_.Expired)
                throw new IOException((isRead ? "Read" : "Write") + " operation timed out");
            return true;
        }
        #endregion
        #region Reconnection
        /// <summary>
        /// One 1000 ms attempt: true after restarting the keep-alive, false on timeout or refusal;
        /// exceptions are traced and rethrown.
        /// </summary>
        public Boolean Reconnect()
        {
            Tracer.WriteLine("+ENetSteam reconnect" + Device.IPAddress);
            try
            {
                if (tryConnect(1000))
                {
                    keepAlive_.On();
                    return true;
                }
            }
            catch (Exception ex)
            {
                HandleError(ex, "ENetStream");
                throw ex;
            }
            Tracer.WriteLine("-ENetSteam ctor " + Device.IPAddress);
            return false;
        }
        #endregion
        #region Buffer size stuff
        /// <summary>
        /// 1 &lt;&lt; 20 is 1,048,576 bytes; messages get no padding and read buffers are sized
        /// exactly to the expected message.
        /// </summary>
        public override int MaxBufferSize { get { return 1 << 20; } }
        public override int PaddingSize(Int32 msgSize) { return 0; }
        public override int ReadBufferSize(Int32 expectedMessageSize) { return expectedMessageSize; }
        #endregion
        #region Error handling
        /// <summary>
        /// Restarts the keep-alive and always returns 0.
        /// </summary>
        public override int ClearError()
        {
            keepAlive_.On();
            return 0;
        }
        private static void HandleError(Exception ex, String op)
        {
            Tracer.WriteLine(op + " error: " + ex.ToString());
        }
        #endregion
        #region BeginRead()
        /// <summary>
        /// Returns null when the socket isn't connected or BeginReceive throws, the error being
        /// only traced; unlike BeginWrite it needs Client to be non-null.
        /// </summary>
        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count,
                                               AsyncCallback callback, Object state)
        {
            Tracer.WriteLine("+ENetSteam BeginRead " + connection_.Client.LocalEndPoint);
            if (connection_.Client.Connected)
            {
                try
                {
                    keepAlive_.Snooze();
                    EthernetStreamAsyncResult asyncResult = new EthernetStreamAsyncResult();
                    asyncResult.buffer = buffer;
                    asyncResult.callback = callback;
                    asyncResult.state = state;
                    asyncResult.offset = offset;
                    asyncResult.count = count;
                    asyncResult.workSocket = connection_.Client;

                    IAsyncResult ar = connection_.Client.BeginReceive(asyncResult.buffer, asyncResult.offset, asyncResult.count, SocketFlags.None,
                                                                      new AsyncCallback(ReceiveCallback), asyncResult);
                    asyncResult.originalAR = ar;
                    Tracer.WriteLine("-ENetSteam BeginRead " + connection_.Client.LocalEndPoint);
                    return asyncResult;
                }
                catch (Exception ex)
                {
                    HandleError(ex, "BeginRead");
                }
            }

            Tracer.WriteLine("-ENetSteam BeginRead " + connection_.Client.LocalEndPoint);
            return null;
        }

        /// <summary>
        /// Recovers the wrapper from AsyncState, stores the socket's result in it and hands the
        /// wrapper to the caller's callback for EndOperation. Exceptions are traced and swallowed
        /// because an unhandled one on this I/O thread would end the process.
        /// </summary>
        private static void ReceiveCallback(IAsyncResult ar)
        {
            Tracer.WriteLine("+ENetSteam ReceiveCallback");
            try
            {
                EthernetStreamAsyncResult asyncResult = (EthernetStreamAsyncResult)ar.AsyncState;
                asyncResult.originalAR = ar;
                if (asyncResult.callback != null)
                    asyncResult.callback((IAsyncResult)asyncResult);
            }
            catch (Exception ex)
            {
                HandleError(ex, "ReceiveCallback");
            }
            Tracer.WriteLine("-ENetSteam ReceiveCallback");
        }
        #endregion
        #region BeginWrite()
        /// <summary>
        /// Returns null for a missing connection, missing or unconnected socket; only IOException
        /// is caught, so SocketException or ObjectDisposedException from BeginSend reach the
        /// caller.
        /// </summary>
        public override IAsyncResult BeginWrite(Byte[] buffer, Int32 offset, Int32 count, AsyncCallback callback, Object state)
        {
            Tracer.WriteLine("+ENetSteam BeginWrite");
            if (connection_ == null)
                return null;
            if (connection_.Client == null)
                return null;
            
            if(connection_.Client.Connected)
            {
                keepAlive_.Snooze();

                EthernetStreamAsyncResult asyncResult = new EthernetStreamAsyncResult();
                asyncResult.callback = callback;
                asyncResult.state = state;
                asyncResult.buffer = buffer;
                asyncResult.offset = offset;
                asyncResult.count = count;
                asyncResult.workSocket = connection_.Client;
                try 
                {
                IAsyncResult ar = connection_.Client.BeginSend(buffer, offset, count, SocketFlags.None,
                                        new AsyncCallback(SendCallback), asyncResult);
                asyncResult.originalAR = ar;
                Tracer.WriteLine("-ENetSteam BeginWrite");
                return asyncResult;
                }
                catch (IOException ex)
                {
                    HandleError(ex, "BeginWrite");
                }
            }
            Tracer.WriteLine("-ENetSteam BeginWrite");
            return null;
        } // BeginWrite()

        private static void SendCallback(IAsyncResult ar)
        {
            Tracer.WriteLine("+ENetSteam SendCallback");
            try
            {
                EthernetStreamAsyncResult asyncResult = (EthernetStreamAsyncResult)ar.AsyncState;
                asyncResult.originalAR = ar;
                if (asyncResult.callback != null)
                    asyncResult.callback(asyncResult);
            }
            catch (Exception ex)
            {
                HandleError(ex, "SendCallback");
            }
            Tracer.WriteLine("-ENetSteam SendCallback");
        }
        #endregion
        #region EndOperation()
        /// <summary>
        /// A null result, or a socket no longer connected, yields 0 without calling EndReceive or
        /// EndSend; any result not made by BeginRead or BeginWrite fails the cast.
        /// </summary>
        protected override Int32 EndOperation(IAsyncResult asyncResult, Boolean isRead)
        {
            Tracer.WriteLine("+ENetSteam EndOperation");
            if (asyncResult != null)
            {
                EthernetStreamAsyncResult eAR = (EthernetStreamAsyncResult)asyncResult;
                Socket eSocket = eAR.workSocket;

                lock (eSocket)
                {
                    if (!eSocket.Connected)
                        return 0;
                }
                

                if (isRead)
                {
                    Tracer.WriteLine("++ENetSteam EndOperation isRead");
                    // Reads wait without limit, so a silent peer blocks here regardless of the
                    // keep-alive.
                    eAR.AsyncWaitHandle.WaitOne(Timeout.Infinite, false);
                    Tracer.WriteLine("-ENetSteam EndOperation");
                    keepAlive_.Snooze();
                    // EndReceive returns the bytes read, with 0 meaning the peer closed; the
                    // disconnected check above also returns 0, so callers can't tell the two
                    // apart.
                    return eSocket.EndReceive(eAR.originalAR);
                }
                else
                {
                    Tracer.WriteLine("++ENetSteam EndOperation isWrite");

                    // Each 1000 ms wait that times out calls CommRetry; if the deadline has
                    // expired while the send is pending, the next timeout throws "Write operation
                    // timed out".
                    do
                    {
                    } while (!eAR.AsyncWaitHandle.WaitOne(1000, false) && CommRetry(false));

                    keepAlive_.Snooze();
                    return eSocket.EndSend(eAR.originalAR);
                }
            }
            Tracer.WriteLine("-ENetSteam EndOperation");
            return 0;
        }
        #endregion
        #region Flush()
        /// <summary>
        /// Writes go straight to the socket through BeginSend, so there is nothing to flush.
        /// </summary>
        public override void Flush()
        {
        }
        #endregion
        #region Cancel()
        /// <summary>
        /// No pending operation is cancelled; the call returns immediately.
        /// </summary>
        public override void Cancel()
        {
        }
        #endregion
    }

}
