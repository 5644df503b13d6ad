/*
 * Holds one inspection job in memory (part finder, detectors and the document-level sensor
 * settings) and keeps it mirrored onto two sensors. LocalSensor is the given sensor if it is a
 * simulator, or otherwise a sensor object built around a SimulatorSensor; Sensor is the selected
 * device, and both may be the same object. Every setter and every change to the detector
 * collection writes the new value to each entry of Sensors through the Rpc interface. It then
 * raises DocumentChanged with the run mode the edit needs (None, Snap or Run), and PropertyChanged
 * or ShapeCollectionChanged for the display. Run and Retrain work on the simulator and copy
 * results and nominals out to the device. The static members read a job's XML version block,
 * convert older jobs with an XSL transform and check compatibility before a job is loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using Cognex.Mathematics;
using Cognex.Utilities;
using Cognex.VS03Shared;
using Cognex.Windows.Forms;

namespace Cognex.VS03
{
    /// <summary>
    /// Represents the complete image inspection setup details, including the function and settings variants for
    /// every enabled detector.
    /// </summary>
    /// <remarks>
    /// This class acts as the central information provider for the inspection pipeline; it houses all information
    /// about the inspection to perform, and owns all lower level objects such as gadgets and detectors.
    /// 
    /// For a particular sensor, the inspection is fully configured by creating, placing and configuring a part
    /// finding gadget and each of the detectors on the device.
    /// 
    /// Every inspection is handled on the PC. This class knows how to download the inspection to the device selected
    /// by the user, and how to retrieve all configuration data.
    /// 
    /// This class allows the entire inspection to be saved to and reloaded from files. Every gadget and detector
    /// offers a persistence mechanism for all of their configuration information.</remarks>
    [Serializable]
    public abstract class Document: IShapeDocument, INotifyPropertyChanged, IDeserializationCallback
    {
        /// <summary>
        /// Oldest creator version that can still be converted; JobRequiresTranslation and
        /// CheckDocumentContents parse it with new Version, so it must stay in dotted numeric form.
        /// </summary>
        public const string minTranslatableVersionStr = "7.0.18.0"; //used to identify if a job is "translatable" by this version of Checkmate

        /// <summary>
        /// Not serialized, so a deserialized Document has no device until Sensor is assigned; the
        /// Sensor setter then rebuilds LocalSensor and the jobs on both sensors.
        /// </summary>
        [NonSerialized] private Sensor sensor_;
        /// <summary>
        /// Readonly so OnDetectorsChanged stays attached to the one collection for the object's
        /// lifetime; adding or removing items here creates or deletes the detector on the sensors.
        /// </summary>
        private readonly ObservableCollection<Detector> detectors_ = new ObservableCollection<Detector>();
        private bool machineDirectionHorizontal_ = true;
        private int maxFramesPerPartExternal_ = 1;
        /// <summary>
        /// True only while AddDetectorFromSensor is inside Detectors.Add, so OnDetectorsChanged
        /// skips renaming and re-creating a detector that already exists on the sensor.
        /// </summary>
        private bool addingFromSensor_ = false;
        /// <summary>
        /// Always the sensor that Run, Retrain and uploads read from; the LocalSensor setter fills
        /// it with a simulator-backed object when the device is real.
        /// </summary>
        [NonSerialized] private Sensor localSensor_;

        /// <summary>
        /// Both sensor references start from the same argument; the LocalSensor setter then decides
        /// whether a separate simulator object is needed. The trigger mode is read from the device
        /// here, before any job data, so triggerMode_ has a value before Init runs.
        /// </summary>
        protected Document(Sensor sensor)
        {
            sensor_ = sensor;
            LocalSensor = sensor; // initially use the same sensor
            triggerMode_ = sensor.Rpc.GetTriggerMode();
            // Attached last, so nothing done in the constructor reaches OnDetectorsChanged.
            Detectors.CollectionChanged += OnDetectorsChanged;
        }
        /// <summary>
        /// Assigning a different device rebuilds the simulator copy and pushes the whole job from
        /// this object onto both sensors.
        /// </summary>
        public Sensor Sensor
        {
            get { return sensor_; }
            set
            {
                // A null device is rejected before any state changes.
                if (value == null)
                    throw new ArgumentNullException("value");
                // Reassigning the same object does nothing. Otherwise the job is first rebuilt on
                // LocalSensor from this object's fields, and only then uploaded from it and
                // downloaded to the device; the device copy would be incomplete if that order were
                // swapped.
                if (value != sensor_)
                {
                    sensor_ = value;
                    LocalSensor = value;

                    // Initialize the new sensor by copying our data to it.
                    DownloadToLocalSensor();
                    // Also update the display.
                    sensor_.DownloadJob(LocalSensor.UploadJob());
                }
            }
        }

        //LocalSensor Property
        public Sensor LocalSensor
        {
            get { return localSensor_; }
            // When the value is a real device, a new object of the same concrete Sensor type is
            // made around a SimulatorSensor with the device's ProductIdentity. The device
            // therefore never receives the simulator's Run and Retrain calls.
            set
            {
                if (value != this.localSensor_)
                {
                    // A simulator is used directly, so LocalSensor and Sensor become the same
                    // object and Sensors yields it once.
                    if (value.IsSimulator)
                    {
                        localSensor_ = value;
                    }
                    else
                    {
                        // Activator.CreateInstance needs the concrete sensor class to have a
                        // public constructor taking one argument that accepts a SimulatorSensor;
                        // otherwise this throws.
                        localSensor_ = (Sensor)Activator.CreateInstance(value.GetType(), new object[] { new SimulatorSensor(value.ProductIdentity) });
                        // Personality, IO mode and network settings are copied so that the
                        // simulator's job and compatibility checks follow the same settings as the
                        // device.
                        localSensor_.setPersonality(value.Personality);
                        localSensor_.setIOMode(value.IOMode);
                        localSensor_.NetworkConfig = value.NetworkConfig;
                    }
                }
            }
        }

        /// <summary>
        /// Yields LocalSensor first and the device second, and the device only when it is a
        /// different object, so every setter writes once per distinct sensor.
        /// </summary>
        private IEnumerable<Sensor> Sensors
        {
            get
            {
                yield return LocalSensor;
                if (LocalSensor != this.Sensor)
                    yield return this.Sensor;
            }
        }

        /// <summary>
        /// With createNew, the job is built on the simulator from this object's fields, then copied
        /// to the device, whose undo state is cleared. Without it, the device's job is copied into
        /// the simulator and then read back into this object's fields and gadgets.
        /// </summary>
        protected void Init(bool createNew)
        {
            if (createNew)
            {
                DownloadToLocalSensor();
                Sensor.DownloadJob(LocalSensor.UploadJob());
                // Now that we've initialized this sensor, there's no meaningful
                // undo state for it.
                Sensor.SetUndoState(null, false);
            }
            else
            {
                // upload current local sensor to the device, then upload the device to local machine
                LocalSensor.DownloadJob(Sensor.UploadJob());
                // Reads from the simulator rather than the device, so the device is queried only
                // once, through UploadJob.
                UploadFromLocalSensor();
            }
        }

        /// <summary>
        /// Copies data to use by this object from the current job on the local sensor.
        /// </summary>
        protected virtual void UploadFromLocalSensor()
        {
            // get PartFinder information
            foreach (var descr in LocalSensor.Rpc.ListPartFinders())
            {
                // partFinder_ is overwritten on each pass, so if the sensor lists several part
                // finders only the last one listed is kept.
                PartFinderGadget pfinder = null;
                // These sensor type names must stay in step with the strings
                // CreatePartFinderOnSensor sends when creating part finders.
                switch (descr.TypeName)
                {
                    case "PartFinder": pfinder = new PartFinder(); break;
                    case "PfContourPartFinder": pfinder = new PfContourPartFinder(); break;
                }
                pfinder.Name = descr.Name;
                pfinder.Document = this;
                pfinder.Upload(LocalSensor);
                // Assigned to the field rather than through the PartFinder setter, so the part
                // finder is not deleted and re-created on the sensors and no change events are
                // raised.
                this.partFinder_ = pfinder; //we don't want to undo this.
            }

            // get all detector info, adding each into the document's tables
            foreach (var det in LocalSensor.Rpc.ListDetectors())
            {
                Detector detector = null;

                // Sensor names map to classes here; note that TemplateDetector becomes
                // PatternDetector and BrightDetector becomes BrightnessDetector. The reverse
                // mapping lives in CreateDetectorOnSensor, and the two must agree.
                switch (det.TypeName)
                {
                    case "BrightDetector": detector = new BrightnessDetector(); break;
                    case "ContrastDetector": detector = new ContrastDetector(); break;
                    case "TemplateDetector": detector = new PatternDetector(); break;
                    case "RsiPatternDetector": detector = new RsiPatternDetector(); break;                    
                    case "RsiPatternPositionDetector": detector = new RsiPatternPositionDetector(); break;
                    case "ColorDetector": detector = new ColorDetector(); break;
                    case "PfContourDetector": detector = new PfContourDetector(); break;
                    case "PfContourPositionDetector": detector = new PfContourPositionDetector(); break;
                    case "WidthDetector": detector = new WidthDetector(); break;
                    case "HeightDetector": detector = new HeightDetector(); break;
                    case "EdgePositionDetector": detector = new EdgePositionDetector(); break;
                    case "EdgePresenceDetector": detector = new EdgePresenceDetector(); break;
                    case "CircleDetector": detector = new CircleDetector(); break;
                    case "AreaPositionDetector": detector = new AreaPositionDetector(); break;
                }

                detector.Name = det.Name;
                detector.Document = this;
                // Adding through AddDetectorFromSensor keeps OnDetectorsChanged from renaming the
                // detector or creating it a second time on the sensors; its settings are then read
                // from the simulator.
                AddDetectorFromSensor(detector);
                detector.Upload(LocalSensor);
            }
            // get document level information: FOV, line speed, trigger mode, resolution
            fieldOfView_ = LocalSensor.Rpc.GetFieldOfView();
            // An empty units string falls back to Inches; any other value must be an exact
            // LengthUnitType name, or Enum.Parse throws.
            string unit = LocalSensor.Rpc.GetFieldOfViewUnits();
            fieldOfViewUnits_ = string.IsNullOrEmpty(unit) ? LengthUnitType.Inches : (LengthUnitType)Enum.Parse(typeof(LengthUnitType), unit);
            // The sensor stores line speed in inches per second whatever the display units, so the
            // Speed is built in those units and the display units are read separately.
            lineSpeed_ = new Speed(LocalSensor.Rpc.GetLineSpeed(), SpeedUnitType.InchesPerSecond);
            unit = LocalSensor.Rpc.GetLineSpeedUnits();
            // Unlike the other fields here, the units go through the LineSpeedUnits property,
            // which also writes them back to every sensor and raises DocumentChanged and
            // PropertyChanged when the value differs.
            LineSpeedUnits = string.IsNullOrEmpty(unit) ? SpeedUnitType.InchesPerSecond : (SpeedUnitType)Enum.Parse(typeof(SpeedUnitType), unit);
            triggerMode_ = LocalSensor.Rpc.GetTriggerMode();
            // The sensor reports resolution as a pixel size; Sensor.ResolutionToEnum turns it into
            // the enum that the Resolution property works with.
            resolution_ = Sensor.ResolutionToEnum(LocalSensor.Rpc.GetResolution());
            windowMode_ = LocalSensor.Rpc.GetWindowMode();
            maxFramesPerPartExternal_ = LocalSensor.Rpc.GetMaximumFramesPerPartExternal();
            machineDirectionHorizontal_ = LocalSensor.Rpc.GetMachineDirectionHorizontal();
            illumination_ = LocalSensor.Rpc.GetIllumination();
            sliderPosition_ = LocalSensor.Rpc.GetBrightnessSliderPosition();
            hdrEnabled_ = LocalSensor.Rpc.GetHDREnabled();
            // Frame rate is only read, never written, because the sensor derives it from the other
            // settings.
            frameRate_ = LocalSensor.Rpc.GetFrameRate();
        }


        // Give our job data to the given sensor.
        public virtual void DownloadDocumentData(Sensor sensor)
        {
            // Set document level information
            sensor.Rpc.SetBrightnessSliderPosition(sliderPosition_);
            sensor.Rpc.SetFieldOfView(fieldOfView_);
            sensor.Rpc.SetFieldOfViewUnits(fieldOfViewUnits_.ToString());
            // Line speed is always sent in inches per second; the display units go in the next
            // call.
            sensor.Rpc.SetLineSpeed(lineSpeed_.ToDouble(SpeedUnitType.InchesPerSecond));
            sensor.Rpc.SetLineSpeedUnits(this.lineSpeedUnits_.ToString());
            sensor.Rpc.SetTriggerMode(triggerMode_);
            // Resolution and window mode are one sensor call, so both must be valid together.
            sensor.Rpc.SetResolution(Sensor.ResolutionToXY(resolution_), windowMode_);
            sensor.Rpc.SetMaximumFramesPerPartExternal(maxFramesPerPartExternal_);
            sensor.Rpc.SetMachineDirectionHorizontal(machineDirectionHorizontal_);
            // Illumination goes through the Sensor.Illumination property, not through Rpc, as
            // illumChanged also does.
            sensor.Illumination = illumination_;
            sensor.Rpc.SetBrightnessSliderPosition(sliderPosition_);
            sensor.Rpc.SetHDREnabled(hdrEnabled_);
        }

        /// <summary>
        /// Creates a zero-detector, zero-gadget inspection on the device to use as a starting point.
        /// </summary>
        /// <remarks>Used when the user creates a new empty document.</remarks>
        public virtual void DownloadToLocalSensor()
        {
            // CreateDocument starts an empty job on the simulator; settings and gadgets are then
            // added in order: document data, the frame rate the simulator derives from that data,
            // the part finder and then each detector.
            LocalSensor.Rpc.CreateDocument();
            this.DownloadDocumentData(LocalSensor);
            frameRate_ = LocalSensor.Rpc.GetFrameRate();

            if (PartFinder != null)
                CreatePartFinderOnSensor(PartFinder, LocalSensor);
            foreach (Detector detector in Detectors)
                CreateDetectorOnSensor(detector, LocalSensor);
        }

        /// <SUMMARY>
        /// Assigns a default name and identifier for any added gadget, ensures it is present in the tool bank and
        /// the the gadget collection, and finally informs the part finder and all other gadgets of the document
        /// change.
        /// </SUMMARY>
        /// <REMARKS>
        /// Do not move code from this method into a constructor.
        /// </REMARKS>
        private void OnDetectorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Detectors added by AddDetectorFromSensor skip renaming, sensor creation and
                // DocumentChanged, but still raise ShapeCollectionChanged.
                if (!addingFromSensor_)
                {
                    //When you add a pattern if you dont name it here it doesn't get added with the correct name.
                    //This was occurring with the pattern detector loaded via the tool bank.
                    //In this case there is no name when this function is called.
                    //We need to set the default name based name root for the new detector.
                    foreach (Detector newDetector in e.NewItems)
                    {
                        // The suffix restarts at zero for each new detector, so the first
                        // candidate name is NameRoot formatted with 1.
                        int idPostFix = 0;
                        //a missing name (the case for the pattern detector) or a name that is already
                        //used by an existing gadget gets replaced by the default name.
                        if (newDetector.Name == null ||
                            Detectors.Any(existingDetector => existingDetector != newDetector && existingDetector.Name == newDetector.Name))
                        {
                            // A fresh identifier is given only on this renaming path, so a copied
                            // detector with a clashing name does not share its Id with the
                            // original on the sensors.
                            newDetector.NewIdentifier();
                            do
                            {
                                {
                                    idPostFix++;
                                    newDetector.Name = String.Format(CultureInfo.CurrentUICulture,
                                                                     newDetector.NameRoot, idPostFix);
                                }
                                //name is already present so we need another name..
                            } while (Detectors.Any(aDetector => aDetector != newDetector && aDetector.Name == newDetector.Name));
                        }

                        newDetector.Document = this;
                        // The meter-table position is set before creation, because Remove later
                        // deletes the detector from the sensors using PosInSensorMeterTable.
                        newDetector.UpdatePosInSensorMeterTable();
                        // Created on the simulator and, if it is separate, on the device, so both
                        // stay in step.
                        foreach (var sensor in Sensors)
                            CreateDetectorOnSensor(newDetector, sensor);
                    }
                    // A new detector is a new shape, so listeners are asked for a Snap run.
                    OnDocumentChanged(DocumentRunMode.Snap);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                //Delete detector from the sensor
                foreach (Detector detector in e.OldItems)
                {
                    // Deletion uses the detector's Name and its meter-table position on each
                    // sensor, so renaming a detector without updating the sensors would leave it
                    // behind there.
                    foreach (var sensor in Sensors)
                    {
                        sensor.Rpc.DeleteDetector(detector.Name);
                        sensor.Rpc.DelGadgetFromSensorMeterTable(detector.PosInSensorMeterTable);
                    }
                }
                // Removal changes results but not the image, so only a Run is requested.
                OnDocumentChanged(DocumentRunMode.Run);
            }
            OnShapeCollectionChanged();
        }

        /// <summary>
        /// Adds a detector to the document and state ion such a way that we don't try
        /// to download it back to the sensor (since it came from the sensor).
        /// </summary>
        /// <param name="detector">Detector to add</param>
        private void AddDetectorFromSensor(Detector detector)
        {
            // CollectionChanged fires synchronously inside Add, so the handler sees the flag set
            // and the flag is cleared once the add is done.
            addingFromSensor_ = true;
            Detectors.Add(detector);
            addingFromSensor_ = false;
        }

        /// <summary>
        /// Called after binary deserialization to attach OnDetectorsChanged to the restored
        /// collection again; the sensors stay null until Sensor is assigned.
        /// </summary>
        protected void OnDeserialization()
        {
            Detectors.CollectionChanged += OnDetectorsChanged;
        }
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            OnDeserialization();
        }

        // we overload based on whether we have an image or not - the declared type is the one that counts
        public RetrainResult Retrain(ImageWrapper image)
        {
            if (image == null)
                return RetrainResult.NoImage;

            var result = LocalSensor.Rpc.Retrain(image);
            if (result == RetrainResult.Success)
            {
                if (PartFinderEnabled && this.PartFinder.Trainable)
                {
                    this.PartFinder.Upload(LocalSensor);
                    if (LocalSensor != Sensor)
                    {
                        this.PartFinder.Download(Sensor);
                    }
                }

                foreach (var detector in Detectors)
                {
                    detector.Upload(LocalSensor);
                    if (LocalSensor != Sensor)
                        detector.Download(this.Sensor);
                }
                OnDocumentChanged(DocumentRunMode.Run);
            }

            return result;
        }



        /// <summary>
        /// Creates the part finder on the given sensor by Id and type name, then downloads its
        /// settings there; the names must match the ones UploadFromLocalSensor switches on.
        /// </summary>
        private static void CreatePartFinderOnSensor(PartFinderGadget detector, Sensor sensor)
        {
            string detectorName = null;
            Type type = detector.GetType();
            if (type == typeof(PartFinder))
                detectorName = "PartFinder";
            else if (type == typeof(PfContourPartFinder))
                detectorName = "PfContourPartFinder";
            sensor.Rpc.CreatePartFinder(detector.Id, detectorName);
            detector.Download(sensor);
        }

        /// <summary>
        /// Only PatternDetector and BrightnessDetector have names different from their class; the
        /// other explicit cases give the class name anyway, and every other type falls through to
        /// type.Name. For example, CircleDetector is sent as CircleDetector. The detector is
        /// created by Id and then configured by Download.
        /// </summary>
        private static void CreateDetectorOnSensor(Gadget detector, Sensor sensor)
        {
            string detectorName = null;
            Type type = detector.GetType();
            if (type == typeof(PatternDetector))
                detectorName = "TemplateDetector";
            else if(type == typeof(BrightnessDetector))
                detectorName = "BrightDetector";
            else if (type == typeof(ColorDetector))
                detectorName = "ColorDetector";
            else if (type == typeof(WidthDetector))
                detectorName = "WidthDetector";
            else if (type == typeof(HeightDetector))
                detectorName = "HeightDetector";
            else if (type == typeof(AreaPositionDetector))
                detectorName = "AreaPositionDetector";
            else if (type == typeof(EdgePositionDetector))
                detectorName = "EdgePositionDetector";
            else if (type == typeof(EdgePresenceDetector))
                detectorName = "EdgePresenceDetector";
            else
                detectorName = type.Name;
            sensor.Rpc.CreateDetector(detector.Id, detectorName);
            detector.Download(sensor);
        }

        #region IDocument Members


        /// <summary>
        /// The field is not serialized, so subscribers are not saved with the document and must
        /// subscribe again after deserialization.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<DataEventArgs<DocumentRunMode>> DocumentChanged;

        /// <summary>
        /// The run mode tells listeners whether a Snap, a Run or no run is needed after the change.
        /// </summary>
        protected void OnDocumentChanged(DocumentRunMode runRequired)
        {
            if (DocumentChanged != null)
                DocumentChanged(this, new DataEventArgs<DocumentRunMode>(runRequired));
        }

        /// <SUMMARY>
        /// Updates the document based on a gadget change.
        /// </SUMMARY>
        /// <PARAM name="runRequired">Snap needed (shape change) or Run needed (parameter change)</PARAM>
        /// <PARAM name="displayUpdateRequired">Indicates if the display needs to be updated.  This is needed in cases like when a part finder has been moved but
        /// not changed otherwise than the selection state</PARAM>
        internal void GadgetChanged(DocumentRunMode runRequired, bool displayUpdateRequired)
        {
            OnDocumentChanged(runRequired);
            if (displayUpdateRequired)
                OnShapeCollectionChanged();
        }

        /// <summary>A redraw with no run.</summary>
        internal void GadgetChanged()
        {
            GadgetChanged(DocumentRunMode.None, true);
        }

        [field: NonSerialized]
        public event EventHandler Ran;

        /// <summary>
        /// Raised last in Run, after results, nominals and the shape display have been updated.
        /// </summary>
        protected virtual void OnRan()
        {
            if (Ran != null)
                Ran(this, EventArgs.Empty);
        }

        /// <SUMMARY>
        /// Uploads gadget results into the gadgets.
        /// </SUMMARY>
        public virtual void Run(ImageWrapper image, int userInputState, DocumentRunMode mode)
        {
            var simulatorSensor = (LocalSensor.ISensor as SimulatorSensor);
            // Run the image through...
            DocumentRunResult result = simulatorSensor.Run(image, mode == DocumentRunMode.Snap ? true : false);

            // A run may return no part-finding result, in which case the part finder keeps its
            // previous result.
            if(result.PartFindingSensor != null)
                PartFinder.UpdateResult(result.PartFindingSensor);

            // Update any detectors.
            if (result.Detectors != null)
            {
                Detector detector;
                foreach (DetectorResult detectorResult in result.Detectors)
                {
                    // Results are matched to detectors by Name, so each result name must belong to
                    // a detector in Detectors.
                    detector = FindDetectorByName(detectorResult.Name);
                    detector.UpdateResult(detectorResult);
                }
            }

            // Get nominals for any available detectors.
            if (mode == DocumentRunMode.Snap && result.Detectors != null)
            {
                foreach (Detector detector in Detectors)
                {
                    detector.NominalCenter = this.LocalSensor.Rpc.GetDetectorNominalCenter(detector.Id);
                    detector.NominalAngle = Angle.FromRadians( this.LocalSensor.Rpc.GetDetectorNominalAngle(detector.Name));
                    if (LocalSensor != Sensor)
                    {
                        Sensor.Rpc.SetDetectorNominalCenter( detector.Id, detector.NominalCenter);
                        Sensor.Rpc.SetDetectorNominalAngle( detector.Name,  detector.NominalAngle.ToRadians());
                    }
                }
            }

            // Update the user input state.
            LastUserInputState = userInputState;
            // Update display.
            OnShapeCollectionChanged();
            OnRan();
        }

        /// <summary>
        /// Shorthand that always runs in Run mode, never Snap.
        /// </summary>
        public void Run(ImageWrapper image, int userInputState)
        {
            Run(image, userInputState, DocumentRunMode.Run);
        }

        private int lastUserInputState_;
        /// <summary>
        /// The private setter raises PropertyChanged only when the value actually changes.
        /// </summary>
        public int LastUserInputState
        {
          get { return lastUserInputState_; }
          private set {
            if (value != lastUserInputState_) {
              lastUserInputState_ = value;
              OnPropertyChanged("LastUserInputState");
            }
          }
        }

        /// <summary>
        /// Linear search returning the first detector whose name is equal by ordinal string
        /// comparison, or null when none matches, including for a null name if no detector is
        /// unnamed.
        /// </summary>
        public Detector FindDetectorByName(string name)
        {
            foreach (Detector detector in this.Detectors)
            {
                if (detector.Name == name)
                    return detector;
            }
            return null;
        }

        #endregion

        #region IShapeDocument Members

        /// <summary>
        /// Gets an enumerator that iterates through the Shape items belonging to the collection.
        /// </summary>
        public IEnumerable<IShape> Shapes
        {
            // The part finder comes first, and only when PartFinderEnabled (present and trained);
            // detectors follow in collection order.
            get
            {
                if (PartFinderEnabled)
                    yield return PartFinder;
                foreach (Detector detector in Detectors)
                    yield return detector;
            }
        }


        [field: NonSerialized]
        public event EventHandler ShapeCollectionChanged;

        internal void OnShapeCollectionChanged()
        {
            if (ShapeCollectionChanged != null)
                ShapeCollectionChanged(this, EventArgs.Empty);
        }

        #endregion IShapeDocument Members

        // Part finder and detectors /////////////////////////////////////////////

        private PartFinderGadget partFinder_;
        /// <summary>
        /// Replacing the part finder removes the old one from the meter table and deletes it on
        /// each sensor; DeletePartFinder takes no name, so each sensor holds at most one. The new
        /// one is bound, positioned and created on every sensor. Assigning null only removes. Each
        /// real change raises PropertyChanged, a Snap DocumentChanged and ShapeCollectionChanged.
        /// </summary>
        public PartFinderGadget PartFinder
        {
            get { return partFinder_; }
            set
            {
                if (partFinder_ != value)
                {
                    if (partFinder_ != null)
                    {
                        partFinder_.DeleteFromSensorTable();
                        foreach (var sensor in Sensors)
                            sensor.Rpc.DeletePartFinder();
                    }
                    partFinder_ = value;
                    if (partFinder_ != null)
                    {
                        partFinder_.Document = this;
                        partFinder_.UpdatePosInSensorMeterTable();
                        foreach (var sensor in Sensors)
                            CreatePartFinderOnSensor(partFinder_, sensor);
                    }
                    OnPropertyChanged("PartFinder");
                    OnDocumentChanged(DocumentRunMode.Snap);
                    OnShapeCollectionChanged();
                }
            }
        }

        /// <summary>
        /// Determine a location and size for the search pattern area
        /// based on the given desired center and the pattern size.
        /// </summary>
        /// <param name="desiredCenter">Where to center the pattern</param>
        /// <param name="updateCrossDirectionSize">If true, the size of the search area will be changed in the direction
        /// perpendicular to motion</param>
        public void SetPartFinderSearchArea(Vector2D desiredCenter, bool updateCrossDirectionSize)
        {
            // Does nothing when there is no trained part finder.
            if (!PartFinderEnabled)
                return;

            // Only the simulator computes the region; the result is stored on the PartFinder
            // object.
            LocalSensor.Rpc.ComputeSearchRegion(
                desiredCenter, updateCrossDirectionSize);

            // Now find out how to position all affected gadgets...
            var searchRegion_ = LocalSensor.Rpc.GetPartFinderSearchRegion();
            // Example: a region with Left 100, Right 300, Top 50 and Bottom 150 has its middle at
            // (200, 100); a desired centre of (220, 90) gives a RetrainOffset of (20, -10).
            var desiredMiddle = new Vector2D(
 (searchRegion_.Left + searchRegion_.Right) / 2.0, (searchRegion_.Top + searchRegion_.Bottom) / 2.0);
            PartFinder.SearchRegion = searchRegion_;
            PartFinder.RetrainOffset = desiredCenter - desiredMiddle;

        }

        public bool PartFinderEnabled
        {
            // Both a part finder and its training are needed; an untrained part finder is left out
            // of Shapes and ignored by SetPartFinderSearchArea and Retrain.
            get { return partFinder_ != null && partFinder_.IsTrained; }
        }

        /// <summary>
        /// Maintains the valid gadget type collection.
        /// </summary>
        public ObservableCollection<Detector> Detectors
        {
            get { return detectors_; }
        }

        public bool CanOverrideOutputs
        {
            // Output overrides need both a trained part finder and External triggering.
            get { return (this.PartFinderEnabled && this.TriggerMode == GadgetConfigTriggerMode.External); }
        }


        /// <summary>
        /// Like the other settings below, it writes only on a real change, sends the value to every
        /// sensor, then raises a DocumentChanged that asks for no run.
        /// </summary>
        public virtual bool MachineDirectionHorizontal
        {
            get { return machineDirectionHorizontal_; }
            set
            {
                if (value != machineDirectionHorizontal_)
                {
                    machineDirectionHorizontal_ = value;
                    foreach (Sensor sensor in Sensors)
                    {
                        sensor.Rpc.SetMachineDirectionHorizontal(value);
                    }
                    OnDocumentChanged(DocumentRunMode.None);
                    OnPropertyChanged("MachineDirectionHorizontal");
                }
            }
        }

        #region Sensor Configuration Properties


        /// <summary>
        /// Set from the device in the constructor, then replaced by the simulator's value whenever
        /// UploadFromLocalSensor runs.
        /// </summary>
        private GadgetConfigTriggerMode triggerMode_;
        /// <summary>
        /// Unlike most settings, it also raises ShapeCollectionChanged, so the display is refreshed
        /// after a trigger change.
        /// </summary>
        public virtual GadgetConfigTriggerMode TriggerMode
        {
            get { return triggerMode_; }
            set
            {
                if (value != triggerMode_)
                {
                    triggerMode_ = value;
                    foreach(var sensor in Sensors)
                        sensor.Rpc.SetTriggerMode(value);
                    OnDocumentChanged(DocumentRunMode.None);
                    OnShapeCollectionChanged();
                    OnPropertyChanged("TriggerMode");
                }
            }
        }

        private ResolutionEnum resolution_;
        public virtual Size ResolutionXY
        {
            get { return Sensor.ResolutionToXY(Resolution); }
        }

        /// <summary>
        /// Resolution and window mode always travel together through Sensor.SetResolution, so
        /// changing either sends both to every sensor.
        /// </summary>
        public virtual ResolutionEnum Resolution
        {
            get { return resolution_; }
            set
            {
                if (value != resolution_)
                {
                    resolution_ = value;
                    Size xy = Sensor.ResolutionToXY(resolution_);
                    foreach (Sensor sensor in Sensors)
                    {
                        sensor.SetResolution(xy, windowMode_);
                    }
                    OnDocumentChanged(DocumentRunMode.None);
                    OnPropertyChanged("Resolution");
                }
            }
        }

        private bool windowMode_;
        public virtual bool WindowMode
        {
            get { return windowMode_; }
            set
            {
                if (value != windowMode_)
                {
                    windowMode_ = value;
                    Size xy = Sensor.ResolutionToXY(resolution_);
                    foreach (Sensor sensor in Sensors)
                    {
                        sensor.SetResolution( xy, windowMode_);
                    }
                    OnDocumentChanged(DocumentRunMode.None);
                    OnPropertyChanged("WindowMode");
                }
            }
        }
		
		
		/// <summary>
		/// Sets the fields only: no sensor call and no events. Default becomes VGAWide. A null
		/// windowMode becomes true on a colour sensor and false otherwise; a given value is used as
		/// it is.
		/// </summary>
		public void initResolution(ResolutionEnum resolution, bool? windowMode)
        {
            var colorSensor = this.Sensor.SupportsColor(); //is this a color sensor
            if (resolution == ResolutionEnum.Default)
            {
                this.resolution_ = ResolutionEnum.VGAWide;
            }
            else
            {
                this.resolution_ = resolution;
            }
			
			//If windowMode is null but the sensor is is color we set window mode to true or
			//false if not a color sensor.  This match the checkmate behavior.
            if (windowMode == null)
            {
                this.windowMode_ = colorSensor;
            }
            else
            {
                this.windowMode_ = windowMode ?? false;
            }
        }
		
		
        /// <summary>
        /// Sent to every sensor on change; the frame rate is not re-read here.
        /// </summary>
        private bool hdrEnabled_;
        public virtual Boolean HDREnabled
        {
          get { return hdrEnabled_; }
          set {
            if (value != hdrEnabled_) {
              hdrEnabled_ = value;
              foreach (Sensor sensor in Sensors) {
                sensor.Rpc.SetHDREnabled(value);
              }
              OnDocumentChanged(DocumentRunMode.None);
              OnPropertyChanged("HDREnabled");
            }
          }
        }

        /// <summary>
        /// Maximum frames per part under external triggering; written to every sensor on change.
        /// </summary>
        public virtual int MaxFramesPerPartExternal {
          get { return maxFramesPerPartExternal_; }
          set {
            if (value != maxFramesPerPartExternal_) {
              maxFramesPerPartExternal_ = value;
              foreach (Sensor sensor in Sensors) {
                sensor.Rpc.SetMaximumFramesPerPartExternal(maxFramesPerPartExternal_);
              }
              OnDocumentChanged(DocumentRunMode.None);
              OnPropertyChanged("MaxFramesPerPartExternal");
            }
          }
        }

        private double frameRate_;
        /// <summary>
        /// Only this assembly can set it; values come from the sensors' GetFrameRate after settings
        /// change, and PropertyChanged fires only when the value differs.
        /// </summary>
        public double FrameRate {
          get { return frameRate_; }
          internal set {
            if (value != frameRate_) {
              frameRate_ = value;
              OnPropertyChanged("FrameRate");
            }
          }
        }

        /// <summary>
        /// The device, not the simulator, picks the new gain and offset and returns a slider
        /// position. Only when that position differs is it copied to a separate simulator and are
        /// events raised; the frame rate is then re-read from the device. An unchanged position
        /// leaves everything as it was.
        /// </summary>
        public virtual void AutoSetGainOffset() {
          var oldSliderPosition = sliderPosition_;
          sliderPosition_ = Sensor.Rpc.AutoSetGainOffset();
          if (sliderPosition_ != oldSliderPosition)
          {
            if (LocalSensor != Sensor)
            {
              this.LocalSensor.Rpc.SetBrightnessSliderPosition(this.sliderPosition_);
            }
            OnDocumentChanged(DocumentRunMode.None);
            OnPropertyChanged("SliderPosition");
            this.FrameRate = Sensor.Rpc.GetFrameRate();
          }
        }

        /// <summary>
        /// The default units follow the current UI culture's region: millimetres if it is metric,
        /// inches otherwise.
        /// </summary>
        private LengthUnitType fieldOfViewUnits_ = new RegionInfo(CultureInfo.CurrentUICulture.LCID).IsMetric ?
                                                   LengthUnitType.Millimeters :
                                                   LengthUnitType.Inches;
        public LengthUnitType FieldOfViewUnits
        {
            get { return fieldOfViewUnits_; }
            set
            {
                if (value != fieldOfViewUnits_)
                {
                    // Sensors receive the new units before the field changes; the FieldOfView and
                    // SliderPosition setters follow the same order.
                    foreach (Sensor sensor in Sensors)
                    {
                        sensor.Rpc.SetFieldOfViewUnits(value.ToString());
                    }
                    fieldOfViewUnits_ = value;
                    OnDocumentChanged(DocumentRunMode.None);
                    OnPropertyChanged("FieldOfViewUnits");
                }
            }
        }

        /// <summary>
        /// The default field of view depends on whether the current UI culture's region is metric.
        /// </summary>
        private double fieldOfView_ = new RegionInfo(CultureInfo.CurrentUICulture.LCID).IsMetric ? 2.952755905511811 : 3.0;
        public virtual double FieldOfView
        {
            get { return fieldOfView_; }
            set
            {
                if (value != fieldOfView_)
                {
                    foreach (Sensor sensor in Sensors)
                    {
                        sensor.Rpc.SetFieldOfView(value);
                    }
                    fieldOfView_ = value;
                    OnDocumentChanged(DocumentRunMode.None);
                    OnPropertyChanged("FieldOfView");
                }
            }
        }

        /// <summary>
        /// The default display units follow the region: metres per second if metric, inches per
        /// second otherwise.
        /// </summary>
        private SpeedUnitType lineSpeedUnits_ = new RegionInfo(CultureInfo.CurrentUICulture.LCID).IsMetric ?
                                                SpeedUnitType.MetersPerSecond :
                                                SpeedUnitType.InchesPerSecond;
        public virtual SpeedUnitType LineSpeedUnits
        {
            get { return lineSpeedUnits_; }
            set
            {
                if (value != lineSpeedUnits_)
                {
                    lineSpeedUnits_ = value;
                    foreach (Sensor sensor in Sensors)
                    {
                        sensor.Rpc.SetLineSpeedUnits(lineSpeedUnits_.ToString());
                    }
                    OnDocumentChanged(DocumentRunMode.None);
                    OnPropertyChanged("LineSpeedUnits");
                }
            }
        }

        /// <summary>
        /// Gets or sets the speed that the units under inspection are moving. Used to dynamically control
        /// device timing properties, including strobing and exposure settings.
        /// - setting it causes the sensor and camera to be reconfigured appropriately
        /// </summary>
        private Speed lineSpeed_ = new RegionInfo(CultureInfo.CurrentUICulture.LCID).IsMetric ?
                                   new Speed(1.0, SpeedUnitType.MetersPerSecond) :
                                   new Speed(50.0, SpeedUnitType.InchesPerSecond);

        /// <summary>
        /// Compares with the Speed type's inequality; a real change converts the speed to inches
        /// per second for every sensor and raises DocumentChanged with no run requested.
        /// </summary>
        public virtual Speed LineSpeed
        {
            get { return lineSpeed_; }
            set
            {
                if (value != lineSpeed_)
                {
                    lineSpeed_ = value;
                    foreach (Sensor sensor in Sensors)
                    {
                        sensor.Rpc.SetLineSpeed(lineSpeed_.ToDouble(SpeedUnitType.InchesPerSecond));
                    }
                    OnDocumentChanged(DocumentRunMode.None);
                }
            }
        }


        /// <summary>
        /// Default brightness slider position used until a job is uploaded or AutoSetGainOffset
        /// runs.
        /// </summary>
        private double sliderPosition_ = 0.25;
        /// <summary>
        /// After a change is sent to every sensor, the frame rate is re-read from the device, which
        /// may raise a FrameRate PropertyChanged as well.
        /// </summary>
        public double SliderPosition {
          get { return sliderPosition_; }
          set {
            if (value != sliderPosition_) {
              foreach (Sensor sensor in Sensors) {
                sensor.Rpc.SetBrightnessSliderPosition(value);
              }
              sliderPosition_ = value;
              OnDocumentChanged(DocumentRunMode.None);
              this.FrameRate = Sensor.Rpc.GetFrameRate();
            }
          }
        }

        /// <summary>
        /// A single shared IlluminationConfig that the properties below change in place;
        /// illumChanged assigns this same object to each sensor's Illumination.
        /// </summary>
        private IlluminationConfig illumination_ = new IlluminationConfig();
        /// <summary>
        /// Pushes the whole illumination config to every sensor, so changing one field resends all
        /// of them.
        /// </summary>
        private void illumChanged() {
          foreach (Sensor sensor in Sensors) {
            sensor.Illumination = illumination_;
          }
          OnDocumentChanged(DocumentRunMode.None);
          OnPropertyChanged("Illumination");
        }
        /// <summary>
        /// Each illumination property below changes one field of the shared config and calls
        /// illumChanged only when the value really changes.
        /// </summary>
        public bool useInternalIllumination {
          get { return illumination_.internalEnabled; }
          set {
            if (value != illumination_.internalEnabled) {
              illumination_.internalEnabled = value;
              illumChanged();
            }
          }
        }

        public virtual bool useExternalIllumination {
          get { return illumination_.externalEnabled; }
          set {
            if (value != illumination_.externalEnabled) {
              illumination_.externalEnabled = value;
              illumChanged();
            }
          }
        }

        /// <summary>
        /// Strobe pulse width in microseconds, stored in the shared illumination config.
        /// </summary>
        public int strobePulseWidthUs {
          get { return illumination_.pulseWidthUs; }
          set {
            if (value != illumination_.pulseWidthUs) {
              illumination_.pulseWidthUs = value;
              illumChanged();
            }
          }
        }
        #endregion

        #region INotifyPropertyChanged Members

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised with the name given; callers pass the property's name as a literal string.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


        /// <summary>
        /// Moves the reader forward to the fileVersionInfo element and deserializes it, so callers
        /// keep reading the same reader after that block. Returns false when the element is
        /// missing, when reading fails (as with empty input), when the creator name differs from
        /// sensor.PreferredFirmwareName, or when reading the version fields throws. The out values
        /// are then left as new Version(). Exceptions from Deserialize itself are not caught here.
        /// </summary>
        private static bool GetJobVersionInfo(
                                              ref XmlReader reader, Sensor sensor,
                                              out Version fileVersion,
                                              out Version filePartialVersion,
                                              out Version fileFullVersion)
        {
            fileVersion = new Version();
            filePartialVersion = new Version();
            fileFullVersion = new Version();

            try
            {
                if (!reader.ReadToDescendant("fileVersionInfo"))
                    return false;        
            }
            catch (Exception)
            {
                //In the case where an empty string is passed "" in we end up here.
                return false;
            }

            
            // The root name must match the element the reader was moved to, or Deserialize will
            // not accept it.
            XmlSerializer vInfoSerializer = new XmlSerializer(typeof(SensorFileVersionInfo), new XmlRootAttribute("fileVersionInfo"));
            SensorFileVersionInfo fileVersionInfo = (SensorFileVersionInfo) vInfoSerializer.Deserialize( reader);
            
            // Jobs written by firmware with another name are rejected before any version is read.
            if (fileVersionInfo.Creator.Name != sensor.PreferredFirmwareName)
                return false;

            try
            {

            // The nested version fields may be missing, and reading them throws; the catch turns
            // that into a false return.
            fileVersion = fileVersionInfo.Creator.Version;
            filePartialVersion = fileVersionInfo.ReadabilityFirmwareVersions.Partial;
            fileFullVersion = fileVersionInfo.ReadabilityFirmwareVersions.Full;
                
            }           
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether a job is translatable and returns the translation status.
        /// </summary>
        /// <param name="sensor">The sensor that is being considered in translation.</param>
        /// <param name="info">JobCompatibility info with versioning information for the job</param>
        /// <returns>True, if translation is possible, otherwise false.</returns> 
        /// <remarks> The job is retrieved from the given sensor, unless a filename is provided.  
        /// If a filename is provided, the job is retrieved from the file.</remarks>
        public static TranslatableStatus JobRequiresTranslation(Sensor sensor, JobCompatibilityInfo info)
        {
            // Starts as NotTranslatable; only the older-than-partially-compatible branch can make
            // it Translatable, and only the final branch gives NotNeeded.
            TranslatableStatus translatableStatus = TranslatableStatus.NotTranslatable;
            SensorFileVersionInfo fileVersionInfo = info.fileVersion;

            // The sensor's detailed output counts are compared by index: 1 with the job's discrete
            // outputs and 2 with its virtual outputs.
            int[] NumOutputLines = sensor.GetDetailedNumOutputLines();
            if ((info.noOfOutputs.discreteOutputs != NumOutputLines[1]) || (info.noOfOutputs.virtualOutputs != NumOutputLines[2]))
                return TranslatableStatus.NotTranslatable;

            // A job whose creator name differs from the sensor's preferred firmware name is never
            // translatable.
            if (fileVersionInfo.Creator.Name != sensor.PreferredFirmwareName)
                return TranslatableStatus.NotTranslatable;

            Version fileVersion = fileVersionInfo.Creator.Version;
            Version filePartialVersion = fileVersionInfo.ReadabilityFirmwareVersions.Partial;
            Version fileFullVersion = fileVersionInfo.ReadabilityFirmwareVersions.Full;

            // Checks run in order and the first match wins: firmware older than the file's partial
            // or full readability version, or a file inside the partially compatible range, all
            // give NotTranslatable. A file older than PartiallyCompatibleFileVersion is
            // Translatable only if it is at least minTranslatableVersionStr; anything else gives
            // NotNeeded.
            if (sensor.FirmwareVersion < filePartialVersion)
            {
                translatableStatus = TranslatableStatus.NotTranslatable;
            }
            else if (sensor.FirmwareVersion < fileFullVersion)
            {
                translatableStatus = TranslatableStatus.NotTranslatable;
            }
            else if ((fileVersion >= sensor.PartiallyCompatibleFileVersion) && (fileVersion < sensor.FullyCompatibleFileVersion))
            {
                translatableStatus = TranslatableStatus.NotTranslatable;
            }
            else if (fileVersion < sensor.PartiallyCompatibleFileVersion)
            {
                translatableStatus = new Version(minTranslatableVersionStr) <= fileVersion ?
                    TranslatableStatus.Translatable : TranslatableStatus.NotTranslatable;
            }
            else
            {
                translatableStatus = TranslatableStatus.NotNeeded;
            }
            return translatableStatus;

        }

        /// <summary>
        /// A null or empty filename returns NotTranslatable without asking the sensor; otherwise
        /// the sensor supplies the compatibility info for that file.
        /// </summary>
        public static TranslatableStatus JobRequiresTranslation(Sensor sensor, string filename)
        {
            TranslatableStatus translatableStatus = TranslatableStatus.NotTranslatable;
            if (!string.IsNullOrEmpty(filename))
            {
                JobCompatibilityInfo info = sensor.Rpc.GetJobCompatibilityInfo(filename);
                translatableStatus = JobRequiresTranslation(sensor, info);
            }

            return translatableStatus;
        }


        /// <summary>
        /// Result of JobRequiresTranslation: no conversion needed, convertible, or not convertible.
        /// </summary>
        public enum TranslatableStatus { NotNeeded, Translatable, NotTranslatable };

        /// <summary>
        /// Set by CheckDocumentContents to say why it returned null, or whether the returned text
        /// is the original or the converted one.
        /// </summary>
        public enum ContentStatus { Original, Translated, TranslationCanceled, TranslationFailed, VersionNoSupported, CompatibilityFailure };


        // <summary>
        /// Checks the compatibility of the xml document contents send as string with the sensor and ask
        /// the user for confirmation if a conversion is needed.
        /// </summary>
        public static string CheckDocumentContents(
            IWin32Window owner, Sensor sensor, string docContents,
            bool warningsBeforeConversion, bool showResultWarnings,
            CompatibilityFailureCause[] ignoreFailureList, JobDifference[] ignoreDifferenceList,
            out ContentStatus docStatus, ref bool bMarkJobDirty)
        {
            // Set to Original first, so a null sensor returns null while the status still says
            // Original.
            docStatus = ContentStatus.Original;

            if (sensor == null)
                return null;

            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.IgnoreWhitespace = true;
            // This reader is advanced by GetJobVersionInfo and later searched for imageSize and
            // windowMode, so its position carries from step to step.
            XmlReader r = XmlReader.Create(new System.IO.StringReader(docContents), readerSettings);


            Version fileVersion = null, fileCurrentPartialVersion = null, fileCurrentFullVerison = null;

            if (!GetJobVersionInfo(ref r, sensor, out fileVersion, out fileCurrentPartialVersion, out fileCurrentFullVerison))
            {
                // No version information found - how to block and complain?
                docStatus = ContentStatus.VersionNoSupported;
                return null;
            }
            
            // First thing to do if inside the translation range is see if firmware and type support it
            if (fileVersion < sensor.PartiallyCompatibleFileVersion)
            {
                if (fileVersion < new Version(minTranslatableVersionStr))
                {
                    Utility.ShowMessageBox(owner, Properties.Resources.FileOlderThanFirmware);
                    docStatus = ContentStatus.VersionNoSupported;
                    return null;
                }

                if (warningsBeforeConversion)
                {
                    // The dirty flag is set before the user is asked, so it stays true even when
                    // the conversion is declined. It also suppresses the later NoFFPInJob prompt.
                    bMarkJobDirty = true;
                    string msg = Properties.Resources.DocumentCreatedOnLessCapableSensor + " \n" + Properties.Resources.Continue;
                    DialogResult result = Utility.ShowMessageBox(owner, msg, MessageBoxButtons.YesNo);
                    if ((result == DialogResult.No) || (result == DialogResult.Cancel))
                    {
                        docStatus = ContentStatus.TranslationCanceled;
                        return null;
                    }
                }
                XslCompiledTransform transform = new XslCompiledTransform(false);

                // The stylesheet is an embedded resource of this assembly, under this exact name.
                Stream stream = typeof(Document).Assembly.GetManifestResourceStream(@"Cognex.CheckMate.CheckerDoc.xsl");
                transform.Load(new XmlTextReader(stream));

                MemoryStream output = new MemoryStream();
                try
                {
                    XsltArgumentList xslParams = new XsltArgumentList();
                    // ProductIdentity 1025 makes both parameters false; a colour sensor turns off
                    // only the resolution parameter.
                    bool sensorSupportsResolution = (sensor.ProductIdentity != 1025) && (!sensor.SupportsColor());
                    bool sensorSupportsWindowMode = (sensor.ProductIdentity != 1025);
                    xslParams.AddParam("PARAM_SensorSupportsResolution", "", sensorSupportsResolution);
                    xslParams.AddParam("PARAM_SensorSupportsWindowing", "", sensorSupportsWindowMode);

                    // A new reader over the original text is needed because r has already been
                    // moved past the version block.
                    XmlReader reader = XmlReader.Create(new System.IO.StringReader(docContents), readerSettings);
                    transform.Transform(reader, xslParams, output);
                }
                catch (Exception)
                {
                    // Any failure in the transform ends with TranslationFailed, and a message only
                    // when showResultWarnings is set.
                    if (showResultWarnings)
                    {
                        Utility.ShowMessageBox(owner, Properties.Resources.FileOlderThanFirmware);
                    }

                    docStatus = ContentStatus.TranslationFailed;
                    return null;
                }

                // The output stream is rewound before reading, otherwise ReadToEnd would return an
                // empty string; the converted text replaces docContents from here on.
                output.Position = 0;
                StreamReader reader1 = new StreamReader(output);
                docContents = reader1.ReadToEnd();
                docStatus = ContentStatus.Translated;

                // The version block is read again from the converted text, so fileVersion and the
                // readability versions describe the converted job, and r is left just after its
                // version block for the checks below.
                r = XmlReader.Create(new System.IO.StringReader(docContents), readerSettings);


                if (!GetJobVersionInfo(ref r, sensor, out fileVersion, out fileCurrentPartialVersion, out fileCurrentFullVerison))
                {
                    // No version information found - how to block and complain?
                    docStatus = ContentStatus.TranslationFailed;
                    return null;
                }
            }

            // Now check compatibility...
            CompatibilityStatus compatStatus = sensor.GetCompatibility(docContents);
            List<JobDifference> otherDifferences = new List<JobDifference>();

            // When the sensor has factory-floor protocols on but the job does not require
            // CapabilityEnumKaraoke, a NoFFPInJob difference is recorded for the prompt further
            // down.
            if (sensor.NetworkConfig.FactoryFloorProtocolsEnabled)
            {
                if (-1 == Array.FindIndex(compatStatus.requiredCapabilities, cap => cap == CapabilityEnum.CapabilityEnumKaraoke))
                {
                    otherDifferences.Add(JobDifference.NoFFPInJob);
                }
            }

            // Both imageSize and windowMode must follow the version block in that order; if either
            // is missing, control falls to the BadDocument message at the end.
            if (r.ReadToFollowing("imageSize"))
            {
                Size imageSize = (Size)XmlSerializable.DeserializeObject(r, typeof(Size));
                if (r.ReadToFollowing("windowMode"))
                {
                    int jobWindowMode = (int)XmlSerializable.DeserializeObject(r, typeof(int));
					
					
                    // check for generic error: sensor lacks resolutions, type lacks resolutions, or sensor lacks window mode
                    if (!sensor.IsSizeSupported(imageSize) || !sensor.IsWindowModeSupported((jobWindowMode != 0)) ||
                        ((sensor.SupportsColor() && compatStatus.jobPersonality != "4G7C") ||
                         (!sensor.SupportsColor() && compatStatus.jobPersonality == "4G7C")))
                    {
                        // incompatible model or device number
                        if (showResultWarnings)
                            Utility.ShowMessageBox(owner,
                                                   string.Format(CultureInfo.CurrentUICulture,
                                                                 Properties.Resources.IncompatibleSensor, "Checker"));

                        docStatus = ContentStatus.CompatibilityFailure;
                        return null;
                    }

                    // When CheckFailureCause reports TooNew, this whole block is skipped and the
                    // method ends at the BadDocument message. Otherwise the causes are tested in
                    // order (TooOld, Internal, SensorCount, IOMode, FactoryFloorProtocols) and the
                    // first one reported ends with CompatibilityFailure.
                    if (!compatStatus.CheckFailureCause(CompatibilityFailureCause.TooNew, ignoreFailureList))
                    {
                        if (compatStatus.CheckFailureCause(CompatibilityFailureCause.TooOld, ignoreFailureList))
                        {
                            if (showResultWarnings)
                                Utility.ShowMessageBox(owner, Properties.Resources.FileOlderThanFirmware);

                            docStatus = ContentStatus.CompatibilityFailure;
                            return null;
                        }
                        else if (compatStatus.CheckFailureCause(CompatibilityFailureCause.Internal, ignoreFailureList))
                        {
                            if (showResultWarnings)
                                Utility.ShowMessageBox(owner, sensor.IsSimulator ? Properties.Resources.JobCreatedWithMoreRecentApplication : Properties.Resources.FileNewerThanFirmware);

                            docStatus = ContentStatus.CompatibilityFailure;
                            return null;
                        }
                        else if (compatStatus.CheckFailureCause(CompatibilityFailureCause.SensorCount, ignoreFailureList))
                        {
                            if (showResultWarnings)
                                Utility.ShowMessageBox(owner, Properties.Resources.IncompatibleJob_SensorCount);

                            docStatus = ContentStatus.CompatibilityFailure;
                            return null;
                        }
                        else if (compatStatus.CheckFailureCause(CompatibilityFailureCause.IOMode, ignoreFailureList))
                        {
                            if (showResultWarnings)
                            {
                                string jobIOModeStr;
                                string[] supportedIoModes = sensor.SupportedIOModes;
                                // With more than one supported IO mode, the message names the
                                // first supported mode that differs from the sensor's current one,
                                // localized, or "<unknown>" if none differs; otherwise the generic
                                // incompatible-sensor message is shown.
                                if ((supportedIoModes != null) && (supportedIoModes.Length > 1))
                                {
                                    string jobIOMode = "<unknown>";
                                    int iFoundStr = Array.FindIndex(supportedIoModes, item => item.CompareTo(sensor.IOMode) != 0);
                                    if (iFoundStr != -1)
                                    {
                                        jobIOMode = supportedIoModes[iFoundStr];
                                    }
                                    jobIOModeStr = Utility.GetLocalizedString(Properties.Resources.ResourceManager, jobIOMode);
                                    Utility.ShowMessageBox(owner,
                                                           String.Format(CultureInfo.CurrentUICulture,
                                                                         Properties.Resources.IncompatibleJob_IOMode, jobIOModeStr));
                                }
                                else
                                {
                                    Utility.ShowMessageBox(owner,
                                           String.Format(CultureInfo.CurrentUICulture,
                                                         Properties.Resources.IncompatibleSensor, "Checker"));
                                }


                            }

                            docStatus = ContentStatus.CompatibilityFailure;
                            return null;
                        }
                        else if (compatStatus.CheckFailureCause(CompatibilityFailureCause.FactoryFloorProtocols, ignoreFailureList))
                        {
                            if (showResultWarnings)
                                Utility.ShowMessageBox(owner, Properties.Resources.IncompatibleJob_FFP);

                            docStatus = ContentStatus.CompatibilityFailure;
                            return null;
                        }


                        // The NoFFPInJob prompt appears only when warnings are on, the job is not
                        // already dirty, and that difference is not in ignoreDifferenceList; a
                        // null list ignores nothing. Accepting marks the job dirty, and declining
                        // ends with CompatibilityFailure.
                        if (showResultWarnings
                            && !bMarkJobDirty // since we are already dirty and spitting a message anyway - skip the "add data" message
                            )
                        {
                            //Check to see if the backwards compatibility file warning should be displayed
                            //Don't nag the user that the added useful data feature is not enabled if the conversion has already occurred
                            if (otherDifferences.FindIndex(diff => diff == JobDifference.NoFFPInJob) != -1)
                            {
                                if ((ignoreDifferenceList == null) ||
                                    (-1 == Array.FindIndex(ignoreDifferenceList, diff => diff == JobDifference.NoFFPInJob)))
                                {
                                    bMarkJobDirty = true;
                                    string msg = Properties.Resources.DocumentCreatedOnLessCapableSensor + " \n" + Properties.Resources.Continue;
                                    DialogResult result = Utility.ShowMessageBox(owner, msg, MessageBoxButtons.YesNo);
                                    if ((result == DialogResult.No) || (result == DialogResult.Cancel))
                                    {
                                        docStatus = ContentStatus.CompatibilityFailure;
                                        return null;
                                    }
                                }
                            }
                        }

                        // An old personality is refused with a message naming the localized job
                        // personality.
                        if (compatStatus.CheckFailureCause(CompatibilityFailureCause.OldPersonality, ignoreFailureList))
                        {
                            if (showResultWarnings)
                            {
                                string localizedPersonality = Utility.GetLocalizedString(Properties.Resources.ResourceManager, compatStatus.jobPersonality);
                                String msg = string.Format(CultureInfo.CurrentUICulture,
                                                           Properties.Resources.IncompatibleJob_Personality,
                                                           localizedPersonality);
                                Utility.ShowMessageBox(owner, msg);
                            }

                            docStatus = ContentStatus.CompatibilityFailure;
                            return null;
                        }

                        // some issues are displayed, but we continue anyway to the dialog
                        if (sensor.FirmwareVersion < fileCurrentFullVerison)
                        {
                            if (showResultWarnings)
                                Utility.ShowMessageBox(owner, Properties.Resources.FileSlightlyNewerThanFirmware);
                        }

                        if (fileVersion < sensor.FullyCompatibleFileVersion)
                        {
                            if (showResultWarnings)
                                Utility.ShowMessageBox(owner, Properties.Resources.FileSlightlyOlderThanFirmware);
                        }
                        // On success docStatus is still Original or, after a conversion,
                        // Translated, and the text returned is the one that was checked.
                        return docContents;
                    }
                }
            }

            // Reached when imageSize or windowMode is missing or TooNew is reported; this message
            // is shown even when showResultWarnings is false.
            Utility.ShowMessageBox(owner, Properties.Resources.BadDocument);
            docStatus = ContentStatus.CompatibilityFailure;
            return null;
        }

        // <summary>
        /// Checks the compatibility of the xml document contents send as string with the sensor and ask
        /// the user for confirmation if a conversion is needed.
        /// </summary>
        public static string CheckDocumentContents(
            IWin32Window owner, Sensor sensor, string docContents, ref bool bMarkJobDirty)
        {
            ContentStatus docStatus;
            return CheckDocumentContents(
                owner, sensor, docContents, true, true, null, null, out docStatus, ref bMarkJobDirty);
        }
    }

}
