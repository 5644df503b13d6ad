#region Using Directives

using System;
using System.Net;
using System.Threading;
using System.Collections.Generic;

using Cognex.Checker.SDK.Core.RPC;
using Cognex.Checker.SDK.Utilities;

#endregion

namespace Cognex.Checker.SDK.Core
{
    /// <summary>
    ///     Enables applications access to all checkers attached to the host.
    /// </summary>
    public sealed class CheckerRepository: IDisposable
    {
        #region Events
        /// <summary>
        ///     Event raised when a checker has been detected.
        /// </summary>
        public event EventHandler<DataEventArgs<DeviceToken>> Found
        {
            add
            {
                EventHandler<DataEventArgs<DeviceToken>> oldEvent = found_;
                EventHandler<DataEventArgs<DeviceToken>> assumedEvent;
                do 
                {
                    assumedEvent = oldEvent;
                    EventHandler<DataEventArgs<DeviceToken>> newEvent = (EventHandler<DataEventArgs<DeviceToken>>)
                        Delegate.Combine(assumedEvent, value);
                    oldEvent = Interlocked.CompareExchange(ref found_, newEvent, assumedEvent);
                } while (oldEvent != assumedEvent);
            }

            remove
            {
                EventHandler<DataEventArgs<DeviceToken>> oldEvent = found_;
                EventHandler<DataEventArgs<DeviceToken>> assumedEvent;
                do
                {
                    assumedEvent = oldEvent;
                    EventHandler<DataEventArgs<DeviceToken>> newEvent = (EventHandler<DataEventArgs<DeviceToken>>)
                        Delegate.Remove(assumedEvent, value);
                    oldEvent = Interlocked.CompareExchange(ref found_, newEvent, assumedEvent);
                } while (oldEvent != assumedEvent);
            }
        }

        /// <summary>
        ///     Event raised when a previously detected checker has been closed.
        /// </summary>
        public event EventHandler<DataEventArgs<DeviceToken>> Lost
        {
            add
            {
                EventHandler<DataEventArgs<DeviceToken>> oldEvent = lost_;
                EventHandler<DataEventArgs<DeviceToken>> assumedEvent;
                do
                {
                    assumedEvent = oldEvent;
                    EventHandler<DataEventArgs<DeviceToken>> newEvent = (EventHandler<DataEventArgs<DeviceToken>>)
                        Delegate.Combine(assumedEvent, value);
                    oldEvent = Interlocked.CompareExchange(ref lost_, newEvent, assumedEvent);
                } while (oldEvent != assumedEvent);
            }

            remove
            {
                EventHandler<DataEventArgs<DeviceToken>> oldEvent = lost_;
                EventHandler<DataEventArgs<DeviceToken>> assumedEvent;
                do
                {
                    assumedEvent = oldEvent;
                    EventHandler<DataEventArgs<DeviceToken>> newEvent = (EventHandler<DataEventArgs<DeviceToken>>)
                        Delegate.Remove(assumedEvent, value);
                    oldEvent = Interlocked.CompareExchange(ref lost_, newEvent, assumedEvent);
                } while (oldEvent != assumedEvent);
            }
        }

        /// <summary>
        ///     Event raised when an Ethernet checker's connection has reopened.
        /// </summary>
        public event EventHandler<DataEventArgs<ConnectionReopenResult, DeviceToken>> ConnectionReopenedFinished
        {
            add
            {
                EventHandler<DataEventArgs<ConnectionReopenResult, DeviceToken>> oldEvent = connectionReopenedFinished_;
                EventHandler<DataEventArgs<ConnectionReopenResult, DeviceToken>> assumedEvent;
                do
                {
                    assumedEvent = oldEvent;
                    EventHandler<DataEventArgs<ConnectionReopenResult, DeviceToken>> newEvent =
                        (EventHandler<DataEventArgs<ConnectionReopenResult, DeviceToken>>)
                        Delegate.Combine(assumedEvent, value);
                    oldEvent = Interlocked.CompareExchange(ref connectionReopenedFinished_, newEvent, assumedEvent);
                } while (oldEvent != assumedEvent);
            }

            remove
            {
                EventHandler<DataEventArgs<ConnectionReopenResult, DeviceToken>> oldEvent = connectionReopenedFinished_;
                EventHandler<DataEventArgs<ConnectionReopenResult, DeviceToken>> assumedEvent;
                do
                {
                    assumedEvent = oldEvent;
                    EventHandler<DataEventArgs<ConnectionReopenResult, DeviceToken>> newEvent =
                        (EventHandler<DataEventArgs<ConnectionReopenResult, DeviceToken>>)
                        Delegate.Remove(assumedEvent, value);
                    oldEvent = Interlocked.CompareExchange(ref connectionReopenedFinished_, newEvent, assumedEvent);
                } while (oldEvent != assumedEvent);
            }
        }
        #endregion
        #region Public Properties
        /// <summary>
        ///     Gets the singelton instance of the <see cref="CheckerRepository"/> class.
        /// </summary>
        public static CheckerRepository Instance
        {
            get
            {
                if (instance_ == null)
                {
                    lock (syncRoot)
                    {
                        if (instance_ == null)
                        {
                            instance_ = new CheckerRepository();
                        }
                    }
                }
                return instance_;
            }
        }
        #endregion

        #region Constructor/Destructor
        /// <summary>
        ///     Initializes a new instance of the <see cref="CheckerRepository"/> class.
        /// </summary>
        CheckerRepository()
        {
            privateLock_ = new object();
            availableCheckers_ = new Dictionary<DeviceToken, CheckerAndTalkPair>();

            // Initialize discovery services.
            discoveryServices_ = new ICheckerDiscoveryService[(int)DiscoveryServiceTypes.NumberOfServiceTypes];
            EthernetDiscoveryService ethernetDiscoveryService = new EthernetDiscoveryService();
            ethernetDiscoveryService.Found += OnEnetCheckerFound;
            ethernetDiscoveryService.ConnectionReopened += OnEnetCheckerConnectionReopened;
            ethernetDiscoveryService.Lost += OnEnetCheckerLost;
            discoveryServices_[(int)DiscoveryServiceTypes.Ethernet] = ethernetDiscoveryService;
        }
        #endregion // Constructor/Destructor

        #region Public Methods
        /// <summary>
        ///     Starts the discovery of checkers attached to the host.
        /// </summary>
        public void StartDiscovery()
        {
            foreach (ICheckerDiscoveryService discoveryService in discoveryServices_)
            {
                if (discoveryService != null)
                {
                    discoveryService.Start();
                }
            }
        }

        /// <summary>
        ///     Gets whether or not the checker identified by the specified token is reopening.
        /// </summary>
        /// <param name="token">
        ///     The <see cref="DeviceToken"/> that identifies the checker.
        /// </param>
        /// <returns>
        ///     true, if the checker's connection is reopening; false, otherwise/
        /// </returns>
        public bool IsReopening(DeviceToken token)
        {
            IChecker4Gx checker;
            lock (privateLock_)
            {
                if (!availableCheckers_.ContainsKey(token))
                {
                    return false;
                }

                checker = availableCheckers_[token].Checker as IChecker4Gx;
            }
            if (checker == null)
            {
                return false;
            }
            return checker.Reopening;

        }

        /// <summary>
        ///     Gets an instance of a <see cref="IChecker"/> class that represents the checker's checker by the specified MAC address.
        /// </summary>
        /// <param name="macAddress">
        ///     A <see cref="System.Int64" /> value specifying the primary MAC address associated with the checker to connect.
        /// </param>
        /// <returns>
        ///     An instance of <see cref="IChecker"/> that represents the checker specified by the value of <paramref name="macAddress"/>. Null
        ///     is returned if the attempt to open the checker fails.
        /// </returns>
        /// <exception cref="CheckerConnectionException">
        ///     An attempt to open an Ethernet-enabled checker failed
        /// </exception>
		public IChecker GetCheckerObject(Int64 macAddress)
	    {
            TokenTalkPair pair;
			
            lock (privateLock_)
            {
                // loop through checkers
                foreach (DeviceToken Token in availableCheckers_.Keys)
                {
                    // look for matching mac address
                    if (Token.MacAddressLong == macAddress)
                    {
                        return this.GetCheckerObject(Token);
                    }
                }
                // not already available, talk
                if (this.ENetDiscoveryService != null)
                {
                    if (ENetDiscoveryService.discoverByMacAddress(macAddress, out pair) == DiscoveryResult.SuccessfullyDiscovered)
                    {
                        this.AddAvailableChecker(pair);
                        return GetCheckerObject(pair.Token);
                    }
                }
            }
            return null;
		}

        /// <summary>
        ///     Gets an instance of a <see cref="IChecker"/> class that represents the checker's checker by the specified name.
        /// </summary>
        /// <param name="name">
        ///     A <see cref="System.String"/> value specifying the name associated with the checker to connect.
        /// </param>
        /// <returns>
        ///     An instance of <see cref="IChecker"/> that represents the checker specified by the value of <paramref name="name"/>. Null
        ///     is returned if the attempt to open the checker fails.
        /// </returns>
        /// <exception cref="CheckerConnectionException">
        ///     An attempt to open an Ethernet-enabled checker failed
        /// </exception>
        public IChecker GetCheckerObject(string name)
        {
            TokenTalkPair pair;

            lock (privateLock_)
            {
                // loop through checkers
                foreach (DeviceToken Token in availableCheckers_.Keys)
                {
                    // look for matching name
                    if (Token.Name == name)
                    {
                        return this.GetCheckerObject(Token);
                    }
                }
                // not already available, talk
                if (this.ENetDiscoveryService != null)
                {
                    if (ENetDiscoveryService.discoverByName(name, out pair) == DiscoveryResult.SuccessfullyDiscovered)
                    {
                        this.AddAvailableChecker(pair);
                        return GetCheckerObject(pair.Token);
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///     Gets an instance of a <see cref="IChecker"/> class that represents the checker's checker by the specified IP address.
        /// </summary>
        /// <param name="ipAddress">
        ///     A <see cref="System.Net.IPAddress"/> value specifying the IP address associated with the checker to connect.
        /// </param>
        /// <returns>
        ///     An instance of <see cref="IChecker"/> that represents the checker specified by the value of <paramref name="ipAddress"/>. Null
        ///     is returned if the attempt to open the checker fails.
        /// </returns>
        /// <exception cref="CheckerConnectionException">
        ///     An attempt to open an Ethernet-enabled checker failed
        /// </exception>
        public IChecker GetCheckerObject(IPAddress ipAddress)
        {
            TokenTalkPair pair;

            lock (privateLock_)
            {
                // loop through checkers
                foreach (DeviceToken Token in availableCheckers_.Keys)
                {
                    // look for matching IP address
                    if (Token.IPAddress.Equals(ipAddress))
                    {
                        return this.GetCheckerObject(Token);
                    }
                }
                // not already available, talk
                if (this.ENetDiscoveryService != null)
                {
                    if (ENetDiscoveryService.discoverByIP(ipAddress, out pair) == DiscoveryResult.SuccessfullyDiscovered)
                    {
                        this.AddAvailableChecker(pair);
                        return GetCheckerObject(pair.Token);
                    }
                }
            }
            return null;
        }

        /// <summary>
        ///     Gets an instance of a <see cref="IChecker"/> class that represents the checker's checker by
        ///     the specified <see cref="T:DeviceToken"/> reference.
        /// </summary>
        /// <param name="token">
        ///     A <see cref="T:DeviceToken"/> reference specifying the checker to connect.
        /// </param>
        /// <returns>
        ///     An instance of <see cref="IChecker"/> that represents the checker specified by the value of <paramref name="token"/>. Null
        ///     is returned if the checker's connection is reopening.
        /// </returns>
        /// <exception cref="Cognex.Checker.SDK.Utilities.CheckerConnectionException">
        ///     The checker is unknown or its model is not supported.
        /// </exception>
        public IChecker GetCheckerObject(DeviceToken token)
        {
            lock (privateLock_)
            {
                if (!availableCheckers_.ContainsKey(token))
                {
                    throw new CheckerConnectionException(
                        "The system didn't find a checker that could be identified with the given DeviceToken!"
                        );
                }

                CheckerAndTalkPair pair = availableCheckers_[token];

                IChecker checker = pair.Checker;
                Checker4Gx checker4Gx;
                CheckerTalk checker4GXtalk = pair.Talk;

                if (checker != null)
                {
                    if (checker4GXtalk.Reopening)
                    {
                        return null;
                    }
                    else
                    {
                        return checker;
                    }
                }

                if (token.ModelEnum != DeviceModels.XACTV)
                {
                    ENetCheckerTalk talk = (ENetCheckerTalk)checker4GXtalk;
                    ENetCommService comm = new ENetCommService(talk);

                    checker4Gx = new Checker4Gx(new XMLRPCSender(comm), talk, token);
                    availableCheckers_[token].Checker = checker4Gx;
                    checker4Gx.ConnectionReopenFailed += OnEnetCheckerConnectionReopenFailed;

                    return checker4Gx;
                }
                else
                {
                    throw new CheckerConnectionException(
                        String.Format("The SDK don't support the {0} typed Checkers!",
                            token.ModelEnum.ToString())
                    );
                }
            }
        }

        /// <summary>
        ///     Localizes the checker specified by the given IP address and add it to <c>CheckerRepository</c>.
        /// </summary>
        /// <param name="ipAddress">
        ///     A <see cref="System.Net.IPAddress"/> that contains the IP address of the checker.
        /// </param>
        /// <returns>
        ///     A <see cref="Cognex.Checker.SDK.Core.DiscoveryResult"/> value that represents the result.
        /// </returns>
        public DiscoveryResult AddCheckerByIP(IPAddress ipAddress)
        {
            if (this.ENetDiscoveryService != null)
            {
                return ENetDiscoveryService.discoverByIP(ipAddress);
            }
            return DiscoveryResult.NotFound;
        }
        #endregion // Public Methods

        #region Private Properties
        /// <summary>
        ///     Gets the Ethernet discovery service.
        /// </summary>
        EthernetDiscoveryService ENetDiscoveryService
        {
            get { return (EthernetDiscoveryService)discoveryServices_[(int)DiscoveryServiceTypes.Ethernet]; }
        }
        #endregion // Private Properties
        #region Private Members
        /// <summary>
        ///     Adds the checker found by the discovery service to <c>CheckerRepository</c>.
        /// </summary>
        /// <param name="pair">
        ///     A <see cref="Cognex.Checker.SDK.Core.TokenTalkPair"/>.
        /// </param>
        void AddAvailableChecker(TokenTalkPair pair)
        {
            // If the token is missing, the discovery failed.
            if (pair.Token == null)
    		{
                return;
            }

            lock (privateLock_)
            {
                if (!availableCheckers_.ContainsKey(pair.Token))
                {
                    availableCheckers_.Add(pair.Token, new CheckerAndTalkPair(
                        pair.Talk,
                        null
                    ));
                }
            }
        }
        #endregion

        #region Private Callback Handle
        /// <summary>
        ///     Event arises when Ethernet checker found;
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     Event arguments.
        /// </param>
        void OnEnetCheckerFound(object sender, DataEventArgs<TokenTalkPair> e)
        {
            this.AddAvailableChecker(e.Data);
            DelegateUtils.InvokeDelegate(
                found_,
                new object[] { this, new DataEventArgs<DeviceToken>(e.Data.Token) }
            );
        }

        /// <summary>
        ///     Event arises when Ethernet checker lost.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     Event arguments.
        /// </param>
        void OnEnetCheckerLost(object sender, DataEventArgs<DeviceToken> e)
        {
            DeviceToken token = e.Data;

            lock (privateLock_)
            {
                if (!availableCheckers_.ContainsKey(token))
                {
                    return;
                }
                IChecker checker = availableCheckers_[token].Checker;
                if (checker != null)
                {
                    checker.Dispose();

                }
                availableCheckers_.Remove(token);
            }

            DelegateUtils.InvokeDelegate(
                lost_,
                new object[] { this, new DataEventArgs<DeviceToken>(token) }
            );
        }

        /// <summary>
        ///     Event arises when reopening an Ethernet checker's connection failed.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     Event arguments.
        /// </param>
        void OnEnetCheckerConnectionReopenFailed(object sender, EventArgs e)
        {
            IChecker4Gx checker = sender as IChecker4Gx;
            if (checker == null)
            {
                return;
            }
            DelegateUtils.InvokeDelegate(
                connectionReopenedFinished_,
                new object[] { this, new DataEventArgs<ConnectionReopenResult, DeviceToken>(
                    ConnectionReopenResult.Failed,
                    checker.Token
                )}
            );
        }

        /// <summary>
        ///     Event arises when an Ethernet checker's connection has reopened.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     Event arguments.
        /// </param>
        void OnEnetCheckerConnectionReopened(object sender, DataEventArgs<DeviceToken> e)
        {
            lock (privateLock_)
            {
                if (!availableCheckers_.ContainsKey(e.Data))
                {
                    return;
                }
            }

            DelegateUtils.InvokeDelegate(
                    connectionReopenedFinished_,
                    new object[] { 
                    this, 
                    new DataEventArgs<ConnectionReopenResult, DeviceToken>(
                    ConnectionReopenResult.Reopened,
                        e.Data
                    )
                }
            );
        }
        #endregion // Private Callback Handle

        #region IDisposable Members
        void Dispose(bool disposing)
        {
            lock (privateLock_)
            {
                if (!disposed)
                {
                    if (disposing)
                    {
                        // Uninitialize discovery services.
                        foreach (ICheckerDiscoveryService discoveryService in discoveryServices_)
                        {
                            if (discoveryService != null)
                            {
                                discoveryService.Dispose();
                            }
                        }

                        foreach (CheckerAndTalkPair pair in availableCheckers_.Values)
                        {
                            if (pair.Checker != null)
                            {
                                pair.Checker.Dispose();
                            }
                        }

                        availableCheckers_.Clear();
                    }

                    instance_ = null;
                    disposed = true;
                }
            }
        }
        /// <summary>
        ///     Releases the discovery services and all opened checkers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region Private Members
        static object syncRoot = new object();
        object privateLock_;
        bool disposed;
        static volatile CheckerRepository instance_;
        Dictionary<DeviceToken, CheckerAndTalkPair> availableCheckers_;
        EventHandler<DataEventArgs<DeviceToken>> found_;
        EventHandler<DataEventArgs<DeviceToken>> lost_;
        EventHandler<DataEventArgs<ConnectionReopenResult, DeviceToken>> connectionReopenedFinished_;
        ICheckerDiscoveryService[] discoveryServices_;
        #endregion // Private Members

        enum DiscoveryServiceTypes
        {
            USB = 0,
            Ethernet,
            NumberOfServiceTypes
        }
	}
}
