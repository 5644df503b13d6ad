/*
 * Turns the raw bodies of device events into typed event arguments. Each constructor first checks
 * that the byte array is long enough, then reads sequentially laid-out structs from its start.
 * Image events keep the whole body and expose only the header fields. Result events copy a counted
 * run of SensorData records that follows their header. Production statistics are read as one
 * record.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Cognex.Checker.SDK.Utilities;

namespace Cognex.Checker.SDK.Core
{
  /// <summary>Header at the front of an acquired image event; the pixels (8 bit) follow it.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct AcquiredImageHeader
  {
    public int Width;
    public int Height;
    public AcquiredImageType ImageType;
  }

  public class ImageAcquiredEventArgs : EventArgs
  {
    private readonly byte[] data_;
    private readonly AcquiredImageHeader header_;

    internal ImageAcquiredEventArgs(CheckerEventArgs args)
    {
      // Rejects a null or too-short body before BytesToStruct reads the header from it.
      if (args.Data == null || args.Data.Length < ImageDataOffset)
        throw new ArgumentException("Image data is shorter than its header.", "args");
      data_ = args.Data;
      header_ = Conversion.BytesToStruct<AcquiredImageHeader>(data_);
    }

    /// <summary>The whole event body, header included; the pixels start at ImageDataOffset.</summary>
    public byte[] ImageData { get { return data_; } }
    /// <summary>
    /// This is the marshaled header size, so the pixels begin right after Width, Height and
    /// ImageType in ImageData.
    /// </summary>
    public int ImageDataOffset { get { return Marshal.SizeOf(typeof(AcquiredImageHeader)); } }
    public Size ImageSize { get { return new Size(header_.Width, header_.Height); } }
    public AcquiredImageType ImageType { get { return header_.ImageType; } }
  }

  /// <summary>Header at the front of a result data event; NumOfSensors SensorData records follow it.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct ResultDataHeader
  {
    public int NumOfSensors;
  }

  /// <summary>The result of one sensor (gadget) of the job.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct SensorData
  {
    public GadgetDetectorType Type;
    public SensorDataFlag Flags;
    public int SensorCenterX, SensorCenterY, SensorWidth, SensorHeight, SensorAngle;
    public int FeatureCenterX, FeatureCenterY, FeatureWidth, FeatureHeight, FeatureAngle;
  }

  public class ResultDataEventArgs : EventArgs
  {
    private readonly ResultDataHeader header_;
    private readonly SensorData[] sensors_;

    internal unsafe ResultDataEventArgs(CheckerEventArgs args)
    {
      // Marshaled sizes of the header and of one record. The body must hold hdr + NumOfSensors *
      // rec bytes, so a count of 3 needs hdr + 3 * rec.
      int hdr = Marshal.SizeOf(typeof(ResultDataHeader)), rec = Marshal.SizeOf(typeof(SensorData));
      if (args.Data == null || args.Data.Length < hdr)
        throw new ArgumentException("Result data is shorter than its header.", "args");
      header_ = Conversion.BytesToStruct<ResultDataHeader>(args.Data);
      // A negative count, or a body too short for the counted records, is rejected before any
      // pointer read.
      if (header_.NumOfSensors < 0 || args.Data.Length < hdr + header_.NumOfSensors * rec)
        throw new ArgumentException("Result data is shorter than its sensor records.", "args");
      sensors_ = new SensorData[header_.NumOfSensors];
      // Pins the array so each record can be copied straight out of it at offset hdr + i * rec.
      fixed (byte* p = args.Data)
        for (int i = 0; i < sensors_.Length; i++)
          sensors_[i] = *(SensorData*)(p + hdr + i * rec);
    }

    public ResultDataHeader ResultDataHeader { get { return header_; } }
    public SensorData[] SensorData { get { return sensors_; } }
  }

  /// <summary>Counts of the production statistics event.</summary>
  [StructLayout(LayoutKind.Sequential)]
  public struct ProductionStats
  {
    public int Inspections;
    public int Passes;
    public int Fails;
    public int Missed;
  }

  public class ProductionStatsEventArgs : EventArgs
  {
    private readonly ProductionStats stats_;

    internal ProductionStatsEventArgs(CheckerEventArgs args)
    {
      // The body must hold at least one full ProductionStats record; any bytes past it are
      // ignored.
      if (args.Data == null || args.Data.Length < Marshal.SizeOf(typeof(ProductionStats)))
        throw new ArgumentException("Production statistics are shorter than their record.", "args");
      stats_ = Conversion.BytesToStruct<ProductionStats>(args.Data);
    }

    public ProductionStats Stats { get { return stats_; } }
  }
}
