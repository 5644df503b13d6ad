/*
 * Decodes a sensor event's byte payload into job-change details. The constructor reads the job
 * number, change count and result once, and the properties only return those stored values.
 */
using System;
using Cognex.VS03Shared;
using Utility = Cognex.Utilities.Utility;

namespace Cognex.VS03
{
	/// <summary>
	/// Summary description for JobChangedEventArgs.
	/// </summary>
	public class JobChangedEventArgs : EventArgs
	{
		private JobChangeResult jobChangeError_;
		private int jobNumber_;
		private int jobChangeCount_;

		internal JobChangedEventArgs(SensorEventArgs sea)
		{
			// The whole payload is read as a JobChangedEvent struct, so its byte layout must match
			// that struct.
			JobChangedEvent changedEvent = Utility.BytesToStruct<JobChangedEvent>(sea.Data);
			jobNumber_ = changedEvent.JobNumber;
			jobChangeCount_ = changedEvent.jobChangeCount;
			jobChangeError_ = changedEvent.Error;
		}

		public JobChangeResult Error
		{
			get
			{
				return jobChangeError_;
			}
		}

		public int JobChangeCount
		{
			get
			{
				return jobChangeCount_;
			}
		}

		public int JobNumber
		{
			get
			{
				return jobNumber_;
			}
		}
	}
}
