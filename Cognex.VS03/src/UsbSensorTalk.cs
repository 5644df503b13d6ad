// from http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dnwdm/html/usbcomplete.asp
// USBVIEW.EXE

namespace Cognex.VS03 {
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security;

using Cognex.Utilities;

/// <summary>
/// Connects a SensorTalk to a UsbStream and ties its lifetime to plug-and-play removal of the same
/// device. A removal event for that device, or a call to Dispose, unsubscribes from the manager and
/// disposes the stream.
/// </summary>
class UsbSensorTalk : SensorTalk, IDisposable {
	static internal EventHandler<DataEventArgs<ISensor>> DeviceArrived;
	static internal EventHandler<DataEventArgs<ISensor>> DeviceRemoved;

	public UsbSensorTalk(string device) {
		stream_ = new UsbStream(device);
		maxBufferSize_ = stream_.MaxBufferSize;
		// Integer division sets the buffer count from the stream's maximum buffer size; for
		// example, a maximum of 4096 gives 0x80000/4096 = 128 buffers.
		nBuffers_ = 0x80000/maxBufferSize_;
		Init();
		// If Reset throws, the stream is disposed before the exception is rethrown. The removal
		// handler is subscribed only after a successful reset.
		try {
			Reset();
		} catch(Exception) {
			stream_.Dispose();
			throw;
		}
		Manager.DeviceRemoved += new EventHandler<PlugAndPlayDeviceEventArgs>(this.OnDeviceRemoved);
	}

	static void OnDeviceArrived(Object sender, PlugAndPlayDeviceEventArgs e) {
		Trace.WriteLineIf(PlugAndPlayManager.PnpTraceSwitch.TraceInfo, String.Format(CultureInfo.InvariantCulture, "PnpDeviceArrival: {0}", e.DeviceName));
		try {
			// A device that cannot be opened raises FileNotFoundException, which is only traced,
			// so DeviceArrived is not raised for it.
			SensorTalk e2 = new UsbSensorTalk(e.DeviceName);
			if (DeviceArrived != null) DeviceArrived(null, new DataEventArgs<ISensor>(e2));
		} catch(FileNotFoundException) {
			Trace.WriteLineIf(PlugAndPlayManager.PnpTraceSwitch.TraceInfo, String.Format(CultureInfo.InvariantCulture, "PnpSerialStreamArrival Exception: {0}", e.DeviceName));
		}
	}
	void OnDeviceRemoved(Object sender, PlugAndPlayDeviceEventArgs e) {
		Trace.WriteLineIf(PlugAndPlayManager.PnpTraceSwitch.TraceVerbose, String.Format(CultureInfo.InvariantCulture, "PnpDeviceRemoval device {0} for Pnp arrival", e.DeviceName));
		UsbStream usbStream = stream_ as UsbStream;
		// The manager reports every removal, so only the instance whose stream has the same device
		// name reacts to it.
		if (usbStream.Device == e.DeviceName) {
			if (DeviceRemoved != null) DeviceRemoved(this, new DataEventArgs<ISensor>(this));
			PurgeCalls();
			Manager.DeviceRemoved -= new EventHandler<PlugAndPlayDeviceEventArgs>(this.OnDeviceRemoved);
			stream_.Dispose();
		}
	}
	internal static void Register() {
	}
	static PlugAndPlayManager Manager {
		get {return PlugAndPlayManager.Only
			(new Guid("DCA6AE10-77F8-4841-A327-43EAB9DBF97D"), @"\\?\USB#Vid_1447&Pid_0431");}
	}
	public void Dispose() {
		Manager.DeviceRemoved -= new EventHandler<PlugAndPlayDeviceEventArgs>(this.OnDeviceRemoved);
		stream_.Dispose();
		GC.SuppressFinalize(this);
	}
}
}
