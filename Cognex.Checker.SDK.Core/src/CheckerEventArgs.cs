using System;

namespace Cognex.Checker.SDK.Core
{
	/// <summary>An unsolicited message of the device (005 names it SensorEventArgs).</summary>
	public class CheckerEventArgs : EventArgs
	{
		public CheckerEventArgs(int eventID, byte[] data)
		{
			eventID_ = eventID;

			data_ = data;
		}

		/// <summary>
		/// The fields stay public alongside their properties, so either can be used to read them.
		/// </summary>
		public int					eventID_;
		public int EventID { get { return eventID_; } }
		internal int eventID { get { return eventID_; } }

		public byte[]				data_;
		public byte[] Data { get { return data_; } }
	}
}
