/*
 * Models an image-region detector that tests grey levels against a minimum and maximum, and the
 * editor panel that edits it. Every setter follows one pattern: store the field, send the value
 * over Rpc to LocalSensor, send it again to SensorX when that is a different object, mark the
 * Document changed, then raise PropertyChanged. CircleRectDetector adds a circle shape to the
 * rectangular base, with its own drawing, hit testing, drag preview and drag commit; when the
 * shape is a rectangle it passes these calls to the base. Download pushes fields to a sensor and
 * Upload reads them back, base class first in both directions. BrightnessEditor binds its controls
 * two-way to detector properties and brackets range-bar drags so that one undo snapshot is pushed
 * per drag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.VS03Shared;
using Cognex.Utilities;
using Cognex.Windows.Forms;
namespace Cognex.VS03
{
    [Serializable]
    public class BrightnessDetector : CircleRectDetector
    {
        /// <summary>
        /// Setting the same value does nothing. Otherwise the value reaches both sensors before the
        /// document is marked changed and listeners are notified. The ReferenceEquals check keeps
        /// the value from being sent twice when SensorX is the local sensor. Nothing here keeps the
        /// minimum at or below MaxGreyLevel.
        /// </summary>
        public int MinGreyLevel
        {
            get
            {
                return minGreyLevel_;
            }

            set
            {
                if (minGreyLevel_ != value)
                {
                    minGreyLevel_ = value;
                    LocalSensor.Rpc.SetBrightnessDetectorMinGray(Id, minGreyLevel_);
                    if (!Object.ReferenceEquals(SensorX, LocalSensor))
                    {
                        SensorX.Rpc.SetBrightnessDetectorMinGray(Id, minGreyLevel_);
                    }
                    Document.GadgetChanged(DocumentRunMode.Edit, false);

                    OnPropertyChanged("MinGreyLevel");
                }
            }
        }

        /// <summary>
        /// Uses the same propagation sequence as MinGreyLevel. Because the field starts at 255 and
        /// the minimum at 0, a detector that has never been uploaded covers the full 0..255 range
        /// that the editor's range bar shows.
        /// </summary>
        public int MaxGreyLevel
        {
            get
            {
                return maxGreyLevel_;
            }

            set
            {
                if (maxGreyLevel_ != value)
                {
                    maxGreyLevel_ = value;
                    LocalSensor.Rpc.SetBrightnessDetectorMaxGray(Id, maxGreyLevel_);
                    if (!Object.ReferenceEquals(SensorX, LocalSensor))
                    {
                        SensorX.Rpc.SetBrightnessDetectorMaxGray(Id, maxGreyLevel_);
                    }
                    Document.GadgetChanged(DocumentRunMode.Edit, false);

                    OnPropertyChanged("MaxGreyLevel");
                }
            }
        }

        public override string NameRoot
        {
            get
            {
                return Properties.Resources.BrightName;
            }
        }

        /// <summary>
        /// Swaps in the detector's placement cursor and returns the instruction text shown while
        /// the user picks a spot.
        /// </summary>
        public override string PlacementStart(Display display)
        {
            display.Cursor = PlacementCursor;
            return Properties.Resources.CreateSensorInstructions;
        }

        /// <summary>
        /// Maps the click from display coordinates to image coordinates through the inverted
        /// ImageToDisplay transform. It then has the simulator create a detector and place it
        /// automatically around that point. Upload copies the geometry and grey levels the
        /// simulator chose back into this object, and the animated values are seeded from them so
        /// the drag shape starts at the placed geometry.
        /// </summary>
        public override bool PlacementMouseUp(Display display, MouseEventArgs e, Sensor simulator)
        {
            Vector2D displayCentre = display.ImageToDisplay.Inverse() * new Vector2D(e.Location.X, e.Location.Y);
            // NameRoot is used as a composite format string, and the argument 1 fills its
            // placeholder.
            Name = String.Format(System.Globalization.CultureInfo.CurrentUICulture, NameRoot, 1);
            simulator.Rpc.CreateDetector(Name, "BrightDetector");
            simulator.Rpc.AutoPlaceDetector(Name, displayCentre, display.Image);
            Upload(simulator);
            AnimatedSize = Size;
            AnimatedCenter = Centre;
            AnimatedAngle = Angle;
            display.DragShape = this;
            UpdateAnimationString(false, true);
            return true;
        }

        /// <summary>
        /// The cursor is loaded on first use and kept in a static field, so every instance shares
        /// one cursor object.
        /// </summary>
        private static Cursor PlacementCursor
        {
            get
            {
                if (placementCursor_ == null)
                {
                    placementCursor_ = Utility.LoadColorCursor(Properties.Resources.Bright);
                }
                return placementCursor_;
            }
        }

        /// <summary>
        /// The editor receives the undo buffer so that changes made through it can be pushed as
        /// document snapshots.
        /// </summary>
        public override Control CreateEditor(Display display, UndoBuffer<Document> undoBuffer)
        {
            return new BrightnessEditor(this, undoBuffer);
        }

        /// <summary>
        /// The resource image is cached in a static field on first access and shared by every
        /// instance.
        /// </summary>
        public override Image Image
        {
            get
            {
                if (image_ == null)
                {
                    image_ = Properties.Resources.BrightnessImage;
                }
                return image_;
            }
        }

        /// <summary>
        /// Writes this object's grey levels to the given sensor after the base class has written
        /// its own state, so a full download reaches the sensor in base-then-derived order.
        /// </summary>
        internal override void Download(Sensor sensor)
        {
            base.Download(sensor);
            sensor.Rpc.SetBrightnessDetectorMinGray(Id, minGreyLevel_);
            sensor.Rpc.SetBrightnessDetectorMaxGray(Id, maxGreyLevel_);
        }

        /// <summary>
        /// Reads the grey levels into the fields directly rather than through the properties. This
        /// sends nothing back over Rpc, leaves the document unmarked and raises no PropertyChanged.
        /// </summary>
        internal override void Upload(Sensor sensor)
        {
            base.Upload(sensor);
            maxGreyLevel_ = sensor.Rpc.GetBrightnessDetectorMaxGray(Id);
            minGreyLevel_ = sensor.Rpc.GetBrightnessDetectorMinGray(Id);
        }
        /// <summary>
        /// Default range is 0..255.
        /// </summary>
        int minGreyLevel_;
        int maxGreyLevel_ = 255;

        private static Cursor placementCursor_;
        private static Image image_;
    }

    /// <summary>
    /// Adds a circle alternative to the rectangular detector. shape_ and size_ are mirrored to the
    /// sensors by the setters and by Download/Upload. Size is stored as doubles but exposed as
    /// whole pixels.
    /// </summary>
    [Serializable]
    public abstract class CircleRectDetector : RectangularDetector
    {
        private ShapeType shape_;
        private Vector2D size_;

        /// <summary>
        /// The new shape is stored and sent before the size is adjusted. This matters because the
        /// Size setter reads Shape both for MaxSize and for its rule that a circle's width must
        /// equal its height.
        /// </summary>
        public ShapeType Shape
        {
            get
            {
                return shape_;
            }

            set
            {
                if (value != shape_)
                {
                    shape_ = value;
                    LocalSensor.Rpc.SetDetectorShapeType(Id, shape_);
                    if (!Object.ReferenceEquals(LocalSensor, SensorX))
                    {
                        SensorX.Rpc.SetDetectorShapeType(Id, shape_);
                    }
                    if (value == ShapeType.Circle)
                    {
                        // The circle takes the shorter side, capped at maxDiameter. For example,
                        // 200x120 on a 640x480 image gives min(120, 479) = 120, so the size
                        // becomes 120x120.
                        int newSize = Math.Min(this.Size.Width, this.Size.Height);
                        newSize = Math.Min(newSize, maxDiameter());
                        this.Size = new Size(newSize, newSize);
                        AnimatedSize = this.Size;
                        UpdateAnimationString(false, true);
                    }
                    else
                    {
                        // Going back to a rectangle keeps the current size; only the centre is
                        // recomputed from the image size, with zero start and end vectors. The
                        // returned size is discarded.
                        Size s;
                        Centre = CalcIdealCentreAndSize(LocalSensor.ImageSize, new Vector2D(),
                            new Vector2D(), out s);
                        UpdateAnimationString(false, false);
                    }
                    Document.GadgetChanged(DocumentRunMode.Edit, true);
                    OnPropertyChanged("Shape");
                }
            }
        }

        /// <summary>
        /// The getter truncates the stored doubles, so a fractional size read by Upload compares as
        /// its whole-pixel value.
        /// </summary>
        public Size Size
        {

            get
            {
                return new Size((int)size_.X, (int)size_.Y);
            }
            set
            {
                // A size larger than MaxSize, or a non-square size while the shape is a circle,
                // throws before anything is stored or sent.
                if (Size != value)
                {
                    if (value.Width > MaxSize.Width || value.Height > MaxSize.Height)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    if (Shape == ShapeType.Circle && value.Width != value.Height)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    this.size_ = new Vector2D(value.Width, value.Height);
                    LocalSensor.Rpc.SetDetectorSize(Id, this.size_);
                    if (!Object.ReferenceEquals(SensorX, LocalSensor))
                    {
                        SensorX.Rpc.SetDetectorSize(Id, this.size_);
                    }
                    Document.GadgetChanged(DocumentRunMode.Edit, true);
                    OnPropertyChanged("Size");
                }
            }
        }

        /// <summary>
        /// Valid only while the shape is Circle; both accessors throw NotSupportedException
        /// otherwise. The setter goes through Size, so the same bounds checks and sensor
        /// propagation apply.
        /// </summary>
        public int Diameter
        {
            get
            {
                if (Shape != ShapeType.Circle)
                    throw new NotSupportedException();
                return (int)size_.X;
            }

            set
            {
                if (Shape != ShapeType.Circle)
                    throw new NotSupportedException();
                this.Size = new Size(value, value);
            }
        }

        /// <summary>
        /// The smaller image dimension minus one. For example, a 640x480 image gives 479.
        /// </summary>
        private int maxDiameter()
        {
            return Math.Min(LocalSensor.ImageSize.Width, LocalSensor.ImageSize.Height) - 1;
        }

        /// <summary>
        /// Clamps a proposed centre so the whole shape stays inside the image. A circle of diameter
        /// 100 on a 640-wide image keeps X in [50, 590]. The rectangle branch uses the unrotated
        /// half-extents and does not take Angle into account.
        /// </summary>
        public Vector2D ClipCentre(Vector2D centre)
        {
            if (shape_ == ShapeType.Circle)
            {
                centre.X = XMath.Clamp(centre.X, Diameter / 2.0, LocalSensor.ImageSize.Width - Diameter / 2.0);
                centre.Y = XMath.Clamp(centre.Y, Diameter / 2.0, LocalSensor.ImageSize.Height - Diameter / 2.0);
            }
            else // RECTANGLE
            {
                centre.X = XMath.Clamp(centre.X, size_.X / 2.0, LocalSensor.ImageSize.Width - size_.X / 2.0);
                centre.Y = XMath.Clamp(centre.Y, size_.Y / 2.0, LocalSensor.ImageSize.Height - size_.Y / 2.0);
            }
            return centre;
        }

        /// <summary>
        /// Places the circle's size handle at 45 degrees toward the lower right, one display pixel
        /// outside the circle. Element00 of the transform is used as the
        /// display-pixels-per-image-pixel scale. With a scale of 2 and a diameter of 50, the
        /// overhang is 51, and each axis is offset by about 36.06.
        /// </summary>
        private Vector2D GetCircleSizeHandleCentre(Transform2D imageToDisplay)
        {
            Vector2D circleSizePosition = imageToDisplay * DisplayedCentre;
            double tw = 1 / Math.Sqrt(2.0);
            double overhang = imageToDisplay.Element00 * Diameter / 2 + 1;
            return circleSizePosition + new Vector2D(tw * overhang, tw * overhang);
        }

        /// <summary>
        /// Rounds the request and clamps it to [MinSize.Width, maxDiameter]. sensorMetric is the
        /// distance from the centre to the nearest image edge, and the diameter shrinks to twice
        /// that distance if the circle would cross that edge. Example: centre (40,300) on a 640x480
        /// image with a request of 120 gives a metric of 40, which is below 60, so the result is
        /// floor(80) = 80. The result is never below MinSize.Width.
        /// </summary>
        private int ClipDiameter(double proposedDiameter)
        {
            int retVal = (int)Math.Round(proposedDiameter);
            retVal = XMath.Clamp(retVal, MinSize.Width, maxDiameter());
            double sensorMetric = Centre.X;
            sensorMetric = Math.Min(sensorMetric, LocalSensor.ImageSize.Width - Centre.X);
            sensorMetric = Math.Min(sensorMetric, Centre.Y);
            sensorMetric = Math.Min(sensorMetric, LocalSensor.ImageSize.Height - Centre.Y);
            if (sensorMetric < retVal / 2.0)
            {
                retVal = Math.Max(MinSize.Width, (int)Math.Floor(2 * sensorMetric));
            }
            return retVal;
        }

        /// <summary>
        /// radius is in display pixels. Both ellipses are added to one path, and FillPath's default
        /// alternate fill leaves the inner disc unpainted, so only a 2-pixel ring is filled. The
        /// ring is yellow when the shape is selected, otherwise the pass or fail brush.
        /// </summary>
        private void DrawCircle(Graphics graphics, Vector2D centre, double radius, bool selected, Brush interiorBrush, Pen borderPen)
        {
            float d = (float)(2 * radius);
            Vector2D upperLeft = centre - new Vector2D(radius, radius);
            if (interiorBrush != null)
            {
                graphics.FillEllipse(interiorBrush, (float)upperLeft.X, (float)upperLeft.Y, d, d);
            }
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddEllipse((float)upperLeft.X, (float)upperLeft.Y, d, d);
                path.AddEllipse((float)upperLeft.X - 2, (float)upperLeft.Y - 2, d + 4, d + 4);
                graphics.FillPath(selected ? Brushes.Yellow : (Pass ? PassBrush : FailBrush), path);
            }
            try
            {
                graphics.DrawEllipse(borderPen, (float)upperLeft.X, (float)upperLeft.Y, d, d);
                graphics.DrawEllipse(borderPen, (float)upperLeft.X - 2, (float)upperLeft.Y - 2, d + 4, d + 4);
            }
            catch (System.AccessViolationException)
            {
                // Ignore... a .NET bug has been known to cause it.
            }
        }

        /// <summary>
        /// The rectangle logic in the base class sizes itself from this value, so both shapes share
        /// one stored size.
        /// </summary>
        protected override Size RectangleSize
        {
            get
            {
                return Size;
            }
        }

        /// <summary>
        /// A rectangle may span the full image. A circle is limited to a square of maxDiameter,
        /// which matches the cap used by the Shape setter and ClipDiameter.
        /// </summary>
        protected override Size MaxSize
        {
            get
            {
                return Shape != ShapeType.Circle ? LocalSensor.ImageSize : new Size(maxDiameter(), maxDiameter());
            }
        }

        /// <summary>
        /// 3x3 is the floor that ClipDiameter applies to the diameter.
        /// </summary>
        protected override Size MinSize
        {
            get
            {
                return new Size(3, 3);
            }
        }


        /// <summary>
        /// displayDiameter is the radius multiplied by the display scale, and DrawCircle takes it
        /// as a radius. The circle is drawn first, then the size handle, the icon and the
        /// thermometer. A selected circle also refreshes the animated values so the readout follows
        /// the committed geometry.
        /// </summary>
        protected override void Draw(Graphics graphics, Display display, object hitInfo)
        {

            bool selected = display.SelectedShapes.Contains(this);
            GadgetRenderOptions options = display.RenderOptions as GadgetRenderOptions;
            // The dashed pen is chosen only when the shape cannot be selected and the render
            // options ask for dashes.
            Pen penToUse = CanSelect || !options.UseDashedPenWhenNotSelectable ? BorderPen : DashedBorderPen;
            if (this.Shape == ShapeType.Circle)
            {
                Transform2D imageToDisplay = display.ImageToDisplay;
                Vector2D cntr = imageToDisplay * DisplayedCentre;
                double r = Diameter / 2.0;
                double displayDiameter = r * imageToDisplay.Element00;
                DrawCircle(graphics, cntr, displayDiameter, selected, InteriorBrush, penToUse);

                // The size handle is drawn only when clipping leaves the centre unchanged within
                // 0.001, that is, when the circle lies wholly inside the image. HitTest applies
                // the same test, so the handle can be grabbed only where it is visible.
                Vector2D clippedCentre = ClipCentre(DisplayedCentre);
                if (clippedCentre.NearlyEquals(DisplayedCentre, 0.001))
                {
                    if (selected && !OutOfBounds && options.ShowGrabHandlesWhenSelected)
                    {
                        SearchBox.DrawHandle(graphics, GetCircleSizeHandleCentre(imageToDisplay));
                    }
                }

                Image img = this.Image;
                // Offsets the icon diagonally to the upper left, beyond the ring, by (radius + 6)
                // / sqrt(2) on each axis. It then subtracts the icon's width and height so that
                // its lower-right corner sits at that point. A display radius of 50 gives about
                // 39.6.
                double overhang = (displayDiameter + 2 + 4) / Math.Sqrt(2.0);
                Vector2D iconBoxCtr = cntr + new Vector2D(-overhang - img.Width, -overhang - img.Height);
                graphics.DrawImage(img, (int)iconBoxCtr.X, (int)iconBoxCtr.Y);

				// The thermometer is drawn when the part finder is enabled and passing, or when
				// the part finder is disabled and the trigger mode is not PartFinder.
				if ((this.Document.PartFinderEnabled && this.Document.PartFinder.Pass) ||
					(this.Document.TriggerMode != GadgetConfigTriggerMode.PartFinder && !this.Document.PartFinderEnabled))
				{
					if (options.ShowThermometers)
					{
						DrawThermometer(display, graphics, cntr, displayDiameter, imageToDisplay,
							this.InvertOutput, LocalSensor.ImageSize.Height);
					}
				}
                // For a circle the animated size carries the diameter in Width and 0 in Height.
                if (selected)
                {
                    AnimatedSize = new Size(this.Diameter, 0);
                    AnimatedCenter = DisplayedCentre;
                    AnimatedAngle = Angle;
                    UpdateAnimationString(false, true);
                }
            }
            else
            {
                base.Draw(graphics, display, hitInfo);
            }
        }

        /// <summary>
        /// Commits a drag according to the hit kind, working in image coordinates. Every path ends
        /// by resetting boxKicker, and DragCancel resets it as well.
        /// </summary>
        protected override void DragStop(Vector2D dragStart, Vector2D dragEnd, object hitInfo, Display display)
        {
            Transform2D imageToDisplay = display.ImageToDisplay;
            Transform2D displayToImage = imageToDisplay.Inverse();
            switch ((HitKind)hitInfo)
            {
                case HitKind.Perimeter:
                    {
                        // A circle moves with a zero angle, so its rotation plays no part in the
                        // new centre.
                        Angle angleToUse = shape_ == ShapeType.Circle ? Angle.FromDegrees(0.0) : Angle;
                        Size junk;
                        this.Centre = CalcIdealCentreAndSize(display.Image.Size,
                            displayToImage * dragStart, displayToImage * dragEnd, angleToUse, out junk);
                    }
                    break;
                case HitKind.SizeHandleTopLeft:
                case HitKind.SizeHandleBottomRight:
                    if (shape_ == ShapeType.Circle)
                    {
                        // The new diameter is twice the image-space distance from the centre to
                        // the drop point, clipped by the same ClipDiameter that Animate used for
                        // the preview.
                        Diameter = ClipDiameter(2 * (displayToImage * dragEnd - DisplayedCentre).Length);
                    }
                    else
                    {
                        SearchBoxCorner kind = ((HitKind)hitInfo == HitKind.SizeHandleBottomRight) ?
                            SearchBoxCorner.LowerRight : SearchBoxCorner.UpperLeft;
                        Vector2D newCentre;
                        Size newSize = CalcNewGeometryFromResize(displayToImage * dragEnd,
                                                                        kind,
                                                                        out newCentre); 
                        // If the resize yields the same size, the centre is left unchanged as
                        // well.
                        if (newSize != this.Size)
                        {
                            Size = newSize;
                            Centre = newCentre;
                        }
                    }
                    break;
                case HitKind.RotationHandle:
                    {
                        // det2d maps detector-local coordinates into the image, so XFormInv takes
                        // the display point into detector-local space before the new angle is
                        // computed.
                        Transform2D det2d = new Transform2D(Angle, 1, DisplayedCentre);
                        Transform2D inverseDet2d = det2d.Inverse();
                        Transform2D XFormInv = inverseDet2d * displayToImage;
                        //These next three lines of code make it so changing the angle works properly
                        //when rotating around the handle for rectangular regions and circles,
                        //even though for the circle, the begin and end angle are identical
                        Size searchSize = RectangleSize;
						// The box is built from RectangleSize, which for a circle is the square
						// Size.
						Cognex.Mathematics.Box searchBox = new Cognex.Mathematics.Box(searchSize.Width, RectangleSize.Height);
                        Angle newAngle = SearchBox.ComputeNewAngle(display, XFormInv * dragEnd, searchBox, det2d, Angle, SearchBoxSide.Left, 1);
                        Angle = newAngle;
                    }
                    break;
            }
            boxKicker.Reset();
        }

        /// <summary>
        /// Resets the same boxKicker state that DragStop resets after committing.
        /// </summary>
        protected override void DragCancel()
        {
            boxKicker.Reset();
        }

        /// <summary>
        /// Draws the live preview and returns the cursor for it. For a circle, only Perimeter and
        /// SizeHandleBottomRight draw a preview; any other hit kind draws nothing and returns a
        /// null cursor.
        /// </summary>
        protected override Cursor Animate(Graphics graphics, Vector2D dragStart, Vector2D currentPosition, object hitInfo, Display display)
        {
            if (shape_ == ShapeType.Rectangle)
                return base.Animate(graphics, dragStart, currentPosition, hitInfo, display);

            Transform2D imageToDisplay = display.ImageToDisplay;
            Transform2D displayToImage = imageToDisplay.Inverse();
            Cursor cursor = null;
            switch ((HitKind)hitInfo)
            {
                // handle perimeter case
                case HitKind.Perimeter:
                    // MapVector converts the mouse displacement without translation. The moved
                    // centre is clipped so the preview never leaves the image.
                    Vector2D newCentre = ClipCentre(DisplayedCentre + displayToImage.MapVector(currentPosition - dragStart));
                    DrawCircle(graphics, imageToDisplay * newCentre, imageToDisplay.Element00 * Diameter / 2,
                        false, null, BorderPen);
                    AnimatedSize = this.Size;
                    AnimatedCenter = newCentre;
                    cursor = XCursors.Move;
                    break;

                // handle case where the size handle is grabbed when circle selected
                case HitKind.SizeHandleBottomRight:
                    // Sizes the preview with the same ClipDiameter rule that DragStop applies. The
                    // radius drawn is half the clipped diameter, not the raw distance.
                    double dist = (displayToImage * currentPosition - DisplayedCentre).Length;
                    int diam = ClipDiameter(2 * dist);
                    dist = 0.5 * diam;
                    DrawCircle(graphics, imageToDisplay * DisplayedCentre, imageToDisplay.Element00 * dist,
                        false, null, BorderPen);
                    AnimatedSize = new Size(diam, 0);
                    AnimatedCenter = DisplayedCentre;
                    cursor = XCursors.Grab;
                    break;

            }
            UpdateAnimationString(false, true);

            return cursor;
        }

        /// <summary>
        /// For a circle, the size handle is tested first, but only under the same in-image
        /// condition under which Draw shows it. Its radius is 4 plus the display's HitDistance.
        /// </summary>
        protected override ShapeHitInfo HitTest(Vector2D point, Display display)
        {
            if (shape_ == ShapeType.Rectangle)
                return base.HitTest(point, display);

            Transform2D imageToDisplay = display.ImageToDisplay;
            Vector2D selectedCentre = ClipCentre(DisplayedCentre);
            if (!OutOfBounds && selectedCentre.NearlyEquals(DisplayedCentre, 0.001))
            {
                double distFromCenter;
                Vector2D borderPos = point - GetCircleSizeHandleCentre(imageToDisplay);
                distFromCenter = borderPos.Length;
                if (distFromCenter <= 4 + display.HitDistance)
                {
                    return new ShapeHitInfo(0, HitKind.SizeHandleBottomRight);
                }
            }
            // Check perimeter of circle
            return new ShapeHitInfo(Math.Abs((point - imageToDisplay * DisplayedCentre).Length
                - imageToDisplay.Element00 * Diameter / 2), HitKind.Perimeter);
        }

        /// <summary>
        /// Sends the shape before the size, both after the base state, matching the order Upload
        /// reads them.
        /// </summary>
        internal override void Download(Sensor sensor)
        {
            base.Download(sensor);
            sensor.Rpc.SetDetectorShapeType(Id, shape_);
            sensor.Rpc.SetDetectorSize(Id, size_);
        }

        /// <summary>
        /// Sets the fields directly, so nothing is echoed back to a sensor and no change events are
        /// raised.
        /// </summary>
        internal override void Upload(Sensor sensor)
        {
            base.Upload(sensor);
            shape_ = sensor.Rpc.GetDetectorShapeType(Id);
            size_ = sensor.Rpc.GetDetectorSize(Id);
        }

    }

    /// <summary>
    /// Edits one BrightnessDetector through two-way bindings. Each bound property setter does the
    /// sensor propagation, so the panel itself only manages undo grouping and deletion.
    /// </summary>
    public class BrightnessEditor : UserControl, IDetectorEditor
    {
        /// <summary>
        /// Builds the controls without a detector, bindings or undo buffer.
        /// </summary>
        public BrightnessEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The binding controller is disposed along with the designer components so that its
        /// bindings end with the panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (bc_ != null)
                {
                    bc_.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);

        }
        /// <summary>
        /// InitializeComponent must run first, because the bindings attach to the controls it
        /// creates. Moving the range bar's ValueMin, for example, runs MinGreyLevel's setter, which
        /// sends the value to the sensors. The fixture checkbox is enabled only while the
        /// document's part finder is enabled.
        /// </summary>
        public BrightnessEditor(BrightnessDetector detector, UndoBuffer<Document> undoBuffer)
        {
            InitializeComponent();
            bc_ = new BindingController();
            brightnessDetector_ = detector;
            txtName_.Detector = detector;
            undoBuffer_ = undoBuffer;

            thermometer_.Subject = brightnessDetector_;
            thermometer_.UndoBuffer = undoBuffer;
			bc_.BindTwoWay(chkInvert_, "Checked", detector, "InvertOutput");

            bc_.BindTwoWay(rangeBarSensitivity_, "ValueMin", detector, "MinGreyLevel");
            bc_.BindTwoWay(rangeBarSensitivity_, "ValueMax", detector, "MaxGreyLevel");

            bc_.BindTwoWay(radioListShapeType_, "Value", brightnessDetector_, "Shape");

            bc_.BindTwoWay(chkIsFixtured_, "Checked", detector, "IsFixtured");
            bc_.BindTwoWay(chkIsFixtured_, "Enabled", detector.Document, "PartFinderEnabled");
        }

        /// <summary>
        /// Records the grey levels before a range-bar drag and suspends the undo buffer for its
        /// duration.
        /// </summary>
        private void OnRangeMouseDown(object sender, MouseEventArgs e)
        {
            oldMinGreyLevel_ = brightnessDetector_.MinGreyLevel;
            oldMaxGreyLevel_ = brightnessDetector_.MaxGreyLevel;
            undoBuffer_.Suspend();
        }

        /// <summary>
        /// Resumes the buffer and pushes a single document snapshot, and only when either level
        /// differs from the value recorded at mouse down.
        /// </summary>
        private void OnRangeMouseUp(object sender, MouseEventArgs e)
        {
            undoBuffer_.Resume();
            if (oldMinGreyLevel_ != brightnessDetector_.MinGreyLevel ||
                oldMaxGreyLevel_ != brightnessDetector_.MaxGreyLevel)
            {
                undoBuffer_.Push(brightnessDetector_.Document);
            }
        }

        /// <summary>
        /// Removes the detector from its document's collection.
        /// </summary>
        private void OnDeleteClick(object sender, EventArgs e)
        {
            brightnessDetector_.Document.Detectors.Remove(brightnessDetector_);
        }

		/// <summary>
		/// Whether the tooltips should appear that show the mouse contrast of the 
		/// region at a certain point when it is hovered over.  They seem to confuse
		/// users when they are on the sensor editor by default, so they should be off by
		/// default for the sensor version.
		/// </summary>
		public bool ShowValueToolTips
		{
			// Reads only the thermometer's setting, because the setter keeps both controls equal.
			get
			{
				return thermometer_.ShowToolTip;
			}
			set
			{
				thermometer_.ShowToolTip = rangeBarSensitivity_.ShowToolTip = value;
			}
		}

        /// <summary>
        /// Designer-style construction. The shape radio buttons have AutoCheck off, so their
        /// checked state comes from the list's bound Value rather than from clicks. The range bar
        /// spans 0..255 to match the detector's default grey levels, and its mouse events are wired
        /// to the undo grouping handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrightnessEditor));
            this.toolTip1 = new ToolTip(this.components);
            this.cmdDelete_ = new CustomButton();
            this.chkInvert_ = new CustomCheckButton();
            this.chkIsFixtured_ = new CustomCheckButton();
            this.radioCircle_ = new CustomRadioButton();
            this.radioSquare_ = new CustomRadioButton();
            this.customGroupBox1 = new CustomGroupBox();
            this.tblTop_ = new TableLayoutPanel();
            this.label1 = new Label();
            this.txtName_ = new DetectorName();
            this.thermometer_ = new ThermometerLed();
            this.label2 = new Label();
            this.rangeBarSensitivity_ = new CustomBrightnessRangeBar();
            this.radioListShapeType_ = new RadioButtonListOfShapeType();
            this.tblButtonLayout_ = new CustomTableLayoutPanel();
            this.customGroupBox1.SuspendLayout();
            this.tblTop_.SuspendLayout();
            this.radioListShapeType_.SuspendLayout();
            this.tblButtonLayout_.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdDelete_
            // 
            resources.ApplyResources(this.cmdDelete_, "cmdDelete_");
            this.cmdDelete_.Image = Properties.Resources.Delete;
            this.cmdDelete_.Name = "cmdDelete_";
            this.toolTip1.SetToolTip(this.cmdDelete_, resources.GetString("cmdDelete_.ToolTip"));
            this.cmdDelete_.UseVisualStyleBackColor = true;
            this.cmdDelete_.Click += new EventHandler(this.OnDeleteClick);
            // 
            // chkInvert_
            // 
            resources.ApplyResources(this.chkInvert_, "chkInvert_");
            this.chkInvert_.Image = Properties.Resources.Invert;
            this.chkInvert_.Name = "chkInvert_";
            this.toolTip1.SetToolTip(this.chkInvert_, resources.GetString("chkInvert_.ToolTip"));
            this.chkInvert_.UseVisualStyleBackColor = true;
            // 
            // chkIsFixtured_
            // 
            resources.ApplyResources(this.chkIsFixtured_, "chkIsFixtured_");
            this.chkIsFixtured_.Image = Properties.Resources.Fixture;
            this.chkIsFixtured_.Name = "chkIsFixtured_";
            this.toolTip1.SetToolTip(this.chkIsFixtured_, resources.GetString("chkIsFixtured_.ToolTip"));
            this.chkIsFixtured_.UseVisualStyleBackColor = true;
            // 
            // radioCircle_
            // 
            resources.ApplyResources(this.radioCircle_, "radioCircle_");
            this.radioListShapeType_.SetAssociatedValue(this.radioCircle_, ShapeType.Circle);
            this.radioCircle_.AutoCheck = false;
            this.radioCircle_.Image = Properties.Resources.circle;
            this.radioCircle_.Name = "radioCircle_";
            this.radioCircle_.ShadowOffset = new SizeF(1F, 1F);
            this.toolTip1.SetToolTip(this.radioCircle_, resources.GetString("radioCircle_.ToolTip"));
            // 
            // radioSquare_
            // 
            this.radioListShapeType_.SetAssociatedValue(this.radioSquare_, ShapeType.Rectangle);
            this.radioSquare_.AutoCheck = false;
            resources.ApplyResources(this.radioSquare_, "radioSquare_");
            this.radioSquare_.Image = Properties.Resources.square;
            this.radioSquare_.Name = "radioSquare_";
            this.radioSquare_.ShadowOffset = new SizeF(1F, 1F);
            this.toolTip1.SetToolTip(this.radioSquare_, resources.GetString("radioSquare_.ToolTip"));
            // 
            // customGroupBox1
            // 
            this.customGroupBox1.Controls.Add(this.tblTop_);
            resources.ApplyResources(this.customGroupBox1, "customGroupBox1");
            this.customGroupBox1.Name = "customGroupBox1";
            this.customGroupBox1.TabStop = false;
            // 
            // tblTop_
            // 
            resources.ApplyResources(this.tblTop_, "tblTop_");
            this.tblTop_.Controls.Add(this.label1, 0, 2);
            this.tblTop_.Controls.Add(this.txtName_, 1, 2);
            this.tblTop_.Controls.Add(this.thermometer_, 0, 0);
            this.tblTop_.Controls.Add(this.label2, 2, 2);
            this.tblTop_.Controls.Add(this.rangeBarSensitivity_, 0, 1);
            this.tblTop_.Controls.Add(this.radioListShapeType_, 3, 2);
            this.tblTop_.Controls.Add(this.tblButtonLayout_, 5, 0);
            this.tblTop_.Name = "tblTop_";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // txtName_
            // 
            resources.ApplyResources(this.txtName_, "txtName_");
            this.txtName_.Detector = null;
            this.txtName_.Name = "txtName_";
            // 
            // thermometer_
            // 
            resources.ApplyResources(this.thermometer_, "thermometer_");
            this.tblTop_.SetColumnSpan(this.thermometer_, 4);
            this.thermometer_.Name = "thermometer_";
            this.thermometer_.ShowToolTip = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // rangeBarSensitivity_
            // 
            resources.ApplyResources(this.rangeBarSensitivity_, "rangeBarSensitivity_");
            this.tblTop_.SetColumnSpan(this.rangeBarSensitivity_, 4);
            this.rangeBarSensitivity_.MinimumSize = new Size(0, 44);
            this.rangeBarSensitivity_.Name = "rangeBarSensitivity_";
            this.rangeBarSensitivity_.RangeMax = 255F;
            this.rangeBarSensitivity_.ShowToolTip = false;
            this.rangeBarSensitivity_.TextAlign = ContentAlignment.TopLeft;
            this.rangeBarSensitivity_.Ticks = 10;
            this.rangeBarSensitivity_.ValueMax = 255F;
            this.rangeBarSensitivity_.MouseDown += new MouseEventHandler(this.OnRangeMouseDown);
            this.rangeBarSensitivity_.MouseUp += new MouseEventHandler(this.OnRangeMouseUp);
            // 
            // radioListShapeType_
            // 
            resources.ApplyResources(this.radioListShapeType_, "radioListShapeType_");
            this.radioListShapeType_.Controls.Add(this.radioCircle_, 0, 0);
            this.radioListShapeType_.Controls.Add(this.radioSquare_, 1, 0);
            this.radioListShapeType_.Name = "radioListShapeType_";
            // 
            // tblButtonLayout_
            // 
            resources.ApplyResources(this.tblButtonLayout_, "tblButtonLayout_");
            this.tblButtonLayout_.Controls.Add(this.cmdDelete_, 0, 3);
            this.tblButtonLayout_.Controls.Add(this.chkInvert_, 0, 0);
            this.tblButtonLayout_.Controls.Add(this.chkIsFixtured_, 0, 1);
            this.tblButtonLayout_.Name = "tblButtonLayout_";
            this.tblTop_.SetRowSpan(this.tblButtonLayout_, 3);
            // 
            // BrightnessEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.customGroupBox1);
            this.Name = "BrightnessEditor";
            this.customGroupBox1.ResumeLayout(false);
            this.customGroupBox1.PerformLayout();
            this.tblTop_.ResumeLayout(false);
            this.tblTop_.PerformLayout();
            this.radioListShapeType_.ResumeLayout(false);
            this.tblButtonLayout_.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// oldMinGreyLevel_ and oldMaxGreyLevel_ hold the grey levels captured at range-bar mouse
        /// down, for comparison at mouse up.
        /// </summary>
        BrightnessDetector brightnessDetector_;
        private int oldMinGreyLevel_;
        private int oldMaxGreyLevel_;
        UndoBuffer<Document> undoBuffer_;

        private BindingController bc_;

        private CustomGroupBox customGroupBox1;
        private Label label1;
        private CustomButton cmdDelete_;
        private Label label2;
        private CustomRadioButton radioCircle_;
        private RadioButtonListOfShapeType radioListShapeType_;
        private CustomRadioButton radioSquare_;
        private CustomBrightnessRangeBar rangeBarSensitivity_;
        private ThermometerLed thermometer_;
        private ToolTip toolTip1;
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tblTop_;
        private DetectorName txtName_;
        private CustomTableLayoutPanel tblButtonLayout_;
        private CustomCheckButton chkIsFixtured_;
        private CustomCheckButton chkInvert_;
    }

    /// <summary>
    /// Closes the generic radio list over ShapeType as a named class of its own. It adds no
    /// members.
    /// </summary>
    internal class RadioButtonListOfShapeType : RadioButtonList<ShapeType>
    {

    }
}
