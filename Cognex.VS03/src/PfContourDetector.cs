using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.VS03Shared;
using Cognex.Windows.Forms;
using Utility = Cognex.Utilities.Utility;
using IShape = Cognex.Windows.Forms.IShape;
using System.Globalization;
using System.Resources;
using Cognex.Utilities;

namespace Cognex.VS03
{
  [Serializable]
  public class PfContourDetector : RectangularDetector
  {
    protected virtual string TypeName
    {
      get
      {
        return "PfContourDetector";
      }
    }

    /// <summary>
    /// Gets a Boolean stating whether or not the tool has been trained
    /// with sufficient features.  Some tools
    /// always are trained and so have IsTrained==true.
    /// </summary>
    public bool IsTrained 
    { 
      get 
      {
        return isTrained_;
      } 
    }

    /// <summary>
    /// Gets a Boolean indicating whether or not the tool found what
    /// it was looking for, based on the most recent
    /// results from the sensor.  One useful application is to assign
    /// the value of a presence detector somewhere in a document to
    /// a BooleanDocumentValue; then an equation detector can be
    /// constructed that combines the value of the presence with
    /// some other condition.  If the BooleanDocumentValue updates
    /// when the document is running live, the equation detector
    /// below it will be automatically recalculated when the trainable
    /// results change.
    /// </summary>
    public virtual bool IsFound 
    { 
      get 
      {
        return (GetResult() != null && GetResult().Found);
      } 
    }

    /// <summary>
    /// Gets and sets the angle to which the trained pattern
    /// was aligned, in radians.  Sensor applications will
    /// probably not need to do this from SensorBasic.
    /// </summary>
    public double TrainedAngle 
    { 
      get 
      {
        return trainedAngle_;
      } 
      set 
      {
        trainedAngle_ = value;
      }
    }

    /// <summary>
    /// Gets and sets the size of the model region
    /// in the detector.  Sensor apps probably
    /// don't need this.
    /// </summary>
    public Vector2D ModelSize
    {
      get 
      {
        return modelSize_;
      }
      set
      {
        modelSize_ = value;
      }
    }

    /// <summary>
    /// Gets and sets the trained pattern.  Setting
    /// the Pattern trains the detector, and can take
    /// a little time and cause a pause in a sensor
    /// app.  Getting this property is instantaneous
    /// (hmm, except when using rpc connections).
    /// </summary>
    public GrayImage Pattern
    {
      get 
      {
        return pattern_;
      }
      set
      {
        pattern_ = value;
        DisplayedPattern = value;
        TrainedAngle = Angle.ToRadians();
        LocalSensor.Rpc.SetTemplateDetectorImage(
          Id, new ImageWrapper(pattern_), modelSize_, trainedAngle_);
        if (SensorX != LocalSensor)
          SensorX.Rpc.SetTemplateDetectorImage(
            Id, new ImageWrapper(pattern_), modelSize_, trainedAngle_);
        Document.GadgetChanged(DocumentRunMode.OnlyCurrent, false);
        OnPropertyChanged("Pattern");
      }
    }

    private bool isTrained_ = false;
    private double trainedAngle_ = 0;
    private GrayImage pattern_;
    private GrayImage displayedPattern_;

    /// <summary>
    /// Gets the rectified pattern, specifically, the
    /// pattern that was stored in the Pattern property,
    /// which then gets rotated xf by the angle value
    /// for the tool.  This image
    /// is computed once, when the Pattern is
    /// stored in the tool.
    /// </summary>
    public GrayImage DisplayedPattern
    {
      get
      {
        return displayedPattern_;
      }
      private set
      {
        Box rectangle = new Box(RectangleSize.Width, RectangleSize.Height);
        if (rectangle.Width == 0) return;
        Transform2D xf = new Transform2D(
          Angle,
          1,
          new Vector2D(value.Width / 2.0, value.Height / 2.0));
        displayedPattern_ = value.PatternPreview(rectangle, xf);
      }
    }

    /// <summary>
    /// Create a copy of this detector.  Mostly useful in creating
    /// programs that make and/or train detectors from scratch,
    /// while retaining some identical parameters across a number
    /// of detectors, e.g. displayed colors.
    /// </summary>
    public override Gadget Clone()
    {
      PfContourDetector result = (PfContourDetector)base.Clone();
      result.modelSize_ = new Vector2D(modelSize_.X, modelSize_.Y);
      result.trainedAngle_ = trainedAngle_;
      result.pattern_ = pattern_ == null ? null : pattern_.Window(0, 0,
        pattern_.Width, pattern_.Height);
      result.displayedPattern_ = displayedPattern_ == null ? null : displayedPattern_.Window(0, 0,
        displayedPattern_.Width, displayedPattern_.Height);
      return result;
    }

    private bool trainable_ = false;

    /// <summary>
    /// Gets and sets whether the tool is retrainable.
    /// The default value of this property is false, which
    /// means that once the detector is trained, the
    /// pattern it learned will always be used, such as
    /// for industrial applications where the part being
    /// inspected is always the same.
    /// <para>
    /// If the detector is retrainable, then it will
    /// learn a new pattern the first time the IsFound
    /// criteria is satisfied.  From then on, the
    /// most recently trained pattern will always be used.
    /// So to effectively disable training on any but the
    /// first part, turn Trainable back to false for the
    /// trained to get used on subsequent parts.
    /// <seealso cref="Pattern"/>
    /// </para>
    /// </summary>
    public bool Trainable 
    {
      get
      {
        return trainable_;
      }
      set 
      {
        if (value != trainable_)
        {
          trainable_ = value;
          LocalSensor.Rpc.SetTemplateDetectorIsRetrainable(
            Id, trainable_);
          if (LocalSensor != SensorX)
            SensorX.Rpc.SetTemplateDetectorIsRetrainable(
              Id, trainable_);
          Document.GadgetChanged(DocumentRunMode.Both, true);
          OnPropertyChanged("Trainable");
        }
      }
    }

    private double coarseness_ = 50;

    public double Coarseness 
    {
      get
      {
        return coarseness_;
      }
      set 
      {
        if (!value.Equals(coarseness_))
        {
          coarseness_ = value;
          LocalSensor.Rpc.SetPfContourDetectorCoarseness(
            Id, coarseness_);
          if (SensorX != LocalSensor)
            SensorX.Rpc.SetPfContourDetectorCoarseness(
              Id, coarseness_);
          isTrained_ =
            LocalSensor.Rpc.GetPfContourDetectorIsTrained(Id);
          Document.GadgetChanged(DocumentRunMode.Async, true);
          OnPropertyChanged("Coarseness");
        }
      }
    }

    private double accuracy_ = 50;

    public double Accuracy 
    {
      get
      {
        return accuracy_;
      }
      set 
      {
        if (!value.Equals(accuracy_))
        {
          accuracy_ = value;
          LocalSensor.Rpc.SetPfContourDetectorAccuracy(
            Id, accuracy_);
          if (SensorX != LocalSensor)
            SensorX.Rpc.SetPfContourDetectorAccuracy(
              Id, accuracy_);
          Document.GadgetChanged(DocumentRunMode.Async, true);
          OnPropertyChanged("Accuracy");
        }
      }
    }

    private RangeD rotation_ = new RangeD(-5, 5);

    public RangeD Rotation 
    {
      get
      {
        return rotation_;
      }
      set 
      {
        if (!value.Equals(rotation_))
        {
          rotation_ = value;
          LocalSensor.Rpc.SetPfContourDetectorRotationRange(
            Id, rotation_);
          if (SensorX != LocalSensor)
            SensorX.Rpc.SetPfContourDetectorRotationRange(
              Id, rotation_);
          Document.GadgetChanged(DocumentRunMode.Async, true);
          OnPropertyChanged("Rotation");
        }
      }
    }

    private Vector2D modelSize_ = new Vector2D(0, 0);

		/// <summary>
    /// Gets and sets the range of X relative to the
    /// trained location in which to search for the
    /// tool.  Increasing the range without decreasing
    /// the number of features in the model causes
    /// decreased accuracy in detecting the part being
    /// inspected.  This is usually fine, since the
    /// detector responds more quickly when the range
    /// is smaller.
    /// </summary>
    public RangeD XRange
    {
      get
      {
        return xRange_ ?? new RangeD(0, MinSearchSize.Width);
      }
      set
      {
        if (!value.Equals(xRange_))
        {
          xRange_ = value;
          LocalSensor.Rpc.SetPfContourDetectorXRange(
            Id, xRange_);
          if (SensorX != LocalSensor)
            SensorX.Rpc.SetPfContourDetectorXRange(
              Id, xRange_);
          Document.GadgetChanged(DocumentRunMode.Async, true);
          OnPropertyChanged("XRange");
        }
      }
    }

    private RangeD xRange_ = null;

		/// <summary>
    /// Gets and sets the range of Y relative to the
    /// trained location in which to search for the
    /// tool.  Increasing the range without decreasing
    /// the number of features in the model causes
    /// decreased accuracy in detecting the part being
    /// inspected.  This is usually fine, since the
    /// detector responds more quickly when the range
    /// is smaller.
    /// </summary>
    public RangeD YRange
    {
      get
      {
        return yRange_ ?? new RangeD(0, MinSearchSize.Height);
      }
      set
      {
        if (!value.Equals(yRange_))
        {
          yRange_ = value;
          LocalSensor.Rpc.SetPfContourDetectorYRange(
            Id, yRange_);
          if (SensorX != LocalSensor)
            SensorX.Rpc.SetPfContourDetectorYRange(
              Id, yRange_);
          Document.GadgetChanged(DocumentRunMode.Async, true);
          OnPropertyChanged("YRange");
        }
      }
    }

    private RangeD yRange_ = null;

    protected Box GetSearchRegion()
    {
      Box retval = new Box(
        XRange.min,
        YRange.min,
        XRange.max - XRange.min,
        YRange.max - YRange.min
        );

      retval.Move(Centre);
      return retval;
    }

    protected Box GetSearchRegion(Transform2D xf)
    {
      Box retval = GetSearchRegion();
      if (xf != null)
      {
        return new Box(xf * retval.UpperLeft, xf * retval.LowerRight);
      }
      return retval;
    }

    private static Cursor placementCursor_;

    public override string PlacementStart(Display display)
    {
      display.Cursor = PlacementCursor;
      return Properties.Resources.CreateSensorInstructions;
    }

    private static Cursor PlacementCursor
    {
      get
      {
        if (placementCursor_ == null)
        {
          placementCursor_ =
            Utility.LoadColorCursor(Properties.Resources.pfPresenceCursor);
        }
        return placementCursor_;
      }
    }
    
    public override bool PlacementMouseUp(
      Display display, MouseEventArgs e, Sensor simulator)
    {
      Size rectangle = DefaultSize((GrayImage)display.Image);
      int width = rectangle.Width;
      int height = rectangle.Height;
      Vector2D tocadonde = display.ImageToDisplay.Inverse() * new Vector2D(e.Location.X, e.Location.Y);
      
      tocadonde.X = XMath.Clamp(tocadonde.X, width / 2, display.Image.Width - width / 2);
      tocadonde.Y = XMath.Clamp(tocadonde.Y, height / 2, display.Image.Height - height / 2);

      int UpperLeftX = (int)tocadonde.X - width / 2;
      int UpperLeftY = (int)tocadonde.Y - height / 2;
      modelSize_ = new Vector2D(width, height);
      pattern_ = display.Image.Gray.Window(UpperLeftX, UpperLeftY, width, height);
      
      Name = string.Format(CultureInfo.CurrentUICulture, NameRoot, 1);
      simulator.Rpc.CreateDetector(Name, TypeName);
      simulator.Rpc.AutoPlaceDetector(
        Name,
        display.ImageToDisplay.Inverse() * new Vector2D(e.Location.X, e.Location.Y),
        display.Image);
      Upload(simulator);

      DisplayedPattern = pattern_;
      AnimatedSize = new Size(Pattern.Width, Pattern.Height);
      AnimatedCenter = Centre;
      display.DragShape = this;
      UpdateAnimationString(false, false);
      if (!IsTrained)
      {
        Utility.ShowMessageBox(display,
          Properties.Resources.InsufficientFeatures2,
          MessageBoxButtons.OK,
          MessageBoxIcon.Warning);
        return false;
      }
      return true;
    }

    public override Control CreateEditor(Display display, 
      UndoBuffer<Document> undoBuffer)
    {
      return new PfContourEditor(this, undoBuffer);
    }

    public override string NameRoot
    {
      get
      {
        return Properties.Resources.ContourName;
      }
    }

    private static Image image_ = null;

    public override Image Image
    {
      get
      {
        if (image_ == null)
        {
          image_ = Properties.Resources.pfPresenceIconSmall;
        }
        return image_;
      }
    }

    protected override Size RectangleSize
    {
      get
      {
        return new Size((int)modelSize_.X, (int)modelSize_.Y);
      }
    }

    protected override
    void Draw(Graphics graphics, Display display,
      object hitInfo)
    {
      if (!OutOfBounds && IsFound)
      {
        DrawPoints(graphics, display, ContourPoints, Pass);
      }
      DrawSearchRegion(graphics, display);
      DrawTrainRegion(graphics, display);
      DrawTrainable(graphics, display);
      DrawResultDecoration(graphics, display, IsFound, false, true, null);
      DrawThermometer(graphics, display, false, 0, 0, 0, 0, 0, 0, 0, false, false, false, null);

      if (display.SelectedShapes.Contains(this))
      {
        UpdateAnimationString(SelectInfo);
      }
    }

    protected void DrawTrainable(Graphics graphics, Display display)
    {
      if (Trainable)
      {
        Transform2D imageFromDisplay = display.ImageToDisplay;
        Transform2D displayFromImage = imageFromDisplay.Inverse();
        Transform2D imageFromGadget =
          new Transform2D(Angle, 1, DisplayedCentre);
        Transform2D displayFromGadget =
          imageFromDisplay * imageFromGadget;
        SearchBox.DrawModelRegion
          (graphics, new Box(RectangleSize.Width, RectangleSize.Height),
           displayFromGadget);
      }
    }

    protected void DrawSearchRegion(Graphics graphics, Display display)
    {
      GadgetRenderOptions options = display.RenderOptions
        as GadgetRenderOptions;

      bool selected = display.SelectedShapes.Contains(this);
      /* Will (unselected) dash pattern be used */
      bool isDashed = !CanSelect && options.UseDashedPenWhenNotSelectable;

      /* Old historical quirk in PF code -- single affine transform that both 
       * rotates and translates
       */
      Transform2D imageFromDisplay = display.ImageToDisplay;
      Transform2D displayFromImage = imageFromDisplay.Inverse();
      Transform2D imageFromGadget =
        new Transform2D(Angle, 1, ClampedGadgetCenter);
      Transform2D gadgetFromImage = imageFromGadget.Inverse();
      Transform2D displayFromGadget =
        imageFromDisplay * imageFromGadget;

      Box searchRegion = GetSearchRegion();
      searchRegion.Move(-Centre); /* shift search box to one centered on pattern, orientation given by angle */

      if (selected || options.ShowSearchRegionWhenNotSelected)
      {
        SearchBox.DrawBox(graphics,
          searchRegion, displayFromGadget, 
          display.ImageToDisplay, selected, Pass, isDashed);
        if (OutOfBounds)
        {
          SearchBox.DrawFilledBox(graphics,
            searchRegion, displayFromGadget, InteriorBrush);
        }
        if (selected && !OutOfBounds && options.ShowGrabHandlesWhenSelected
          && isOnImage(display, searchRegion.BoundingBox(imageFromGadget)))
        {
          SearchBox.DrawHandle(graphics,
            searchRegion, displayFromGadget,
            SearchBoxCorner.BottomRight);
          SearchBox.DrawHandle(graphics,
            searchRegion, displayFromGadget,
            SearchBoxCorner.TopLeft);
        }
      }
    }

    internal enum RegionHit
    {
      PatternPerimeter,
      PatternHandleTopLeft = 2,
      PatternHandleBottomRight,
      PatternRotationHandle,
      SearchRegionPerimeter,
      SearchRegionHandleTopLeft,
      SearchRegionHandleBottomRight,
      AnglePerimeter,
      AngleMinHandle,
      AngleMaxHandle,
      ResultPerimeter
    } ;


    /// <summary>
    /// This method has to exist in order to
    /// animate the search region while dragging
    /// a corner.  It's the same as SearchRegion, but
    /// obeys the dragCenter_ and dragAngle_ members
    /// despite the fact that HandleDrag has yet to
    /// be called.  It could possibly still be used to
    /// draw the search region (behind the pass/fail region), but not now.
    /// </summary>
    protected Box GetTransformedSearchRegion(Transform2D xf)
    {
      Box result = GetSearchRegion();
      if (xf == null) return result;
      result.Centre = xf * result.Centre; /* move search region with shift frame */
      return result;
    }

    protected void DrawTrainRegion(Graphics graphics, Display display)
    {
      GadgetRenderOptions options = display.RenderOptions
        as GadgetRenderOptions;

      bool selected = display.SelectedShapes.Contains(this);
      /* Will (unselected) dash pattern be used */
      bool isDashed = !CanSelect && options.UseDashedPenWhenNotSelectable;

      /* Old historical quirk in PF code -- single affine transform that both 
       * rotates and translates
       */
      Transform2D imageFromDisplay = display.ImageToDisplay;
      Transform2D displayFromImage = imageFromDisplay.Inverse();
      Transform2D imageFromGadget =
        new Transform2D(Angle, 1, ClampedGadgetCenter);
      Transform2D displayFromGadget =
        imageFromDisplay * imageFromGadget;

      if (selected || !IsTrained || !IsFound)
      {
        Box rectangle =
          new Box(RectangleSize.Width, RectangleSize.Height);
        SearchBox.DrawBox(graphics,
          rectangle, displayFromGadget, 
          display.ImageToDisplay, selected, Pass, isDashed);
        if (OutOfBounds && !IsFound)
        {
          SearchBox.DrawFilledBox(graphics,
            rectangle, displayFromGadget, InteriorBrush);
        }
        if (selected && !OutOfBounds && options.ShowGrabHandlesWhenSelected
          && isOnImage(display, rectangle.BoundingBox(imageFromGadget)))
        {
          SearchBox.DrawHandle(graphics,
            rectangle, displayFromGadget,
            SearchBoxCorner.BottomRight);
          SearchBox.DrawHandle(graphics,
            rectangle, displayFromGadget,
            SearchBoxCorner.TopLeft);
          SearchBox.DrawRotationHandle(graphics,
            rectangle, displayFromGadget,
            SearchBoxSide.Left);
        }
      }
    }

    /*
     * Should change this so that drawing the contour points requires only an array of same,
     * not an entire ContourDetectorResult.
     */
    protected void DrawPoints(Graphics graphics,
      Display display,
      Vector2D[] contour,
      bool isPass)
    {
      Transform2D displayFromImage = display.ImageToDisplay;

      if (contour != null)
      {
        Pen pen = isPass ? Gadget.PassPen : Gadget.FailPen;
        using (SolidBrush brush = new SolidBrush(
          Color.FromArgb(120, pen.Color)))
        {
          using (GraphicsPath path = new GraphicsPath())
          {
            for (int i = 0; i < contour.Length; i++)
            {
              Vector2D displayPoint = displayFromImage * contour[i];
              path.AddEllipse((float)displayPoint.X, (float)displayPoint.Y, 1, 1);
            }
            graphics.DrawPath(pen, path);
          }
        }
      }
    }

    protected void DrawResultDecoration(
      Graphics graphics,
      Display display,
      bool drawRect,
      bool drawCross,
      bool drawIcon,
      Brush resultFillBrush)
    {
      GadgetRenderOptions options = display.RenderOptions
        as GadgetRenderOptions;

      Transform2D displayFromImage = SearchRegionToDisplay(display);

      Vector2D halfsize = new Vector2D(RectangleSize.Width,
        RectangleSize.Height) * 0.5;

      Vector2D ab = displayFromImage.MapPoint(-halfsize);
      Vector2D bc = displayFromImage.MapPoint(halfsize);
      Vector2D ad = displayFromImage.MapPoint(new Vector2D(-halfsize.X, halfsize.Y));
      Vector2D bd = displayFromImage.MapPoint(new Vector2D(halfsize.X, -halfsize.Y));

      if (drawRect)
      {
        DrawAffineRectangularRegion(graphics, options,
          displayFromImage, RectangleSize, resultFillBrush);
      }
      if (drawCross)
      {
        Vector2D center = 0.5 * (ab + bd);
        Vector2D center2 = 0.5 * (ad + bc);
        graphics.DrawLine(Pens.Black,
            center, center2);
        center = 0.5 * (ab + ad);
        center2 = 0.5 * (bd + bc);
        graphics.DrawLine(Pens.Black,
          center, center2);
        Vector2D e = 0.5 * (ab + bc);
        const double arrowheadLength = 6;
        Vector2D dir = e - center2;
        dir *= arrowheadLength / dir.Length;
        dir = dir.Rotate(Angle.FromDegrees(30));
        Vector2D perp = dir.Rotate(-Angle.FromDegrees(60));
        PointF[] arrow =
          new PointF[] {
            center2, center2 + dir, center2 + perp,
          };
        graphics.SmoothingMode = SmoothingMode.HighQuality;
        graphics.DrawPolygon(Pens.Black, arrow);
        graphics.FillPolygon(Brushes.Black, arrow);
      }
      if (drawIcon)
      {
        Image icon = Image;
        int MARGIN = 4;
        Vector2D half =
          new Vector2D(icon.Width, icon.Height) * -0.5;
        Vector2D offset =
          half - new Vector2D(MARGIN, MARGIN);
        Angle angle = Angle.FromDegrees(IsFound ? GetResult().Rotation : 0);
        offset = offset.Rotate(angle);
        PointF point = Vector2D.ToPointF(
          ab + offset + half);
        graphics.DrawImage(icon, point.X, point.Y);
      }
    }

    /*
     * Notes: a lot of awful invert computations here because it 
     * mixes image and display spaces
     */
    protected void DrawThermometer(
      Graphics graphics,
      Display display,
      bool bPositionThermometer,
      double MeterXMin, double MeterXMax,
      double MeterYMin, double MeterYMax,
      double thrHi, double thrLo, double angle,
      bool ScoreUsingX, bool ScoreUsingY, bool ScoreUsingRotation,
      PfContourPositionDetectorResult resultPosition
      )
    {
      GadgetRenderOptions options = display.RenderOptions
        as GadgetRenderOptions;
      if (!options.ShowThermometers) return;

      if (Document.PartFinderEnabled ?
        Document.PartFinder.Pass
        : Document.TriggerMode != GadgetConfigTriggerMode.NotTriggered)
      {

        Transform2D displayFromImage = display.ImageToDisplay;
        Transform2D imageFromGadget;
        Angle resultAngle;
        if (IsFound)
        {
          resultAngle = Angle.FromDegrees(GetResult().Rotation);
          imageFromGadget =
            displayFromImage *
            new Transform2D(resultAngle, 1, GetResult().Position);
        }
        else
        {
          resultAngle = Angle;
          imageFromGadget =
            displayFromImage *
            new Transform2D(resultAngle, 1, ClampedGadgetCenter);
        }

        Vector2D halfsize = new Vector2D(RectangleSize.Width,
          RectangleSize.Height) * 0.5;

        Vector2D ab = imageFromGadget.MapPoint(-halfsize);
        Vector2D bc = imageFromGadget.MapPoint(halfsize);
        Vector2D ad = imageFromGadget.MapPoint(new Vector2D(-halfsize.X, halfsize.Y));
        Vector2D bd = imageFromGadget.MapPoint(new Vector2D(halfsize.X, -halfsize.Y));

        Box rect = new Box(ab, bc);
        rect.ExpandToInclude(bd);
        rect.ExpandToInclude(ad);
        if (bPositionThermometer)
        {
          if (
            (Document.PartFinderEnabled &&
              Document.PartFinder.Pass
            || (Document.TriggerMode != GadgetConfigTriggerMode.NotTriggered
              && !Document.PartFinderEnabled)) &&
              (options.ShowThermometers && resultPosition != null)
          )
          {
            double radius = rect.Width / 2;
            // Removed the pos/neg indication since it was confusing.
            Gadget.DrawPosometer(display, graphics,
              rect.Centre, radius, displayFromImage,
              LocalSensor.ImageSize.Height,
              (int)MeterXMin, (int)MeterXMax, 5, 95,
              0, /* X video */
              false,
              InvertOutput,
              !ScoreUsingX,
              resultPosition.Found);
            Gadget.DrawPosometer(display, graphics,
              rect.Centre, radius, displayFromImage,
              LocalSensor.ImageSize.Height,
              (int)MeterYMin, (int)MeterYMax, 5, 95,
              1, /* Y video */
              false,
              InvertOutput,
              !ScoreUsingY,
              resultPosition.Found);
            Gadget.DrawPosometer(display, graphics,
              rect.Centre, radius, displayFromImage,
              LocalSensor.ImageSize.Height,
              angle, angle, thrLo, thrHi,
              2, /* angular video */
              true,
              InvertOutput,
              !ScoreUsingRotation,
              resultPosition.Found);
          }
        }
        else
        {
          DrawThermometer(display, graphics, 
            rect.Centre, rect.Width / 2, displayFromImage, InvertOutput, LocalSensor.ImageSize.Height);
        }
      }
    }

    protected Vector2D ClampedGadgetCenter
    {
      get
      {
        Vector2D r = Centre;
        r.X = XMath.Clamp(r.X, 0, LocalSensor.ImageSize.Width);
        r.Y = XMath.Clamp(r.Y, 0, LocalSensor.ImageSize.Height);
        return r;
      }
    }

    /* This function could be statically defined inside Vector2D */
    static Vector2D normalize(Vector2D v)
    {
      if (v.Length == 0) return v;
      return (1.0/v.Length)*v;
    }

    /*
     * A four-cornered region that is mapped from an untransformed box, but it could be rotated
     * and/or skewed, thanks to the mapping xf
     */
    static PointF[] PointsFromMappedRectangle(Transform2D xf, Size r, double dilate)
    {
      Vector2D halfsize = new Vector2D(r.Width, r.Height) * 0.5;

      Vector2D ab = xf.MapPoint(-halfsize);
      Vector2D bc = xf.MapPoint(halfsize);
      Vector2D ad = xf.MapPoint(new Vector2D(-halfsize.X, halfsize.Y));
      Vector2D bd = xf.MapPoint(new Vector2D(halfsize.X, -halfsize.Y));

      Vector2D xshift = dilate * normalize(ab - ad);
      Vector2D yshift = dilate * normalize(bd - ab);

      ab = ab + xshift - yshift;
      ad = ad + (-xshift) - yshift;
      bd = bd + xshift + yshift;
      bc = bc + (-xshift) + yshift;

      return new PointF[] {
        Vector2D.ToPointF(ab),
        Vector2D.ToPointF(bd),
        Vector2D.ToPointF(bc),
        Vector2D.ToPointF(ad)
      };
    }

    private Transform2D SearchRegionToDisplay(Display display)
    {
      Transform2D displayFromImage = display.ImageToDisplay;
      if (!IsFound)
      {
        return displayFromImage *
          new Transform2D(Angle, 1, ClampedGadgetCenter);
      }
      else
      {
        return displayFromImage *
        new Transform2D(Angle.FromDegrees(GetResult().Rotation),
          1, GetResult().Position);
      }
    }

    protected void DrawAffineRectangularRegion(Graphics graphics, GadgetRenderOptions renderOptions,
      Transform2D xf, Size rect, Brush interior)
    {
      Pen pen = (CanSelect || !renderOptions.UseDashedPenWhenNotSelectable) ?
        Gadget.BorderPen : Gadget.DashedBorderPen;

      PointF[] points = PointsFromMappedRectangle(xf, rect, 3);
      graphics.DrawPolygon(pen, points);

      // interior
      points = PointsFromMappedRectangle(xf, rect, 1);
      if (interior != null)
          graphics.FillPolygon(interior, points);
      graphics.DrawPolygon(pen, points);

      // const width pass/fail marks
      points = PointsFromMappedRectangle(xf, rect, 2);
      graphics.DrawPolygon(Pass ? Gadget.PassPen : Gadget.FailPen, points);
    }

    private static Size DefaultSize(GrayImage image)
    {
      int val = 4 * (image.Width / 32);
      int height = val;
      return new Size(val, height);
    }

    protected override Size MaxSize
    {
      get
      {
        Size sIS = LocalSensor.ImageSize;
        if (sIS.Width > 512)
          return new Size(512, 480);

        Size sIS2 = LocalSensor.ImageSize;
        return new Size(sIS2.Width, LocalSensor.ImageSize.Height);
      }
    }

    protected override Size MinSize
    {
      get
      {
        int val1 = 4 * ((LocalSensor.ImageSize.Width + 63) / 64);
        int height = val1;
        return new Size(val1, height);
      }
    }

    protected virtual Size MaxSearchSize
    {
      get
      {
        Size imageSize = LocalSensor.ImageSize;
        int width = imageSize.Width;
        imageSize = LocalSensor.ImageSize;
        int height = imageSize.Height;
        int diag = (int)Math.Sqrt(width * width + height * height);
        return new Size(diag, diag);
      }
    }

    protected virtual Size MinSearchSize
    {
      get
      {
        Size r = (ModelSize != new Vector2D(0, 0)) ?
          new Size((int)ModelSize.X, (int)ModelSize.Y) : MinSize;
        return r + wiggle_;
      }
    }

    private Size wiggle_ = new Size(8, 8);

    protected override Cursor Cursor(object hitInfo)
    {
      switch ((RegionHit)hitInfo)
      {
        case RegionHit.PatternPerimeter:
        case RegionHit.PatternHandleTopLeft:
        case RegionHit.PatternHandleBottomRight:
        case RegionHit.PatternRotationHandle:
          return base.Cursor(hitInfo);
        case RegionHit.SearchRegionHandleBottomRight:
        case RegionHit.SearchRegionHandleTopLeft:
          return base.Cursor(HitKind.SizeHandleBottomRight);
        case RegionHit.ResultPerimeter:
        case RegionHit.AnglePerimeter:
        case RegionHit.SearchRegionPerimeter:
          return base.Cursor(HitKind.Perimeter);
        default:
          return Cursors.Default;
      }
    }

    /// <summary>
    /// Find the (possibly NULL) hit info with the smaller distance.
    /// If one distance is under some small number and the other
    /// hit is a ResultPerimeter, that should be the winner.
    /// </summary>
    protected static ShapeHitInfo SelectHit(
      ShapeHitInfo sel, ShapeHitInfo hit)
    {
      if (sel == null) return hit;
      if (hit == null) return sel;
      /* If hit is within 4 pixels and both hits have distance < 4, return onto */
      const double MaxPixelTolerance = 4;
      if (hit.Distance < MaxPixelTolerance && sel.Distance < MaxPixelTolerance)
      {
        RegionHit hitRegion = (RegionHit)hit.Cookie;
        RegionHit selectedRegion = (RegionHit)sel.Cookie;
        if (hitRegion == RegionHit.ResultPerimeter) return sel;
        if (selectedRegion == RegionHit.ResultPerimeter) return hit;
      }
      return (hit.Distance < sel.Distance) ? hit : sel;
    }

    protected override ShapeHitInfo HitTest(Vector2D point, Display display)
    {
      ShapeHitInfo result = null;
      ShapeHitInfo sub = null;

      if (display.SelectedShapes.Contains(this))
      {
        sub = HitTest_TrainedPatternRegion(point, display);
        result = SelectHit(result, sub);
        
        sub = HitTest_SearchRegion(point, display);
        result = SelectHit(result, sub);
      }
      else if (IsTrained)
      {
        sub = HitTest_Contour(point, display, ContourPoints);
        result = SelectHit(result, sub);

        sub = HitTest_ResultPatternRegion(point, display);
        result = SelectHit(result, sub);
      }
      else
      {
        sub = HitTest_TrainedPatternRegion(point, display);
        result = SelectHit(result, sub);
      }

      return result;
    }

    /// <summary>
    /// Hit Testing code for the training region.
    /// <para>
    /// Depends on Box class.
    /// </para>
    /// Areas checked:
    /// 1.  Perimeter region (move)
    /// 2.  SE corner (resize).  
    /// <para>
    /// NOTE: Displayed corners stay the SAME
    /// during a resize operation, which means
    /// the model center continually
    /// changes within the display.
    /// </para>
    /// </summary>
    protected ShapeHitInfo HitTest_TrainedPatternRegion(Vector2D point, Display display)
    {
      ShapeHitInfo trainRegionHit = base.HitTest(
        point, display);
      trainRegionHit.Cookie =
        ((HitKind)trainRegionHit.Cookie == HitKind.SizeHandleBottomRight) ?
          RegionHit.PatternHandleBottomRight :
        ((HitKind)trainRegionHit.Cookie == HitKind.SizeHandleTopLeft) ?
          RegionHit.PatternHandleTopLeft :
        ((HitKind)trainRegionHit.Cookie == HitKind.RotationHandle) ?
          RegionHit.PatternRotationHandle :
        RegionHit.PatternPerimeter;
      return trainRegionHit;
    }

    /// <summary>
    /// Hit Testing code for the search region.
    /// <para>
    /// Depends on Box class.
    /// </para>
    /// Areas checked:
    /// 1.  Perimeter region (move)
    /// 2.  SE corner (resize).  NOTE: Displayed corners stay the
    /// SAME during a resize operation, which means the
    /// model center continually changes within the display.
    /// </summary>
    protected ShapeHitInfo HitTest_SearchRegion(Vector2D point, Display display)
    {
      // Note that the search row/col values can be unaligned. The hit testing is then done for the region obtained
      // after the row/col values are aligned as for the model region.

      // Note another thing: the model region, and consequently its displayed boundaries, can move during a drag
      // of the search region. This is so because the model region always is aligned within the search region when
      // row/col values fall out of range.
      Transform2D gadgetFromImage = 
        new Transform2D(Angle, 1, DisplayedCentre).Inverse();

      bool selected = display.SelectedShapes.Contains(this);
      GadgetRenderOptions options = display.RenderOptions
        as GadgetRenderOptions;

      if (selected || options.ShowSearchRegionWhenNotSelected)
      {
        Box trainRegion = GetSearchRegion();
        trainRegion.Move(-Centre); /* shift search box to one centered on pattern, orientation given by angle */
        ShapeHitInfo trainRegionHit = HitTest(point, display, trainRegion);
        trainRegionHit.Cookie =
          ((HitKind)trainRegionHit.Cookie == HitKind.SizeHandleBottomRight) ?
            RegionHit.SearchRegionHandleBottomRight :
          ((HitKind)trainRegionHit.Cookie == HitKind.SizeHandleTopLeft) ?
            RegionHit.SearchRegionHandleTopLeft :
          RegionHit.SearchRegionPerimeter;
        return trainRegionHit;
      }
      return null;
    }

    /// <summary>
    /// Takes a contour of Vectors and figures out how 
    /// close you are to one of the points
    /// <para>For use in HitTest and its myriad variations</para>
    /// </summary>
    private static ShapeHitInfo HitTest_Contour(Vector2D point, Display display, Vector2D[] contour)
    {
      double distance = double.MaxValue;
      Transform2D displayFromImage = display.ImageToDisplay;
      if (contour != null)
      {
        for (int i = 0; i < contour.Length; i += 4)
        {
          Vector2D displayPoint = displayFromImage * contour[i];
          double X = point.X - displayPoint.X;
          double X2 = X * X;
          double Y = point.Y - displayPoint.Y;
          double Y2 = Y * Y;
          distance = XMath.Min(distance, Math.Sqrt(X2 + Y2));
        }
      }
      return new ShapeHitInfo(distance, RegionHit.ResultPerimeter);
    }

    /// <summary>
    /// Hit Testing code for the pass/fail region.
    /// </summary>
    private ShapeHitInfo HitTest_ResultPatternRegion(Vector2D point, Display display)
    {
      double distance = double.MaxValue;
      Transform2D displayFromImage = SearchRegionToDisplay(display);
      PointF[] points = PointsFromMappedRectangle(displayFromImage, RectangleSize, 0);
      LineSegment segment = new LineSegment(points[0], points[1]);
      distance = XMath.Min(distance, segment.DistanceFrom(point));
      segment = new LineSegment(points[1], points[2]);
      distance = XMath.Min(distance, segment.DistanceFrom(point));
      segment = new LineSegment(points[2], points[3]);
      distance = XMath.Min(distance, segment.DistanceFrom(point));
      segment = new LineSegment(points[3], points[0]);
      distance = XMath.Min(distance, segment.DistanceFrom(point));
      return new ShapeHitInfo(distance, RegionHit.ResultPerimeter);
    }

    protected static bool IsSearchRegionSelected(object SelectInfo)
    {
      bool rtn;
      if (SelectInfo != null)
      {
        switch ((RegionHit)SelectInfo)
        {
          case RegionHit.SearchRegionHandleBottomRight:
          case RegionHit.SearchRegionHandleTopLeft:
          case RegionHit.SearchRegionPerimeter:
            rtn = true;
            break;
          default:
            rtn = false;
            break;
        }
      }
      else
        rtn = false;

      return rtn;
    }
    protected static bool IsPatternSelected(object SelectInfo)
    {
      bool rtn;
      if (SelectInfo != null)
      {
        switch ((RegionHit)SelectInfo)
        {
          case RegionHit.PatternRotationHandle:
          case RegionHit.PatternHandleBottomRight:
          case RegionHit.PatternHandleTopLeft:
          case RegionHit.PatternPerimeter:
            rtn = true;
            break;
          default:
            rtn = false;
            break;
        }
      }
      else
        rtn = false;

      return rtn;
    }
    protected static bool IsResultSelected(object SelectInfo)
    {
      bool rtn;
      if (SelectInfo != null)
      {
        RegionHit hit = (RegionHit)SelectInfo;
        if (hit == RegionHit.ResultPerimeter)
          rtn = true;
        else
          rtn = false;
      }
      else
        rtn = false;

      return rtn;
    }

    public override object SelectInfo
    {
      set
      {
        selectInfo_ = value;
        UpdateAnimationString(selectInfo_);
      }

      get
      {
        return selectInfo_;
      }
    }

    protected void UpdateAnimationString(object selectInfo)
    {
      if (IsPatternSelected(selectInfo) || IsResultSelected(selectInfo))
      {
        AnimatedCenter = Centre;
        AnimatedSize = RectangleSize;
        UpdateAnimationString(false, false);
      }
      else if (IsSearchRegionSelected(selectInfo))
      {
        Box searchRegion = GetSearchRegion();
        AnimatedCenter = searchRegion.Centre;
        AnimatedSize = new Size((int)Math.Round(searchRegion.Width), (int)Math.Round(searchRegion.Height));
        UpdateAnimationString(false, false);
      }
    }

    object selectInfo_;

    /// <summary>
    /// Figure out the BOX corresponding to the results of adjusting
    /// the search region bounds relative to the given parameters
    /// </summary>
    private Box ResizeSearchBox(RegionHit hit, Transform2D imageFromDisplay, Vector2D currentPosition)
    {
      /* could easily refactor, but doesn't seem necessary */
      Transform2D gadgetFromImage =
        new Transform2D(Angle, 1, DisplayedCentre).Inverse();

      SearchBoxCorner corner = (hit == RegionHit.SearchRegionHandleBottomRight) ?
        SearchBoxCorner.BottomRight : SearchBoxCorner.TopLeft;
      Vector2D dragCenter;
      Box region = GetSearchRegion();
      region.Move(-Centre);
      Size newSize = CalcNewGeometryFromResize(imageFromDisplay * currentPosition, corner, out dragCenter,
        region, MinSearchSize, MaxSearchSize
        );
      Box newRect;
      if (corner == SearchBoxCorner.BottomRight)
      {
        newRect = new Box(newSize.Width, newSize.Height);
        newRect.Move(region.UpperLeft - newRect.UpperLeft);
      }
      else
      {
        newRect = new Box(newSize.Width, newSize.Height);
        newRect.Move(region.LowerRight - newRect.LowerRight);
      }
      return newRect;
    }

    protected override Cursor Animate(
      Graphics graphics,
      Vector2D dragStart, Vector2D currentPosition,
      object hitInfo, Display display)
    {
      if (IsPatternSelected(hitInfo))
      {
        return AnimatePatternRegion(graphics, dragStart, currentPosition, hitInfo, display);
      }
      else if (IsSearchRegionSelected(hitInfo))
      {
        return AnimateSearchRegion(graphics, dragStart, currentPosition, hitInfo, display);
      }
      else
      {
        return Cursors.Default;
      }
    }

    private Cursor AnimatePatternRegion(
      Graphics graphics,
      Vector2D dragStart, Vector2D currentPosition,
      object hitInfo, Display display)
    {
      Cursor cursor = Cursors.Default;
      RegionHit hit = (RegionHit)hitInfo;

      {
        if (hit == RegionHit.PatternHandleBottomRight ||
          hit == RegionHit.PatternHandleTopLeft ||
          hit == RegionHit.PatternPerimeter)
        {
          return base.Animate(graphics, dragStart, currentPosition, hitInfo, display);
        }
        else if (hit == RegionHit.PatternRotationHandle)
        {
          base.Animate(graphics, dragStart, currentPosition, hitInfo, display);
          Transform2D imageFromDisplay = display.ImageToDisplay;
          Transform2D displayFromImage = imageFromDisplay.Inverse();
          Transform2D imageFromGadget =
            new Transform2D(AnimatedAngle, 1, DisplayedCentre);
          Transform2D gadgetFromImage = imageFromGadget.Inverse();
          Transform2D gadgetFromDisplay = gadgetFromImage * displayFromImage;
          Box region = GetSearchRegion();
          region.Move(-Centre); /* shift search box to one centered on pattern, orientation given by angle */
          Transform2D displayFromGadget =
            imageFromDisplay * imageFromGadget;
          region = region.ClipCornersToFitInsideOf
            (new Box(display.Image.Size), imageFromGadget, 0);
          GadgetRenderOptions options = display.RenderOptions as GadgetRenderOptions;
          /* Will (unselected) dash pattern be used */
          bool isDashed = !CanSelect && options.UseDashedPenWhenNotSelectable;
          SearchBox.DrawBox(graphics, region,
            displayFromGadget, imageFromDisplay, false, Pass, isDashed);
        }
      }
      UpdateAnimationString(false, false);
      return cursor;
    }

    private Cursor AnimateSearchRegion(
      Graphics graphics, 
      Vector2D dragStart, Vector2D currentPosition, 
      object hitInfo, Display display)
    {
     // Note that this doesn't animate the pass regions accordingly, but that doesn't seem to matter since it's too rounded.
      RegionHit hit = (RegionHit)hitInfo;
      if (hit == RegionHit.SearchRegionHandleBottomRight ||
        hit == RegionHit.SearchRegionHandleTopLeft)
      {
        return AnimateSearchCorner(graphics, currentPosition, hitInfo, display);
      }
      else if (hit == RegionHit.SearchRegionPerimeter)
      {
        return AnimateSearchPerimeter(graphics, dragStart, currentPosition, display);
      }
      return Cursors.Default;
    }

    private Cursor AnimateSearchCorner(
      Graphics graphics,
      Vector2D currentPosition, object hitInfo,
      Display display)
    {
      Transform2D imageFromDisplay = display.ImageToDisplay;
      Transform2D displayFromImage = imageFromDisplay.Inverse();
      Transform2D imageFromGadget =
        new Transform2D(Angle, 1, DisplayedCentre);
      Transform2D gadgetFromImage = imageFromGadget.Inverse();
      Transform2D displayFromGadget =
        imageFromDisplay * imageFromGadget;

      RegionHit hit = (RegionHit)hitInfo;
      Box searchRegion = GetTransformedSearchRegion(
        gadgetFromImage);
      Box newRect = ResizeSearchBox(hit, displayFromImage, currentPosition);

      GadgetRenderOptions options = display.RenderOptions
        as GadgetRenderOptions;
      /* Will (unselected) dash pattern be used */
      bool isDashed = !CanSelect && options.UseDashedPenWhenNotSelectable;
      SearchBox.DrawBox(graphics,
        newRect, displayFromGadget, imageFromDisplay, false, Pass, isDashed);

      AnimatedCenter = imageFromGadget * newRect.Centre;
      AnimatedSize = new Size((int)Math.Round(newRect.Width),
        (int)Math.Round(newRect.Height));
      UpdateAnimationString(false, false);

      return XCursors.Grab;
    }


    private Cursor AnimateSearchPerimeter(
      Graphics graphics,
      Vector2D dragStart, Vector2D currentPosition,
      Display display)
    {
      Transform2D imageFromDisplay = display.ImageToDisplay;
      Transform2D displayFromImage = imageFromDisplay.Inverse();
      Transform2D imageFromGadget =
        new Transform2D(Angle, 1, DisplayedCentre);
      Transform2D gadgetFromImage = imageFromGadget.Inverse();

      Transform2D displayFromGadget =
        imageFromDisplay * imageFromGadget;

      Box idealBox = CalcIdealBoxCentre
        (display, displayFromImage * dragStart, displayFromImage * currentPosition);

      AnimatedCenter = idealBox.Centre;
      AnimatedSize = new Size(
        XMath.IRound(idealBox.Width),
        XMath.IRound(idealBox.Height));
      SearchBox.DrawBox(graphics,
        idealBox, displayFromGadget, imageFromDisplay, false, Pass, false);
      UpdateAnimationString(false, false);
      return XCursors.Move;
    }



    protected override void DragStop(
      Vector2D dragStart, Vector2D dragEnd,
      object hitInfo, Display display)
    {
      RegionHit hit = (RegionHit)hitInfo;
      if (IsPatternSelected(hit))
      {
        DragStopPattern(hit, dragStart, dragEnd, display);
      }
      else if (IsSearchRegionSelected(hit))
      {
        DragStopSearchRegion(hit, dragStart, dragEnd, display);
      }
      boxKicker.Reset();
      Upload(LocalSensor);
    }

    private void DragStopPattern(RegionHit hit,
      Vector2D dragStart, Vector2D dragEnd,
      Display display)
    {
      Transform2D imageFromDisplay = display.ImageToDisplay;
      Transform2D displayFromImage = imageFromDisplay.Inverse();
      Transform2D imageFromGadget =
        new Transform2D(Angle, 1, DisplayedCentre);
      Transform2D gadgetFromImage = imageFromGadget.Inverse();
      if (hit == RegionHit.PatternHandleBottomRight ||
        hit == RegionHit.PatternHandleTopLeft)
      {
        /* could easily refactor, but doesn't seem necessary */
        SearchBoxCorner corner = (hit == RegionHit.PatternHandleBottomRight) ?
          SearchBoxCorner.BottomRight : SearchBoxCorner.TopLeft;

        Vector2D dragCenter;
        Size newSize = CalcNewGeometryFromResize(
          displayFromImage * dragEnd,
          corner,
          out dragCenter);
        if (newSize.Width == RectangleSize.Width
          && newSize.Height == RectangleSize.Height)
        {
          // No movement took place
          return;
        }
        RetrainPattern(newSize.Width, newSize.Height, dragCenter,
          (GrayImage)display.Image, display);
      }
      else if (hit == RegionHit.PatternPerimeter)
      {
        Size newSize;
        Vector2D dragCenter =
          CalcIdealCentreAndSize(display.Image.Size,
          displayFromImage * dragStart, displayFromImage * dragEnd,
          out newSize);
        ModelSize = new Vector2D(newSize.Width, newSize.Height);
        RetrainPattern(RectangleSize.Width, RectangleSize.Height,
          dragCenter,
          (GrayImage)display.Image, display);
      }
      else if (hit == RegionHit.PatternRotationHandle)
      {
        Transform2D gadgetFromDisplay = gadgetFromImage * displayFromImage;
        Box rectangle =
          new Box(RectangleSize.Width, RectangleSize.Height);
        Angle =
          SearchBox.ComputeNewAngle(display,
          gadgetFromDisplay * dragEnd, rectangle,
          imageFromGadget, Angle, SearchBoxSide.Left, 1);
        RetrainPattern(RectangleSize.Width, RectangleSize.Height,
          Centre,
          (GrayImage)display.Image, display);
      }
    }

    private void DragStopSearchRegion(RegionHit hit,
      Vector2D dragStart, Vector2D dragEnd,
      Display display)
    {
      Transform2D imageFromDisplay = display.ImageToDisplay;
      Transform2D displayFromImage = imageFromDisplay.Inverse();
      Transform2D imageFromGadget =
        new Transform2D(Angle, 1, DisplayedCentre);
      Transform2D gadgetFromImage = imageFromGadget.Inverse();

      if (hit == RegionHit.SearchRegionHandleBottomRight
        || hit == RegionHit.SearchRegionHandleTopLeft)
      {
        Box newRect = ResizeSearchBox(hit, displayFromImage, dragEnd);

        XRange = new RangeD(newRect.Left, newRect.Right);
        YRange = new RangeD(newRect.Top, newRect.Bottom);
      }
      else if (hit == RegionHit.SearchRegionPerimeter)
      {
        Box rect = boxKicker.idealBox;
        // Just set the xrange & yrange according to region boundary.
        XRange = new RangeD(
          XMath.IRound(rect.UpperLeft.X),
          XMath.IRound(rect.UpperLeft.X + rect.Width));
        YRange = new RangeD(
          XMath.IRound(rect.UpperLeft.Y),
          XMath.IRound(rect.UpperLeft.Y + rect.Height));
      }
    }

    protected override void DragCancel()
    {
      boxKicker.Reset();
    }

    protected void RetrainPattern(int newWidth, int newHeight,
      Vector2D newCenter, GrayImage image, Display display)
    {
      if (newWidth % 2 == 0)
        newCenter.X = Math.Floor(newCenter.X);
      else
        newCenter.X = Math.Floor(newCenter.X) + 0.5;
      if (newHeight % 2 == 0)
        newCenter.Y = Math.Floor(newCenter.Y);
      else
        newCenter.Y = Math.Floor(newCenter.Y) + 0.5;

      // Ensure new center against LHS.
      if (newCenter.X - newWidth / 2 < 0)
      {
        newCenter.X += 1;
      }

      // Ensure new center against RHS.
      if (newCenter.X + newWidth / 2 > LocalSensor.ImageSize.Width)
      {
        newCenter.X -= 1;
      }

      // Ensure new center against TOP.
      if (newCenter.Y - newHeight / 2 < 0)
      {
        newCenter.Y += 1;
      }

      // Ensure new center against BOTTOM.
      if (newCenter.Y + newHeight / 2 > LocalSensor.ImageSize.Height)
      {
        newCenter.Y -= 1;
      }

      ModelSize = new Vector2D(newWidth, newHeight);
      Box pattern = new Box(newWidth, newHeight);
      Box rect = pattern.BoundingBox(
        new Transform2D(Angle, 1, newCenter));
      GrayImage pat = image.Window(
        (int)rect.UpperLeft.X, (int)rect.UpperLeft.Y, (int)rect.Width, (int)rect.Height);

      Centre = newCenter;

      Pattern = pat;

      int wiggle = 8;
      pattern.Move(newCenter);
      Box rectpat = pattern.Dilate(new Vector2D(wiggle, wiggle));
      Box searchRect = GetSearchRegion();
      searchRect.ExpandToInclude(rectpat);
      searchRect.Move(-Centre); /* shift search box to one centered on pattern, orientation given by angle */
      searchRect = searchRect.ClipCornersToFitInsideOf
        (new Box(image.Size), new Transform2D(Angle, 1, newCenter), 0);
      XRange = new RangeD(searchRect.Left, searchRect.Right);
      YRange = new RangeD(searchRect.Top, searchRect.Bottom);

      Document.GadgetChanged(DocumentRunMode.Async, true);

      OnPropertyChanged("Pattern");
    }

    /// <summary>
    /// Computes the search box moved by a drag, with its centre
    /// mapped back into gadget space.
    /// </summary>
    private Box CalcIdealBoxCentre(Display display, Vector2D dragStart, Vector2D currentPosition)
    {
      Box idealBox = GetSearchRegion();
      idealBox.Move(-Centre);
      /* could easily refactor, but doesn't seem necessary */
      Transform2D gadgetFromImage =
        new Transform2D(Angle, 1, DisplayedCentre);

      idealBox = boxKicker.ClipAndMoveBox(
        display, idealBox, gadgetFromImage, dragStart, currentPosition);
      idealBox.Centre = gadgetFromImage.Inverse() * idealBox.Centre;
      return idealBox;
    }

    /// <summary>
    /// Retrains the detector is need be, given a valid sensor
    /// </summary>
    public void DownloadRetrainable(Sensor sensor)
    {
      sensor.Rpc.SetTemplateDetectorImage(Id,
        new ImageWrapper(pattern_), modelSize_, trainedAngle_);
    }

    internal override void Download(Sensor sensor)
    {
      base.Download(sensor);
      sensor.Rpc.SetTemplateDetectorIsRetrainable(Id, trainable_);
      sensor.Rpc.SetPfContourDetectorRotationRange(Id, rotation_);
      sensor.Rpc.SetPfContourDetectorXRange(Id, xRange_);
      sensor.Rpc.SetPfContourDetectorYRange(Id, yRange_);
      sensor.Rpc.SetPfContourDetectorCoarseness(Id, coarseness_);
      sensor.Rpc.SetPfContourDetectorAccuracy(Id, accuracy_);

      DownloadRetrainable(sensor);
    }

    /// <summary>
    /// Retrieves the trained image, just in case the user trained with an external sensor
    /// </summary>
    public void UploadRetrainable(Sensor sensor)
    {
      modelSize_ =
        sensor.Rpc.GetTemplateDetectorModelSize(Id);
      trainedAngle_ =
        sensor.Rpc.GetTemplateDetectorTrainedAngle(Id);
      pattern_ =
        (GrayImage)sensor.Rpc.GetTemplateDetectorImage(Id);
      DisplayedPattern = pattern_;
      OnPropertyChanged("Pattern");
    }

    /// <summary>
    /// Retrieve a bunch of parameters from the given sensor
    /// </summary>
    internal override void Upload(Sensor sensor)
    {
      base.Upload(sensor);

      trainable_ = sensor.Rpc.GetTemplateDetectorIsRetrainable(Id);
      rotation_ =
        sensor.Rpc.GetPfContourDetectorRotationRange(Id);
      xRange_ =
        sensor.Rpc.GetPfContourDetectorXRange(Id);
      yRange_ =
        sensor.Rpc.GetPfContourDetectorYRange(Id);
      isTrained_ = 
        sensor.Rpc.GetPfContourDetectorIsTrained(Id);
      coarseness_ =
        sensor.Rpc.GetPfContourDetectorCoarseness(Id);
      accuracy_ =
        sensor.Rpc.GetPfContourDetectorAccuracy(Id);
      OnPropertyChanged("Rotation");
      UploadRetrainable(sensor);
    }

    [NonSerialized]
    PfContourDetectorResult result_;

    protected virtual PfContourDetectorResult GetResult()
    {
      return result_;
    }

    public virtual Vector2D[] ContourPoints
    {
      get
      {
        return
          IsTrained && GetResult() != null ? GetResult().ContourPoints : null;
      }
    }

    internal override void UpdateResult(DetectorResult detectorResult)
    {
      base.UpdateResult(detectorResult);
      PfContourDetectorResult r = detectorResult as
      PfContourDetectorResult;
      result_ = (IsTrained) ? r : null;
      NewResults = true;
    }

    protected void UpdateBaseResult(DetectorResult detectorResult)
    {
      base.UpdateResult(detectorResult);
    }

    bool newResults_;

    public bool NewResults
    {
      get
      {
        bool rtn = newResults_;
        newResults_ = false;
        return rtn;
      }
      set
      {
        newResults_ = value;
        if (value) OnPropertyChanged("NewResults");
      }
    }
  }
}
