/*
 * Implements an edge-presence tool that adds a high threshold and a symmetric angle range to the
 * base edge detector. Each setting change is sent over RPC to the local sensor, and also to
 * SensorX when that is a different sensor. The tool draws its search box, found edge, arrows, icon
 * and an optional tolerometer on a display, and hit tests points against them. The hit kind that
 * HitTest returns is the hitInfo later passed to Cursor, Animate and DragStop. During a drag,
 * Animate previews the result with the simulator, and DragStop commits the new geometry and clears
 * the animation flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Cognex.Windows.Forms;
using Cognex.Utilities;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.VS03Shared;

namespace Cognex.VS03
{
  [Serializable()]
  public class EdgePresenceDetector : EdgeDetector
  {
    public override String NameRoot
    {
      get { return Properties.Resources.EdgePresenceName; }
    }

    public override string RemoteTypeName { get { return "EdgePresenceDetector"; } }

    public int ThresholdHigh
    {
      get { return thresholdHigh_; }
      set
      {
        // Equal values return early, so re-setting the current value sends no RPC, marks no
        // document change and raises no notification.
        if (thresholdHigh_ != value)
        {
          thresholdHigh_ = value;
          LocalSensor.Rpc.SetEdgePresenceDetectorThresholdHigh(Id, thresholdHigh_);
          // The local sensor is always updated; SensorX is written separately only when it is not
          // the local sensor, so one sensor is not written twice.
          if (SensorX != LocalSensor)
          {
            SensorX.Rpc.SetEdgePresenceDetectorThresholdHigh(Id, thresholdHigh_);
          }
          // The document is told about the change in configuration mode before listeners get the
          // property notification.
          Document.GadgetChanged(DocumentRunMode.Configuration, false);
          OnPropertyChanged("ThresholdHigh");
        }
      }
    }

    public int AngleRange
    {
      get { return angleRange_; }
      set
      {
        if (angleRange_ != value)
        {
          angleRange_ = value;
          // The range is stored as one half-width and sent as a symmetric pair: a value of 10
          // becomes low -10 and high 10.
          LocalSensor.Rpc.SetEdgePresenceDetectorAngleRangeLow(Id, -(int)angleRange_);
          LocalSensor.Rpc.SetEdgePresenceDetectorAngleRangeHigh(Id, (int)angleRange_);
          if (SensorX != LocalSensor)
          {
            SensorX.Rpc.SetEdgePresenceDetectorAngleRangeLow(Id, -(int)angleRange_);
            SensorX.Rpc.SetEdgePresenceDetectorAngleRangeHigh(Id, (int)angleRange_);
          }
          Document.GadgetChanged(DocumentRunMode.Configuration, false);
          OnPropertyChanged("AngleRange");
        }
      }
    }

    public float ToolTipScalingFactor { get { return 1f; } }

    /// <summary>
    /// Pushes the base detector settings first, then this tool's threshold and the negated and
    /// positive angle range, to the given sensor.
    /// </summary>
    internal override void Download(Sensor sensor)
    {
      base.Download(sensor);
      sensor.Rpc.SetEdgePresenceDetectorThresholdHigh(Id, ThresholdHigh);
      sensor.Rpc.SetEdgePresenceDetectorAngleRangeLow(Id, -AngleRange);
      sensor.Rpc.SetEdgePresenceDetectorAngleRangeHigh(Id, AngleRange);
    }

    /// <summary>
    /// Only the high angle bound is read back and stored as the range, so a later Download sends
    /// its negative as the low bound. Fields are written directly, bypassing the setters, so no RPC
    /// or change notification follows.
    /// </summary>
    internal override void Upload(Sensor sensor)
    {
      base.Upload(sensor);
      thresholdHigh_ = sensor.Rpc.GetEdgePresenceDetectorThresholdHigh(Id);
      angleRange_ = sensor.Rpc.GetEdgePresenceDetectorAngleRangeHigh(Id);
    }

    /// <summary>
    /// Expects detectorResult to be an EdgeResult, from which the analog output is copied after the
    /// base class handles the common fields.
    /// </summary>
    internal override void UpdateResult(DetectorResult detectorResult)
    {
      base.UpdateResult(detectorResult);
      EdgeResult edgeResult = detectorResult as EdgeResult;
      AnalogOut = edgeResult.AnalogOut;
    }

    public override System.Drawing.Image Image
    {
      get { return Properties.Resources.EdgePresenceImage; }
    }

    protected override Cursor PlacementCursor
    {
      get
      {
        // The cursor is loaded once and cached in a static field, so every instance shares it.
        if (placementCursor_ == null)
        {
          placementCursor_ =
            Utility.LoadColorCursor(Properties.Resources.EdgeCursor);
        }
        return placementCursor_;
      }
    }

    private static Cursor placementCursor_ = null;

    public override System.Windows.Forms.Control CreateEditor(
      Cognex.Windows.Forms.Display display, Cognex.Utilities.UndoBuffer<Document> undoBuffer)
    {
      return new EdgeEditor(this, display, undoBuffer);
    }

    /// <summary>
    /// While a drag is animating, Animate draws the preview itself, so normal drawing is skipped.
    /// Nothing is drawn until Found has a value.
    /// </summary>
    protected override void Draw(Graphics graphics, Display display, object hitInfo)
    {
      if (animatingDrag_)
      {
        return;
      }

      if (Found != null)
      {
        Draw(graphics, display, SearchRegion, DisplayedCentre, Angle,
          FoundCentre, FoundAngle, true, DrawAllEdges, OutOfBounds, Pass, (bool)Found);
      }
    }

    /// <summary>
    /// Excluded from serialization, so a deserialized instance starts with the default false.
    /// </summary>
    [NonSerialized()]
    private bool animatingDrag_ = false;

    /// <summary>
    /// Renderer shared by the normal Draw and by Animate, taking geometry as arguments so previews
    /// can show uncommitted boxes and results.
    /// </summary>
    private void Draw(Graphics graphics, Display display, Box searchRegion, Vector2D searchRegionCenter,
      Angle angle, Vector2D edgeCenter, Angle edgeAngle, bool drawGrabHandle, bool drawAllEdges,
      bool outOfBounds, bool pass, bool found)
    {
      var renderOptions = display.RenderOptions as GadgetRenderOptions;

      graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

      bool selected = display.SelectedShapes.Contains(this);
      bool dashed = (!CanSelect && renderOptions.UseDashedPenWhenNotSelectable);
      // Because && binds tighter than ||, the tolerometer shows when the part finder is enabled
      // and passing, or when it is disabled and triggering is not continuous. In both cases the
      // render option must also allow thermometers.
      bool showTolerometer = (Document.PartFinderEnabled && Document.PartFinder.Pass ||
          (Document.TriggerMode != GadgetConfigTriggerMode.Continuous && !Document.PartFinderEnabled)) &&
          renderOptions.ShowThermometers;
      // A grab handle is drawn only if the caller asks for one, the tool is selected and the
      // options allow handles when selected.
      drawGrabHandle = drawGrabHandle && (selected && renderOptions.ShowGrabHandlesWhenSelected);

      Transform2D displayFromImage = display.ImageToDisplay;
      Transform2D searchBoxFromImage = new Transform2D(angle, 1, searchRegionCenter);
      // edgeCenter is used as a position in the search-box frame, and the edge's rotation relative
      // to the box is edgeAngle minus angle. These transforms are composed in the order shown to
      // get display coordinates for the edge.
      Transform2D edgeFromSearchBox = new Transform2D(edgeAngle - angle, 1, edgeCenter);
      Transform2D edgeFromImage = searchBoxFromImage * edgeFromSearchBox;
      Transform2D displayFromSearchBox = displayFromImage * searchBoxFromImage;
      Transform2D displayFromEdge = displayFromImage * edgeFromImage;
      if (showTolerometer)
      {
        // The tolerometer sits at the box centre in display coordinates, offset by half the box's
        // display-space bounding width plus 5 pixels.
        DrawTolerometer(display, graphics, display.ImageToDisplay * searchRegionCenter,
          SearchRegion.BoundingBox(displayFromSearchBox).Width / 2 + 5, displayFromImage,
          InvertOutput, ThresholdHigh, LocalSensor.ImageSize.Height);
      }
      // Out of bounds, only a filled box is drawn and the method returns early, so no edge,
      // arrows, handles or icon appear and the animated fields are not refreshed.
      if (outOfBounds)
      {
        SearchBox.DrawFilledBox(graphics, searchRegion, displayFromSearchBox, InteriorBrush);
        return;
      }
      else
      {
        drawEdge(graphics, display, displayFromEdge, searchRegion, angle, edgeAngle, found, pass);
        if (drawAllEdges)
        {
          // Draws every edge by rerunning the simulator over the displayed image with the current
          // polarity and the ±AngleRange limits.
          var allEdgesResult = SimulatorSensor.EdgePresenceDetectorFindAllEdges((GrayImage)display.Image,
            searchRegionCenter, XMath.IRound(angle.ToDegrees()),
            searchRegion.UpperLeft, searchRegion.LowerRight,
            Sensitivity, (int)Polarity, AllowRotation, -AngleRange, AngleRange);
          DrawEdges(display, graphics, searchRegionCenter, angle, allEdgesResult);
        }
        SearchBox.DrawBox(graphics, searchRegion, displayFromSearchBox, displayFromImage, selected, pass, dashed);
        drawArrows(graphics, display, displayFromSearchBox, searchRegion, angle, edgeAngle, pass, selected, dashed);

        // Handles are drawn only while the box's image-space bounding box lies on the image,
        // matching the check HitTest uses before testing handles.
        if (drawGrabHandle && isOnImage(display, searchRegion.BoundingBox(searchBoxFromImage)))
        {
          SearchBox.DrawHandle(graphics, searchRegion, displayFromSearchBox, SearchBoxCorner.BottomRight);
          SearchBox.DrawHandle(graphics, searchRegion, displayFromSearchBox, SearchBoxCorner.TopLeft);
          SearchBox.DrawRotationHandle(graphics, searchRegion, displayFromSearchBox, SearchBoxSide.Left);
        }
      }

      var image = Image;
      // Half the icon size plus a 3-pixel margin, using integer division: a 32×32 icon gives
      // 19×19.
      var halfSize = new Vector2D((double)((image.Width + 6) / 2), (double)((image.Height + 6) / 2));
      // The margin is divided by the display scale so it is in image units. The icon is then
      // placed outside the box's upper-left corner along the box axes before mapping to display
      // space.
      var offset = searchRegion.UpperLeft - halfSize / displayFromImage.Element00;
      offset = displayFromSearchBox * offset;
      graphics.DrawImage(image, (float)(offset.X - halfSize.X), (float)(offset.Y - halfSize.Y));

      // While selected, the drawn geometry is copied into the animated fields so the status string
      // matches what is shown.
      if (selected)
      {
        AnimatedSize = new Size((int)Math.Round(searchRegion.Width), (int)Math.Round(searchRegion.Height));
        AnimatedCenter = searchRegionCenter;
        AnimatedAngle = angle;
        UpdateAnimationString(true, false);
      }
    }

    private void drawArrows(Graphics graphics, Display display, Transform2D displayFromSearchRegion,
      Box searchRegion, Angle searchRegionAngle, Angle edgeAngle, bool pass, bool selected, bool dashed)
    {
      // s is the display scale. Dividing 2 and 1 by it keeps the arrows 2 and 1 display pixels
      // beyond the box edges at any zoom.
      var s = display.ImageToDisplay.Element11;
      Angle angleDiff = edgeAngle - searchRegionAngle;
      double angleProj = Math.Cos(angleDiff.ToRadians());
      // The box height is stretched by the cosine of the edge-to-box angle: an edge length of 40
      // at 60° gives 80.
      double searchRegionHeight = edgeLength(searchRegion) / angleProj;
      // A 3-pixel border-coloured arrow is drawn first, then a 1-pixel arrow in the state colour
      // over it, so each arrow appears outlined.
      using (var pen = ((Pen)(dashed ? Gadget.DashedBorderPen : Gadget.BorderPen).Clone()))
      {
        pen.Width = 3;
        Gadget.DrawLineWithArrowHeads(graphics, pen,
          displayFromSearchRegion * new Vector2D(-.5, -searchRegionHeight / 2 - 2 / s),
          displayFromSearchRegion * new Vector2D(.5, -searchRegionHeight / 2 - 2 / s),
          false, true, 8, 8);
        Gadget.DrawLineWithArrowHeads(graphics, pen,
          displayFromSearchRegion * new Vector2D(-.5, searchRegionHeight / 2 + 1 / s),
          displayFromSearchRegion * new Vector2D(.5, searchRegionHeight / 2 + 1 / s),
          false, true, 8, 8);
      }
      // Selection colour wins over pass/fail colour, and the alpha is forced to opaque.
      using (var pen = ((Pen)(selected ? Gadget.SearchRegionPen : pass ? Gadget.PassPen : Gadget.FailPen).Clone()))
      {
        pen.Width = 1;
        pen.Color = Color.FromArgb(255, pen.Color);
        Gadget.DrawLineWithArrowHeads(graphics, pen,
          displayFromSearchRegion * new Vector2D(-.5, -searchRegionHeight / 2 - 2 / s),
          displayFromSearchRegion * new Vector2D(.5, -searchRegionHeight / 2 - 2 / s),
          false, true, 7, 7);
        Gadget.DrawLineWithArrowHeads(graphics, pen,
          displayFromSearchRegion * new Vector2D(-.5, searchRegionHeight / 2 + 1 / s),
          displayFromSearchRegion * new Vector2D(.5, searchRegionHeight / 2 + 1 / s),
          false, true, 7, 7);
      }
    }

    /// <summary>
    /// Handles are tested first and return on the first hit with distance 0. Otherwise the result
    /// is the smallest distance among the box outline, the edge segment and, when unselected, a
    /// short tail behind the edge.
    /// </summary>
    protected override ShapeHitInfo HitTest(Vector2D point, Display display)
    {
      Transform2D displayFromImage = display.ImageToDisplay;
      Transform2D displayFromSearchBox = displayFromImage * new Transform2D(Angle, 1, DisplayedCentre);
      Transform2D searchBoxFromImage = new Transform2D(Angle, 1, DisplayedCentre);
      Transform2D edgeFromImage = searchBoxFromImage * new Transform2D(FoundAngle - Angle, 1, FoundCentre);
      Transform2D displayFromEdge = displayFromImage * edgeFromImage;

      var renderOptions = display.RenderOptions;
      bool selected = display.SelectedShapes.Contains(this);

      double distance;

      if (!OutOfBounds)
      {
        if (selected)
        {
          if (isOnImage(display, SearchRegion.BoundingBox(searchBoxFromImage)))
          {
            // Initialised because it is passed by ref to the handle tests.
            distance = 0;
            if (SearchBox.HandleHitTest(point, display.HitDistance, SearchRegion,
              displayFromSearchBox, SearchBoxCorner.BottomRight, ref distance))
            {
              return new ShapeHitInfo(0, EdgeHitKind.SizeHandleRight);
            }
            if (SearchBox.HandleHitTest(point, display.HitDistance, SearchRegion,
              displayFromSearchBox, SearchBoxCorner.TopLeft, ref distance))
            {
              return new ShapeHitInfo(0, EdgeHitKind.SizeHandleLeft);
            }
            if (SearchBox.RotationHandleHitTest(point, display.HitDistance, SearchRegion,
              displayFromSearchBox, SearchBoxSide.Left, ref distance))
            {
              return new ShapeHitInfo(0, EdgeHitKind.RotationHandle);
            }
          }
        }
      }

      double minDistance = double.MaxValue;
      // kind stays Interior only if no candidate distance is below double.MaxValue.
      EdgeHitKind kind = EdgeHitKind.Interior;

      distance = SearchBox.BoxHitTest(point, SearchRegion, displayFromSearchBox);
      if (distance < minDistance)
      {
        minDistance = distance;
        kind = EdgeHitKind.Perimeter;
      }

      if (!OutOfBounds)
      {
        // The edge runs along the edge frame's local y axis, EdgeLength long and centred on the
        // found centre.
        LineSegment ls = new LineSegment(new Vector2D(0, -EdgeLength / 2), new Vector2D(0, EdgeLength / 2));
        distance = (displayFromEdge * ls).DistanceFrom(point);
        if (distance < minDistance)
        {
          minDistance = distance;
          kind = EdgeHitKind.Perimeter;
        }

        if (!selected)
        {
          // The tail runs 18 display pixels behind the edge along its local negative x axis;
          // dividing by the display scale converts that length to image units.
          ls = new LineSegment(new Vector2D(-18 / displayFromImage.Element00, 0),
                               new Vector2D(0, 0));
          distance = (displayFromEdge * ls).DistanceFrom(point);
          if (distance < minDistance)
          {
            minDistance = distance;
            kind = EdgeHitKind.Perimeter;
          }
        }
      }

      return new ShapeHitInfo(minDistance, kind);
    }

    public override bool AngleOk(Angle angle, Size imageSize)
    {
      // Delegates to the search-box check, rotating SearchRegion about DisplayedCentre at scale 1.
      return SearchBox.AngleOk(SearchRegion, DisplayedCentre, angle, imageSize, 1);
    }

    protected bool SnapToClosestEdge(Display display, Vector2D idealCenter, out Vector2D newCenter,
    out Angle newAngle, out bool newLightToDark)
    {
      // Unlike Draw, this search uses Centre rather than the displayed centre, and passes 0 as the
      // polarity argument. The collected edges are then handed to the base snapping logic.
      var allEdgesResult = SimulatorSensor.EdgePresenceDetectorFindAllEdges((GrayImage)display.Image,
        Centre, XMath.IRound(Angle.ToDegrees()),
        SearchRegion.UpperLeft, SearchRegion.LowerRight,
        Sensitivity, 0, AllowRotation, -AngleRange, AngleRange);

      return base.SnapToClosestEdge(allEdgesResult, idealCenter, out newCenter, out newAngle, out newLightToDark);
    }

    protected override System.Windows.Forms.Cursor Cursor(object hitInfo)
    {
      // Both size handles use the bottom-right handle cursor turned to the current Angle; Interior
      // and any other kind fall through to the arrow.
      switch ((EdgeHitKind)hitInfo)
      {
        case EdgeHitKind.Perimeter:
          return System.Windows.Forms.Cursors.SizeAll;

        case EdgeHitKind.SizeHandleLeft:
        case EdgeHitKind.SizeHandleRight:
          return SearchBox.GetHandleCursor(SearchBoxCorner.BottomRight, Angle);

        case EdgeHitKind.RotationHandle:
          return SearchBox.GetRotationHandleCursor();
      }

      return System.Windows.Forms.Cursors.Arrow;
    }

    /// <summary>
    /// Called during a drag with the current pointer position. It draws a simulator preview and
    /// stores the preview geometry in the Animated fields, but commits nothing except AnalogOut and
    /// Pass. It also sets animatingDrag_ so the normal Draw stays quiet.
    /// </summary>
    protected override Cursor Animate(Graphics graphics, Vector2D dragStart,
      Vector2D currentPosition, object hitInfo, Display display)
    {
      Cursor cursor = XCursors.Move;

      Transform2D displayFromImage = display.ImageToDisplay;
      Transform2D imageFromDisplay = displayFromImage.Inverse();
      Transform2D searchBoxFromImage = new Transform2D(Angle, 1, DisplayedCentre);
      Transform2D displayFromSearchBox = displayFromImage * searchBoxFromImage;
      Transform2D imageFromSearchBox = searchBoxFromImage.Inverse();
      Transform2D searchBoxFromDisplay = imageFromSearchBox * imageFromDisplay;

      EdgeHitKind hit = (EdgeHitKind)hitInfo;
      switch (hit)
      {
        case EdgeHitKind.Perimeter:
          {
            // boxKicker keeps state across the drag; DragStop and DragCancel reset it.
            var box = boxKicker.ClipAndMoveBox(display, SearchRegion, searchBoxFromImage,
              imageFromDisplay * dragStart, imageFromDisplay * currentPosition);

            AnimatedSize = new Size((int) Math.Round(box.Width), (int) Math.Round(box.Height));
            AnimatedCenter = box.Centre;
            // The moved box is re-centred on the origin, because Draw expects a box in its own
            // frame with the centre passed separately.
            box.Move(-box.Centre);

            var edgeInfo = SimulatorSensor.EdgePresenceDetectorRun((GrayImage)display.Image, AnimatedCenter, Angle,
              SearchRegion.UpperLeft, SearchRegion.LowerRight, (int)Polarity, Sensitivity,
              AllowRotation, -AngleRange, AngleRange, Threshold, ThresholdHigh, InvertOutput);
            Draw(graphics, display, box, AnimatedCenter, Angle,
              edgeInfo.FoundCentre, Angle.FromDegrees(edgeInfo.FoundAngle), false, false,
              edgeInfo.OutOfBounds, edgeInfo.Pass, edgeInfo.Found);
            AnalogOut = edgeInfo.AnalogOut;
            Pass = edgeInfo.Pass;

            animatingDrag_ = true;
            cursor = Cognex.Windows.Forms.XCursors.Move;
          }
          break;

        case EdgeHitKind.SizeHandleLeft:
        case EdgeHitKind.SizeHandleRight:
          SearchBoxCorner corner = SearchBoxCorner.BottomRight;
          if (hit == EdgeHitKind.SizeHandleLeft)
          {
            corner = SearchBoxCorner.TopLeft;
          }

          Box deltaBox = SearchBox.ComputeResizeDimensions(display.Image.Size,
            searchBoxFromDisplay * currentPosition, SearchRegion, searchBoxFromImage,
            corner, MinSize, MaxSize, 1);
          // The centre shift is the mean of the two corner shifts. If the upper-left stays put and
          // the lower-right moves by (10,4), the centre moves by (5,2) in box coordinates before
          // mapping into the image.
          Vector2D deltaCenter = (deltaBox.UpperLeft - SearchRegion.UpperLeft) / 2 +
            (deltaBox.LowerRight - SearchRegion.LowerRight) / 2;

          Vector2D newCenter = searchBoxFromImage * deltaCenter;
          // The box is rebuilt centred on the origin with the new size, as Draw and the simulator
          // expect.
          deltaBox = new Box(deltaBox.Width, deltaBox.Height);

          var resizedEdgeInfo = SimulatorSensor.EdgePresenceDetectorRun(
            (GrayImage)display.Image, newCenter, Angle, deltaBox.UpperLeft,
            deltaBox.LowerRight, (int)Polarity, Sensitivity, AllowRotation, -AngleRange,
            AngleRange, Threshold, ThresholdHigh, InvertOutput);
          searchBoxFromImage = new Transform2D(Angle, 1, newCenter);
          imageFromSearchBox = searchBoxFromImage.Inverse();

          Draw(graphics, display, deltaBox, newCenter, Angle, resizedEdgeInfo.FoundCentre, 
            Angle.FromDegrees(resizedEdgeInfo.FoundAngle), false, false, OutOfBounds,
            resizedEdgeInfo.Pass, resizedEdgeInfo.Found);
          AnimatedSize = new Size((int) Math.Round(deltaBox.Width), (int) Math.Round(deltaBox.Height));
          AnimatedCenter = newCenter;
          AnimatedAngle = Angle;
          AnalogOut = resizedEdgeInfo.AnalogOut;
          Pass = resizedEdgeInfo.Pass;

          animatingDrag_ = true;
          cursor = XCursors.Grab;
          break;
        case EdgeHitKind.RotationHandle:
          // Rotation keeps the box size and centre; only the angle comes from the pointer position
          // around the left-side handle.
          Angle deltaAngle = SearchBox.ComputeNewAngle(display,
            searchBoxFromDisplay * currentPosition, SearchRegion, searchBoxFromImage,
            Angle, SearchBoxSide.Left, 1);

          var newEdgeInfo = SimulatorSensor.EdgePresenceDetectorRun(
            (GrayImage)display.Image, Centre, deltaAngle, SearchRegion.UpperLeft,
            SearchRegion.LowerRight, (int)Polarity, Sensitivity, AllowRotation, -AngleRange,
            AngleRange, Threshold, ThresholdHigh, InvertOutput);
          Draw(graphics, display, SearchRegion, DisplayedCentre, deltaAngle, newEdgeInfo.FoundCentre,
            Angle.FromDegrees(newEdgeInfo.FoundAngle), false, false, OutOfBounds,
            newEdgeInfo.Pass, newEdgeInfo.Found);
          AnimatedSize = new Size((int) Math.Round(SearchRegion.Width), (int) Math.Round(SearchRegion.Height));
          AnimatedCenter = DisplayedCentre;
          AnimatedAngle = deltaAngle;
          AnalogOut = newEdgeInfo.AnalogOut;
          Pass = newEdgeInfo.Pass;

          animatingDrag_ = true;
          cursor = XCursors.Grab;
          break;
      }
      // The status string is refreshed for every hit kind, including ones that change nothing.
      UpdateAnimationString(true, false);
      return cursor;
    }

    /// <summary>
    /// Perimeter moves commit the values the last Animate call stored. Resize and rotation
    /// recompute from dragEnd with the same helpers Animate used. In all cases the drag flag and
    /// boxKicker are cleared afterwards.
    /// </summary>
    protected override void DragStop(Vector2D dragStart, Vector2D dragEnd,
      object hitInfo, Display display)
    {
      Transform2D displayFromImage = display.ImageToDisplay;
      Transform2D imageFromDisplay = displayFromImage.Inverse();

      Transform2D searchBoxFromImage = new Transform2D(Angle, 1, DisplayedCentre);
      Transform2D imageFromSearchBox = searchBoxFromImage.Inverse();
      Transform2D searchBoxFromDisplay = imageFromSearchBox * imageFromDisplay;

      EdgeHitKind hit = (EdgeHitKind)hitInfo;

      switch (hit)
      {
        case EdgeHitKind.Perimeter:
          Centre = AnimatedCenter;
          SearchRegion = new Box(AnimatedSize.Width, AnimatedSize.Height);
          break;

        case EdgeHitKind.SizeHandleLeft:
        case EdgeHitKind.SizeHandleRight:
          Vector2D oppositeCorner = DisplayedCentre;
          SearchBoxCorner corner = SearchBoxCorner.BottomRight;
          if (hit == EdgeHitKind.SizeHandleLeft)
          {
            corner = SearchBoxCorner.TopLeft;
          }

          Box deltaBox = SearchBox.ComputeResizeDimensions(display.Image.Size,
            searchBoxFromDisplay * dragEnd, SearchRegion, searchBoxFromImage,
            corner, MinSize, MaxSize, 1);
          SearchRegion = deltaBox;
          break;
        case EdgeHitKind.RotationHandle:
          Angle newAngle = SearchBox.ComputeNewAngle(display,
            searchBoxFromDisplay * dragEnd, SearchRegion, searchBoxFromImage,
            Angle, SearchBoxSide.Left, 1);
          Angle = newAngle;
          break;
      }

      animatingDrag_ = false;
      boxKicker.Reset();
    }

    /// <summary>
    /// Ends a drag without committing geometry; AnalogOut and Pass keep whatever the last preview
    /// set.
    /// </summary>
    protected override void DragCancel()
    {
      boxKicker.Reset();
      animatingDrag_ = false;
    }

    /// <summary>
    /// Default settings: threshold 75 and an angle range of ±10.
    /// </summary>
    private int thresholdHigh_ = 75;
    private int angleRange_ = 10;
    private BoxKicker boxKicker = new BoxKicker();
  }
}
