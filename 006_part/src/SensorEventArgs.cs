using System;

namespace
Cognex.VS03 {

public class
SensorEventArgs : EventArgs
{
	public SensorEventArgs(int eventID, byte[] data)
	{
		eventID_ = eventID;

		data_ = data;
	}

	/// <summary>
	/// The fields stay public alongside their properties, so either can be used to read them.
	/// </summary>
	public int					eventID_;
	public int EventID { get { return eventID_; } }

	public byte[]				data_;
	public byte[] Data { get { return data_; } }
}

}
