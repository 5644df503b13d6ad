using System;
using System.Drawing;
using System.Windows.Forms;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.VS03Shared;
using Cognex.Windows.Forms;
using Cognex.VS03;

namespace Cognex.VS03 {
    /// <summary>
    /// A class containing logic to allow a rectangular detector to interact with the display.
    /// </summary>
    public abstract class RectangularDetectorImpl {
        private readonly Detector detector_;

        /// <summary>
        /// Retrieves a sensor that can be used to specify the pixelwise coordinate space used by
        /// the detector.
        /// </summary>
        /// <remarks>Typically, the <see cref="Detector.Sensor"/> property is not set on the
        /// detector while it is being edited.  This property may be used to access a proxy sensor
        /// to use for this coordinate space.  Logic that only draws the detector does not need
        /// to access this property because the <see cref="Detector.Draw"/> method receives a
        /// <see cref="Display"/> object that can be used to transform between display space and
        /// image space.</remarks>
        protected abstract Sensor LocalSensor { get;}

        /// <summary>
        /// Provides access to the animated size of the detector.
        /// </summary>
        /// <remarks>
        /// <para>The animated size is a size used instead of the actual size valid only while the
        /// detector is being manipulated.  If the detector is being resized, then the animated
        /// size affects the size displayed while the detector is being resized.  Similarly, if the
        /// detector is being dragged, than animated size affects the size displayed while the
        /// detector is being dragged.</para>
        /// <para>Users of this class should set the animated size by using whichever coordinate
        /// frame is most convenient.  The subclasses that make this property available to derived
        /// classes are responsible for performing any desired transformations so that the value
        /// is used in the appropriate coordinate frame in derived classes.</para>
        /// <para>Subclasses of this class that access this type are responsible for resetting the
        /// animated size field by using "UpdateAnimationString"/>.</para>
        /// <para>Users of this class should specify the size of the detector when drawing animation
        /// updates.</para>
        /// </remarks>
        protected abstract Size AnimatedSize { get; set; }

        /// <summary>
        /// Provides access to the animated center of the detector.
        /// </summary>
        /// <remarks>The animated center is a center used intead of the actual center valid only
        /// while the detector is being manipulated.  If the detector is being resized, then the
        /// the animated position affects the position displayed while the detector is being
        /// resized.  Similarly, if the detector is being dragged, than the animated position
        /// affects the position displayed while the detector is being dragged.</para>
        /// <para>Users of this class should set the animated center by using whichever coordinate
        /// frame is most convenient.  The subclasses that make this property available to derived
        /// classes are responsible for performing any desired transformations so that the value
        /// is used in the appropriate coordinate frame in derived classes.</para>
        /// <para>Subclasses of this class that access this type are responsible for resetting the
        /// animated position field by using "UpdateAnimationString"/>.</para>
        /// <para>Users of this class should specify the position of the detector when drawing
        /// animation updates.</para>
        /// </remarks>
        protected abstract Vector2D AnimatedCenter { get; set; }

        /// <summary>
        /// Provides access to the animated angle of the detector.
        /// </summary>
        /// <remarks>
        /// <para>Users of this class should set the animated angle by using whichever coordinate
        /// frame is most convenient.  The subclasses that make this property available to derived
        /// classes are responsible for performing any desired transformations so that the value
        /// is used in the appropriate coordinate frame in derived classes.</para>
        /// <para>Subclasses of this class that access this type are responsible for resetting the
        /// animated angle field by using "UpdateAnimationString"/>.</para>
        /// <para>Users of this class should specify the angle of the detector when drawing
        /// animation updates.</para>
        /// </remarks>
        protected abstract Angle AnimatedAngle { get; set; }

        /// <summary>
        /// Updates the animation string as appropriate to display the geometric data being
        /// displayed as animation.
        /// </summary>
        /// <param name="displayAngle">True if the angle should be displayed, false if only the
        /// center and size should be displayed.</param>
        /// <param name="displaySizeAsDiameter">True if the size should be displayed as just a
        /// diameter, false if both width and height should be displayed.</param>
        protected abstract void UpdateAnimationString(bool displayAngle, bool displaySizeAsDiameter);
        
        /// <summary>
        /// The size of the rectangular detector in (columns x rows) units.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the value being set
        /// is not valid.</exception>
        protected abstract Size Size { get; set; }

        /// <summary>
        /// The minimum size of the detector.
        /// </summary>
        protected abstract Size MinSize { get; }

        /// <summary>
        /// The maximum size of the detector.
        /// </summary>
        protected abstract Size MaxSize { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="detector">The detector associated with this implementation of that
        /// detector.</param>
        protected RectangularDetectorImpl(Detector detector) {
            detector_= detector;
        }

        /// <summary>
        /// Angular rotation of the Detector (counterclockwise, radians).
        /// </summary>
        protected Angle Angle {
            get { return detector_.Angle; }
            set { detector_.Angle = value; }
        }

        /// <summary>
        /// Determines if the provided size is a valid size for the detector.
        /// </summary>
        /// <param name="size">The size in a coordinate space where X is the usual positive row
        /// direction and Y is the usual positive column direction.</param>
        /// <returns>Returns true if the detector would support the provided size, returns false
        /// otherwise.</returns>
        public virtual bool IsSizeValid(Vector2D size) {
            return size.X >= MinSize.Width && size.Y >= MinSize.Height &&
                   size.X <= MaxSize.Width && size.Y <= MaxSize.Height;
        }

        /// <summary>
        /// Draws the detector in the current color to the device context.  Handles and/or animation
        /// should be drawn as necessary when the detector is selected.
        /// </summary>
        /// <remarks>The Display class passes more information to this method than is used in the
        /// default implementation.  Subclasses are free to override this method and use that
        /// information.  The additional information is provided in case its needed to create
        /// brushes and fonts mapped to the correct resolution.</remarks>
        /// <param name="graphics">Provides access to a device context that can be used to draw the
        /// object.</param>
        /// <param name="display">A reference to the display</param>
        /// <param name="hitInfo">Information about where to draw selection indications.</param>
        public virtual void Draw(System.Drawing.Graphics graphics, Display display, object hitInfo) {
            Transform2D imageToDisplay= display.ImageToDisplay;
            Transform2D imageToDetector= new Transform2D(Angle, 1.0, detector_.DisplayedCentre);
            Transform2D displayToDetector= imageToDisplay * imageToDetector;

            GadgetRenderOptions gadgetRenderOptions = display.RenderOptions as GadgetRenderOptions;
            
            bool selected = display.SelectedShapes.Contains(detector_);
            bool drawDashedPen = !detector_.CanSelect && gadgetRenderOptions.UseDashedPenWhenNotSelectable;
            // Draw the search box
            SearchBox.DrawBox(graphics, 
                    RectangleBox, 
                    displayToDetector, 
                    imageToDisplay, 
                    selected, 
                    detector_.Pass,
                    drawDashedPen);
            // Draw any interior box (for example, to visualize a caliper's region-of-interest)
            Brush interiorBrush= InteriorBrush;
            if (interiorBrush != null) {
                SearchBox.DrawFilledBox(graphics, RectangleBox, displayToDetector, interiorBrush);
            }
            // No size/rotation handles while the gadget is outside the image bounds
            if (selected && !detector_.OutOfBounds && gadgetRenderOptions.ShowGrabHandlesWhenSelected) {
                SearchBox.DrawHandle(graphics, RectangleBox, displayToDetector, SearchBoxCorner.BottomRight);
                SearchBox.DrawHandle(graphics, RectangleBox, displayToDetector, SearchBoxCorner.TopLeft);
                SearchBox.DrawRotationHandle(graphics, RectangleBox, displayToDetector, SearchBoxSide.Left);
            }

            // Draw thermometers

            Vector2D displayedCentre= imageToDisplay * detector_.DisplayedCentre;

            Image image = detector_.Image;
            Vector2D imageSize= new Vector2D((image.Width+6)/2,
                                             (image.Height+6)/2);
            Vector2D corner= RectangleBox.UpperLeft - imageSize / imageToDisplay.Element00;
            corner= displayToDetector * corner;
            graphics.DrawImage(image, (float) (corner.X - imageSize.X), (float) (corner.Y - imageSize.Y));

            if ((detector_.Document.PartFinderEnabled && detector_.Document.PartFinder.Pass) ||
                (detector_.Document.TriggerMode != GadgetConfigTriggerMode.Locate && !detector_.Document.PartFinderEnabled)) {
                if (gadgetRenderOptions.ShowThermometers) {
                    DrawThingometers(display, 
                        graphics,
                        displayedCentre, 
                        RectangleBox.BoundingBox(displayToDetector).Width / 2.0 + 5,
                        imageToDisplay, 
                        detector_.InvertOutput,
                        LocalSensor.ImageSize.Height);
                    }
                }


            if (selected) {
                // Record the size so we know what the search box size is while
                // being animated.
                AnimatedSize = new Size((int) System.Math.Round(RectangleBox.Width),
                                        (int) System.Math.Round(RectangleBox.Height));
                AnimatedCenter = detector_.DisplayedCentre;
                AnimatedAngle = Angle;
                UpdateAnimationString(false, false);
            }
        }

        /// <summary>
        /// Performs a hit test to the detector.
        /// </summary>
        /// <param name="point">Position of the mouse in display coordinates.</param>
        /// <param name="display">Provides access to the coordinate system which the display
        /// widget is using.</param>
        /// <returns>Information about how the point overlaps with however the detector is being
        /// represented.</returns>
        public virtual ShapeHitInfo HitTest(Vector2D point, Display display) {
            Transform2D imageToDisplay= display.ImageToDisplay;
            Transform2D imageToDetector= new Transform2D(Angle, 1.0, detector_.DisplayedCentre);
            Transform2D displayToDetector= imageToDisplay * imageToDetector;

            bool selected = display.SelectedShapes.Contains(detector_);
            // When the detector is selected, check for a hit on the handles
            double distance= double.MaxValue;

            if (selected && !detector_.OutOfBounds) {
                // Check for a hit on the resize handles
                if (SearchBox.HandleHitTest(point, display.HitDistance, RectangleBox, displayToDetector, SearchBoxCorner.BottomRight, ref distance)) {
                    return new ShapeHitInfo(0, (HitKind.SizeHandleBottomRight));
                }
                else if (SearchBox.HandleHitTest(point, display.HitDistance, RectangleBox, displayToDetector, SearchBoxCorner.TopLeft, ref distance)) {
                    return new ShapeHitInfo(0, (HitKind.SizeHandleTopLeft));
                }
                else if (SearchBox.RotationHandleHitTest(point, display.HitDistance, RectangleBox, displayToDetector, SearchBoxSide.Left, ref distance)) {
                    return new ShapeHitInfo(0, (HitKind.RotationHandle));
                }
            }

            // Check if this is a hit on the search box itself
            distance= SearchBox.BoxHitTest(point, RectangleBox, displayToDetector);
            return new ShapeHitInfo(distance, (HitKind.Perimeter));
        }

        /// <summary>
        /// Retrieves the cursor to be used to represent the type of hit being performed on the
        /// detector.
        /// </summary>
        /// <param name="hitInfo">The type of hit being performed on the detector.</param>
        /// <returns>Returns the cursor to be used.</returns>
        public virtual System.Windows.Forms.Cursor Cursor(Object hitInfo) {
            switch ((HitKind) hitInfo) {
                case (HitKind.Perimeter):
                    return System.Windows.Forms.Cursors.SizeAll;
                case (HitKind.SizeHandleTopLeft):
                case (HitKind.SizeHandleBottomRight):
                    return System.Windows.Forms.Cursors.SizeNWSE;
                case (HitKind.RotationHandle):
                    return SearchBox.GetRotationHandleCursor();
                default:
                    return System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Performs actions that should be performed when the user triggers the end of
        /// a logical drag operation
        /// </summary>
        /// <param name="dragStart">Position of the mouse at the start of the drag operation
        /// in display coordinates.</param>
        /// <param name="dragEnd">Position of the mouse at the end of the drag operation
        /// in display coordinates.</param>
        /// <param name="hitInfo">Type of hit performed at the start of the drag operation.</param>
        /// <param name="display">Provides access to the coordinate system which the display widget
        /// is using.</param>
        public virtual void DragStop(Vector2D dragStart, Vector2D dragEnd, Object hitInfo, Display display) {
            Transform2D imageToDisplay= display.ImageToDisplay;
            // Compute transform from display to image
            Transform2D displayToImage= imageToDisplay.Inverse();

            switch ((HitKind) hitInfo) {
                case (HitKind.Perimeter): {
                    Size newSize;
                    detector_.Centre= CalcIdealCentreAndSize(display.Image.Size,
                        displayToImage * dragStart, 
                        displayToImage * dragEnd, out newSize);
                    if (newSize != Size) {
                        Size= newSize;
                    }
                }
                break;
                case (HitKind.SizeHandleTopLeft):
                case (HitKind.SizeHandleBottomRight): {
                    // Compute the new size and position
                    SearchBoxCorner corner= (((HitKind) hitInfo) == (HitKind.SizeHandleBottomRight))
                            ? SearchBoxCorner.BottomRight
                            : SearchBoxCorner.TopLeft;
                    Vector2D newCenter;
                    Size newSize= CalcNewGeometryFromResize(
                        displayToImage * dragEnd, corner, out newCenter);

                    // Update the search box
                    if (newSize != Size) {
                        Size= newSize;
                        detector_.Centre= newCenter;
                    }
                }
                break;
                case (HitKind.RotationHandle): {
                    // Compute transform from display to image
                    Transform2D imageToDetector= new Transform2D(Angle, 1.0, detector_.DisplayedCentre);
                    Transform2D detectorToImage= imageToDetector.Inverse();
                    Transform2D displayToDetector= detectorToImage * displayToImage;
                    Angle newAngle = SearchBox.ComputeNewAngle(
                        display, 
                        displayToDetector * dragEnd, 
                        RectangleBox, 
                        imageToDetector,
                        Angle,
                        SearchBoxSide.Left,
                        1);
                    Angle = newAngle;
                }
                break;
            }
        }

        /// <summary>
        /// Performs actions that should be performed when the user cancels the current logical
        /// drag operation
        /// </summary>
        public virtual void DragCancel() {
        }

        /// <summary>
        /// Animates the result of the hypothetical drag operation on the detector.  The animation
        /// must be drawn on the display
        /// transform2D.
        /// </summary>
        /// <param name="graphics">A device context that can be used to draw the animation.</param>
        /// <param name="dragStart">The position of the mouse at the start of the drag operation.
        /// </param>
        /// <param name="currentPosition">The position of the mouse as it is currently
        /// positioned.</param>
        /// <param name="hitObject">The type of hit being performed on the detector.</param>
        /// <param name="display">A reference to the display.</param>
        /// <returns>Returns the cursor to show during the drag operation.</returns>
        public virtual System.Windows.Forms.Cursor Animate(System.Drawing.Graphics graphics, 
            Vector2D dragStart, 
            Vector2D currentPosition, 
            Object hitObject, 
            Display display) {
            // Compute transform from display to image
            Transform2D displayToImage= display.ImageToDisplay.Inverse();
            System.Windows.Forms.Cursor cursor = XCursors.Grab;

            switch ((HitKind) hitObject) {
                case HitKind.SizeHandleBottomRight:
                case HitKind.SizeHandleTopLeft:{
                    // Compute transform from display to detector
                    Transform2D imageToDetector= new Transform2D(Angle, 1.0, detector_.Centre);
                    Transform2D imageToDisplay= display.ImageToDisplay;
                    Transform2D detectorToDisplay= imageToDisplay * imageToDetector;
                    Transform2D displayToDetector= detectorToDisplay.Inverse();

                    SearchBoxCorner corner= (((HitKind) hitObject) == (HitKind.SizeHandleBottomRight))
                                            ? SearchBoxCorner.BottomRight
                                            : SearchBoxCorner.TopLeft;
                    Box resizedBox= SearchBox.ComputeResizeDimensions(LocalSensor.ImageSize, 
                        displayToDetector * currentPosition, RectangleBox,
                        imageToDetector, corner, MinSize, MaxSize, 0);
                    // Draw the search box
                    SearchBox.DrawBox(graphics, 
                            resizedBox, 
                            detectorToDisplay,
                            imageToDisplay, 
                            false, 
                            detector_.Pass, 
                            false);

                    AnimatedSize = new Size((int) System.Math.Round(resizedBox.Width),
                                            (int) System.Math.Round(resizedBox.Height));
                    AnimatedCenter = imageToDetector * resizedBox.Centre;
                }
                    break;
                case HitKind.RotationHandle: {
                    // Compute transform from display to image
                    Transform2D imageToDetector= new Transform2D(Angle, 1.0, detector_.DisplayedCentre);
                    Transform2D detectorToImage= imageToDetector.Inverse();
                    Transform2D displayToDetector= detectorToImage * displayToImage;
                    Angle newAngle = SearchBox.ComputeNewAngle(
                        display, 
                        displayToDetector * currentPosition, 
                        RectangleBox, 
                        imageToDetector,
                        Angle,
                        SearchBoxSide.Left,
                        1);
                    
                    // Animate the new angle
                    AnimatedAngle= newAngle;
                    AnimatedSize= new Size((int) System.Math.Round(RectangleBox.Width),
                                           (int) System.Math.Round(RectangleBox.Height));
                    AnimatedCenter= detector_.DisplayedCentre;
                    Transform2D tempImageToDetector= new Transform2D(AnimatedAngle, 1.0, detector_.Centre);
                    Transform2D tempDetectorToDisplay= display.ImageToDisplay * tempImageToDetector;
                    SearchBox.DrawBox(graphics, 
                            RectangleBox, 
                            tempDetectorToDisplay,
                            display.ImageToDisplay, 
                            false, 
                            detector_.Pass, 
                            false);
                }
                    break;
                default: {
                    Size newSize;
                    AnimatedCenter= CalcIdealCentreAndSize(display.Image.Size,
                        displayToImage * dragStart, 
                        displayToImage * currentPosition, out newSize);
                    AnimatedSize= newSize;
                    Transform2D imageToDetector= new Transform2D(Angle, 1.0, AnimatedCenter);
                    Transform2D imageToDisplay= display.ImageToDisplay;
                    SearchBox.DrawBox(graphics, 
                            RectangleBox, 
                            imageToDisplay * imageToDetector,
                            imageToDisplay, 
                            false, 
                            detector_.Pass, 
                            false);
                    cursor = XCursors.Move;
                }
                    break;
            }

            UpdateAnimationString(false, false);
            return cursor;
        }

        /// <summary>
        /// A brush to use to draw inside the detector.  Returns null if nothing should be drawn
        /// inside the detector.
        /// </summary>
        protected virtual Brush InteriorBrush {
            get {
                return detector_.InteriorBrush;
            }
        }

        /// <summary>
        /// Draws thermometers for the search box being displayed.
        /// </summary>
        /// <remarks>This method is provided in this class primarily to facilitate inheritance.  If
        /// we wish to inherit some methods from another class in this file, then sometimes we must
        /// expose (through an abstract or virtual method) other methods in this class that are
        /// needed.</remarks>
        /// <param name="display">The display containing the search box.</param>
        /// <param name="graphics">An object that can be used to draw the search box.</param>
        /// <param name="centre">The center of the detector.</param>
        /// <param name="radius">The radius of the detector.</param>
        /// <param name="transform">The transform from image to display space.</param>
        /// <param name="inverted">True if we want to render detector thermometers using the
        /// inverted paint brush, false if we want to use the normal paint brush.</param>
        /// <param name="imageHeight">The height of the image, used to scale the drawing
        /// correctly.</param>
        protected virtual void DrawThingometers(Display display, System.Drawing.Graphics graphics,
            Vector2D centre, double radius, Transform2D transform, bool inverted, int imageHeight) {
            detector_.DrawThermometer(display, graphics, centre, radius, transform, inverted, imageHeight);
        }

        /// <summary>
        /// Provides information about the new size of the calling detector based on a hypothetical
        /// resizing operation to one of the corners specified by the corner parameter.
        /// </summary>
        /// <param name="currentPosition">The new size and position will be based on a hypothetical
        /// resizing operation that places the corner identified by the corner parameter at this
        /// position.</param>
        /// <param name="corner">The corner to resize with respect to, its position must change to
        /// match the currentPosition parameter.</param>
        /// <param name="newCenter">The center of the object after being resized.</param>
        /// <returns>The new size of the resizing operation to set the calling detector to.</returns>
        private Size CalcNewGeometryFromResize(Vector2D currentPosition, SearchBoxCorner corner,
            out Vector2D newCenter) {
            return CalcNewGeometryFromResize(currentPosition, corner, out newCenter, RectangleBox, 
                MinSize, MaxSize);
        }

        /// <summary>
        /// Provides information about the new size of the calling detector based on a hypothetical
        /// resizing operation to one of the corners specified by the corner parameter.
        /// </summary>
        /// <param name="currentPosition">The new size and position will be based on a hypothetical
        /// resizing operation that places the corner identified by the corner parameter at this
        /// position.</param>
        /// <param name="corner">The corner to resize with respect to, its position must change to
        /// match the currentPosition parameter.</param>
        /// <param name="newCenter">The center of the object after being resized.</param>
        /// <param name="originalBox">The original box to compute the new geometry from.</param>
        /// <param name="minSize">The minimum size of the resulting size.</param>
        /// <param name="maxSize">The maximum size of the resulting size.</param>
        /// <returns>The new size of the resizing operation to set the calling detector to.</returns>
        private Size CalcNewGeometryFromResize(Vector2D currentPosition, SearchBoxCorner corner,
            out Vector2D newCenter, Box originalBox, Size minSize, Size maxSize ) {
            Transform2D imageToDetector = new Transform2D(Angle, 1.0, detector_.DisplayedCentre);
            Transform2D detectorToImage= imageToDetector.Inverse();
            Box newBox = SearchBox.ComputeResizeDimensions(LocalSensor.ImageSize, 
                detectorToImage * currentPosition, 
                originalBox, imageToDetector, corner, minSize, maxSize, 0);
            newCenter = newBox.Centre - originalBox.Centre;
            newCenter = newCenter.Rotate(Angle);
            newCenter = newCenter + detector_.DisplayedCentre;
            return new Size((int)newBox.Width, (int) newBox.Height);
        }

        /// <summary>
        /// Given the center and size of a hypothetical new search box, computes the size of the new
        /// search box. Correctly handles the case of the box being wider or taller than the image.
        /// If the box fits within the image, just translates the box to keep it within the image.
        /// </summary>
        /// <param name="size">The size of the image coordinate space.</param>
        /// <param name="dragStart">Where the object being dragged is drawn.</param>
        /// <param name="currentPosition">Where the hypothetical center of the object is.</param>
        /// <param name="newSize">The new size.</param>
        /// <returns>The new center.</returns>
        private Vector2D CalcIdealCentreAndSize(Size size, Vector2D dragStart, Vector2D currentPosition, out Size newSize) {
            Vector2D newCenter = detector_.DisplayedCentre + (currentPosition - dragStart);
            Box imageBox= new Box(size);

            if (imageBox.Width < RectangleBox.Width ||
                imageBox.Height < RectangleBox.Height) {
                // The box is taller or wider than the image.
                // So clip it, translate it to the right position. Then resize it
                // to be the entire image.
                Box newBox = SearchBox.ClipAndMove(size,
                        newCenter, RectangleBox, Angle, 1);
                newCenter = newBox.Centre;
                newSize = new Size(XMath.IRound(newBox.Width),
                        XMath.IRound(newBox.Height));
            } else {
                // The search box fits within the image. Just clip it.
                newCenter = SearchBox.ClipCentre(size,
                    newCenter, RectangleBox, Angle, 1);
                newSize = Size;
            }

            return newCenter;
        }

        /// <summary>
        /// Retrieves the bounding area the object should occupy if it was unrotated.
        /// </summary>
        private Box RectangleBox {
            get {
                Size s = Size;
                return new Box(s.Width, Size.Height);
            }
        }

        /// <summary>
        /// Ensures that the supplied center is placed onto the sensor's image.
        /// </summary>
        /// <param name="centre">A candidate for this object's center.</param>
        /// <returns>An adjusted center position.</returns>
        private Vector2D ClipCentre(Vector2D centre) {
            // Bound X coordinate
            centre.X= XMath.Clamp(centre.X, Size.Width / 2.0, 
                    LocalSensor.ImageSize.Width - Size.Width / 2.0);

            // Bound Y coordinate
            centre.Y= XMath.Clamp(centre.Y, Size.Height / 2.0, 
                    LocalSensor.ImageSize.Height - Size.Height / 2.0);

            return centre;
        }

        /// <summary>
        /// Retrieves the corner of the size handle for the given transform
        /// </summary>
        /// <param name="imageToDisplay">A transform from the image coordinate space to the display
        /// coordinate space.</param>
        /// <returns>The corner of the size handle.</returns>
        private Vector2D GetSizeHandleCentre(Transform2D imageToDisplay) {
            Vector2D center = imageToDisplay * detector_.DisplayedCentre;
            double magnification = imageToDisplay.Element00;
            double handleDistanceFromCenter = 1.0;
            return new Vector2D( 
                center.X + magnification * Size.Width / 2.0 + handleDistanceFromCenter, 
                center.Y + magnification * Size.Height / 2.0 + handleDistanceFromCenter);
        }
    }
}
