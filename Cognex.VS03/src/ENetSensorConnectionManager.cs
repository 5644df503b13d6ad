using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Cognex.Cnx.Net.Implementation;
using Cognex.Utilities;

namespace Cognex.VS03
{
    /// <summary>
    /// This class manages a list of enet sensors that have been attached to
    /// ensemble.  It provides notice when a sensor has been removed and when
    /// a sensor has been inserted.
    /// </summary>
    public sealed class ENetSensorConnectionManager : IDisposable
    {
        #region Private Data Members
        /// <summary>
        /// Map the host description to a list of sensors - all are related by
        /// a simple host identity but a host may represent more than 1 sensor (e.g.
        /// CDX devices).  The map is maintained according to host attribute.
        /// </summary>
        private IDictionary<string, ENetSensorTalk> deviceSensorMap_ = new Dictionary<string, ENetSensorTalk>();

        /// <summary>
        /// Listens for network changes; updates current hosts map.
        /// </summary>
        private CnxCogNamerListener listener_;

        /// <summary>
        /// While waiting for responses to network describe requests, this 
        /// timer sleeps.
        /// </summary>
        private Timer refreshTimer_;

        /// <summary>
        /// Mutex to indicate whether the network is being explored.
        /// </summary>
        private bool refreshing_;

        /// <summary>
        /// When the network is being explored, the explorer updates this
        /// map to indicate which hosts were found in the current scan.
        /// </summary>
        private Dictionary<string, CnxCogNamerDevice> refreshed_;

        /// <summary>
        /// Holds a list of hosts that should always be listed (i.e. the listing is static).
        /// </summary>
        private Dictionary<string, CnxCogNamerDevice> saved_;

        /// <summary>
        /// Contains the list of hosts that are currently active.
        /// </summary>
        private Dictionary<string, CnxCogNamerDevice> currentHosts_;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates the manager and attaches it to the network listener.
        /// </summary>
        internal ENetSensorConnectionManager()
        {
        	Tracer.WriteLine("+ENetSensorConnectionManager ctor");
            refreshed_ = null;
            saved_ = new Dictionary<string, CnxCogNamerDevice>();
            currentHosts_ = new Dictionary<string, CnxCogNamerDevice>();

            listener_ = new CnxCogNamerListener();
            listener_.HostsChanged += OnHostListChanged;
            // Only look for sensors
            listener_.DeviceTypes = new CnxNetworkDeviceType[] {
                CnxNetworkDeviceType.Cam, 
                CnxNetworkDeviceType.VisionScan,
                CnxNetworkDeviceType.ISS, 
                CnxNetworkDeviceType.Indigo,
                CnxNetworkDeviceType.Dalsa,
                CnxNetworkDeviceType.Indigo
            };
            refreshing_ = false;
        	Tracer.WriteLine("-ENetSensorConnectionManager ctor");
        }

        /// <summary>
        /// Refreshes the complete set of devices.  For each device, ensures
        /// a sensor has been generated.  If the new list of devices does not
        /// match the old list of devices, generates event to communicate the
        /// change.  Mutex prevents re-entrancy while a listing is underway.
        /// </summary>
        /// <param name="known">Adds a known device to the refresh list if
        /// not already in the list and can be resolved to a device on the
        /// network</param>
        public void RefreshDeviceList(CnxCogNamerDevice known)
        {
            lock (this)
            {
                if (refreshing_) return;
                refreshed_ = new Dictionary<string, CnxCogNamerDevice>();
                refreshing_ = true;
            }
            refreshSavedDevices();
            Dictionary<string, CnxCogNamerDevice> additional = null;
            if (known != null)
            {
                known = listener_.Resolve(known.IPAddress);
                if (known != null)
                {
                    additional = new Dictionary<string, CnxCogNamerDevice>();
                    additional[known.MacAddress] = known;
                }
            }
            mergeToCurrent(unionDeviceSets(saved_, additional));
            refreshTimer_ = new Timer(refreshTimerExpired, null, 2500, Timeout.Infinite);
            listener_.Refresh();
        }

        private static Dictionary<string, CnxCogNamerDevice> unionDeviceSets(Dictionary<string, CnxCogNamerDevice> setA,
            Dictionary<string, CnxCogNamerDevice> setB)
        {
            Dictionary<string, CnxCogNamerDevice> union = new Dictionary<string, CnxCogNamerDevice>();
            if (setA != null)
            {
                lock (setA)
                {
                    foreach (KeyValuePair<string, CnxCogNamerDevice> pair in setA)
                    {
                        union[pair.Key] = pair.Value;
                    }
                }
            }
            if (setB != null)
            {
                lock (setB)
                {
                    foreach (KeyValuePair<string, CnxCogNamerDevice> pair in setB)
                    {
                        // In this case, the addresses are identical but some
                        // other attribute has changed (e.g. the host name).
                        if (!union.ContainsKey(pair.Key))
                        {
                            union[pair.Key] = pair.Value;
                        }
                        else if (!ContainsHost(union, pair.Value, false))
                        {
                            union[pair.Key] = pair.Value;
                        }
                    }
                }
            }
            return union;
        }

        private static Dictionary<string, CnxCogNamerDevice> makeDeviceSet(ICollection<CnxCogNamerDevice> devs)
        {
            Dictionary<string, CnxCogNamerDevice> result = new Dictionary<string, CnxCogNamerDevice>();
            foreach (CnxCogNamerDevice dev in devs)
            {
                result[dev.MacAddress] = dev;
            }
            return result;
        }

        private static bool DevicesEqual(CnxCogNamerDevice a, CnxCogNamerDevice b)
        {
            return string.Compare(a.HostName, b.HostName, true) == 0
                && a.IPAddress.Equals(b.IPAddress)
                && a.DefaultGateway.Equals(b.DefaultGateway);
        }

        /// <summary>
        /// Updates cognamer device for sensor.  This refreshes the device
        /// information and potentially adds or removes a sensor.
        /// </summary>
        /// <param name="s">Sensor whose device information is refreshed</param>
        public void RefreshDeviceInfo(Sensor s)
        {
            CnxCogNamerDevice m = s.CogNamerDevice;
            CnxCogNamerDevice response = listener_.Resolve(m.IPAddress);
            bool removeDevice = false;
            bool addDevice = false;
            lock (this)
            {
            if (response != null)
            {
                if (!currentHosts_.ContainsKey(response.MacAddress))
                {
                    currentHosts_[response.MacAddress] = response;
                    addDevice = true;
                }
                else if (!DevicesEqual(m, response))
                {
                    lock (this)
                    {
                        currentHosts_[response.MacAddress] = response;
                    }
                    removeDevice = addDevice = true;
                }
            }
            else
            {
                currentHosts_.Remove(m.MacAddress);
                removeDevice = true;
            }
            }
            if (removeDevice)
            {
                RemoveDevice(m);
            }
            if (addDevice)
            {
                AddSensor(this, new DataEventArgs<CnxCogNamerDevice>(response));
            }
        }

        private void mergeToCurrent(Dictionary<string, CnxCogNamerDevice> s)
        {
            Dictionary<string, CnxCogNamerDevice> toAdd = new Dictionary<string, CnxCogNamerDevice>();
            Dictionary<string, CnxCogNamerDevice> toRemove = new Dictionary<string, CnxCogNamerDevice>();
            lock (this)
            {
                foreach (KeyValuePair<string, CnxCogNamerDevice> pair in s)
                {
                    if (!currentHosts_.ContainsKey(pair.Key))
                    {
                        toAdd[pair.Key] = pair.Value;
                        currentHosts_[pair.Key] = pair.Value;
                        if (refreshing_)
                        {
                            refreshed_[pair.Key] = pair.Value;
                        }
                    }
                    else
                    {
                        CnxCogNamerDevice currentDev = currentHosts_[pair.Key];
                        if (!DevicesEqual(currentDev, pair.Value))
                        {
                            toRemove[pair.Key] = currentDev;
                            toAdd[pair.Key] = pair.Value;
                            currentHosts_[pair.Key] = pair.Value;
                        }
                        else
                        {
                            lock (deviceSensorMap_)
                            {
                                if (!deviceSensorMap_.ContainsKey(pair.Key))
                                {
                                    toAdd[pair.Key] = pair.Value;
                                }
                            }
                        }
                        if (refreshing_)
                        {
                            refreshed_[pair.Key] = pair.Value;
                        }
                    }
                }
            // If we are not updating, i.e. the actives should be exactly
            // represented in the collection provided, check the active devices
            // and see if any need to be removed.  If so, schedule them for
            // removal.  Otherwise, the scan cycle will have to remove them.
                if (!refreshing_)
                {
                    Dictionary<string, CnxCogNamerDevice> curCopy = new Dictionary<string, CnxCogNamerDevice>(currentHosts_);
                    foreach (KeyValuePair<string, CnxCogNamerDevice> pair in curCopy)
                    {
                        if (!s.ContainsKey(pair.Key))
                        {
                            currentHosts_.Remove(pair.Key);
                            toRemove[pair.Key] = pair.Value;
                        }
                    }
                }
            }
            // Fire off removes and adds.
            foreach (CnxCogNamerDevice dev in toRemove.Values)
            {
                RemoveDevice(dev);
            }
            foreach (CnxCogNamerDevice dev in toAdd.Values)
            {
                AddSensor(this, new DataEventArgs<CnxCogNamerDevice>(dev));
            }
        }

        private void removeNotSoFresh()
        {
            List<CnxCogNamerDevice> removeThese = new List<CnxCogNamerDevice>();
            Dictionary<string, CnxCogNamerDevice> curCopy;
            lock (this)
            {
                curCopy = new Dictionary<string, CnxCogNamerDevice>(currentHosts_);
                foreach (KeyValuePair<string, CnxCogNamerDevice> pair in curCopy)
                {
                    if (!refreshed_.ContainsKey(pair.Key))
                    {
                        currentHosts_.Remove(pair.Key);
                        removeThese.Add(pair.Value);
                    }
                }
                refreshed_ = null;
            }
            foreach (CnxCogNamerDevice dev in removeThese)
            {
                RemoveDevice(dev);
            }
        }

        private void refreshSavedDevices()
        {
            Dictionary<string, CnxCogNamerDevice> newSaved = new Dictionary<string, CnxCogNamerDevice>();
            CnxCogNamerDevice response;
            foreach (SensorHostLink h in SavedHosts.Only.Hosts)
            {
                response = listener_.Resolve(h.Address);
                // Sensor device types occupy the range 0x600 - 0x6FF.
                if (response != null && (int)response.Type >= 0x600
                    && (int)response.Type <= 0x6FF)
                {
                    newSaved[response.MacAddress]  = response;
                }
            }
            lock (saved_)
            {
                saved_ = newSaved; // Atomic assignment
            }
        }
        #endregion

        #region Events and Related
        /// <summary>
        /// Received Describe responses tell us about devices.  When the timer
        /// expires on this method, we assume that particulary response is the
        /// end of the conversation.
        /// </summary>
        /// <param name="state">Timer data</param>
        private void refreshTimerExpired(object state)
        {
            lock (this)
            {
                if (refreshTimer_ == null) return;
                refreshing_ = false;
                refreshTimer_.Dispose();
                refreshTimer_ = null;
            }
            removeNotSoFresh();
        }

		/// <summary>
		/// Arrival event fires whenever a device appears for the first time.
		/// </summary>
        public event EventHandler<DataEventArgs<ISensor>> DeviceArrived;

		/// <summary>
		/// Removal event fires whenever a device is physically removed or its
		/// ip configuration is invalid.
		/// </summary>
		public event EventHandler<DataEventArgs<ISensor>> DeviceRemoved;

        private static bool ContainsHost(Dictionary<string, CnxCogNamerDevice> set, CnxCogNamerDevice myDevice, bool macOnly)
        {
            CnxCogNamerDevice hostDev = FindHost(set, myDevice);
            if (hostDev == null) return false;
            if (macOnly) return true;
            return DevicesEqual(hostDev, myDevice);
        }

        private static CnxCogNamerDevice FindHost(Dictionary<string, CnxCogNamerDevice> set, CnxCogNamerDevice dev)
        {
            if (!set.ContainsKey(dev.MacAddress))
            {
                return null;
            }
            return set[dev.MacAddress];
        }

        /// <summary>
        /// Handles the event when the network host list changes.  This
        /// method deals with additions and deletions from the network
        /// model.
        /// </summary>
        /// <param name="sender">originator, the cogNamerFinder</param>
        /// <param name="e">Event data</param>
        void OnHostListChanged(object sender, PropertyChangedEventArgs e)
        {
            Tracer.WriteLine("+ENetSensorConnectionManager OnHostListChanged");

            mergeToCurrent(unionDeviceSets(saved_, makeDeviceSet(listener_.Hosts)));

            Tracer.WriteLine("-ENetSensorConnectionManager OnHostListChanged");
        }

        /// <summary>
        /// Creates a sensor for the device unless one is already tracked for
        /// its MAC address, and announces the arrival.
        /// </summary>
        /// <param name="sender">Originator</param>
        /// <param name="e">Device data</param>
        internal void AddSensor(object sender, DataEventArgs<CnxCogNamerDevice> e)
        {
            Tracer.WriteLine(string.Format("+ENetSensorConnectionManager AddSensor {0}", e.Data.MacAddress));
            // Check that we are not already tracking this sensor based
            // on the MAC.
            ENetSensorTalk talk = null;
            bool addSucceeded = false;
            CnxCogNamerDevice dev = e.Data;
            lock (deviceSensorMap_)
            {
                if (!deviceSensorMap_.ContainsKey(dev.MacAddress))
                {
                    try
                    {
                        talk = new ENetSensorTalk(listener_, dev);
                        deviceSensorMap_[dev.MacAddress] = talk;
                        addSucceeded = true;
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        if (talk != null) talk.Dispose();
					}
                }
            }
            if (addSucceeded && DeviceArrived != null)
            {
                DeviceArrived(null, new DataEventArgs<ISensor>(talk));
            }
        	Tracer.WriteLine("-ENetSensorConnectionManager AddSensor");
		}

        private void RemoveDevice(CnxCogNamerDevice device)
        {
            ENetSensorTalk talk = null;
            lock (deviceSensorMap_)
            {
                if (deviceSensorMap_.ContainsKey(device.MacAddress))
                {
                    talk = deviceSensorMap_[device.MacAddress];
                    deviceSensorMap_.Remove(device.MacAddress);
                }
            }
            if (talk != null)
            {
                RemoveSensor(talk, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles (publically) on the scene in event that a sensor has been
        /// removed.  Removes the sensor from our internal cache.  
        /// </summary>
        /// <param name="sender">Sensor talk object</param>
        /// <param name="e">Unused event</param>
        internal void RemoveSensor(object sender, EventArgs e)
        {
            Tracer.WriteLine("+ENetSensorConnectionManager RemoveSensor");

            ENetSensorTalk removed = sender as ENetSensorTalk;
            if (removed != null)
            {
                //Fire the receivers
                if (DeviceRemoved != null)
                {
                    try { DeviceRemoved(null, new DataEventArgs<ISensor>(removed)); }
                    catch (Exception) { }
                }

                // Handle internal mapping removal of device
				CnxCogNamerDevice device = removed.Device;
			    lock (deviceSensorMap_)
                {
                    if (deviceSensorMap_.ContainsKey(device.MacAddress))
                    {
                        deviceSensorMap_.Remove(device.MacAddress);
                    }
                }
            }

            Tracer.WriteLine("-ENetSensorConnectionManager RemoveSensor");
        }
        #endregion

        #region IDisposable support
		private bool disposed;

		/// <summary>
		/// When disposed, detaches ourself from the network signals, releasing
		/// expensive resources.
		/// </summary>
		public void Dispose()
		{
		    Tracer.WriteLine("+ENetSensorConnectionManager Dispose");
		    if (!disposed)
			{
                lock (this)
                {
                    if (refreshTimer_ != null)
                    {
                        refreshTimer_.Dispose();
                        refreshTimer_ = null;
                    }
                }
                if (listener_ != null)
                {
                    Tracer.WriteLine("++ENetSensorConnectionManager Listener != null");
                    // Detach ourself from the listener
                    listener_.HostsChanged -= this.OnHostListChanged;

                    listener_.Dispose();
                }

                GC.SuppressFinalize(this);
			}
			disposed = true;
		    Tracer.WriteLine("+ENetSensorConnectionManager Dispose");
		}
		#endregion
    }
}
