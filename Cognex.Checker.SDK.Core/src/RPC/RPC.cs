/*
 * Declares the checker RPC contract and the enums that travel over it. ICheckerRPC lists the base
 * calls, and IChecker4GxRPC extends it with authentication, FTP coil, result stream, backup and
 * restore calls; both are marked as RPC interfaces. IRPCSender invokes calls by function name with
 * loose parameters. It splits by return kind: setters yield RPCCallResult, value-type getters
 * yield a nullable and reference-type getters a class instance.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Cognex.Checker.SDK.Core;

namespace Cognex.Checker.SDK.Core.RPC
{ 
  /// <summary>
  /// Values are explicit, from AuthOK = 0 to AuthUnknownError = 8.
  /// </summary>
  public enum AuthenticationResult
  { 
    AuthOK = 0,
    AuthAdminOK = 1,
    AuthUserOK = 2,
    AuthUserOKButSetup = 3,
    AuthViewerOK = 4,
    AuthViewerOKButSetup = 5,
    AuthBadPassword = 6,
    AuthAlreadyLoggedInUser = 7,
    AuthUnknownError = 8
  }

  /// <summary>
  /// Values count up from NormalBoot = 0 to MemoryExhaused = 6.
  /// </summary>
  public enum BootCause
  { 
    NormalBoot = 0,
    FlashBoot,
    WatchdogBoot,
    DoubleWatchdogBoot,
    FailSafeFlashBoot,
    HardWatchdogBoot,
    MemoryExhaused
  }

  /// <summary>
  /// Values count up from 0 to 6; they select a chatter stream in SetChatterStateByType and
  /// GetChatterStateByType.
  /// </summary>
  public enum ChatterType
  { 
    ChatterTypeJobChange = 0,
    ChatterTypeRetrain,
    ChatterTypeFreezeOn,
    ChatterTypeRunTimeImage,
    ChatterTypeStats,
    ChatterTypeIOStatus,
    ChatterTypeEncoder
  }

  [RPCInterface]
  interface IChecker4GxRPC : ICheckerRPC
  {
    /// <summary>
    /// Nullable, so a call can return no result at all rather than one of the enum values.
    /// </summary>
    AuthenticationResult? AuthenticateEx(string username, string password);
    OutputCoil GetFtpCoil();
    RPCCallResult SetFtpCoil(OutputCoil value);
    RPCCallResult EnableResultStream(bool enable);
    RPCCallResult StartBackup();
    RPCCallResult FinishBackup();
    string [] NextBackupFile();
    RPCCallResult StartRestore();
    RPCCallResult FinishRestore();
    RPCCallResult SaveNextRestoreFile(string[] restoreFileData);
  }

  [RPCInterface]
  interface ICheckerRPC
  {
    string GetFirmwareName();
    Version GetFirmwareVersion();
    NetworkConfiguration GetNetworkConfiguration();
    SessionInfo GetSessionInfo();
    RPCCallResult StartSession(SessionInfo info);
    RPCCallResult EndSession();
    RPCCallResult SetPeerType(int type); 
    string GetCheckerName();
    RPCCallResult StreamImagesMode(int framesPerSecond);
    RPCCallResult SetChatterEnable(bool value);
    bool? GetChatterEnable();
    bool? GetSDKSupported();
    RPCCallResult Reboot();
    RPCCallResult SetChatterStateByType(ChatterType typ, bool value);
    bool? GetChatterStateByType(ChatterType typ);
    RPCCallResult SetRunTimeImageInterval(int value);
    RPCCallResult StandByModeEx(int priority);
    SystemConfiguration GetSystemConfiguration();
    string [] GetJobs();
    ApplicationState GetApplicationState();
    GadgetConfig GetGadgetConfig(string fileName);
    WhiteBalance GetWhiteBalance();
    OutputCoil GetJobRunTimeDisplayCoil();
    RPCCallResult SetJobRunTimeDisplayCoil(OutputCoil value);
    OutputCoil GetJobRunTimeRecordCoil();
    RPCCallResult SetJobRunTimeRecordCoil(OutputCoil value);
    RunTimeRecordMode? GetJobRunTimeRecordMode();
    RPCCallResult SetJobRunTimeRecordMode(RunTimeRecordMode value);
    OutputCoil GetJobRunTimeFreezeOnCoil();
    RPCCallResult SetJobRunTimeFreezeOnCoil(OutputCoil value);
    OutputCoil GetLiveRunTimeDisplayCoil();
    /// <summary>
    /// Unlike the other setters, this one takes a jobChangeCount and returns bool? instead of
    /// RPCCallResult.
    /// </summary>
    bool? SetLiveRunTimeDisplayCoil(OutputCoil value, int jobChangeCount);
  }

  interface IRPCSender
  {
    RPCCallResult InvokeSetter(string funcName, params object[] p);
    /// <summary>
    /// The methods are split because Nullable&lt;N&gt; needs a struct constraint while
    /// Invoke&lt;T&gt; needs class; one generic cannot express both.
    /// </summary>
    N? InvokeNullable<N>(string funcName, params object[] p)
      where N : struct;
    T Invoke<T>(string funcName, params object[] p) where T : class;

    ICheckerCommServices CommService { get; }
  }

  /// <summary>
  /// Lets a type supply its own XML reading and writing; ReadXml returns an untyped object for the
  /// caller to cast.
  /// </summary>
  public interface IXmlSerializationSurrogate
  { 
    object ReadXml(XmlReader reader);
    void WriteXml(object obj, XmlWriter writer);
  }

  public enum OperatingCategory
  {
    NullCategory,
    StandByCategory,
    StreamImagesCategory,
    ProcessCategory,
    PLCInitiatedStandByCategory
  }

  public enum OutputCoilType
  { 
    OutputCoilNull,
    OutputCoilPartDetect,
    OutputCoilAllPass,
    OutputCoilNotAllPass,
    /// <summary>
    /// Job creates OutputCoilCustom events for each ladder-logic rung coil.
    /// </summary>
    OutputCoilCustom
  }

  public enum ProcessorType
  { 
    UnknownProcessor = 0,
    Blackfin531,
    Blackfin532,
    Blackfin561
  }

  enum RPCCallResult
  { 
    /// <summary>
    /// Only two outcomes exist, Failed = -1 and Success = 0.
    /// </summary>
    Failed = -1,
    Success = 0
  }

  public enum RunTimeRecordMode
  {
    MostRecent,
    MostMarginal,
    NoRecording
  }
}
