/*
 * Declares the internal contracts for finding checkers and talking to them, along with the message
 * identifiers, wire headers and small enums they share. The discovery service reports devices as
 * they appear, disappear or reconnect. The comm service carries raw byte exchanges, opens sessions
 * and exposes the GFFP channel.
 */
using System;
using System.Text;

using Cognex.Checker.SDK.Utilities;
using Cognex.Checker.SDK.Core.RPC;

namespace Cognex.Checker.SDK.Core
{
  #region internals

  internal interface ICheckerDiscoveryService : IDisposable
  {
    /// <summary>
    /// Found carries the token together with its talk object; Lost and ConnectionReopened carry
    /// only the token.
    /// </summary>
    event EventHandler<DataEventArgs<TokenTalkPair>>      Found;
    event EventHandler<DataEventArgs<DeviceToken>>        Lost;
    event EventHandler<DataEventArgs<DeviceToken>>        ConnectionReopened;
    void Start();
  }

  internal interface ICheckerCommServices : IDisposable
  {
    event EventHandler<CheckerEventArgs>      CheckerEvent;

    /// <summary>
    /// Takes a whole request as bytes and returns the reply as bytes, a synchronous request/reply
    /// shape.
    /// </summary>
    byte[] send(byte[] data);

    SessionInfo NewSession(string userName);

    IGFFP GFFP { get; }
  }

  /// <summary>
  /// Values count up from PingID = 1, so DiscreteXmlID is 11; inserting or reordering members
  /// shifts every later value.
  /// </summary>
  enum CheckerMessageID
  {
    PingID = 1,
    AcquireID,
    XmlID,
    DownloadID,
    FlashID,
    FlashIDUnsafe,
    FlashWithHashID,
    FlashWithHashIDUnsafe,
    SDKXmlID,
    FFPRpcID,
    DiscreteXmlID,
  }

  /// <summary>
  /// Values are explicit and fall into two negative ranges, -1 to -8 and -1000 to -1007.
  /// </summary>
  public enum CheckMateEventID
  {
    CheckResultDataID = -1007,
    CheckMateOutputFiredID = -1006,
    CheckMateFreezeOnTrippedID = -1005,
    CheckMateAcquiredImageID = -1004,
    CheckMateEncoderCountID = -1003,
    CheckMateRetrainedID = -1002,
    CheckMateExceptionID = -1001,
    CheckMateJobChangedID = -1000,
    CheckMateStealedID = -8,
    CheckMateToolExecTimeStatsID = -7,
    CheckMateFtpStatesID = -6,
    CheckMateRetrainRequestID = -5,
    CheckMateOutputStatesID = -4,
    CheckMateInputStatesID = -3,
    CheckMateContinuousStatsID = -2,
    CheckMateProductionStatsID = -1
  }

  public struct HostMessageHeader
  {
    public int ID;
    public int SequenceNumber;
    public int Length; // Length of data without this header and header/ID are fixed part
    public int HeaderLength; // header fixed part
  };

  public struct CheckerMessageHeader
  {
    public int SequenceNumber;
    public UInt32 CycleCountLow;
    public UInt32 CycleCountHigh;
    public int Length; // Length of data without this header and ChatterStat fixed part
  };

  enum PublishCommand
  {
    Found,
    Lost
  }

  enum IO
  {
    Input,
    Output
  }

  internal delegate void BitFieldSetter(object sender);
  internal delegate uint ByteBitConverter(uint val);

  enum CommandSource
  {
    Firmware,
    Discrete,
    Encoder,
    FFP,
    SetupToolXml,
    SDKXml,

    /// <summary>
    /// Invalid is pinned at 0xff (255), well past the implicit values 0 to 5 of the members above
    /// it.
    /// </summary>
    Invalid = 0xff,
  };

  enum ModelEnum {
	CheckerDefault = 0,
	Checker4GX,
	Checker4G1,
	Checker4G7,
	Checker4G7X,
	Checker4G7S,
	Checker4G7C,

	/// <summary>
	/// Unknown is 7 and XACTV follows it as 8, so a model inserted before Unknown would renumber
	/// both.
	/// </summary>
	Unknown,		// For internal use by SDK only!!
	XACTV
};
  #endregion internals
}
