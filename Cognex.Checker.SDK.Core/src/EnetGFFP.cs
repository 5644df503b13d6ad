/*
 * Keeps a cyclic UDP exchange with the device. A sender thread sends a 10-byte frame every few
 * milliseconds, and an asynchronous receive loop copies each incoming 436-byte frame into a shared
 * buffer. Each public static ByteBitPos field gets one ByteBit, bound by reflection to the send or
 * receive buffer. After each frame the receiver signals the first refresh, raises DataRefreshed
 * and lets every ByteBit fire its change events.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Cognex.Checker.SDK.Core;
using System.Collections.Generic;

namespace Cognex.Checker.SDK.Core
{
 internal class EnetGFFP:IGFFP, IDisposable
 {
     private const Int32 checkerPort_ = 7733;

     protected IPAddress addr_;
     protected String checkerName_;
     private Socket checkerSock_;
     private EndPoint checkEP_;
     private EndPoint localEP_;
     private Thread sendTh_;

     private bool finished_ = false;

     /// <summary>
     /// Sleep between sender ticks. outerFrameNum_ counts the ticks since the last received frame,
     /// and the receiver resets it to 0.
     /// </summary>
     private Int32 periodMs_ = 8;
     private Int32 outerFrameNum_;
     /// <summary>
     /// After this many silent ticks the frame is resent and an error is reported. Once reTry_
     /// reaches errorTolerance_, the reports say failed instead of resetting.
     /// </summary>
     private Int32 resendTolerance_ = 10;
     private Int32 errorTolerance_ = 10;
     private Int32 reTry_;

     private IChecker chk_;
     private byte[] magic_ = new byte[2] { 0xAE, 0x01 };

     #region SendBuffer
     private byte[] sendBuffer_;
     private object lockRecvBuf_ = new Object();
     private object lockSendBuf_ = new Object();
     private byte[] surrogateSendBuffer_;
     private byte[] recvBuffer_;
     /// <summary>
     /// Receives land here first and are copied to recvBuffer_ under lockRecvBuf_, so input
     /// ByteBits, which read under the same lock, see one whole frame.
     /// </summary>
     private byte[] sockRecvBuffer_;
     private bool useSurrogateSendBuffer_;
     #endregion 

     /// <summary>
     /// Stays unsignaled until the first frame arrives; input ByteBit reads wait on it for up to
     /// 500 ms.
     /// </summary>
     private ManualResetEvent firstRefresh_ = new ManualResetEvent(false);

     private AsyncCallback receiveCallBack_;

     public event EventHandler<GFFPErrorEventArgs> GFFPErrorOccured;

     /// <summary>
     /// Keys are the ByteBitPos objects themselves, so SetOffline and Online stay separate entries
     /// even though both sit at byte 0, bit 7.
     /// </summary>
     private Dictionary<ByteBitPos, ByteBit> bits_ = new Dictionary<ByteBitPos, ByteBit>();      

        #region ByteBitPosDefined
        public static readonly ByteBitPos SetOffline
        = new ByteBitPos(0, 7, 1, IO.Output, typeof(AdminByteBit));
        public static readonly ByteBitPos JobChange
        = new ByteBitPos(0, 4, 1, IO.Output, typeof(AdminByteBit));
        public static readonly ByteBitPos JobNumber
        = new ByteBitPos(4, 0, 8, IO.Output, typeof(AdminByteBit));
        public static readonly ByteBitPos Trigger
        = new ByteBitPos(0, 1, 1, IO.Output, typeof(AdminByteBit));
        public static readonly ByteBitPos TriggerEnable
        = new ByteBitPos(0, 0, 1, IO.Output, typeof(AdminByteBit));
        public static readonly ByteBitPos BufferResultEnable
        = new ByteBitPos(0, 2, 1, IO.Output, typeof(AdminByteBit));
        public static readonly ByteBitPos ResultAvailableAck
        = new ByteBitPos(0, 3, 1, IO.Output, typeof(AdminByteBit));
        public static readonly ByteBitPos Retrtain
        = new ByteBitPos(0, 5, 1, IO.Output, typeof(AdminByteBit));
        public static readonly ByteBitPos LightOff
        = new ByteBitPos(0, 6, 1, IO.Output, typeof(AdminByteBit));
        /// <summary>
        /// The 24 bits from byte 1 have their outer bytes swapped on read and on write. A value of
        /// 0x123456 becomes 0x563412, which the little-endian write lays out as bytes 12 34 56.
        /// </summary>
        public static readonly ByteBitPos Input
        = new ByteBitPos(1, 0, 24, IO.Output, typeof(AdminByteBit),
                         delegate(uint val) { return ((val & 0xFF0000) >> 16)
                                                  | ((val & 0x00FF00))
                                                  | ((val & 0x0000FF) << 16); },
                         delegate(uint val) { return ((val & 0xFF0000) >> 16)
                                                  | ((val & 0x00FF00))
                                                  | ((val & 0x0000FF) << 16); });
        public static readonly ByteBitPos GeneralFault
        = new ByteBitPos(1, 7, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos Online
        = new ByteBitPos(0, 7, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos Observer
        = new ByteBitPos(1, 4, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos JobLoadComplete
        = new ByteBitPos(1, 5, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos JobLoadFailed
        = new ByteBitPos(1, 6, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos TriggerReady
        = new ByteBitPos(0, 0, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos TriggerAck
        = new ByteBitPos(0, 1, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos Acquiring
        = new ByteBitPos(0, 2, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos MissedAcq
        = new ByteBitPos(0, 3, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos PartDetect
        = new ByteBitPos(2, 0, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos Inspecting
        = new ByteBitPos(1, 0, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos InspectionCompleteToggle
        = new ByteBitPos(1, 1, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos ResultBufferOverrun
        = new ByteBitPos(1, 2, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos ResultsAvailable
        = new ByteBitPos(1, 3, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos AnyFail
        = new ByteBitPos(2, 2, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos AllPass
        = new ByteBitPos(2, 1, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos RetrainComplete
        = new ByteBitPos(2, 3, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos RetrainFailed
        = new ByteBitPos(2, 4, 1, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos AcquisitionID
        = new ByteBitPos(6, 0, 16, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos InspectionID
        = new ByteBitPos(8, 0, 16, IO.Input, typeof(ByteBit));
        public static readonly ByteBitPos Outputs
        = new ByteBitPos(3, 0, 24, IO.Input, typeof(ByteBit),
                         delegate(uint val) { return ((val & 0xFF0000) >> 16)
                                                  | ((val & 0x00FF00))
                                                  | ((val & 0x0000FF) << 16); },
                         delegate(uint val) { return ((val & 0xFF0000) >> 16)
                                                  | ((val & 0x00FF00))
                                                  | ((val & 0x0000FF) << 16); });
        public static readonly ByteBitPos OfflineSource
        = new ByteBitPos(426, 0, 8, IO.Input, typeof(ByteBit));
        #endregion ByteBitPosDefined

        /// <summary>
        /// Every public ByteBitPos field, all of them static, gets a ByteBit on the matching buffer
        /// and lock: output fields on the send side, input fields on the receive side.
        /// </summary>
        private void searchForByteBitPosDefined()
        {       
            Type type = typeof(EnetGFFP);
            System.Reflection.FieldInfo[] fieldInfos = type.GetFields();
            foreach (System.Reflection.FieldInfo filed in fieldInfos)
            {
                if (filed.GetValue(null) is ByteBitPos)
                {
                    ByteBitPos p = filed.GetValue(null) as ByteBitPos;
                    bits_.Add(p, p.CreateBB(
                        p.io == IO.Output ? sendBuffer_ : recvBuffer_, 
                        p.io == IO.Output ? lockSendBuf_ : lockRecvBuf_, 
                        firstRefresh_));
                }
            }
        }  
 
     public EnetGFFP(IPAddress addr, String checkerName)
     {
        addr_ = addr;
        checkerName_ = checkerName;
        // Buffers must exist before searchForByteBitPosDefined, since each ByteBit keeps the array
        // reference it is given.
        sendBuffer_ = new byte[10];
        surrogateSendBuffer_ = new byte[10];
        recvBuffer_ = new byte[436];
        sockRecvBuffer_ = new byte[436];
        useSurrogateSendBuffer_ = false;
        // Set some unique bytes to make sure the GFFP module is up
        sendBuffer_[0] = magic_[0];
        // These two magic bytes stay at the front of every sent frame, because field writes begin
        // after HeaderSize.
        sendBuffer_[1] = magic_[1];
        searchForByteBitPosDefined();
    
        firstRefresh_.Reset();
       }

     public void Start(IChecker checker)
     {
        checkEP_ = new IPEndPoint(addr_, checkerPort_);
        checkerSock_ = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

        localEP_ = new IPEndPoint(IPAddress.Any, 0);
        // Port 0 lets the OS choose the local port.
        checkerSock_.Bind(localEP_);

        chk_ = checker;
        // The receive is armed before the sender thread starts, and the socket travels as the
        // async state.
        receiveCallBack_ = new AsyncCallback(receiver);
        checkerSock_.BeginReceiveFrom(sockRecvBuffer_, 0, sockRecvBuffer_.Length,
            SocketFlags.None, ref checkEP_,
            receiveCallBack_, checkerSock_);

        foreach (ByteBit b in bits_.Values)
        {
            b.CheckerEventSendTo = checker;
        }

        finished_ = false;
        sendTh_ = new Thread(sender);
        sendTh_.Start();
     }

     public void Stop()
     {
        // The flag ends the sender loop, and joining the thread before closing the socket keeps
        // the sender off a closed socket.
        finished_ = true;

        if (sendTh_ != null)
        {
            sendTh_.Join();
        }

        if (checkerSock_ != null)
        {
            checkerSock_.Close();
        }
     }

     public void SwitchSendBuffer(Boolean useSurrogate)
     {
         lock (lockSendBuf_)
         {
             if (useSurrogate)
             {
                 // Turning the surrogate on snapshots the live frame. AdminByteBit writes still go
                 // to sendBuffer_, so they reach the device only after switching back.
                 Array.Copy(sendBuffer_,surrogateSendBuffer_,surrogateSendBuffer_.Length);
             }
             useSurrogateSendBuffer_ = useSurrogate;
         }
     }

     virtual public ByteBit this[ByteBitPos idx]
     {
        get
        {
            // Throws KeyNotFoundException for a ByteBitPos that is not one of the static fields
            // above.
            ByteBit ret = bits_[idx];
            return ret;
        }
     }

     private void sender()
     {
        while (!finished_)
        {
            Thread.Sleep(periodMs_);
            Int32 tmp = Interlocked.Increment(ref outerFrameNum_);
            
            // A count of 1 means a frame arrived since the previous tick, so the sender sends
            // normally.
            if (tmp > 1)
            {
                // Counts 2 through 10 send nothing. At 11 the frame is resent and the count
                // restarts at 1, so a silent device gets a frame about every 80 ms.
                if (tmp > resendTolerance_)
                {
                    reTry_++;
                    if (GFFPErrorOccured != null)
                    {
                        // reTry_ increases before the comparison, so resends 1 to 9 report
                        // resetting and the tenth and later report failed.
                        GFFPErrorOccured(this, new GFFPErrorEventArgs
                            (checkerName_, reTry_ < errorTolerance_ ? 
                                           GFFPErrorReason.resetting :
                                           GFFPErrorReason.failed));
                    }
                    lock (lockSendBuf_)
                    {
                        if (disposed) continue;
                        try
                        {
                            checkerSock_.SendTo(useSurrogateSendBuffer_? surrogateSendBuffer_ : sendBuffer_
                                            , checkEP_);
                        }
                        catch (SocketException)
                        {
                            // the next resend period tries again
                        }
                    }
                    // Restarting at 1 rather than 0 keeps the next ticks on the silent path until
                    // a frame arrives.
                    Interlocked.Exchange(ref outerFrameNum_, (Int32)1);
                }
            }
            else
            {
                reTry_ = 0;
                lock (lockSendBuf_)
                {
                    if (disposed) continue;
                    try
                    {
                        checkerSock_.SendTo(useSurrogateSendBuffer_ ? surrogateSendBuffer_ : sendBuffer_
                                            , checkEP_);
                    }
                    catch (SocketException)
                    {
                        // keep sending; the resend path reports a persistent failure
                    }
                }
            }
        }        
     }

     private void receiver(IAsyncResult ar)
     {
        Socket handler = (Socket)ar.AsyncState;
        lock (lockRecvBuf_)
        {
            // The check runs under the same lock that Dispose holds while it sets disposed.
            if (disposed) return;
           
            try 
            { 
                handler.EndReceiveFrom(ar, ref localEP_); 
            }
            catch (SocketException e)
            {
                // receiver got terminated?
                if (e.ErrorCode != 10040)
                {
                    // Any error code other than 10040 drops this frame and rearms the receive.
                    // With 10040, control falls through and the buffer is copied as a frame.
                    handler.BeginReceiveFrom(sockRecvBuffer_, 0, sockRecvBuffer_.Length,
                                         SocketFlags.None, ref checkEP_,
                                         receiveCallBack_, handler);
                    return;
                }
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            // All 436 bytes are copied whatever the received length, so bytes past a short frame
            // keep their earlier contents.
            Array.Copy(sockRecvBuffer_, recvBuffer_, recvBuffer_.Length);
        }

        if (handler == null)
        {
            return;
        }

        if (disposed) return;

        // Nothing resets this event after construction, so input reads stop waiting from the first
        // frame on.
        firstRefresh_.Set();

        if (DataRefreshed != null)
        {
            DataRefreshed(chk_);
        }

        // Zeroing the count tells the sender that the device answered, so its next tick sends
        // normally.
        Interlocked.Exchange(ref outerFrameNum_, 0);

        // Runs outside the lock. Each ByteBit rereads its field under its own buffer lock and
        // fires only when the value changed, output fields included.
        foreach (ByteBit b in bits_.Values)
        {
            b.fireEventsIfNeeded();
        }


        try
        { 
        // Rearms the receive for the next frame; a socket closed in the meantime ends the loop
        // here.
        handler.BeginReceiveFrom(sockRecvBuffer_, 0, sockRecvBuffer_.Length,
                                 SocketFlags.None, ref checkEP_,
                                 receiveCallBack_, handler);
        }
        catch (ObjectDisposedException)
        {
            return;
        }
     }


     #region IDisposable Members
     private bool disposed = false;

     protected virtual void Dispose(bool disposing)
     {
         lock (lockRecvBuf_)
         {
             if (!this.disposed)
             {
                 if (disposing)
                 {
                     // Stop joins the sender before the socket is dropped, and a second Dispose
                     // call does nothing.
                     Stop();
                     if (this.checkerSock_ != null)
                     {
                         this.checkerSock_.Close();
                     }
                 }
                 this.checkerSock_ = null;
                 disposed = true;
             }
         }
     }


    public virtual void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion

     public event DataRefresh DataRefreshed;
 }
}
