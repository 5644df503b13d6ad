/*
 * Serializable data holders for data passed between host and sensor: sensor configuration,
 * application state, flash file listings, acquisition and illumination settings, FTP export
 * settings, result output ordering and job compatibility. Each derives from XmlSerializable and
 * exposes public fields with a parameterless constructor. Several nest others:
 * SensorFileVersionInfo holds a Creator and a CompatibleVersions, JobCompatibilityInfo holds a
 * SensorFileVersionInfo and a NumberOfOutputs, FtpConnectionConfig owns an FtpFilenameConfig, and
 * SensorMeterOutputConfig holds an array of PositionOfSensorMeter. Types that define == compare
 * field by field and hand nested comparisons to the nested type's own operator. Their static Copy
 * methods write a source's fields into an existing target instead of creating a new object.
 */
namespace Cognex.VS03
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using Cognex.Utilities;
  using Cognex.AcquireShared;
  using Cognex.VS03Shared;
  using System.Xml.Serialization;
  using System.Net;
  using BootCause = Cognex.Checker.SDK.Core.RPC.BootCause;
  using OperatingCategory = Cognex.Checker.SDK.Core.RPC.OperatingCategory;
  using ProcessorType = Cognex.Checker.SDK.Core.RPC.ProcessorType;


  /// <summary>
  /// The GadgetConfig class encapsulates the desired state of a Gadget.
  /// 
  /// It is important to be able to express a complete description of a
  /// Gadget's state using a single object that describes that state. The
  /// generalized notion of this is covered well by the Fowler and Scott
  /// UML Distilled book in section 5.6. The idea works well to create
  /// an object that can be serialized, sent to another computer and used
  /// to create a Gadget Or determine whether an existing Gadget has an
  /// configuration that matches.
  /// 
  /// Presently, it is used when Gadget properties require state information
  /// to be saved in the sensor file, but are not Parameters. Examples are
  /// the MinimumContrast, MinimumArea and MinimumContrastMode properties of
  /// PartFinder. Utilizing XMLSerialization is then used to store the state
  /// information in the sensor file. The Factory method for a Gadget
  /// that can use configuration now generally has a GadgetConfigObject
  /// parameter to initialize its state.
  /// 
  /// </summary>
  public
  sealed
  class GadgetConfig :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    GadgetConfig()
    {
    }

    /// <summary>
    /// The only field, so a GadgetConfig's whole state is this one number; it is 0 after the
    /// parameterless constructor.
    /// </summary>
    public int tag;
  }


  /// <summary>
  /// SensorFileVersionInfo provides version compatibility information for job, safe-load.xml
  /// and diagnostics files running on VS04x devices.
  /// 
  /// Creator contains the name and firmware version of the SensorExplorer software that actually
  /// wrote the file.
  /// </summary>
  public 
  sealed
  class SensorFileVersionInfo :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    SensorFileVersionInfo()
    {
    }
    
    /// <summary>
    /// Both references stay null after construction, because the constructor sets nothing; code
    /// reading a fresh or partly filled instance must check them first.
    /// </summary>
    public Creator Creator;
    public CompatibleVersions ReadabilityFirmwareVersions;
  }


  /// <summary>
  /// Creator identifies the program that generated a persistent entity.
  /// 
  /// name is an ASCII string identifier that describes a program or other
  /// agency that generated a sensor file or other persistent manifestation
  /// of a sensor's configuration.
  /// 
  /// version is the firmware version number of the agency named in the name field.
  /// </summary>
  public
  sealed
  class Creator :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    Creator()
    {
    }

    /// <summary>
    /// Name and Version are both null until assigned.
    /// </summary>
    public string Name;
    public System.Version Version;
  }

  /// <summary>
  /// CompatibleVersions identifies the minimum firmware version range for software
  /// that needs to process a persistent artifact.
  /// </summary>
  public
  sealed
  class CompatibleVersions:
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    CompatibleVersions()
    {
    }

    /// <summary>
    /// partial constant, used internally as min field of struct SensibilityVersionRangeRec.
    /// </summary>
    public System.Version Partial;

    /// <summary>
    ///  full constant, used internally as max field of struct SensibilityVersionRangeRec.
    /// </summary>
    public System.Version Full;
  }

  /// <summary>
  /// The LoadInfo structure groups information read from a load file together.
  /// </summary>
  public
  sealed
  class LoadInfo :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    LoadInfo()
    {

    }

    /// <summary>
    /// Attributes and ModTime are stored as raw numbers, with no unit or encoding applied here;
    /// FileContents holds the file text as a string.
    /// </summary>
    public int                  Attributes;
    public long                 ModTime;
    public string               FileContents;
  }


  /// <summary>
  /// The FlashDirectoryEntry structure contains the information in
  /// the file system about each file.
  /// </summary>
  public
  sealed
  class FlashDirectoryEntry :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    FlashDirectoryEntry()
    {

    }

    /// <summary>
    /// Fields are stored exactly as received; this class checks nothing, so Length may be any int
    /// value, including negative.
    /// </summary>
    public int Length;
    public int Attributes;
    public long ModTime;
    public string Name;
  }


  /// <summary>
  /// FlashFileSystemCapacity structure describes the capacity 
  /// of the file system on the sensor.
  /// </summary>
  public
  sealed
  class FlashFileSystemCapacity: 
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    FlashFileSystemCapacity()
    {

    }

    /// <summary>
    /// The four counts are independent fields; nothing here enforces that Free, Used and Bad add up
    /// to Total.
    /// </summary>
    public long Total;
    public long Free;
    public long Used;
    public long Bad;
  }


  /// <summary>
  /// The PartFinderModelData structure indicates whether selected pattern parameters 
  /// obtained from the sensor are within a safe range. The primary purpose for
  /// packaging this information was to minimize the number of Ethernet
  /// transactions for the firmware to prepare and transmit relevant
  /// data to the GUI. Using that data, the GUI could assess whether
  /// the data are safe.
  /// </summary>
  public
  sealed
  class PartFinderModelData :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    PartFinderModelData()
    {
    }

    /// <summary>
    /// All three flags default to false, so an instance that was never filled reports every check
    /// as not ok.
    /// </summary>
    public bool ContrastOk;
    public bool DirInfoXOk;
    public bool DirInfoYOk;
  };


  /// <summary>
  /// This structure describes a range of camera to object distances
  /// determined by the sensor optics.
  /// </summary>
  [Serializable()]
  public
  sealed
  class DofRange :
    XmlSerializable
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public
    DofRange()
    {
      // The default range has zero width at 0, the same as DofRange(0, 0).
      min = max = 0;
    }


    /// <summary>
    /// Constructor.
    /// </summary>
    public
    DofRange(
      double minVal,
      double maxVal
    )
    {
      min = minVal;
      max = maxVal;
    }


    /// <summary>
    /// This is an overload taking DofRange, not an override of Equals(object), so
    /// Object.Equals(object) and GetHashCode keep reference semantics. The comparison uses exact
    /// double equality: a bound computed as 0.1 + 0.2 does not equal one stored as 0.3.
    /// </summary>
    public
    bool
    Equals(
      DofRange other
    )
    {
      return other.min == min && other.max == max;
    }


    public double min;
    public double max;
  }


  /// <summary>
  /// This structure describes a range of double values.
  /// </summary>
  [Serializable()]
  public
  sealed
  class RangeD :
    XmlSerializable
  {
    /// <summary>
    /// Default constructor.
    /// </summary>
    public
    RangeD()
    {
      min = max = 0;
    }


    /// <summary>
    /// Constructor.
    /// </summary>
    public
    RangeD(
      double minVal,
      double maxVal
    )
    {
      min = minVal;
      max = maxVal;
    }


    /// <summary>
    /// Same exact, field-by-field comparison as DofRange.Equals; it is an overload, so equality
    /// through object references and hashing is unaffected.
    /// </summary>
    public
    bool
    Equals(
      RangeD other
    )
    {
      return other.min == min && other.max == max;
    }

    public double min;
    public double max;
  }



  /// <summary>
  /// The DetectorDescription structure communicates gadget type name 
  /// and description from sensor to host in response to kGetDetectors.
  /// </summary>
  public
  sealed
  class DetectorDescription :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public 
    DetectorDescription()
    {

    }

    public string Name;      ///< Gadget type name, e.g. "Blob", "Edge", etc.
    public string TypeName;  ///< Description not used in Dot.NET
  }


  /// <summary>
  /// The OperatingMode2 structure
  /// provides a container for the OperatingMode state.
  /// It supersedes the use of OperatingMode, which combined acquire mode and 
  /// run mode into a single flag. 
  ///
  /// In general, the processor isn't planning to change the operating mode of the sensor and
  /// the Iris GUI application cannot change the operating mode of the sensor.  Instead, the 
  /// operating mode is determined by inputs to the device: the state of the mode/run switch 
  /// and the existence (or not) of an IO-Box.
  /// 
  /// Legacy Consideration:
  /// It is possible to build a compound entity (structure or XmlSerializable) that has 
  /// OperatingMode and the run-mode expressed as separate elements within the entity.
  /// It's rather tedious to do so, and if the combination of OperatingMode and run
  /// mode expressed inside a single structure is necessary
  /// for this move-forward compatibility, then constructing a compound
  /// structure is our second option. OperatingMode2 is basically that.
  /// </summary>
  public
  sealed
  class
  OperatingMode2 :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public 
    OperatingMode2()
    {
    }

    public OperatingCategory Category;    ///< The general operating mode of the sensor.
    public bool Production;  ///< True if sensor is configured as a production sensor. False if the sensor is configured as a developer sensor.
  }


  /// <summary>
  /// The SystemConfiguration structure contains all configuration information for a sensor.
  /// The structure is useful for comparing sensors to determine whether
  /// the configurations and persistent storage are identical.
  /// 
  /// Note that at present the boot cause and sensor standby states are NOT
  /// included in this structure.
  /// </summary>
  public
  sealed
  class SystemConfiguration :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    SystemConfiguration()
    {

    }

    public string                  SerialNumber;              ///< Unique serial number issued to each unit
    public System.Version          FirmwareVersion;           ///< Contains the same version as returned from ppcCommand.getPpcFirmwareVersion()
    public System.Version          ReadabilityFileVersionPartial;        ///< Unused now.
    public System.Version          ReadabilityFileVersionFull;        ///< Unused now.
    public System.Version          PostVersion;               ///< The sensor record that POST was current on.
    public string[]                ManufacturingInfo;         ///< Each string contains a pair of the form name=value. Defined names (none as yet) are the Synergy item# and config#. Backed by sensor file.
    public int                     BlackfinClockRate;         ///< Speed of its microprocessor.
    public bool                    IoBoxPresent;              ///< A feature that doesn't exist ... yet
    public Size                    AcquiredImageSize;         ///< Size of the acquired image from the Blackfin
    public int[]                   Capabilities;              ///< Array of CapabilityEnum enumerants, see also CreatorCapabilities
    public NumberOfOutputs         NoOfOutputs;               ///< Number (and composition) of real/virtual outputs available
    public WhiteBalance            WhiteBalance;              ///< White balance data

    public string postRev;         ///< Revision number for final flash
    public string appRev;          ///< Revision number for flash app image
    public string fpgaRev;         ///< Revision number for FPGA
    public string sensorSiliconRev; ///< Revision number for sensor
    public ProcessorType blackfinArchitecture;  ///< ID for BlackFin processor type
    public string blackfinSiliconRev;  ///< Revision number for BlackFin core
    public string ethernetChipRev;  ///< Revision number for Ethernet chip
    public string flashId;   ///< Revision number for flash ID chip
    /// <summary>
    /// Initializes a new instance of the CreatorCapabilities based on the array of RevisionNumberComponentEnums CreatorCapabilities.Capabilities.
    /// </summary>
    public
    CreatorCapabilities CreatorCapabilities
    {
      get 
      {
        // A new CreatorCapabilities is built from the current Capabilities and NoOfOutputs on
        // every read. Later changes to those two fields therefore show up in the next read, and
        // code needing one consistent view should read the property once.
        return new CreatorCapabilities(Capabilities, NoOfOutputs);
      }
    }
  }


  /// <summary>
  /// The ApplicationState structure contains information about whether the Job
  /// changed since the last save or whether it was ever saved to the sensor at all.
  /// 
  /// The reason for packaging the information in a single structure is to improve
  /// the efficiency of Ethernet-based protocol. A secondary consideration is
  /// that in order to maintain an accurate copy of sensor file on the host,
  /// Sensibility software can cache the result of the DownloadJob command.
  /// </summary>
  public
  sealed
  class ApplicationState:
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    ApplicationState()
    {

    }

    public string ActiveJob; ///< The name of the current job, the job report from the sensor is "" if the active job is the factory job
    public bool ActiveJobDirty; ///< True if the job features and parameters are different from what the sensor has saved on Flash
    public bool JobExists;     ///< True if there is at least one job on the sensor
    public int JobChangeCount; ///< Number of changes since the job has last been saved to flash. Count will be cleared and save job deletes the previous job file
    public BootCause LastBootCause;  ///< Last cause of the sensor boot
    public OperatingMode2 OperatingMode; ///< Indicates if we are in Normal or Production mode (not the same as the switch mode).  See also Run Mode
    public bool IsHighSpeed; ///< True for a high speed sensor
  }

  /// <summary>
  /// The ApplicationStateAndJob structure allows the contents of an application state file
  /// on a sensor to be retrieved in a single call.
  /// </summary>
  public
  sealed
  class ApplicationStateAndJob :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    ApplicationStateAndJob()
    {

    }

    /// <summary>
    /// Both members are null after construction until filled from the sensor.
    /// </summary>
    public ApplicationState ApplicationState;
    public string Job;
  };


  /// <summary>
  /// The FreezeInfo structure combines an image with other information from a sensor
  /// frozen during an inspection.
  /// </summary>
  public 
  sealed
  class FreezeOnInfo :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    FreezeOnInfo() 
    {

    }

    public GrayImage Image;          ///< Frozen image, if an image was not frozen, this is the most recent snap
    public ImageType ImageType;      ///< The image as acquired or processed by the cleaning pipeline
    public int       UserInputState; ///< The bitmask of user inputs as of the time of the freeze
  }


  // Legacy Serializable Container Object
  /// <summary>
  /// The IlluminationConfig structure contains the illumination configuration
  /// of a sensor.
  /// 
  /// Persisted by the UI, but not read back.  The disposition for this is still pending.
  /// </summary>
  [Serializable()]
  public
  sealed
  class IlluminationConfig :
     XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public 
    IlluminationConfig()
    {
      // Defaults are the internal illuminator on, the external one off, and a 500 microsecond
      // pulse.
      internalEnabled = true;
      externalEnabled = false;
      pulseWidthUs = 500;
    }

    public bool internalEnabled;    /// When true, use the internal illuminator, if present.
    public bool externalEnabled; /// When true, use the external illuminator, if present.
    public int pulseWidthUs;     /// The internal illuminator's pulse width in microseconds.
  }



  /// <summary>
  /// The AcqParams structure provides a single data package for the current acquisition parameters. 
  /// The structure grew out of the need to communicate illuminator mode and acquisition parameters
  /// in a single data packet.
  /// </summary>
  public
  sealed
  class AcqParams :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    AcqParams()
    {

    }

    /// <summary>
    /// All acquisition values are 0 after construction, and lights holds the enum's zero value,
    /// until filled from the sensor.
    /// </summary>
    public int integration; ///< The integration time of a sensor
    public int gain; ///< The gain value of a sensor
    public int offset; ///< The offset value of a sensor
    public int bias; ///< The bias of a sensor
    public IllumMode lights; ///< The illumination mode of a sensor, or some form of fake illumination mode
  }


  /// <summary>
  /// Prescribes how measurements that need to be sent to an output for multi results tools are supposed to be extracted from a gadget.  Note that the SensorMeterManager is only available for diagnostics.
  /// </summary>
  public
  sealed
  class PositionOfSensorMeter:
    XmlSerializable
  {
    public
    PositionOfSensorMeter()
    {
      // The default marks the entry as not placed in the meter table, and sets sensorName to an
      // empty string rather than null so that == can call sensorName.Equals without failing on a
      // fresh instance.
      pos = Gadget.kInvalidSensorMeterTablePosition;
      sensorName = ""; 
      report = true;
    }


    public
    PositionOfSensorMeter(
      Gadget gadget
    )
    {
      // Takes a snapshot of the gadget's table position, name and report flag; later changes to
      // the gadget are not reflected here.
      pos = gadget.PosInSensorMeterTable;
      sensorName = gadget.Name;
      report = gadget.ReportMeterValues;
    }


    public
    static
    bool
    operator ==(
      PositionOfSensorMeter lhs,
      PositionOfSensorMeter rhs
    )
    {
      // The reference check comes first and handles both-null and the same object. The casts to
      // object make the null test use reference comparison instead of calling this operator again.
      // After that, pos, sensorName and report must all match. For example, {pos 2, "Blob1", true}
      // equals a separate {pos 2, "Blob1", true}, but not {pos 2, "blob1", true}, because
      // string.Equals is case sensitive.
      if (ReferenceEquals(lhs, rhs))
        return true;
      else if ((object)lhs == null || (object)rhs == null)
        return false;
      else if (lhs.pos != rhs.pos)
        return false;
      else if (!lhs.sensorName.Equals(rhs.sensorName))
        return false;
      else if (lhs.report != rhs.report)
        return false;

      return true;
    }


    public
    static
    bool
    operator !=(
      PositionOfSensorMeter lhs,
      PositionOfSensorMeter rhs
    )
    {
      // Defined as the exact negation of ==, so the two operators can never disagree.
      return !(lhs == rhs);
    }


    public
    static
    void
    Copy(
      PositionOfSensorMeter target,
      PositionOfSensorMeter original
    )
    {
      // Both arguments must be non-null. The target keeps its identity and only its fields change,
      // and string.Copy gives the target its own string instance.
      target.report = original.report;
      target.pos = original.pos;
      target.sensorName = string.Copy(original.sensorName);
    }


    public bool report; ///< true if a gadget is to be included in the report
    public int pos; ///< work-queue / meterValue report postions of result gadgets -- 1-based. 0 == "not in the list of results"
    public string sensorName; ///< name of the gadget
  }



  /// <summary>
  /// The SensorMeterOutputConfig structure contains meter measurements 
  /// that are be sent out with each inspection, and the relative order 
  /// that they receive from the processor.
  /// 
  /// NOTE -- This structure can NOT be xml-serialized as is because 
  /// the maximum number of results has yet to be determined.
  /// </summary>
  public
  sealed
  class SensorMeterOutputConfig :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    SensorMeterOutputConfig()
    {
      // Starting with an empty array lets == and Copy read positions.Length on a fresh instance
      // without a null check.
      positions = new PositionOfSensorMeter[0];
    }


    public
    static
    bool
    operator ==(
      SensorMeterOutputConfig lhs,
      SensorMeterOutputConfig rhs
    )
    {
      // Lengths are compared before elements. Elements are then compared in order through
      // PositionOfSensorMeter's operator, so equality is by value, and order matters. For example,
      // [A, B] and [B, A] compare unequal, and [A] and [A, B] fail at the length check.
      if (ReferenceEquals(lhs, rhs))
        return true;
      else if ((object)lhs == null || (object)rhs == null)
        return false;
      else if (lhs.positions.Length != rhs.positions.Length)
        return false;

      for (int i = 0; i < lhs.positions.Length; ++i)
      {
        if (lhs.positions[i] != rhs.positions[i])
          return false;
      }

      return true;
    }


    public
    static
    bool
    operator !=(
      SensorMeterOutputConfig lhs,
      SensorMeterOutputConfig rhs
    )
    {
      return !(lhs == rhs);
    }


    public
    static
    void
    Copy(
      SensorMeterOutputConfig target,
      SensorMeterOutputConfig original
    )
    {
      // The loop runs over the target's length, not the original's. The target array must already
      // be sized, with non-null elements, and the original must have at least as many entries. For
      // example, with a 2-element target and a 3-element original, only the first two entries are
      // copied and the third is ignored.
      for (int i = 0; i < target.positions.Length; ++i)
      {
        PositionOfSensorMeter.Copy(target.positions[i], original.positions[i]);
      }
    }



    public PositionOfSensorMeter[] positions;  // Elements in virtual result outputs and result_i_x (x ranges from 1 to maxlength)
  }
    /// <summary>
  /// The FtpConnectionConfig structure maintains the configuration of the connection between the
  /// FTP client (sensor) and the server.
  /// </summary>
  [Serializable()]
  public
  sealed
  class FtpConnectionConfig :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    FtpConnectionConfig()
    {
      // A fresh instance gets its own FtpFilenameConfig and empty strings, so == and Copy never
      // meet a null filename on it, and two fresh instances compare equal. The enable and
      // dataTransferEnabled flags default to false.
      this.filename = new FtpFilenameConfig();

      this.username           = "";
      this.password           = "";
      this.hostname           = "";
      this.port                       = 21; // Standard ftp port
      this.directory          = "";
      this.dataTransferFileName = "";
    }

    public static
    bool
    operator ==(
      FtpConnectionConfig lhs,
      FtpConnectionConfig rhs
    )
    {
      // Strings are compared by value with string ==. The filename comparison goes through
      // FtpFilenameConfig's operator, so two separate filename objects with equal contents match.
      // The password is part of the comparison, so configurations that differ only in password are
      // unequal.
      if (ReferenceEquals(lhs, rhs))
        return true;
      else if ((object)lhs == null || (object)rhs == null)
        return false;
      else
        return lhs.username == rhs.username &&
          lhs.password == rhs.password &&
          lhs.hostname == rhs.hostname &&
          lhs.port == rhs.port &&
          lhs.directory == rhs.directory &&
          lhs.enable == rhs.enable &&
          lhs.filename == rhs.filename &&
          lhs.dataTransferEnabled == rhs.dataTransferEnabled &&
          lhs.dataTransferFileName == rhs.dataTransferFileName;
    }

    public static
    bool
    operator !=(
      FtpConnectionConfig lhs,
      FtpConnectionConfig rhs
    )
    {
      return !(lhs == rhs);
    }


    public static
    void
    Copy(
      FtpConnectionConfig target,
      FtpConnectionConfig original
    )
    {
      // Every field compared by == is assigned, so lhs == rhs holds afterwards. The filename
      // settings are copied into the target's own FtpFilenameConfig, so the two objects stay
      // separate. Strings are immutable, so sharing them has no such effect.
      target.username = original.username;
      target.password = original.password;
      target.hostname = original.hostname;
      target.port     = original.port;
      target.directory        = original.directory;
      FtpFilenameConfig.Copy(target.filename, original.filename);
      target.enable   = original.enable;
      target.dataTransferEnabled = original.dataTransferEnabled;
      target.dataTransferFileName = original.dataTransferFileName;
    }

    public string                       username;
    public string                       password;
    public string                       hostname;
    /// <summary>
    /// Stored as ushort, so a port outside 0 to 65535 cannot be represented.
    /// </summary>
    public ushort                       port;
    public string                       directory;
    public FtpFilenameConfig            filename;
    public bool                         enable;
    public bool                         dataTransferEnabled;
    public string                       dataTransferFileName;
  }

  /// <summary>
  /// The SessionInfo class contains information about the session between
  /// the host and the sensor.
  /// </summary>
  public 
  sealed 
  class SessionInfo :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    SessionInfo()
    {
      // The value -1 marks a session with no host address; IsNull and the hostAddr getter both
      // depend on this value.
      hostAddr_ = -1;
      hostPort = 0;
    }

    public string username;
    /// <summary>
    /// Holds the four IPv4 address bytes packed into one int in the machine's byte order, and the
    /// hostAddr property converts in both directions.
    /// </summary>
    private int hostAddr_;
    public ushort hostPort;


    /// <summary>
    /// Property accessor for the IP address of the connecting host.
    /// </summary>
    public 
    IPAddress 
    hostAddr 
    { 
      get 
      {
        if (hostAddr_ == -1)
          return IPAddress.None;
        else
          return new IPAddress(BitConverter.GetBytes(hostAddr_));
      }

      set 
      { 
        // Only the first four bytes of the address are stored, whatever the length of the array
        // GetAddressBytes returns.
        hostAddr_ = BitConverter.ToInt32(value.GetAddressBytes(), 0); 
      }
    }


    /// <summary>
    /// Determines if this a "null" SessionInfo.
    /// </summary>
    public 
    bool 
    IsNull
    { 
      get 
      { 
        // True from construction until hostAddr is set to an address other than 255.255.255.255.
        return (hostAddr_ == -1); 
      } 
    }
  }

  /// <summary>
  /// The sensor's IP settings; addresses are kept packed in ints as in SessionInfo.
  /// </summary>
  public
  sealed
  class IPConfig :
    XmlSerializable
  {
    public bool DHCP;
    public string DomainName;
    private int ipAddr_;
    private int subnetMask_;
    private int gateway_;
    public IPAddress IPAddr { get { return new IPAddress(BitConverter.GetBytes(ipAddr_)); } set { ipAddr_ = BitConverter.ToInt32(value.GetAddressBytes(), 0); } }
    public IPAddress SubnetMask { get { return new IPAddress(BitConverter.GetBytes(subnetMask_)); } set { subnetMask_ = BitConverter.ToInt32(value.GetAddressBytes(), 0); } }
    public IPAddress Gateway { get { return new IPAddress(BitConverter.GetBytes(gateway_)); } set { gateway_ = BitConverter.ToInt32(value.GetAddressBytes(), 0); } }
  }

  /// <summary>
  /// Publicly accessable from the sensor file from the PositionMeterReport.  This should only need to be used by the UI.
  /// </summary>
  [Serializable()]
  public
  sealed
  class PositionMeterReport :
    XmlSerializable
  {
    /// <summary>
    /// All bounds and the rotation start at zero.
    /// </summary>
    public double xMin = 0.0;
    public double xMax = 0.0;
    public double yMin = 0.0;
    public double yMax = 0.0;
    public int rotation = 0;
  }

  /// <summary>
  /// The FtpFilenameConfig structure maintains the configuration of the file name for files that
  /// are FTP'ed from the sensor to a server. In addition to maintaining the base file name, it also keeps the
  /// information about whether and how the base file name has to be modified to make it unique.
  /// </summary>
  [Serializable()]
  public
  sealed
  class FtpFilenameConfig :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    FtpFilenameConfig()
    {
      // A fresh instance has an empty format, idMin 0, idMax -1, wrap false, and both image flags
      // false. That differs from the state after SetDefaultValues, so the two compare unequal.
      format = "";

      idMax = -1;
      drawResultsOnImage = false;
      useADIJPEGCompressor = false;
    }


    public static
    bool
    operator ==(
      FtpFilenameConfig lhs,
      FtpFilenameConfig rhs
    )
    {
      // Compares exactly the six fields that Copy transfers.
      if (ReferenceEquals(lhs, rhs))
        return true;
      else if ((object)lhs == null || (object)rhs == null)
        return false;
      else
        return lhs.format == rhs.format &&
          lhs.idMin == rhs.idMin &&
          lhs.idMax == rhs.idMax &&
          lhs.wrap == rhs.wrap &&
          lhs.drawResultsOnImage == rhs.drawResultsOnImage &&
          lhs.useADIJPEGCompressor == rhs.useADIJPEGCompressor;
    }


    public static
    bool
    operator !=(
      FtpFilenameConfig lhs,
      FtpFilenameConfig rhs
    )
    {
      return !(lhs == rhs);
    }


    public
    void
    SetDefaultValueForFormat()
    {
      // Changes only the format; the id range, wrap and the image flags are left as they are.
      format = ":n*:a.bmp";
    }


    public
    void
    SetDefaultValues()
    {
      // Sets an id range of 0 to 99 with wrap on, then the default format; drawResultsOnImage and
      // useADIJPEGCompressor are not touched.
      idMin = 0;
      idMax = 99;
      wrap = true;

      SetDefaultValueForFormat();
    }


    public
    static
    void
    Copy(
      FtpFilenameConfig lhs,
      FtpFilenameConfig rhs
    )
    {
      // Here lhs is the destination and rhs the source. All six fields compared by == are copied,
      // so lhs == rhs holds afterwards, while the two objects stay separate.
      lhs.idMin = rhs.idMin;
      lhs.idMax = rhs.idMax;
      lhs.wrap = rhs.wrap;
      lhs.format = rhs.format;
      lhs.drawResultsOnImage = rhs.drawResultsOnImage;
      lhs.useADIJPEGCompressor = rhs.useADIJPEGCompressor;
    }


    public string                 format;

    public int                    idMin;
    public int                    idMax;
    public bool                   wrap;
    public bool                   drawResultsOnImage;
    public bool                   useADIJPEGCompressor;
  }
  /// <summary>
  /// The NumberOfOutputs structure contains information on how many discrete
  /// and virtual outputs there are on a sensor.
  /// </summary>
  public
  sealed
  class NumberOfOutputs :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public 
    NumberOfOutputs()
    {
      // A fresh instance reports no discrete and no virtual outputs.
      discreteOutputs = 0;
      virtualOutputs = 0;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public 
    NumberOfOutputs(int discreteOutputs, int virtualOutputs)
    {
      this.discreteOutputs = discreteOutputs;
      this.virtualOutputs = virtualOutputs;
    }

    public int discreteOutputs;
    public int virtualOutputs;
  };
  /// <summary>
  /// The JobCompatibilityInfo structure is contained inside each sensor file on
  /// a sensor. It indicates to the application whether the job on the sensor
  /// has compatibility problems with the sensor itself.
  ///
  /// A "true" value in a deviceMissingCapability means that
  /// the sensor where the sensor file resides in the is missing the needed capability.
  /// fileVersion contains the capability that the creator(!) of the sensor file had (May or May not be the same as the sensor where the file is being stored).
  /// </summary>
  public
  sealed
  class JobCompatibilityInfo :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public 
    JobCompatibilityInfo()
    {
      // The two nested objects are created here, but the Creator and ReadabilityFirmwareVersions
      // inside fileVersion are still null after construction.
      fileVersion = new SensorFileVersionInfo();
      noOfOutputs = new NumberOfOutputs();
    }

    public SensorFileVersionInfo fileVersion;
    public NumberOfOutputs noOfOutputs;
  }


  /// <summary>
  /// Structure containing the compatibility status of a job, an array of enough members to determine exactly what is wrong with incompatible jobs, and the jobfiles PersonalityString.
  /// 
  /// If there are no CompatibilityFailures, then the job is compatible.
  /// 
  /// CompatibilityFailureCause.kDescriptionRequired only applies to Jobs for iris 1.6 and earlier and sensor firmware versions 2.7 and earlier.
  /// In later versions, but prior to the effective release of SensorExplorer 2.7, the job was automatically updated if it had not yet been compiled,
  /// so the jobPersonality and jobs RequiredCapabilites are incorrect.
  /// In this case kDescriptionRequired overrides whatever needs to be done in order to communicate with the device.
  /// </summary>
  [Serializable()]
  public
  sealed
  class CompatibilityStatus  :
    XmlSerializable
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    public
    CompatibilityStatus()
    {
      // The arrays start empty, so a fresh status is compatible and CheckFailureCause can search
      // it. jobPersonality stays null until assigned.
      filename = string.Empty;
      compatibilityFailures = new CompatibilityFailureCause [0];
      missingCapabilities = new CapabilityEnum [0];
      requiredCapabilities = new CapabilityEnum [0];
    }



    public bool isCompatible()
    {
      // Compatibility depends only on the failure list; missingCapabilities and
      // requiredCapabilities are not consulted. For example, a status with no failures but one
      // missing capability still counts as compatible.
      return compatibilityFailures.Length == 0;

    }

    public static
    implicit operator bool(CompatibilityStatus v)
    {
      // Allows a status to be used directly as a condition, so that if (status) means the same as
      // status.isCompatible().
      return v.isCompatible();
    }


    /// <summary>
    /// Returns true if cause is among the CompatibilityFailures
    /// </summary>

    public bool CheckFailureCause(CompatibilityFailureCause cause)
    {
      // A linear search through the failure list; Array.FindIndex returns -1 when no element
      // matches.
      if( -1 != Array.FindIndex(compatibilityFailures,
                                delegate(CompatibilityFailureCause element)
                                { return element == cause; } ))
        return true;

      return false;
    }

    /// <summary>
    /// Returns true if cause is among the CompatibilityFailures, and does not appear in the ignoreList array.
    ///
    /// If CompatibilityFailures is null, return false.
    /// if Ignorelist is null, behaves like plain CheckFailureCause method does.
    /// </summary>
    public bool CheckFailureCause(CompatibilityFailureCause cause, CompatibilityFailureCause [] ignoreList)
    {
      // For example, with failures {A, B} and ignoreList {B}: cause B is found, but it is ignored,
      // so the result is false. Cause A gives true, and cause C gives false whatever the ignore
      // list holds.
      bool found = CheckFailureCause(cause);
      if (found && ignoreList != null)
      {
        if (-1 !=  Array.FindIndex(ignoreList,
                                   delegate(CompatibilityFailureCause item)
                                   { return item == cause; }))
          return false;  // i.e. "found, but ignoring it"
      }

      return found;
    }



    public string filename; // if set, empty otherwise--the name of the file whose status is being reported if we're checking a file.
    public CompatibilityFailureCause[] compatibilityFailures;
    public CapabilityEnum[] missingCapabilities;
    public CapabilityEnum[] requiredCapabilities;
    public string jobPersonality; // the job's PersonalityString
  }
}
