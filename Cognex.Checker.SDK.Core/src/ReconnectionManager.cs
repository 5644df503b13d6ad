/*
 * Raises TryToReconnectDevice with the stored device from a thread-pool loop, once per period,
 * until stopped. terminate_ is shared under lock_. While it is non-null a loop is running, so a
 * repeated start is ignored. Stopping signals the event and clears the field, and Dispose just
 * stops.
 */
using System;
using System.Threading;
using Cognex.Checker.SDK.Utilities;
using TelvarenCogNamerDevice = Cognex.Cnx.Net.Implementation.CnxCogNamerDevice;

namespace Cognex.Checker.SDK.Core
{
    /// <summary>
    /// Polls for the reconnection of one device: raises TryToReconnectDevice every period until stopped.
    /// </summary>
    internal sealed class ReconnectionManager : IDisposable
    {
        private readonly TelvarenCogNamerDevice device_;
        private readonly object lock_ = new object();
        private ManualResetEvent terminate_;

        internal event EventHandler<DataEventArgs<TelvarenCogNamerDevice>> TryToReconnectDevice;

        internal ReconnectionManager(TelvarenCogNamerDevice device)
        {
            device_ = device;
        }

        internal void StartPollForReconnect(int periodMs)
        {
            lock (lock_)
            {
                if (terminate_ != null)
                    return;
                // The worker captures this local event, so clearing or replacing terminate_ later
                // does not affect a loop that is already running. The worker also closes this
                // event when it exits.
                ManualResetEvent terminate = terminate_ = new ManualResetEvent(false);
                ThreadPool.QueueUserWorkItem(delegate(object state)
                {
                    // WaitOne returns false on timeout, so the first raise comes one full period
                    // after start. Once the event is Set, WaitOne returns true and the loop ends.
                    while (!terminate.WaitOne(periodMs, false))
                    {
                        EventHandler<DataEventArgs<TelvarenCogNamerDevice>> handler = TryToReconnectDevice;
                        if (handler != null)
                            handler(this, new DataEventArgs<TelvarenCogNamerDevice>(device_));
                    }
                    terminate.Close();
                });
            }
        }

        internal void StopPollForReconnect()
        {
            lock (lock_)
            {
                if (terminate_ != null)
                    terminate_.Set();
                terminate_ = null;
            }
        }

        public void Dispose()
        {
            StopPollForReconnect();
        }
    }
}
