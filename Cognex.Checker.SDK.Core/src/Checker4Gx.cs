using System;
using System.IO;
using System.Linq;
using System.Threading;
using Cognex.Cnx.Net.Implementation;
using Cognex.Checker.SDK.Core.RPC;
using Cognex.Checker.SDK.Utilities;

namespace Cognex.Checker.SDK.Core
{
    /// <summary>
    /// Gx is an overloaded term. Thit object represents a checker running Gx <P/>
    /// Checker4Gx adds the Gx specific methods and properties to the Checker object. 
    /// </summary>
    internal class Checker4Gx : Checker, IChecker4Gx
    {
        #region Fields

        protected IChecker4GxRPC checker4GxRPC_;
        protected EnetGFFP egffp_;
        protected ENetCheckerTalk enetCheckerTalk_;
        protected bool sessionStarted_;
        protected bool jobChanging;

        #endregion // Fields

        #region Connection events

        /// <summary>
        /// Fired when the active connection to the checker has been started
        /// </summary>
        public event EventHandler ActiveConnectionStarted;

        /// <summary>
        /// Fired when the active connection to the checker has been finished
        /// </summary>
        public event EventHandler ActiveConnectionFinished;

        /// <summary>
        /// Fired when the connection to the checker is lost
        /// </summary>
        public event EventHandler ConnectionLost;

        /// <summary>
        /// Fired when reopening of the lost connection has started
        /// </summary>
        public event EventHandler ConnectionReopenStarted;

        /// <summary>
        /// Fired when an attempt to reopen the lost connection has failed
        /// </summary>
        public event EventHandler ConnectionReopenAttemptFailed;

        /// <summary>
        /// Fired when the lost connection has been reopened
        /// </summary>
        public event EventHandler ConnectionReopened;

        /// <summary>
        /// Fired when reopening of the lost connection has failed
        /// </summary>
        public event EventHandler ConnectionReopenFailed;

        /// <summary>
        /// Fired when the checker is in session with somebody else, asking whether the session may be stolen
        /// </summary>
        public event EventHandler<StealingInfo> Stealing;

        /// <summary>
        /// Fired when the session has been stolen from this connection
        /// </summary>
        public event EventHandler Stealed;

        #endregion // Connection events

        #region Construction

        /// <summary>
        /// Create a Checker for the Gx Generation
        /// </summary>
        /// <param name="rpcSender">RPC Sender which will be used</param>
        /// <param name="enetCheckerTalk">enet connection</param>
        /// <param name="token">DeviceToken containing DeviceID and AssemblyID of device </param>
        internal Checker4Gx(IRPCSender rpcSender, ENetCheckerTalk enetCheckerTalk, DeviceToken token)
            : base(rpcSender, token)
        {
            checker4GxRPC_ = new Checker4GxRPCFunctions(rpcSender);
            egffp_ = (EnetGFFP)rpcSender_.CommService.GFFP;
            enetCheckerTalk_ = enetCheckerTalk;
            OnlineChanged += new ValueChanged(OnOnlineChanged);
            JobLoadCompleteSet += delegate(object sender) { jobChanging = false; };
            JobLoadFailedSet += delegate(object sender) { jobChanging = false; };
            who_ = LoggedIn.Nobody;
            inputBF = new BitField(delegate(object sender) { egffp_[EnetGFFP.Input].Value = (uint)((BitField)sender); });
            jobCompl = new AutoResetEvent(false);
            outputBF = new BitField(null);
        }

        #endregion // Construction

        #region TransactionStuff

        /// <summary>
        /// Use to start sending (collecting) GFFP Commands into a Transaction
        /// </summary>
        public void StartCollectingCommands()
        {
            egffp_.SwitchSendBuffer(true);
        }

        /// <summary>
        /// Is used to send collated Checker4Gx commands to the device
        /// if none were previously sent, nothing is sent if the collated command are empty (for backward compatibility).
        /// </summary>
        public void SendCollectedCommands()
        {
            egffp_.SwitchSendBuffer(false);
        }

        #endregion

        #region static methods
        /// <summary>
        /// Tries to check wheather the device supports SDK connection, or not.
        /// </summary>
        /// <remarks>Method will create CnxConnection and ENetCheckerTalk instances and establish connection to the checker. 
        /// This operation may throw exceptions if the communication error occurs.
        /// </remarks>
        /// <param name="device">The CnxCogNamerDevice which represents the connection to the checker</param>
        /// <returns>true when the connection with the checker was stablished and the checker supports SDK protocol; false otherwise.</returns>
        internal static bool SupportsSDK(CnxCogNamerDevice device)
        {
            if (device == null) return false;
            ENetCheckerTalk enetCheckerTalk = new ENetCheckerTalk(device);
            return SupportsSDK(enetCheckerTalk);
        }

        /// <summary>
        /// Same as SupportsSDK(CnxCogNamerDevice device).
        /// </summary>
        /// <param name="enetCheckerTalk"></param>
        /// <returns></returns>
        internal static bool SupportsSDK(ENetCheckerTalk enetCheckerTalk)
        {
            if (enetCheckerTalk == null || enetCheckerTalk.Closed) return false;

            ENetCommService commService = new ENetCommService(enetCheckerTalk);
            XMLRPCSender rpcSnd = new XMLRPCSender(commService);
            ICheckerRPC checkerRPC = (ICheckerRPC)new CheckerRPCFunctions(rpcSnd);

            bool? sdkSupported = checkerRPC.GetSDKSupported();
            if (sdkSupported == null || sdkSupported == false) return false;
            return true;
        }
        #endregion

        #region public methods

        #region Connect / Disconnect
        private void StartActiveConnection()
        {
            enetCheckerTalk_.ConnectionLostEvent.AddHandler(500, OnConnectionLost);
            enetCheckerTalk_.StartActiveConnection();

            if (null != ActiveConnectionStarted)
                ActiveConnectionStarted(this, new EventArgs());
        }
        private void StopActiveConnection()
        {
            enetCheckerTalk_.ConnectionLostEvent.RemoveHandler(500);

            enetCheckerTalk_.StopActiveConnection();

            if (null != ActiveConnectionFinished)
                ActiveConnectionFinished(this, new EventArgs());
        }
        private void StartSession(SessionInfo si)
        {
            sessionStarted_ = true;
            checkerRPC_.StartSession(si);
            checkerRPC_.SetPeerType((int)SessionPeer.Keyboard);
            egffp_.Start(this);
        }
        private void StopSession(RPCSession stopRPC)
        {
            if (!sessionStarted_) return;

            if (RPCSession.Stop == stopRPC)
                checkerRPC_.EndSession();
            egffp_.Stop();
            sessionStarted_ = false;
            who_ = LoggedIn.Nobody;
        }

        private void SubscribeToConnectionReopenEvents()
        {
            enetCheckerTalk_.ConnectionReopenStarted += OnConnectionReopenStarted;
            enetCheckerTalk_.ConnectionReopenAttemptFailed += OnConnectionReopenAttemptFailed;
            enetCheckerTalk_.ConnectionReopenFailed += OnConnectionReopenFailed;
            enetCheckerTalk_.ConnectionReopened += OnConnectionReopened;
        }

        private void UnsubscribeFromConnectionReopenEvents()
        {
            enetCheckerTalk_.ConnectionReopenStarted -= OnConnectionReopenStarted;
            enetCheckerTalk_.ConnectionReopenAttemptFailed -= OnConnectionReopenAttemptFailed;
            enetCheckerTalk_.ConnectionReopenFailed -= OnConnectionReopenFailed;
            enetCheckerTalk_.ConnectionReopened -= OnConnectionReopened;
        }

        /// <summary>
        /// Checker specific Login function which is common for both Connect methods.
        /// Assumption is that ENet connection is already established.
        /// </summary>
        /// <param name="info">Parameter provided reperesenting login info or null if one should be asked for</param>
        /// <param name="autoSteal">If true - checker4gx would steal without asking</param>
        /// <exception cref="CommunicationErrorException">Thrown if communication error occured while funciton was doing some communication with the checker</exception>
        /// <remarks>This functions performs checker.Login specific initialization </remarks>
        protected virtual bool Login(LoginInfo info, bool autoSteal)
        {
            bool LoginInfoEmpty = (null == info);
            LoginResult LoginRes = LoginResult.OKAdmin; // Login result in case of success (OKAdmin/OKUser/OKViewer)

            NetworkConfiguration networkConfiguration = checker4GxRPC_.GetNetworkConfiguration();
            if (networkConfiguration == null)
            {
                raiseLoginFinished(LoginResult.CancelledByCommunicationError);
                return false;
            }

            bool SessionStolen = false; // Checker is already in session (logged in) but somebody else if possible
            LoginInfo info2go = (info == null) ? new LoginInfo() : info; // this login info is used to try to login to checker so if there is no info provided => it will be empty

            // the current session
            SessionInfo curSessInfo = checker4GxRPC_.GetSessionInfo();

            // if the checker requires password (RED on the checker) => call the AuthenticateEx
            if (networkConfiguration.PasswordUsageEnabled)
            {
                if (LoginInfoEmpty) // if login info is empty -> ask user to provide login info
                {
                    // if login info is empty -> ask user to provide login info
                    raiseAuthNeeded(info2go);
                    if (info2go.Cancel)
                    {
                        raiseLoginFinished(LoginResult.Cancelled);
                        return false;
                    }
                    // otherwise we can try to login with the new login info
                }

                AuthenticationResult SensorLoginStatus = checker4GxRPC_.AuthenticateEx(info2go.User, info2go.password_) ?? AuthenticationResult.AuthUnknownError;

                switch (SensorLoginStatus)
                {
                    case AuthenticationResult.AuthAdminOK:
                        LoginRes = LoginResult.OKAdmin;
                        SessionStolen = true;
                        break;
                    case AuthenticationResult.AuthUserOK:
                        LoginRes = LoginResult.OKUser;
                        SessionStolen = (curSessInfo.username == "Viewer") ? true : false;
                        break;
                    case AuthenticationResult.AuthUserOKButSetup:
                        raiseLoginFinished(LoginResult.UserCannotBeInSetup);
                        return false;
                    case AuthenticationResult.AuthViewerOK:
                        LoginRes = LoginResult.OKViewer;
                        SessionStolen = false;
                        break;
                    case AuthenticationResult.AuthViewerOKButSetup:
                        raiseLoginFinished(LoginResult.ViewerCannotBeInSetup);
                        return false;
                    case AuthenticationResult.AuthBadPassword:
                        raiseLoginFinished(LoginResult.WrongUserOrPassword);
                        return false;

                    default:
                    case AuthenticationResult.AuthAlreadyLoggedInUser:
                    case AuthenticationResult.AuthUnknownError:
                        raiseLoginFinished(LoginResult.CancelledByCommunicationError);
                        return false;
                }
            }
            else
            {
                SessionStolen = true;
            }

            /* Check if there is somebody else in session and ask him if one could steal */
            if (false == curSessInfo.IsNull && false == autoSteal)
            {
                if (!SessionStolen)
                {
                    raiseLoginFinished(LoginResult.StealingNotAllowed);
                    return false;
                }
                StealingInfo si = new StealingInfo();

                if (null != Stealing)
                    Stealing(this, si);

                if (false == si.Steal)
                {
                    raiseLoginFinished(LoginResult.HaveNotStolen);
                    return false;
                }
            }

            curSessInfo = rpcSender_.CommService.NewSession(networkConfiguration.UserName != "" ? networkConfiguration.UserName : "admin");
            if (null == curSessInfo)
            {
                raiseLoginFinished(LoginResult.CancelledByCommunicationError);
                return false;
            }

            if (!sessionStarted_) StartSession(curSessInfo);

            raiseLoginFinished(LoginRes);

            if (LoginResult.OKAdmin == LoginRes)
                who_ = LoggedIn.Engineer;
            else
                who_ = LoggedIn.Operator;

            return true;
        }
        /// <summary>
        /// Connect to the checker (GX generation) and log in as Engineer using empty login (if no password present) or asking the user for login credentials 
        /// </summary>
        /// <returns>True if this checker could steal connection or checker was not logged in at all
        /// False in all other cases</returns>
        public override bool Connect()
        {
            if (ActiveConnection)
                return true;

            StartActiveConnection();
            if (!Login(null, false))
            {
                StopActiveConnection();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Connect to the checker (GX generation) and log in as Engineer using provided login credentials. 
        /// </summary>
        /// <param name="info">provides the credentails for login like login name, password (for login with password set) and indicator if user need to be asked to log in</param>
        /// <param name="autoSteal">boolean flag wheather the Login may steal ongoing session between checker and another user</param>
        /// <returns>True if this checker could steal connection or checker was not logged in at all
        /// False in all other cases</returns>
        /// <remarks>When autoSteal is set to true ans param info.RequestLogin is false and param info has wrong password user will still remain connected to checker</remarks>
        /// <exception cref="CommunicationErrorException">Thrown if communication error occured while funciton was doing some communication with the checker</exception>
        public override bool Connect(LoginInfo info, bool autoSteal)
        {
            if (ActiveConnection)
                return true;

            StartActiveConnection();
            if (!Login(info, autoSteal))
            {
                StopActiveConnection();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Disconnect from Checker and closes actual communication (ENet) connection
        /// </summary>
        public override void Disconnect()
        {
            if (!ActiveConnection)
                return;

            StopSession(RPCSession.Stop);
            StopActiveConnection();
        }
        #endregion // Connect / Disconnect

        /// <summary>
        /// Inform the listeners that the connection to checker is lost
        /// </summary>
        protected override void ConnectionStealedFromSDK()
        {
            if (Stealed != null)
                Stealed(this, new EventArgs());
        }

        /// <summary>
        /// Changes the actual job on the checker to the provided job type. This is an async operation being processed by the stack. <p/>
        /// If a change is successfully the checker will load and start a new job. <p/>
        /// The result of the operation is reported via the JobLoadComplete and JobLoadFailed events. <p/>
        /// </summary>
        /// <param name="job">Job to be loaded</param>
        /// <exception cref="CommunicationErrorException">Thrown if communication error occured while funciton was doing some communication with the checker</exception>
        public virtual void ChangeJobAsync(Job job)
        {
            if (job == null) return;

            if (!JobChange)
            {
                jobChanging = true;
                JobNumber = (byte)job.Slot;
                JobChange = true;
            }
        }

        /// <summary>
        /// MAC address of the connected device, null if there is no connection object
        /// </summary>
        public string MacAddress
        {
            get
            {
                if (enetCheckerTalk_ == null)
                    return null;
                return enetCheckerTalk_.Device.MacAddress;
            }
        }

        /// <summary>
        /// Indicates whether the active connection to the checker is established
        /// </summary>
        public override bool ActiveConnection
        {
            get
            {
                return enetCheckerTalk_.ActiveConnection;
            }
        }

        /// <summary>
        /// Indicates whether the lost connection is being reopened
        /// </summary>
        public bool Reopening
        {
            get
            {
                return enetCheckerTalk_.Reopening;
            }
        }

        /// <summary>
        /// Enables or disables reopening of a lost connection
        /// </summary>
        public override bool ConnectionReopenEnabled
        {
            get
            {
                return enetCheckerTalk_.ReconnectionEnabled;
            }
            set
            {
                enetCheckerTalk_.ReconnectionEnabled = value;
            }
        }
        #endregion

        #region EnetGDDP related properties
        private AutoResetEvent jobCompl;
        /// <summary>
        /// Job has been loaded or loading process failed.
        /// </summary>
        /// <remarks>
        /// Make sure that this method is called only after Connect has been called
        /// Otherwise a NotConnectedException would be raised.
        /// </remarks>
        /// <exception cref="CommunicationErrorException">Thrown if communication error occured while funciton was doing some communication with the checker</exception>
        /// <returns>True when the Job has been successfully changed, false otherwise, in this case, it is recommended to close connection and reconnect. </returns>
        /// <param name="job">Job to be changed to </param>
        public override bool ChangeJob(Job job) {
            bool ret = false;
            if (job == null) return ret;

            if (!JobChange)
            {
                JobLoadCompleteSet += new DataRefresh(jobLoadSet);
                JobLoadFailedSet += new DataRefresh(jobLoadSet);
            
                jobChanging = true;
                JobNumber = (byte)job.Slot;
                jobCompl.Reset();
                JobChange = true;
                jobCompl.WaitOne();

                jobChanging = false;

                JobLoadCompleteSet -= new DataRefresh(jobLoadSet);
                JobLoadFailedSet -= new DataRefresh(jobLoadSet);

                if (JobLoadComplete)
                {
                    ret = true;

                }
                if (JobLoadFailed)
                {
                    ret = false;
                }

                JobChange = false;
            }
            return ret;
        }

        private void jobLoadSet(object sender)
        {
            jobCompl.Set();
        }
        /// <summary>
        /// Retrieves the currently configured Ftp Transfer Control
        /// </summary>
        /// <remarks>This method uses GFFP command to retrieved the configured Ftp Trigger From Checker</remarks>
        /// <exception cref="CommunicationErrorException">Thrown if communication error occured while funciton was doing some communication with the checker</exception>
        /// <returns>Configured Ftp control trigger. Null if no job is loaded or a configuration error had occurred. </returns>
        public AcquisitionEvent FtpTransfer {
            get
            {
                if (CurrentJob == null)
                    return null;
                else
                {
                    OutputCoil o = checker4GxRPC_.GetFtpCoil();

                    return this.getAcqEvFromOutputCoil(o);

                }
            }
            set
            {
                if (CurrentJob == null)
                    return;
                else
                {
                    if (CurrentJob.AcquisitionEvents.Contains(value))
                    {
                        OutputCoil o = new OutputCoil(value.Name, value.Type);
                        checker4GxRPC_.SetFtpCoil(o);
                    }
                   
                }
            }
        }


        /// <summary>
        /// Called whenever Online staus is changed to online from offline.
        /// If (that's the condition), checker connection is online and old settings were ImageStreamOn we switch to streaming
        /// </summary>
        /// <param name="sender">standard</param>
        /// <param name="toValue">standard</param>
        protected void OnOnlineChanged(object sender, uint toValue)
        {
            if ((OfflineSource != 5) && !jobChanging &&
                    (toValue == 0))
            {
                FrameRate = frameRate_; // refresh Framerate
                if (chatterEnabled)
                {
                    ImageStream = true;
                }
            }
        }

        /// <summary>
        /// Control bit used to set the checker offline.
        /// See BitField object to monitor specific bit within your control application.
        /// </summary>
        public bool SetOffline
        {
            get
            {
                return (egffp_[EnetGFFP.SetOffline].Value == 1);
            }
            set
            {
                egffp_[EnetGFFP.SetOffline].Value = System.Convert.ToUInt32(value ? 1 : 0);
            }
        }
        /// <summary>
        /// To initiate a change job operation set this bit to true. <p/>
        /// The operation is finished when either JobLoadComplete or JobLoadFailed bits gets changed. 
        /// After Job has been successfully loaded the checker will reset this flag as soon as all the intialization is done, 
        /// you just have to poll this flag otherwise.<p/>
        /// Object Job Change Operation Flow<p/>
        /// (main thread)<p/>
        /// 1. user attaches to JobLoadCompleteSet and JobLoadFailedSet events<p/>
        /// 2. user calls job change method<p/>
        /// 3. wait for mutex<p/>
        /// (event processing thread)<br/>
        /// 4. job changed/failed achieved<br/>
        /// 5. detach from Job Load Set events<br/>
        /// 6. unleash mutex<p/>
        /// (main thread)<p/>
        /// 7. read Job Load Changed/Failed value<br/>
        /// 8. detach from Job Load Set events<byte/>
        /// </summary>
        public bool JobChange
        {
            get
            {
                return (egffp_[EnetGFFP.JobChange].Value == 1);
            }
            set
            {
                egffp_[EnetGFFP.JobChange].Value = System.Convert.ToUInt32(value ? 1 : 0);
            }
        }

        /// <summary>
        /// To a provide a specific job to load set this bit to value in the desired slot.
        /// </summary>
        public byte JobNumber
        {
            get
            {
                return (byte)egffp_[EnetGFFP.JobNumber].Value;
            }
            set
            {
                egffp_[EnetGFFP.JobNumber].Value = (uint)value;
            }
        }

        /// <summary>
        /// Set by host to request a trigger operation.  
        /// </summary>
        public bool Trigger
        {
            get
            {
                return (egffp_[EnetGFFP.Trigger].Value == 1);
            }
            set
            {
                egffp_[EnetGFFP.Trigger].Value = System.Convert.ToUInt32(value ? 1 : 0);
            }

        }
        /// <summary>
        /// Set to true to switch to the CP Remote Trigger Control
        /// </summary>
        public bool TriggerEnable
        {
            get
            {
                return (egffp_[EnetGFFP.TriggerEnable].Value == 1);
            }
            set
            {
                egffp_[EnetGFFP.TriggerEnable].Value = System.Convert.ToUInt32(value ? 1 : 0);
            }
        }
        /// <summary>
        /// Set to enable buffering of inspection results. 
        /// </summary>
        public bool BufferResultEnable
        {
            get
            {
                return (egffp_[EnetGFFP.BufferResultEnable].Value == 1);
            }
            set
            {
                egffp_[EnetGFFP.BufferResultEnable].Value = System.Convert.ToUInt32(value ? 1 : 0);
            }
        }
        /// <summary>
        /// Set to true by host to acknowledge processing of the ResultsAvailable signal followed by the ResultsAvailable being cleared by the checker once the OutputBits and Statistics are refreshed. Unlike previous generation this acknowledge bit is reset by the checker automatically. 
        /// </summary>
        public bool ResultAvailableAck
        {
            get
            {
                return (egffp_[EnetGFFP.ResultAvailableAck].Value == 1);
            }
            set
            {
                egffp_[EnetGFFP.ResultAvailableAck].Value = System.Convert.ToUInt32(value ? 1 : 0);
            }
        }
        /// <summary>
        /// To trigger a retrain set this value to true. The operation is finished when either RetrainComplete or RetrainFailed bits gets set. Retrain will not start if TriggerEnabled is set to false.
        /// </summary>
        public bool Retrain
        {
            get
            {
                return (egffp_[EnetGFFP.Retrtain].Value == 1);
            }
            set
            {
                egffp_[EnetGFFP.Retrtain].Value = System.Convert.ToUInt32(value ? 1 : 0);
            }
        }
        /// <summary>
        /// A read/write bit to enable and disable the remote strobed illumination signal. Setting this bitfield to 1 turns the strobed illumination on, and setting it to 0 or leaving it alone allows the checker to control the strobed illumination.
        /// </summary>
        public bool LightOff
        {
            get
            {
                return (egffp_[EnetGFFP.LightOff].Value == 1);
            }
            set
            {
                egffp_[EnetGFFP.LightOff].Value = System.Convert.ToUInt32(value ? 1 : 0);
            }
        }

        /// <summary>
        /// Detailed input set
        /// </summary>
        BitField inputBF;
        public BitField Input
        {
            get
            {
                inputBF.setVal(egffp_[EnetGFFP.Input].Value);
                return inputBF;
            }
        }
        /// <summary>
        /// Set True by the checker if the checker has encountered a problem such as unable to 
        /// get enough images when stimulated by the host, or attempted to login the checker 
        /// from the host but was remote disabled or the wrong password.
        /// </summary>
        public bool GeneralFault
        {
            get
            {
                return (egffp_[EnetGFFP.GeneralFault].Value == 1);
            }
        }
        /// <summary>
        /// indicates that the checker is able to inspect a part.
        /// </summary>
        public override bool Online
        {
            get
            {
                return (egffp_[EnetGFFP.Online].Value == 1);
            }
        }
        /// <summary>
        /// Set by the checker if the specified job has been loaded. 
        /// </summary>
        public bool JobLoadComplete
        {
            get
            {
                return (egffp_[EnetGFFP.JobLoadComplete].Value == 1);
            }
        }
        /// <summary>
        /// Set by the checker if the specified job has not been loaded because of error.
        /// </summary>
        public bool JobLoadFailed
        {
            get
            {
                return (egffp_[EnetGFFP.JobLoadFailed].Value == 1);
            }
        }
        /// <summary>
        /// Set by the checker if the checker is in observer mode
        /// </summary>
        public bool Observer
        {
            get
            {
                return (egffp_[EnetGFFP.Observer].Value == 1);
            }
        }
        /// <summary>
        /// Is set by the checker when a TriggerAck is detected and is reset after a trigger.
        /// </summary>
        public bool TriggerReady
        {
            get
            {
                return (egffp_[EnetGFFP.TriggerReady].Value == 1);
            }
        }
        /// <summary>
        /// Is set by the checker when the acquisition is started and all the inspection steps are actually being executed
        /// </summary>
        public bool TriggerAck
        {
            get
            {
                return (egffp_[EnetGFFP.TriggerAck].Value == 1);
            }

        }
        /// <summary>
        /// Is set whenever the checker is in a state of acquisition, which would happen after a trigger/
        /// </summary>
        public bool Acquiring
        {
            get
            {
                return (egffp_[EnetGFFP.Acquiring].Value == 1);
            }

        }
        /// <summary>
        /// Is set when the checker missed an acquisition sequence
        /// </summary>
        public bool MissedAcq
        {
            get
            {
                return (egffp_[EnetGFFP.MissedAcq].Value == 1);
            }

        }
        /// <summary>
        /// Is set if the part detect rule is satisfied
        /// </summary>
        public bool PartDetect
        {
            get
            {
                return (egffp_[EnetGFFP.PartDetect].Value == 1);
            }
        }
        /// <summary>
        /// Set whenever the checker is inspecting
        /// </summary>
        public bool Inspecting
        {
            get
            {
                return (egffp_[EnetGFFP.Inspecting].Value == 1);
            }
        }
        /// <summary>
        /// Changes its value whenever the checker completes an inspection
        /// </summary>
        public bool InspectionCompleteToggle
        {
            get
            {
                return (egffp_[EnetGFFP.InspectionCompleteToggle].Value == 1);
            }
        }
        /// <summary>
        /// Is set if the checker is unable to accommodate an additional result until the Host reads the existing ones.
        /// </summary>
        public bool ResultBufferOverrun
        {
            get
            {
                return (egffp_[EnetGFFP.ResultBufferOverrun].Value == 1);
            }
        }
        /// <summary>
        /// Is set if results are available, and the Host must read these results and acknowledge this bit within a default timeout of 500ms is queued up the checker is unable to accommodate a new inspection. Failure of the Host to respond to these results in a timeout would cause the checker to automatically clear the ResultsAvailable and the ResultsAvailableAck bits.
        /// </summary>
        public bool ResultsAvailable
        {
            get
            {
                return (egffp_[EnetGFFP.ResultsAvailable].Value == 1);
            }
        }
        /// <summary>
        /// Is set when Jobwide result is fail for the Job loaded.
        /// </summary>
        public bool AnyFail
        {
            get
            {
                return (egffp_[EnetGFFP.AnyFail].Value == 1);
            }
        }
        /// <summary>
        /// Is set when results are available and jobwide result is all pass.
        /// </summary>
        public bool AllPass
        {
            get
            {
                return (egffp_[EnetGFFP.AllPass].Value == 1);
            }
        }
        /// <summary>
        /// Outputs 1-32 represents the result (pass/fail) status of inspection step 1 to  32
        /// </summary>
        BitField outputBF;
        public BitField Output
        {
            get
            {
                outputBF.setVal(egffp_[EnetGFFP.Outputs].Value);
                return outputBF;
            }
        }
        /// <summary>
        /// Set True by the checker if the checker has successfully completed the retraining.
        /// </summary>
        public bool RetrainComplete
        {
            get
            {
                return (egffp_[EnetGFFP.RetrainComplete].Value == 1);
            }
        }
        /// <summary>
        /// Set True by the checker if the checker is unable to complete the retraining.
        /// </summary>
        public bool RetrainFailed
        {
            get
            {
                return (egffp_[EnetGFFP.RetrainFailed].Value == 1);
            }
        }
        /// <summary>
        /// Set with the ID for the acquisition event that triggers the tracking buffer
        /// </summary>
        public uint AcquisitionID
        {
            get
            {
                return egffp_[EnetGFFP.AcquisitionID].Value;
            }
        }
        /// <summary>
        /// Set with the ID event for this result.
        /// </summary>
        public uint InspectionID
        {
            get
            {
                return egffp_[EnetGFFP.InspectionID].Value;
            }
        }
        /// <summary>
        /// the source of the checker's offline state: user set, image acquisition error, communication error, insufficient results. Refer to Section 6.1 GFFP Commands in SDK User Manual for details.
        /// </summary>
        private uint OfflineSource
        {
            get
            {
                return (egffp_[EnetGFFP.OfflineSource].Value);
            }
        }
        /// <summary>
        /// Fired whenever DataRefresh event has been received
        /// </summary>
        public event DataRefresh DataRefreshed
        {
            add { egffp_.DataRefreshed += value; }
            remove { egffp_.DataRefreshed -= value; }
        }

        /// <summary>
        /// Indicates the value of GeneralFault bit was changed
        /// </summary>
        public event ValueChanged GeneralFaultChanged
        {
            add { egffp_[EnetGFFP.GeneralFault].Changed += value; }
            remove { egffp_[EnetGFFP.GeneralFault].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of Online bit was changed
        /// </summary>
        public event ValueChanged OnlineChanged
        {
            add { egffp_[EnetGFFP.Online].Changed += value; }
            remove { egffp_[EnetGFFP.Online].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of Observer bit was changed
        /// </summary>
        public event ValueChanged ObserverChanged
        {
            add { egffp_[EnetGFFP.Observer].Changed += value; }
            remove { egffp_[EnetGFFP.Observer].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of JobLoadComplete bit was changed
        /// </summary>
        public event ValueChanged JobLoadCompleteChanged
        {
            add { egffp_[EnetGFFP.JobLoadComplete].Changed += value; }
            remove { egffp_[EnetGFFP.JobLoadComplete].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of JobLoadFailed bit was changed
        /// </summary>
        public event ValueChanged JobLoadFailedChanged
        {
            add { egffp_[EnetGFFP.JobLoadFailed].Changed += value; }
            remove { egffp_[EnetGFFP.JobLoadFailed].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of TriggerReady bit was changed
        /// </summary>
        public event ValueChanged TriggerReadyChanged
        {
            add { egffp_[EnetGFFP.TriggerReady].Changed += value; }
            remove { egffp_[EnetGFFP.TriggerReady].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of TriggerAck bit was changed
        /// </summary>
        public event ValueChanged TriggerAckChanged
        {
            add { egffp_[EnetGFFP.TriggerAck].Changed += value; }
            remove { egffp_[EnetGFFP.TriggerAck].Changed -= value; }

        }
        /// <summary>
        /// Indicates the value of Acquiring bit was changed
        /// </summary>
        public event ValueChanged AcquiringChanged
        {
            add { egffp_[EnetGFFP.Acquiring].Changed += value; }
            remove { egffp_[EnetGFFP.Acquiring].Changed -= value; }

        }
        /// <summary>
        /// Indicates the value of MissedAcq bit was changed
        /// </summary>
        public event ValueChanged MissedAcqChanged
        {
            add { egffp_[EnetGFFP.MissedAcq].Changed += value; }
            remove { egffp_[EnetGFFP.MissedAcq].Changed -= value; }

        }
        /// <summary>
        /// Indicates the value of PartDetect bit was changed
        /// </summary>
        public event ValueChanged PartDetectChanged
        {
            add { egffp_[EnetGFFP.PartDetect].Changed += value; }
            remove { egffp_[EnetGFFP.PartDetect].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of Inspecting bit was changed
        /// </summary>
        public event ValueChanged InspectingChanged
        {
            add { egffp_[EnetGFFP.Inspecting].Changed += value; }
            remove { egffp_[EnetGFFP.Inspecting].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of InspectionCompleteToggle bit was changed
        /// </summary>
        public event ValueChanged InspectionCompleteToggleChanged
        {
            add { egffp_[EnetGFFP.InspectionCompleteToggle].Changed += value; }
            remove { egffp_[EnetGFFP.InspectionCompleteToggle].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of ResultBufferOverrun bit was changed
        /// </summary>
        public event ValueChanged ResultBufferOverrunChanged
        {
            add { egffp_[EnetGFFP.ResultBufferOverrun].Changed += value; }
            remove { egffp_[EnetGFFP.ResultBufferOverrun].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of ResultsAvailable bit was changed
        /// </summary>
        public event ValueChanged ResultsAvailableChanged
        {
            add { egffp_[EnetGFFP.ResultsAvailable].Changed += value; }
            remove { egffp_[EnetGFFP.ResultsAvailable].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of AnyFail bit was changed
        /// </summary>
        public event ValueChanged AnyFailChanged
        {
            add { egffp_[EnetGFFP.AnyFail].Changed += value; }
            remove { egffp_[EnetGFFP.AnyFail].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of AllPass bit was changed
        /// </summary>
        public event ValueChanged AllPassChanged
        {
            add { egffp_[EnetGFFP.AllPass].Changed += value; }
            remove { egffp_[EnetGFFP.AllPass].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of Output bitfield was changed. This means outputs ae available.
        /// </summary>
        public event ValueChanged OutputChanged
        {
            add { egffp_[EnetGFFP.Outputs].Changed += value; }
            remove { egffp_[EnetGFFP.Outputs].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of RetrainComplete bit was changed
        /// </summary>
        public event ValueChanged RetrainCompleteChanged
        {
            add { egffp_[EnetGFFP.RetrainComplete].Changed += value; }
            remove { egffp_[EnetGFFP.RetrainComplete].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of RetrainFailed bit was changed
        /// </summary>
        public event ValueChanged RetrainFailedChanged
        {
            add { egffp_[EnetGFFP.RetrainFailed].Changed += value; }
            remove { egffp_[EnetGFFP.RetrainFailed].Changed -= value; }
        
        }
        /// <summary>
        /// Indicates the value of AcquisitionId was changed. This means a new acquisition, possible part is on the line
        /// </summary>
        public event ValueChanged AcquisitionIdChanged
        {
            add { egffp_[EnetGFFP.AcquisitionID].Changed += value; }
            remove { egffp_[EnetGFFP.AcquisitionID].Changed -= value; }
        }
        /// <summary>
        /// Indicates the value of InspectionId was changed. This means new inspection results are avaialble.
        /// </summary>
        public event ValueChanged InspectionIdChanged
        {
            add { egffp_[EnetGFFP.InspectionID].Changed += value; }
            remove { egffp_[EnetGFFP.InspectionID].Changed -= value; }        
        }
        // following are setive events occur only when particular bit 
        // is raising (changing from 0 to 1)

        /// <summary>
        /// Indicates the value of GeneralFault bit was raising
        /// </summary>
        public event DataRefresh GeneralFaultSet
        {
            add { egffp_[EnetGFFP.GeneralFault].Set += value; }
            remove { egffp_[EnetGFFP.GeneralFault].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of Online bit was raising
        /// </summary>
        public event DataRefresh OnlineSet
        {
            add { egffp_[EnetGFFP.Online].Set += value; }
            remove { egffp_[EnetGFFP.Online].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of Observer bit was raising
        /// </summary>
        public event DataRefresh ObserverSet
        {
            add { egffp_[EnetGFFP.Observer].Set += value; }
            remove { egffp_[EnetGFFP.Observer].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of JobLoadComplete bit was raising
        /// </summary>
        public event DataRefresh JobLoadCompleteSet
        {
            add { egffp_[EnetGFFP.JobLoadComplete].Set += value; }
            remove { egffp_[EnetGFFP.JobLoadComplete].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of JobLoadFailed bit was raising
        /// </summary>
        public event DataRefresh JobLoadFailedSet
        {
            add { egffp_[EnetGFFP.JobLoadFailed].Set += value; }
            remove { egffp_[EnetGFFP.JobLoadFailed].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of TriggerReady bit was raising
        /// </summary>
        public event DataRefresh TriggerReadySet
        {
            add { egffp_[EnetGFFP.TriggerReady].Set += value; }
            remove { egffp_[EnetGFFP.TriggerReady].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of TriggerAck bit was raising
        /// </summary>
        public event DataRefresh TriggerAckSet
        {
            add { egffp_[EnetGFFP.TriggerAck].Set += value; }
            remove { egffp_[EnetGFFP.TriggerAck].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of Acquiring bit was raising
        /// </summary>
        public event DataRefresh AcquiringSet
        {
            add { egffp_[EnetGFFP.Acquiring].Set += value; }
            remove { egffp_[EnetGFFP.Acquiring].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of MissedAcq bit was raising
        /// </summary>
        public event DataRefresh MissedAcqSet
        {
            add { egffp_[EnetGFFP.MissedAcq].Set += value; }
            remove { egffp_[EnetGFFP.MissedAcq].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of PartDetect bit was raising
        /// </summary>
        public event DataRefresh PartDetectSet
        {
            add { egffp_[EnetGFFP.PartDetect].Set += value; }
            remove { egffp_[EnetGFFP.PartDetect].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of Inspecting bit was raising
        /// </summary>
        public event DataRefresh InspectingSet
        {
            add { egffp_[EnetGFFP.Inspecting].Set += value; }
            remove { egffp_[EnetGFFP.Inspecting].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of InspectionCompleteToggle bit was raising
        /// </summary>
        public event DataRefresh InspectionCompleteToggleSet
        {
            add { egffp_[EnetGFFP.InspectionCompleteToggle].Set += value; }
            remove { egffp_[EnetGFFP.InspectionCompleteToggle].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of ResultBufferOverrun bit was raising
        /// </summary>
        public event DataRefresh ResultBufferOverrunSet
        {
            add { egffp_[EnetGFFP.ResultBufferOverrun].Set += value; }
            remove { egffp_[EnetGFFP.ResultBufferOverrun].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of ResultsAvailable bit was raising
        /// </summary>
        public event DataRefresh ResultsAvailableSet
        {
            add { egffp_[EnetGFFP.ResultsAvailable].Set += value; }
            remove { egffp_[EnetGFFP.ResultsAvailable].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of AnyFail bit was raising
        /// </summary>
        public event DataRefresh AnyFailSet
        {
            add { egffp_[EnetGFFP.AnyFail].Set += value; }
            remove { egffp_[EnetGFFP.AnyFail].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of AllPass bit was raising
        /// </summary>
        public event DataRefresh AllPassSet
        {
            add { egffp_[EnetGFFP.AllPass].Set += value; }
            remove { egffp_[EnetGFFP.AllPass].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of RetrainComplete bit was raising
        /// </summary>
        public event DataRefresh RetrainCompleteSet
        {
            add { egffp_[EnetGFFP.RetrainComplete].Set += value; }
            remove { egffp_[EnetGFFP.RetrainComplete].Set -= value; }
        }
        /// <summary>
        /// Indicates the value of RetrainFailed bit was raising
        /// </summary>
        public event DataRefresh RetrainFailedSet
        {
            add { egffp_[EnetGFFP.RetrainFailed].Set += value; }
            remove { egffp_[EnetGFFP.RetrainFailed].Set -= value; }
        }

        // following are setive events occur only when particular bit 
        // is cleared (changing from 1 to 0)
        /// <summary>
        /// Indicates the value of GeneralFault bit was cleared
        /// </summary>
        public event DataRefresh GeneralFaultCleared
        {
            add { egffp_[EnetGFFP.GeneralFault].Cleared += value; }
            remove { egffp_[EnetGFFP.GeneralFault].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of Online bit was cleared
        /// </summary>
        public event DataRefresh OnlineCleared
        {
            add { egffp_[EnetGFFP.Online].Cleared += value; }
            remove { egffp_[EnetGFFP.Online].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of Observer bit was cleared
        /// </summary>
        public event DataRefresh ObserverCleared
        {
            add { egffp_[EnetGFFP.Observer].Cleared += value; }
            remove { egffp_[EnetGFFP.Observer].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of JobLoadComplete bit was cleared
        /// </summary>
        public event DataRefresh JobLoadCompleteCleared
        {
            add { egffp_[EnetGFFP.JobLoadComplete].Cleared += value; }
            remove { egffp_[EnetGFFP.JobLoadComplete].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of JobLoadFailed bit was cleared
        /// </summary>
        public event DataRefresh JobLoadFailedCleared
        {
            add { egffp_[EnetGFFP.JobLoadFailed].Cleared += value; }
            remove { egffp_[EnetGFFP.JobLoadFailed].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of TriggerReady bit was cleared
        /// </summary>
        public event DataRefresh TriggerReadyCleared
        {
            add { egffp_[EnetGFFP.TriggerReady].Cleared += value; }
            remove { egffp_[EnetGFFP.TriggerReady].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of TriggerAck bit was cleared
        /// </summary>
        public event DataRefresh TriggerAckCleared
        {
            add { egffp_[EnetGFFP.TriggerAck].Cleared += value; }
            remove { egffp_[EnetGFFP.TriggerAck].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of Acquiring bit was cleared
        /// </summary>
        public event DataRefresh AcquiringCleared
        {
            add { egffp_[EnetGFFP.Acquiring].Cleared += value;}
            remove { egffp_[EnetGFFP.Acquiring].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of MissedAcq bit was cleared
        /// </summary>
        public event DataRefresh MissedAcqCleared
        {
            add { egffp_[EnetGFFP.MissedAcq].Cleared += value; }
            remove { egffp_[EnetGFFP.MissedAcq].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of PartDetect bit was cleared
        /// </summary>
        public event DataRefresh PartDetectCleared
        {
            add { egffp_[EnetGFFP.PartDetect].Cleared += value; }
            remove { egffp_[EnetGFFP.PartDetect].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of Inspecting bit was cleared
        /// </summary>
        public event DataRefresh InspectingCleared
        {
            add { egffp_[EnetGFFP.Inspecting].Cleared += value; }
            remove { egffp_[EnetGFFP.Inspecting].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of InspectionCompleteToggle bit was cleared
        /// </summary>
        public event DataRefresh InspectionCompleteToggleCleared
        {
            add { egffp_[EnetGFFP.InspectionCompleteToggle].Cleared += value; }
            remove { egffp_[EnetGFFP.InspectionCompleteToggle].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of ResultBufferOverrun bit was cleared
        /// </summary>
        public event DataRefresh ResultBufferOverrunCleared
        {
            add { egffp_[EnetGFFP.ResultBufferOverrun].Cleared += value; }
            remove { egffp_[EnetGFFP.ResultBufferOverrun].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of ResultsAvailable bit was cleared
        /// </summary>
        public event DataRefresh ResultsAvailableCleared
        {
            add { egffp_[EnetGFFP.ResultsAvailable].Cleared += value; }
            remove { egffp_[EnetGFFP.ResultsAvailable].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of AnyFail bit was cleared
        /// </summary>
        public event DataRefresh AnyFailCleared
        {
            add { egffp_[EnetGFFP.AnyFail].Cleared += value; }
            remove { egffp_[EnetGFFP.AnyFail].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of AllPass bit was cleared
        /// </summary>
        public event DataRefresh AllPassCleared
        {
            add { egffp_[EnetGFFP.AllPass].Cleared += value; }
            remove { egffp_[EnetGFFP.AllPass].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of RetrainComplete bit was cleared
        /// </summary>
        public event DataRefresh RetrainCompleteCleared
        {
            add { egffp_[EnetGFFP.RetrainComplete].Cleared += value; }
            remove { egffp_[EnetGFFP.RetrainComplete].Cleared -= value; }
        }
        /// <summary>
        /// Indicates the value of RetrainFailed bit was cleared
        /// </summary>
        public event DataRefresh RetrainFailedCleared
        {
            add { egffp_[EnetGFFP.RetrainFailed].Cleared += value; }
            remove { egffp_[EnetGFFP.RetrainFailed].Cleared -= value; }        
        }
        #endregion

        private bool resultDataStreamEnabled;
        /// <summary>
        /// Controlls whether result stream RPC is sent on Online change
        /// </summary>
        public bool ResultStreamEnabled
        {
            get
            {
                return resultDataStreamEnabled;
            }

            set
            {
                resultDataStreamEnabled = value;
                checker4GxRPC_.EnableResultStream(value);
            }
        }

        #region backup/restore
        /// <summary>
        /// Backup sensor config and job config to the specified directory
        /// </summary>
        /// <param name="backupDirectory"></param>
        /// <returns></returns>
        public bool Backup(string backupDirectory)
        {
            if (RPCCallResult.Failed == checker4GxRPC_.StartBackup()) return false;

            try
            {
                string[] bufferedBackupFile = new string[2];
                bufferedBackupFile = checker4GxRPC_.NextBackupFile();

                Directory.CreateDirectory(backupDirectory);

                while (bufferedBackupFile != null && 0 < bufferedBackupFile[0].Length)
                {
                    File.AppendAllText(GetBackupFilePath(backupDirectory, bufferedBackupFile[0]), bufferedBackupFile[1]);

                    bufferedBackupFile = checker4GxRPC_.NextBackupFile();
                }
                checker4GxRPC_.FinishBackup();
                return (bufferedBackupFile != null);
            }
            catch { }
            finally
            {
                checker4GxRPC_.FinishBackup();
            }
            return false;
        }

        private static string GetBackupFilePath(string backupDirectory, string fileName)
        {
            string baseDir = Path.GetFullPath(backupDirectory);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) &&
                !baseDir.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;

            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Backup file name does not resolve inside the backup directory: " + fileName);

            return fullPath;
        }

        /// <summary>
        /// Restore sensor config and job config from the specified directory
        /// </summary>
        /// <param name="restoreDirectory"></param>
        /// <returns></returns>
        public bool Restore(string restoreDirectory)
        {
            if (RPCCallResult.Failed == checker4GxRPC_.StartRestore()) return false;

            try
            {
                string[] files2Restore = Directory.GetFiles(restoreDirectory);

                RPCCallResult res = RPCCallResult.Success;

                for (int i = 0; res == RPCCallResult.Success && i < files2Restore.Length; i++)
                {
                    string contents = File.ReadAllText(files2Restore[i]);
                    res = checker4GxRPC_.SaveNextRestoreFile(new string[] { Path.GetFileName(files2Restore[i]), contents });
                }
                checker4GxRPC_.FinishRestore();
                return (res == RPCCallResult.Success);
            }
            catch { }
            finally
            {
                checker4GxRPC_.FinishRestore();
            }
            return false;
        }
        #endregion

        #region firmware

        /// <summary>
        /// Upload checker firmware update from the specified file in chatter mode
        /// </summary>
        /// <param name="stream">stream for the file containing firmware update</param>
        /// <returns>is successful or not</returns>
        public bool UploadFirmware(Stream stream)
        {
            // only works in Checker200Series
            if (checker4GxRPC_.GetFirmwareName() != "Checker200Series" ||
                checker4GxRPC_.SetChatterEnable(true) == RPCCallResult.Failed) 
                return false;

            try
            {
                FlashUploader fu = new FlashUploader();
                fu.ProgramFlash(enetCheckerTalk_, this, stream, true);
            }
            catch 
            {
                return false;
            }

            return true;
        }
        #endregion

        #region private methods
        private void OnConnectionLost(object sender, EventArgs e)
        {
            StopSession(RPCSession.Stop);
            StopActiveConnection();
            jobCompl.Set();
            SubscribeToConnectionReopenEvents();

            DelegateUtils.InvokeDelegate(ConnectionLost, this, EventArgs.Empty);
        }

        private void OnConnectionReopenStarted(object sender, EventArgs e)
        {
            DelegateUtils.InvokeDelegate(ConnectionReopenStarted, this, EventArgs.Empty);
        }

        private void OnConnectionReopenAttemptFailed(object sender, EventArgs e)
        {
            DelegateUtils.InvokeDelegate(ConnectionReopenAttemptFailed, this, EventArgs.Empty);
        }

        private void OnConnectionReopenFailed(object sender, EventArgs e)
        {
            UnsubscribeFromConnectionReopenEvents();

            DelegateUtils.InvokeDelegate(ConnectionReopenFailed, this, EventArgs.Empty);
        }

        private void OnConnectionReopened(object sender, EventArgs e)
        {
            UnsubscribeFromConnectionReopenEvents();

            DelegateUtils.InvokeDelegate(ConnectionReopened, this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// Tells StopSession whether the session end has to be sent to the checker
        /// </summary>
        protected enum RPCSession
        {
            Stop = 0,
            DontStop = 1,
        }
    }
}
