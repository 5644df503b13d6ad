using System;

namespace
Cognex.VS03 {

/// <summary>001's CheckerEventArgs under 005's name.</summary>
public class
SensorEventArgs : Cognex.Checker.SDK.Core.CheckerEventArgs
{
	public SensorEventArgs(int eventID, byte[] data) : base(eventID, data)
	{
	}
}

}
