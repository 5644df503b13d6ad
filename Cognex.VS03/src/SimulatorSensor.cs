/*
 * Wraps two native simulator objects behind ISensor. Each constructor gets raw storage from
 * NativeMethods.New and builds the sensor simulator in it first, because the checker simulator is
 * constructed from that pointer. It then runs InitSimulatorSensor. Dispose and Release both end in
 * ReleaseNative.
 */
using System;

using DriverInterface;
using Cognex.Windows.Forms;
using Cognex.Mathematics;
using Cognex.Utilities;
using Cognex.VS03Shared;

namespace
Cognex.VS03 {
public partial class
SimulatorSensor : ISensor, System.IDisposable
{
	unsafe CheckerSimulator*				checkerSim_;
	unsafe SensorSim*						sensorSim_;

	public unsafe SimulatorSensor(int productID, bool isIoboxPresent)
	{
		// If New returns null, the field is left null instead of throwing. If construction throws,
		// the storage is deleted and the exception is rethrown.
		SensorSim*	sensorSim = (SensorSim*)NativeMethods.New(360);
		try {
			if (sensorSim != null) {
				sensorSim_ = NativeMethods.ConstructSensorSim(sensorSim, productID);
			} else {
				sensorSim_ = null;
			}
		} catch {
			NativeMethods.Delete(sensorSim);
			throw;
		}

		CheckerSimulator*	checkerSim = (CheckerSimulator*)NativeMethods.New(4208);
		try {
			if (checkerSim != null) {
				checkerSim_ = NativeMethods.ConstructCheckerSimulator(checkerSim, sensorSim_, isIoboxPresent);
			} else {
				checkerSim_ = null;
			}
		} catch {
			NativeMethods.Delete(checkerSim);
			throw;
		}

		InitSimulatorSensor();
	}

	/// <summary>
	/// Same as the two-argument constructor, with isIoboxPresent passed as true.
	/// </summary>
	public unsafe SimulatorSensor(int productID)
	{
		SensorSim*	sensorSim = (SensorSim*)NativeMethods.New(360);
		try {
			if (sensorSim != null) {
				sensorSim_ = NativeMethods.ConstructSensorSim(sensorSim, productID);
			} else {
				sensorSim_ = null;
			}
		} catch {
			NativeMethods.Delete(sensorSim);
			throw;
		}

		CheckerSimulator*	checkerSim = (CheckerSimulator*)NativeMethods.New(4208);
		try {
			if (checkerSim != null) {
				checkerSim_ = NativeMethods.ConstructCheckerSimulator(checkerSim, sensorSim_, true);
			} else {
				checkerSim_ = null;
			}
		} catch {
			NativeMethods.Delete(checkerSim);
			throw;
		}

		InitSimulatorSensor();
	}

	void
	Release()
	{
		ReleaseNative();
	}

    public virtual void
    Reset()
    {
    }

	public virtual event EventHandler<SensorEventArgs>	SensorEvent;
	/// <summary>
	/// Copies the delegate to a local first, so a handler removed between the null check and the
	/// call cannot cause a null invocation.
	/// </summary>
	protected virtual void raise_SensorEvent(object value0, SensorEventArgs value1)
	{
		{
			EventHandler<SensorEventArgs>	eh = SensorEvent;
			if (eh != null) eh(value0, value1);
		}
	}

	/// <summary>
	/// Compressed maps to Rle and Uncompressed maps to Simple; any other value also falls back to
	/// Rle.
	/// </summary>
	static public ImageType
	ImageWrapperTypeToImageType(ImageWrapperType it)
	{
		switch (it) {
		case ImageWrapperType.Compressed:
			return ImageType.Rle;

		case ImageWrapperType.Uncompressed:
			return ImageType.Simple;
		}

		return ImageType.Rle;
	}

	protected virtual void Dispose(bool a)
	{
		if (false != a) {
			ReleaseNative();
		} else {
			ReleaseNative();
  		}
	}

	public void
	Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	static bool					inhibitOptimizations_ = true;
}
}
