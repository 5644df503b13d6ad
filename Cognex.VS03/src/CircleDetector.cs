/*
 * Defines a circle-finding measurement tool: an annulus between an inner and outer diameter,
 * within which the sensor looks for a circle edge and compares its size with a pass band. Each
 * parameter setter caches the value locally and pushes it over RPC to the local sensor, and to the
 * second sensor when that is a different one, while Download and Upload copy the whole parameter
 * set to or from a sensor in one step. Mouse interaction follows a hit-test, animate, commit path:
 * HitTest classifies the pointer as a size handle, a blade, the perimeter or the interior, Animate
 * draws a live preview on each drag step, and DragStop or DragCancel commits or discards the
 * change and clears the animation flags that the regular Draw checks. UpdateResult stores the
 * latest run result (found circle, edge points, caliper regions), which the private Draw overload
 * renders together with the rings, the caliper blades and the handles.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cognex.VS03Shared;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.Utilities;
using Cognex.Windows.Forms;

namespace Cognex.VS03
{
    /// <summary>
    /// Serializable, so only instance fields not marked NonSerialized survive a round trip; the
    /// static cursor, image and diagnostics flag are shared by every instance and never serialized.
    /// </summary>
    [Serializable]
    public class CircleDetector : MeasurementDetector
    {
        /// <summary>
        /// Lower bound on the inner diameter enforced by ComputeNewDiameters; the outer diameter's
        /// lower bound is this plus twice MinimumSeparation.
        /// </summary>
        const int MinimumDiameter = 1;

        private static Cursor placementCursor_;

        /// <summary>
        /// Preview-only flag that makes Draw overlay every circle the simulator finds in the
        /// annulus; it is not kept when the detector is serialized.
        /// </summary>
        [NonSerialized]
        private bool drawAllCircles_;

        private EdgeSelectionModeEnum edgeSelectionMode_;

        private bool isLightCircle_;

        /// <summary>
        /// Horizontal offset, in image units from Centre, of the expected left edge; DragStop keeps
        /// it negative and mirrored by ExpectedPosition2 when it re-centres them.
        /// </summary>
        private double expectedPosition1_;

        /// <summary>
        /// Horizontal offset from Centre of the expected right edge; DragStop pulls it back into
        /// the ring band between InnerDiameter/2 and OuterDiameter/2 after a resize.
        /// </summary>
        private double expectedPosition2_;

        private double innerDiameter_;

        private double outerDiameter_;

        private static bool showDiagnostics_;

        private static Image image_;

        /// <summary>
        /// Drawn x offset of the left caliper blade from the displayed centre, set by UpdateResult
        /// to the found circle's left edge or to the clamped expected position.
        /// </summary>
        private double blade1Position_;

        private double blade2Position_;

        /// <summary>
        /// True while the whole shape is being dragged; the regular Draw returns early so only the
        /// preview from Animate is visible.
        /// </summary>
        [NonSerialized]
        private bool animatingDrag_;

        /// <summary>
        /// True while the left blade is dragged; Draw then shows that blade as Selected and turns
        /// off the caliper's value display.
        /// </summary>
        [NonSerialized]
        private bool animatingLeftBlade_;

        [NonSerialized]
        private bool animatingRightBlade_;

        /// <summary>
        /// Whether the last run found a circle; foundCentre_ and foundDiameter_ are only refreshed
        /// and only drawn when this is true, so they can hold values from an earlier run.
        /// </summary>
        private bool isFound_;

        private Vector2D foundCentre_;

        private double foundDiameter_;

        /// <summary>
        /// One transform per caliper from the last result; Draw maps the unit square through each
        /// to outline its region in the diagnostics view.
        /// </summary>
        private Transform2D[] calipers_;

        /// <summary>
        /// Edge points from the last result, drawn as red crosses when diagnostics are on.
        /// </summary>
        private Vector2D[] foundPoints_;

        /// <summary>
        /// Field initializers do not run during deserialization, so this graphic is also rebuilt in
        /// Init after a deserialize.
        /// </summary>
        [NonSerialized]
        private FancyCaliperGraphic caliperGraphic_ = new FancyCaliperGraphic();

        /// <summary>
        /// Default sensitivity for a new detector; Upload replaces it with the sensor's value after
        /// placement.
        /// </summary>
        private int sensitivity_ = 50;

        /// <summary>
        /// Runs after deserialization to recreate the NonSerialized caliper graphic, which would
        /// otherwise be null and break HitTest and Draw.
        /// </summary>
        [OnDeserialized]
        private void Init(StreamingContext sc)
        {
            caliperGraphic_ = new FancyCaliperGraphic();
        }
        /// <summary>
        /// Format string whose first placeholder receives the instance number when PlacementMouseUp
        /// builds the detector name.
        /// </summary>
        public override string NameRoot
        {
            get { return Properties.Resources.DiameterName; }
        }
        /// <summary>
        /// Starts interactive placement by showing the circle cursor and returning the instruction
        /// text the caller displays.
        /// </summary>
        public override string PlacementStart(Display display)
        {
            display.Cursor = PlacementCursor;
            return Properties.Resources.CreateCircleDetectorInstructions;
        }
        /// <summary>
        /// Loaded on first access and then reused by every instance because the field is static.
        /// </summary>
        static private Cursor PlacementCursor
        {
            get
            {
                if (placementCursor_ == null)
                {
                    placementCursor_ = Utility.LoadColorCursor(Properties.Resources.CircleCursor);
                }
                return placementCursor_;
            }
        }
        /// <summary>
        /// Completes placement with a single click: the sensor creates the detector, chooses its
        /// geometry around the click point, and the client reads that geometry back before starting
        /// the drag animation.
        /// </summary>
        public override bool PlacementMouseUp(Display display, MouseEventArgs e, Sensor simulator)
        {
            // The name is always formatted with the number 1 here.
            Name = string.Format(CultureInfo.CurrentUICulture, NameRoot, 1);
            simulator.Rpc.CreateDetector(Name, "CircleDetector");
            // The click is converted from display to image coordinates with the inverse of
            // ImageToDisplay, because the sensor works in image pixels.
            simulator.Rpc.AutoPlaceDetector(
                Name,
                display.ImageToDisplay.Inverse() * new Vector2D(e.Location.X, e.Location.Y),
                display.Image);
            // Upload overwrites the cached fields with the values chosen by AutoPlaceDetector, so
            // the properties read below already hold the placed geometry.
            Upload(simulator);

            AnimatedCenter = Centre;
            // AnimatedSize packs the outer diameter into Width and the inner diameter into Height,
            // rounded to whole pixels.
            AnimatedSize = new Size((int)Math.Round(OuterDiameter), (int)Math.Round(InnerDiameter));

            // Making this the display's drag shape keeps the new detector attached to the mouse
            // right after placement.
            display.DragShape = this;

            UpdateAnimationString(false, false);

            return true;
        }

        public override Control CreateEditor(Display display, UndoBuffer<Document> undoBuffer)
        {
            return new CircleEditor(this, display, undoBuffer);
        }

        /// <summary>
        /// Plain flag with no RPC or change notification, unlike the sensor-backed properties
        /// below.
        /// </summary>
        public bool DrawAllCircles
        {
            get { return drawAllCircles_; }
            set { drawAllCircles_ = value; }
        }

        /// <summary>
        /// Same setter pattern as the other sensor-backed properties: an equal value does nothing;
        /// otherwise the field is stored, sent to LocalSensor and also to SensorX when that is a
        /// separate sensor, the document is marked changed in edit mode, and PropertyChanged is
        /// raised.
        /// </summary>
        public EdgeSelectionModeEnum EdgeSelectionMode
        {
            get { return edgeSelectionMode_; }
            set
            {
                if (edgeSelectionMode_ != value)
                {
                    edgeSelectionMode_ = value;

                    LocalSensor.Rpc.SetCircleDetectorEdgeSelectionMode(Id, edgeSelectionMode_);
                    // Skipping SensorX when it is LocalSensor avoids sending the same RPC twice to
                    // one sensor.
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetCircleDetectorEdgeSelectionMode(Id, edgeSelectionMode_);
                    }
                    Document.GadgetChanged(DocumentRunMode.EditMode, false);
                    OnPropertyChanged("EdgeSelectionMode");
                }
            }
        }

        /// <summary>
        /// Selects whether the target circle is brighter than its surroundings; DragStop sets it
        /// from the nearest-circle search after a blade drag.
        /// </summary>
        public bool IsLightCircle
        {
            get { return isLightCircle_; }
            set
            {
                if (isLightCircle_ != value)
                {
                    isLightCircle_ = value;

                    LocalSensor.Rpc.SetCircleDetectorIsLightCircle(Id, isLightCircle_);
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetCircleDetectorIsLightCircle(Id, isLightCircle_);
                    }
                    Document.GadgetChanged(DocumentRunMode.EditMode, false);
                    OnPropertyChanged("IsLightCircle");
                }
            }
        }

        /// <summary>
        /// Expected left-edge offset, pushed to the sensors like the other parameters; setting it
        /// alone does not move ExpectedPosition2.
        /// </summary>
        public double ExpectedPosition1
        {
            get { return expectedPosition1_; }
            set
            {
                if (expectedPosition1_ != value)
                {
                    expectedPosition1_ = value;

                    LocalSensor.Rpc.SetCircleDetectorExpectedPosition1(Id, expectedPosition1_);
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetCircleDetectorExpectedPosition1(Id, expectedPosition1_);
                    }
                    Document.GadgetChanged(DocumentRunMode.EditMode, false);
                    OnPropertyChanged("ExpectedPosition1");
                }
            }
        }

        public double ExpectedPosition2
        {
            get { return expectedPosition2_; }
            set
            {
                if (expectedPosition2_ != value)
                {
                    expectedPosition2_ = value;

                    LocalSensor.Rpc.SetCircleDetectorExpectedPosition2(Id, expectedPosition2_);
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetCircleDetectorExpectedPosition2(Id, expectedPosition2_);
                    }
                    Document.GadgetChanged(DocumentRunMode.EditMode, false);
                    OnPropertyChanged("ExpectedPosition2");
                }
            }
        }

        /// <summary>
        /// Inner ring diameter in image pixels; the setter does not check it against OuterDiameter,
        /// so callers such as DragStop keep the gap through ComputeNewDiameters.
        /// </summary>
        public double InnerDiameter
        {
            get { return innerDiameter_; }
            set
            {
                if (innerDiameter_ != value)
                {
                    innerDiameter_ = value;

                    LocalSensor.Rpc.SetCircleDetectorInnerDiameter(Id, innerDiameter_);
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetCircleDetectorInnerDiameter(Id, innerDiameter_);
                    }
                    Document.GadgetChanged(DocumentRunMode.EditMode, false);
                    OnPropertyChanged("InnerDiameter");
                }
            }
        }

        /// <summary>
        /// Outer ring diameter in image pixels; a change also raises a notification for
        /// ToolTipValueScalingFactor because that value is derived from it.
        /// </summary>
        public double OuterDiameter
        {
            get { return outerDiameter_; }
            set
            {
                if (outerDiameter_ != value)
                {
                    outerDiameter_ = value;

                    LocalSensor.Rpc.SetCircleDetectorOuterDiameter(Id, outerDiameter_);
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetCircleDetectorOuterDiameter(Id, outerDiameter_);
                    }
                    Document.GadgetChanged(DocumentRunMode.EditMode, false);
                    OnPropertyChanged("OuterDiameter");
                    OnPropertyChanged("ToolTipValueScalingFactor");
                }
            }
        }

        /// <summary>
        /// Outer diameter divided by 100, e.g. an outer diameter of 250 gives 2.5.
        /// </summary>
        public float ToolTipValueScalingFactor
        {
            get { return (float)(OuterDiameter / 100.0); }
        }

        /// <summary>
        /// Edge sensitivity sent to the sensors and passed to every simulator search in Animate,
        /// DragStop and Draw.
        /// </summary>
        public int Sensitivity
        {
            get { return sensitivity_; }
            set
            {
                if (value != sensitivity_)
                {
                    sensitivity_ = value;

                    LocalSensor.Rpc.SetCircleDetectorSensitivity(Id, sensitivity_);
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetCircleDetectorSensitivity(Id, sensitivity_);
                    }

                    Document.GadgetChanged(DocumentRunMode.EditMode, false);
                    OnPropertyChanged("Sensitivity");
                }
            }
        }

        /// <summary>
        /// Position of the inner-ring handle: the point on the inner circle at 45 degrees between
        /// +X and +Y, because each axis gets radius times sqrt(2)/2; for an inner diameter of 100
        /// that is about (35.36, 35.36) from Centre, 50 units away, then mapped to display
        /// coordinates.
        /// </summary>
        protected Vector2D GetSizeHandle1Centre(Transform2D displayFromImage)
        {
            return displayFromImage *
                   (Centre + Math.Sqrt(2.0) / 2.0 * new Vector2D(InnerDiameter / 2.0, InnerDiameter / 2.0));
        }

        /// <summary>
        /// Same construction on the outer circle, so both handles lie on one diagonal through the
        /// centre.
        /// </summary>
        protected Vector2D GetSizeHandle2Centre(Transform2D displayFromImage)
        {
            return displayFromImage *
                   (Centre + Math.Sqrt(2.0) / 2.0 * new Vector2D(OuterDiameter / 2.0, OuterDiameter / 2.0));
        }

        /// <summary>
        /// Returns the hit kind and a display-pixel distance for the pointer; handles and caliper
        /// parts return distance 0 so they win over the perimeter, and every other case falls
        /// through to a Perimeter result whose distance is the nearest drawn feature.
        /// </summary>
        protected override ShapeHitInfo HitTest(Vector2D point, Display display)
        {
            var renderOptions = display.RenderOptions as GadgetRenderOptions;

            Transform2D displayFromImage = display.ImageToDisplay;

            double d = double.MaxValue;

            bool selected = display.SelectedShapes.Contains(this);

            // Size handles can be grabbed only when the shape is selected and in bounds, which
            // matches where Draw shows them.
            if (!OutOfBounds)
            {
                if (selected)
                {
                    Vector2D size1Centre = GetSizeHandle1Centre(displayFromImage);
                    d = (point - size1Centre).Length;

                    // A handle counts as hit within 4 display pixels plus the display's tolerance;
                    // the inner handle is tested first, so when both handles overlap the inner one
                    // is chosen.
                    if (d <= 4.0 + display.HitDistance)
                    {
                        return new ShapeHitInfo(0.0, CaliperHitKind.SizeHandle1);
                    }

                    Vector2D size2Centre = GetSizeHandle2Centre(displayFromImage);
                    d = (point - size2Centre).Length;
                    if (d <= 4.0 + display.HitDistance)
                    {
                        return new ShapeHitInfo(0.0, CaliperHitKind.SizeHandle2);
                    }
                }
            }

            // The caliper graphic reports its own blade and ruler hits; a non-null result takes
            // priority over the ring distances.
            ShapeHitInfo result = caliperGraphic_.HitTest(point, display, selected, OutOfBounds);

            if (result != null)
                return result;

            // The ring distances count only when the rings are drawn, matching the condition in
            // Draw plus the out-of-bounds case.
            if (selected || renderOptions.ShowSearchRegionWhenNotSelected || OutOfBounds)
            {
                // for regularly placed circles (expectedPosition1 = -expectedPosition2)
                // this is redundant, but for weird serialized circles it is not
                Vector2D p1 = point - displayFromImage * DisplayedCentre;
                // Element00 is used as the image-to-display scale, so the ring radius and the
                // pointer distance are both in display pixels.
                double d1 = Math.Abs(p1.Length - displayFromImage.Element00 * InnerDiameter / 2.0);
                Vector2D p2 = point - displayFromImage * DisplayedCentre;
                double d2 = Math.Abs(p2.Length - displayFromImage.Element00 * OuterDiameter / 2.0);
                d = XMath.Min(d1, d2);
            }

            // A found circle is grabbable along its horizontal diameter, where the arrow is drawn,
            // and along its outline.
            if (IsFound)
            {
                var foundCentreDisplay = displayFromImage * FoundCentre;
                double foundRadiusDisplay = displayFromImage.Element00 * FoundDiameter / 2.0;

                var interiorSegment = new LineSegment(
                    foundCentreDisplay + new Vector2D(-foundRadiusDisplay, 0),
                    foundCentreDisplay + new Vector2D( foundRadiusDisplay, 0));

                d = XMath.Min(d, interiorSegment.DistanceFrom(point));

                var centreToPointVector = point - foundCentreDisplay;
                double distanceToArc = Math.Abs(centreToPointVector.Length - foundRadiusDisplay);
                d = XMath.Min(d, distanceToArc);
            }
            else
            {
                // Without a found circle, the horizontal line across the outer diameter, which
                // Draw shows dashed, is grabbable instead.
                var outerArcCentre = displayFromImage * DisplayedCentre;
                double outerArcRadius = displayFromImage.Element00 * OuterDiameter / 2.0;

                var outerSegment = new LineSegment(
                    outerArcCentre + new Vector2D(-outerArcRadius, 0),
                    outerArcCentre + new Vector2D( outerArcRadius, 0));
                d = XMath.Min(d, outerSegment.DistanceFrom(point));
            }

            // d is always finite here because one of the two segment distances above is always
            // computed.
            return new ShapeHitInfo(d, CaliperHitKind.Perimeter);
        }

        /// <summary>
        /// Maps the hit kind from HitTest to a cursor: move for the body, diagonal resize for the
        /// handles, horizontal resize for the blades.
        /// </summary>
        protected override Cursor Cursor(object hitInfo)
        {
            switch ((CaliperHitKind)hitInfo)
            {
                case CaliperHitKind.Perimeter:
                case CaliperHitKind.Interior:
                    return System.Windows.Forms.Cursors.SizeAll;
                case CaliperHitKind.SizeHandle1:
                case CaliperHitKind.SizeHandle2:
                    return System.Windows.Forms.Cursors.SizeNWSE;
                case CaliperHitKind.LeftBlade:
                case CaliperHitKind.RightBlade:
                    return System.Windows.Forms.Cursors.SizeWE;
                default:
                    return System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Twice the distance from Centre to the point, e.g. a point 30 pixels from the centre
        /// gives a diameter of 60.
        /// </summary>
        protected double CalcNewDiameterFromResize(Vector2D imagePoint)
        {
            return (Centre - imagePoint).Length * 2;
        }

        /// <summary>
        /// Moves the starting centre by the drag delta in image coordinates, then pushes it back so
        /// the rounded outer circle stays inside the image on each axis; with an outer diameter of
        /// 100 and width 640, an X of 20 becomes 50 and an X of 620 becomes 590.
        /// </summary>
        protected Vector2D CalcIdealCentre(Vector2D startingCenter, Vector2D dragStart, Vector2D currentPosition)
        {
            // The outer diameter is rounded to an integer before being used for the bounds.
            int intOuterDiameter = XMath.IRound(OuterDiameter);
            Vector2D idealCentre = startingCenter + currentPosition - dragStart;

            if (idealCentre.X - intOuterDiameter / 2.0 < 0)
            {
                idealCentre.X = intOuterDiameter / 2.0;
            }
            else if (idealCentre.X + intOuterDiameter / 2 > LocalSensor.ImageSize.Width)
            {
                idealCentre.X = LocalSensor.ImageSize.Width - intOuterDiameter / 2.0;
            }

            if (idealCentre.Y - intOuterDiameter / 2.0 < 0)
            {
                idealCentre.Y = intOuterDiameter / 2.0;
            }
            else if (idealCentre.Y + intOuterDiameter / 2 > LocalSensor.ImageSize.Height)
            {
                idealCentre.Y = LocalSensor.ImageSize.Height - intOuterDiameter / 2.0;
            }

            return idealCentre;
        }

        /// <summary>
        /// Draws a circle in display space: the bounding box's top-left is mapped from image
        /// coordinates, and the diameter is scaled by Element00 for both width and height.
        /// </summary>
        private static void DrawCircle(Transform2D displayFromImage, Pen color, Vector2D centre, double diameter, Graphics graphics)
        {
            try
            {
                Vector2D center_disp = displayFromImage * new Vector2D(centre.X - diameter / 2.0,
                                                                       centre.Y - diameter / 2.0);
                double newDiameter = displayFromImage.Element00 * diameter;

                graphics.DrawEllipse(color, (float)center_disp.X, (float)(center_disp.Y), (float)(newDiameter), (float)(newDiameter));
            }
            //During the Right Click after RightBlade adjust, Mouse Leave Event get called for the Mouse and a Illegal Memory Access exception is thrown with no discription
            catch (AccessViolationException) { }

        }

        /// <summary>
        /// Draws the preview for one drag step and returns the cursor; it reads the current
        /// properties and does not change them, except for AnalogOut and the animation flags that
        /// the regular Draw and DragStop rely on.
        /// </summary>
        protected override Cursor Animate(
            Graphics graphics,
            Vector2D dragStart,
            Vector2D currentPosition,
            object hitInfo,
            Display display)
        {
            Cursor toReturn = XCursors.Move;
            var displayFromImage = display.ImageToDisplay;
            var imageFromDisplay = displayFromImage.Inverse();

            // hitInfo is the CaliperHitKind returned by HitTest at drag start.
            switch ((CaliperHitKind)hitInfo)
            {
                case CaliperHitKind.SizeHandle1:
                case CaliperHitKind.SizeHandle2:
                    {
                        bool drawSizeHandle1 = (CaliperHitKind)hitInfo == CaliperHitKind.SizeHandle1;
                        bool drawSizeHandle2 = (CaliperHitKind)hitInfo == CaliperHitKind.SizeHandle2;

                        Vector2D imageDragPoint = imageFromDisplay * currentPosition;

                        double newInnerDiameter = 0;
                        double newOuterDiameter = 0;

                        // The new ring sizes are computed as in DragStop but drawn only, so
                        // letting go without DragStop leaves the properties unchanged.
                        ComputeNewDiameters(DisplayedCentre, InnerDiameter, OuterDiameter, (CaliperHitKind)hitInfo, imageDragPoint, ref newInnerDiameter, ref newOuterDiameter);

                        Draw(
                            graphics,
                            display,
                            DisplayedCentre,
                            OutOfBounds,
                            newInnerDiameter,
                            newOuterDiameter,
                            true /*drawCenter*/,
                            drawSizeHandle1,
                            drawSizeHandle2,
                            Blade1Position,
                            Blade2Position,
                            false /*showDiagnostics*/,
                            ImageStyle.Normal,
                            ImageStyle.Normal,
                            true /*drawDisplay*/,
                            Pass,
                            IsFound,
                            FoundCentre,
                            FoundDiameter);

                        toReturn = XCursors.Grab;
                        break;
                    }
                case CaliperHitKind.Perimeter:
                case CaliperHitKind.Interior:
                    {
                        // Drag points are mapped to image coordinates before the centre is moved
                        // and clipped.
                        Vector2D idealCentre = CalcIdealCentre(Centre, imageFromDisplay * dragStart, imageFromDisplay * currentPosition);

                        // The detector is run in the simulator at the proposed centre on the
                        // displayed image, so the preview shows the pass, found and out-of-bounds
                        // state the move would produce.
                        CircleDetectorRunResult result = SimulatorSensor.CircleDetectorRun(
                            (GrayImage)display.Image,
                            idealCentre, InnerDiameter,
                            OuterDiameter,
                            Sensitivity, IsLightCircle,
                            (int)EdgeSelectionMode,
                            ExpectedPosition1,
                            ExpectedPosition2,
                            Threshold,
                            ThresholdHigh);

                        // Set before drawing so the regular Draw skips the stationary shape while
                        // the preview is on screen; DragStop or DragCancel clears it.
                        animatingDrag_ = true;

                        double newBlade1Position = ExpectedPosition1;
                        double newBlade2Position = ExpectedPosition2;

                        // When a circle is found the preview blades sit on its left and right
                        // edges as offsets from the proposed centre; otherwise they stay at the
                        // expected positions.
                        if (result.IsFound)
                        {
                            newBlade1Position = result.FoundCentre.X - idealCentre.X - result.FoundDiameter / 2.0;
                            newBlade2Position = result.FoundCentre.X - idealCentre.X + result.FoundDiameter / 2.0;
                        }

                        Draw(
                            graphics,
                            display,
                            idealCentre,
                            result.IsOutOfBounds,
                            InnerDiameter,
                            OuterDiameter,
                            true /*drawCenter*/,
                            false /*drawSizeHandle1*/,
                            false /*drawSizeHandle2*/,
                            newBlade1Position,
                            newBlade2Position,
                            false /*showDiagnostics*/,
                            ImageStyle.Normal,
                            ImageStyle.Normal,
                            true /*drawDisplay*/,
                            result.IsPass,
                            result.IsFound,
                            result.FoundCentre,
                            result.FoundDiameter);

                        // The preview's analogue output is published immediately, before the drag
                        // is committed.
                        AnalogOut = result.AnalogOut;

                        toReturn = XCursors.Move;
                        break;
                    }
                // Dragging the left blade may also grow or shrink the rings so the blade stays in
                // the band, and previews the circle nearest to the blade.
                case CaliperHitKind.LeftBlade:
                    {
                        var imageDragPoint = DisplayedCentre;
                        // Blade offset is pointer X minus centre X, capped at 0 so the left blade
                        // cannot cross to the right; with the centre at x=300 a pointer at x=260
                        // gives -40 and a pointer at x=320 gives 0.
                        double newBlade1Position = XMath.Min(-(imageDragPoint.X - (imageFromDisplay * currentPosition).X), 0);

                        double newInnerDiameter = 0;
                        double newOuterDiameter = 0;

                        // ComputeNewInnerOuter resizes the rings when the blade leaves the band
                        // between the inner and outer radius.
                        ComputeNewInnerOuter(InnerDiameter, OuterDiameter, newBlade1Position, Blade2Position, ref newInnerDiameter, ref newOuterDiameter);

                        // The blade distance is then clamped into the band of the possibly resized
                        // rings and negated back to the left side.
                        newBlade1Position = -XMath.Clamp(-newBlade1Position, newInnerDiameter / 2.0, newOuterDiameter / 2.0);

                        Draw(
                            graphics,
                            display,
                            DisplayedCentre,
                            OutOfBounds,
                            newInnerDiameter,
                            newOuterDiameter,
                            true /*drawCenter*/,
                            false /*drawSizeHandle1*/,
                            false /*drawSizeHandle2*/,
                            newBlade1Position,
                            Blade2Position,
                            false /*showDiagnostics*/,
                            ImageStyle.Dragged,
                            ImageStyle.Normal,
                            true /*drawDisplay*/,
                            Pass,
                            IsFound,
                            FoundCentre,
                            FoundDiameter);

                        // The simulator looks for the circle nearest to the blade's point on the
                        // horizontal line through the centre, and a hit is outlined in yellow with
                        // a 3-pixel pen.
                        var result = SimulatorSensor.CircleDetectorFindNearestCircle(
                            (GrayImage)display.Image,
                            DisplayedCentre,
                            newInnerDiameter,
                            newOuterDiameter,
                            Sensitivity,
                            DisplayedCentre + new Vector2D(newBlade1Position, 0)
                            );

                        if (result.Found)
                        {
                            using (Pen p = new Pen(Color.Yellow))
                            {
                                p.Width = 3.0f;
                                DrawCircle(displayFromImage, p, result.Centre, result.Diameter, graphics);
                            }
                        }

                        // Makes the regular Draw show the left blade as Selected and hide the
                        // caliper's value display until the drag ends.
                        animatingLeftBlade_ = true;

                        toReturn = BladeCursor;
                        break;
                    }
                // Mirror of the left-blade case: the offset is pointer X minus centre X, floored
                // at 0 so the blade stays on the right.
                case CaliperHitKind.RightBlade:
                    {
                        var imageDragPoint = imageFromDisplay * currentPosition;
                        double newBlade2Position = XMath.Max(imageDragPoint.X - DisplayedCentre.X, 0);

                        double newInnerDiameter = 0;
                        double newOuterDiameter = 0;

                        ComputeNewInnerOuter(InnerDiameter, OuterDiameter, Blade1Position, newBlade2Position, ref newInnerDiameter, ref newOuterDiameter);

                        // The blade offset is kept between the inner and outer radius of the
                        // possibly resized rings.
                        newBlade2Position = XMath.Clamp(newBlade2Position, newInnerDiameter / 2.0, newOuterDiameter / 2.0);

                        Draw(
                            graphics,
                            display,
                            DisplayedCentre,
                            OutOfBounds,
                            newInnerDiameter,
                            newOuterDiameter,
                            true /*drawCenter*/,
                            false /*drawSizeHandle1*/,
                            false /*drawSizeHandle2*/,
                            Blade1Position,
                            newBlade2Position,
                            false /*showDiagnostics*/,
                            ImageStyle.Normal,
                            ImageStyle.Dragged,
                            true /*drawDisplay*/,
                            Pass,
                            IsFound,
                            FoundCentre,
                            FoundDiameter);

                        var result = SimulatorSensor.CircleDetectorFindNearestCircle(
                            (GrayImage)display.Image,
                            DisplayedCentre,
                            newInnerDiameter,
                            newOuterDiameter,
                            Sensitivity,
                            DisplayedCentre + new Vector2D(newBlade2Position, 0)
                            );

                        if (result.Found)
                        {
                            using (Pen p = new Pen(Color.Yellow))
                            {
                                p.Width = 3.0f;
                                DrawCircle(displayFromImage, p, result.Centre, result.Diameter, graphics);
                            }
                        }

                        animatingRightBlade_ = true;
                        toReturn = BladeCursor;
                        break;
                    }
            }

            return toReturn;
        }

        /// <summary>
        /// Minimum radial gap between the inner and outer circles, as a fixed fraction of the
        /// sensor image width rounded to whole pixels; ComputeNewDiameters keeps the diameters at
        /// least twice this apart.
        /// </summary>
        public int MinimumSeparation
        {
            get { return XMath.IRound(0.02127659574468085 * LocalSensor.ImageSize.Width); }
        }

        /// <summary>
        /// Clamps a centre so the outer circle stays inside the image; with width 640 and an outer
        /// diameter of 100, X is kept between 50 and 590.
        /// </summary>
        public Vector2D ClipCentre(Vector2D centre)
        {
            double radius = OuterDiameter / 2;

            // don't let the center go off the image
            centre.X = XMath.Clamp(centre.X, radius, LocalSensor.ImageSize.Width - radius);
            centre.Y = XMath.Clamp(centre.Y, radius, LocalSensor.ImageSize.Height - radius);

            return centre;
        }

        /// <summary>
        /// Smallest distance from the point to any of the four image borders; for (100, 200) in a
        /// 640x480 image this is min(100, 540, 200, 280) = 100.
        /// </summary>
        private double MinimumDistanceToEdge(Vector2D centre)
        {
            double distanceToEdge = centre.X;
            distanceToEdge = Math.Min(distanceToEdge, LocalSensor.ImageSize.Width - centre.X);
            distanceToEdge = Math.Min(distanceToEdge, centre.Y);
            distanceToEdge = Math.Min(distanceToEdge, LocalSensor.ImageSize.Height - centre.Y);
            return distanceToEdge;
        }

        /// <summary>
        /// Turns a handle drag into new diameters: the dragged ring gets twice the pointer's
        /// distance from centre, clamped to fit, and the other ring is pushed only as far as needed
        /// to keep the gap of twice MinimumSeparation.
        /// </summary>
        private void ComputeNewDiameters(Vector2D centre, double innerDiameter, double outerDiameter, CaliperHitKind hitKind, Vector2D imageDragPoint, ref double newInnerDiameter, ref double newOuterDiameter)
        {
            // The distance is measured from the centre argument, while the image bounds below
            // always use DisplayedCentre.
            double newDiameter = (imageDragPoint - centre).Length * 2;

            // clamp things so that outer is in image AND new diameter is > 1 (because we are computing radius)
            double bounds = MinimumDistanceToEdge(DisplayedCentre) * 2;

            // Inner handle: the inner diameter goes between MinimumDiameter and the bound minus
            // the gap, and the outer grows if needed; with MinimumSeparation 14, bounds 200 and a
            // drag to distance 90, the inner becomes 172 and an outer of 150 grows to 200.
            if (hitKind == CaliperHitKind.SizeHandle1)
            {
                double minimum = MinimumDiameter;
                double maximum = bounds - MinimumSeparation * 2;
                newInnerDiameter = XMath.Clamp(newDiameter, minimum, maximum);
                // The outer diameter only grows here; it never shrinks when the inner handle is
                // dragged.
                newOuterDiameter = XMath.Max(outerDiameter, newInnerDiameter + MinimumSeparation * 2);
                return;
            }

            // Outer handle: the outer diameter goes between the smallest value that leaves room
            // for the gap and the largest that stays in the image.
            double minimumOuter = MinimumDiameter + MinimumSeparation * 2;
            double maximumOuter = bounds;

            newOuterDiameter = XMath.Clamp(newDiameter, minimumOuter, maximumOuter);
            // The inner diameter only shrinks, when needed to keep the gap below the new outer
            // diameter.
            newInnerDiameter = XMath.Min(innerDiameter, newOuterDiameter - MinimumSeparation * 2);
        }

        /// <summary>
        /// Adapts the rings to blade positions that leave the band between the inner and outer
        /// radius; the branches are checked in order and only the first matching one applies, so at
        /// most one ring is driven by a blade per call.
        /// </summary>
        private void ComputeNewInnerOuter(double innerDiameter, double outerDiameter, double blade1Position, double blade2Position, ref double newInnerDiameter, ref double newOuterDiameter)
        {
            const double DistanceFromEdge = 0.026595744680851064;

            // When both blades are already inside the band the diameters are returned unchanged.
            newInnerDiameter = innerDiameter;
            newOuterDiameter = outerDiameter;

            // Margin that keeps a blade inside the ring edge after resizing, as a fixed fraction
            // of the image width.
            double distFromEdge = DistanceFromEdge * LocalSensor.ImageSize.Width;

            // Left blade beyond the outer radius: the outer ring is set so its radius exceeds the
            // blade distance by the margin, e.g. blade -60 with margin 17 gives a target outer
            // diameter of 154, then applied as an outer-handle drag so the usual clamping and gap
            // rules still hold.
            if (-blade1Position > outerDiameter / 2)
            {
                newOuterDiameter = (-blade1Position + distFromEdge) * 2;
                // The value assigned just above only sets the drag point; ComputeNewDiameters
                // overwrites both outputs.
                ComputeNewDiameters(DisplayedCentre, innerDiameter, outerDiameter, CaliperHitKind.SizeHandle2, Centre + new Vector2D(-newOuterDiameter / 2, 0), ref newInnerDiameter, ref newOuterDiameter);
            }
            else if (blade2Position > outerDiameter / 2)
            {
                newOuterDiameter = (blade2Position + distFromEdge) * 2;
                ComputeNewDiameters(Centre, innerDiameter, outerDiameter, CaliperHitKind.SizeHandle2, Centre + new Vector2D(newOuterDiameter / 2, 0), ref newInnerDiameter, ref newOuterDiameter);
            }
            else if (-blade1Position < innerDiameter / 2)
            {
                // Blade inside the inner radius: the inner ring shrinks so its radius is the
                // margin less than the blade distance, applied as an inner-handle drag.
                newInnerDiameter = (-blade1Position - distFromEdge) * 2;
                ComputeNewDiameters(Centre, innerDiameter, outerDiameter, CaliperHitKind.SizeHandle1, Centre + new Vector2D(-newInnerDiameter / 2, 0), ref newInnerDiameter, ref newOuterDiameter);
            }
            else if (blade2Position < innerDiameter / 2)
            {
                newInnerDiameter = (blade2Position - distFromEdge) * 2;
                ComputeNewDiameters(Centre, innerDiameter, outerDiameter, CaliperHitKind.SizeHandle1, Centre + new Vector2D(newInnerDiameter / 2, 0), ref newInnerDiameter, ref newOuterDiameter);
            }
        }

        private static Cursor BladeCursor
        {
            get { return System.Windows.Forms.Cursors.SizeWE; }
        }

        /// <summary>
        /// Commits a drag that Animate previewed, writing through the properties so each change is
        /// sent to the sensors, then clears all animation flags.
        /// </summary>
        protected override void DragStop(Vector2D dragStart, Vector2D dragEnd, object hitInfo, Display display)
        {
            var displayFromImage = display.ImageToDisplay;
            var imageFromDisplay = displayFromImage.Inverse();

            CaliperHitKind hitKind = (CaliperHitKind)hitInfo;

            switch (hitKind)
            {
                case CaliperHitKind.Perimeter:
                case CaliperHitKind.Interior:
                    {
                        // MapVector maps the display-space delta without translation, and
                        // ClipCentre keeps the outer circle inside the image.
                        Centre = ClipCentre(Centre + imageFromDisplay.MapVector(dragEnd - dragStart));
                    }
                    break;

                case CaliperHitKind.SizeHandle1:
                case CaliperHitKind.SizeHandle2:
                    {
                        double newInner = 0, newOuter = 0;
                        Vector2D imageDragPoint = imageFromDisplay * dragEnd;
                        // The same computation as the preview, but measured from Centre.
                        ComputeNewDiameters(Centre, InnerDiameter, OuterDiameter, (CaliperHitKind)hitInfo, imageDragPoint, ref newInner, ref newOuter);

                        // Scale the thresholds accordingly
                        Threshold = XMath.IRound(Threshold * OuterDiameter / newOuter);
                        // Thresholds scale by old outer over new outer and must be computed while
                        // OuterDiameter still holds the old value; e.g. Threshold 50 with the
                        // outer diameter doubling from 100 to 200 becomes 25.
                        ThresholdHigh = XMath.IRound(ThresholdHigh * OuterDiameter / newOuter);

                        // The inner diameter is assigned before the outer; each setter sends its
                        // own RPC and change notification.
                        InnerDiameter = newInner;
                        OuterDiameter = newOuter;

                        // If the expected right edge is now outside the outer ring, both expected
                        // edges are re-centred symmetrically 2 pixels inside it.
                        if (ExpectedPosition2 * 2 > OuterDiameter)
                        {
                            //Move in everything
                            ExpectedPosition2 = OuterDiameter / 2 - 2;

                            ExpectedPosition1 = -ExpectedPosition2;
                        }
                        // Checked after the previous test, so when both apply the inner bound wins
                        // and the edges end 2 pixels outside the inner ring.
                        if (ExpectedPosition2 < InnerDiameter / 2)
                        {
                            //move Everything Out
                            ExpectedPosition2 = InnerDiameter / 2 + 2;
                            ExpectedPosition1 = -ExpectedPosition2;
                        }
                    }
                    break;

                case CaliperHitKind.LeftBlade:
                    {
                        var imageDragPoint = Centre;
                        // Same blade arithmetic as in Animate, but relative to Centre rather than
                        // DisplayedCentre.
                        double newBlade1Position = XMath.Min(-(imageDragPoint.X - (imageFromDisplay * dragEnd).X), 0);

                        double newInnerDiameter = 0;
                        double newOuterDiameter = 0;

                        ComputeNewInnerOuter(InnerDiameter, OuterDiameter, newBlade1Position, Blade2Position, ref newInnerDiameter, ref newOuterDiameter);

                        newBlade1Position = -XMath.Clamp(-newBlade1Position, newInnerDiameter / 2, newOuterDiameter / 2);

                        // Settings change only if the nearest-circle search succeeds; otherwise
                        // the ring sizes and expected edges are left as they were.
                        CircleDetectorNearestCircle result = SimulatorSensor.CircleDetectorFindNearestCircle(
                            (GrayImage)display.Image,
                            Centre,
                            newInnerDiameter,
                            newOuterDiameter,
                            Sensitivity,
                            Centre + new Vector2D(newBlade1Position, 0)
                        );

                        if (result.Found)
                        {
                            // The found diameter as a percentage of the outer diameter, and the
                            // pass band is that value plus or minus 10 within 0 to 100; e.g. a
                            // found diameter of 80 in an outer diameter of 160 gives 50, so
                            // thresholds of 40 and 60.
                            int circleSize = XMath.IRound(result.Diameter / newOuterDiameter * 100);
                            int newThreshold = XMath.Clamp(circleSize - 10, 0, 100);
                            int newThresholdHigh = XMath.Clamp(circleSize + 10, 0, 100);

                            InnerDiameter = newInnerDiameter;
                            OuterDiameter = newOuterDiameter;

                            // The expected edges become the found circle's left and right edge
                            // offsets from Centre, so the next run looks for this circle.
                            ExpectedPosition1 = result.Centre.X - Centre.X - result.Diameter / 2;
                            ExpectedPosition2 = result.Centre.X - Centre.X + result.Diameter / 2;
                            // Edge selection, polarity and thresholds are all taken from the
                            // picked circle.
                            EdgeSelectionMode = EdgeSelectionModeEnum.FirstEdge;
                            IsLightCircle = result.IsLightCircle;
                            Threshold = newThreshold;
                            ThresholdHigh = newThresholdHigh;
                        }
                    }
                    break;

                case CaliperHitKind.RightBlade:
                    {
                        var imageDragPoint = imageFromDisplay * dragEnd;
                        // Right-blade commit: offset floored at 0, with the same ring adaptation,
                        // search and settings update as the left blade.
                        double newBlade2Position = XMath.Max(imageDragPoint.X - Centre.X, 0);

                        double newInnerDiameter = 0;
                        double newOuterDiameter = 0;

                        ComputeNewInnerOuter(InnerDiameter, OuterDiameter, Blade1Position, newBlade2Position, ref newInnerDiameter, ref newOuterDiameter);

                        newBlade2Position = XMath.Clamp(newBlade2Position, newInnerDiameter / 2, newOuterDiameter / 2);

                        CircleDetectorNearestCircle result = SimulatorSensor.CircleDetectorFindNearestCircle(
                            (GrayImage)display.Image,
                            Centre,
                            newInnerDiameter,
                            newOuterDiameter,
                            Sensitivity,
                            Centre + new Vector2D(newBlade2Position, 0)
                        );

                        // Identical to the left-blade commit once a circle is found.
                        if (result.Found)
                        {
                            int circleSize = XMath.IRound(result.Diameter / newOuterDiameter * 100);
                            int newThreshold = XMath.Clamp(circleSize - 10, 0, 100);
                            int newThresholdHigh = XMath.Clamp(circleSize + 10, 0, 100);

                            InnerDiameter = newInnerDiameter;
                            OuterDiameter = newOuterDiameter;

                            ExpectedPosition1 = result.Centre.X - Centre.X - result.Diameter / 2;
                            ExpectedPosition2 = result.Centre.X - Centre.X + result.Diameter / 2;
                            EdgeSelectionMode = EdgeSelectionModeEnum.FirstEdge;
                            IsLightCircle = result.IsLightCircle;
                            Threshold = newThreshold;
                            ThresholdHigh = newThresholdHigh;
                        }
                    }
                    break;
            }
            // Cleared after every kind of drag so the regular Draw resumes normal rendering.
            animatingDrag_ = false;
            animatingLeftBlade_ = false;
            animatingRightBlade_ = false;
        }

        /// <summary>
        /// Abandons a drag; nothing was committed during Animate, so clearing the flags is enough
        /// to show the stored shape again.
        /// </summary>
        protected override void DragCancel()
        {
            animatingDrag_ = false;
            animatingLeftBlade_ = false;
            animatingRightBlade_ = false;
        }

        /// <summary>
        /// Static, so turning diagnostics on affects every circle detector drawn by the regular
        /// Draw.
        /// </summary>
        public static bool ShowDiagnostics
        {
            get { return showDiagnostics_; }
            set { showDiagnostics_ = value; }
        }

        /// <summary>
        /// Icon loaded on first use and shared by all instances through the static field.
        /// </summary>
        public override Image Image
        {
            get
            {
                if (image_ == null)
                {
                    image_ = Properties.Resources.CircleImage;
                }
                return image_;
            }
        }

        /// <summary>
        /// Stores a run result for drawing and places the blades; the cast expects a circle result,
        /// so another result type would fail when its members are read.
        /// </summary>
        internal override void UpdateResult(DetectorResult detectorResult)
        {
            base.UpdateResult(detectorResult);

            var circleResult = detectorResult as CircleDetectorResult;
            isFound_ = circleResult.IsFound;
            if (isFound_)
            {
                foundCentre_ = circleResult.FoundCentre;
                foundDiameter_ = circleResult.FoundDiameter;
                // A found circle's left and right edges, as x offsets from the displayed centre,
                // become the blade positions.
                Blade1Position = circleResult.FoundCentre.X - DisplayedCentre.X - circleResult.FoundDiameter / 2.0;
                Blade2Position = circleResult.FoundCentre.X - DisplayedCentre.X + circleResult.FoundDiameter / 2.0;
            }
            else
            {
                // Without a found circle the blades go to the expected edges, clamped into the
                // ring band on their own side; e.g. inner 40 and outer 100 keep Blade1Position in
                // [-50, -20].
                Blade1Position = XMath.Clamp(ExpectedPosition1, -OuterDiameter / 2, -InnerDiameter / 2);
                Blade2Position = XMath.Clamp(ExpectedPosition2, InnerDiameter / 2, OuterDiameter / 2);
            }

            // The edge points and calipers are copied element by element into new arrays owned by
            // this detector.
            foundPoints_ = new Vector2D[circleResult.FoundPoints.Length];
            for (int i = 0; i < foundPoints_.Length; i++)
            {
                foundPoints_[i] = circleResult.FoundPoints[i];
            }

            calipers_ = new Transform2D[circleResult.Calipers.Length];
            for (int i = 0; i < calipers_.Length; i++)
            {
                calipers_[i] = circleResult.Calipers[i];
            }
        }

        private bool IsFound
        {
            get { return isFound_; }
        }

        private Vector2D FoundCentre
        {
            get { return foundCentre_; }
        }

        private double FoundDiameter
        {
            get { return foundDiameter_; }
        }

        /// <summary>
        /// X offset of the left blade from the centre, normally negative; a plain field with no
        /// RPC, since UpdateResult recalculates it after each run.
        /// </summary>
        public double Blade1Position
        {
            get { return blade1Position_; }
            set { blade1Position_ = value; }
        }

        public double Blade2Position
        {
            get { return blade2Position_; }
            set { blade2Position_ = value; }
        }

        /// <summary>
        /// Regular repaint: picks blade styles from the animation flags and hit kind, then draws
        /// the stored geometry, or draws nothing while a whole-shape drag preview is active.
        /// </summary>
        protected override void Draw(Graphics graphics, Display display, Object hitInfo)
        {
            bool isSelected = display.SelectedShapes.Contains(this);

            // A null hitInfo, when nothing is hovered, is treated as Interior, so neither blade is
            // styled as Dragged.
            CaliperHitKind hitKind = hitInfo == null ? CaliperHitKind.Interior : (CaliperHitKind)hitInfo;

            // An animating blade is drawn as Selected; a hovered but idle blade as Dragged;
            // otherwise Normal.
            ImageStyle leftBladeStyle = animatingLeftBlade_ ? ImageStyle.Selected : hitKind == CaliperHitKind.LeftBlade ? ImageStyle.Dragged : ImageStyle.Normal;
            ImageStyle rightBladeStyle = animatingRightBlade_ ? ImageStyle.Selected : hitKind == CaliperHitKind.RightBlade ? ImageStyle.Dragged : ImageStyle.Normal;

            // During a body drag Animate has already drawn the preview at the new centre, so
            // drawing here would leave a second copy at the old position.
            if (animatingDrag_)
            {
                return;
            }

            // Selection controls the centre marker and both size handles together, and the
            // caliper's value display is off while either blade is being dragged.
            Draw(
                graphics,
                display,
                DisplayedCentre,
                OutOfBounds,
                InnerDiameter,
                OuterDiameter,
                isSelected /*drawCenter*/,
                isSelected /*drawSizeHandle1*/,
                isSelected /*drawSizeHandle2*/,
                Blade1Position,
                Blade2Position,
                showDiagnostics_,
                leftBladeStyle,
                rightBladeStyle,
                !animatingRightBlade_ && !animatingLeftBlade_ /*drawDisplay*/,
                Pass,
                IsFound,
                FoundCentre,
                FoundDiameter);
        }

        /// <summary>
        /// Renders the detector from explicit arguments so Animate can draw proposed geometry;
        /// layers go in order: optional all-circles overlay, diagnostics, ring outlines,
        /// out-of-bounds fill, found or not-found marker, tolerometer, caliper, handles.
        /// </summary>
        private void Draw(Graphics graphics, Display display,
                    Vector2D centre, bool outOfBounds,
                    double innerDiameter, double outerDiameter, bool isSelected,
                    bool drawSizeHandle1, bool drawSizeHandle2,
                    double blade1Position, double blade2Position,
                    bool showDiagnostics,
                    ImageStyle leftBladeStyle, ImageStyle rightBladeStyle,
                    bool drawDisplay,
                    bool isPass, bool isFound, Vector2D foundCentre, double foundDiameter)
        {
            var renderOptions = display.RenderOptions as GadgetRenderOptions;
            // The dashed border is used only when the detector cannot be selected and the render
            // options ask for it.
            var borderPen = CanSelect || !renderOptions.UseDashedPenWhenNotSelectable ? Gadget.BorderPen : Gadget.DashedBorderPen;

            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            Transform2D displayFromImage = display.ImageToDisplay;

            // Runs a full circle search in the simulator on each repaint while enabled and draws
            // each result in yellow.
            if (DrawAllCircles)
            {
                CircleDetectorAllCircles allCirclesResult =
                    SimulatorSensor.CircleDetectorFindAllCircles(
                        (GrayImage)display.Image, centre, innerDiameter, outerDiameter, Sensitivity);

                for (int n = 0; n < allCirclesResult.Centres.Length; ++n)
                {
                    DrawCircle(displayFromImage, Pens.Yellow, allCirclesResult.Centres[n], allCirclesResult.Diameters[n], graphics);
                }
            }

            // Red crosses of 3 display pixels mark each edge point; each caliper region is
            // outlined in orange.
            if (showDiagnostics)
            {
                for (int i = 0; i < foundPoints_.Length; i++)
                {
                    Vector2D found_disp = displayFromImage * foundPoints_[i];
                    graphics.DrawLine(Pens.Red, (float)(found_disp.X - 3), (float)found_disp.Y, (float)(found_disp.X + 3), (float)found_disp.Y);
                    graphics.DrawLine(Pens.Red, (float)found_disp.X, (float)(found_disp.Y - 3), (float)found_disp.X, (float)found_disp.Y + 3);
                }

                // Corners of the unit square in drawing order; each caliper transform maps them to
                // the caliper's region in the image.
                Vector2D[] calipersCorners = new Vector2D[4];
                calipersCorners[0] = new Vector2D(1, 1);
                calipersCorners[1] = new Vector2D(1, 0); ;
                calipersCorners[2] = new Vector2D(0, 0);
                calipersCorners[3] = new Vector2D(0, 1);

                PointF[] points = new PointF[5];

                for (int i = 0; i < calipers_.Length; ++i)
                {
                    for (int j = 0; j < calipersCorners.Length; ++j)
                    {
                        Vector2D v = displayFromImage * calipers_[i] * calipersCorners[j];
                        points[j] = new PointF((float)v.X, (float)v.Y);
                    }

                    // Repeating the first corner closes the outline for DrawLines.
                    points[4] = points[0];
                    graphics.DrawLines(Pens.Orange, points);
                }
            }

            Pen fillPen = isPass ? Gadget.PassPen : Gadget.FailPen;

            // A new pen is made only for the selection colour, so only that pen is disposed below;
            // the shared pass and fail pens are left alone.
            Pen thisPen = isSelected ? new Pen(CaliperGraphicBase.SelectionColor) : fillPen;
            if (isSelected || renderOptions.ShowSearchRegionWhenNotSelected)
            {
                // Changing the diameter by 2/scale image units changes the drawn radius by one
                // display pixel, so each ring gets a border line just inside and just outside; at
                // scale 2 this is 1 image unit.
                double halfPixel = 2.0 / displayFromImage.Element00;

                DrawCircle(displayFromImage, borderPen, centre, innerDiameter - halfPixel, graphics);
                DrawCircle(displayFromImage, borderPen, centre, innerDiameter + halfPixel, graphics);

                DrawCircle(displayFromImage, borderPen, centre, outerDiameter - halfPixel, graphics);
                DrawCircle(displayFromImage, borderPen, centre, outerDiameter + halfPixel, graphics);

                DrawCircle(displayFromImage, thisPen, centre, innerDiameter, graphics);
                DrawCircle(displayFromImage, thisPen, centre, outerDiameter, graphics);
            }
            if (isSelected)
            {
                thisPen.Dispose();
            }

            // When out of bounds the outer disk is filled with InteriorBrush, if one is set.
            if (outOfBounds)
            {
                double diameter_radius = outerDiameter / 2;
                Vector2D center_disp = displayFromImage * (centre - new Vector2D(diameter_radius, diameter_radius));

                using (var path = new GraphicsPath())
                {
                    float newDiameter = (float)(outerDiameter * displayFromImage.Element00);
                    path.AddEllipse((float)center_disp.X, (float)center_disp.Y, newDiameter, newDiameter);
                    if (InteriorBrush != null)
                    {
                        graphics.FillPath(InteriorBrush, path);
                    }
                }
            }

            using (var foundCapturePen = new Pen(isPass ? Gadget.PassColor : Gadget.FailColor, 2)) // make the capture circle on top
            {
                // Not found: a dashed line across the outer diameter with a gap of 5 display
                // pixels each side of the middle, where a fail-coloured circle with an X is drawn.
                if (!isFound)
                {
                    foundCapturePen.DashStyle = DashStyle.Dash;
                    var radius = outerDiameter / 2;
                    var displayLeftX = displayFromImage * new Vector2D(centre.X - radius, centre.Y);
                    displayLeftX.Y = Math.Round(displayLeftX.Y);    // need an edge flush with the pixel corners
                    var displayRightX = displayFromImage * new Vector2D(centre.X + radius, centre.Y);
                    displayRightX.Y = Math.Round(displayRightX.Y);

                    // With display ends at x=100 and x=300, the middle is 200, the half length
                    // 100, and the dashes stop at 195 and restart at 205.
                    var crossMiddle = (displayLeftX + displayRightX) / 2;
                    double gap = 5;
                    double length = (crossMiddle - displayLeftX).Length;
                    var crossLeft = displayLeftX + (length - gap) / length * (crossMiddle - displayLeftX);
                    var crossRight = displayLeftX + (length + gap) / length * (crossMiddle - displayLeftX);

                    graphics.DrawLine(
                        foundCapturePen,
                        (PointF)displayLeftX,
                        (PointF)crossLeft);

                    graphics.DrawLine(
                        foundCapturePen,
                        (PointF)crossRight,
                        (PointF)displayRightX);

                    graphics.DrawEllipse(Gadget.FailPen, (float)(crossMiddle.X - gap), (float)(crossMiddle.Y - gap), (float)(gap * 2), (float)(gap * 2));
                    graphics.DrawLine(Gadget.FailPen, (float)(crossMiddle.X - gap), (float)(crossMiddle.Y - gap), (float)(crossMiddle.X + gap), (float)(crossMiddle.Y + gap));
                    graphics.DrawLine(Gadget.FailPen, (float)(crossMiddle.X + gap), (float)(crossMiddle.Y - gap), (float)(crossMiddle.X - gap), (float)(crossMiddle.Y + gap));
                }
                else if (isFound && !outOfBounds)
                {
                    // Found and in bounds: the found outline plus a double-headed arrow across its
                    // horizontal diameter.
                    DrawCircle(displayFromImage, foundCapturePen, foundCentre, foundDiameter, graphics);
                    var arrowHeadCenterImage = foundCentre + new Vector2D(foundDiameter / 2, 0);
                    var arrowTailCenterImage = foundCentre + new Vector2D(-foundDiameter / 2, 0);
                    Vector2D arrowHeadCenterDisplay = displayFromImage * arrowHeadCenterImage;
                    Vector2D arrowTailCenterDisplay = displayFromImage * arrowTailCenterImage;

                    float arrowLength = 8;
                    // Arrow heads are 8 pixels unless the found diameter is under 16, then half
                    // the diameter plus 1; a diameter of 10 gives 6.
                    if (foundDiameter < arrowLength * 2)
                    {
                        arrowLength = (float)foundDiameter / 2 + 1;
                    }

                    Gadget.DrawLineWithArrowHeads(graphics, foundCapturePen, arrowHeadCenterDisplay, arrowTailCenterDisplay, true, true, arrowLength, arrowLength);
                }
            }

            // The tolerometer appears when the part finder is enabled and passing, or when the
            // part finder is off and triggering is not software; && binds tighter than || here.
            if (Document.PartFinderEnabled && Document.PartFinder.Pass || Document.TriggerMode != GadgetConfigTriggerMode.Software && !Document.PartFinderEnabled)
            {
                if (renderOptions.ShowThermometers)
                {
                    DrawTolerometer(display, graphics, displayFromImage * centre, displayFromImage.Element00 * outerDiameter / 2, displayFromImage, InvertOutput, ThresholdHigh, LocalSensor.ImageSize.Height);
                }
            }

            // Ruler and blade heights are display pixels; dividing by the scale converts half
            // their sum to image units so the caliper sits just above the centre at any zoom.
            double halfHeight = (FancyCaliperGraphic.RulerHeight + FancyCaliperGraphic.BladeHeight) / (2 * displayFromImage.Element00);

            // Blades are hidden unless the mouse is over the display.
            if (!display.MouseHovering)
            {
                leftBladeStyle = rightBladeStyle = ImageStyle.Hidden;
            }

            caliperGraphic_.Centre = new Vector2D(centre.X, centre.Y - halfHeight);
            caliperGraphic_.Angle = Angle.FromDegrees(0);
            // The ruler extends 10 image units beyond the outer radius on each side.
            caliperGraphic_.RulerExtentLeft = -(outerDiameter / 2 + 10);
            caliperGraphic_.RulerExtentRight = outerDiameter / 2 + 10;

            caliperGraphic_.Blade1Position = blade1Position;
            caliperGraphic_.Blade2Position = blade2Position;

            // The caliper is drawn only for a selected, in-bounds detector when the render options
            // show grab handles.
            if (isSelected && !OutOfBounds && renderOptions.ShowGrabHandlesWhenSelected)
                caliperGraphic_.Draw(graphics, display, leftBladeStyle, rightBladeStyle, drawDisplay);


            if (isSelected && !outOfBounds)
            {
                if (drawSizeHandle1)
                {
                    SearchBox.DrawHandle(graphics, GetSizeHandle1Centre(displayFromImage));
                }
                if (drawSizeHandle2)
                {
                    SearchBox.DrawHandle(graphics, GetSizeHandle2Centre(displayFromImage));
                }
            }

            // Keeps the animated size (outer in Width, inner in Height) and centre in step with
            // what was just drawn, including preview geometry from Animate.
            if (isSelected)
            {
                AnimatedSize = new Size((int)Math.Round(outerDiameter), (int)Math.Round(innerDiameter));
                AnimatedCenter = centre;

                UpdateAnimationString(false, false);
            }
        }

        /// <summary>
        /// Sends every cached circle parameter to the given sensor after the base class sends its
        /// own settings.
        /// </summary>
        internal override void Download(Sensor sensor)
        {
            base.Download(sensor);

            sensor.Rpc.SetCircleDetectorEdgeSelectionMode(Id, edgeSelectionMode_);
            sensor.Rpc.SetCircleDetectorExpectedPosition1(Id, expectedPosition1_);
            sensor.Rpc.SetCircleDetectorExpectedPosition2(Id, expectedPosition2_);
            sensor.Rpc.SetCircleDetectorIsLightCircle(Id, isLightCircle_);
            sensor.Rpc.SetCircleDetectorInnerDiameter(Id, innerDiameter_);
            sensor.Rpc.SetCircleDetectorOuterDiameter(Id, outerDiameter_);
            sensor.Rpc.SetCircleDetectorSensitivity(Id, sensitivity_);
        }

        /// <summary>
        /// Reads parameters straight into the fields, bypassing the setters, so no RPC is sent
        /// back, the document is not marked changed and no PropertyChanged is raised.
        /// </summary>
        internal override void Upload(Sensor sensor)
        {
            base.Upload(sensor);

            edgeSelectionMode_ = sensor.Rpc.GetCircleDetectorEdgeSelectionMode(Id);
            expectedPosition1_ = sensor.Rpc.GetCircleDetectorExpectedPosition1(Id);
            expectedPosition2_ = sensor.Rpc.GetCircleDetectorExpectedPosition2(Id);
            isLightCircle_ = sensor.Rpc.GetCircleDetectorIsLightCircle(Id);
            innerDiameter_ = sensor.Rpc.GetCircleDetectorInnerDiameter(Id);
            outerDiameter_ = sensor.Rpc.GetCircleDetectorOuterDiameter(Id);
            sensitivity_ = sensor.Rpc.GetCircleDetectorSensitivity(Id);
        }
    }
}
