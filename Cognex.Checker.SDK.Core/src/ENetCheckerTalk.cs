using System;
using System.Net;
using System.Net.Sockets;
using Cognex.Checker.SDK.Core.RPC;
using Cognex.Checker.SDK.Utilities;
using TelvarenCogNamerDevice = Cognex.Cnx.Net.Implementation.CnxCogNamerDevice;

namespace Cognex.Checker.SDK.Core
{
    /// <summary>
    /// Prime conduit for comunicating with the device over Ethernet.
    /// </summary>
    internal sealed class ENetCheckerTalk : CheckerTalk, IDisposable
    {
        internal ENetCheckerTalk(TelvarenCogNamerDevice device)
        {
            Tracer.WriteLine("+ENetCheckerTalk ctor");
            activeConnection_ = false;
            reconnectionEnabled_ = true;
            reopening_ = false;
            device_ = device;
            this.stream_ = new ENetStream(device_);
            this.maxBufferSize_ = this.stream_.MaxBufferSize;

            //
            // Reconnection manager, handles reconnection attempts.
            //
            reconnectionManager_ = new ReconnectionManager(device_);
            reconnectionManager_.TryToReconnectDevice += this.OnTryToReconnect;

            this.nBuffers_ = 1;
            if (!this.stream_.Closed)
            {
                Tracer.WriteLine("++ENetCheckerTalk ctor");
                this.Init();
                this.Reset();
            }
            Tracer.WriteLine("-ENetCheckerTalk ctor");
        }

        public event EventHandler<DataEventArgs<ENetCheckerTalk>> ActiveConnectionStarted;
        public event EventHandler<DataEventArgs<ENetCheckerTalk>> ActiveConnectionFinished;

        public int ReconnectionLimit
        {
            set { failedReopenAttemptsLimit_ = value; }
        }

        public int ReconnectionRetryPeriod
        {
            set
            {
                reconnectionRetryPeriod_ = 0 >= value ? 2000 : value;
            }
        }

        internal override bool Closed
        {
            get
            {
                return this.Stream.Closed;
            }
        }

        internal ENetStream Stream
        {
            get
            {
                return (ENetStream)this.stream_;
            }
        }

        internal TelvarenCogNamerDevice Device
        {
            get { return device_; }
        }

        internal bool ActiveConnection
        {
            get { return activeConnection_; }
        }

        /// <summary>
        /// Indicates whether reconnecting after a connection break is enabled.
        /// </summary>
        internal bool ReconnectionEnabled
        {
            get { return reconnectionEnabled_; }
            set { reconnectionEnabled_ = value; }
        }

        internal override bool Reopening
        {
            get { return reopening_; }
        }

        internal void StartActiveConnection()
        {
            activeConnection_ = true;

            //
            // Publish the event to indicate that the connection is established
            //
            if (ActiveConnectionStarted != null)
            {
                ActiveConnectionStarted(this, new DataEventArgs<ENetCheckerTalk>(this));
            }
        }

        internal void StopActiveConnection()
        {
            activeConnection_ = false;

            //
            // Publish the event to indicate the connection is being stopped
            //
            if (null != ActiveConnectionFinished)
            {
                ActiveConnectionFinished(this, new DataEventArgs<ENetCheckerTalk>(this));
            }
        }

        internal override RPC.SessionInfo NewSession(string username)
        {
            if (!this.Stream.Closed)
            {
                IPEndPoint endPoint = this.Stream.LocalEndPoint();
                return new RPC.SessionInfo()
                {
                    hostAddr = endPoint.Address,
                    hostPort = Convert.ToUInt16(endPoint.Port),
                    username = username,
                };
            }
            return null;
        }

        private object disconnectLock_ = new object();
        internal override void Disconnect()
        {
            Tracer.WriteLine("+ENetCheckerTalk Disconnect");
            lock (disconnectLock_)
            {
                if (this.Stream.Closed)
                { // avoid `disconnecting' twice
                    return;
                }

                this.Stream.Close();
            }
            base.Disconnect();
            Tracer.WriteLine("-ENetCheckerTalk Disconnect");
        }

        protected override bool Ping()
        {
            try
            {
                this.SendAndReceive(1, new byte[0]);
            }
            catch (CheckerIOException)
            {
                return false;
            }

            return true;
        }

        internal override bool Reopen()
        {
            if (this.Stream.Reconnect())
            {
                this.Init();
                this.Reset();
                return !this.Stream.Closed;
            }
            return false;
        }

        #region Reconnection

        public event EventHandler ConnectionReopenStarted;
        public event EventHandler ConnectionReopenAttemptFailed;
        public event EventHandler ConnectionReopened;
        public event EventHandler ConnectionReopenFailed;

        private void PublishConnectionReopened()
        {
            if (null != this.ConnectionReopened)
            {
                this.ConnectionReopened(this, EventArgs.Empty);
            }
        }

        internal override void StartReopenCycle()
        {
            //
            // Reconnect only if the session has not been halted by the user.
            // Inhibit when reconnect limit has been set to zero.
            // Pseudo-inhibit if the connection has continued being open (and talks flowing).
            //
            if ((!reconnectionEnabled_) || (failedReopenAttemptsLimit_ == 0) || (!this.Stream.Closed))
            {
                PublishConnectionReopenFailed();
                return;
            }

            reopening_ = true;

            //
            // Publish the event ConnectionReopenStarted
            //
            if (null != ConnectionReopenStarted)
            {
                ConnectionReopenStarted(this, EventArgs.Empty);
            }

            //
            // Start polling for reconnection
            //
            reconnectionManager_.StartPollForReconnect(reconnectionRetryPeriod_);
        }

        internal override void AbortReopenCycle()
        {
            //
            // Erase all flags that say we are trying to reconnect.
            //
            reopening_ = false;

            //
            // Stop the reconnection machinery.
            //
            reconnectionManager_.StopPollForReconnect();

            //
            // Clear the number of attempts
            //
            reconnectionAttempts_ = 0;

            PublishConnectionReopenFailed();
        }

        private void OnTryToReconnect(object sender, DataEventArgs<TelvarenCogNamerDevice> e)
        {
            reconnectionAttempts_++;

            //
            // If we are beyond the limit, stop polling and report failure.
            // Ignore the limit if the limit is set to -1.
            //
            if ((-1 != failedReopenAttemptsLimit_) && (failedReopenAttemptsLimit_ < reconnectionAttempts_))
            {
                //
                // Stop the polling.
                //
                AbortReopenCycle();
                return;
            }

            //
            // Reopen succeeded.
            //
            if (this.Reopen())
            {
                //
                // Erase all flags that say we are trying to reconnect.
                //
                reopening_ = false;
                reconnectionAttempts_ = 0;

                //
                // Stop the reconnection polling.
                //
                reconnectionManager_.StopPollForReconnect();

                //
                // Publish an event that the reopen was successful.
                //
                PublishConnectionReopened();
                return;
            }
            else
            {
                //
                // Reopen attempt failed.
                //
                // Publish the event to indicate that the attempt failed.
                //
                if (null != ConnectionReopenAttemptFailed)
                {
                    ConnectionReopenAttemptFailed(this, EventArgs.Empty);
                }
            }
        }

        private void PublishConnectionReopenFailed()
        {
            if (null == ConnectionReopenFailed)
            { return; }

            //
            // Publish the event to indicate that re-connection failed.
            //
            ConnectionReopenFailed(this, EventArgs.Empty);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Tracer.WriteLine("+ENetCheckerTalk Dispose");
            this.Dispose(true);

            // This object will be cleaned up by the Dispose method.
            // Therefore, you should call GC.SupressFinalize to
            // take this object off the finalization queue
            // and prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
            Tracer.WriteLine("-ENetCheckerTalk Dispose");
        }

        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed
                // and unmanaged resources.
                if (disposing)
                {
                    this.reconnectionManager_.TryToReconnectDevice -= this.OnTryToReconnect;
                    reconnectionManager_.Dispose();
                    this.Disconnect();
                }

                // Call the appropriate methods to clean up
                // unmanaged resources here.
                // If disposing is false,
                // only the following code is executed.
                if (null != stream_)
                {
                    stream_.Dispose();
                }
            }
            this.disposed = true;

            GC.SuppressFinalize(this);
        }

        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method
        // does not get called.
        // It gives your base class the opportunity to finalize.
        // Do not provide destructors in types derived from this class.
        ~ENetCheckerTalk()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }
        bool disposed = false;
        #endregion

        // The device we are connected to and the communication session
        private TelvarenCogNamerDevice device_;

        // Reconnection management
        private ReconnectionManager reconnectionManager_;
        private int reconnectionAttempts_ = 0;

        // Optionally limits the number of reconnection attempts.
        private int failedReopenAttemptsLimit_ = 30;

        // Reconnection retry period in milliseconds.
        private int reconnectionRetryPeriod_ = 2000;

        // Indicates if the connection is treated as an active (originated by the host)
        private bool activeConnection_;

        // Indicates that reconnecting after a connection break is enabled/disabled
        private bool reconnectionEnabled_;

        // Indicates that a reconnection attempt is in progress
        private bool reopening_;
    }
}
