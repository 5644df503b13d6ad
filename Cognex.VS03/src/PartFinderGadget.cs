/*
 * Models a part-finding detector inside a document. It keeps a model image, a rectangular search
 * region and retrain settings, and sends setting changes over Rpc to LocalSensor and, when it
 * differs, to SensorX. Interactive editing takes one of two paths. In placement, PlacementStart,
 * PlacementMouseDown, PlacementMouseMove and PlacementCancel draw a rubber-band rectangle in
 * display pixels. In dragging, HitTest picks a resize handle or the perimeter, Animate previews
 * the move or resize, and DragStop commits it to SearchRegion. Download and Upload copy
 * sensor-side settings each way, and UpdateResult copies run results into Pass, Location and
 * Rotation, while SetupState tells RefreshAnimationString when to rebuild the coordinate text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Cognex.Windows.Forms;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.Utilities;
using Cognex.VS03Shared;

namespace Cognex.VS03
{
  /// <summary>
  /// Abstract base for part-finder gadgets: subclasses supply DownloadRetrainable and
  /// UploadRetrainable and may override CreateEditor, which returns null here.
  /// </summary>
  [Serializable]
  public abstract class PartFinderGadget : Gadget
  {
    #region Public "constants"
    public const int ModelPad = 1;

    #endregion

    #region Abstract methods
    /// <summary>
    /// Updates the sensor side retrain model variables without changing the
    /// configuration of those variables on the host.  Retrain model variables
    /// are things such as calculated location, model rotation, part finder
    /// retrainable, etc...
    /// </summary>
    /// <param name="sensor">The sensor the model should be downloaded to</param>
    public abstract void DownloadRetrainable(Sensor sensor);

    /// <summary>
    /// Updates the sensor side retrain model variables without changing the
    /// configuration of those variables on the host.  Retrain model variables
    /// are things such as calculate location, model rotation, part finder
    /// retrainable, etc...
    /// </summary>
    /// <param name="sensor">The sensor the model is uploading from</param>
    public abstract void UploadRetrainable(Sensor sensor);
    #endregion

    #region Protected types
    /// <summary>
    /// Phase of interactive setup: Animate is set while a drag is previewed, PlacementStart and
    /// PlacementSize during rubber-band placement, and PlacementCancelled after PlacementCancel;
    /// RefreshAnimationString reads it to decide whether the text shows the committed geometry.
    /// </summary>
    protected enum SetupStateValue
    {
      Unknown,
      Animate,
      PlacementStart,
      PlacementSize,
      PlacementComplete,
      PlacementCancelled
    }
    #endregion

    #region Private data members
    private SetupStateValue setupState_;
    private static System.Windows.Forms.Cursor partFinderCursor_ = null;
    #endregion

    #region Protected data members
    /// <summary>
    /// Rubber-band corners in display pixels, taken from mouse events and drawn as they are by
    /// OnDisplayPaint; PlacementMouseMove pulls selNow_ back when the box exceeds the size limits.
    /// </summary>
    protected System.Drawing.Point selStart_;
    protected System.Drawing.Point selNow_;

    protected GrayImage model_;                  // Part Finder model.
    protected bool xDirectionalInfoOk_;          // TRUE if X model has symmetric directional info.
    protected bool yDirectionalInfoOk_;          // TRUE if Y model has symmetric directional info.
    protected Vector2D location_;                // Part Finder centroid.
    protected Vector2D retrainOffset_;           // Offset of where the new retrain window should be from the results
    protected double rotation_;                  // Part Finder rotation.
    /// <summary>
    /// Backing field of Trainable; Upload writes it directly without notifying any sensor.
    /// </summary>
    private bool trainable_;
    /// <summary>
    /// Null until SearchRegion is assigned or Upload reads it; the SearchRegion getter needs a
    /// value, since converting an empty nullable throws InvalidOperationException.
    /// </summary>
    protected System.Drawing.Rectangle? searchRegion_;
    /// <summary>
    /// Caches for NominalCenter and IsTrained: null means not yet read from LocalSensor, and the
    /// getters fetch once and keep the answer until Upload or a setter replaces it.
    /// </summary>
    protected Vector2D? nominalCenter_ = null;
    protected bool? isTrained_ = null;
    #endregion

    #region Constructors
    protected PartFinderGadget()
    {
    }
    #endregion

    #region Public methods
    public bool NameValid(string name)
    {
      // A name passes when it is non-empty and is this gadget's current Id, or there is no
      // document to check, or the document finds no detector with that name; renaming to another
      // detector's name fails.
      return !String.IsNullOrEmpty(name) && (name == this.Id || this.Document == null || this.Document.FindDetectorByName(name) == null);
    }

    #endregion

    #region Public properties

    public override string Name
    {
      get
      {
        return this.Id;
      }
      set
      {
        if (value != this.Id)
        {
          // Sensors are told first, keyed by the old Id, so Id may change only afterwards; without
          // a document nothing is sent and only Id changes.
          if (this.Document != null)
          {
            LocalSensor.Rpc.SetGadgetName(this.Id, value);
            // The second call is skipped when SensorX equals LocalSensor, so that sensor does not
            // get the rename twice.
            if (this.SensorX != LocalSensor)
            {
              this.SensorX.Rpc.SetGadgetName(this.Id, value);
            }
          }
          this.Id = value;
          
          this.OnPropertyChanged("Name", DocumentRunMode.Run);
        }
      }
    }

    public virtual string NameRoot
    {
      get { return global::Cognex.VS03.Properties.Resources.PartFinderName; }
    }
    #endregion

    #region Display widget creation function

    /// <summary>
    /// Produces an editor for a Part Finder.  Any changes made in the editor should write to the undoBuffer so that the edits are undo/redo-able.
    /// Alternatively the editor can allow edits to go directly through and register itself as a GadgetChangedListener on the Document so that it
    /// listens to GadgetChanged events.  When GadgetChanged is issued, it is passed a bool value containing whether the editor is the one who
    /// triggered the event.  The event source should be tagged so that the editor knows whether it should update itself or not.  For simplicity's sake,
    /// please utilize the first method (the undoBuffer) rather than the second method.
    /// </summary>
    /// <param name="display"></param>
    /// <param name="undoBuffer"></param>
    /// <returns></returns>
    public virtual Control CreateEditor(Display display, UndoBuffer<Document> undoBuffer)
    {
      // Returns null unless a subclass overrides it, so callers must handle a missing editor.
      return null;
    }
    #endregion

    #region Overridden functions
    public override string ToString()
    {
      return this.Name;
    }

    /// <summary>
    /// Gets the model rectangle, which is the NominalRectangle (in model space / sensor coordinates) adjusted to accomodate the minimum
    /// model size and stay within the image bounds, specified by the ImageSize.
    /// </summary>
    /// <param name="nominalRectangle"></param>
    /// <param name="imageSize"></param>
    /// <returns></returns>
    protected virtual Rectangle ComputeModelRectangle(Rectangle nominalRectangle, Size imageSize)
    {
      // Works on edges rather than on size so the growth and clamping steps can move each side
      // independently.
      int tmpLeft = nominalRectangle.Left;
      int tmpTop = nominalRectangle.Top;
      int tmpRight = nominalRectangle.Right;
      int tmpBottom = nominalRectangle.Bottom;

      int width = tmpRight - tmpLeft;
      // A side under 8 pixels grows to exactly 8, with the smaller half added on the left or top:
      // width 3 gives left -= 2 and right += 3.
      if (width < 8)
      {
        tmpLeft -= ((8 - width) / 2);
        tmpRight += (8 - (8 - width) / 2 - width);
      }
      int height = tmpBottom - tmpTop;
      if (height < 8)
      {
        tmpTop -= ((8 - height) / 2);
        tmpBottom += (8 - (8 - height) / 2 - height);
      }

      // check the upper and lower bounds
      if (tmpLeft < 1)
      {
        // Edges are kept at 1 or more; a box pushed past the left or top keeps its size by moving
        // the opposite edge as well, so left -1 becomes 1 and right grows by 2.
        tmpRight += (1-tmpLeft);
        tmpLeft = 1;
      }
      if (tmpTop < 1)
      {
        tmpBottom += (1-tmpTop);
        tmpTop = 1;
      }
      int imageWidth = imageSize.Width;
      int imageHeight = imageSize.Height;
      // Past the far edge the box slides back by the overshoot, but never so far that left drops
      // below 1, so it shrinks only when the image is too small: image width 640, left 600 and
      // right 645 give a shift of min(599, 6) = 6, so left 594 and right 639.
      if (tmpRight > imageWidth - 1)
      {
        tmpLeft -= System.Math.Min(tmpLeft - 1, tmpRight - (imageWidth - 1));
        tmpRight = imageWidth - 1;
      }
      if (tmpBottom > imageHeight - 1)
      {
        tmpTop -= System.Math.Min(tmpTop - 1, tmpBottom - (imageHeight - 1));
        tmpBottom = imageHeight - 1;
      }

      // now compute the model width and height
      int modelWidth = tmpRight - tmpLeft;
      int modelHeight = tmpBottom - tmpTop;

      return new Rectangle(tmpLeft, tmpTop, modelWidth, modelHeight);
    }

    /// <summary>
    /// Gets the model rectangle, which is the NominalRectangle (in model space / sensor coordinates) adjusted to accomodate the minimum
    /// model size and stay within the image bounds, specified by ImageSize.
    /// </summary>
    /// <param name="nominalRectangle"></param>
    /// <returns></returns>
    protected virtual Rectangle ComputeModelRectangle(Rectangle nominalRectangle, Display display)
    {
      Vector2D temp;
      // The top-left corner, offset by one display pixel, and the bottom-right corner are mapped
      // to image coordinates through the inverse display transform and rounded; the Size overload
      // then grows and clamps the result against the displayed image size.
      temp = display.ImageToDisplay.Inverse().MapPoint(new Vector2D(nominalRectangle.Location.X + 1, nominalRectangle.Location.Y + 1));
      int x = XMath.IRound(temp.X);
      int y = XMath.IRound(temp.Y);
      temp = display.ImageToDisplay.Inverse().MapPoint(new Vector2D(nominalRectangle.Location + nominalRectangle.Size));
      int right = XMath.IRound(temp.X);
      int bottom = XMath.IRound(temp.Y);
      Rectangle retPart = new Rectangle(x, y, right - x, bottom - y);
      Size bamSize = display.Image.Size;

      return ComputeModelRectangle(retPart, bamSize);
    }

    protected override ShapeHitInfo HitTest(Vector2D point, Display display)
    {
      Transform2D detToWindow = display.ImageToDisplay;
      // The search box is placed at its centre with no rotation and unit scale, so composing it
      // with the display transform maps box-local points to the window.
      Transform2D SearchBoxToWindow = new Transform2D(Angle.FromDegrees(0), 1, this.SearchRegionCentre);
      Transform2D window = detToWindow * SearchBoxToWindow;

      double dist = System.Double.MaxValue;

      Box sboxSize = new Box(this.SearchRegion.Width, this.SearchRegion.Height);
      // Outside internal trigger mode the bottom-right corner sizes both axes. In internal mode
      // only one side is offered: bottom when the machine direction is horizontal, right
      // otherwise. This matches the single axis CalcNewGeometryFromResize changes and the cursor
      // chosen by Cursor.
      if (this.Document.TriggerMode != GadgetConfigTriggerMode.Internal)
      {
        if (SearchBox.HandleHitTest(point, display.HitDistance, sboxSize, window, SearchBoxCorner.BottomRight, ref dist))
        {
          return new ShapeHitInfo(dist, HitKind.SizeHandlePartFinder);
        }
      }
      else
      {
        SearchBoxSide useSide = this.Document.MachineDirectionHorizontal ? SearchBoxSide.Bottom : SearchBoxSide.Right;
        if (SearchBox.HandleHitTest(point, display.HitDistance, sboxSize, window, useSide, ref dist))
        {
          return new ShapeHitInfo(dist, HitKind.SizeHandlePartFinder);
        }
      }

      // With no handle hit, the distance to the box is reported as a perimeter hit, which Animate
      // and DragStop treat as a move.
      dist = SearchBox.BoxHitTest(point, sboxSize, window);
      return new ShapeHitInfo(dist, HitKind.Perimeter);
    }

    protected SetupStateValue SetupState
    {
      get
      {
        return this.setupState_;
      }
      set
      {
        if (this.setupState_ != value)
        {
          this.setupState_ = value;
        }
      }
    }

    /// <summary>
    /// Moves the current centre by the drag delta, both in image coordinates, then clamps it so the
    /// box stays between 1 and the sensor image size minus 1 on each axis. For example, width 100
    /// and a proposed X of 30 put the left edge at -20, so X becomes 51.
    /// </summary>
    private Vector2D CalcCentre(Vector2D dragStart, Vector2D currentPosition)
    {
      Vector2D retPart = this.SearchRegionCentre + currentPosition - dragStart;
      if(retPart.X - this.SearchRegion.Size.Width / 2.0 < 1)
      {
        retPart.X = this.SearchRegion.Size.Width / 2.0 + 1;
      }
      else if (retPart.X + this.SearchRegion.Size.Width / 2.0 > LocalSensor.ImageSize.Width - 1)
      {
        retPart.X = LocalSensor.ImageSize.Width - 1 - this.SearchRegion.Size.Width / 2.0;
      }
      if (retPart.Y - this.SearchRegion.Size.Height / 2.0 < 1)
      {
        retPart.Y = this.SearchRegion.Size.Height / 2.0 + 1;
      }
      else if (retPart.Y + this.SearchRegion.Size.Height / 2.0 > LocalSensor.ImageSize.Height - 1)
      {
        retPart.Y = LocalSensor.ImageSize.Height - 1 - this.SearchRegion.Size.Height / 2.0;
      }
      return retPart;
    }

    /// <summary>
    /// Keeps the upper-left corner fixed and adds the drag delta to the size. In internal trigger
    /// mode a horizontal machine direction changes only the height and a vertical one only the
    /// width; other modes change both. Each changed side is capped at the image edge minus 1, then
    /// raised to at least the model's size so the model fits. The centre is recomputed from the
    /// truncated integer size, and Model must be set, since its size is read.
    /// </summary>
    private void CalcNewGeometryFromResize(Vector2D dragStart, Vector2D currentPosition, out Vector2D newCentre, out Size newSize)
    {
      double width = this.SearchRegion.Size.Width;
      double height = this.SearchRegion.Size.Height;

      Vector2D upperLeft = new Vector2D(this.SearchRegionCentre.X - width / 2, this.SearchRegionCentre.Y - height / 2);

      bool tmpMachineDirectionHorizontal = this.Document.MachineDirectionHorizontal;

      if (tmpMachineDirectionHorizontal || this.Document.TriggerMode != GadgetConfigTriggerMode.Internal)
      {
        height += currentPosition.Y - dragStart.Y;
        if (upperLeft.Y + height > LocalSensor.ImageSize.Height - 1)
        {
          height = LocalSensor.ImageSize.Height - 1 - upperLeft.Y;
        }
        if (height < this.Model.Height)
        {
          height = this.Model.Height;
        }
      }
      if (!tmpMachineDirectionHorizontal || this.Document.TriggerMode != GadgetConfigTriggerMode.Internal)
      {
        width += currentPosition.X - dragStart.X;
        if (upperLeft.X + width > LocalSensor.ImageSize.Width - 1)
        {
          width = LocalSensor.ImageSize.Width - 1 - upperLeft.X;
        }
        if (width < this.Model.Width)
        {
          width = this.Model.Width;
        }
      }

      newSize = new Size((int)width, (int)height);
      newCentre = new Vector2D(upperLeft.X + newSize.Width / 2.0, upperLeft.Y + newSize.Height / 2.0);
    }

    /// <summary>
    /// Previews a drag without committing it. The drag points are mapped from display to image
    /// coordinates; a size-handle hit resizes and any other hit moves. The box is drawn at the
    /// proposed geometry, and AnimatedSize, AnimatedCenter and the text are updated, while
    /// SearchRegion stays unchanged until DragStop.
    /// </summary>
    protected override Cursor Animate(Graphics graphics, Vector2D dragStart, Vector2D currentPosition, object hitInfo, Display display)
    {
      this.SetupState = SetupStateValue.Animate;

      Transform2D detToWindow = display.ImageToDisplay;
      Transform2D windToDet = detToWindow.Inverse();
      Vector2D centre;
      Size tmpSize;

      if ((HitKind)hitInfo == HitKind.SizeHandlePartFinder)
      {
        this.CalcNewGeometryFromResize(windToDet * dragStart, windToDet * currentPosition, out centre, out tmpSize);
      }
      else
      {
        centre = this.CalcCentre(windToDet * dragStart, windToDet * currentPosition);
        tmpSize = new Size(this.SearchRegion.Width, this.SearchRegion.Height);
      }

      Box sboxSize = new Box(tmpSize.Width, tmpSize.Height);
      Transform2D SearchBoxToWindow = new Transform2D(Angle.FromDegrees(0), 1, centre);
      Transform2D window = detToWindow * SearchBoxToWindow;
      SearchBox.DrawBox(graphics, sboxSize, window, detToWindow, false, this.Pass, false);
      this.AnimatedSize = tmpSize;
      this.AnimatedCenter = centre;
      this.UpdateAnimationString(true);
      return XCursors.Move;
    }

    protected override void DragStop(Vector2D dragStart, Vector2D dragEnd, object hitInfo, Display display)
    {
      Transform2D detToWindow = display.ImageToDisplay;
      Transform2D windToDet = detToWindow.Inverse();
      int newWidth;
      int newHeight;
      Vector2D centre;
      if((HitKind)hitInfo == HitKind.SizeHandlePartFinder)
      {
        Size size;
        this.CalcNewGeometryFromResize(windToDet * dragStart, windToDet * dragEnd, out centre, out size);
        newWidth = size.Width;
        newHeight = size.Height;
      }
      else
      {
        newWidth = this.SearchRegion.Size.Width;
        newHeight = this.SearchRegion.Size.Height;
        centre = this.CalcCentre(windToDet * dragStart, windToDet * dragEnd);
        // For a move the centre is snapped so the left and top edges land on whole pixels: an even
        // size gets an integer centre, an odd size a half-integer one, e.g. width 5 with X 10.3
        // gives Round(10.8) - 0.5 = 10.5 and a left edge of 8.
        if(newWidth % 2 == 0)
        {
          centre.X = (int)System.Math.Round(centre.X);
        }
        else
        {
          centre.X = (int)System.Math.Round(centre.X + 0.5) - 0.5;
        }
        if(newHeight % 2 == 0)
        {
          centre.Y = (int)System.Math.Round(centre.Y);
        }
        else
        {
          centre.Y = (int)System.Math.Round(centre.Y + 0.5) - 0.5;
        }
        // After snapping, a box crossing the 1-pixel margin or the far edge minus 1 is nudged back
        // by one pixel.
        if(centre.X - newWidth / 2.0 < 1)
        {
          centre.X += 1;
        }
        if (centre.X + newWidth / 2.0 > LocalSensor.ImageSize.Width - 1)
        {
          centre.X -= 1;
        }
        if (centre.Y - newHeight / 2.0 < 1)
        {
          centre.Y += 1;
        }
        if(centre.Y + newHeight / 2.0 > LocalSensor.ImageSize.Height - 1)
        {
          centre.Y -= 1;
        }
      }
      // Assigning through the SearchRegion setter sends the region to the sensors and raises the
      // change events.
      this.SearchRegion = new Rectangle(new Point((int)System.Math.Round(centre.X - newWidth / 2.0), (int)System.Math.Round(centre.Y - newHeight / 2.0)), new Size(newWidth,newHeight));
      // A retrain offset that no longer leaves room for the model inside the region is cleared:
      // region width 200 and model width 60 allow |X| up to 40, so an X offset of 50 resets both
      // components to zero.
      if(System.Math.Abs(this.RetrainOffset.X) > (this.SearchRegion.Size.Width / 2.0 - this.Model.Width) || System.Math.Abs(this.RetrainOffset.Y) > (this.SearchRegion.Size.Height / 2.0 - this.Model.Height))
      {
        this.RetrainOffset = new Vector2D(0, 0);
      }
    }

    /// <summary>
    /// Nothing to undo, since Animate never changes SearchRegion.
    /// </summary>
    protected override void DragCancel()
    {
    }

    /// <summary>
    /// Builds "(x;y)" from AnimatedCenter and, when displaySize is true, appends "(w;h)" from
    /// AnimatedSize in the current UI culture. Centre (120.4, 80) and size 64 by 48 give
    /// "(120.4;80.0)(64;48)". The semicolon stays distinct from a comma decimal separator, and with
    /// "#.0" a value under 1 has no leading digit, so 0.5 prints as ".5".
    /// </summary>
    protected void UpdateAnimationString(bool displaySize)
    {
      const string comma = ";";
      const string openparen = "(";
      const string closeparen = ")";

      String returnString = openparen
         + this.AnimatedCenter.X.ToString("#.0", System.Globalization.CultureInfo.CurrentUICulture) + comma
         + this.AnimatedCenter.Y.ToString("#.0", System.Globalization.CultureInfo.CurrentUICulture) + closeparen;
      if (displaySize)
      {
        returnString += openparen
           + this.AnimatedSize.Width.ToString("#0", System.Globalization.CultureInfo.CurrentUICulture) + comma
           + this.AnimatedSize.Height.ToString("#0", System.Globalization.CultureInfo.CurrentUICulture) + closeparen;
      }
      this.AnimationString = returnString;
    }

    /// <summary>
    /// While selected and in Unknown or PlacementCancelled, the text is rebuilt from the committed
    /// SearchRegion, and other states leave it as set. When not selected, only PlacementComplete
    /// changes, returning to Unknown.
    /// </summary>
    protected void RefreshAnimationString(Display display)
    {
      bool selected = display.SelectedShapes.Contains(this);

      if (selected)
      {
        switch (this.SetupState)
        {
          case SetupStateValue.Animate:
          case SetupStateValue.PlacementStart:
          case SetupStateValue.PlacementSize:
          case SetupStateValue.PlacementComplete:
            break;
          case SetupStateValue.Unknown:
          case SetupStateValue.PlacementCancelled:
            {
              this.AnimatedSize = new Size(this.SearchRegion.Width, this.SearchRegion.Height);
              this.AnimatedCenter = this.SearchRegionCentre;
              UpdateAnimationString(true);
            }
            break;
          default:
            break;
        }
      }
      else
      {
        switch (this.SetupState)
        {
          case SetupStateValue.Unknown:
          case SetupStateValue.Animate:
          case SetupStateValue.PlacementStart:
          case SetupStateValue.PlacementSize:
          case SetupStateValue.PlacementCancelled:
            break;
          case SetupStateValue.PlacementComplete:
            {
              this.SetupState = SetupStateValue.Unknown;
            }
            break;
          default:
            break;
        }
      }
    }
    #endregion

    #region Placement

    /// <summary>
    /// Loaded from resources on first access and then reused by every instance through the static
    /// field.
    /// </summary>
    protected static System.Windows.Forms.Cursor PlacementCursor
    {

      get
      {
        if (partFinderCursor_ == null)
        {
          partFinderCursor_ = Utility.LoadColorCursor(global::Cognex.VS03.Properties.Resources.YellowCrossCursor);
        }
        return partFinderCursor_;
      }
    }

    /// <summary>
    /// Begins placement: the display shows the placement cursor and takes this gadget as its drag
    /// shape; no message is returned.
    /// </summary>
    public override string PlacementStart(Display display)
    {
      display.Cursor = PlacementCursor;
      display.DragShape = this;
      this.SetupState = SetupStateValue.PlacementStart;
      return null;
    }

    /// <summary>
    /// Both corners start at the press point; the paint handler added here draws the rubber band
    /// until PlacementCancel removes it.
    /// </summary>
    public override void PlacementMouseDown(Display display, MouseEventArgs e)
    {
      this.selStart_ = this.selNow_ = e.Location;
      this.SetupState = SetupStateValue.PlacementSize;
      display.Paint += new PaintEventHandler(this.OnDisplayPaint);
    }

    public override void PlacementMouseMove(Display display, MouseEventArgs e)
    {
      Size imageSize = display.Image.Size;
      this.selNow_ = e.Location;

      // Impose limits on width, height, and area of part finder.
      int maxWidth = (int)System.Math.Round(GetMaximumModelWidth(imageSize) * display.ImageToDisplay.Element00);
      // Limits are computed in image pixels and scaled to display pixels by the display
      // transform's diagonal terms, with the area limit taking both scales.
      int maxHeight = (int)System.Math.Round(GetMaximumModelHeight(imageSize) * display.ImageToDisplay.Element11);
      int maxArea = (int)System.Math.Round(GetMaximumModelArea(imageSize) * display.ImageToDisplay.Element00 * display.ImageToDisplay.Element11);
      // Width and height are the corner distance less one pixel.
      int width = System.Math.Abs(this.selStart_.X - this.selNow_.X) - 1;
      int height = System.Math.Abs(this.selStart_.Y - this.selNow_.Y) - 1;
      // Scaling keeps the aspect ratio: width becomes sqrt(width × maxArea / height) rounded,
      // height maxArea / width rounded down, so 300 by 200 with maxArea 20000 gives 173 by 115,
      // area 19895.
      if (width * height > maxArea)
      {
        // area exceeds maximum, so scale down the model size while
        // keeping the aspect ratio as close as possible
        width = (int)System.Math.Round(System.Math.Sqrt((double)width * (double)maxArea / height));
        height = (int)System.Math.Floor((double)maxArea / (double)width);
      }
      // The per-axis caps apply after the area limit and can shrink the box further.
      width = System.Math.Min(width, maxWidth);
      height = System.Math.Min(height, maxHeight);

      // selNow_ is set back along the direction the mouse moved, so the drawn rectangle matches
      // the limited size.
      this.selNow_.X = (this.selStart_.X < this.selNow_.X) ?
         this.selStart_.X + width : this.selStart_.X - width;
      this.selNow_.Y = (this.selStart_.Y < this.selNow_.Y) ?
         this.selStart_.Y + height : this.selStart_.Y - height;
      // The centre is measured from the smaller corner, so dragging in any direction gives the
      // same centre.
      Vector2D center = new Vector2D(System.Math.Min(this.selStart_.X, this.selNow_.X) + width / 2.0, System.Math.Min(this.selStart_.Y, this.selNow_.Y) + height / 2.0);

      this.AnimatedSize = new Size(width, height);
      this.AnimatedCenter = center;
      // Size is shown only in PlacementSize, that is, after the mouse button has gone down;
      // Invalidate then repaints through OnDisplayPaint.
      this.UpdateAnimationString(this.SetupState == SetupStateValue.PlacementSize);
      display.Invalidate();
    }

    public override void PlacementCancel(Display display)
    {
      this.AnimationString = null;
      display.DragShape = null;
      this.SetupState = SetupStateValue.PlacementCancelled;
      // A new delegate for the same instance and method compares equal, so this removes the
      // handler added in PlacementMouseDown.
      display.Paint -= new PaintEventHandler(this.OnDisplayPaint);
      display.Invalidate();
    }

    protected void OnDisplayPaint(object sender, PaintEventArgs e)
    {
      e.Graphics.DrawRectangle(System.Drawing.Pens.Yellow,
                                                   Utility.CreateRectangle(this.selStart_, this.selNow_));
    }

    #endregion

    #region "Permanent" constants
    /// <summary>
    /// Limits scale with the image: width to 100/128, height to 80/101 and area to 2048/(128 × 101)
    /// of the image, all in integer arithmetic, so a 640 by 480 image gives 500, 380 and 48665.
    /// </summary>
    public static int GetMaximumModelWidth(Size imageSize)
    {
      return (100 * imageSize.Width / 128);
    }
    public static int GetMaximumModelHeight(Size imageSize)
    {
      return (80 * imageSize.Height / 101);
    }
    public static int GetMaximumModelArea(Size imageSize)
    {
      return (2048 * imageSize.Height * imageSize.Width / (128 * 101));
    }
    #endregion

    #region Stock 3.0 "L" members
    /// <summary>
    /// Every assignment, even of the same image, is wrapped and sent to LocalSensor and, when
    /// different, SensorX, then reported to the document as a setup change and raised as a property
    /// change; setting it needs a document.
    /// </summary>
    public virtual Cognex.Utilities.GrayImage Model
    {
      get
      {
        return this.model_;
      }
      set
      {
        this.model_ = value;
        ImageWrapper dl = new ImageWrapper(value);
        LocalSensor.Rpc.SetPartFinderModelImage(dl);
        if (this.SensorX != LocalSensor)
        {
          this.SensorX.Rpc.SetPartFinderModelImage(dl);
        }

        this.Document.GadgetChanged(DocumentRunMode.Setup, false);
        this.OnPropertyChanged("Model");
      }
    }

    /// <summary>
    /// Clears the report values after the base removes the gadget from the sensor table.
    /// </summary>
    public override void DeleteFromSensorTable()
    {
      base.DeleteFromSensorTable();
      this.ResetReportValues();
    }
    /// <summary>
    /// Only Upload sets this and its Y counterpart, from the sensor's directional-info queries.
    /// </summary>
    public virtual bool XDirectionalInfoOk
    {
      get
      {
        return this.xDirectionalInfoOk_;
      }
    }
    public virtual bool YDirectionalInfoOk
    {
      get
      {
        return this.yDirectionalInfoOk_;
      }
    }
    /// <summary>
    /// The internal setter serves UpdateResult; it raises a change only when the value differs and
    /// sends nothing to the sensors.
    /// </summary>
    public virtual Vector2D Location
    {
      get
      {
        return this.location_;
      }
      internal set
      {
        if (value != this.location_)
        {
          this.location_ = value;
          this.OnPropertyChanged("Location");
        }
      }
    }
    /// <summary>
    /// Upper-left corner plus half the size, so a region at (10, 20) sized 5 by 4 has centre (12.5,
    /// 22); it reads SearchRegion, so a region must exist.
    /// </summary>
    public virtual Vector2D SearchRegionCentre
    {
      get
      {
        Rectangle tmp = this.SearchRegion;

        Vector2D upperLeft = new Vector2D(tmp.Location);
        Vector2D center = 0.5 * new Vector2D((SizeF)this.SearchRegion.Size);

        return upperLeft + center;
      }
    }
    /// <summary>
    /// the location of the new retrain window, relative to the location of the
    /// results, updated when downloading
    /// </summary>
    public virtual Vector2D RetrainOffset
    {
      get
      {
        return this.retrainOffset_;
      }
      // Equal values are ignored; otherwise the offset goes to both sensors and the document gets
      // a setup-and-run change.
      set
      {
        if (value != this.retrainOffset_)
        {
          this.retrainOffset_ = value;
          LocalSensor.Rpc.SetPartFinderRetrainWindowOffset(this.retrainOffset_);
          if (LocalSensor != SensorX)
          {
            SensorX.Rpc.SetPartFinderRetrainWindowOffset(this.retrainOffset_);
          }
          this.Document.GadgetChanged(DocumentRunMode.Setup | DocumentRunMode.Run, true);
        }
      }
    }
    /// <summary>
    /// Set from run results only; a change raises a property event and nothing is sent to the
    /// sensors.
    /// </summary>
    public double Rotation
    {
      get
      {
        return this.rotation_;
      }
      internal set
      {
        if (this.rotation_ != value)
        {
          this.rotation_ = value;
          this.OnPropertyChanged("Rotation");
        }
      }
    }
    public virtual bool Trainable
    {
      get
      {
        return this.trainable_;
      }
      set
      {
        if (value != this.trainable_)
        {
          this.trainable_ = value;
          LocalSensor.Rpc.SetPartFinderIsRetrainable(this.trainable_);
          if (LocalSensor != SensorX)
          {
            SensorX.Rpc.SetPartFinderIsRetrainable(this.trainable_);
          }
          // Toggling retraining recomputes the offset from the last found Location to the search
          // region centre. That assignment sends and signals by itself if the offset changed, and
          // the document is signalled again below either way.
          this.RetrainOffset = this.Location - this.SearchRegionCentre;
          this.Document.GadgetChanged(DocumentRunMode.Setup | DocumentRunMode.Run, true);
          this.OnPropertyChanged("Trainable");
        }
      }
    }
    /// <summary>
    /// The getter reads LocalSensor only on first use; the setter caches the value and sends it to
    /// both sensors without raising any change event.
    /// </summary>
    public virtual Vector2D NominalCenter
    {
      get
      {
        if (!this.nominalCenter_.HasValue)
        {
          nominalCenter_ = LocalSensor.Rpc.GetPartFinderNominalCenter();
        }
        return this.nominalCenter_.Value;
      }
      set
      {
        this.nominalCenter_ = value;
        LocalSensor.Rpc.SetPartFinderNominalCenter(value);
        if (this.SensorX != LocalSensor)
        {
          this.SensorX.Rpc.SetPartFinderNominalCenter(value);
        }
      }
    }

    /// <summary>
    /// Read once from LocalSensor and cached; only Upload refreshes it, as there is no setter.
    /// </summary>
    public virtual bool IsTrained
    {
      get
      {
        if (!this.isTrained_.HasValue)
        {
          this.isTrained_ = LocalSensor.Rpc.GetPartFinderIsTrained();
        }
        return this.isTrained_.Value;
      }
    }
    public virtual Rectangle SearchRegion
    {
      get
      {
        return (System.Drawing.Rectangle)this.searchRegion_;
      }
      set
      {
        Rectangle newSearchRegion = value;
        // The HasValue test makes the first assignment always send, even when it equals the
        // default rectangle; later equal values are ignored.
        if (!this.searchRegion_.HasValue || newSearchRegion != this.searchRegion_.GetValueOrDefault())
        {
          this.searchRegion_ = newSearchRegion;
          LocalSensor.Rpc.SetPartFinderSearchRegion(this.SearchRegion);
          if (LocalSensor != SensorX)
          {
            SensorX.Rpc.SetPartFinderSearchRegion(this.SearchRegion);
          }
          this.Document.GadgetChanged(DocumentRunMode.Setup, true);
          this.OnPropertyChanged("SearchRegion");
        }
      }
    }
    #endregion

    /// <summary>
    /// Expects the display's render options to be GadgetRenderOptions; for any other type the as
    /// cast gives null and reading the tool tip throws NullReferenceException.
    /// </summary>
    protected override string GetToolTip(Display display)
    {
      GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;
      return renderOptions.PartFinderToolTip;
    }

    /// <summary>
    /// Mirrors HitTest and the resize rules: internal trigger mode sizes one axis, east-west when
    /// the machine direction is vertical and north-south when horizontal; other modes size
    /// diagonally, and a non-handle hit shows the move cursor.
    /// </summary>
    protected override Cursor Cursor(object hitInfo)
    {
      if ((HitKind)hitInfo == HitKind.SizeHandlePartFinder)
      {
        if ((this.Document.TriggerMode == GadgetConfigTriggerMode.Internal))
        {
          if (!this.Document.MachineDirectionHorizontal)
          {
            return System.Windows.Forms.Cursors.SizeWE;
          }
          else
          {
            return System.Windows.Forms.Cursors.SizeNS;
          }
        }
        else
        {
          return System.Windows.Forms.Cursors.SizeNWSE;
        }
      }
      else
      {
        return System.Windows.Forms.Cursors.SizeAll;
      }
    }
    #region IDownloadUpload Members

    /// <summary>
    /// Pushes this gadget's settings to the given sensor only; reading NominalCenter may first
    /// query LocalSensor if nothing is cached.
    /// </summary>
    override internal void Download(Sensor sensor)
    {
      base.Download(sensor);
      sensor.Rpc.SetPartFinderSearchRegion(SearchRegion);
      sensor.Rpc.SetPartFinderIsRetrainable(Trainable);
      sensor.Rpc.SetPartFinderRetrainWindowOffset(RetrainOffset);
      sensor.Rpc.SetPartFinderNominalCenter(NominalCenter);
    }

    /// <summary>
    /// Writes the fields directly instead of through the setters, so reading back sends nothing to
    /// any sensor and raises no change events; the NominalCenter and IsTrained caches are replaced.
    /// </summary>
    override internal void Upload(Sensor sensor)
    {
      base.Upload(sensor);
      this.xDirectionalInfoOk_ = sensor.Rpc.GetPartFinderDirectionalInfoX();
      this.yDirectionalInfoOk_ = sensor.Rpc.GetPartFinderDirectionalInfoY();
      this.searchRegion_ = sensor.Rpc.GetPartFinderSearchRegion();
      this.trainable_ = sensor.Rpc.GetPartFinderIsRetrainable();
      this.retrainOffset_ = sensor.Rpc.GetPartFinderRetrainWindowOffset();
      this.nominalCenter_ = sensor.Rpc.GetPartFinderNominalCenter();
      this.isTrained_ = sensor.Rpc.GetPartFinderIsTrained();
    }
    #endregion

    /// <summary>
    /// Copies one run result; Location and Rotation go through their internal setters, so they
    /// raise change events only when the value differs.
    /// </summary>
    internal virtual void UpdateResult( PartFinderResult runResult )
    {
       this.AnalogOut = runResult.AnalogOut;
       this.Pass = runResult.Pass;
       this.Location = runResult.Position;
       this.Rotation = runResult.Rotation;
    }
  }
}
