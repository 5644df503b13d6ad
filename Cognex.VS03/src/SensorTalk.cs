/*
 * Exchanges request/reply messages and unsolicited sensor events over a SensorStream.
 * SendAndReceive writes a HostMessageHeader and body in chunks, registers a PendingCall under a
 * unique sequence number, and blocks on its event. Reads are asynchronous and tagged with a
 * running number; OnReadComplete handles them strictly in tag order, alternating between header
 * and body states. Positive sequence numbers wake the matching caller, and the rest are raised as
 * SensorEvent. A watchdog, tickled on every completed read, disconnects a silent link.
 * ENetSensorTalk binds this to an ENetStream and reopens it when the device reappears.
 */
using System;
using System.Runtime.InteropServices;

using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Net;
using System.Threading;
using System.Collections;

using Cognex.Utilities;
using Cognex.Windows.Forms;
using Cognex.Cnx.Net;
using Cognex.Cnx.Net.Implementation;
using HostMessageHeader = Cognex.Checker.SDK.Core.HostMessageHeader;
using SensorMessageHeader = Cognex.Checker.SDK.Core.CheckerMessageHeader;


namespace Cognex.VS03
{
	/// <summary>
	/// Subclasses must set stream_, maxBufferSize_ and nBuffers_, then call Init followed by Reset,
	/// before any send or read. NewSession, BeginReconnect, Closed and Reopen are no-op defaults
	/// here.
	/// </summary>
	internal class SensorTalk : ISensor
    {
        /// <summary>
        /// Reset sets this to -1 and queues reads tagged 0..nBuffers_-1. Each later read is tagged
        /// ++readNumber_ + nBuffers_, so the tags continue the sequence: with nBuffers_ = 2, Reset
        /// uses 0 and 1 and the next reads get 2, 3, ...
        /// </summary>
        private int readNumber_ = -1;  // <b>lock_</b>
        private object lock_ = new object();

        private enum ReadState {MessageHeader, MessageBody}
        
        /// <summary>
        /// Size of each read buffer and of the largest chunk written at once. It also caps the
        /// first allocation of a message body.
        /// </summary>
        protected int maxBufferSize_;
        /// <summary>
        /// Number of reads kept outstanding; it must be set before Init, which sizes buffers_ and
        /// results_ from it.
        /// </summary>
        protected int nBuffers_;
        private byte[][] buffers_;
        /// <summary>
        /// Buffers are reused round-robin: the completion being handled takes its bytes from this
        /// index, the next read is queued into the same buffer, and then the index moves on modulo
        /// nBuffers_.
        /// </summary>
        private int currentBuffer_;
        /// <summary>
        /// Body of the message being assembled; it may start smaller than the header's Length and
        /// grows as bytes arrive.
        /// </summary>
        private byte[] messageBuffer_;
        /// <summary>
        /// Bytes still wanted for the current part: the rest of the body in MessageBody, the header
        /// size otherwise.
        /// </summary>
        private int bytesRemaining_;
        /// <summary>
        /// Tag of the next completion to process; completions carrying other tags are parked in
        /// results_.
        /// </summary>
        private int expectedReadNumber_;  // The read-expectation, guarded by <b>lock_</b>
        /// <summary>
        /// Header of the message being received; its Length and SequenceNumber drive the body
        /// phase.
        /// </summary>
        private SensorMessageHeader lastMessageHeader_;
        private AsyncCallback readCompleteCallback_;
        /// <summary>
        /// Completions that arrived ahead of their turn, indexed by tag modulo nBuffers_.
        /// </summary>
        private IAsyncResult[] results_; // <b>lock_</b> 
        /// <summary>
        /// Tickled on each read completion; if it expires, the link is treated as dead.
        /// </summary>
        private WatchDog connectionMonitor_;

        

        private ReadState readState_;

        /// <summary>
        /// PendingCall objects keyed by sequence number for requests still awaiting a reply;
        /// guarded by its SyncRoot.
        /// </summary>
        private Hashtable outboundCalls_ = new Hashtable();

        /// <summary>
        /// Called from PurgeCalls so that the next completed read is parsed as a header.
        /// </summary>
        void ResetState()
        {
            readState_ = ReadState.MessageHeader;
        }

        /// <summary>
        /// Returns null; ENetSensorTalk overrides it with the local endpoint.
        /// </summary>
        public virtual SessionInfo NewSession(string username)
        {
            return null;
        }

        /// <summary>
        /// Callback for every queued read. It runs under lock_, so completions are handled one at a
        /// time, and it recurses to drain completions that were parked earlier.
        /// </summary>
        internal unsafe void OnReadComplete(IAsyncResult res)
        {
            lock (lock_) 
            {
                // Any completion, even a failing one, counts as activity and pushes back the
                // watchdog deadline.
                connectionMonitor_.tickle();

                // Creating streams for each individual message from the port.
                int responseNumber = (int)res.AsyncState;
                // Example with nBuffers_ = 2: if tag 3 completes while tag 2 is expected, it is
                // stored in results_[1] and handled right after tag 2.
                if (responseNumber != expectedReadNumber_)
                {
                    // Our little oracle isn't perfect - we get responses out of
                    // order. Must deal with that.
                    results_[responseNumber % nBuffers_] = res;
                    return;
                }

                // Advanced before EndRead, so a failure below still moves past this tag.
                expectedReadNumber_ ++;
                try
                {
                    int bytesRead = stream_.EndRead(res);
                    // A stream error ends the link and wakes every waiting caller with no reply.
                    if (stream_.ClearError() != 0)
                    {
                        PurgeCalls();
                        Disconnect();
                        return;
                    }
                    // Zero bytes from an ENetStream means the link closed; for other stream types
                    // a zero-byte read goes on through the state machine.
                    if (bytesRead == 0 && (stream_ is ENetStream))
                    {
                        // We should only get a 0 from ENetStream.
                        PurgeCalls();
                        Disconnect();
                        return;
                    }

                    switch (readState_)
                    {
                        case ReadState.MessageHeader:
                            // A short header read is dropped and a fresh header read is queued;
                            // the partial bytes are not kept.
                            if (bytesRead != Marshal.SizeOf(typeof(SensorMessageHeader)))
                            {
                                // We're still awaiting messages.
                                stream_.BeginRead(buffers_[currentBuffer_], 0, stream_.ReadBufferSize(Marshal.SizeOf(typeof(SensorMessageHeader))), readCompleteCallback_, ++readNumber_ + nBuffers_);
                                currentBuffer_ = (currentBuffer_ + 1) % nBuffers_;
                            }
                            else
                            {
                                unsafe
                                {
                                    fixed (byte * buf = buffers_[currentBuffer_])
                                    {
                                        // Reinterprets the start of the buffer as a
                                        // SensorMessageHeader, which requires the struct layout to
                                        // match the wire bytes.
                                        lastMessageHeader_ = *(SensorMessageHeader *)buf;
                                    }
                                }


                                // The header's Length is the body size. Allocation is capped at
                                // maxBufferSize_ up front: Length 100000 with maxBufferSize_ 65536
                                // starts a 65536-byte buffer.
                                bytesRemaining_ = lastMessageHeader_.Length;
                                if (bytesRemaining_ > 0)
                                {
                                    readState_ = ReadState.MessageBody;
                                    messageBuffer_ = new byte[Math.Min(bytesRemaining_, maxBufferSize_)];
                                    // The stream's ReadBufferSize may cap the request, so a body
                                    // can arrive over several completions.
                                    stream_.BeginRead(buffers_[currentBuffer_], 0, stream_.ReadBufferSize(bytesRemaining_), readCompleteCallback_, ++readNumber_ + nBuffers_);
                                }
                                else
                                {
                                    // A header whose Length is zero or less is treated as a
                                    // complete message with an empty body.
                                    ProcessMessage(lastMessageHeader_.SequenceNumber, new byte[0]);
                                    // wait for next header
                                    readState_ = ReadState.MessageHeader;
                                    stream_.BeginRead(buffers_[currentBuffer_], 0, stream_.ReadBufferSize(Marshal.SizeOf(typeof(SensorMessageHeader))), readCompleteCallback_, ++readNumber_ + nBuffers_);
                                }

                                currentBuffer_ = (currentBuffer_ + 1) % nBuffers_;
                            }

                            break;
                        case ReadState.MessageBody:
                            byte[] buffer = buffers_[currentBuffer_];

                            // bytes are definitely <i>not</i> full blocksize
                            int offset = lastMessageHeader_.Length - bytesRemaining_;
                            // offset counts the body bytes already received. When the new bytes
                            // would overflow, the buffer grows to at least double, capped at
                            // Length. Example: Length 100000, buffer 65536, offset 60000 plus
                            // 10000 read gives max(70000, 131072), capped to 100000.
                            if ((long)offset + bytesRead > messageBuffer_.Length && messageBuffer_.Length < lastMessageHeader_.Length)
                            {
                                long grown = Math.Max((long)offset + bytesRead, 2L * messageBuffer_.Length);
                                System.Array.Resize(ref messageBuffer_, (int)Math.Min(grown, (long)lastMessageHeader_.Length));
                            }
                            // Appends this completion's bytes after the ones already received.
                            System.Array.Copy(buffer, 0, messageBuffer_, offset, bytesRead);
                            bytesRemaining_ -= bytesRead;
            
                            // The body is complete: dispatch it and switch back to reading
                            // headers.
                            if (bytesRemaining_ == 0)
                            {
                                readState_ = ReadState.MessageHeader;

                                int seq = lastMessageHeader_.SequenceNumber;
                                // Negative sequence numbers are sensor events. ProcessMessage runs
                                // only when StartStats returns false, and EndStats is called
                                // either way.
                                if (seq < 0)
                                {
                                    if (CheckMateEventStats.StartStats(seq) == false)
                                    {
                                        ProcessMessage(lastMessageHeader_.SequenceNumber, messageBuffer_);
                                    }
                                    CheckMateEventStats.EndStats(seq);
                                }
                                else
                                {
                                    // Non-negative numbers are counted here, but ProcessMessage
                                    // treats only positive ones as replies, so 0 still goes to
                                    // SensorEvent.
                                    CheckMateEventStats.messageCount++;
                                    ProcessMessage(lastMessageHeader_.SequenceNumber, messageBuffer_);
                                }
                                // The next read is sized for a header.
                                bytesRemaining_ = Marshal.SizeOf(typeof(SensorMessageHeader));
                            }

                            // Read enough for next packet
                            stream_.BeginRead(buffers_[currentBuffer_], 0, stream_.ReadBufferSize(bytesRemaining_), readCompleteCallback_, ++readNumber_ + nBuffers_);

                            currentBuffer_ = (currentBuffer_ + 1) % nBuffers_;
                            break;
                    }
                }catch(ObjectDisposedException)
                {
                    // A disposed stream means the link was already closed, so waiting calls are
                    // released without calling Disconnect again.
                    PurgeCalls();
                    return;
                }catch(Exception ex)
                {
                    // Any other failure is treated as a lost link and traced.
                    PurgeCalls();
                    Disconnect();
                    HandleError(ex, "OnReadComplete");
                    return;
                }
            

                // Read-ahead for messages we have already queued reads for.
                if (results_[expectedReadNumber_  % nBuffers_] != null)
                {
                    // Handles the parked completion for the now-expected tag recursively while
                    // still holding lock_, which is re-entrant, so a run of early completions
                    // drains in order.
                    res = results_[expectedReadNumber_  % nBuffers_];
                    results_[expectedReadNumber_  % nBuffers_] = null;
                    OnReadComplete(res);
                }
            }	
        }



		/// <summary>
		/// Failures are only traced; callers learn of them through Disconnect and released calls.
		/// </summary>
		private static void HandleError(Exception ex, string op)
		{
            Tracer.WriteLine(op + " error: " + ex.ToString());
		}

        /// <summary>
        /// Cancels pending stream I/O, restarts tag counting, queues one header read per buffer,
        /// and arms the watchdog. Any failure disconnects.
        /// </summary>
        public void Reset()
        {
            try
            {
                stream_.Reset();
                stream_.Cancel();
                lock(lock_)
                {
                    readNumber_ = -1;
                    expectedReadNumber_ = 0;
                    for (int i = 0; i < nBuffers_; i++)
                    {
                        results_[i] = null;
                        stream_.BeginRead(buffers_[i], 0, stream_.ReadBufferSize(Marshal.SizeOf(typeof(SensorMessageHeader))), readCompleteCallback_, i);
                    }
                    currentBuffer_ = 0;
                    // Enabling arms the timer only when the state changes; the extra tickle
                    // re-arms it when it was already enabled.
                    connectionMonitor_.Enabled = true;
                    connectionMonitor_.tickle();
                }
            }
            catch(Exception ex)
            {
                PurgeCalls();
                Disconnect();
                HandleError(ex, "Reset");
            }
        }

        private EventHandler<SensorEventArgs> ev;
        /// <summary>
        /// The accessors retry Delegate.Combine or Delegate.Remove until no other thread changed
        /// the field in between, so concurrent subscriptions are not lost. The other events below
        /// use the same pattern.
        /// </summary>
        public event EventHandler<SensorEventArgs> SensorEvent
        {
            add
            {
                EventHandler<SensorEventArgs> annotated;
                EventHandler<SensorEventArgs> original;
                do
                {
                    original = ev;
                    annotated = (EventHandler<SensorEventArgs>)Delegate.Combine(original, value);
                }
                while (Interlocked.CompareExchange<EventHandler<SensorEventArgs>>(ref ev, annotated, original) != original);
            }
            remove
            {
                EventHandler<SensorEventArgs> annotated;
                EventHandler<SensorEventArgs> original;
                do
                {
                    original = ev;
                    annotated = (EventHandler<SensorEventArgs>)Delegate.Remove(original, value);
                }
                while (Interlocked.CompareExchange<EventHandler<SensorEventArgs>>(ref ev, annotated, original) != original);
            }
        }

        /// <summary>
        /// Positive sequence numbers are replies: the matching PendingCall receives the bytes and
        /// its waiter is woken, and a reply with no waiting call is dropped. Zero and negative
        /// numbers are raised as SensorEvent.
        /// </summary>
        private void ProcessMessage(int sequenceNumber, byte[] bytes)
		{
			if (sequenceNumber > 0)
			{
				lock (outboundCalls_.SyncRoot)
				{
					PendingCall pending = (PendingCall)outboundCalls_[sequenceNumber];
					if (pending != null)
					{
						// returnBytes is set before the event is signalled, so the woken caller
						// sees it.
						pending.returnBytes = bytes;
				        pending.wakeUpEvent.Set();
					} 
                    else 
                    {
                        pending = null;
					}				
				}
			} 
            else if (ev != null) 
            {
                // Handlers run on the reading path under lock_, so a slow handler delays every
                // further read.
                ev(this, new SensorEventArgs(sequenceNumber, bytes));
            }
		}

        /// <summary>
        /// One outstanding request: a unique sequence number, an event set by the reader, and the
        /// reply bytes, which are null when purged.
        /// </summary>
        private class PendingCall : IDisposable
        {
            static int nextSequenceNumber_ = 0;
            public int sequenceNumber;
            public ManualResetEvent wakeUpEvent;
            public byte[] returnBytes;

            public PendingCall()
            {
                // The interlocked increment keeps numbers unique across threads and instances.
                // Numbering starts at 1, which keeps replies apart from event numbers of 0 or
                // less.
                sequenceNumber = Interlocked.Increment(ref nextSequenceNumber_);
                wakeUpEvent = new ManualResetEvent(false);
            }
            public void Dispose()
            {
                wakeUpEvent.Dispose();
                GC.SuppressFinalize(this);
            }
        }

		/// <summary>
		/// Sends one request and blocks until its reply arrives, the stream expires, or the link is
		/// purged.
		/// </summary>
		public byte[] SendAndReceive(int messageID, byte[] bytes)
		{
			// Create a new call
			int timeout = 1000;
			PendingCall pending = new PendingCall();

			// Add it to the list of outstanding calls
			lock (outboundCalls_.SyncRoot)
			{
				// Registered before the write, so a reply that arrives immediately still finds its
				// call.
				outboundCalls_.Add(pending.sequenceNumber, pending);
			}
			try
			{

			int byteSize = (bytes != null ? bytes.Length : 0);
			// Padding required by the stream is counted in the header's Length.
			int paddingSize = stream_.PaddingSize(byteSize);

            // Send the message outward
            HostMessageHeader msgHeader = new HostMessageHeader();
            msgHeader.ID = messageID;
            msgHeader.SequenceNumber = pending.sequenceNumber;
            // A null body sends only the header with Length 0; an empty array still takes the body
            // path with its padding.
            msgHeader.Length = (bytes != null ? (byteSize + paddingSize) : 0);
            // HeaderLength tells the receiver where the body starts.
            msgHeader.HeaderLength = Marshal.SizeOf(msgHeader);

			byte [] hbytes = Cognex.Utilities.Utility.StructToBytes(msgHeader);

			// Write messages are synchronous
			lock (this) 
			{
				// The enclosing lock on this keeps writes from concurrent callers from
				// interleaving on the stream.
				try
				{
                    if (bytes == null)
                    {
                        if (stream_.Write(hbytes) != hbytes.Length)
                        {
                            throw new SensorIOException();
                        }
                    } 
                    else 
                    {
                        // Files may exceed our max send size.  Break it up into buffers.
                        int bytes_sent = 0;
                        // Header and body are joined into one array and written in chunks of at
                        // most maxBufferSize_. Example: 100024 bytes in all with maxBufferSize_
                        // 65536 go out as 65536 then 34488.
                        int total_bytes = msgHeader.Length + msgHeader.HeaderLength;
                        byte[] allbytes = new byte[total_bytes];
                        System.Array.Copy(hbytes, allbytes, hbytes.Length);
                        // Padding bytes past the body stay zero because the array is freshly
                        // allocated.
                        System.Array.Copy(bytes, 0, allbytes, msgHeader.HeaderLength, bytes.Length);

                        while (total_bytes > 0)
                        {
                            int result;
                            int bsize = Math.Min(total_bytes, maxBufferSize_);
							// A short write is reported as a failure, not retried.
							if ((result = stream_.WriteExtended(allbytes, bytes_sent, bsize)) != bsize)
							{
								throw new SensorIOException();
							}
							bytes_sent += bsize;
							total_bytes -= bsize;
						}
					}
				} 
				catch (IOException)
				{
					// Converts an IOException from the stream into a SensorIOException.
					throw new SensorIOException();
				}
			}

			// Waits in 1000 ms slices. Between slices, CommRetry purges, disconnects and throws
			// SensorTimeoutException once the stream reports Expired.
			while (!pending.wakeUpEvent.WaitOne(timeout, false) && CommRetry())
			{
			}

			lock (outboundCalls_.SyncRoot)
			{
				// Removed here and again in finally; removing a missing key from a Hashtable does
				// nothing.
				outboundCalls_.Remove(pending.sequenceNumber);
			}

			// Null means PurgeCalls released the call (an empty reply is a zero-length array, not
			// null). The link is dropped unless already closed, and the caller gets
			// SensorIOException.
			if (pending.returnBytes == null) 
			{
				if (!stream_.Closed)
				{
					PurgeCalls();
					Disconnect();
                }
				throw new SensorIOException();
			}

			return pending.returnBytes;
			}
			finally
			{
				lock (outboundCalls_.SyncRoot)
				{
					outboundCalls_.Remove(pending.sequenceNumber);
				}
				// Safe to dispose the event here: the call was removed first, so PurgeCalls can no
				// longer set it.
				pending.Dispose();
			}
		}

		//
		//  Error handling and recovery.
		//

        protected void Init()
        {
            // Allocates one maxBufferSize_ buffer per outstanding read, so both fields must
            // already be set.
            buffers_ = new byte[nBuffers_][];
            results_ = new IAsyncResult[nBuffers_];
            for (int i = 0; i < nBuffers_; i++)
            {
                buffers_[i] = new byte[maxBufferSize_];
            }


            readCompleteCallback_ = new AsyncCallback(this.OnReadComplete);
            // Starts by expecting a header.
            bytesRemaining_ = Marshal.SizeOf(typeof(SensorMessageHeader));

            // 12000 ms base period, multiplied by SensorTalkTimeout.Multiplier each time the
            // watchdog is armed.
            connectionMonitor_ = new WatchDog(12000);
            connectionMonitor_.TimeOut += new EventHandler(connectionMonitor__TimeOut);
        }

        /// <summary>
        /// Set by the subclass before Init; every read and write goes through it.
        /// </summary>
        protected SensorStream stream_;


        /// <summary>
        /// While a message box is shown, the timeout only re-arms the watchdog, so a modal dialog
        /// does not drop the link. Otherwise waiting calls are released and the link is
        /// disconnected.
        /// </summary>
        private void connectionMonitor__TimeOut(object sender, EventArgs e)
        {
            if (LocalizedMessageBox.IsMessageBoxShown)
            {
                connectionMonitor_.Enabled = true;
                connectionMonitor_.tickle();
            }
            else
            {
                PurgeCalls();
                Disconnect();
                connectionMonitor_.Enabled = false;
            }
        }
   
        /// <summary>
        /// Always throws. An IOException raised while tearing down is swallowed, so the timeout
        /// still reaches the caller.
        /// </summary>
        private void OnTimeout()
		{
			try
			{
				PurgeCalls();
				Disconnect();
			}
			catch(IOException)
			{
			}
			throw new SensorTimeoutException();
		}

		/// <summary>
		/// Returns true while the stream has not expired, so waiting goes on;
		/// otherwise throws a SensorTimeoutException
		/// </summary>
		private bool CommRetry()
		{
			if (stream_.Expired)
			{
				OnTimeout();
				// Should never get here
				return false;
			}
			return true;
		}

        private EventHandler disconnectHandlers_;
        /// <summary>
        /// Stops the watchdog and raises DisconnectEvent; the Sensor wiring responds by calling
        /// BeginReconnect.
        /// </summary>
        public virtual void Disconnect()
        {
            if (connectionMonitor_ != null)
                connectionMonitor_.Enabled = false;
            if (disconnectHandlers_ != null)
            {
                disconnectHandlers_(this, new EventArgs());
            }
        }

        /// <summary>
        /// No-op here; ENetSensorTalk polls for the device instead.
        /// </summary>
        public virtual void BeginReconnect()
        {
        }

        private EventHandler reconnectHandlers_;
        public event EventHandler DisconnectEvent
        {
            add
            {
                EventHandler annotated;
                EventHandler original;
                do
                {
                    original = disconnectHandlers_;
                    annotated = (EventHandler)Delegate.Combine(original, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref disconnectHandlers_, annotated, original) != original);
            }
            remove
            {
                EventHandler annotated;
                EventHandler original;
                do
                {
                    original = disconnectHandlers_;
                    annotated = (EventHandler)Delegate.Remove(original, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref disconnectHandlers_, annotated, original) != original);
            }
        }

        public event EventHandler ReconnectEvent
        {
            add
            {
                EventHandler annotated;
                EventHandler original;
                do
                {
                    original = reconnectHandlers_;
                    annotated = (EventHandler)Delegate.Combine(original, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref reconnectHandlers_, annotated, original) != original);
            }
            remove
            {
                EventHandler annotated;
                EventHandler original;
                do
                {
                    original = reconnectHandlers_;
                    annotated = (EventHandler)Delegate.Remove(original, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref reconnectHandlers_, annotated, original) != original);
            }
        }

        /// <summary>
        /// Raised by a subclass once the link is open again; the Sensor side then starts a new
        /// session.
        /// </summary>
        protected void fireReconnect()
        {
            if (reconnectHandlers_ != null)
            {
                reconnectHandlers_(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The base link is never reported closed, and Reopen below never succeeds.
        /// </summary>
        public virtual bool Closed
        {
            get
            {
                return false;
            }
        }

        public virtual bool Reopen()
        {
            return false;
        }

        /// <summary>
        /// One-shot timer. Each tickle moves the deadline to Multiplier × period from now, and if
        /// no tickle comes first, TimeOut fires on a timer thread. It is created stopped.
        /// </summary>
        class WatchDog
        {
            System.Threading.Timer t_;
            int periodMsecs_;

            public WatchDog(int periodMsecs)
            {
                t_ = new System.Threading.Timer(new TimerCallback(this.timerEvent_), null, Timeout.Infinite, Timeout.Infinite);
                periodMsecs_ = periodMsecs;
                enabled_ = false;
            }

            bool enabled_;
            public bool Enabled
            {
                get
                {
                    return enabled_;
                }
                set
                {
                    // Acts only on a change: enabling arms the timer, disabling stops it.
                    if (enabled_ != value)
                    {
                        enabled_ = value;
                        if (enabled_)
                        {
                            tickle();
                        }
                        else
                        {
                            t_.Change(Timeout.Infinite, Timeout.Infinite);
                        }
                    }
                }
            }

            private EventHandler te;
            public event EventHandler TimeOut
            {
                add
                {
                    EventHandler annotated;
                    EventHandler original;
                    do
                    {
                        original = te;
                        annotated = (EventHandler)Delegate.Combine(original, value);
                    }
                    while (Interlocked.CompareExchange<EventHandler>(ref te, annotated, original) != original);
                }
                remove
                {
                    EventHandler annotated;
                    EventHandler original;
                    do
                    {
                        original = te;
                        annotated = (EventHandler)Delegate.Remove(original, value);
                    }
                    while (Interlocked.CompareExchange<EventHandler>(ref te, annotated, original) != original);
                }
            }

            /// <summary>
            /// Runs on a timer thread, not under lock_.
            /// </summary>
            void timerEvent_(object obj)
            {
                if (te != null)
                {
                    te(this, EventArgs.Empty);
                }
            }

            public void tickle()
            {
                if (enabled_)
                {
                    // Due time is Multiplier × period with no repeat; for example, a Multiplier of
                    // 2 with 12000 gives 24 seconds.
                    t_.Change(SensorTalkTimeout.Multiplier * periodMsecs_, Timeout.Infinite);
                }
            }
        }

		/// <summary>
		/// Wakes every waiting SendAndReceive with null returnBytes, so each throws
		/// SensorIOException, and resets the reader to expect a header. Calls stay in the table;
		/// each caller removes its own.
		/// </summary>
		internal void PurgeCalls()
		{
			lock (outboundCalls_.SyncRoot) 
			{
				foreach (DictionaryEntry d in outboundCalls_)
				{
					if (d.Value is PendingCall)
					{
						PendingCall p = (PendingCall)d.Value;
						p.returnBytes = null;
						p.wakeUpEvent.Set();
					}
				}
                ResetState();
			}
        }
    }

    // Event-Based implementation
    internal sealed class ENetSensorTalk : SensorTalk, IDisposable
	{
  
        /// <summary>
        /// Polls for the device after a disconnect and raises DeviceReconnect when it reappears.
        /// </summary>
        private ReconnectionManager mgr_;

        private CnxCogNamerDevice device_;

		// Initialization.


        internal ENetSensorTalk(CnxCogNamerListener listener, CnxCogNamerDevice device)
		{
            Tracer.WriteLine("+ENetSensorTalk ctor");
			device_ = device;

			// The stream fixes the buffer size, which must be known before Init allocates buffers.
			stream_ = new ENetStream(listener, device_);			
			maxBufferSize_ = stream_.MaxBufferSize;

            mgr_ = new ReconnectionManager();
            mgr_.DeviceReconnect += new EventHandler<DataEventArgs<CnxCogNamerDevice>>(mgr_DeviceReconnect);
            
			// Only one read is outstanding at a time, so completions arrive in tag order.
			nBuffers_ = 1;
            // When the stream is already closed, Init and Reset are skipped; Reopen performs them
            // later.
            if (!stream_.Closed)
            {
                Tracer.WriteLine("++ENetSensorTalk ctor");
                Init();
                Reset();
            }

            Tracer.WriteLine("-ENetSensorTalk ctor");
		}

		/// <summary>
		/// Closes the stream before raising DisconnectEvent, so a BeginReconnect call from a
		/// handler sees it closed and starts polling.
		/// </summary>
		public override void Disconnect()
		{
            Tracer.WriteLine("+ENetSensorTalk Disconnect");
			Stream.Close();
			base.Disconnect();
            Tracer.WriteLine("-ENetSensorTalk Disconnect");
		}

        public override bool Closed
        {
            get
            {
                return Stream.Closed;
            }
        }

        /// <summary>
        /// Rebuilds buffers, results and the watchdog through Init and restarts reads; returns true
        /// only when the stream is still open afterwards.
        /// </summary>
        public override bool Reopen()
        {
            if (Stream.Reconnect())
            {
                Init();
                Reset();
                return !Stream.Closed;
            }

            return false;
        }

        /// <summary>
        /// Polling starts only when the stream is actually closed.
        /// </summary>
        public override void BeginReconnect()
        {
            if (Stream.Closed)
            {
                base.BeginReconnect();
                mgr_.StartPollForReconnect(device_);
            }
        }

        /// <summary>
        /// On a successful reopen, polling stops, the stream's device replaces the stored one, and
        /// ReconnectEvent lets the Sensor start a new session.
        /// </summary>
        void mgr_DeviceReconnect(object sender, DataEventArgs<CnxCogNamerDevice> e)
        {
            if (Reopen())
            {
                mgr_.StopPollForReconnect(device_);
                device_ = Stream.Device;
                fireReconnect();
            }
        }

        /// <summary>
        /// Session data is the link's local address and port plus the user name; null while the
        /// stream is closed.
        /// </summary>
        public override SessionInfo NewSession(string username)
		{
            if (!Stream.Closed)
            {
                IPEndPoint ipEp = Stream.LocalEndPoint();
                return new SessionInfo
                {
                    hostAddr = ipEp.Address,
                    hostPort = Convert.ToUInt16(ipEp.Port),
                    username = username

                };
            }
            return null;
		}

        internal ENetStream Stream
		{
			get
			{
				return (ENetStream)stream_;
			}
		}

        internal CnxCogNamerDevice Device
        {
            get
            {
                return device_;
            }
        }

        bool disposed;

        /// <summary>
        /// Disconnect raises DisconnectEvent, which may start polling through BeginReconnect, so
        /// polling is stopped last. Later calls only write traces.
        /// </summary>
        public void Dispose()
        {
            Tracer.WriteLine("+ENetSensorTalk Dispose");
            if (!disposed)
            {
                this.Disconnect();
                if (stream_ != null)
                {
                    stream_.Dispose();
                }
                mgr_.DeviceReconnect -= new EventHandler<DataEventArgs<CnxCogNamerDevice>>(mgr_DeviceReconnect);
                mgr_.StopPollForReconnect(device_);
            }
            disposed = true;
            GC.SuppressFinalize(this);
            Tracer.WriteLine("-ENetSensorTalk Dispose");
        }
    }
}
