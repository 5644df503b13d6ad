using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Cognex.Checker.SDK.Core.RPC;
using Cognex.Checker.SDK.Utilities;

namespace Cognex.Checker.SDK.Core
{
	internal abstract class Checker : IChecker, IDisposable
	{
		public abstract Boolean Online { get; }
		public abstract Boolean ActiveConnection { get; }
		public abstract Boolean Connect();
		public abstract Boolean Connect(LoginInfo info, Boolean autoSteal);
		public abstract void Disconnect();
		public abstract Boolean ConnectionReopenEnabled { get; set; }
		protected abstract void ConnectionStealedFromSDK();
		public abstract Boolean ChangeJob( Job job );

		protected const int defaulFrameRate = 8;

		protected const double redGainDefault_ = 1.0;
		protected const double greenGainDefault_ = 1.079;
		protected const double blueGainDefault_ = 2.047;

		protected ICheckerRPC checkerRPC_;
		protected IRPCSender rpcSender_;
		
		protected SystemConfiguration sysConfig_;
		protected List<Job> jobs_;
		protected LoggedIn who_;
		protected uint frameRate_ = defaulFrameRate;
		protected string name_;
		protected Boolean isColor_;
		protected ResultDataEventArgs sensors_;
		protected WhiteBalance whiteBalance_;
		protected double[] gainValues_;
		public Int32 resend = 0;
		public Int32 gffperr = 0;
		protected Boolean chatterEnabled = false;
		protected DeviceToken deviceToken_;
		protected ProductionStats productionStats;

		public event EventHandler<ImageAcquiredEventArgs> ImageAcquired;
		public event EventHandler<ResultDataEventArgs> ResultDataEvent;
		public event EventHandler<ProductionStatsEventArgs> OnProductionStats;
		public event EventHandler<LoginInfo> AuthenticationNeeded;
		public event LoginFinished LoginFinished;

		internal Checker( IRPCSender rpcSender, DeviceToken token )
		{
			deviceToken_ = token;
			this.checkerRPC_ = new CheckerRPCFunctions( rpcSender );
			this.rpcSender_ = rpcSender;
			this.rpcSender_.CommService.CheckerEvent += new EventHandler<CheckerEventArgs>( OnCheckerEvent );
			this.rpcSender_.CommService.GFFP.GFFPErrorOccured += new EventHandler<GFFPErrorEventArgs>( OnGFFPError );
			this.sysConfig_ = this.checkerRPC_.GetSystemConfiguration();
			this.name_ = checkerRPC_.GetCheckerName();
			if ( deviceToken_.ModelEnum == ModelEnum.Checker4G7C )
			{
				isColor_ = true;
				whiteBalance_ = checkerRPC_.GetWhiteBalance();
				gainValues_ = new double[3];
				if ( whiteBalance_.sum1 == 0 )
				{
					ResetWhiteBalance();
				}
				else
				{
					//calculate gain values
					Int32 max = Math.Max( Math.Max( whiteBalance_.sum1, whiteBalance_.sum4 ), ( whiteBalance_.sum2 + whiteBalance_.sum3 ) / 2 );
					gainValues_[0] = (double)max / whiteBalance_.sum4;
					gainValues_[1] = (double)max / ( ( whiteBalance_.sum2 + whiteBalance_.sum3 ) / 2 );
					gainValues_[2] = (double)max / whiteBalance_.sum1;
				}
			}
			retrieveJobs();

			//enabling desired chatter type for auto refresh
			checkerRPC_.SetChatterStateByType( ChatterType.ChatterTypeStats, true );
		}

		private void ResetWhiteBalance()
		{
			whiteBalance_ = WhiteBalance.GetDefaultWhiteBalance();
			gainValues_[0] = redGainDefault_;
			gainValues_[1] = greenGainDefault_;
			gainValues_[2] = blueGainDefault_;
		}

		public string Name
		{
			get
			{
				return this.name_;
			}
		}

		public string FirmwareName
		{
			get
			{
				return this.checkerRPC_.GetFirmwareName();
			}
		}

		/// <summary>
		/// non-dotted firmware version, 3xx/4xx/6xx
		/// </summary>
		public Version FirmwareVersion
		{
			get
			{
				Version version = this.checkerRPC_.GetFirmwareVersion();
				if ( version == null )
				{
					version = Constants.Models.OldModel.baseFirmwareVersion_; 
				}
				return version;
			}
		}

		/// <summary>
		/// A copy of the jobs collection, so any job present on the camera when the lib was started will not take its slot.
		/// If you do not know the difference this is the right one for you.
		/// </summary>
		public Job[] JobsArray
		{
			get
			{
				this.retrieveJobs();
				return ( from job in jobs_
						select job ).ToArray();
			}
		}

		/// <summary>
		/// A reference to the jobs collection, so any job present on the camera when the lib was started will take its slot.
		/// </summary>
		public ReadOnlyCollection<Job> Jobs
		{
			get
			{
				return this.jobs_.AsReadOnly();
			}
		}

		public Job CurrentJob
		{
			get
			{
				ApplicationState appState = this.checkerRPC_.GetApplicationState();
				if ( appState == null )
				{
					return null;
				}
				try
				{
                    if (!appState.ActiveJob.Equals(string.Empty))
                    {
                        return jobs_.First( job => job.Name.Equals( appState.ActiveJob ) );
                    }
                    else
                    {
                        return null;
                    }
				}
				catch(Exception)
				{
					return null;
				}
			}
		}
		
		public Job JobByName( string name )
		{
			foreach ( Job job in Jobs )
			{
				if ( job.Name == name )
				{
					return job;
				}
			}
			return null;
		}

		public Job JobBySlot( int slot )
		{
			foreach ( Job job in Jobs )
			{
				if ( job.Slot == slot )
				{
					return job;
				}
			}
			return null;
		}

        /// <summary>
        /// Changes the fps of the image stream
        /// </summary>
        /// <value>
        /// Number of frames per second, 0 to stop streaming\n
        /// Valid frame rate vor send image\n
        /// 1/0, 1, 2, 3, 4, 5, 8, 12, 24
        /// </value>
        public virtual uint FrameRate
		{
			get
			{
				return this.frameRate_;
			}
			set
			{
				this.frameRate_ = value;
				if ( !Online )
				{
					if ( value != 0 )
					{
						this.checkerRPC_.StreamImagesMode( (Int32)value );
					}
					else // if off -> don't stream images
					{						
						this.checkerRPC_.StreamImagesMode( -1 );
					}
				}
			}
		}

        
		/// <summary>
        /// Starts/stops the image stream, start will reset the whitebalance
        /// </summary>
        /// <value>
        /// True if enable, false if disable
        /// </value>
        public virtual Boolean ImageStream
		{
			get
			{
				//since we can't seem to get whitebalance values while streaming
				//we might as well just get it for subsequent images as well
				//just so the sdk can continue to function versus it crashing when whitebalance is 0
				if ( IsColor )
				{
					whiteBalance_ = checkerRPC_.GetWhiteBalance();
					gainValues_ = new double[3];
					if ( whiteBalance_.sum1 == 0 )
					{
						ResetWhiteBalance();
					}
					else
					{
						//calculate gain values
						Int32 max = Math.Max( Math.Max( whiteBalance_.sum1, whiteBalance_.sum4 ), ( whiteBalance_.sum2 + whiteBalance_.sum3 ) / 2 );
						gainValues_[0] = (double)max / whiteBalance_.sum4;
						gainValues_[1] = (double)max / ( ( whiteBalance_.sum2 + whiteBalance_.sum3 ) / 2 );
						gainValues_[2] = (double)max / whiteBalance_.sum1;
					}
				}
				return Convert.ToBoolean(this.checkerRPC_.GetChatterStateByType(ChatterType.ChatterTypeRunTimeImage));
			}
			set
			{
				chatterEnabled = value;
				FrameRate = frameRate_;
				checkerRPC_.SetChatterStateByType(ChatterType.ChatterTypeRunTimeImage, value);
			}
		}

		/// <summary>
		/// Returns whitebalane gain values for RGB.
		/// </summary>
		public virtual double[] GainValues
		{
			get
			{
				return this.gainValues_;
			}
		}

		/// <summary>
		/// True if the camera is color, false otherwise
		/// </summary>
		public Boolean IsColor
		{
			get
			{
				return this.isColor_;
			}
		}
		/// <summary>
        /// Gets/sets the acquisition event that turns the display on
        /// </summary>
        /// <value>
        /// Acquisition event
        /// </value>
		public virtual AcquisitionEvent DisplayOn
		{
			get
			{
				if ( CurrentJob == null )
				{
					return null;
				}
				OutputCoil lcDisp_ = this.checkerRPC_.GetJobRunTimeDisplayCoil();
				return getAcqEvFromOutputCoil( lcDisp_ );
			}
			set
			{
                if (CurrentJob == null)
                {
                    return;
                }
                if (CurrentJob.AcquisitionEvents.Contains(value))
                {
                    OutputCoil display = new OutputCoil(value.Name, value.Type);
                    this.checkerRPC_.SetJobRunTimeDisplayCoil(display);

                    ApplicationState appState = this.checkerRPC_.GetApplicationState();
                    this.checkerRPC_.SetLiveRunTimeDisplayCoil(display, appState.JobChangeCount);
                }
			}
		}
		/// <summary>
        /// Gets/sets the runtime recording
        /// </summary>
        /// <value>
        /// Acquisition event
        /// </value>
		public AcquisitionEvent RuntimeRecording
		{
			get
			{
				if ( CurrentJob == null )
				{
					return null;
				}
				OutputCoil lcRecord_ = this.checkerRPC_.GetJobRunTimeRecordCoil();
				return getAcqEvFromOutputCoil( lcRecord_ );
			}
			set
			{
				if ( CurrentJob == null )
				{
					return;
				}
                if (CurrentJob.AcquisitionEvents.Contains(value))
                {
                    OutputCoil record = new OutputCoil(value.Name, value.Type);
                    this.checkerRPC_.SetJobRunTimeRecordCoil(record);
                }
			}
		}

		/// <summary>
        /// Gets/sets the runtime recording mode.
        /// </summary>
        /// <value>
        /// Runtime recording mode that describes which images are recorded and sent to the client.
        /// <list type="">
        /// <item>NoRecording - don't send anything</item>
        /// <item>AllImages - send all acqusition images</item>
        /// <item>PassImages - send acqusition images that pass</item>
        /// <item>FailImages - send acqusition image that fail</item>
        /// <item>PassFailImages - send pass fail images</item>
        /// <item>ResultImages - send result images that pass</item>
        /// <item>NOKResultImages - send result images that fail</item>
        /// </list>
        /// </value>
        public RunTimeRecordMode RuntimeRecordingMode
		{
			get
			{
				RunTimeRecordMode? rec = this.checkerRPC_.GetJobRunTimeRecordMode();
				if ( rec == null )
				{
					return RunTimeRecordMode.NoRecording;
				}
				return rec.Value;
			}
			set
			{
				this.checkerRPC_.SetJobRunTimeRecordMode( value );
			}
		}

		/// <summary>
        /// Get/sets the freeze on event, that causes the camera to not run until freeze off event occurs
        /// </summary>
        /// <value>
        /// Acquisition event
        /// </value>
        public AcquisitionEvent FreezeOn
		{
			get
			{
				if ( CurrentJob == null )
				{
					return null;
				}
				OutputCoil freeze_ = this.checkerRPC_.GetJobRunTimeFreezeOnCoil();
				return getAcqEvFromOutputCoil( freeze_ );
			}
			set
			{
				if ( CurrentJob == null )
				{
					return;
				}
                if (CurrentJob.AcquisitionEvents.Contains(value))
                {
                    OutputCoil freeze = new OutputCoil(value.Name, value.Type);
                    this.checkerRPC_.SetJobRunTimeFreezeOnCoil(freeze);
                }
			}
		}

		public virtual LoggedIn LoggedIn
		{
			get
			{
				return this.who_;
			}
		}

		public ProductionStats ProductionStats
		{
			get
			{
				return this.productionStats;
			}
		}

		public ResultDataEventArgs Sensors
		{
			get
			{
				return this.sensors_;
			}
		}

		public DeviceToken Token
		{
			get
			{
				return this.deviceToken_;
			}
		}

		public void Reboot()
		{
			this.checkerRPC_.Reboot();
		}
		
		public Version ModelBaseFirmwareVersion()
		{
			return Constants.Models.ModelBaseFirmwareVersion( deviceToken_.ModelEnum );
		}

		public SystemConfiguration SystemConfig
		{
			get { return this.sysConfig_; }
		}
		
		//privates, protected

		protected AcquisitionEvent getAcqEvFromOutputCoil( OutputCoil oc )
		{
			AcquisitionEvent ev = null;
			foreach ( AcquisitionEvent acq in this.CurrentJob.AcquisitionEvents )
			{
				if ( acq.Name == oc.Name )
				{
					ev = acq;
				}
			}
			return ev;
		}
		protected void retrieveJobs()
		{
            this.jobs_ = new List<Job>();//in case of checker reboot this shouldn't exist twice
			string[] jobs = this.checkerRPC_.GetJobs();
            if (jobs == null)//versioning
            {
                return;
            }
            for (Int32 i = 0; i < jobs.Length; i++)
            {
                if (jobs[i] != String.Empty)
                {
                    Job newJob = new Job(jobs[i], i, this.checkerRPC_);
                    if (!jobs_.Contains(newJob))
                    {
                        jobs_.Add(newJob);
                    }
                }
            }
		}

		protected void raiseAuthNeeded( LoginInfo li )
		{
			if ( AuthenticationNeeded != null ) AuthenticationNeeded( this, li );
		}

		protected void raiseLoginFinished( LoginResult status )
		{
			if ( LoginFinished != null ) LoginFinished( this, status );
		}

		private void OnCheckerEvent( Object sender, CheckerEventArgs args )
		{
			switch ( (CheckMateEventID)args.eventID )
			{
				case CheckMateEventID.CheckMateAcquiredImageID:
					DelegateUtils.InvokeDelegate( ImageAcquired, this, new ImageAcquiredEventArgs( args ) );
					break;

				case CheckMateEventID.CheckResultDataID:
					ResultDataEventArgs resdargs = new ResultDataEventArgs( args );
					Interlocked.Exchange<ResultDataEventArgs>( ref sensors_, resdargs );
					DelegateUtils.InvokeDelegate( ResultDataEvent, this, resdargs );
					break;
				case CheckMateEventID.CheckMateProductionStatsID:
					ProductionStatsEventArgs prodStatsArgs = new ProductionStatsEventArgs( args );
					this.productionStats = prodStatsArgs.Stats;
					DelegateUtils.InvokeDelegate( OnProductionStats, this, prodStatsArgs );
					break;
				case CheckMateEventID.CheckMateStealedID:
					ConnectionStealedFromSDK();
					break;
				case CheckMateEventID.CheckMateOutputFiredID:
				case CheckMateEventID.CheckMateFreezeOnTrippedID:
				case CheckMateEventID.CheckMateEncoderCountID:
				case CheckMateEventID.CheckMateRetrainedID:
				case CheckMateEventID.CheckMateExceptionID:
				case CheckMateEventID.CheckMateJobChangedID:
				case CheckMateEventID.CheckMateToolExecTimeStatsID:
				case CheckMateEventID.CheckMateFtpStatesID:
				case CheckMateEventID.CheckMateRetrainRequestID:
				case CheckMateEventID.CheckMateOutputStatesID:
				case CheckMateEventID.CheckMateInputStatesID:
				case CheckMateEventID.CheckMateContinuousStatsID:
				default:
					break;
			}
		}

		private void OnGFFPError( Object sender, GFFPErrorEventArgs args )
		{
			if ( args.ErrorReason == GFFPError.Resend )
			{
				this.resend++;
			}
			else
			{
				this.gffperr++;
			}
		}

		private Boolean disposed = false;

		public virtual void Dispose( Boolean disposing )
		{
			if ( !this.disposed )
			{
				if ( disposing )
				{
					this.rpcSender_.CommService.Dispose();
				}

				this.rpcSender_ = null;
				this.disposed = true;
			}
		}

		public override string ToString()
		{
			return name_;
		}

		public virtual void Dispose()
		{
			this.Dispose( true );
			GC.SuppressFinalize( this );
		}
	}
}
