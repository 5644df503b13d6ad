/*
 * Declares the public contract for a connected checker. IChecker covers events, job selection,
 * acquisition settings, login state and connection. IChecker4Gx adds connection-reopen and
 * stealing events, backup, restore and firmware upload. The enums that follow give several names
 * to one value, so that different parts of the user interface can use their own names. The
 * delegates give the signatures for the login-finished, refresh and value-changed callbacks.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

using Cognex.Checker.SDK.Utilities;
using Cognex.Checker.SDK.Core.RPC;

namespace Cognex.Checker.SDK.Core
{
  public interface IChecker : IDisposable
  {
    #region events
    event EventHandler<ImageAcquiredEventArgs>    ImageAcquired;
    event EventHandler<ResultDataEventArgs>       ResultDataEvent;
    event EventHandler<ProductionStatsEventArgs>  OnProductionStats;
    event EventHandler<LoginInfo>                 AuthenticationNeeded ;
    /// <summary>
    /// Uses the LoginFinished delegate declared below, so handlers receive a LoginResult instead of
    /// EventArgs.
    /// </summary>
    event LoginFinished                           LoginFinished;
	  #endregion events

    #region properties
    string Name { get; }
    bool IsColor { get; }
    string FirmwareName { get; }
    Version FirmwareVersion { get; }
    /// <summary>
    /// Jobs are exposed both as an array and as a read-only collection. Either can be read, and
    /// JobByName and JobBySlot look up a single job.
    /// </summary>
    Job[] JobsArray { get; }
    System.Collections.ObjectModel.ReadOnlyCollection<Job> Jobs { get; }
    Job CurrentJob { get; }

    Job JobByName(string name);
    Job JobBySlot(int slot);
    bool ChangeJob(Job job);


    uint FrameRate { get; set; }
    bool ImageStream { get; set; }
    double[] GainValues { get;  }

    AcquisitionEvent DisplayOn { get; set; }
    AcquisitionEvent RuntimeRecording { get; set; }
    RunTimeRecordMode RuntimeRecordingMode { get; set; }
    AcquisitionEvent FreezeOn { get; set; }
    
    LoggedIn LoggedIn { get; }
    ProductionStats ProductionStats { get; }
    ResultDataEventArgs Sensors { get; }

    bool Online { get; }
    bool ActiveConnection { get; }

    DeviceToken Token { get; }

    #endregion

    bool Connect();
    /// <summary>
    /// The overload without arguments takes no login details, whereas this one passes a LoginInfo
    /// and an autoSteal flag.
    /// </summary>
    bool Connect(LoginInfo info, bool autoSteal);

    void Disconnect();


    void Reboot();
  }

  /// <summary>
  /// Inherits both IGFFPFeatures and IChecker, so any implementer must supply both contracts.
  /// </summary>
  public interface IChecker4Gx : IGFFPFeatures, IChecker
  {
    #region events
    event EventHandler ActiveConnectionStarted;
    event EventHandler ActiveConnectionFinished;
    
    event EventHandler ConnectionLost;
    event EventHandler ConnectionReopenStarted;

    event EventHandler ConnectionReopenAttemptFailed;
    event EventHandler ConnectionReopened;

    event EventHandler ConnectionReopenFailed;

    event EventHandler<StealingInfo> Stealing;
    event EventHandler Stealed;
    #endregion events

    /// <summary>
    /// Backup, Restore and UploadFirmware report their outcome as a Boolean, unlike the void
    /// Reboot.
    /// </summary>
    Boolean Backup(String backupDirectory);
    Boolean Restore(String restoreDirectory);
    Boolean UploadFirmware(Stream stream);
    bool ResultStreamEnabled { get; set; }
    string MacAddress { get; }
    bool Reopening { get; }
    bool ConnectionReopenEnabled { get; set; }
    AcquisitionEvent FtpTransfer { get; set; }

    /// <summary>
    /// Unlike ChangeJob, this returns nothing, so the caller gets no result from the call itself.
    /// </summary>
    void ChangeJobAsync(Job job);
  }

  #region types
  public enum DeviceType
  {
    Checker
  }

  public enum TransportType
  {
    USB,
    Ethernet
  }
  
  public enum AcquiredImageType
  {
    RecordedImage,
    TimedStreamedImage,
    TriggeredStreamedImage,
    RunTimeImage
  }

  public enum DiscoveryResult
  {
    Found,
    NotFound,
    NotSupportedChecker,
    /// <summary>
    /// SuccessfullyDiscovered and Found both equal 0, so code cannot tell them apart.
    /// </summary>
    SuccessfullyDiscovered = Found
  }

  public enum LoggedIn
  {
    Nobody,
    Admin,
    User,
    /// <summary>
    /// Engineer equals Admin (1) and Operator equals User (2). Comparisons treat each pair as the
    /// same value, and ToString may print either name.
    /// </summary>
    Engineer = Admin,
    Operator = User
  }

  public enum LoginResult
  {
    OKAdmin,
    OKUser,
    Cancelled,
    WrongUserOrPassword,
    UserCannotBeInSetup,
    HaveNotStolen,
    StealingNotAllowed,
    CancelledByCommunicationError,
    OKViewer,
    ViewerCannotBeInSetup
  }

  /// <summary>
  /// Flags can be combined. For example, a found, passing round gadget is Pass | Found | Circle,
  /// which is 7.
  /// </summary>
  [Flags]
  public enum SensorDataFlag
  {
    Pass = 0x01,
    Found = 0x02,
    Circle = 0x04
  }

  /// <summary>SensorDataFlag values under the names the user interface reads.</summary>
  public static class SensorFlags
  {
    public const SensorDataFlag IsRoundGadget = SensorDataFlag.Circle;
  }

  public static class GadgetResult
  {
    public const SensorDataFlag Pass = SensorDataFlag.Pass;
    public const SensorDataFlag Found = SensorDataFlag.Found;
  }

  public enum ConnectionReopenResult 
  {
    Failed, 
    Reopened
  }

  public delegate void LoginFinished(object sender, LoginResult status);
  public delegate void DataRefresh(object sender);
  public delegate void ValueChanged(object sender, uint changedTo);

  public enum GadgetDetectorType
  {
    eUnknownDetector,
    ePartFinderDetector,
    eContrastDetector,
    eBrightnessDetector,
    ePatternPresenceDetector,
    eEdgePresenceDetector,
    eWidthMeasurementDetector,
    eHeightMeasurementDetector,
    eDiameterMeasurementDetector,
    ePatternPositionDetector,
    eAreaPositionDetector,
    eEdgePositionDetector,
    eColorDetector,

    // the names the user interface draws by
    PartFinder = ePartFinderDetector,
    /// <summary>
    /// RectangleFinder is eColorDetector (12). No alias ties it to a name containing "Rectangle".
    /// </summary>
    RectangleFinder = eColorDetector,
    CircleFinder = eBrightnessDetector,
    CirclePositionFinder = ePatternPresenceDetector,
    LineFinder = eContrastDetector,
    EdgeFinder = eEdgePresenceDetector,
    HeightFinder = eHeightMeasurementDetector,
    WidthFinder = eWidthMeasurementDetector,
    DiameterFinder = eDiameterMeasurementDetector,
    LocatePattern = ePatternPositionDetector,
    LocateEdge = eEdgePositionDetector,
    LocateArea = eAreaPositionDetector,

    // the names the user interface picks icons by
    PatternPosition = ePatternPositionDetector,
    WidthDetector = eBrightnessDetector,
    ContrastDetector = eContrastDetector,
    EdgeDetector = eEdgePresenceDetector,
    EdgePositionDetector = eEdgePositionDetector,
    BlobDetector = eAreaPositionDetector,
    ColorDetector = eColorDetector,
  }
  #endregion types
}
