using System;
using System.Drawing;
using System.Drawing.Imaging;
using Cognex.Windows.Forms;
using System.Windows.Forms;
using Cognex.Utilities;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.VS03;
using Cognex.VS03Shared;

namespace Cognex.VS03
{
    /// <summary>
    /// Serves as detector to determine the presence of a pattern, and its position, 
    /// rotation, and scale. Position is specified by the x and y values of the position 
    /// proper to the model definition stored in the sensor.
    /// </summary>
    [Serializable]
    public sealed class RsiPatternPositionDetector : RectangularDetector
    {
        private int mt_ = 70;

        private double trainedAngle_;
        private DofRange rotation_ = new DofRange(-45, 45);
        private DofRange scale_ = new DofRange(1, 1);
        private DofRange xpos_ = new DofRange(0, 100);
        private DofRange ypos_ = new DofRange(0, 100);
        private float aom_ = 60.0f;

        private Vector2D modelSize_;

        // the pattern sent to the sensor and the preview of it used for display
        private Cognex.Utilities.GrayImage pattern_;
        private Cognex.Utilities.GrayImage displayedPattern_;

        private bool trainable_ = false;
        private bool isSubsampled_;

        private double mxMin_, myMin_, mxMax_, myMax_, mRot_;
        private bool found_, sux_ = true, suy_ = true, sur_ = true;
        [NonSerialized] RsiPatternPositionDetectorResult result_;

        static Cursor placementCursor_ = null;
        static System.Drawing.Image image_ = null;
        object selectInfo_ = null;
        #region properties

        public double TrainedAngle
        {
            get { return trainedAngle_; }
            set { trainedAngle_ = value; }
        }

        public Vector2D ModelSize
        {
            get { return modelSize_; }
            set { modelSize_ = value; }
        }

        public GrayImage Pattern
        {
            get { return pattern_; }
            set {
                ImageWrapper wrapper = new ImageWrapper(value);
                pattern_ = value;
                isSubsampled_ = false;
                DisplayedPattern = value;
                TrainedAngle = Angle.ToRadians();

                // Local
                LocalSensor.Rpc.SetTemplateDetectorImage(Id, wrapper, modelSize_, trainedAngle_);

                // X
                if (SensorX != LocalSensor)
                {
                    SensorX.Rpc.SetTemplateDetectorImage(Id, wrapper, modelSize_, trainedAngle_);
                }

                Document.GadgetChanged(DocumentRunMode.NeedsTraining, false);
                OnPropertyChanged("Pattern");
            }
        }

        public GrayImage DisplayedPattern
        {
            get { return displayedPattern_; }

            private set
            {
                Box src;
                if (!isSubsampled_)
                    src = new Box((double)RectangleSize.Width, (double)RectangleSize.Height);

                else
                    src = new Box(Math.Floor(RectangleSize.Width / (double)2), Math.Floor(RectangleSize.Height / (double)2));

                Box preview = src;
                if (preview.Width == 0)
                    return;

                Transform2D xf = new Transform2D(Angle, 1,
                    new Vector2D(value.Width / (double)2, value.Height / (double)2));
                displayedPattern_ = value.PatternPreview(preview, xf);
            }
        }

        public override Gadget Clone()
        {
            RsiPatternPositionDetector pd = (RsiPatternPositionDetector)base.Clone();
            pd.modelSize_ = new Vector2D(modelSize_.X, modelSize_.Y);
            pd.trainedAngle_ = trainedAngle_;
            pd.pattern_ = pattern_ == null ? null : pattern_.Window(0, 0, pattern_.Width, pattern_.Height);
            pd.displayedPattern_ = displayedPattern_ == null ? null : displayedPattern_.Window(0, 0, displayedPattern_.Width, displayedPattern_.Height);
            return pd;
        }

        public bool Trainable
        {
            get { return trainable_; }
            set
            {
                if (value != trainable_) {
                    trainable_ = value;

                    // Local
                    LocalSensor.Rpc.SetTemplateDetectorIsRetrainable(Id, trainable_);

                    // SensorX
                    if (LocalSensor != SensorX)
                    {
                        SensorX.Rpc.SetTemplateDetectorIsRetrainable(Id, trainable_);
                    }

                    Document.GadgetChanged(DocumentRunMode.Retraining | DocumentRunMode.Running, true);
                    
                    OnPropertyChanged("Trainable");
                }
            }
        }

        public bool IsSubsampled
        {
            get { return isSubsampled_; }
        }

        public int MatchThreshold
        {
            get { return mt_; }
            set
            {
                if (value != mt_)
                {
                    mt_ = value;

                    // Local
                    LocalSensor.Rpc.SetTemplateDetectorMatchThreshold(Id, mt_);

                    // SensorX
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetTemplateDetectorMatchThreshold(Id, mt_);
                    }

                    Document.GadgetChanged(DocumentRunMode.Running, true);

                    OnPropertyChanged("MatchThreshold");
                }
            }
        }
        public DofRange Rotation
        {
            get { return rotation_; }
            set
            {
                if (value.Equals(rotation_) == false)
                {
                    rotation_ = value;

                    // Local
                    LocalSensor.Rpc.SetTemplateDetectorRotationRange(Id, rotation_);

                    // SensorX
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetTemplateDetectorRotationRange(Id, rotation_);
                    }

                    Document.GadgetChanged(DocumentRunMode.Running, true);

                    OnPropertyChanged("Rotation");
                }
            }
        }
        public DofRange Scale
        {
            get { return scale_; }
            set
            {
                if (value.Equals(scale_) == false)
                {
                    scale_ = value;

                    // Local
                    LocalSensor.Rpc.SetTemplateDetectorScaleRange(Id, scale_);

                    // SensorX
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetTemplateDetectorScaleRange(Id, scale_);
                    }

                    Document.GadgetChanged(DocumentRunMode.Retraining | DocumentRunMode.Running, true);

                    OnPropertyChanged("Scale");
                }
            }
        }
        public DofRange X
        {
            get { return xpos_; }
            set
            {
                if (value.Equals(xpos_) == false)
                {
                    xpos_ = value;

                    // Local
                    LocalSensor.Rpc.SetTemplateDetectorXRange(Id, xpos_);

                    // SensorX
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetTemplateDetectorXRange(Id, xpos_);
                    }

                    Document.GadgetChanged(DocumentRunMode.Running, true);

                    OnPropertyChanged("X");
                }
            }
        }
        public DofRange Y
        {
            get { return ypos_; }
            set
            {
                if (value.Equals(ypos_) == false)
                {
                    ypos_ = value;

                    // Local
                    LocalSensor.Rpc.SetTemplateDetectorYRange(Id, ypos_);

                    // SensorX
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetTemplateDetectorYRange(Id, ypos_);
                    }

                    Document.GadgetChanged(DocumentRunMode.Running, true);

                    OnPropertyChanged("Y");
                }
            }
        }
        public float AnalogOutMatch
        {
            get { return aom_; }
            set
            {
                aom_ = value;
                OnPropertyChanged("AnalogOutMatch");
            }
        }

        public bool ScoreUsingX
        {
            get { return sux_; }
            set
            {
                if (value != sux_)
                {
                    sux_ = value;

                    // Local
                    LocalSensor.Rpc.SetTemplateDetectorScoreUsingX(Id, sux_);

                    // SensorX
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetTemplateDetectorScoreUsingX(Id, sux_);
                    }

                    Document.GadgetChanged(DocumentRunMode.NeedsTraining, true);

                    OnPropertyChanged("ScoreUsingX");
                }
            }
        }

        public bool ScoreUsingY
        {
            get { return suy_; }
            set
            {
                if (value != suy_)
                {
                    suy_ = value;

                    // Local
                    LocalSensor.Rpc.SetTemplateDetectorScoreUsingY(Id, suy_);

                    // SensorX
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetTemplateDetectorScoreUsingY(Id, suy_);
                    }

                    Document.GadgetChanged(DocumentRunMode.NeedsTraining, true);

                    OnPropertyChanged("ScoreUsingY");
                }
            }
        }

        public bool ScoreUsingRotation
        {
            get { return sur_; }
            set
            {
                if (value != sur_)
                {
                    sur_ = value;

                    // Local
                    LocalSensor.Rpc.SetTemplateDetectorScoreUsingRotation(Id, sur_);

                    // SensorX
                    if (SensorX != LocalSensor)
                    {
                        SensorX.Rpc.SetTemplateDetectorScoreUsingRotation(Id, sur_);
                    }

                    Document.GadgetChanged(DocumentRunMode.NeedsTraining, true);

                    OnPropertyChanged("ScoreUsingRotation");
                }
            }
        }

        public double MeterXMin { get { return mxMin_; } }
        public double MeterYMin { get { return myMin_; } }
        public double MeterXMax { get { return mxMax_; } }
        public double MeterYMax { get { return myMax_; } }
        public double MeterRotation { get { return mRot_; } }

        //found_ is only used to store the found result coming from the detector
        public bool Found
        {
            get { return found_; }
            set
            {
                if (found_ != value)
                {
                    found_ = value;
                    OnPropertyChanged("Found");
                }
            }
        }

        private Vector2D DisplayedTrainCenter
        {
            get
            {
                Vector2D vec = Centre;
                vec.X = XMath.Clamp(vec.X, 0, (double)LocalSensor.ImageSize.Width);
                vec.Y = XMath.Clamp(vec.Y, 0, (double)LocalSensor.ImageSize.Height);
                return vec;
            }
        }

        #endregion

        #region Placment

        public override String PlacementStart(Display display)
        {
            display.Cursor = PlacementCursor;
            return Properties.Resources.CreateSensorInstructions;
        }

        static Cursor PlacementCursor
        {
            get
            {
                if (placementCursor_ == null)
                    placementCursor_ = Utility.LoadColorCursor(Properties.Resources.Pattern2PosCursor);

                return placementCursor_;
            }
        }
        public override bool PlacementMouseUp(Display display, MouseEventArgs e, Sensor simulator)
        {
            int width = ((int)Math.Ceiling(16.0 * display.Image.Width / 128.0));
            if ((width % 2) != 0)
                width += 1;  // Make value even so right shift results in 8 on each side

            int height = width;
            Vector2D centre = display.ImageToDisplay.Inverse() * new Vector2D(e.Location.X, e.Location.Y);
            centre.X = XMath.Clamp(centre.X, width / 2, display.Image.Width - width / 2);
            centre.Y = XMath.Clamp(centre.Y, height / 2, display.Image.Height - height / 2);

            int left = (int)(centre.X) - width / 2;
            int top = (int)(centre.Y) - height / 2;

            pattern_ = display.Image.Gray.Window(left, top, width, height);
            
            modelSize_ = new Vector2D(width, height);

            // set the centre so that the pixels align exactly with the model image
            SetCentre( new Vector2D( left + width / (double)2, top + height / (double)2 ) );

            // the X and Y position ranges start out as 4 sizes of pattern around the centre,
            // or the image limits, whichever is first
            double left_ = centre.X - width * 2;
            double right_ = centre.X + width * 2;
            double up_ = centre.Y - height * 2;
            double down_ = centre.Y + height * 2;

            if (left_ < 0.0) 
                left_ = 0.0;
            if (right_ > display.Image.Width) 
                right_ = display.Image.Width;
            if (up_ < 0.0) 
                up_ = 0.0;
            if (down_ > display.Image.Height) 
                down_ = display.Image.Height;

            xpos_ = new DofRange(left_ - Centre.X, right_ - Centre.X);
            ypos_ = new DofRange(up_ - Centre.Y, down_ - Centre.Y);

            Threshold = 50;
            
            DisplayedPattern = pattern_;
            AnimatedSize = RectangleSize;  // specific to box
            AnimatedCenter = Centre;

            display.DragShape = this;

            UpdateAnimationString(false, false);
            return true;
        }

        #endregion
        public override Control CreateEditor(Cognex.Windows.Forms.Display display, UndoBuffer<Document> undoBuffer)
        {
            return new RsiTemplatePositionEditor( this, undoBuffer);
        }

        #region Drawing
        public override string NameRoot
        {
            get { return Properties.Resources.PatternPositionName; }
        }

        public override Image Image
        {
            get
            {
                if (image_ == null)
                    image_ = Properties.Resources.Pattern2PosImage;

                return image_;
            }
        }

        /// <summary>
        /// return the model image size. query user parameter modelSize_ instead of
        /// pattern_ because pattern_ changes during online operation, and we don't
        /// want the graphic model rectangle changing during online operation.
        /// </summary>
        protected override Size RectangleSize
        {
            get
            {
                return new Size((int)modelSize_.X, (int)modelSize_.Y);
            }
        }
        protected override void Draw(System.Drawing.Graphics graphics, Display display, object hitInfo)
        {
            // Draw pass region
            DrawPassFailRegion(graphics, display);
            // Draw results
            DrawFoundResult(graphics, display);

            // Draw training information
            DrawTrainRegion(graphics, display);

            DrawTrainable(graphics, display);

            if (display.SelectedShapes.Contains(this))
                UpdateAnimationString(SelectInfo);
        }

        /// <summary>
        /// draws the model region when the gadget is trainable.
        /// </summary>
        private void DrawTrainable(System.Drawing.Graphics graphics, Display display)
        {
            if (Trainable != false)
            {
                Transform2D imageFromDisplay = display.ImageToDisplay;
                imageFromDisplay.Inverse();
                Transform2D dr = new Transform2D(Angle, 1, DisplayedTrainCenter);
                Transform2D tr = imageFromDisplay * dr;

                Box searchBox = new Box((double)RectangleSize.Width, (double)RectangleSize.Height);
                SearchBox.DrawModelRegion(graphics, searchBox, tr);
            }
        }

        private Vector2D normalize( Vector2D v )
        {
            if ( v.Length == 0 )
            {
                return v;
            }
            return 1/v.Length * v;
        }
        private PointF[] PointsFromMappedRectangle( Transform2D xf, Size r, double dilate )
        {
            Vector2D halfSize = new Vector2D( r.Width, r.Height ) * .5;

            Vector2D UL = xf.MapPoint( - halfSize );
            Vector2D LR = xf.MapPoint( halfSize );
            Vector2D LL = xf.MapPoint( new Vector2D( -halfSize.X, halfSize.Y ) );
            Vector2D UR = xf.MapPoint( new Vector2D( halfSize.X, -halfSize.Y ) );

            Vector2D h = dilate * normalize( UL - LL );
            Vector2D v = dilate * normalize( UR - UL );
            UL += h - v;
            LL += - h - v;
            UR += h + v;
            LR += -h + v;
            return new PointF[] { 
                Vector2D.ToPointF( UL ), 
                Vector2D.ToPointF( UR ), 
                Vector2D.ToPointF( LR ), 
                Vector2D.ToPointF( LL ) } ;
        }

        private void DrawAffineRectangularRegion( System.Drawing.Graphics graphics, GadgetRenderOptions renderOptions, Transform2D xf, Size rect, Brush interior)
        {
            // Pens to use for outside border - pen changes when not selectable
            Pen mpen = ( this.CanSelect || !renderOptions.UseDashedPenWhenNotSelectable ) ? Gadget.BorderPen : Gadget.DashedBorderPen;

            // dilate by 3 so it is drawn on the outside of the region
            PointF[] pointsF = PointsFromMappedRectangle( xf, rect, 3 );
            graphics.DrawPolygon( mpen, pointsF );

            // dilate the interior region by 1 so it'll be drawn inside the border
            // fill the region with the interior brush, if any
            pointsF = PointsFromMappedRectangle( xf, rect, 1 );
            if ( interior != null )
                graphics.FillPolygon( interior, pointsF );

            // region border 
            graphics.DrawPolygon( mpen, pointsF );

            // draw the pass/fail outline between the two borders
            pointsF = PointsFromMappedRectangle( xf, rect, 2 );
            graphics.DrawPolygon( Pass ? Gadget.PassPen : Gadget.FailPen, pointsF ); 
        }

        // draws match result
        private void DrawFoundResult( System.Drawing.Graphics graphics, Display display )
        {
            GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;
            Transform2D imageFromDisplay = display.ImageToDisplay;
            // the transform relevant to the overall detected result, to be used to 
            // draw the outer "fixture" of the gadget's presentation
            Transform2D result = null;

            Cognex.Mathematics.Angle resultAngle;
            // if the result exists and there is at least one instance found, use the result x-y-rot
            // in the gadget's presentation
            if (result_ != null && result_.Found)
            {
                resultAngle = Cognex.Mathematics.Angle.FromDegrees(result_.Rotation);
                result = imageFromDisplay * new Transform2D(resultAngle, 1, result_.Position);
            }
            else
            {
                resultAngle = Angle;
                result = imageFromDisplay * new Transform2D(resultAngle, 1, DisplayedTrainCenter);    
            }
            // draw outline with detected location and rotation, instead of 
            // training location and rotation
            DrawAffineRectangularRegion(graphics, renderOptions, result, RectangleSize, InteriorBrush );


            // compute points for x in whole model region
            Vector2D HalfSize = new Vector2D(RectangleSize.Width, RectangleSize.Height) * .5;
            Vector2D UL = result.MapPoint(-HalfSize);
            Vector2D LR = result.MapPoint(HalfSize);
            Vector2D LL = result.MapPoint(new Vector2D(-HalfSize.X, HalfSize.Y));
            Vector2D UR = result.MapPoint(new Vector2D(HalfSize.X, -HalfSize.Y));

            // draw cross lines in whole model region
            Vector2D shorterUL = 0.5 * (UL + UR );
            Vector2D shorterLR = 0.5 * (LL + LR );
            graphics.DrawLine( Pens.Black, (PointF)shorterUL, (PointF)shorterLR );
            shorterUL = 0.5 * (UL + LL );
            shorterLR = 0.5 * (UR + LR );
            graphics.DrawLine( Pens.Black, (PointF)shorterUL, (PointF)shorterLR );

            // draw a small arrow at the midpoint of the side, oriented towards the region centre
            Vector2D directionSide = 0.5 * (UL + LR );
            Vector2D centre = shorterLR;

            double size = 6;
            Vector2D arrowVec = directionSide - centre;
            arrowVec *= size/arrowVec.Length;
            Angle thirty = Cognex.Mathematics.Angle.FromDegrees( 30 );
            Vector2D basePoint = arrowVec.Rotate( thirty );
            Vector2D tip = basePoint.Rotate( -Cognex.Mathematics.Angle.FromDegrees( 60 ) );

            // draw the triangle arrow tip
            PointF[] patf = { Vector2D.ToPointF( centre ), 
                                Vector2D.ToPointF( centre + basePoint ), 
                                Vector2D.ToPointF( centre + tip )
                            };

            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            graphics.DrawPolygon( Pens.Black, patf );
            graphics.FillPolygon( Brushes.Black, patf );
            Image im = Image;

            int offset = 4;
            Vector2D normalCorner = - new Vector2D( im.Width, im.Height ) * .5;
            Vector2D normalOffsetCorner = normalCorner - new Vector2D( offset, offset );
            Vector2D result_outline_ul = normalOffsetCorner.Rotate( resultAngle ) + normalCorner  ;
            PointF result_outline_ulDisplay = Vector2D.ToPointF( UL + result_outline_ul );

            graphics.DrawImage( im, result_outline_ulDisplay.X, result_outline_ulDisplay.Y );

            Box b = new Box(UL, LR);
            b.ExpandToInclude(UR);
            b.ExpandToInclude(LL);

            if ((Document.PartFinderEnabled && Document.PartFinder.Pass)
                || (Document.TriggerMode != GadgetConfigTriggerMode.FreeRun && !Document.PartFinderEnabled))
            {
                if (renderOptions.ShowThermometers && result_ != null)
                {
                    // draw thermometers
                    double thermoWidth = b.Width / 2;

                    Gadget.DrawPosometer(display, graphics, b.Centre, thermoWidth, imageFromDisplay, LocalSensor.ImageSize.Height,
                        (int)MeterXMin, (int)MeterXMax, 5, 95, 0, false, this.InvertOutput, !ScoreUsingX, result_.Found);
                    Gadget.DrawPosometer(display, graphics, b.Centre, thermoWidth, imageFromDisplay, LocalSensor.ImageSize.Height,
                        (int)MeterYMin, (int)MeterYMax, 5, 95, 1, false, this.InvertOutput, !ScoreUsingY, result_.Found);

                    double thrHi = 0;
                    double thrLo = 0;
                    double rotation = 0;
                    RescaleAngleData(ref thrHi, ref thrLo, ref rotation); //stretch the angle range for asymmetric accept region
                    Gadget.DrawPosometer(display, graphics, b.Centre, thermoWidth, imageFromDisplay, LocalSensor.ImageSize.Height, rotation, rotation,
                        thrLo, thrHi, 2, true, this.InvertOutput, !ScoreUsingRotation, result_.Found);
                }
            }
        }

        // stretch the angle range so that the thermometer doesn't look odd when a sticky
        // value is accepting zero (i.e. range 0 to 30 degrees).
        private void RescaleAngleData( ref double thrHi, ref double thrLo, ref double rotation )
        {
            double a = Rotation.min - 5;
            double b = Rotation.max + 5;
            thrHi = Math.Round( 100 * ( Rotation.max - a  ) / ( b - a ) );
            thrLo = Math.Round( 100 * ( Rotation.min - a  ) / ( b - a  ) );
            rotation = Math.Round( 100 * ( MeterRotation - a  ) / ( b - a  ) );
        }
        // draws the inside box
        private void DrawTrainRegion( System.Drawing.Graphics graphics, Display display )
        {
            GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;

            // Are we selected?
            bool selected = display.SelectedShapes.Contains( this );

            // Can't select if too small
            bool useDashedBorder = !this.CanSelect && renderOptions.UseDashedPenWhenNotSelectable;

            // Form transform
            Transform2D imageFromDisplay = display.ImageToDisplay;
            imageFromDisplay.Inverse();
            Transform2D borderFromTrainCenter 
                = new Transform2D( Angle, 1, DisplayedTrainCenter );
            Transform2D borderFromDisplay = imageFromDisplay * borderFromTrainCenter ;

            // Form box representing trained region
            Box trained ;
              trained = new Box( (double)RectangleSize.Width, (double)RectangleSize.Height ); 

            if ( selected && !OutOfBounds 
                && renderOptions.ShowGrabHandlesWhenSelected)
            {
                SearchBox.DrawBox( graphics, trained, borderFromDisplay, imageFromDisplay, selected, Pass, useDashedBorder );
                // Draw handles only if the whole model rectangle is on the image
                if ( this.isOnImage( display, trained.BoundingBox(borderFromTrainCenter) ) )
                {
                    SearchBox.DrawHandle( graphics, trained, borderFromDisplay, SearchBoxCorner.BottomRight);
                    SearchBox.DrawHandle( graphics, trained, borderFromDisplay, SearchBoxCorner.TopLeft);

                    // draw rotation handle - the line on the left side
                    SearchBox.DrawRotationHandle( graphics, trained, borderFromDisplay, SearchBoxSide.Left);
                }
            }
        }

        private void DrawPassFailRegion( System.Drawing.Graphics graphics, Display display )
        {
            GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;

            // Are we selected?
            bool selected = display.SelectedShapes.Contains( this );

            // Can't select if too small
            bool useDashedBorder = !this.CanSelect && renderOptions.UseDashedPenWhenNotSelectable;

            // Form transform
            Transform2D imageFromDisplay = display.ImageToDisplay;
            imageFromDisplay.Inverse();
            Transform2D displayFromRegion = new Transform2D( Angle, 1, Centre);
            displayFromRegion.Inverse();
            Transform2D regionFromDisplay = imageFromDisplay * displayFromRegion;

            // Form box representing pass region
            Box pr = GetPassFailRegion();
            // put the coordinates relative to this gadget's center
            pr.Move( -Centre );

            if ( OutOfBounds )
            {
                Vector2D newLoc = pr.Centre + Centre;
                // clamp it to fit the image
                newLoc.X = XMath.Clamp(newLoc.X, 0, (double)LocalSensor.ImageSize.Width);
                newLoc.Y = XMath.Clamp(newLoc.Y, 0, (double)LocalSensor.ImageSize.Height);
                // put the region on the image on the newly clamped location
                pr.Move( -pr.Centre );
                displayFromRegion = new Transform2D(Angle, 1, newLoc);
                displayFromRegion.Inverse();
                regionFromDisplay = imageFromDisplay * displayFromRegion;
            }
            // Draw box only when selected or ShowSearchRegionWhenNotSelected is turned on
            if ( selected || renderOptions.ShowSearchRegionWhenNotSelected )
            {
                SearchBox.DrawBox( graphics, pr, regionFromDisplay, imageFromDisplay, selected, Pass, useDashedBorder );

                if( OutOfBounds )
                    SearchBox.DrawFilledBox( graphics, pr, regionFromDisplay, InteriorBrush );

                // Draw handles
                if ( selected && OutOfBounds == false && renderOptions.ShowGrabHandlesWhenSelected
                    && isOnImage(display, pr.BoundingBox( displayFromRegion ) ) )
                {
                    SearchBox.DrawHandle( graphics, pr, regionFromDisplay, SearchBoxCorner.BottomRight);
                    SearchBox.DrawHandle( graphics, pr, regionFromDisplay, SearchBoxCorner.TopLeft);
                }
            }
        }

        /// <summary>
        /// get the size handle center of the pass/fail region
        /// </summary>
        /// <param name="displayFromImage">transform from image space to display space</param>
        /// <returns>point in display space</returns>
        Vector2D GetPassFailRegionSizeHandleCenter( Transform2D displayFromImage )
        {
            Box pr = GetPassFailRegion(displayFromImage);
            double PixTwo = 1; 
            return pr.LowerRight + new Vector2D(PixTwo, PixTwo);
        }
        // gets the size handle point given the rectangle transformation from image to display
        Vector2D GetSizeHandleCentre( Transform2D imageToDisplay )
        {

            Vector2D sc = imageToDisplay * DisplayedCentre;
            double imagePixHalf = imageToDisplay.Element00;
            double PixOne = 1; 
            return new Vector2D( sc.X + imagePixHalf * RectangleSize.Width / 2 + PixOne,
                sc.Y + imagePixHalf * RectangleSize.Height / 2 + PixOne); 
        }

        /// <summary>
        /// the maximum size for this gadget selection square, when the pattern is being
        /// sized
        /// </summary>
        protected override Size MaxSize
        {
            get
            {
                if ( LocalSensor.ImageSize.Width > 512 )
                    return new Size(512, 480);
                return new Size( LocalSensor.ImageSize.Width, LocalSensor.ImageSize.Height);
            }
        }

        /// <summary>
        /// the minimum size for this gadget selection square, when the pattern is being
        /// sized
        /// </summary>
        protected override Size MinSize
        {
            get { return new Size(12, 12); }
        }

        /// <summary>
        /// the maximum size for the pass region when it is being sized: a square
        /// as large as the image diagonal
        /// </summary>
        Size MaxPfrSize
        {
            get 
            {   
                int width, height;
                
                width = LocalSensor.ImageSize.Width ;
                height = LocalSensor.ImageSize.Height ;
                int max = (int) System.Math.Sqrt((double)(width*width + height*height));
                return new Size(max, max) ;
            }
        }

        /// <summary>
        /// the minimum size for the pass region when it is being sized
        /// </summary>
        Size MinPfrSize
        {
            get { return new Size(3, 3); }
        }


        /// <summary>
        /// returns the pass/fail region in image coordinates
        /// </summary>
        Box GetPassFailRegion ()
        {
            Box box = new Box(X.min, Y.min, (X.max - X.min), (Y.max - Y.min));
            box.Move( Centre );
            return box; 
        }

        Box GetPassFailRegion(Transform2D xf)
        {
            Box box = GetPassFailRegion();
            if(xf == null)
                return box;
            box.Centre = xf*box.Centre;
            return box;
        }

        #endregion
        #region UI

        ShapeHitInfo SelectHit(ShapeHitInfo sel, ShapeHitInfo hit)
        {
            if (sel == null) return hit;
            if (hit == null) return sel;
            if (hit.Distance < 4 && sel.Distance < 4)
            {
                RegionHit hr = (RegionHit)hit.Cookie;
                RegionHit sr = (RegionHit)sel.Cookie;
                if (hr == RegionHit.ResultPerimeter)
                    return sel;
                else if (sr == RegionHit.ResultPerimeter)
                    return hit;
            }
            return (hit.Distance < sel.Distance) ? hit : sel;
        }

        /// <summary>
        /// override of gadget base's implementation, this one adds hit testing for the 
        /// displayed pass/fail region of this gadget
        /// </summary>
        protected override ShapeHitInfo HitTest( Vector2D point, Display display )
        {
            ShapeHitInfo sel = null;
            ShapeHitInfo hit = null;

            if ( display.SelectedShapes.Contains( this ) )
            {
                hit = HitTest_PatternRegion(point, display);
                sel = SelectHit(sel, hit);
            }
            else
            {
                hit = HitTest_Result(point, display);
                sel = SelectHit(sel, hit);
            }

            hit = HitTest_PFRegion(point, display);
            sel = SelectHit( sel, hit );
            return sel;
        }

        /// <summary>
        /// hit tests the train region and maps the base hit kinds to pattern regions.
        /// </summary>
        private ShapeHitInfo HitTest_PatternRegion(Vector2D point, Display display)
        {
            // call the "train" hit test to hit the train region
            ShapeHitInfo patternHitInfo = base.HitTest(point, display);
            // change to the pattern hit regions
            patternHitInfo.Cookie = (RegionHit)(((HitKind)patternHitInfo.Cookie) == HitKind.SizeHandleBottomRight ?
                (int)RegionHit.PatternHandleBottomRight
                :
                (((HitKind)patternHitInfo.Cookie) == HitKind.SizeHandleTopLeft ?
                    (int)RegionHit.PatternHandleTopLeft :
                    (((HitKind)patternHitInfo.Cookie) == HitKind.RotationHandle ?
                        (int)RegionHit.PatternRotationHandle :
                        (int)RegionHit.PatternPerimeter)));
            return patternHitInfo;
        }

        /// <summary>
        /// hit tests the pass/fail region and its size handles, when the gadget is selected
        /// or the search region is shown when not selected.
        /// </summary>
        private ShapeHitInfo HitTest_PFRegion(Vector2D point, Display display)
        {
            // Transform to display
            Transform2D displayFromPattern = new Transform2D(Angle, 1, DisplayedCentre);
            displayFromPattern.Inverse();

            // Only hit test if selected or show always
            bool selected = display.SelectedShapes.Contains(this);
            GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;
            if (selected || renderOptions.ShowSearchRegionWhenNotSelected)
            {
                //Calc and hit test pass/fail region
                Box rsr = GetPassFailRegion();
                rsr.Move(-Centre);
                if (OutOfBounds)
                {
                    // Center of box in image
                    Vector2D boxCenter = rsr.Centre + Centre; 
                    // clamp to keep the box on the image
                    boxCenter.X = XMath.Clamp(boxCenter.X, 0, (double)LocalSensor.ImageSize.Width); 
                    boxCenter.Y = XMath.Clamp(boxCenter.Y, 0, (double)LocalSensor.ImageSize.Height);
                    // calculate the shift factor
                    Vector2D shift = boxCenter - rsr.Centre - Centre; 
                    rsr.Move(shift);
                }
                ShapeHitInfo hit_PF = HitTest(point, display, rsr );
                hit_PF.Cookie = (RegionHit)(((HitKind)hit_PF.Cookie) == HitKind.SizeHandleBottomRight
                     ? (int)RegionHit.PFRHandleBottomRight
                     : (((HitKind)hit_PF.Cookie) == HitKind.SizeHandleTopLeft
                          ? (int)RegionHit.PFRHandleTopLeft
                          : (int)RegionHit.PFRPerimeter));
                return hit_PF; 
            }
            return null;
        }

        /// <summary>
        /// hit tests the perimeter and cross lines of the result region, which is
        /// at the last found location, or at the train location when nothing was found.
        /// </summary>
        private ShapeHitInfo HitTest_Result(Vector2D point, Display display)
        {
            Transform2D imageFromDisplay = display.ImageToDisplay;
            Transform2D result = null;

            Cognex.Mathematics.Angle resultAngle;
            // only show the result rectangle at the found location if the detector has found an instance.
            if (result_ != null && result_.Found)
            {
                resultAngle = Cognex.Mathematics.Angle.FromDegrees(result_.Rotation);
                result = imageFromDisplay * new Transform2D(resultAngle, 1, result_.Position);
            }
            else
            {
                resultAngle = Angle; //could have no result until online
                result = imageFromDisplay * new Transform2D(resultAngle, 1, DisplayedTrainCenter);
            }
            Vector2D HalfSize = new Vector2D(RectangleSize.Width, RectangleSize.Height) * .5;
            Vector2D UL = result.MapPoint(-HalfSize);
            Vector2D LR = result.MapPoint(HalfSize);
            Vector2D LL = result.MapPoint(new Vector2D(-HalfSize.X, HalfSize.Y));
            Vector2D UR = result.MapPoint(new Vector2D(HalfSize.X, -HalfSize.Y));
            double distance = double.MaxValue;
            //here only the perimeter will be hot for the result region
            LineSegment ls = new LineSegment(UL, UR);
            distance = XMath.Min(distance, ls.DistanceFrom(point));
            ls = new LineSegment(UR, LR);
            distance = XMath.Min(distance, ls.DistanceFrom(point));
            ls = new LineSegment(LR, LL);
            distance = XMath.Min(distance, ls.DistanceFrom(point));
            ls = new LineSegment(LL, UL);
            distance = XMath.Min(distance, ls.DistanceFrom(point));

            // cross lines in whole model region
            Vector2D shorterUL = 0.5 * (UL + LL);
            Vector2D shorterLR = 0.5 * (UR + LR);
            ls = new LineSegment(shorterUL, shorterLR);
            distance = XMath.Min(distance, ls.DistanceFrom(point));
            shorterUL = 0.5 * (UL + UR);
            shorterLR = 0.5 * (LL + LR);
            ls = new LineSegment(shorterUL, shorterLR);
            distance = XMath.Min(distance, ls.DistanceFrom(point));

            return new ShapeHitInfo(distance, RegionHit.ResultPerimeter);
        }

        /// <summary>
        /// call this when the pattern has been retrained to the new width, height, and center 
        /// parameters. this function will refresh the image of the pattern, so assumes that
        /// your display has a trainable image.
        /// </summary>
        private void RetrainPattern( int newWidth, int newHeight, Vector2D newCenter, GrayImage image, Display display )
        {
            #region pattern upper left on center half-pixel

            if (newWidth % 2 == 0)
                newCenter.X = Math.Floor(newCenter.X);
            else
                newCenter.X = Math.Floor(newCenter.X) + .5; 

            if (newHeight % 2 == 0)
                newCenter.Y = Math.Floor(newCenter.Y);
            else
                newCenter.Y = Math.Floor(newCenter.Y) + .5;

            #endregion
            // this is a workaround to make sure the pattern is on the image if the center
            // pixel is at the edge of the image. the center pixel always rounds down with the 
            // code above.
            if (newCenter.X - newWidth / 2 < 0)
                newCenter.X += 1;  
            if (newCenter.X + newWidth / 2 > LocalSensor.ImageSize.Width)
                newCenter.X -= 1;
            if (newCenter.Y - newHeight / 2 < 0)
                newCenter.Y += 1;
            if (newCenter.Y + newHeight / 2 > LocalSensor.ImageSize.Height)
                newCenter.Y -= 1;

            // Set model and center
            ModelSize = new Vector2D(newWidth, newHeight);
            Box model = new Box((double)newWidth, (double)newHeight); 

            Transform2D abs = new Transform2D(Angle, 1, newCenter);
            Box boundModel = model.BoundingBox(abs);

            Cognex.Utilities.GrayImage pattern = image.Window((int)boundModel.UpperLeft.X, (int)boundModel.UpperLeft.Y,
                (int)boundModel.Width, (int)boundModel.Height);

            this.Centre = newCenter ;
            this.Pattern = pattern ;

            // update the pass/fail region so that it includes the new model
            Box boundPassFailRegion = GetPassFailRegion();
            boundPassFailRegion.Move( - Centre );
            int PatternPitch = 8;
            Vector2D mapMargin = new Vector2D(PatternPitch, PatternPitch);
            boundPassFailRegion.ExpandToInclude(model.Dilate(mapMargin));
            
            // clip the new pass/fail region to the image
            boundPassFailRegion = boundPassFailRegion.ClipCornersToFitInsideOf(
                new Box( image.Size ), abs, 0 );

            // now set the pass/fail ranges relative to the new center of gadget.
            X = new DofRange(boundPassFailRegion.Left, boundPassFailRegion.Right);
            Y = new DofRange(boundPassFailRegion.Top, boundPassFailRegion.Bottom);

            Document.GadgetChanged(DocumentRunMode.Running, true);
            OnPropertyChanged("Pattern");
         }

        private Box CalcIdealPFRCentre(Display display, Vector2D dragStart, Vector2D currentPosition)
        {
            Box box = GetPassFailRegion() ;
            box.Move(-Centre);
            // Get transform from local coords to display coords
            Transform2D displayFromRegion 
                = new Transform2D( Angle, 1, DisplayedCentre);

            box = boxKicker.ClipAndMoveBox( display, box, displayFromRegion , dragStart, currentPosition);
            box.Centre = displayFromRegion.Inverse()*box.Centre;
            return box;
        }

        #endregion
        #region drag-based editing
        /// <summary>
        /// changes the cursor based on the hit test
        /// </summary>
        protected override System.Windows.Forms.Cursor Cursor(object hitInfo)
        {
            switch ( (RegionHit)hitInfo )
            {
                case RegionHit.PatternPerimeter:
                case RegionHit.PatternHandleTopLeft:
                case RegionHit.PatternHandleBottomRight:
                case RegionHit.PatternRotationHandle:
                    return base.Cursor( hitInfo );
                case RegionHit.PFRHandleBottomRight:
                case RegionHit.PFRHandleTopLeft:
                    return base.Cursor( HitKind.SizeHandleBottomRight );
                case RegionHit.PFRPerimeter:
                case RegionHit.AnglePerimeter:
                case RegionHit.ResultPerimeter:
                    return base.Cursor( HitKind.Perimeter );
                default:
                    return Cursors.Default;
            }
        }

        // this gadget gets 2 moveable regions. one is the pass/fail region, and other is the train region
        // so these booleans help distinguish which is selected.
        bool IsPatternSelected(object SelectInfo)
        {
            bool f = false;
            if(SelectInfo != null)
            {
                switch((RegionHit)SelectInfo)
                {
                    case RegionHit.PatternPerimeter:
                    case RegionHit.PatternHandleTopLeft:
                    case RegionHit.PatternHandleBottomRight:
                            f = true;
                            break;
                    default: 
                            f = false;
                            break;
                }
            }
            return f; 
        }
        bool IsPfrSelected(object SelectInfo)
        {
            bool f = false;
            if (SelectInfo != null)
            {
                switch ((RegionHit)SelectInfo)
                {
                    case RegionHit.PFRPerimeter:
                    case RegionHit.PFRHandleBottomRight:
                    case RegionHit.PFRHandleTopLeft:
                        f = true;
                        break;
                    default:
                        f = false;
                        break;
                }
            }
            return f;
        }

        /// <summary>
        /// tells whether the result region is selected.
        /// </summary>
        /// <param name="SelectInfo"></param>
        /// <returns></returns>
        bool IsResultSelected(object SelectInfo)
        {
            bool f = false;
            if (SelectInfo != null)
            {
                RegionHit si = (RegionHit) SelectInfo ;
                if (si == RegionHit.ResultPerimeter)
                    f = true;
                else
                    f = false;
            }
            return f;
        }

        /// <summary>
        /// stores the selection and updates the animation string accordingly
        /// </summary>
        public override object SelectInfo
        {
            get { return selectInfo_; }
            set
            {
                selectInfo_ = value;
                UpdateAnimationString(selectInfo_);
            }
        }
        void UpdateAnimationString( object selectInfo )
        {
            if (IsPatternSelected(selectInfo) || IsResultSelected(selectInfo))
            {
                AnimatedCenter = Centre;
                AnimatedSize = RectangleSize;  // specific to box
                UpdateAnimationString(false, false);
            }
            else if (IsPfrSelected(selectInfo))
            {
                Box tempBox = GetPassFailRegion();
                AnimatedCenter = tempBox.Centre;
                AnimatedSize = new Size((int)Math.Round(tempBox.Width), (int)Math.Round(tempBox.Height)); // specific to origin centered region
                UpdateAnimationString(false, false);
            }
        }
        /// <summary>
        /// computes the resized pass/fail region while one of its size handles is dragged.
        /// </summary>
        /// <returns>the new box of the pass/fail region, relative to the gadget center</returns>
        Box ResizePFRBox( RegionHit hit, Transform2D imageFromDisplay,
            Vector2D currentPosition)
        {
            Transform2D displayFromRegion = new Transform2D(Angle, 1, DisplayedCentre);
            displayFromRegion.Inverse();
            SearchBoxCorner corner = (SearchBoxCorner)(hit == RegionHit.PFRHandleBottomRight 
                ? (int)SearchBoxCorner.BottomRight
                : (int)SearchBoxCorner.TopLeft);


            Vector2D newCorner;

            // box for current pass/fail region
            Box pfr = GetPassFailRegion();
            pfr.Move(-Centre);

            Size newSize = CalcNewGeometryFromResize(imageFromDisplay * currentPosition, corner, out newCorner,
                pfr, MinPfrSize, MaxPfrSize);

            // keep the corner opposite to the dragged one in place
            Box newBox;
            if (corner == SearchBoxCorner.BottomRight)
            {
                newBox = new Box(newSize.Width, newSize.Height);
                newBox.Move(pfr.UpperLeft - newBox.UpperLeft);
            }
            else
            {
                newBox = new Box(newSize.Width, newSize.Height);
                newBox.Move(pfr.LowerRight - newBox.LowerRight);
            }
            return newBox;
        }

        /// <summary>
        /// animates dragging of the pattern handles (through the base), the pass/fail
        /// region handles and perimeter, and the rotation handle.
        /// </summary>
        protected override Cursor Animate( System.Drawing.Graphics graphics, Vector2D dragStart,
            Vector2D currentPosition, object hitInfo, Display display )
        {
            Cursor cursor = Cursors.Default;
            
            switch ((RegionHit)hitInfo)
            {
                // resizing the pattern is animated by the framework
                case RegionHit.PatternHandleBottomRight:
                case RegionHit.PatternHandleTopLeft:
                case RegionHit.PatternPerimeter:
                    return base.Animate(graphics, dragStart, currentPosition, hitInfo, display);
                default:
                    break;
            }

            Transform2D displayFromRegion = display.ImageToDisplay;
            Transform2D imageFromDisplay = displayFromRegion.Inverse();

            Transform2D displayRotationBoxFromRegion = new Transform2D( Angle, 1, DisplayedCentre);
            displayRotationBoxFromRegion.Inverse();

            Transform2D displayRegionAnimation = displayFromRegion * displayRotationBoxFromRegion;

            Box modelBoxStart = new Box(
               (double)Pattern.Width , (double)Pattern.Height 
                );


            switch ((RegionHit)hitInfo)
            {
                case RegionHit.PFRHandleBottomRight:
                case RegionHit.PFRHandleTopLeft:
                    // In this case we animate the pass fail region
                    Box newPfr = ResizePFRBox( (RegionHit)hitInfo, imageFromDisplay, currentPosition );
                    GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;
                    bool useDashedBorder = !this.CanSelect && renderOptions.UseDashedPenWhenNotSelectable;
                    SearchBox.DrawBox(graphics, newPfr, displayRegionAnimation, displayFromRegion, false, Pass, useDashedBorder);
                    // make the string line up with the displayed animated region
                    AnimatedCenter = displayRotationBoxFromRegion * newPfr.Centre;
                    AnimatedSize = new Size((int)Math.Round(newPfr.Width), (int)Math.Round(newPfr.Height));
                    UpdateAnimationString(false, false);
                    cursor = Cognex.Windows.Forms.XCursors.Grab ;
                    break;
                    
                case RegionHit.PatternRotationHandle:
                    // let the base animate the rotated rectangle
                    base.Animate(graphics, dragStart, currentPosition, hitInfo, display);
                    Box pfr = GetPassFailRegion();
                    pfr.Move( - Centre );
                    displayRotationBoxFromRegion = new Transform2D(AnimatedAngle, 1, DisplayedCentre);
                    displayRegionAnimation = displayFromRegion*displayRotationBoxFromRegion;

                    //now clip the box that will be drawn if it's too big, or out of bounds.
                    pfr = pfr.ClipCornersToFitInsideOf
                        (new Box( display.Image.Size ) , displayRotationBoxFromRegion,0);
                    GadgetRenderOptions rOptions = display.RenderOptions as GadgetRenderOptions;
                    bool useDashesBorder = !this.CanSelect && rOptions.UseDashedPenWhenNotSelectable;
                    SearchBox.DrawBox( graphics, pfr, displayRegionAnimation, displayFromRegion,
                        false, Pass, useDashesBorder );
                    break;

                // movement of the pass fail region
                case RegionHit.PFRPerimeter :
                        Box newPfrCenter = CalcIdealPFRCentre( display, imageFromDisplay
                            * dragStart, imageFromDisplay * currentPosition) ;

                        AnimatedCenter = newPfrCenter.Centre;
                        AnimatedSize = new Size(XMath.IRound(newPfrCenter.Width),
                            XMath.IRound(newPfrCenter.Height));
                        SearchBox.DrawBox(graphics,
                            newPfrCenter, displayRegionAnimation, displayFromRegion,
                            false, Pass, false);

                        UpdateAnimationString(false, false);
                        cursor = Cognex.Windows.Forms.XCursors.Move;
                        break;                          
                default:
                    break;
            }
            return cursor;

        }

       

        /// <summary>
        /// applies the completed drag: retrains the pattern after resizing or rotating,
        /// or updates the pass/fail ranges after resizing or moving the pass/fail region.
        /// </summary>
        protected override void DragStop(Vector2D dragStart, Vector2D dragEnd, object hitInfo, Display display)
        {
            // Transforms between display and image
            Transform2D displayFromImage = display.ImageToDisplay;
            Transform2D imageFromDisplay = displayFromImage.Inverse();

            // Transforms from display to search box for recentering
            Transform2D displayFromRegion = new Transform2D(this.Angle, 1, DisplayedCentre);
            Transform2D regionFromDisplay = displayFromRegion.Inverse();

            RegionHit target = (RegionHit) hitInfo;
            switch( target )
            {
                case RegionHit.PatternHandleBottomRight:
                case RegionHit.PatternHandleTopLeft:
                    // Find new size and possibly new center.
                    Vector2D newCorner;
                    SearchBoxCorner corner = target == RegionHit.PatternHandleBottomRight ?
                        SearchBoxCorner.BottomRight :
                        SearchBoxCorner.TopLeft;
                    Size newSize = CalcNewGeometryFromResize(imageFromDisplay * dragEnd, corner, out newCorner);

                    if( newSize.Width == RectangleSize.Width && newSize.Height == RectangleSize.Height )
                        return ; // Nothing to change

                    RetrainPattern(newSize.Width, newSize.Height, newCorner, (GrayImage)display.Image, display);
                    break;
                case RegionHit.PatternPerimeter:
                    // moves the center of the pattern, and doesn't resize
                    Box idealBox = boxKicker.idealBox;

                    RetrainPattern(XMath.IRound(idealBox.Width), XMath.IRound(idealBox.Height),
                        idealBox.Centre, (GrayImage)display.Image, display);
                    break;
                case RegionHit.PFRHandleBottomRight:
                case RegionHit.PFRHandleTopLeft:
                    {
                        Box newPfr = ResizePFRBox(target, imageFromDisplay, dragEnd);
                        // now state the new geometry in the pass/fail ranges
                        X = new DofRange(newPfr.Left, newPfr.Right);
                        Y = new DofRange(newPfr.Top, newPfr.Bottom);
                    }
                    break;
                case RegionHit.PatternRotationHandle:
                    {
                        Transform2D imageFromRegion = regionFromDisplay * imageFromDisplay;
                        Box displayRegionSize = new Box((double)RectangleSize.Width, (double)RectangleSize.Height);
                        Angle = SearchBox.ComputeNewAngle(display, imageFromRegion * dragEnd, 
                                displayRegionSize, displayFromRegion,
                                Angle , SearchBoxSide.Left, 1);
                        RetrainPattern(RectangleSize.Width, RectangleSize.Height, Centre,
                            (GrayImage) display.Image, display);
                    }
                    break;
                case RegionHit.PFRPerimeter :
                    {
                        // translation of the pass/fail region; the sizes don't change
                        Box newCenter= CalcIdealPFRCentre( display, imageFromDisplay*dragStart,
                            imageFromDisplay * dragEnd );
                        X = new DofRange(XMath.IRound( newCenter.UpperLeft.X),
                            XMath.IRound(newCenter.UpperLeft.X + newCenter.Width) );
                        Y = new DofRange(XMath.IRound(newCenter.UpperLeft.Y),
                            XMath.IRound(newCenter.UpperLeft.Y + newCenter.Height) );
                    }
                    break;
                default:
                    break;
            }

            // the mouseup indicates completed gesture, so reset state
            boxKicker.Reset();
        }

        protected override void DragCancel()
        {
            boxKicker.Reset();
        }
        #endregion


        #region Online tools
        /// <summary>
        /// stores the result of online operation in the gadget, to display
        /// the meters or to report found vs. not-found.
        /// </summary>
        /// <param name="detectorResult"></param>
        internal override void UpdateResult(DetectorResult detectorResult)
        {
            base.UpdateResult(detectorResult);
            RsiPatternPositionDetectorResult detres =
                detectorResult as RsiPatternPositionDetectorResult;
            result_ = detres;
            Found = detres.Found;
            AnalogOutMatch = detres.MatchScore;
            mxMax_ = detres.MeterXMax;
            mxMin_ = detres.MeterXMin;
            myMax_ = detres.MeterYMax;
            myMin_ = detres.MeterYMin;
            mRot_ = detres.MeterRot;

            OnPropertyChanged("MeterXMax");
        }

        /// <summary>
        /// Here, download anything relevant to online operation which is only set for
        /// "retrainable" gadgets.
        /// </summary>
        /// <param name="sensor"></param>
        public void DownloadRetrainable(Sensor sensor)
        {
            if(!sensor.InProductionMode)
            {
                if (isSubsampled_)
                {
                    sensor.Rpc.SetAutoSubsampling(Id, false);
                }
                sensor.Rpc.SetTemplateDetectorImage(Id, new ImageWrapper(pattern_), modelSize_, trainedAngle_);
                if (isSubsampled_)
                {
                    sensor.Rpc.SetTemplateDetectorIsPatternSubsampled(Id, true);
                    sensor.Rpc.SetAutoSubsampling(Id, true);
                }
            }
            else
                sensor.Rpc.SetTemplateDetectorImage(Id, new ImageWrapper(pattern_), modelSize_, trainedAngle_);
        }
        /// <summary>
        /// loads the gadget parameters into the sensor so that they're ready to run.
        /// </summary>
        /// <param name="sensor"></param>
        internal override void Download(Sensor sensor)
        {
            base.Download(sensor);
            sensor.Rpc.SetTemplateDetectorIsRetrainable(Id, trainable_);
            sensor.Rpc.SetTemplateDetectorRotationRange(Id, rotation_);
            sensor.Rpc.SetTemplateDetectorScaleRange(Id, scale_);
            sensor.Rpc.SetTemplateDetectorXRange(Id, xpos_);
            sensor.Rpc.SetTemplateDetectorYRange(Id, ypos_);
            sensor.Rpc.SetTemplateDetectorMatchThreshold(Id, mt_);
            sensor.Rpc.SetTemplateDetectorScoreUsingX(Id, sux_);
            sensor.Rpc.SetTemplateDetectorScoreUsingY(Id, suy_);
            sensor.Rpc.SetTemplateDetectorScoreUsingRotation(Id, sur_);
            if (sensor.InProductionMode)
            {
                sensor.Rpc.SetTemplateDetectorIsPatternSubsampled(Id, isSubsampled_);
            }
            DownloadRetrainable(sensor);
        }

        /// <summary>
        /// reads the trained pattern and its geometry from the sensor.
        /// </summary>
        public void UploadRetrainable(Sensor sensor)
        {
            isSubsampled_ = sensor.Rpc.GetTemplateDetectorIsPatternSubsampled(Id);
            modelSize_ = sensor.Rpc.GetTemplateDetectorModelSize(Id);
            trainedAngle_ = sensor.Rpc.GetTemplateDetectorTrainedAngle(Id);
            pattern_ = (GrayImage)sensor.Rpc.GetTemplateDetectorImage(Id);
            DisplayedPattern = pattern_;
            OnPropertyChanged("Pattern");
        }

        /// <summary>
        /// this uploads the whole gadget state from the sensor.
        /// </summary>
        internal override void Upload(Sensor sensor)
        {
            base.Upload(sensor);
            trainable_ = sensor.Rpc.GetTemplateDetectorIsRetrainable(Id);
            OnPropertyChanged("Trainable");
            rotation_ = sensor.Rpc.GetTemplateDetectorRotationRange(Id);
            OnPropertyChanged("Rotation");
            scale_ = sensor.Rpc.GetTemplateDetectorScaleRange(Id);
            OnPropertyChanged("Scale");
            xpos_ = sensor.Rpc.GetTemplateDetectorXRange(Id);
            OnPropertyChanged("X");
            ypos_ = sensor.Rpc.GetTemplateDetectorYRange(Id);
            OnPropertyChanged("Y");
            mt_ = sensor.Rpc.GetTemplateDetectorMatchThreshold(Id);
            OnPropertyChanged("MatchThreshold");
            sux_ = sensor.Rpc.GetTemplateDetectorScoreUsingX(Id);
            OnPropertyChanged("ScoreUsingX");
            suy_ = sensor.Rpc.GetTemplateDetectorScoreUsingY(Id);
            OnPropertyChanged("ScoreUsingY");
            sur_ = sensor.Rpc.GetTemplateDetectorScoreUsingRotation(Id);
            OnPropertyChanged("ScoreUsingRotation");
            UploadRetrainable(sensor);
        }
        #endregion

        private enum RegionHit
        {
            PatternPerimeter = 0,
            PatternHandleTopLeft = 2,
            PatternHandleBottomRight = 3,
            PatternRotationHandle = 4,
            PFRPerimeter = 5,
            PFRHandleBottomRight = 6,
            PFRHandleTopLeft = 7,
            AnglePerimeter = 8,
            AngleMinHandle = 9,
            AngleMaxHandle = 10,
            ResultPerimeter = 11,
        }
    }
}
