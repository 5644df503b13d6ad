/*
 * Declares the public feature surface over the GFFP bit interface. Writable control flags and a
 * job number sit alongside read-only status flags, input and output bit fields and two uint
 * identifiers. Each single-bit status has three events: a change event, one for going to 1 and one
 * for going to 0. The non-bit values Output, AcquisitionID and InspectionID get only a change
 * event. Online has all three events but no property; the writable side of that state is
 * SetOffline.
 */
using Cognex.Checker.SDK.Utilities;

namespace Cognex.Checker.SDK.Core
{
  #region interface

  public interface IGFFPFeatures
  {
    // writing
    bool SetOffline { get; set; }
    /// <summary>
    /// JobNumber is a byte, so only values 0 to 255 can be expressed.
    /// </summary>
    bool JobChange { get; set; }
    byte JobNumber { get; set; }
    bool Trigger { get; set; }
    bool TriggerEnable { get; set; }
    bool BufferResultEnable { get; set; }
    bool ResultAvailableAck { get; set; }
    bool Retrain { get; set; }
    bool LightOff { get; set; }

    BitField Input { get; }

    // read-only properties
    bool GeneralFault { get; }
    /// <summary>
    /// Get-only on the interface; callers observe these flags and cannot write them.
    /// </summary>
    bool JobLoadComplete { get; }
    bool JobLoadFailed { get; }
    bool Observer { get; }
    bool TriggerReady { get; }
    bool TriggerAck { get; }
    bool Acquiring { get; }
    bool MissedAcq { get; }
    bool PartDetect { get; }
    bool Inspecting { get; }
    bool InspectionCompleteToggle { get; }
    bool ResultBufferOverrun { get; }
    bool ResultsAvailable { get; }
    bool AnyFail { get; }
    bool AllPass { get; }
    BitField Output { get; }
    bool RetrainComplete { get; }
    bool RetrainFailed { get; }
    /// <summary>
    /// These are uint counters rather than bits, so they have change events but no Set or Cleared
    /// pair.
    /// </summary>
    uint AcquisitionID { get; }
    uint InspectionID { get; }

    /// <summary>
    /// These two methods have no parameters or results; any batching of writes between them is left
    /// to the implementation.
    /// </summary>
    void StartCollectingCommands();
    void SendCollectedCommands();

    #region events
    // value switched
    event DataRefresh DataRefreshed;
    /// <summary>
    /// There are 21 change events: the 18 single-bit states that also have Set and Cleared events,
    /// plus Output, AcquisitionId and InspectionId.
    /// </summary>
    event ValueChanged GeneralFaultChanged;
    event ValueChanged OnlineChanged;
    event ValueChanged ObserverChanged;
    event ValueChanged JobLoadCompleteChanged;
    event ValueChanged JobLoadFailedChanged;
    event ValueChanged TriggerReadyChanged;
    event ValueChanged TriggerAckChanged;
    event ValueChanged AcquiringChanged;
    event ValueChanged MissedAcqChanged;
    event ValueChanged PartDetectChanged;
    event ValueChanged InspectingChanged;
    event ValueChanged InspectionCompleteToggleChanged;
    event ValueChanged ResultBufferOverrunChanged;
    event ValueChanged ResultsAvailableChanged;
    event ValueChanged AnyFailChanged;
    event ValueChanged AllPassChanged;
    event ValueChanged OutputChanged;
    event ValueChanged RetrainCompleteChanged;
    event ValueChanged RetrainFailedChanged;
    event ValueChanged AcquisitionIdChanged;
    event ValueChanged InspectionIdChanged;

    // raised when bit go to 1
    event DataRefresh GeneralFaultSet;
    /// <summary>
    /// The 18 Set events match the Cleared list below name for name, so a rising and a falling
    /// handler can be attached for each bit.
    /// </summary>
    event DataRefresh OnlineSet;
    event DataRefresh ObserverSet;
    event DataRefresh JobLoadCompleteSet;
    event DataRefresh JobLoadFailedSet;
    event DataRefresh TriggerReadySet;
    event DataRefresh TriggerAckSet;
    event DataRefresh AcquiringSet;
    event DataRefresh MissedAcqSet;
    event DataRefresh PartDetectSet;
    event DataRefresh InspectingSet;
    event DataRefresh InspectionCompleteToggleSet;
    event DataRefresh ResultBufferOverrunSet;
    event DataRefresh ResultsAvailableSet;
    event DataRefresh AnyFailSet;
    event DataRefresh AllPassSet;
    event DataRefresh RetrainCompleteSet;
    event DataRefresh RetrainFailedSet;

    // raised when bit go to 0
    event DataRefresh GeneralFaultCleared;
    /// <summary>
    /// Each of these uses the parameterless-style DataRefresh delegate, unlike the ValueChanged
    /// change events, so handlers learn only that the bit fell.
    /// </summary>
    event DataRefresh OnlineCleared;
    event DataRefresh ObserverCleared;
    event DataRefresh JobLoadCompleteCleared;
    event DataRefresh JobLoadFailedCleared;
    event DataRefresh TriggerReadyCleared;
    event DataRefresh TriggerAckCleared;
    event DataRefresh AcquiringCleared;
    event DataRefresh MissedAcqCleared;
    event DataRefresh PartDetectCleared;
    event DataRefresh InspectingCleared;
    event DataRefresh InspectionCompleteToggleCleared;
    event DataRefresh ResultBufferOverrunCleared;
    event DataRefresh ResultsAvailableCleared;
    event DataRefresh AnyFailCleared;
    event DataRefresh AllPassCleared;
    event DataRefresh RetrainCompleteCleared;
    event DataRefresh RetrainFailedCleared;

    #endregion events
  }
  #endregion interface
}
