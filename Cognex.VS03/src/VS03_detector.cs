/*
 * Defines an abstract edge-detector gadget that mirrors its polarity, sensitivity, search region
 * and rotation setting to sensors over RPC, and provides geometry and drawing helpers that place
 * detected edges on the display and snap to the nearest candidate edge. A second class compares a
 * sensor's firmware with an embedded version and with this application's version, asks the user
 * about an upgrade or downgrade, and runs the upload. A third class parses Intel HEX loader files
 * record by record, checking checksums and addresses. It either sends the packed records to the
 * sensor or rebuilds a flash image to compare sector by sector with flash read back from the
 * sensor. Setters push changes out to the sensors, while Upload writes fields directly, so reading
 * settings back from a sensor sends nothing out.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

using Cognex.Mathematics;
using Cognex.Windows.Forms;
using Cognex.Utilities;
using Cognex.VS03Shared;

namespace Cognex.VS03
{
    /// <summary>
    /// Base for edge detectors: holds the search-region geometry and edge settings, keeps every
    /// connected sensor in step with them, and turns sensor results into Found, FoundCentre and
    /// FoundAngle for drawing. Derived classes supply RemoteTypeName, AngleOk and PlacementCursor.
    /// </summary>
    [Serializable]
    public abstract class EdgeDetector : Detector
    {
        /// <summary>
        /// Starting sensitivity for a new detector; Upload and the setter replace it.
        /// </summary>
        private int sensitivity_ = 50;
        /// <summary>
        /// Only width and height matter here: the SearchRegion setter rebuilds the box from its
        /// size and moves any offset into the gadget's Centre.
        /// </summary>
        protected Box searchRegion_ = new Box();
        private EdgePolarity polarity_;
        private bool allowRotation_;
        /// <summary>
        /// Three states: null until a result arrives, then true or false as reported by
        /// UpdateResult.
        /// </summary>
        private bool? found_ = null;
        private Vector2D foundCentre_;
        private Angle foundAngle_;

        /// <summary>
        /// Excluded from serialization, so a deserialized detector starts with this off (the bool
        /// default).
        /// </summary>
        [NonSerialized]
        private bool drawAllEdges_;

        /// <summary>
        /// Textual type name used in the VE03 user it's sent to
        /// </summary>
        public abstract string RemoteTypeName
        {
            get;
        }

        /// <summary>
        /// Derived classes decide whether an edge angle is acceptable; the image size is passed so
        /// the test can depend on it.
        /// </summary>
        public abstract bool AngleOk(Angle angle, System.Drawing.Size imageSize);

        /// <summary>
        /// Each settings setter below follows one order: skip if unchanged, store, send to
        /// LocalSensor, send to SensorX if it is another sensor, mark the document changed in Edit
        /// mode, then notify.
        /// </summary>
        public EdgePolarity Polarity
        {
            get { return polarity_; }
            set
            {
                // Re-assigning the same value sends no RPC, marks nothing changed and raises no
                // event.
                if (this.Polarity != value)
                {
                    polarity_ = value;
                    // The local sensor is always updated; SensorX gets its own call only when it
                    // is a different object, so one sensor isn't sent the value twice.
                    LocalSensor.Rpc.SetEdgeDetectorPolarity(Id, value);
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetEdgeDetectorPolarity(Id, value);
                    }

                    Document.GadgetChanged(DocumentRunMode.Edit, false);
                    OnPropertyChanged("Polarity");
                }
            }
        }
        public int Sensitivity
        {
            get { return sensitivity_; }
            set
            {
                if (sensitivity_ != value)
                {
                    sensitivity_ = value;
                    LocalSensor.Rpc.SetEdgeDetectorSensitivity(Id, sensitivity_);
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetEdgeDetectorSensitivity(Id, sensitivity_);
                    }

                    Document.GadgetChanged(DocumentRunMode.Edit, false);
                    OnPropertyChanged("Sensitivity");
                }
            }
        }
        public virtual Box SearchRegion
        {
            get { return searchRegion_; }
            set
            {
                if (searchRegion_ != value)
                {
                    double searchRegionWidth = value.Width;
                    double searchRegionHeight = value.Height;
                    // Move between the old and new region centres, in the region's own unrotated
                    // frame; dragging the region 10 units right gives a shift of (10, 0).
                    Vector2D shift =
                        value.Centre - searchRegion_.Centre;

                    // The stored region keeps only the new size; its position is carried by the
                    // gadget's Centre instead.
                    searchRegion_ = new Box(
                        searchRegionWidth, searchRegionHeight);

                    LocalSensor.Rpc.SetEdgeDetectorSearchRegion(Id, searchRegion_);
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetEdgeDetectorSearchRegion(Id, searchRegion_);
                    }

                    // The shift is rotated by the gadget's Angle to turn it into image coordinates
                    // before Centre moves; at 90 degrees the (10, 0) shift becomes a 10-unit move
                    // along the image's other axis.
                    Centre += shift.Rotate(Angle);

                    Document.GadgetChanged(DocumentRunMode.Edit, false);
                    OnPropertyChanged("SearchRegion");
                    // These properties depend on the region size, so bound views must refresh them
                    // too.
                    OnPropertyChanged("ToolTipPositionScalingFactor");
                    OnPropertyChanged("PositionThresholdLower");
                    OnPropertyChanged("PositionThresholdUpper");
                }
            }
        }
        public bool AllowRotation
        {
            get { return allowRotation_; }
            set
            {
                if (allowRotation_ != value)
                {
                    allowRotation_ = value;
                    LocalSensor.Rpc.SetEdgeDetectorAllowRotation(Id, allowRotation_);
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetEdgeDetectorAllowRotation(Id, allowRotation_);
                    }

                    Document.GadgetChanged(DocumentRunMode.Edit, false);
                    OnPropertyChanged("AllowRotation");
                }
            }
        }

        /// <summary>
        /// Smallest allowed region size, a fixed 3 by 3.
        /// </summary>
        protected System.Drawing.Size MinSize
        {
            get
            {
                return new System.Drawing.Size(3, 3);
            }
        }
        protected System.Drawing.Size MaxSize
        {
            get
            {
                // A square whose side is the larger image dimension, so a 640 by 480 image gives
                // 640 by 640.
                System.Drawing.Size imageSize = LocalSensor.ImageSize;

                int maximumSideLength =
                    Math.Max(imageSize.Width, LocalSensor.ImageSize.Height);

                return new System.Drawing.Size(maximumSideLength, maximumSideLength);
            }
        }

        public bool? Found
        {
            get { return found_; }
            set
            {
                // Only a real change raises the notification; FoundCentre and FoundAngle below
                // raise none, so they are read after UpdateResult has set them.
                if (found_ != value)
                {
                    found_ = value;
                    OnPropertyChanged("Found");
                }
            }
        }
        public Vector2D FoundCentre
        {
            get { return foundCentre_; }
            set { foundCentre_ = value; }
        }
        public Angle FoundAngle
        {
            get { return foundAngle_; }
            set { foundAngle_ = value; }
        }

        protected abstract Cursor PlacementCursor
        {
            get;
        }
        /// <summary>
        /// Switches the display to this detector's cursor and returns the instruction text to show
        /// while the user places it.
        /// </summary>
        public override string PlacementStart(Display display)
        {
            display.Cursor = PlacementCursor;
            return Properties.Resources.CreateEdgeDetectorInstructions;
        }

        /// <summary>
        /// Pushes all settings to the given sensor after the base data, including that sensor's own
        /// image size, which the setters never send.
        /// </summary>
        internal override void Download(Sensor sensor)
        {
            base.Download(sensor);
            sensor.Rpc.SetEdgeDetectorSearchRegion(Id, SearchRegion);
            sensor.Rpc.SetEdgeDetectorPolarity(Id, Polarity);
            sensor.Rpc.SetEdgeDetectorSensitivity(Id, Sensitivity);
            sensor.Rpc.SetEdgeDetectorImageSize(Id, new Vector2D(
                sensor.ImageSize.Width, sensor.ImageSize.Height));
            sensor.Rpc.SetEdgeDetectorAllowRotation(Id, AllowRotation);
        }

        /// <summary>
        /// Reads the settings back into the fields, not through the setters, so the values aren't
        /// echoed over RPC, no document change is flagged and no property events fire.
        /// </summary>
        internal override void Upload(Sensor sensor)
        {
            base.Upload(sensor);
            searchRegion_ = sensor.Rpc.GetEdgeDetectorSearchRegion(Id);
            polarity_ = sensor.Rpc.GetEdgeDetectorPolarity(Id);
            sensitivity_ = sensor.Rpc.GetEdgeDetectorSensitivity(Id);
            allowRotation_ = sensor.Rpc.GetEdgeDetectorAllowRotation(Id);
        }

        /// <summary>
        /// Copies one run's outcome; the result is expected to be an EdgeResult, and its angle
        /// arrives in degrees and is turned into an Angle.
        /// </summary>
        internal override void UpdateResult(DetectorResult detectorResult)
        {
            base.UpdateResult(detectorResult);

            EdgeResult edgeResult = detectorResult as EdgeResult;

            Found = edgeResult.Found;
            FoundCentre = edgeResult.FoundCentre;
            FoundAngle = Angle.FromDegrees(edgeResult.FoundAngle);
            Pass = edgeResult.Pass;
        }

        /// <summary>
        /// Edges are drawn along the region's y axis, so their nominal length is the region height.
        /// </summary>
        public double edgeLength(Box searchRegion)
        {
            return searchRegion.Height;
        }
        /// <summary>
        /// Stretches the length by 1/cos of the angle between edge and region so a tilted edge
        /// still spans the region height; height 40 with a 60-degree difference gives 40 / 0.5 =
        /// 80, while equal angles give 40.
        /// </summary>
        protected double displayedEdgeLength(
            Box searchRegion, Angle edgeAngle, Angle angle)
        {
            return edgeLength(searchRegion) / Math.Cos(
                (edgeAngle - angle ).ToRadians());
        }

        public double EdgeLength
        {
            get
            {
                return edgeLength( SearchRegion );
            }
        }

        protected double getAngleSelectorLength()
        {
            return getAngleSelectorLength(SearchRegion);
        }
        /// <summary>
        /// Half the edge length plus a fixed share of the image height; the division is on ints, so
        /// region height 40 and image height 480 give 20 + 34 = 54.
        /// </summary>
        protected double getAngleSelectorLength(Box positionRegion)
        {
            return edgeLength(positionRegion) / 2 +
                LocalSensor.ImageSize.Height / 14;
        }
        /// <summary>
        /// Completes placement at the mouse-up point: the simulator creates the detector and places
        /// it itself, then the placed geometry is read back, and an animation built from that size
        /// and centre starts as the display's drag shape.
        /// </summary>
        public override bool PlacementMouseUp(Display display, MouseEventArgs e, Sensor simulator)
        {
            // NameRoot is a format string; the number 1 is substituted into it.
            Name =
                String.Format(
                    CultureInfo.CurrentUICulture, NameRoot, 1);
            simulator.Rpc.CreateDetector(Name, RemoteTypeName);

            // The mouse location is in display pixels, so it is mapped back to image coordinates
            // with the inverse of ImageToDisplay.
            simulator.Rpc.AutoPlaceDetector(
                Name,
                display.ImageToDisplay.Inverse() * new Vector2D(e.Location.X, e.Location.Y),
                display.Image);
            // Uploading fills in the search region, polarity, sensitivity and rotation chosen by
            // the simulator, which the animation size below relies on.
            Upload(simulator);

            // Region size rounded to whole pixels, so 40.6 by 20.2 becomes 41 by 20.
            AnimatedSize = new System.Drawing.Size((int)System.Math.Round(SearchRegion.Width), (int)System.Math.Round(SearchRegion.Height));

            AnimatedCenter = Centre;
            display.DragShape = this;
            UpdateAnimationString(true, false);

            return true;
        }

        //edge angle in not relative to search region angle.
        protected void drawEdge(
            System.Drawing.Graphics graphics,
            Display display,
            Transform2D displayFromEdge,
            Box searchRegion,
            Angle searchRegionAngle,
            Angle edgeAngle,
            bool found,
            bool pass)
        {
            // The x-scale entry of ImageToDisplay is used as the zoom factor.
            double scale = display.ImageToDisplay.Element00;

            double displayedLength =
                displayedEdgeLength( searchRegion, edgeAngle, searchRegionAngle);

            // Both ends sit at x = -1/scale in the edge frame, so the offset from the edge axis
            // shrinks as zoom grows (-0.5 at scale 2); the ends lie half the displayed length
            // above and below the centre.
            Vector2D startPoint = displayFromEdge * new Vector2D(
                -1 / scale,
                -displayedLength / 2);
            Vector2D endPoint = displayFromEdge * new Vector2D(
                -1 / scale,
                displayedLength / 2);

            // Draw the detected edge
            using (
                System.Drawing.Pen pen = new System.Drawing.Pen(
                    found && pass ? Gadget.PassColor : Gadget.FailColor, 2))
            {
                // A missing edge is drawn thinner and dashed (2 on, 2 off) to tell it apart from a
                // found but failing one.
                if (!found)
                {
                    pen.DashPattern = new float[] { 2, 2 };
                    pen.Width = 1.5F;
                }
                graphics.DrawLine(pen, startPoint, endPoint);
            }
        }

        public bool DrawAllEdges
        {
            get
            {
                return drawAllEdges_;
            }
            set
            {
                drawAllEdges_ = value;
            }
        }
        /// <summary>
        /// Draws each candidate edge in yellow; Angles and Centres are parallel arrays, and Angles
        /// sets the count.
        /// </summary>
        protected void DrawEdges(Display display, System.Drawing.Graphics graphics,
                Vector2D center, Angle searchRegionAngle,
                EdgeDetectorAllEdges edges
                )
        {
            Transform2D imageFromDisplay = display.ImageToDisplay;

            using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Yellow))
            {
                for (int is_ = 0; is_ < edges.Angles.Length; ++is_)
                {
                    Angle angle = Angle.FromDegrees(edges.Angles[is_]);
                    // Frame for this candidate: rotated by its angle about its centre, then taken
                    // to display coordinates.
                    Transform2D transform = imageFromDisplay * new Transform2D(angle, 1, edges.Centres[is_]);

                    // Length uses the current SearchRegion, not a region passed in, with the same
                    // cosine stretch as drawEdge.
                    double displayedLength = displayedEdgeLength(
                        SearchRegion, angle, searchRegionAngle);

                    graphics.DrawLine(pen,
                            transform * new Vector2D(0, -displayedLength / 2),
                            transform * new Vector2D(0, displayedLength / 2));
                }
            }
        }

        // returns a point on the line of length `length' centered at `center' and
        // tilted at `angle' that is clipped to fit in the search area.
        protected Vector2D ClipLine(Box searchRegion,
                Vector2D center,
                double length,
                Angle angle)
        {
            // A zero-width vertical box of the given length stands in for the line so
            // MoveToFitInsideOf can do the clipping.
            Box line = new Box(new Vector2D(0, -length / 2), new Vector2D(0, length / 2));
            // Transforming the box centre, the origin, gives the requested center; only the box
            // position changes.
            line.Centre = new Transform2D(angle, 1, center) * line.Centre;
            // Shifts the box, without shortening it, until it lies inside the region; its centre
            // after the move is the clipped point.
            line.MoveToFitInsideOf(searchRegion);
            return line.Centre;
        }

        // returns a point the point fits inside of the search area.
        protected Vector2D ClipPoint(Box searchRegion,
                Vector2D point)
        {
            // A zero-size box at the point; after fitting, its upper-left corner is the clamped
            // point.
            Box box = new Box(point, point);
            box.MoveToFitInsideOf(searchRegion);
            return box.UpperLeft;
        }

        // set newCenter, newAngle, and newLightToDark to the position, angle, and polarity of the closest
        // edge to the idealCenter.
        // returns false if allEdges contains no edges
        protected bool SnapToClosestEdge(EdgeDetectorAllEdges allEdges,
                Vector2D idealCenter,
                out Vector2D newCenter,
                out Angle newAngle,
                out bool newLightToDark)
        {
            // Maps the detector frame (its Angle and Centre) to the image; the inverse brings edge
            // centres into the detector frame, where idealCenter must also be given.
            Transform2D transform = new Transform2D(Angle, 1, Centre);
            Transform2D inverseTransform = transform.Inverse();
            newCenter = new Vector2D();
            newAngle = new Angle();
            // Values returned when there are no edges: origin, zero angle and light-to-dark.
            newLightToDark = true;
            if (allEdges.Centres.Length == 0)
            {
                return false;
            }
            double minDistance = Double.MaxValue;
            for (int i = 0; i < allEdges.Centres.Length; ++i)
            {
                Angle angle = Angle.FromDegrees(allEdges.Angles[i]);
                double displayedLength = displayedEdgeLength(
                    SearchRegion, angle, Angle);
                // Edge centre in detector coordinates; this is also the value handed back as
                // newCenter.
                Vector2D center = inverseTransform * allEdges.Centres[i];

                // Orientation relative to the detector, while newAngle below keeps the absolute
                // edge angle.
                Transform2D edgeTransform = new Transform2D(angle - Angle, 1, center);
                Vector2D upperPoint = edgeTransform * new Vector2D(0, -displayedLength / 2);
                Vector2D lowerPoint = edgeTransform * new Vector2D(0, displayedLength / 2);
                LineSegment lineSegment = new LineSegment(upperPoint, lowerPoint);

                // Distance to the segment rather than to its midpoint, so an edge whose line
                // passes close to idealCenter can win even if its midpoint is farther away.
                double distance = lineSegment.DistanceFrom(idealCenter);
                // The strict comparison keeps the first of equally near edges.
                if (distance < minDistance)
                {
                    minDistance = distance;
                    newCenter = center;
                    newAngle = angle;
                    newLightToDark = allEdges.LightToDarks[i];
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Decides whether a sensor's firmware and this application fit together, asks the user about
    /// an upgrade or downgrade, and runs the upload while tracking that one is in progress.
    /// </summary>
    public class FirmwareResponsible
    {
        private readonly System.Windows.Forms.Form form_;
        private readonly Platform platform_;
        /// <summary>
        /// Set while a flash upload runs; exposed as LDRUploadInProgress and cleared again in
        /// UploadLDR's finally block.
        /// </summary>
        private bool firmwareUploadInProgress_;

        public FirmwareResponsible( Platform platform, System.Windows.Forms.Form form)
        {
            form_ = form;
            platform_ = platform;
            firmwareUploadInProgress_ = false;
        }

        public bool LDRUploadInProgress
        {
            get
            {
                return firmwareUploadInProgress_;
            }
        }

        /// <summary>
        /// Returns Upgrade when the sensor firmware is older than the embedded one and a developer
        /// may replace it, Downgrade when the sensor needs a newer application, Error when the
        /// mismatch can't be handled, and Compatible otherwise. Messages are shown here; the caller
        /// decides on the upload.
        /// </summary>
        public ModelAndAppCompatibility CheckFirmwareCompatibility(
            UserLevel currentAppUserLevel, Sensor sensor)
        {
            // On top we check the firmware
            if (Utility.CompareVersions(sensor.FirmwareVersion, EmbeddedFirmwareVersion,
                3) < 0)
            {
                // Only developer users may refresh old firmware; everyone else gets a message and
                // Error.
                if (currentAppUserLevel != UserLevel.Developer)
                {
                    Utility.ShowMessageBox(form_,
                        string.Format(
                            CultureInfo.CurrentUICulture, Properties.Resources.FirmwareOldAndUserCannotRefresh, sensor.Name),
                        MessageBoxButtons.OK);
                    return ModelAndAppCompatibility.Error;
                }
                else
                {

                    //sensor doesn't support model
                    if (!CheckerModels.DoesSupportFirmware(sensor.ProductIdentity, EmbeddedFirmwareVersion))
                    {
                        // Even a developer can't upgrade a model that doesn't support the embedded
                        // firmware version.
                        Utility.ShowMessageBox(form_,
                            String.Format(CultureInfo.CurrentUICulture, Properties.Resources.ApplicatioDoesNotSupportModel,
                            CheckerModels.ConvertIDToString(sensor.ProductIdentity)), MessageBoxButtons.OK);
                        return ModelAndAppCompatibility.Error;
                    }
                    return ModelAndAppCompatibility.Upgrade;
                }

            }
            else
            {

                // The application version comes from the product version; the sensor reports the
                // application versions it works with.
                Version appVersion = new Version(System.Windows.Forms.Application.ProductVersion);
                CompatibleVersions cv = sensor.Rpc.GetAppCompatibleVersions(
                "CheckMate");


                bool doesSupportModel = CheckerModels.DoesSupportFirmware(sensor.ProductIdentity, EmbeddedFirmwareVersion);
                // When this application is below the sensor's partial-compatibility version and
                // the model can run the embedded firmware, the result is Downgrade.
                if (doesSupportModel && Utility.CompareVersions(appVersion, cv.Partial, 3) < 0)
                {
                    return ModelAndAppCompatibility.Downgrade;
                }
                // Between the partial and full versions only a notice is shown; pressing OK keeps
                // the result Compatible.
                if (appVersion < cv.Full)
                {

                    // show the message that the app requests that the user downgrade thier machine
                    DialogResult result = Utility.ShowMessageBox(form_,
                        Properties.Resources.ApplicationSlightlyOld, MessageBoxButtons.OK);
                    if (result != DialogResult.OK)
                    {
                        return ModelAndAppCompatibility.Error;
                    }
                    return ModelAndAppCompatibility.Compatible;

                }

                return ModelAndAppCompatibility.Compatible;
            }
        }

        /// <summary>
        /// Only these two results mean the embedded firmware must be written.
        /// </summary>
        public bool EmbeddedFirmwareUploadRequired(ModelAndAppCompatibility comp)
        {
            return comp == ModelAndAppCompatibility.Downgrade || comp == ModelAndAppCompatibility.Upgrade;
        }

        /// <summary>
        /// Asks the matching yes/no question for Upgrade, Downgrade or NoFirmware; any other value
        /// returns false without a prompt.
        /// </summary>
        public bool UserWantsUpload(ModelAndAppCompatibility comp, string sensorName)
        {
            string strCompatibilityMessage = null;
            switch (comp)
            {
                case ModelAndAppCompatibility.Upgrade:
                    strCompatibilityMessage = String.Format(
                       CultureInfo.CurrentUICulture, Properties.Resources.FirmwareOld, sensorName);
                    break;

                case ModelAndAppCompatibility.Downgrade:
                    strCompatibilityMessage = String.Format(
                        CultureInfo.CurrentUICulture, Properties.Resources.ApplicationOld, sensorName);
                    break;
                case ModelAndAppCompatibility.NoFirmware:
                    strCompatibilityMessage = Properties.Resources.ConnectToPost;
                    break;



            }
            // The && short-circuits, so no dialog appears when no message was chosen, and only an
            // explicit Yes counts.
            return strCompatibilityMessage !=null &&
                   Utility.ShowMessageBox(form_,
                    strCompatibilityMessage, MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        /// <summary>
        /// Writes a loader file to the sensor: puts it in standby, shows a progress dialog,
        /// programs flash, then reports success. Any exception becomes a message box and a false
        /// result, and the watchdog timeout and progress flag are restored in finally either way.
        /// </summary>
        public bool UploadLDR(Sensor sensor,System.IO.Stream stream, bool isFirmware)
        {
            if (sensor == null)
            {
                throw new ArgumentNullException("sensor");
            }
            if (platform_.RunnerPlatform == RunnerPlatform.VE03)
            {
                // We could tell the Watchdog to wait for the UI thread rather than telling it
                // to wait 35 seconds.  However, saying that we might hang for 35 seconds won't sound
                // as odd to the user as saying that we might be too busy to or unable
                // to complete some operation.
                WatchdogKicker.Instance.SetLongUIThreadTimeOut();
            }
            bool result = false;
            try
            {
                // Standby is requested only from a sensor that is running firmware.
                if (sensor.HasFirmware)
                {
                    sensor.SetStandbyMode();
                }

                // Repaints the form before the blocking work starts.
                form_.Refresh();

                using (IndeterminateProgressDialog progress =
                    IndeterminateProgressDialog.Create(form_,
                        Properties.Resources.UploadingFirmware))
                {
                    firmwareUploadInProgress_ = true;

                    // Firmware below 7.1.11 gets chatter enabled first; the same version bounds
                    // the non-hashed send path in FlashUploader.
                    if (sensor.HasFirmware && sensor.FirmwareVersion < new Version(7, 1, 11))
                    {
                        sensor.SetChatterEnable(true);
                    }

                    FlashUploader fu = new FlashUploader();
                    fu.ProgramFlash(sensor, stream, isFirmware);
                    // The progress dialog is closed before the success box so the two don't
                    // overlap.
                    progress.Dispose();

                    // The action passed here resets the in-progress flag; the finally block resets
                    // it as well.
                    using (new DisposableAction(() => { firmwareUploadInProgress_ = false; }))
                    {
                        Utility.ShowMessageBox(form_,
                            String.Format(
                                CultureInfo.CurrentUICulture, Properties.Resources.FlashUpdated, "Checker"));
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Utility.ShowMessageBox(form_, ex.Message);
                result = false;
            }
            finally
            {
                // Undoes the long timeout set at the start, whether or not the upload worked.
                if (platform_.RunnerPlatform == RunnerPlatform.VE03)
                {
                    WatchdogKicker.Instance.SetShortUIThreadTimeOut();
                }
                firmwareUploadInProgress_ = false;
            }

            return result;
        }

        /// <summary>
        /// The firmware version bundled with the application, compared with the sensor's in
        /// CheckFirmwareCompatibility.
        /// </summary>
        private Version EmbeddedFirmwareVersion
        {
            get
            {
                return new Version("8.1.271.0");
            }
        }
    }
    /// <summary>
    /// Parses Intel HEX loader files: ProgramFlash packs validated records and sends them to the
    /// sensor, while verifyLdr builds a full flash image and compares it with flash read back from
    /// the sensor.
    /// </summary>
    public class FlashUploader
    {
        /// <summary>
        /// Reads the file line by line, packing each kept record (its fields minus the checksum)
        /// back to back in bytes, and sends the buffer when the end-of-file record arrives. Throws
        /// ArgumentException for a malformed line, bad checksum, out-of-range address, unknown
        /// record, wrong firmware name, unsupported model, failed response or missing end record.
        /// </summary>
        public void ProgramFlash(Sensor sensor, Stream stream, bool isFirmware)
        {
            if ((null == sensor.ISensor) || (null == stream))
            {
                throw new ArgumentNullException("Argument can't be null!");
            }

            // Stream length is an upper bound, because each record takes 11 + 2n characters of
            // text but only n + 4 bytes here.
            Byte[] bytes = new Byte[stream.Length];
            // High address bits from the last extended-address record, already shifted; zero until
            // one appears.
            UInt64 upperAddressBits = 0;
            // Write position in bytes; it moves only past records that are kept.
            int pos = 0;
            using (StreamReader sr = new StreamReader(stream))
            {
                String line;
                int lineNumber = 1;
                String name = null;
                Version version = new Version(0, 0, 0, 0);
                while ((line = sr.ReadLine()) != null)
                {
                    // At least a colon plus count, address, type and checksum: 1 + 2 + 4 + 2 + 2 =
                    // 11 characters.
                    if ((line.Length < 11) || (line[0] != ':'))
                    {
                        throw new ArgumentException(String.Format(
                            CultureInfo.CurrentUICulture, Properties.Resources.BadHex32File, lineNumber));
                    }
                    Byte length = Byte.Parse(line.Substring(1, 2), NumberStyles.AllowHexSpecifier,
                         CultureInfo.InvariantCulture);

                    // The line must be exactly that long, so 16 data bytes need 11 + 32 = 43
                    // characters.
                    if (11 + 2 * length != line.Length)
                    {
                        throw new ArgumentException(String.Format(
                            CultureInfo.CurrentUICulture, Properties.Resources.BadHex32File, lineNumber));
                    }

                    // Count, two address bytes and type, then the data, so 16 data bytes give 20.
                    int tokenLength = length + 4;

                    bytes[pos] = length;
                    for (int i = 1; i < tokenLength; ++i)
                    {
                        // Byte i starts at character 1 + 2i, right after the colon.
                        bytes[pos + i] = Byte.Parse(line.Substring(1 + 2 * i, 2), NumberStyles.AllowHexSpecifier,
                         CultureInfo.InvariantCulture);
                    }
                    // The checksum follows the last data byte.
                    Byte fileChecksum = Byte.Parse(line.Substring(1 + 2 * tokenLength, 2), NumberStyles.AllowHexSpecifier,
                         CultureInfo.InvariantCulture);
                    Byte checksum = 0;
                    for (int i = 0; i < tokenLength; ++i)
                    {
                        checksum += bytes[pos + i];
                    }
                    // The byte-wrapped sum of all record bytes, negated, must equal the checksum:
                    // a sum of 0x3C needs 0xC4.
                    if ((byte)-checksum != fileChecksum)
                    {
                        throw new ArgumentException(String.Format(
                            CultureInfo.CurrentUICulture, Properties.Resources.BadCheckSum, lineNumber));
                    }
                    bool validAddress = true;
                    // The record type is the fourth packed byte.
                    switch (bytes[pos + 3])
                    {
                        case SRecordTypes.Data:
                            {
                                // Extended base plus the 16-bit record address; base 0x200000 and
                                // address 0x1234 give 0x201234.
                                UInt64 lowerAddressBits = (UInt64)((bytes[pos + 1] << 8) + bytes[pos + 2]);
                                UInt64 fullAddress = upperAddressBits + lowerAddressBits;

                                // Data must end below 0x400000; base 0x3F0000, address 0xFFF0 and
                                // 16 bytes reach exactly 0x400000 and are rejected.
                                if ((fullAddress + length) >= 0x400000ul)
                                {
                                    throw new ArgumentException(
                                        Properties.Resources.BadLoaderAddress);

                                }
                                break;
                            }
                        case SRecordTypes.ExtendedAddress:
                            {
                                // The first two data bytes become the upper address half, so 0x00
                                // 0x20 gives a base of 0x200000.
                                upperAddressBits = (UInt64)((bytes[pos + 4] << 8) + bytes[pos + 5]) << 16;
                                break;
                            }

                        // This record holds two NUL-terminated ASCII strings, a name and a version
                        // whose commas are turned into dots before parsing.
                        case 241:
                            {
                                int offset = pos + 4;
                                name = ParseFirmwareIDRecord(bytes, offset, length);
                                offset += name.Length + 1;
                                string versionStr = ParseFirmwareIDRecord(bytes, offset, length);

                                version = new Version(versionStr.Replace(',', '.'));
                                // The record stays in the upload buffer only when flashing
                                // firmware to a sensor whose firmware name is its preferred one;
                                // otherwise pos isn't advanced and the next record overwrites it.
                                validAddress = isFirmware && (sensor.FirmwareName == sensor.PreferredFirmwareName);
                                break;
                            }
                        case SRecordTypes.EndOfFile:
                            {
                                // A firmware file must name the sensor's preferred firmware.
                                if (isFirmware && (name != sensor.PreferredFirmwareName))
                                {
                                    throw new ArgumentException(String.Format(
                                       CultureInfo.CurrentUICulture, Properties.Resources.BadLoaderFirmwareName));
                                }

                                if (sensor.FirmwareName != sensor.PreferredPostName)
                                {
                                    //sensor doesn't support model
                                    if (!CheckerModels.DoesSupportFirmware(sensor.ProductIdentity, version))
                                    {
                                        throw new ArgumentException(String.Format(
                                       CultureInfo.CurrentUICulture, Properties.Resources.ApplicatioDoesNotSupportModel,
                                       CheckerModels.ConvertIDToString(sensor.ProductIdentity)));
                                    }
                                }

                                // Preset to success, so a swallowed failure below still passes the
                                // final check.
                                Byte[] uploadResponse = { 1 };
                                bool avoidingSecureDownload = !sensor.HasFirmware;
                                bool isSecureDownload = sensor.HasFirmware && (new Version(7, 1, 11, 0) <= sensor.FirmwareVersion);
                                if (isSecureDownload)
                                {
                                    // An MD5 of the first pos bytes is placed before them, giving
                                    // a 16 + pos byte message, sent with command 7 for firmware
                                    // and 8 otherwise.
                                    MD5 md5 = MD5.Create();
                                    md5.TransformFinalBlock(bytes, 0, pos);

                                    MemoryStream ms = new MemoryStream(pos + 16);
                                    ms.Write(md5.Hash, 0, 16);
                                    ms.Write(bytes, 0, pos);

                                    uploadResponse = sensor.ISensor.SendAndReceive(
                                                                            isFirmware ? 7 : 8,
                                                                            ms.ToArray());
                                }
                                else
                                {
                                    // The plain path trims the buffer to the packed records and
                                    // uses command 5 for firmware and 6 otherwise.
                                    Array.Resize(ref bytes, pos);
                                    try
                                    {
                                        uploadResponse = sensor.ISensor.SendAndReceive(
                                                                                isFirmware ? 5 : 6,
                                                                                bytes);
                                    }
                                    catch (Exception e)
                                    {
                                        // With no firmware on the sensor, a failed send is ignored
                                        // and the code waits 35 seconds before treating the upload
                                        // as done.
                                        if (avoidingSecureDownload)
                                        {
                                            // Swallowing exception
                                            System.Threading.Thread.Sleep(35 * 1000); // sleep for a long time just in case it's uploading
                                        }
                                        else
                                        {
                                            throw e;
                                        }
                                    }

                                }

                                // The sensor answers 1 in its first byte on success.
                                if (uploadResponse[0] != 1)
                                {
                                    throw new ArgumentException(String.Format(
                                       CultureInfo.CurrentUICulture, Properties.Resources.FlashProgrammingFailed));
                                }
                                // The end record itself is never added to the buffer.
                                return;
                            }

                        default:
                            {
                                throw new ArgumentException(String.Format(
                                    CultureInfo.CurrentUICulture, Properties.Resources.BadLoaderRecord, lineNumber));
                            }
                    }
                    // ID records not marked valid are left out by not moving pos.
                    if (validAddress)
                    {
                        pos += tokenLength;
                    }
                    ++lineNumber;
                }

                // Reached only when the file runs out before an end-of-file record.
                throw new ArgumentException(Properties.Resources.BadLoaderEOF);
            }
        }

        /// <summary>
        /// Builds the file's flash image, then reads back and compares each 0x20000-byte sector the
        /// file writes to; failed sectors are listed before a one-line verdict.
        /// </summary>
        public string verifyLdr(ISensorRpc Rpc, Stream ldrFileStream)
        {
            bool[] sectors;
            byte[] bytes = GetBytesFromLdr(ldrFileStream, out sectors);
            bool success = true;
            string message = "";
            for (int ii = 0; ii < sectors.Length; ii++)
            {
                if (sectors[ii])
                {
                    // Sector ii starts at ii * 0x20000, so sector 3 starts at 0x60000.
                    if (!compareLDRToFlash(Rpc, bytes, ii * 0x20000, 0x20000))
                    {
                        success = false;
                        message += "Failure in sector: " + ii + Environment.NewLine;
                    }
                }
            }
            message += success ? "Success: The file matches what is in flash" : "Failure: The file does not match what is in flash";
            return message;
        }

        /// <summary>
        /// Returns the ASCII text from offset up to the first zero byte found within length bytes,
        /// or null when none is found.
        /// </summary>
        String ParseFirmwareIDRecord(Byte[] bytes, int offset, int length)
        {
            int endOfString = Array.IndexOf<Byte>(bytes, 0, offset, length);
            if (-1 != endOfString)
            {
                return System.Text.Encoding.ASCII.GetString(bytes, offset, endOfString - offset);
            }
            return null;
        }
        /// <summary>
        /// ReadFlash replies with comma-separated hex values; each is compared with the file byte
        /// at the same absolute address, and the first mismatch ends the check.
        /// </summary>
        private bool compareLDRToFlash(ISensorRpc Rpc, byte[] ldrFileBytes, int offset, int length)
        {
            string flash = Rpc.ReadFlash(offset, length);
            string[] values = flash.Split(',');
            for (int ii = 0; ii < values.Length; ii++)
            {
                byte currentFlash = byte.Parse(values[ii], System.Globalization.NumberStyles.HexNumber);
                if (currentFlash != ldrFileBytes[offset + ii])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Applies the same line checks as ProgramFlash, but copies data records to their absolute
        /// addresses in a 0x1000000-byte image and flags the sector each record starts in.
        /// </summary>
        private byte[] GetBytesFromLdr(Stream ldrFileStream, out bool[] sectors)
        {
            if (ldrFileStream == null)
            {
                throw new ArgumentNullException("stream");
            }

            sectors = new bool[127];
            Byte[] bytes = new Byte[0x1000000];
            //make sure it's clean if there are some sections not used
            for (int ii = 0; ii < bytes.Length; ii++)
            {
                bytes[ii] = 0xff;
            }
            UInt64 upperAddressBits = 0;
            using (StreamReader sr = new StreamReader(ldrFileStream))
            {
                String line;
                int lineNumber = 1;
                while ((line = sr.ReadLine()) != null)
                {
                    if ((line.Length < 11) || (line[0] != ':'))
                    {
                        throw new ArgumentException("Bad hex file");
                    }
                    Byte length = Byte.Parse(line.Substring(1, 2), NumberStyles.AllowHexSpecifier,
                         CultureInfo.InvariantCulture);

                    if (11 + 2 * length != line.Length)
                    {
                        throw new ArgumentException("Bad hex file");
                    }

                    int tokenLength = length + 4;
                    Byte[] line_bytes = new Byte[tokenLength];
                    line_bytes[0] = length;
                    for (int i = 1; i < tokenLength; ++i)
                    {
                        line_bytes[i] = Byte.Parse(line.Substring(1 + 2 * i, 2), NumberStyles.AllowHexSpecifier,
                         CultureInfo.InvariantCulture);
                    }
                    Byte fileChecksum = Byte.Parse(line.Substring(1 + 2 * tokenLength, 2), NumberStyles.AllowHexSpecifier,
                         CultureInfo.InvariantCulture);
                    Byte checksum = 0;
                    for (int i = 0; i < tokenLength; ++i)
                    {
                        checksum += line_bytes[i];
                    }
                    if ((byte)-checksum != fileChecksum)
                    {
                        throw new ArgumentException("Bad Checksum");
                    }
                    switch (line_bytes[3])
                    {
                        case SRecordTypes.Data:
                            {
                                UInt64 lowerAddressBits = (UInt64)((line_bytes[1] << 8) + line_bytes[2]);
                                UInt64 fullAddress = upperAddressBits + lowerAddressBits;

                                if ((fullAddress + length) >= 0x400000ul)
                                {
                                    throw new ArgumentException(
                                        "Bad address");
                                }
                                // Sector index from the record's start address: 0x201234 / 0x20000
                                // = 16.
                                UInt64 sectorNum = fullAddress / 0x20000;
                                sectors[(int)sectorNum] = true;
                                for (UInt64 index = 0; index < length; index++)
                                {
                                    // Data bytes start at index 4 of the record, after count,
                                    // address and type.
                                    bytes[fullAddress + index] = line_bytes[(int)(4 + index)];
                                }


                                break;
                            }
                        case SRecordTypes.ExtendedAddress:
                            {
                                upperAddressBits = (UInt64)((line_bytes[4] << 8) + line_bytes[5]) << 16;
                                break;
                            }

                        default:
                            {
                                throw new ArgumentException("Bad LDR Record");
                            }
                        // The firmware ID record carries no flash data here, so it is skipped; the
                        // order of cases in the switch doesn't change matching.
                        case 241:
                            {
                                break;
                            }
                        // The finished image is returned at the end record, and later lines are
                        // never read.
                        case SRecordTypes.EndOfFile:
                            return bytes;
                    }
                    ++lineNumber;
                }
                // No end record means the file is incomplete.
                throw new ArgumentException("Bad EOF");
            }
        }
    }
}
