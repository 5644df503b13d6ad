/*
 * A rectangular detector gadget that holds a grayscale pattern cut from the displayed image and
 * keeps it, with its training settings, in step with the sensor over RPC. A placement click cuts a
 * square pattern around the click point. Ending a resize, rotate or move drag recrops the pattern
 * in DragStop, which sets ModelSize, Angle and Centre before Pattern, so the Pattern setter sends
 * the new size and angle. Each settings setter sends to LocalSensor, and also to SensorX when that
 * is a different sensor, then marks the document changed. Download and Upload move the full state
 * to and from a sensor; their Retrainable halves move only the pattern image, its size and angle,
 * and the subsampling flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.VS03Shared;
using Cognex.Utilities;

namespace Cognex.VS03 {

    [Serializable]
    public class RsiPatternDetector : RectangularDetector {

        public RsiPatternDetector() {}

        /// <summary>
        /// Angle in radians, captured from Angle whenever Pattern is set and sent alongside the
        /// image.
        /// </summary>
        private double trainedAngle_;
        /// <summary>
        /// Pattern rectangle size in pixels; RectangleSize truncates it to integers, so the box,
        /// preview and crop all follow this value.
        /// </summary>
        private Vector2D modelSize_;
        private GrayImage pattern_ = null;
        /// <summary>
        /// Preview built by the DisplayedPattern setter; half the rectangle size when the pattern
        /// is subsampled.
        /// </summary>
        private GrayImage displayedPattern_ = null;
        private bool trainable_ = false;
        /// <summary>
        /// Exposed as FastMode.
        /// </summary>
        private bool legacyPattern_ = false;
        /// <summary>
        /// Read from the sensor by UploadRetrainable and cleared by the Pattern setter; it chooses
        /// the preview size and the subsampling RPCs in DownloadRetrainable.
        /// </summary>
        private bool isSubsampled_ = false;
        /// <summary>
        /// Rotation and scale ranges start at these values and are sent by Download until the
        /// setters change them.
        /// </summary>
        private DofRange rotation_ = new DofRange(0,0);
        private DofRange scale_ = new DofRange(1,1); 

        public double TrainedAngle {
            get {
                return trainedAngle_;
            }
            set {
                trainedAngle_ = value;
            }
        }
        public Vector2D ModelSize {
            get {
                return modelSize_;
            }
            set {
                modelSize_ = value;
            }
        }

        public GrayImage Pattern {
            get { 
                return pattern_; 
            }
            set {
              // The wrapper is built once and the same one is sent to both sensors.
              ImageWrapper packedImage = new ImageWrapper(value);
              pattern_ = value;
              // Cleared before DisplayedPattern runs, so a newly set pattern always gets a
              // full-size preview.
              isSubsampled_ = false;
              this.DisplayedPattern = value;

              // Reads the current Angle, so callers must set Angle and ModelSize before Pattern;
              // modelSize_ is sent as it stands.
              TrainedAngle = Angle.ToRadians();
              this.LocalSensor.Rpc.SetTemplateDetectorImage(this.Id,
                                                            packedImage,
                                                            modelSize_, 
                                                            trainedAngle_);   
              // The second send is skipped when SensorX and LocalSensor are the same object, so
              // one sensor never gets the image twice.
              if (this.SensorX != this.LocalSensor) {
                this.SensorX.Rpc.SetTemplateDetectorImage(this.Id,
                    packedImage,
                    modelSize_, 
                    trainedAngle_);   
              }
              this.Document.GadgetChanged(DocumentRunMode.Both,
                                          false);
              this.OnPropertyChanged("Pattern");

            }
        }

        public GrayImage DisplayedPattern {
            get { 
                return displayedPattern_;
            }
            // Example: a 25x17 rectangle that is subsampled gives a 12x8 preview box. When the box
            // width comes out 0 (no model size yet, or width 1 while subsampled), the setter
            // returns and the old preview stays. The preview is rotated by Angle about the centre
            // of the source image.
            private set {
              Box dBox;
              if (!this.isSubsampled_) {
                dBox = new Box(this.RectangleSize.Width, this.RectangleSize.Height);
              } else {
                dBox = new Box(Math.Floor(this.RectangleSize.Width/2.0), Math.Floor(this.RectangleSize.Height/2.0));
              }
              if (dBox.Width == 0) return;
              Transform2D ang = new Transform2D(this.Angle, 1.0, new Vector2D(value.Width / 2.0, value.Height / 2.0));
              displayedPattern_ = value.PatternPreview(dBox, ang);
            }
        }

#region Clone

        public override Cognex.VS03.Gadget Clone() {
            RsiPatternDetector result = (RsiPatternDetector) base.Clone();
            result.modelSize_ = this.modelSize_;
            result.trainedAngle_ = this.trainedAngle_;
            // Each image is re-windowed over its full extent instead of keeping the reference that
            // base.Clone left in place.
            result.pattern_ = pattern_ == null ? null : pattern_.Window(0,0,pattern_.Width,pattern_.Height);
            result.displayedPattern_ = displayedPattern_ == null ? null : displayedPattern_.Window(0,0,displayedPattern_.Width,displayedPattern_.Height);
            return result;
        }

#endregion

        public bool Trainable { 
          get {return trainable_;} 
          set {
            // Acts only on a real change, so assigning the same value sends no RPC and raises no
            // GadgetChanged or PropertyChanged.
            if (value != trainable_) {
              trainable_ = value;
              this.LocalSensor.Rpc.SetTemplateDetectorIsRetrainable(this.Id, trainable_);   
              if (this.LocalSensor != this.SensorX) {
                this.SensorX.Rpc.SetTemplateDetectorIsRetrainable(this.Id, trainable_);   
              }
              Document.GadgetChanged(DocumentRunMode.Design,true);
              this.OnPropertyChanged("Trainable");
            }
          }
        }
        public DofRange Rotation {
          get {return rotation_;}
          set {
            // Compared with Equals, so an equal range in a new object is ignored.
            if (!value.Equals(rotation_)) {
              rotation_ = value;
              this.LocalSensor.Rpc.SetTemplateDetectorRotationRange(this.Id, rotation_);   
              if (this.LocalSensor != this.SensorX) {
                this.SensorX.Rpc.SetTemplateDetectorRotationRange(this.Id, rotation_);   
              }
              Document.GadgetChanged(DocumentRunMode.Design,true);
              this.OnPropertyChanged("Rotation");
            }
          }
        }
        public DofRange Scale {
          get {return scale_;}
          set {
            if (!value.Equals(scale_)) {
              scale_ = value;
              this.LocalSensor.Rpc.SetTemplateDetectorScaleRange(this.Id, scale_);   
              if (this.LocalSensor != this.SensorX) {
                this.SensorX.Rpc.SetTemplateDetectorScaleRange(this.Id, scale_);   
              }
              Document.GadgetChanged(DocumentRunMode.Design,true);
              this.OnPropertyChanged("Scale");
            }
          }
        }
        public bool FastMode {
          get {return legacyPattern_;}
          set {
            // Unlike the other settings, a change here is reported as DocumentRunMode.Both.
            if (value != legacyPattern_) {
              legacyPattern_ = value;
              this.LocalSensor.Rpc.SetTemplateDetectorUseLegacyPattern(this.Id, legacyPattern_);   
              if (this.LocalSensor != this.SensorX) {
                this.SensorX.Rpc.SetTemplateDetectorUseLegacyPattern(this.Id, legacyPattern_);   
              }
              Document.GadgetChanged(DocumentRunMode.Both,true);
              this.OnPropertyChanged("FastMode");
            }
          }
        }
        public bool IsSubsampled {
          get { return isSubsampled_;}
        }

        public override string PlacementStart(Cognex.Windows.Forms.Display display) {
            display.Cursor = PlacementCursor;
            return Properties.Resources.CreateSensorInstructions;
        }

        /// <summary>
        /// Loaded on first use and then shared by every instance through the static field.
        /// </summary>
        private static Cursor PlacementCursor {
            get {
                if (placementCursor_ == null) {
                    placementCursor_ = Utility.LoadColorCursor(Properties.Resources.Pattern2Cursor);
                }
                return placementCursor_;
            }
        }
        private static Cursor placementCursor_;

        public override bool PlacementMouseUp(Cognex.Windows.Forms.Display display, MouseEventArgs e, Sensor simulator) {
            // Side is a sixteenth of 128 image-width units, rounded up to even. Example: width 640
            // gives 80; width 100 gives ceil(12.5)=13, bumped to 14. The height is the same, so
            // the pattern is square.
            int size = (int) Math.Ceiling(16 * display.Image.Width / 128.0);
            if (size % 2 != 0) 
                size++;
            int patternMaskHeight = size;
            // Maps the mouse point from display to image coordinates.
            Vector2D pt = display.ImageToDisplay.Inverse() * new Vector2D(e.Location.X, e.Location.Y);
            // Clamps the centre so the square stays inside the image. Example: size 80 and a click
            // at x=3 gives x=40 and patLeft 0.
            pt.X = XMath.Clamp(pt.X, size / 2, display.Image.Width - size / 2);
            pt.Y = XMath.Clamp(pt.Y, patternMaskHeight / 2, display.Image.Height - patternMaskHeight / 2);
            int patLeft = (int)pt.X - size / 2;
            int patTop = (int)pt.Y - patternMaskHeight / 2;
            // Assigned to the field, not through Pattern, so nothing reaches the sensor here; the
            // box is only set up as the display's drag shape.
            pattern_ = display.Image.Gray.Window(patLeft, patTop, size, patternMaskHeight);
            modelSize_ = new Vector2D(size, patternMaskHeight);
            this.SetCentre(new Vector2D(patLeft + size / 2.0, patTop + patternMaskHeight / 2.0));
            this.DisplayedPattern = pattern_;

            AnimatedSize = RectangleSize;
            AnimatedCenter = Centre;
            AnimatedAngle = Angle;
            // DragStop's move branch reads this ideal box, so it must start as the placed
            // rectangle.
            this.boxKicker.idealBox = this.RectangleBox;
            display.DragShape = this;

            this.UpdateAnimationString(false,false);

            return true; // ready to place
        }


#region Editor
        public override Control CreateEditor(Cognex.Windows.Forms.Display display, UndoBuffer<Document> undoBuffer) {
            return new RsiTemplateEditor(this,undoBuffer,display);
        }
#endregion

        public override String NameRoot {
            get {
                return Properties.Resources.PatternName;
            }
        }

        private static System.Drawing.Image image_ = null;
        public override System.Drawing.Image Image {
            get {
                if (image_ == null)
                    image_ = Properties.Resources.Pattern2Image;
                return image_;
            }
        }

        protected override Size RectangleSize {
            get {
                return new Size((int)modelSize_.X, (int)modelSize_.Y);
            }
        }

        protected override void Draw(Graphics graphics, Cognex.Windows.Forms.Display display, object hitInfo ) {

            // Handles are drawn only when FastMode is off, matching HitTest.
            Draw(graphics, display, hitInfo, !this.FastMode, true, true);
            // A retrainable detector also shows its model region, rotated by Angle about
            // DisplayedCentre.
            if (this.Trainable) {
              Transform2D disp2img = display.ImageToDisplay;
              disp2img.Inverse();
              Transform2D sizeAng = new Transform2D(Angle,1.0,DisplayedCentre);
              Transform2D drawTrans = disp2img * sizeAng;
              Box box = new Box(RectangleSize.Width,RectangleSize.Height);
              SearchBox.DrawModelRegion(graphics, box, drawTrans);

            }
        }

        /// <summary>
        /// Offsets the centre, in display coordinates, by half the rectangle scaled by Element00
        /// plus one pixel, giving the bottom-right corner.
        /// </summary>
        private Vector2D GetSizeHandleCentre(Transform2D imageToDisplay) {
            Vector2D topLeftCornerInDisplay = imageToDisplay * DisplayedCentre;
            double imageToDisplayScale = imageToDisplay.Element00;
            double sizeHandleOffset = 1;
            return new Vector2D(
                topLeftCornerInDisplay.X + imageToDisplayScale * RectangleSize.Width/2.0  + sizeHandleOffset,
                topLeftCornerInDisplay.Y + imageToDisplayScale * RectangleSize.Height/ 2.0 + sizeHandleOffset);
        }

        protected override Size MaxSize {
            get {
              // Sensors wider than 512 pixels cap the box at 512x480; smaller ones allow the full
              // image.
              return LocalSensor.ImageSize.Width > 512 ? new Size(512, 480) : new Size(LocalSensor.ImageSize.Width,LocalSensor.ImageSize.Height);
            }
        }
        protected  override Size MinSize {
            get {
                return new Size(12, 12);
            }
        }


        protected override void DragStop(Vector2D dragStart, Vector2D dragEnd, Object hitInfo, Cognex.Windows.Forms.Display display) {
            Transform2D im2disp = display.ImageToDisplay;
            Transform2D disp2im = im2disp.Inverse();
            Vector2D centre;
            int width, height;
            Angle angle = this.Angle;

            HitKind hit = (HitKind)hitInfo;
            // Resize branch: the dragged corner gives the new size and centre.
            if (hit == HitKind.SizeHandleBottomRight || hit == HitKind.SizeHandleTopLeft) {
                SearchBoxCorner movingCorner = hit == HitKind.SizeHandleBottomRight ? SearchBoxCorner.BottomRight : SearchBoxCorner.TopLeft;
                Size newSize = this.CalcNewGeometryFromResize(disp2im * dragEnd, movingCorner, out centre);
                width = newSize.Width;
                height = newSize.Height;

                // Returning here skips boxKicker.Reset, so an unchanged resize leaves the ideal
                // box as it was.
                if (width == RectangleSize.Width && height == RectangleSize.Height)
                    return; // no change in size; don't trash our kicker box
            }
            else if (hit == HitKind.RotationHandle) {
                // Rotation branch: maps the drag end from display coordinates into the box's own
                // unrotated frame before the new angle is computed; size and centre are kept.
                Transform2D sizeAng = new Transform2D(Angle, 1.0, DisplayedCentre);
                Transform2D invertSizeAng = sizeAng.Inverse();
                Transform2D drawTrans = invertSizeAng * disp2im;
                Box localbox = new Box(RectangleSize.Width, RectangleSize.Height);
                angle = SearchBox.ComputeNewAngle(display, drawTrans * dragEnd, localbox, sizeAng, Angle, SearchBoxSide.Left, 1);
                centre = Centre;
                width = RectangleSize.Width;
                height = RectangleSize.Height;
            }
            else {
                // Any other hit is a move, taken from the kicker's ideal box with its size rounded
                // to whole pixels.
                Box newBox = this.boxKicker.idealBox;
                width = XMath.IRound(newBox.Width);
                height = XMath.IRound(newBox.Height);
                centre = newBox.Centre;
            }

            // Need to place centre so as to give half-pixel resolution in site x and y for odd size sites
            // When translating a site with odd width, need x-displacement to be an integer.
            if (width % 2 == 0)
                centre.X = Math.Floor(centre.X);
            else
                centre.X = Math.Floor(centre.X) + 0.5;

            // When translating a site with odd height, need y-displacement to be an integer.
            if (height % 2 == 0)
                centre.Y = Math.Floor(centre.Y);
            else
                centre.Y = Math.Floor(centre.Y) + 0.5;


            // Nudge the (possibly rotated) box away from bounding box edges
            if (centre.X - width / 2 < 0.0)
                centre.X += 1;
            // width / 2 is integer division, e.g. 15 gives 7. Each side moves the centre by at
            // most one pixel, so a box further outside the image is not fully pulled in.
            if (centre.X + width / 2 > this.LocalSensor.ImageSize.Width)
                centre.X -= 1;

            if (centre.Y - height / 2 < 0.0)
                centre.Y += 1;
            if (centre.Y + height / 2 > this.LocalSensor.ImageSize.Height)
                centre.Y -= 1;

            // Rectangle enclosing the (rectangular) teachfont (rotated with respect to the box centre)
            Box patternBox = new Box(width, height);
            // Rotates the box by the new angle about the new centre; the crop below is its
            // axis-aligned bounding box with truncated coordinates, so a rotated pattern is larger
            // than ModelSize.
            Transform2D tx = new Transform2D(angle, 1.0, centre);

            // Find a bounding box for the rotated teachpoint site
            Box axisAligned = patternBox.BoundingBox(tx);

            // Crop the pattern out of the image
            GrayImage img = display.Image.Gray.Window((int)axisAligned.Left, (int)axisAligned.Top, 
                                                      (int)axisAligned.Width, (int)axisAligned.Height);

            // Store the new values
            ModelSize = new Vector2D(width, height);
            // Angle and ModelSize must be set before Pattern, whose setter sends modelSize_ and
            // the angle to the sensor and builds the preview from them.
            Angle = angle;
            Centre = centre;
            Pattern = img;
            // Reset only after the new geometry is stored.
            boxKicker.Reset();
        }

        /// <summary>
        /// A cancelled drag discards the kicker's pending box and stores nothing.
        /// </summary>
        protected override void DragCancel() {
            this.boxKicker.Reset();
        }

        /// <summary>
        /// Runs after base.Download, then sends each training setting from the fields, not through
        /// the setters, so no document change is raised.
        /// </summary>
        internal override void Download(Sensor sensor) {
            base.Download(sensor);
            sensor.Rpc.SetTemplateDetectorIsRetrainable(this.Id, trainable_);
            sensor.Rpc.SetTemplateDetectorRotationRange(this.Id, rotation_);
            sensor.Rpc.SetTemplateDetectorScaleRange(this.Id, scale_);
            sensor.Rpc.SetTemplateDetectorUseLegacyPattern(this.Id, legacyPattern_);
            // The subsampled flag is sent here only in production mode; otherwise
            // DownloadRetrainable sends it after the image.
            if(sensor.InProductionMode) {
                sensor.Rpc.SetTemplateDetectorIsPatternSubsampled(this.Id, this.isSubsampled_);
            }
            this.DownloadRetrainable(sensor);
        }
        /// <summary>
        /// Outside production mode a subsampled pattern has auto subsampling turned off while the
        /// image is sent, then the flag and auto subsampling are set back to true. In production
        /// mode only the image, size and angle are sent.
        /// </summary>
        public void DownloadRetrainable(Sensor sensor) {
            if (!sensor.InProductionMode) {
              if (this.isSubsampled_) {
                sensor.Rpc.SetAutoSubsampling(this.Id, false);
              }
              ImageWrapper packedImage = new ImageWrapper(pattern_);
              sensor.Rpc.SetTemplateDetectorImage(this.Id, packedImage, modelSize_, trainedAngle_);
              if (this.isSubsampled_) {
                sensor.Rpc.SetTemplateDetectorIsPatternSubsampled(
                  this.Id, true); 
                sensor.Rpc.SetAutoSubsampling(this.Id, true);
              }
            } else {
              ImageWrapper packedImage = new ImageWrapper(pattern_);
              sensor.Rpc.SetTemplateDetectorImage(this.Id, packedImage, modelSize_, trainedAngle_);
            }

        }
        /// <summary>
        /// Fields are written directly, so nothing is sent back to a sensor and no GadgetChanged is
        /// raised; a PropertyChanged still fires for each value.
        /// </summary>
        internal override void Upload(Sensor sensor) {
            base.Upload(sensor);

            trainable_  = sensor.Rpc.GetTemplateDetectorIsRetrainable(this.Id);
            this.OnPropertyChanged("Trainable");
            rotation_ = sensor.Rpc.GetTemplateDetectorRotationRange(this.Id);
            this.OnPropertyChanged("Rotation");
            scale_ = sensor.Rpc.GetTemplateDetectorScaleRange(this.Id);
            this.OnPropertyChanged("Scale");
            legacyPattern_ = sensor.Rpc.GetTemplateDetectorUseLegacyPattern(this.Id);
            this.OnPropertyChanged("FastMode");
            this.UploadRetrainable(sensor);
        }
        /// <summary>
        /// isSubsampled_ and modelSize_ are read before DisplayedPattern runs, because the preview
        /// box size depends on both.
        /// </summary>
        public void UploadRetrainable(Sensor sensor) {
            isSubsampled_ = sensor.Rpc.GetTemplateDetectorIsPatternSubsampled(this.Id);
            modelSize_ = sensor.Rpc.GetTemplateDetectorModelSize(this.Id);
            trainedAngle_ = sensor.Rpc.GetTemplateDetectorTrainedAngle(this.Id);
            pattern_ = (GrayImage)sensor.Rpc.GetTemplateDetectorImage(this.Id);
            this.DisplayedPattern = pattern_;
            this.OnPropertyChanged("Pattern");
        }

        protected override Cognex.Windows.Forms.ShapeHitInfo HitTest(Vector2D point, Cognex.Windows.Forms.Display display) {
            // Handles are hit-tested only when FastMode is off, the same rule Draw uses.
            return HitTest(point, display, RectangleBox, !this.FastMode , true);
        }
    }

    /// <summary>The sensor's "TemplateDetector": an RsiPatternDetector created under that type name.</summary>
    [Serializable]
    public sealed class PatternDetector : RsiPatternDetector {
    }
}
