/*
 * Discovers Checker devices on Ethernet and keeps a map from MAC address to each device's talk
 * object, token and SDK-support flag, raising Found, Lost and ConnectionReopened events. Devices
 * reach the map in two ways: through the listener's HostsChanged notifications, which Start
 * subscribes to and keeps coming by refreshing the listener about every 2 seconds, and through the
 * discoverBy methods, which also remember the device for later sweeps. About every 12 seconds a
 * sweep removes map entries not reported online since the previous sweep; checkers with an active
 * connection or a reopen cycle count as online. Found and Lost events go through a PublisherQueue,
 * whose own thread calls publishChecker, so subscribers run outside privateLock_. Map and
 * collection state is guarded by privateLock_, and listener refreshes are serialised by locking
 * the listener object.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

using Cognex.Checker.SDK.Utilities;
using Cognex.Cnx;
using Cognex.Cnx.Net;
using Cognex.Cnx.Net.Implementation;

namespace Cognex.Checker.SDK.Core {

    //------------------------------------------------------------------------------------------------------
    internal sealed class EthernetDiscoveryService : ICheckerDiscoveryService, IDisposable, IUnsubscribe
    {
        /// <summary>
        /// Raised on the publisher thread with the token and talk of a newly mapped checker that
        /// supports the SDK.
        /// </summary>
        public event EventHandler<DataEventArgs<TokenTalkPair>> Found;

        /// <summary>
        /// Raised on the publisher thread with the token of a removed checker; only checkers
        /// flagged as supporting the SDK are reported.
        /// </summary>
        public event EventHandler<DataEventArgs<DeviceToken>> Lost;


        /// <summary>
        /// Raised directly from the talk's reopen notification, not through the publisher queue,
        /// after a connection loss that happened during an active connection.
        /// </summary>
        public event EventHandler<DataEventArgs<DeviceToken>> ConnectionReopened;


        /// <summary>
        /// The sweep timer starts here, but Start must still be called before host-list changes are
        /// handled or the listener is refreshed.
        /// </summary>
        public EthernetDiscoveryService() {
            privateLock_ = new Object();
            publishQueueLock_ = new Object();
            collectedOnlineDevices_ = new Dictionary<string, CnxCogNamerDevice>();
            userAddedOnlineDevices_ = new List<CnxCogNamerDevice>();
            publisherQueue_ = new PublisherQueue(this);

            checkerDeviceMap_ = new Dictionary<string, CheckerDataObjects>();

            listener_   = new CnxCogNamerListener();
            // Limits the listener to these checker device types.
            listener_.DeviceTypes = new CnxNetworkDeviceType[]
			{
			     CnxNetworkDeviceType.CheckerBase,
			     CnxNetworkDeviceType.Checker200,
			     CnxNetworkDeviceType.Checker3D,
			     CnxNetworkDeviceType.CheckerFcp,
			     CnxNetworkDeviceType.CheckerBfcp,
			     CnxNetworkDeviceType.CheckerFullFcp,
			};
		    OverviewUserAddedOnlineDevices();
            // The timer is created disabled and armed afterwards, so the field is assigned before
            // DeleteNonOnlines can run; that callback disposes the field. A due time of 0 runs the
            // first sweep at once on a thread-pool thread.
            deleteNonOnlineTimer_ = new Timer(new TimerCallback(DeleteNonOnlines), null, Timeout.Infinite, Timeout.Infinite);
            deleteNonOnlineTimer_.Change(0, Timeout.Infinite);
        }

        //------------------------------------------------------------------------------------------------------
        public void UnsubscribeFromEvents() {
            // Delegates compare by target and method, so this new delegate removes the one added
            // in Start.
            listener_.HostsChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnHostListChanged);
            lock(privateLock_) {
                foreach(KeyValuePair<string, CheckerDataObjects> entry_ in checkerDeviceMap_) {
                    if (entry_.Value.Talk != null) {
                        // Key 1000 is the key OnActiveConnectionStarted uses to register
                        // OnCheckerConnectionLost.
                        entry_.Value.Talk.ConnectionLostEvent.RemoveHandler(1000);
                    }
                }
            };
        }

        //------------------------------------------------------------------------------------------------------
        public void Dispose() {
             // Shutdown order: stop the sweep timer under privateLock_, then stop the refresh
             // timer under the listener lock, then detach handlers and dispose the listener, and
             // finally stop the publisher thread.
             if(!disposed_) {
                lock(privateLock_) {
                    disposed_ = true;
                    if (deleteNonOnlineTimer_ != null) {
                        deleteNonOnlineTimer_.Dispose();
                        deleteNonOnlineTimer_ = null;
                    }
                }
                if (listener_ != null) {
                    Tracer.WriteLine("++EthernetDiscoveryService Listener != null");
                    // Waits for any CognamerRefresh in progress to finish. Because disposed_ is
                    // already true, that refresh does not arm another timer.
                    lock(listener_) {
                        Timer refreshTimer = cognamerRefreshTimer_;
                        if (refreshTimer != null) {
                            refreshTimer.Dispose();
                        }
                    }
                    UnsubscribeFromEvents();
                    listener_.Dispose();
                }
                // Joins the publisher thread, so Dispose must not be called from a Found or Lost
                // handler.
                publisherQueue_.Dispose();
                GC.SuppressFinalize(this);
            }
            disposed_ = true;
        }

        //------------------------------------------------------------------------------------------------------
        public void Start() {
            // Each call adds another HostsChanged handler and starts another refresh timer chain.
            listener_.HostsChanged += new System.ComponentModel.PropertyChangedEventHandler(OnHostListChanged);
            // The timer is armed after assignment for the same reason as the sweep timer:
            // CognamerRefresh disposes this field.
            cognamerRefreshTimer_ = new Timer(new TimerCallback(CognamerRefresh), null, Timeout.Infinite, Timeout.Infinite);
            cognamerRefreshTimer_.Change(0, Timeout.Infinite);
        }

        //------------------------------------------------------------------------------------------------------
        public DiscoveryResult discoverByIP(System.Net.IPAddress ipAddress) {
            // The pair is discarded; the result alone tells whether the checker is mapped.
            TokenTalkPair tokenTalkPair;
            return discoverByUniqueData(ipAddress, out tokenTalkPair);
        }

        //------------------------------------------------------------------------------------------------------
        public DiscoveryResult discoverByIP(System.Net.IPAddress ipAddress, out TokenTalkPair tokenTalkPair) {
            return discoverByUniqueData(ipAddress, out tokenTalkPair);
        }

        //------------------------------------------------------------------------------------------------------
        public DiscoveryResult discoverByName(String name, out TokenTalkPair tokenTalkPair) {
            return discoverByUniqueData(name, out tokenTalkPair);
        }

        //------------------------------------------------------------------------------------------------------
        public DiscoveryResult discoverByMacAddress(Int64 macAddress, out TokenTalkPair tokenTalkPair) {
            return discoverByUniqueData(macAddress, out tokenTalkPair);
        }

        //------------------------------------------------------------------------------------------------------
        private void OnCheckerConnectionLost(object sender, EventArgs e) {
			// This runs only while an active connection holds the handler. It hooks the
			// reopen-outcome handlers and starts the reopen cycle; while the cycle runs,
			// RemoveChecker and the sweeps keep the entry.
			ENetCheckerTalk talk = sender as ENetCheckerTalk;
            if (talk == null)  {
                return;
            }
            talk.ConnectionReopened += new EventHandler(OnConnectionReopened);
			talk.ConnectionReopenFailed += new EventHandler(OnConnectionReopenFailed);
			talk.StartReopenCycle();
		}

        //------------------------------------------------------------------------------------------------------
        private void OnConnectionReopened(object sender, EventArgs e) {
			ENetCheckerTalk talk = sender as ENetCheckerTalk;
            if (talk == null) {
                return;
            }
            // Both outcome handlers are removed, so the next connection loss hooks them once
            // again.
            talk.ConnectionReopened -= new EventHandler(OnConnectionReopened);
			talk.ConnectionReopenFailed -= new EventHandler(OnConnectionReopenFailed);

            if (ConnectionReopened == null) {
                return;
            }
            DeviceToken deviceToken = new DeviceToken(TransportType.Ethernet, talk.Device);
            ConnectionReopened(this, new DataEventArgs<DeviceToken>(deviceToken));
		}
		
        //------------------------------------------------------------------------------------------------------
        private void OnConnectionReopenFailed(object sender, EventArgs e) {
            ENetCheckerTalk talk;
            // The failed reopen removes the checker. RemoveChecker takes privateLock_ again, which
            // Monitor allows on the same thread.
            lock(privateLock_) {
                talk = sender as ENetCheckerTalk;
                if (talk == null) {
                    return;
                }
                talk.ConnectionReopened -= new EventHandler(OnConnectionReopened);
			    talk.ConnectionReopenFailed -= new EventHandler(OnConnectionReopenFailed);

                RemoveChecker(talk.Device);
            };
        }

        //------------------------------------------------------------------------------------------------------
        private void OnHostListChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // Every HostsChanged notification reconciles the map against the listener's full host
            // list.
            MaintainCheckerDeviceMap(listener_.Hosts);
        }

        //------------------------------------------------------------------------------------------------------
        private void OnActiveConnectionStarted(object sender, DataEventArgs<ENetCheckerTalk> e) {
			// The talk watches for connection loss only while it has an active connection. Key
			// 1000 pairs this registration with the RemoveHandler calls.
			e.Data.ConnectionLostEvent.AddHandler(1000, OnCheckerConnectionLost);
		}

        //------------------------------------------------------------------------------------------------------
        private void OnActiveConnectionFinished(object sender, DataEventArgs<ENetCheckerTalk> e) {
			e.Data.ConnectionLostEvent.RemoveHandler(1000);
		}

        //------------------------------------------------------------------------------------------------------
        private void CognamerRefresh(object state)  {
            // Disposes the one-shot timer that just fired. Re-arming only after Refresh returns
            // means refreshes never overlap and each starts about 2 seconds after the previous one
            // ends.
            if (cognamerRefreshTimer_ != null) {
                cognamerRefreshTimer_.Dispose();
                cognamerRefreshTimer_ = null;
            }
            lock(listener_) {
                try {
                    listener_.Refresh();
                    if (!disposed_) {
                        cognamerRefreshTimer_ = new Timer(new TimerCallback(CognamerRefresh), null, 2000, Timeout.Infinite);
                    }
                }
                catch (ObjectDisposedException) {
                    // we are in the process of destroying, ignore and exit listen thread
                }
            };
        }

        //------------------------------------------------------------------------------------------------------
        private void DeleteNonOnlines(object state) {
            // Sweep: under privateLock_, re-resolve user-added devices and take every map entry
            // not marked online since the last sweep, then start a fresh collection. Removal runs
            // outside the lock, and the next sweep is armed 12 seconds later unless the service is
            // disposed.
            Dictionary<string, CnxCogNamerDevice> nonOnline = null;
            lock(privateLock_) {
                if (disposed_) {
                    return;
                }
                deleteNonOnlineTimer_.Dispose();
                deleteNonOnlineTimer_ = null;
                nonOnline = new Dictionary<string, CnxCogNamerDevice>();
                // Marks still-resolving user-added devices, plus active or reopening checkers, as
                // online before the comparison. This lets them survive a sweep even when the
                // listener's host list lacks them.
                OverviewUserAddedOnlineDevices();
                nonOnline = CollectNonOnlineDevices(collectedOnlineDevices_); 
                // With a fresh collection, a device must be reported again within the next 12
                // seconds to stay mapped.
                collectedOnlineDevices_ = new Dictionary<string, CnxCogNamerDevice>();
            }
            // RemoveChecker relocks for each device and skips checkers that are reopening.
            foreach(CnxCogNamerDevice device in nonOnline.Values) {
                RemoveChecker(device);
            }
            lock(privateLock_) {
                if (!disposed_) {
                    deleteNonOnlineTimer_ = new Timer(new TimerCallback(DeleteNonOnlines), null, 12000, Timeout.Infinite);
                }
            }
        }

        //------------------------------------------------------------------------------------------------------
        private void OverviewUserAddedOnlineDevices() {
            // The loop walks backwards so RemoveAt does not shift unvisited items. Devices that no
            // longer resolve, or that resolve to a type outside CheckerBase..CheckerLast, are
            // forgotten.
            for (int k = userAddedOnlineDevices_.Count-1; 0 <= k; k--) {
                CnxCogNamerDevice device = listener_.Resolve(userAddedOnlineDevices_[k].IPAddress);
                if (device == null || device.Type < CnxNetworkDeviceType.CheckerBase || CnxNetworkDeviceType.CheckerLast < device.Type) {
                    userAddedOnlineDevices_.RemoveAt(k);
                }
            }
            // The remaining user-added devices are merged into the map and marked online, just
            // like listener hosts.
            MaintainCheckerDeviceMap(userAddedOnlineDevices_);
        }

        //------------------------------------------------------------------------------------------------------
        private void MaintainCheckerDeviceMap(ICollection<CnxCogNamerDevice> devices) {
            // Reconciliation runs in two phases. Under privateLock_ it decides which MACs to add
            // and which stale talks to drop, and marks every listed device online. Outside the
            // lock it removes stale entries before adding, so a device whose hostname or IP
            // changed gets a fresh talk.
            Dictionary<string, CnxCogNamerDevice> addCheckerDevices = new Dictionary<string, CnxCogNamerDevice>();
            Dictionary<string, CnxCogNamerDevice> reconnectCheckerDevices = new Dictionary<string, CnxCogNamerDevice>();
            Dictionary<string, CnxCogNamerDevice> onlineDevices;
            lock(privateLock_) {
                onlineDevices = makeDeviceSet(devices);
                // Checkers with an active connection or a reopen cycle count as online even when
                // absent from the given list.
                ExtendWithNonPassiveCheckers(onlineDevices);
                foreach(KeyValuePair<string, CnxCogNamerDevice> entry in onlineDevices) { 
                    if (!checkerDeviceMap_.ContainsKey(entry.Key)) {
                        //device is not in discovery checker device map. Add it.
                        addCheckerDevices[entry.Key] = entry.Value;
                    }
                    else {
                        ENetCheckerTalk checkerTalk = checkerDeviceMap_[entry.Key].Talk as ENetCheckerTalk;
                        CnxCogNamerDevice tDevice = checkerTalk.Device;
                        // For example, "CHECKER-1" and "checker-1" at the same IP count as
                        // unchanged, while a new IP address triggers replacement.
                        if(!DevicesEqual(tDevice, entry.Value)) {
                            //device network properties have been changed. Reset it.
                            addCheckerDevices[entry.Key] = entry.Value;
                            if (!checkerTalk.Reopening) {
                                reconnectCheckerDevices[entry.Key] = tDevice;
                            }
                            else {
                                // A reopening talk is not queued for removal here; its reopen
                                // cycle is aborted instead.
                                checkerTalk.AbortReopenCycle();
                            }
                        }
                    }
                    // Marks the MAC as seen during the current sweep period.
                    collectedOnlineDevices_[entry.Key] = entry.Value;
                }     
            };
            foreach(CnxCogNamerDevice device in reconnectCheckerDevices.Values) {
                RemoveChecker(device);
            }
            TokenTalkPair tokenTalkPair;
            foreach(KeyValuePair<string, CnxCogNamerDevice> entry in addCheckerDevices) {
                // A failed add unmarks the device. For a checker mapped without SDK support, the
                // next sweep then drops the entry, unless a later report marks it again first; no
                // Lost is raised for it.
                if (!AddChecker(entry.Value, out tokenTalkPair) && entry.Key != null) {
                    lock(privateLock_) {
                        collectedOnlineDevices_.Remove(entry.Key);
                    };
                }
            }
        }

        //------------------------------------------------------------------------------------------------------
		private bool AddChecker(CnxCogNamerDevice device, out TokenTalkPair tokenTalkPair) {
            // Three outcomes. An already mapped MAC returns true with the stored pair. A talk that
            // comes up closed returns false without mapping. A checker lacking SDK support is
            // mapped but returns false. Only a new supported checker gets active-connection
            // handlers and a queued Found.
            ENetCheckerTalk talk = null;
            DeviceToken deviceToken = null; 
            CheckerDataObjects checkerDataObjects = new CheckerDataObjects();
            tokenTalkPair = new TokenTalkPair();
            lock(privateLock_) {
                if (checkerDeviceMap_.ContainsKey(device.MacAddress)) {
                    checkerDataObjects = checkerDeviceMap_[device.MacAddress];
                    tokenTalkPair = new TokenTalkPair(checkerDataObjects.Token, checkerDataObjects.Talk);
                    return true;
                }
                talk = new ENetCheckerTalk(device);
                if (talk.Closed) {
                    return false;
                }
                // Unsupported checkers are mapped too, so later host changes find the MAC present
                // and skip creating another talk.
                bool supportsSdk = Checker4Gx.SupportsSDK(talk);
                deviceToken = new DeviceToken(TransportType.Ethernet, device);
                checkerDeviceMap_[device.MacAddress] =  new CheckerDataObjects(deviceToken, talk, supportsSdk);
                tokenTalkPair.Talk  = talk;
                tokenTalkPair.Token = deviceToken;

                if (!supportsSdk) {
                    return false;
				}
                talk.ActiveConnectionStarted  += new EventHandler<DataEventArgs<ENetCheckerTalk>>(OnActiveConnectionStarted);
                talk.ActiveConnectionFinished += new EventHandler<DataEventArgs<ENetCheckerTalk>>(OnActiveConnectionFinished);
            };
            // Queued outside the lock; the publisher thread raises Found later.
            publisherQueue_.Enqueue(PublishCommand.Found, device.MacAddress, tokenTalkPair);
            return true;
		}

        //------------------------------------------------------------------------------------------------------
        private void RemoveChecker(CnxCogNamerDevice device) {
            // An unknown MAC does nothing. A checker in a reopen cycle stays mapped. Otherwise the
            // entry is dropped, and a Lost is queued only for checkers flagged as supporting the
            // SDK.
            CheckerDataObjects checkerDataObjects = null;
            lock(privateLock_) {
                if (checkerDeviceMap_.ContainsKey(device.MacAddress)) {
                    checkerDataObjects = checkerDeviceMap_[device.MacAddress];
                    ENetCheckerTalk talk = checkerDataObjects.Talk as ENetCheckerTalk;
                    if (talk.Reopening) {
                        return;
                    }
                    checkerDeviceMap_.Remove(device.MacAddress);
                }    
            };

            if (checkerDataObjects != null && checkerDataObjects.SupportsSDK) {
                publisherQueue_.Enqueue(PublishCommand.Lost, device.MacAddress, new TokenTalkPair(checkerDataObjects.Token, checkerDataObjects.Talk));
            }
        }

        //------------------------------------------------------------------------------------------------------
        internal void publishChecker(PublishCommand command, TokenTalkPair tokenTalkPair) {
            // Called from PublisherQueue's thread. Lost subscribers receive only the token; Found
            // subscribers get the whole pair.
            if (tokenTalkPair == null) {
                return;
            }                                                                                                                
            if (command == PublishCommand.Found) {
                if (null != Found) {
                    Found(this, new DataEventArgs<TokenTalkPair>(tokenTalkPair));
                }
            }
            else if (command == PublishCommand.Lost) {

                if (null != Lost) {
                    Lost(this, new DataEventArgs<DeviceToken>(tokenTalkPair.Token));
                }
            }
        }

        //------------------------------------------------------------------------------------------------------
        private Dictionary<string, CnxCogNamerDevice> makeDeviceSet(ICollection<CnxCogNamerDevice> devs) {
            // Keys devices by MAC, so duplicate MACs collapse to the last device listed.
            Dictionary<string, CnxCogNamerDevice> set = new Dictionary<string, CnxCogNamerDevice>();
            foreach(CnxCogNamerDevice device in devs) {
                set[device.MacAddress] = device;
            }
            return set;
        }

        //------------------------------------------------------------------------------------------------------
        private bool DevicesEqual(CnxCogNamerDevice a, CnxCogNamerDevice b) {
            // Only the hostname, compared case-insensitively, and the IP address are compared.
            return String.Compare(a.HostName, b.HostName, true) == 0 && a.IPAddress.Equals(b.IPAddress);
        }

        //------------------------------------------------------------------------------------------------------
        private Dictionary<string, CnxCogNamerDevice> CollectNonOnlineDevices(Dictionary<string, CnxCogNamerDevice> onlineDevices) {
            // Returns the talk's device for every mapped MAC absent from onlineDevices.
            // DeleteNonOnlines calls this under privateLock_.
            Dictionary<string, CnxCogNamerDevice> devices = new Dictionary<string, CnxCogNamerDevice>();
            foreach (KeyValuePair<string, CheckerDataObjects> entry in checkerDeviceMap_) {
                if (!onlineDevices.ContainsKey(entry.Key)) {
                    devices[entry.Key] = (entry.Value.Talk as ENetCheckerTalk).Device;
                }
            }
            return devices;
		}

        //------------------------------------------------------------------------------------------------------
		private void ExtendWithNonPassiveCheckers(Dictionary<string, CnxCogNamerDevice> s) {
            // Uses the talk's stored device, so an active checker missing from the list keeps its
            // last known address.
            foreach (KeyValuePair<string, CheckerDataObjects> entry in checkerDeviceMap_) {
                ENetCheckerTalk checkerTalk = entry.Value.Talk as ENetCheckerTalk;
                if (checkerTalk.ActiveConnection || checkerTalk.Reopening) {
                    if (!s.ContainsKey(entry.Key)) {
                        s.Add(entry.Key, checkerTalk.Device);
                    }
                }
            }
        }

        //------------------------------------------------------------------------------------------------------
        private DiscoveryResult discoverByUniqueData(object data, out TokenTalkPair tokenTalkPair) {    
            // Resolution path: choose the listener overload by the argument's runtime type, reject
            // non-checker types and checkers without SDK support, remember the device for the
            // sweeps, then add it. Any other argument type returns NotFound.
            tokenTalkPair = null;
            
            CnxCogNamerDevice device;
            // dataType may be string, IP or MAC address 
            if (data is System.Net.IPAddress) {
                device = listener_.Resolve(data as System.Net.IPAddress);
            }
            else if (data is String) {
                device = listener_.Resolve(data as String);
            }
            else if (data is Int64) {
                device = listener_.Resolve(System.Convert.ToInt64(data));
            }
            else {
                return DiscoveryResult.NotFound;
            }
            // we found device via one value, now inspect;
            if (device == null || device.Type < CnxNetworkDeviceType.CheckerBase || CnxNetworkDeviceType.CheckerLast < device.Type) {
                return DiscoveryResult.NotFound;
            }
            if (!Checker4Gx.SupportsSDK(device)) {
                return DiscoveryResult.NotSupportedChecker;
            }

            lock(privateLock_) {
                // Remembered before adding, so each sweep re-resolves it. Repeated calls add
                // duplicates, which makeDeviceSet collapses by MAC.
                userAddedOnlineDevices_.Add(device);
            }

            // Found also covers a checker that was already mapped. NotFound here means AddChecker
            // returned false, for example because the talk came up closed.
            return AddChecker(device, out tokenTalkPair) ? DiscoveryResult.Found : DiscoveryResult.NotFound;
        }

        //------------------------------------------------------------------------------------------------------
        private IDictionary<string, CheckerDataObjects> checkerDeviceMap_;   
        private CnxCogNamerListener listener_;
        /// <summary>
        /// MACs reported online since the last sweep; each sweep replaces it with an empty
        /// dictionary.
        /// </summary>
        private Dictionary<string, CnxCogNamerDevice> collectedOnlineDevices_;
        /// <summary>
        /// Devices added through the discoverBy methods; each sweep re-resolves and prunes them.
        /// </summary>
        private IList<CnxCogNamerDevice> userAddedOnlineDevices_;
        private PublisherQueue publisherQueue_;
         
        private Timer cognamerRefreshTimer_;
        private Timer deleteNonOnlineTimer_;
        /// <summary>
        /// Set by Dispose; the timer callbacks check it before re-arming.
        /// </summary>
        private bool disposed_;
        private Object privateLock_;
		private Object publishQueueLock_;
    }

    //------------------------------------------------------------------------------------------------------
    internal  class QueueItem
    {
        /// <summary>
        /// This form leaves MacAddress null. Publish reads a null MacAddress on its placeholder
        /// item as an empty queue, and on a dequeued item as a request to stop.
        /// </summary>
        internal QueueItem() { }
        //------------------------------------------------------------------------------------------------------
        internal QueueItem(string macAddress, PublishCommand command, TokenTalkPair tokenTalkPair) {
            MacAddress = macAddress; Command = command; TokenTalkPair = tokenTalkPair;
        }

        internal string MacAddress {
            get; set;
        }
        internal PublishCommand Command {
            get; set;
        }
        internal TokenTalkPair TokenTalkPair {
            get; set;
        } 
    }

    //------------------------------------------------------------------------------------------------------
	internal class PublisherQueue : IDisposable {
        public PublisherQueue(EthernetDiscoveryService discoveryService) {
            disposed_ = false;
            discoveryService_ = discoveryService;
            waitHandle_ = new AutoResetEvent(false);
            queueLock_ = new Object();
            queue_ = new System.Collections.ArrayList();
            publisherThread_ = new Thread(new System.Threading.ThreadStart(Publish));
            publisherThread_.Name = "Found-Lost Publisher";
            publisherThread_.Start();
        }

        public void Enqueue(PublishCommand command, string macAddress, TokenTalkPair tokenTalkPair) {
            // Coalesces per MAC. An earlier item with the same command is replaced by this one. A
            // Lost arriving while a Found is pending cancels both. For example, [Found A] plus
            // Found A gives [Found A(new)]; [Found A] plus Lost A gives []; [Lost A] plus Found A
            // gives [Lost A, Found A].
            QueueItem eq = new QueueItem(macAddress, command, tokenTalkPair);
            int i;
            lock(queueLock_) {
                for(i = 0; i < queue_.Count; i++) {
                    QueueItem queued = queue_[i] as QueueItem;
                    if (queued.MacAddress == macAddress) {
                        if (command == queued.Command) {
                            // i-- keeps the index on the element that shifted into this slot.
                            queue_.RemoveAt(i--);
                        }
                        // The method returns without signalling, because nothing new was queued.
                        if (command == PublishCommand.Lost && queued.Command == PublishCommand.Found) {
                            queue_.RemoveAt(i);
                            return;
                        }
                    }
                }
                queue_.Add(eq);    
                
            };
            // Signalled outside the lock. An AutoResetEvent holds only one signal, which is enough
            // because Publish drains the queue before waiting again.
            waitHandle_.Set();
            return;
        }
        private void Publish() {
            // Events are published outside queueLock_, so slow handlers do not block Enqueue.
            while(!disposed_) {
                QueueItem eq = new QueueItem();
                lock(queueLock_) {
                    if (0 < queue_.Count) {
                        eq  = queue_[0] as QueueItem;
                        queue_.RemoveAt(0);
                        if (eq.MacAddress == null) {
                            break;
                        }
                    }
                };
                if (eq.MacAddress != null) {
                    discoveryService_.publishChecker(eq.Command, eq.TokenTalkPair);
                }
                else {
                    // Waits only when the queue was empty; Dispose sets the event to wake the
                    // thread so it can exit.
                    waitHandle_.WaitOne();
                }
            }
        }

        public void Dispose() {
            // Items still queued when the loop next checks disposed_ are not published.
            if (!disposed_) {
                disposed_ = true;
                waitHandle_.Set();
                publisherThread_.Join();
                waitHandle_.Close();
            }
        }
        private Thread publisherThread_;
        private AutoResetEvent waitHandle_;
        private Object queueLock_;
        private bool disposed_;
        private System.Collections.ArrayList queue_;
		private EthernetDiscoveryService discoveryService_;
	}
}
