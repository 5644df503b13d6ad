using System;
using System.Collections.Generic;
using System.Threading;
using Cognex.Cnx.Net.Implementation;
using Cognex.Utilities;

namespace Cognex.VS03
{
    /// <summary>
    /// Reconnection manager handles periodic polling of hosts to determine
    /// if they have come back online and are accessible.
    /// </summary>
    internal sealed class ReconnectionManager : IDisposable
	{
        /// <summary>
        /// Reconnector objects are typically 'factories' for networked sensor
        /// connection requests.
        /// </summary>
        private IDictionary<string, Reconnector> connectors_ = new Dictionary<string, Reconnector>();

        /// <summary>
        /// When a host comes online, this event will be fired.
        /// </summary>
        public event EventHandler<DataEventArgs<CnxCogNamerDevice>> DeviceReconnect;

		/// <summary>
		/// Constructor.
		/// </summary>
		internal ReconnectionManager()
		{
		    Tracer.WriteLine("+ReconnectionManager ctor");
		    Tracer.WriteLine("-ReconnectionManager ctor");
		}

        /// <summary>
        /// Starts polling for a device connection at that device address specified.
        /// </summary>
        /// <param name="device">Address specifier</param>
        internal void StartPollForReconnect(CnxCogNamerDevice device)
        {
        	Tracer.WriteLine("+ReconnectionManager StartPollForReconnect");
            lock(connectors_)
            {
                if (!connectors_.ContainsKey(device.MacAddress))
                {
                    Reconnector reconnector = new Reconnector(device);
                    reconnector.DeviceReconnect += reconnector_DeviceReconnected;
                    connectors_.Add(device.MacAddress, reconnector);
                    reconnector.StartPolling();
                }
            }
		    Tracer.WriteLine("-ReconnectionManager StartPollForReconnect");
        }

        /// <summary>
        /// Stops polling for a device reconnect.
        /// </summary>
        /// <param name="device">Address specifier</param>
        internal void StopPollForReconnect(CnxCogNamerDevice device)
        {
			Tracer.WriteLine("+ReconnectionManager StopPollForReconnect");
            Reconnector reconnector = null;
            lock(connectors_)
            {
                if (connectors_.ContainsKey(device.MacAddress))
                {
                    reconnector = connectors_[device.MacAddress];
                    connectors_.Remove(device.MacAddress);
                }
            }
            if (reconnector != null)
            {
                reconnector.DeviceReconnect -= reconnector_DeviceReconnected;
                reconnector.StopPolling();
            }
			Tracer.WriteLine("-ReconnectionManager StopPollForReconnect");
        }

        /// <summary>
        /// A device is communicating with us.  Fires off the reconnect event.
        /// </summary>
        /// <param name="sender">Device source</param>
        /// <param name="e">Device data</param>
        private void reconnector_DeviceReconnected(object sender, DataEventArgs<CnxCogNamerDevice> e)
        {
			Tracer.WriteLine("+ReconnectionManager reconnector_DeviceReconnected");
            if (DeviceReconnect != null)
            {
                DeviceReconnect(this, new DataEventArgs<CnxCogNamerDevice>(e.Data));
            }
			Tracer.WriteLine("-ReconnectionManager reconnector_DeviceReconnected");
        }

        #region IDisposable Members

		private bool disposed;
				
		/// <summary>
		/// Disposes.  Unregisters for events from all devices.
		/// </summary>
		public void Dispose()
		{
			Tracer.WriteLine("+ReconnectionManager Dispose");
		    if (!disposed)
			{
                lock(connectors_)
                {
                    foreach (KeyValuePair<string, Reconnector> pair in connectors_)
                    {
                        pair.Value.DeviceReconnect -= reconnector_DeviceReconnected;
                        pair.Value.StopPolling();
                    }
                }
			}
			disposed = true;
			GC.SuppressFinalize(this);
			Tracer.WriteLine("-ReconnectionManager Dispose");
		}

		#endregion

		/// <summary>
		/// The reconnector tracks a single device, handles events for re-connection.
		/// </summary>
		private sealed class Reconnector : IDisposable
		{
		    /// <summary>
		    /// Device being polled for reconnection.
		    /// </summary>
            private CnxCogNamerDevice device_;

		    /// <summary>
		    /// Used by thread pool to signal exit.
		    /// </summary>
            private ManualResetEvent terminate_ = new ManualResetEvent(false);

            /// <summary>
            /// Creates the device reconnector.
            /// </summary>
            /// <param name="device">Device to reconnect to</param>
            internal Reconnector(CnxCogNamerDevice device)
            {
            	Tracer.WriteLine("+Reconnector ctor");
                device_ = device;
            	Tracer.WriteLine("-Reconnector ctor");
            }

            /// <summary>
            /// Starts the reconnector poll loop.
            /// </summary>
            internal void StartPolling()
            {
            	Tracer.WriteLine("+Reconnector StartPolling");
                ThreadPool.QueueUserWorkItem(connectToTarget);
            	Tracer.WriteLine("-Reconnector StartPolling");
            }

            /// <summary>
            /// Stops the reconnector poll loop.
            /// </summary>
            internal void StopPolling()
            {
            	Tracer.WriteLine("+Reconnector StopPolling");
                terminate_.Set();
            	Tracer.WriteLine("-Reconnector StopPolling");
            }

            /// <summary>
            /// Main event.  Fires when host is back online.
            /// </summary>
            internal event EventHandler<DataEventArgs<CnxCogNamerDevice>> DeviceReconnect;

            /// <summary>
            /// Loop that drives reconnect.
            /// </summary>
            /// <param name="stateInfo">Passed in by threadpool</param>
            private void connectToTarget(object stateInfo)
            {
            	Tracer.WriteLine("+Reconnector connectToTarget");
                while (!terminate_.WaitOne(2000, false))
                {
                    if (DeviceReconnect != null)
                    {
                        DeviceReconnect(this, new DataEventArgs<CnxCogNamerDevice>(device_));
                    }
                }
                Dispose();
            	Tracer.WriteLine("-Reconnector connectToTarget");
            }

            #region IDisposable Members

			private bool disposed;
				
			/// <summary>
			/// Releases the termination signal.
			/// </summary>
			public void Dispose()
			{
            	Tracer.WriteLine("+Reconnector Dispose");
                if (!disposed)
				{
		        	// Dispose of all unmanaged resources.
					terminate_.Close();
			    }
				disposed = true;
				
		        // Suppress finalization.
				GC.SuppressFinalize(this);
            	Tracer.WriteLine("-Reconnector Dispose");
			}

			#endregion
        }
    }
}
