/*
 * Runs a request/response protocol over a CheckerStream. SendAndReceive frames a request with a
 * HostMessageHeader, writes it, and blocks until a reply with the same sequence number arrives.
 * Meanwhile a chain of asynchronous reads parses incoming CheckerMessageHeader-plus-body frames in
 * OnReadComplete. Replies with a positive sequence number wake the matching PendingCall, and every
 * other frame is raised as CheckerEvent. Init must run before Reset, which posts the first reads
 * and arms a watchdog that pings after 12 seconds with no completed read. Read errors, expired
 * waits and failed pings all go through PurgeCalls, which fails every waiting call, and
 * Disconnect, which raises ConnectionLostEvent.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Cognex.Checker.SDK.Core.RPC;
using Cognex.Checker.SDK.Utilities;

namespace Cognex.Checker.SDK.Core
{
    internal class CheckerTalk
    {
        internal CheckerTalk()
        {
        }

        // Add device-level status monitor.
        public SimplePriorityEvent<EventArgs> ConnectionLostEvent = new SimplePriorityEvent<EventArgs>();

        public event EventHandler<CheckerEventArgs> CheckerEvent;

        /// <summary>
        /// Size of each read buffer and the largest chunk SendAndReceive writes at once; derived
        /// classes must set it before calling Init.
        /// </summary>
        protected int maxBufferSize_;
        /// <summary>
        /// Number of reads kept outstanding at once; each completion posts exactly one new read, so
        /// the count stays constant.
        /// </summary>
        protected int nBuffers_;
        protected CheckerStream stream_;

        private byte[][] buffers_;
        private int currentBuffer_;
        private byte[] messageBuffer_;
        /// <summary>
        /// Bytes still expected for the frame part being read: the header size while reading
        /// headers, the unread body length while reading a body.
        /// </summary>
        private int bytesRemaining_;
        /// <summary>
        /// Tag of the read that must be handled next; completions with any other tag are parked in
        /// results_ so frames are parsed in posting order.
        /// </summary>
        private int expectedReadNumber_;
        private CheckerMessageHeader lastMessageHeader_;
        private AsyncCallback readCompleteCallback_;

        /// <summary>
        /// Out-of-order completions, indexed by tag modulo nBuffers_, waiting until their turn
        /// comes.
        /// </summary>
        private IAsyncResult[] results_;
        /// <summary>
        /// Tag of the most recently posted read; Reset sets it back to -1 so that the later reads
        /// are tagged nBuffers_, nBuffers_+1, and so on.
        /// </summary>
        private int readNumber_ = -1;
        private object lock_ = new object();
        /// <summary>
        /// Calls waiting for replies, keyed by sequence number; guarded by its SyncRoot, not by
        /// lock_.
        /// </summary>
        private Hashtable outboundCalls_ = new Hashtable();

        private WatchDog connectionMonitor_;

        /// <summary>
        /// Allocates the buffers and the watchdog; it must run after maxBufferSize_ and nBuffers_
        /// are set and before Reset posts any reads.
        /// </summary>
        protected void Init()
        {
            buffers_ = new byte[nBuffers_][];
            results_ = new IAsyncResult[nBuffers_];
            for (int i = 0; i < nBuffers_; ++i)
            {
                buffers_[i] = new byte[maxBufferSize_];
            }
            readCompleteCallback_ = OnReadComplete;

            // The first frame part read is always a header.
            bytesRemaining_ = Marshal.SizeOf(typeof(CheckerMessageHeader));

            //
            // Add a check to see if there's a connection.
            //
            connectionMonitor_ = new WatchDog(12000);
            connectionMonitor_.TimeOut += this.connectionMonitor__TimeOut;
        }

        /// <summary>
        /// Runs on a timer thread when no read has completed for the watchdog period; the base Ping
        /// always succeeds, so only an overriding Ping can end in a disconnect.
        /// </summary>
        private void connectionMonitor__TimeOut(object sender, EventArgs e)
        {
            if (Ping())
            {
                //
                // If the connection is still valid, re-arm the monitor.
                // Otherwise, disconnect.
                //
                connectionMonitor_.tickle();
            }
            else
            {
                PurgeCalls();
                Disconnect();
            }
        }

        /// <summary>
        /// Called by SendAndReceive after each one-second wait without a reply; it returns false
        /// once the stream reports its deadline has expired, ending the wait.
        /// </summary>
        private bool CommRetry()
        {
            if (stream_.Expired)    // waiting too long
            {
                try
                {
                    PurgeCalls();
                    Disconnect();
                }
                catch (IOException) // stream already closed/disconnected
                {
                }
                return false;
            }

            return true; // keep waiting
        }

        private enum ReadState
        {
            MessageHeader,
            MessageBody
        }

        private ReadState readState_;

        private void ResetState()
        {
            readState_ = ReadState.MessageHeader;
        }

        internal virtual RPC.SessionInfo NewSession(string username)
        {
            return null;
        }

        /// <summary>
        /// One outstanding request: its unique sequence number, the event that wakes the sender,
        /// and the reply bytes, which stay null when the call is purged.
        /// </summary>
        private class PendingCall : IDisposable
        {
            public PendingCall()
            {
                // The counter is static, so sequence numbers are unique across all instances;
                // starting from zero, the first number is 1, which keeps replies in the positive
                // range that ProcessMessage routes to calls.
                sequenceNumber = Interlocked.Increment(ref nextSequenceNumber_);
                wakeUpEvent = new ManualResetEvent(false);
            }

            public int sequenceNumber;
            public ManualResetEvent wakeUpEvent;
            public byte[] returnBytes;

            public void Dispose()
            {
                this.wakeUpEvent.Dispose();
                GC.SuppressFinalize(this);
            }

            private static int nextSequenceNumber_;
        }

        /// <summary>
        /// Handles one completed read under lock_ and then posts the next, so the read chain keeps
        /// itself going until an error or disconnect.
        /// </summary>
        internal void OnReadComplete(IAsyncResult res)
        {
            //
            // Make sure the connectionMonitor_ doesn't overlap?
            //
            lock (lock_)
            {
                connectionMonitor_.tickle();

                int bytesRead;
                int readNum = (int)res.AsyncState;

                // Completions can arrive out of order when nBuffers_ is above 1; for example, with
                // two reads tagged 4 and 5, if 5 finishes first it is parked until 4 has been
                // handled.
                if (readNum != expectedReadNumber_)
                {
                    results_[readNum % nBuffers_] = res;
                    return;
                }
                ++expectedReadNumber_;

                try
                {
                    bytesRead = stream_.EndRead(res);
                    if (stream_.ClearError() != 0)
                    {
                        PurgeCalls();
                        Disconnect();
                        return;
                    }

                    // A zero-byte read on the Ethernet stream means the peer closed the
                    // connection.
                    if (0 == bytesRead && stream_ is ENetStream)
                    {
                        PurgeCalls();
                        Disconnect();
                        return;
                    }

                    switch (readState_)
                    {
                        case ReadState.MessageHeader:
                            // A short header read is discarded and a fresh header read is posted;
                            // the state stays on MessageHeader.
                            if (bytesRead != Marshal.SizeOf(typeof(CheckerMessageHeader)))
                            {
                                stream_.BeginRead(buffers_[currentBuffer_], 0,
                                                stream_.ReadBufferSize(Marshal.SizeOf(typeof(CheckerMessageHeader))),
                                                readCompleteCallback_, ++readNumber_ + nBuffers_);
                                currentBuffer_ = (currentBuffer_ + 1) % nBuffers_;
                                break;
                            }
                            unsafe
                            {
                                fixed (byte* p = buffers_[currentBuffer_])
                                {
                                    lastMessageHeader_ = *(CheckerMessageHeader*)p;
                                }
                            }
                            // The header's Length is the body size that follows; zero means a
                            // message without a body.
                            bytesRemaining_ = lastMessageHeader_.Length;
                            if (bytesRemaining_ > 0)
                            {
                                readState_ = ReadState.MessageBody;
                                messageBuffer_ = new byte[bytesRemaining_];
                                stream_.BeginRead(buffers_[currentBuffer_], 0,
                                                stream_.ReadBufferSize(bytesRemaining_),
                                                readCompleteCallback_, ++readNumber_ + nBuffers_);
                            }
                            else
                            {
                                ProcessMessage(lastMessageHeader_.SequenceNumber, new byte[0]);
                                readState_ = ReadState.MessageHeader;
                                stream_.BeginRead(
                                                buffers_[currentBuffer_], 0,
                                                stream_.ReadBufferSize(Marshal.SizeOf(typeof(CheckerMessageHeader))),
                                                readCompleteCallback_, ++readNumber_ + nBuffers_);
                            }
                            currentBuffer_ = (currentBuffer_ + 1) % nBuffers_;
                            break;
                        case ReadState.MessageBody:
                            byte[] b = buffers_[currentBuffer_];
                            // Appends at the offset already filled; for Length 100, a 60-byte read
                            // lands at 0 and leaves 40, and the next 40-byte read lands at 60 and
                            // completes the body.
                            Array.Copy(b, 0, messageBuffer_, lastMessageHeader_.Length - bytesRemaining_, bytesRead);
                            bytesRemaining_ -= bytesRead;
                            if (bytesRemaining_ == 0)
                            {
                                readState_ = ReadState.MessageHeader;
                                ProcessMessage(lastMessageHeader_.SequenceNumber, messageBuffer_);
                                // Once the body is complete, the next read asks for a header.
                                bytesRemaining_ = Marshal.SizeOf(typeof(CheckerMessageHeader));
                            }
                            stream_.BeginRead(buffers_[currentBuffer_], 0,
                                            stream_.ReadBufferSize(bytesRemaining_),
                                            readCompleteCallback_, ++readNumber_ + nBuffers_);
                            currentBuffer_ = (currentBuffer_ + 1) % nBuffers_;
                            break;
                    }
                }
                catch (ObjectDisposedException) // stream has already been closed
                {
                    PurgeCalls();
                    return;
                }
                catch (Exception ex)
                {
                    PurgeCalls();
                    Disconnect();
                    HandleError(ex, "OnReadComplete");
                    return;
                }
                // If the next expected read already finished and was parked, it is handled now by
                // a recursive call; the same thread may re-enter lock_.
                if (null != results_[expectedReadNumber_ % nBuffers_])
                {
                    res = results_[expectedReadNumber_ % nBuffers_];
                    results_[expectedReadNumber_ % nBuffers_] = null;
                    OnReadComplete(res);
                }
            }
        }

        private static void HandleError(Exception ex, string op)
        {
            Tracer.WriteLine(op + " error: " + ex.ToString());
        }

        /// <summary>
        /// Restarts the read chain from scratch: it posts nBuffers_ header reads tagged 0 to
        /// nBuffers_-1, matching expectedReadNumber_ 0, and then arms the watchdog. Any failure
        /// disconnects.
        /// </summary>
        internal void Reset()
        {
            try
            {
                stream_.Reset();
                stream_.Cancel();
                int i;

                lock (lock_)
                {
                    readNumber_ = -1;
                    expectedReadNumber_ = 0;
                    for (i = 0; i < nBuffers_; ++i)
                    {
                        results_[i] = null;
                        stream_.BeginRead(buffers_[i], 0,
                                        stream_.ReadBufferSize(Marshal.SizeOf(typeof(CheckerMessageHeader))),
                                        readCompleteCallback_, i);
                    }
                    currentBuffer_ = 0;

                    // Enable the connectionMonitor_ to ping the system for
                    // a valid connection.
                    connectionMonitor_.Enabled = true;
                    connectionMonitor_.tickle();
                }
            }
            catch (Exception ex)
            {
                PurgeCalls();
                Disconnect();
                HandleError(ex, "Reset");
            }
        }

        /// <summary>
        /// Routes a complete frame: a positive sequence number is a reply to a pending call, and a
        /// reply with no matching call is dropped. Zero or negative numbers are unsolicited and go
        /// to CheckerEvent subscribers.
        /// </summary>
        private void ProcessMessage(int sequenceNumber, byte[] bytes)
        {
            if (sequenceNumber > 0)
            {
                PendingCall pc;
                lock (outboundCalls_.SyncRoot)
                {
                    pc = (PendingCall)outboundCalls_[sequenceNumber];
                    if (null != pc)
                    {
                        pc.returnBytes = bytes;
                        pc.wakeUpEvent.Set();
                    }
                    else
                    {
                        pc = null;
                    }
                }
            }
            else
            {
                if (null != CheckerEvent)
                {
                    CheckerEvent(this, new CheckerEventArgs(sequenceNumber, bytes));
                }
            }
        }

        /// <summary>
        /// Sends one request and blocks the caller until the reply arrives, returning its bytes; it
        /// throws CheckerIOException if the write fails, the wait expires or the call is purged.
        /// </summary>
        internal byte[] SendAndReceive(int messageID, byte[] bytes)
        {
            int nRetry = 1000;
            PendingCall pc = new PendingCall();

            lock (outboundCalls_.SyncRoot)
            {
                // The call is registered before anything is written, so a fast reply always finds
                // it.
                outboundCalls_.Add(pc.sequenceNumber, pc);
            }

            int paramSize = null == bytes ? 0 : bytes.Length;
            int paddingSize = stream_.PaddingSize(paramSize);
            HostMessageHeader hdr = new HostMessageHeader();
            hdr.ID = messageID;
            hdr.SequenceNumber = pc.sequenceNumber;
            // A null payload sends a header with Length 0; otherwise the stream's padding is added
            // to the body length.
            hdr.Length = null == bytes ? 0 : paramSize + paddingSize;
            hdr.HeaderLength = Marshal.SizeOf(hdr);
            byte[] hdrBytes = Conversion.StructToBytes(hdr);
            // Serializes writers so that the chunks of different requests never interleave on the
            // stream.
            lock (this)
            {
                try
                {
                    if (null == bytes)
                    {
                        if (stream_.Write(hdrBytes) != hdrBytes.Length)
                        {
                            throw new CheckerIOException();
                        }
                    }
                    else
                    {
                        int offset = 0;
                        // Header, payload and padding go in one buffer; the padding bytes stay
                        // zero.
                        int count = hdr.Length + hdr.HeaderLength;
                        byte[] allBytes = new byte[count];
                        Array.Copy(hdrBytes, allBytes, hdrBytes.Length);
                        Array.Copy(bytes, 0, allBytes, hdr.HeaderLength, bytes.Length);
                        while (count > 0)
                        {
                            // For example, with maxBufferSize_ 1024, a 2500-byte message is
                            // written as 1024, 1024 and 452 bytes.
                            int bytesToWrite = Math.Min(count, maxBufferSize_);
                            if (stream_.WriteExtended(allBytes, offset, bytesToWrite) != bytesToWrite)
                            {
                                throw new CheckerIOException();
                            }
                            offset += bytesToWrite;
                            count -= bytesToWrite;
                        }
                    }
                }
                catch (IOException)
                {
                    lock (outboundCalls_.SyncRoot)
                    {
                        outboundCalls_.Remove(pc.sequenceNumber);
                    }
                    pc.Dispose();
                    throw new CheckerIOException();
                }
            }

            // Waits in one-second steps until the reply event is set, either by a reply or by
            // PurgeCalls, or until CommRetry reports that the stream deadline has expired.
            while (!pc.wakeUpEvent.WaitOne(nRetry, false) && CommRetry())
            {
            }

            lock (outboundCalls_.SyncRoot)
            {
                outboundCalls_.Remove(pc.sequenceNumber);
            }
            pc.Dispose();

            // Null here means the call was purged or the wait expired without a reply.
            if (null == pc.returnBytes)
            {
                if (!stream_.Closed)
                {
                    PurgeCalls();
                    Disconnect();
                }
                throw new CheckerIOException();
            }

            return pc.returnBytes;
        }

        internal virtual void Disconnect()
        {
            // A null monitor means Init never ran, so there is nothing to stop and no loss is
            // published.
            if (connectionMonitor_ == null)
            {
                return;
            }

            connectionMonitor_.Enabled = false;

            //
            // Publish an event indicating that the connection is being lost.
            //
            PublishConnectionLost();
        }

        private void PublishConnectionLost()
        {
            if (this.ConnectionLostEvent != null)
            {
                //
                // Device-level health monitor (i.e. responsible for sending event).
                //
                this.ConnectionLostEvent.SafeRaiseEvent(this, new EventArgs());
            }
        }

        internal virtual void StartReopenCycle()
        {
        }

        internal virtual void AbortReopenCycle()
        {
        }

        internal virtual bool Closed { get { return false; } }

        internal virtual bool Reopen()
        {
            return false;
        }

        internal virtual bool Reopening { get { return false; } }

        /// <summary>
        /// Wakes every waiting call with null reply bytes so that each SendAndReceive throws, and
        /// resets the parser to expect a header.
        /// </summary>
        internal void PurgeCalls()
        {
            lock (outboundCalls_.SyncRoot)
            {
                foreach (DictionaryEntry entry in outboundCalls_)
                {
                    if (entry.Value is PendingCall)
                    {
                        PendingCall pc = (PendingCall)entry.Value;
                        pc.returnBytes = null;
                        pc.wakeUpEvent.Set();
                    }
                }
                ResetState();
            }
        }

        /// <summary>
        /// Returns whether the connection still answers; this default always says yes.
        /// </summary>
        protected virtual bool Ping()
        {
            return true;
        }

        #region Watch Dog

        /// <summary>
        /// This class raises TimeOut when it has not been tickled within its period.
        /// </summary>
        private class WatchDog
        {
            private Timer t_;
            private int periodMsecs_;
            private bool enabled_;

            public WatchDog(int periodMsecs)
            {
                // Created stopped; the timer fires only once per arming, so it must be tickled
                // again to fire again.
                t_ = new Timer(PublishTimOutEvent, null, Timeout.Infinite, Timeout.Infinite);
                periodMsecs_ = periodMsecs;
                enabled_ = false;
            }

            public bool Enabled
            {
                get { return enabled_; }
                set
                {
                    //
                    // If the enabled state changes, and we are now enabled
                    // fire off a tickle.
                    //
                    if (enabled_ != value)
                    {
                        enabled_ = value;
                        if (enabled_)
                        {
                            this.tickle();
                        }
                        else
                        {
                            //
                            // Otherwise, make sure the timer is  off.
                            //
                            t_.Change(Timeout.Infinite, Timeout.Infinite);
                        }
                    }
                }
            }

            public event EventHandler TimeOut;

            private void PublishTimOutEvent(object obj)
            {
                if (this.TimeOut != null)
                {
                    this.TimeOut(this, EventArgs.Empty);
                }
            }

            /// <summary>
            /// Restarts the countdown; it has no effect while the watchdog is disabled, so a stray
            /// tickle cannot arm it.
            /// </summary>
            public void tickle()
            {
                if (enabled_)
                {
                    t_.Change(periodMsecs_, Timeout.Infinite);
                }
            }
        }

        #endregion
    }
}
