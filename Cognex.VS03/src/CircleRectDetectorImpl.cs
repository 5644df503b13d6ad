using System;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.VS03Shared;
using Cognex.Windows.Forms;

namespace Cognex.VS03 {
    /// <summary>
    /// Used to provide logic for a circle or rectangle detector.  Doesn't actually ever create an
    /// object.
    /// </summary>
    public abstract class CircleRectDetectorImpl<T> : RectangularDetectorImpl where T : Detector, ICircleRectDetector {
        private readonly T detector_;

        /// <summary>
        /// The unrounded size.
        /// </summary>
        protected abstract Vector2D SizeD { get; set;}

        /// <summary>
        /// A sensor supplied by derived classes.
        /// </summary>
        protected abstract Sensor SensorX { get; }

        /// <summary>
        /// Invoke OnPropertyChanged on the object that implements this implementation.
        /// </summary>
        /// <param name="propName">The name of the property that changed.</param>
        protected abstract void OnPropertyChanged(string propName);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="detector">The detector associated with this implementation of that 
        /// detector.</param>
        protected CircleRectDetectorImpl(T detector) : base(detector) {
            detector_= detector;
        }

        /// <summary>
        /// Should be called from derived classes when the shape type changes.
        /// </summary>
        /// <param name="newValue">The new value of the shape type.</param>
        public virtual void OnShapeTypeChanged(ShapeType newValue) {
            if (newValue == ShapeType.Circle) {
                // Get rid of the movement.  We want this to be in bounds.  Don't call ClipCentre
                // here as we don't want anything to trigger actions.  Just do any clipping we
                // need to do on the diameter.
                int diameter= System.Math.Min(Size.Width, Size.Height);
                diameter = System.Math.Min(diameter, MaxDiameter());
                Size = new System.Drawing.Size(diameter, diameter);

                AnimatedSize = Size;
                UpdateAnimationString(false, true);
            } else {
                // Nothing to clip for a rectangle; just refresh the animation string.
                UpdateAnimationString(false, false);
            }
        }

        /// <summary>
        /// Determines if the provided size is a valid size for the detector.
        /// </summary>
        /// <param name="size">The size in a coordinate space where X is the usual positive row
        /// direction and Y is the usual positive column direction.</param>
        /// <returns>Returns true if the detector would support the provided size, returns false
        /// otherwise.</returns>
        public override bool IsSizeValid(Vector2D size) {
            return (base.IsSizeValid(size) && (ShapeType == ShapeType.Rectangle || (size.X == size.Y)));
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
        public override void Draw(System.Drawing.Graphics graphics, Display display, object hitInfo) {
            bool selected = display.SelectedShapes.Contains(detector_);
            
            GadgetRenderOptions gadgetRenderOptions = display.RenderOptions as GadgetRenderOptions;
            System.Drawing.Pen borderPen = (detector_.CanSelect || !gadgetRenderOptions.UseDashedPenWhenNotSelectable) 
                ? Gadget.BorderPen 
                : Gadget.DashedBorderPen;
            
            if (ShapeType == ShapeType.Circle) {
                // Compute transform from image to display
                Transform2D imageToDisplay = display.ImageToDisplay;
                Vector2D displayCentre = imageToDisplay * detector_.DisplayedCentre;
                double imageRadius = (1.0 * Diameter) / 2.0;
                double displayRadius = imageRadius * imageToDisplay.Element00;

                DrawCircle(graphics, displayCentre, displayRadius, selected, InteriorBrush, borderPen);

                if (selected && !detector_.OutOfBounds && gadgetRenderOptions.ShowGrabHandlesWhenSelected) {
                    // Draw the size handle
                    SearchBox.DrawHandle(graphics, GetCircleSizeHandleCentre(imageToDisplay));
                }

                // Draw thermometers
                System.Drawing.Image image = detector_.Image;
                double diagonal = (displayRadius + 2 + 4) / System.Math.Sqrt(2.0);
                Vector2D corner= displayCentre +
                    new Vector2D(-diagonal - image.Width,
                                 -diagonal - image.Height);
                graphics.DrawImage(image, (int) corner.X, (int) corner.Y);

                if ((detector_.Document.PartFinderEnabled && detector_.Document.PartFinder.Pass) ||
                    detector_.Document.TriggerMode != GadgetConfigTriggerMode.Locate && !detector_.Document.PartFinderEnabled) {
                    if (gadgetRenderOptions.ShowThermometers) {
                        DrawThingometers(
                            display, 
                            graphics,
                            displayCentre, 
                            displayRadius,
                            imageToDisplay, 
                            detector_.InvertOutput, 
                            LocalSensor.ImageSize.Height);
                    }
                }

                if (selected) {
                    // Record the size so we know what the search box size is while
                    // being animated.
                    AnimatedSize = new System.Drawing.Size(Diameter, 0);
                    AnimatedCenter = detector_.DisplayedCentre;
                    UpdateAnimationString(false, true);
                }
            } else {
                base.Draw(graphics, display, hitInfo);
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
        public override void DragStop(Vector2D dragStart, Vector2D dragEnd, Object hitInfo, 
            Display display) {
            if (ShapeType == ShapeType.Rectangle) {
                base.DragStop(dragStart, dragEnd, hitInfo, display);
                return;
            }

            // Compute transform from display to image
            Transform2D imageToDisplay= display.ImageToDisplay;
            Transform2D displayToImage= imageToDisplay.Inverse();

            switch ((HitKind) hitInfo) {
                case (HitKind.Perimeter): {
                    detector_.Centre= ClipCentre(detector_.DisplayedCentre + 
                        displayToImage.MapVector(dragEnd - dragStart));
                    break;
                }
                case (HitKind.SizeHandleTopLeft):
                case (HitKind.SizeHandleBottomRight): {
                    Diameter= ClipDiameter(2 * 
                        (displayToImage * dragEnd - detector_.DisplayedCentre).Length);
                    break;
                }
            }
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
        /// <param name="hitInfo">The type of hit being performed on the detector.</param>
        /// <param name="display">A reference to the display.</param>
        public override System.Windows.Forms.Cursor Animate(System.Drawing.Graphics graphics, 
            Vector2D dragStart, 
            Vector2D currentPosition, 
            Object hitInfo,
            Display display) {
            if (ShapeType == ShapeType.Rectangle) {
                return base.Animate(graphics, dragStart, currentPosition, hitInfo, display);
            }

            // Compute transform from display to image
            Transform2D imageToDisplay= display.ImageToDisplay;
            Transform2D displayToImage= imageToDisplay.Inverse();

            System.Windows.Forms.Cursor cursor = null;

            switch ((HitKind) hitInfo) {
                case (HitKind.Perimeter): {                
                    Vector2D center= ClipCentre(detector_.DisplayedCentre + 
                        displayToImage.MapVector(currentPosition - dragStart));
                    DrawCircle(
                        graphics,
                        imageToDisplay * center,
                        imageToDisplay.Element00 * Diameter / 2.0, 
                        false,
                        null, 
                        Gadget.BorderPen);
                    AnimatedSize = Size;
                    AnimatedCenter = center;
                    cursor = XCursors.Move;
                }
                break;
                case (HitKind.SizeHandleBottomRight): {                
                    double proposedRadius= (displayToImage * currentPosition -
                        detector_.DisplayedCentre).Length;
                    int diameter= ClipDiameter(2 * proposedRadius);
                    double radius= 0.5 * diameter;
                    DrawCircle(
                        graphics,
                        imageToDisplay * detector_.DisplayedCentre,
                        imageToDisplay.Element00 * radius,
                        false,
                        null,
                        Gadget.BorderPen);
                    AnimatedSize = new System.Drawing.Size(diameter, 0);
                    AnimatedCenter = detector_.DisplayedCentre;
                    cursor = XCursors.Grab;
                }
                break;
            }

            UpdateAnimationString(false, true);
            return cursor;
        }

        /// <summary>
        /// Performs a hit test to the detector.
        /// </summary>
        /// <param name="point">Position of the mouse in display coordinates.</param>
        /// <param name="display">Provides access to the coordinate system which the display
        /// widget is using.</param>
        /// <returns>Information about how the point overlaps with however the detector is being
        /// represented.</returns>
        public override ShapeHitInfo HitTest(Vector2D point, Display display) {
            if (ShapeType == ShapeType.Rectangle) {
                return base.HitTest(point, display);
            }

            Transform2D imageToDisplay= display.ImageToDisplay;
            
            double distance;
            
            if (!detector_.OutOfBounds) {
                //Check for hit on size handle
                distance= (point - GetCircleSizeHandleCentre(imageToDisplay)).Length;
                if (distance <= 4.0 + display.HitDistance) {
                    return new ShapeHitInfo(0, (HitKind.SizeHandleBottomRight));
                }
            }

            //Check if this is a hit on the search box itself
            distance= System.Math.Abs((point - imageToDisplay *
                detector_.DisplayedCentre).Length - 
                imageToDisplay.Element00 * Diameter / 2);
            return new ShapeHitInfo(distance, (HitKind.Perimeter));
        }

        /// <summary>
        /// The size of the rectangular detector in (columns x rows) units.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the value being set
        /// is not valid.</exception>
        protected sealed override System.Drawing.Size Size {
            get { return new System.Drawing.Size((int) SizeD.X, (int) SizeD.Y); }
            set {
                if (value != Size) {
                    Vector2D newSize = new Vector2D(value.Width, value.Height);
                    if (!IsSizeValid(newSize)) {
                        throw new ArgumentOutOfRangeException("value");
                    }

                    SizeD = newSize;
                }
            }
        }
        
        /// <summary>
        /// The maximum size of the detector.
        /// </summary>
        protected override System.Drawing.Size MaxSize {
            get {
                if (ShapeType == ShapeType.Circle) {
                    int maxDiameter= MaxDiameter();
                    return new System.Drawing.Size(maxDiameter, maxDiameter);
                } else {
                    return LocalSensor.ImageSize;
                }
            }
        }
        
        /// <summary>
        /// The minimum size of the detector.
        /// </summary>
        protected override System.Drawing.Size MinSize {
            get {
                return new System.Drawing.Size(3, 3);
            }
        }

        /// <summary>
        /// Draws a (possibly) filled circle that may have a border.
        /// </summary>
        /// <param name="graphics">The graphics object to perform the drawing on.</param>
        /// <param name="centre">The centre of the circle in 2D space.</param>
        /// <param name="radius">The radius of the circle.</param>
        /// <param name="selected">True if the circle is selected, false otherwise.</param>
        /// <param name="interiorBrush">The brush to use to fill the circle.  If null, then the
        /// circle will have an empty center.</param>
        /// <param name="borderPen">The pen to use to trace the border of the circle.</param>
        private void DrawCircle(System.Drawing.Graphics graphics,
                                Vector2D centre,
                                double radius,
                                bool selected,
                                System.Drawing.Brush interiorBrush,
                                System.Drawing.Pen borderPen) {
            float diameter= (float) (2 * radius);
            Vector2D upperLeft= centre - new Vector2D(radius, radius);

            // Fill the interior of the circle.
            if (interiorBrush != null) {
                graphics.FillEllipse(interiorBrush, 
                                     (float) upperLeft.X, 
                                     (float) upperLeft.Y, 
                                     diameter, 
                                     diameter);
            }

            // Fill the band between the inner and outer ellipse with the selection or
            // pass/fail colour.
            using (System.Drawing.Drawing2D.GraphicsPath path= new System.Drawing.Drawing2D.GraphicsPath()) {
                path.AddEllipse((float) upperLeft.X, 
                                (float) upperLeft.Y, 
                                diameter, 
                                diameter);
                path.AddEllipse((float) upperLeft.X - 2.0f, 
                                (float) upperLeft.Y - 2.0f, 
                                diameter + 4.0f, 
                                diameter + 4.0f);
                graphics.FillPath(selected ? System.Drawing.Brushes.Yellow :
                    (detector_.Pass ? Gadget.PassBrush : Gadget.FailBrush), path);
            }

            // Draw outer path border and inner border path for thickness of lines.  Occasionally,
            // an access violation gets thrown by this call.
            try {
                graphics.DrawEllipse(borderPen, 
                                     (float) upperLeft.X, 
                                     (float) upperLeft.Y, 
                                     diameter, 
                                     diameter);
                graphics.DrawEllipse(borderPen, 
                                     (float) upperLeft.X - 2, 
                                     (float) upperLeft.Y - 2, 
                                     diameter + 4, 
                                     diameter + 4);
            } catch (AccessViolationException) {
                // Nothing we can do, try again when the next frame is ready.
            }
        }
        
        /// <summary>
        /// Whether the detector is a rectangle or a circle.
        /// </summary>
        private ShapeType ShapeType {
            get { return detector_.ShapeType; }
            set { detector_.ShapeType = value; }
        }

        /// <summary>
        /// The diameter of the detector.  Readable only when the shape type is ShapeType.Circle.
        /// </summary>
        /// <exception cref="NotSupportedException">Thrown when attempting to read or write
        /// the diameter when the shape type is not ShapeType.Circle.</exception>
        private int Diameter {
            get {
                if (ShapeType != ShapeType.Circle) {
                    throw new NotSupportedException();
                }

                return Size.Width; 
            }
            set {
                if (ShapeType != ShapeType.Circle) {
                    throw new NotSupportedException();
                }

                Size = new System.Drawing.Size(value, value);
            }
        }

        /// <summary>
        /// The largest diameter that fits within the image.
        /// </summary>
        private int MaxDiameter() {
            return (System.Math.Min(LocalSensor.ImageSize.Width, LocalSensor.ImageSize.Height) - 1);
        }

        /// <summary>
        /// Ensures that the supplied center is placed onto the sensor's image.
        /// </summary>
        /// <param name="centre">A candidate for this object's center.</param>
        /// <returns>An adjusted center position.</returns>
        private Vector2D ClipCentre(Vector2D centre) {
            if (ShapeType == ShapeType.Circle) {
                centre.X= XMath.Clamp<double>(centre.X, Diameter / 2.0, 
                                          LocalSensor.ImageSize.Width - 
                                          Diameter / 2.0);
                centre.Y= XMath.Clamp<double>(centre.Y, Diameter / 2.0, 
                                          LocalSensor.ImageSize.Height - 
                                          Diameter / 2.0);
            } else {
                centre.X= XMath.Clamp<double>(centre.X, SizeD.X / 2.0, 
                                          LocalSensor.ImageSize.Width - 
                                          SizeD.X / 2.0);
                centre.Y= XMath.Clamp<double>(centre.Y, SizeD.Y / 2.0, 
                                          LocalSensor.ImageSize.Height - 
                                          SizeD.Y / 2.0);
            }

            return centre;
        }

        /// <summary>
        /// Retrieves the corner of the circle size handle for the given transform
        /// </summary>
        /// <param name="imageToDisplay">A transform from the image coordinate space to the display
        /// coordinate space.</param>
        /// <returns>The corner of the size handle.</returns>
        private Vector2D GetCircleSizeHandleCentre(Transform2D imageToDisplay) {
            Vector2D center= imageToDisplay * detector_.DisplayedCentre;
            double diagonalFactor = 1.0 / System.Math.Sqrt(2.0);
            double handleDistanceFromCenter= 1.0 +
                imageToDisplay.Element00 * Diameter * 0.5;
            return center + new Vector2D(
                diagonalFactor * handleDistanceFromCenter, 
                diagonalFactor * handleDistanceFromCenter);
        }

        /// <summary>
        /// Retrieves a clipped diameter based on the proposed diameter (how big the gadget currently is) 
        /// and the position of the gadget.
        /// </summary>
        /// <param name="proposedDiameter">The candidate diameter, this value might be clipped
        /// by this method to make it valid with respect to the sensor field of view.</param>
        /// <returns>An appropriate diameter.</returns>
        private int ClipDiameter(double proposedDiameter) {
            int diameter= (int) System.Math.Round(proposedDiameter);
            diameter= XMath.Clamp<int>(diameter, MinSize.Width,
                                                  MaxDiameter());

            // Shrink the diameter if the circle would extend past the nearest edge of the
            // image, measured from the detector's centre.
            double distance;
            distance= System.Math.Min(detector_.Centre.X, 
                              LocalSensor.ImageSize.Width - 
                              detector_.Centre.X);
            distance= System.Math.Min(distance, detector_.Centre.Y);
            distance= System.Math.Min(distance, 
                              LocalSensor.ImageSize.Height - 
                              detector_.Centre.Y);
            if (distance < diameter / 2.0) {
                diameter= System.Math.Max(MinSize.Width, 
                                          (int) System.Math.Floor(2 * distance));
            }

            return diameter;
        }
    }
}
