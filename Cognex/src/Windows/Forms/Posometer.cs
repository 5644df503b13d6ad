using System;
using Cognex.Checker.SDK.Utilities.Mathematics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using Cognex.Mathematics;
using System.Collections.Generic;

namespace Cognex.Windows.Forms {
  /// <summary>
  /// This control draws a Posometer, which is a long bar (Posometer),
  /// which has distinct tick marks along the top edge.
  /// It is capable of displaying two user-draggable cursors, one
  /// with a maximum value and one with a minimum value.  It is also
  /// capable of drawing a probability distribution function (PDF)
  /// over the tick marks in order to denote the probability that the
  /// PDF will lie between this maximum and this minimum value.
  /// </summary>
  /// 
  /// <remarks>
  /// All values of type <see langword="int"/> are measured in pixels.
  /// Any other numeric types represent application-domain quantities.
  /// </remarks>
  /// 
  internal class Posometer: IDisposable 
  {
    #region Constructors, Destructors
    /// <summary>
    /// Construct and initialize a <see cref="Posometer"/> with the parameters given.
    /// </summary>
    /// <param name="cursor">
    /// A bitmap image of the cursor to use.
    /// </param>
    /// 
    public Posometer(Bitmap cursor)
    {
      Cursor = cursor;
	    AddSketch();      
    }

    /// <summary>
    /// Construct and initialize a <see cref="Posometer"/> with the parameters given.
    /// </summary>
    /// <param name="cursor">
    /// A bitmap image of the cursor to use.
    /// </param>
    /// 
    public Posometer(Bitmap cursor, float columnScale)
    {
      if(null != cursor) {
        Cursor = cursor;
      }

      columnScale_ = columnScale;
      AddSketch();
    }

    /// <summary>
    /// Construct and initialize a <see cref="Posometer"/> with the parameters given.
    /// </summary>
    /// <param name="cursorWidth">
    /// A number representing the cursor width to use.
    /// </param>
    /// <param name="cursorHeight">
    /// A number representing the cursor height to use.
    /// </param>
    /// 
    public Posometer(int cursorWidth, int cursorHeight)
    {
      Cursor = null;
      CursorWidth  = cursorWidth;
      CursorHeight = cursorHeight;
      columnScale_ = 2.0f / 3.0f;

      AddSketch();
    }

    /// <summary>
    /// When this object is destroyed, dispose of all the objects it created. 
    /// </summary>
    /// 
    public void Dispose()
    {
      if(null != Cursor) {
        Cursor.Dispose();;
      }

      foreach (BarSketch sketch in allSketchs_) {
        sketch.Dispose();
      }

      if(null != Image) {
        Image.Dispose();
      }

      GC.SuppressFinalize(this);
    }
    #endregion Constructors, Destructors

    #region Display Properties

    /// <summary>
    /// True if the vertical cursors surrounding the PDF are drawn.
    /// </summary>
    /// 
    public bool ShowCursors {
      get {
        return showCursors_;
      }
      set {
        showCursors_ = value;
      }
    }

    /// <summary>
    /// True if the center of the PDF is filled.
    /// </summary>
    /// 
    public bool FillCenter {
      get {
        return fillCenter_;
      }
      set {
        fillCenter_ = value;
      }
    }

    /// <summary>
    /// True if the positions of the upper and lower bound
    /// are drawn.
    /// </summary>
    /// 
    public bool ShowBubbles {
      get {
        return showBubbles_;
      }
      set {
        showBubbles_ = value;
      }
    }

    private bool showCursors_ = true;
    private bool showBubbles_ = true;
    private bool fillCenter_;

    /// <summary>
    /// The ratio of the PDF's height to the cursor's height.
    /// </summary>
    /// 
    public float ColumnScale
    {
      get { return columnScale_; }
    }

    public float ColumnHeight
    {
      get { 
        int posometerHeight = CursorHeight;
        return posometerHeight * ColumnScale; 
      }
    }

    /// <summary>
    /// The number of tick marks above the PDF.
    /// </summary>
    /// 
    public int Ticks
    {
      get {
        return ticks_;
      }
      set {
        if(ticks_ != value && value >= 0) {
          ticks_ = value;
          UpdateDrawing = true;
        }
      }
    }

    float columnPosition1_;
    float columnPosition2_;
    float columnScale_     = 1.0f / 3.0f;
    int   ticks_           = 9;

    /// <summary>
    /// The maximum value that the upper cursor may reach.
    /// </summary>
    /// 
    public float MinCursorValue
    {
      get { return MinCursorValue_; }
      set {
        float newValue = XMath.Clamp(value, RangeMin, RangeMax - Delta);
        if (MinCursorValue_ != newValue) {
          MinCursorValue_ = newValue;
          MaxCursorValue = Math.Max(MaxCursorValue, MinCursorValue + Delta);
        }
      }
    }

    /// <summary>
    /// The minimum value that the lower cursor may reach.
    /// </summary>
    /// 
    public float MaxCursorValue
    {
      get { return MaxCursorValue_; }
      set {
        float newValue = XMath.Clamp(value, RangeMin + Delta, RangeMax);
        if (MaxCursorValue_ != newValue) {
          MaxCursorValue_ = newValue;
          MinCursorValue = Math.Min(MinCursorValue, MaxCursorValue - Delta);
        }
      }
    }

    /// <summary>
    /// The left-most position for which probability or results
    /// are displayed by the PDF.
    /// </summary>
    /// 
    public float ColumnPosition1
    {
      get { return columnPosition1_; }
      set {
        if(columnPosition1_ != value) {
          columnPosition1_ = value;
          UpdateDrawing = true;
        }
      }
    }

    /// <summary>
    /// The right-most position for which probability or results
    /// are displayed by the PDF.
    /// </summary>
    /// 
    public float ColumnPosition2
    {
      get { return columnPosition2_; }
      set {
        if(columnPosition2_ != value) {
          columnPosition2_ = value;
          UpdateDrawing = true;
        }
      }
    }

    /// <summary>
    /// True if the PDF has a valid probability distribution
    /// function, or if the PDF has valid results for display.
    /// </summary>
    /// 
    public bool ValidData
    {
      get {
        return validData_;
      }
      set {
        if(validData_ != value) {
          validData_ = value;
          UpdateDrawing = true;
        }
      }
    }

    /// <summary>
    /// The minimum value that the upper cursor can be drawn.
    /// </summary>
    /// 
    public float RangeMin
    {
      get {
        return rangeMin_;
      }
      set {
        rangeMin_ = value;
      }
    }

    /// <summary>
    /// The maximum value that the lower cursor can be drawn.
    /// </summary>
    /// 
    public float RangeMax
    {
      get {
        return rangeMax_;
      }
      set {
        rangeMax_ = value;
      }
    }

    float rangeMin_;
    float rangeMax_        = 100;
    bool  validData_       = true;

    /// <summary>
    /// The maximum accuracy available when determining the location
    /// of the current cursor. 
    /// </summary>
    /// 
    public float Precision
    {
      get {
        return precision_;
      }
    }

    // This is the "default" precision.
    //
    float precision_ = 100.0f;

    /// <summary>
    /// The difference in values between each step of the current cursor position.
    /// </summary>
    /// 
    public float Delta
    {
      get {
        return (RangeMax - RangeMin) / Precision;
      }
    }

    /// <summary>
    /// Given a <see langword="float"/>, return its (clamped) location.
    /// </summary>
    ///
    /// <param name="x">
    /// The relative location of a value given a certain range.
    /// </param>
    /// 
    public float ValueAtLocation(float x)
    {
      float result =  (x * (RangeMax - RangeMin)) / 
        (RelativeLocation(RangeMax) - RelativeLocation(RangeMin)) + RangeMin;
      return Math.Min(Math.Max(RangeMin, result), RangeMax);
    }

    /// <summary>
    /// The ratio of the height of the tick marks to the cursor's height.
    /// </summary>
    /// 
    public float TickScale
    {
      get { return tickScale_; }
    }

    public float TickHeight
    {
      get {
        float columnHeight = ColumnHeight;
        return columnHeight * TickScale; 
      }
    }

    float tickScale_ = 1.0f / 6.0f;

    #endregion

    #region Color Properties

    /// <summary>
    /// The color that the tick marks above the PDF will have.
    /// </summary>
    /// 
    public Color TickColor
    {
      get { return tickColor_; }
    }

    /// <summary>
    /// The color that the surface of the Posometer will have.
    /// </summary>
    /// 
    Color GlassColor
    {
      get { return glassColor_; }
    }

    /// <summary>
    /// The color of the PDF when it's between the upper and lower bounds.
    /// </summary>
    /// 
    public Color NeutralColor
    {
      get { return neutralColor_; }
      set { neutralColor_ = value; }
    }

    /// <summary>
    /// The default color of the NeutralColor.
    /// </summary>
    /// 
    public static Color DefaultNeutralColor
    {
      get { return Color.FromArgb(120, CustomColor.GlassBlue); }
    }

    /// <summary>
    /// The color of the PDF when valid data is between the upper and lower
    /// bounds.
    /// </summary>
    /// 
    public Color PassColor
    {
      get { return passColor_; }
      set { passColor_ = value; }
    }

    /// <summary>
    /// The default color of the PassColor.
    /// </summary>
    /// 
    public static Color DefaultPassColor
    {
      get { return CustomColor.Pass; }
    }

    /// <summary>
    /// The color of the PDF when valid data falls outside the upper and lower
    /// bounds.
    /// </summary>
    /// 
    public Color FailColor
    {
      get { return failColor_; }
      set { failColor_ = value; }
    }

    /// <summary>
    /// The default color value of the FailColor.
    /// </summary>
    /// 
    public static Color DefaultFailColor
    {
      get { return CustomColor.Fail; }
    }

    /// <summary>
    /// The color to highlight an active cursor.
    /// </summary>
    /// 
    public Color HiliteColor
    {
      get { return hiliteColor_; }
    }

    /// <summary>
    /// True if the enabled cursor is highlighted.
    /// </summary>
    /// 
    public bool HiliteCursor
    {
      get {
        return hiLiteCursor_;
      }
      set {
        hiLiteCursor_ = value;
      }
    }

    Color tickColor_        = CustomColor.LcdBlue;
    Color glassColor_       = Color.FromArgb(240, CustomColor.CoolGrey240);
    Color neutralColor_     = DefaultNeutralColor;
    Color passColor_        = DefaultPassColor;
    Color failColor_        = DefaultFailColor;
    Color hiliteColor_      = Color.FromArgb(20, CustomColor.ButtonYellow);
    bool hiLiteCursor_;
    #endregion Color Properties

    #region Cursor Properties

    /// <summary>
    /// The location that the cursors' center is offset from the
    /// column, in <see cref="Posometer"/>/s.
    /// </summary>
    /// 
    public PointF CursorCenterOffset {
      get { return cursorCenterOffset_; }
      set { cursorCenterOffset_ = value; }
    }
    PointF cursorCenterOffset_;

    #endregion Cursor-Related Properties

    #region Appearance Properties

    /// <summary>
    /// The maximum specular highlight depth of the Posometer.
    /// </summary>
    /// 
    public float BezelDepth {
      get { return bezelDepth_; }
      set {
        if(value != bezelDepth_ && value >= 0) {
          bezelDepth_ = value;
          UpdateDrawing = true;
        }
      }
    }
    float          bezelDepth_  = 3.0f;

    /// <summary>
    /// The angle, in degrees, of the specular highlight.
    /// </summary>
    /// 
    public float SpecularAngle {
      get { return specularAngle_; }
      set {
        if(value != specularAngle_ 
          && value >= 0 && value <= 360) {
          specularAngle_ = value;
          UpdateDrawing = true;
        }
      }
    }
    float          specularAngle_ = 55.0f;

    /// <summary>
    /// Determines whether the appearance of the Posometer is flat.
    /// </summary>
    /// 
    public bool Flatten {
      get {
        return flatten_;
      }
      set {
        if(flatten_ != value) {
          flatten_ = value;
          UpdateDrawing = true;
        }
      }
    }
    bool           flatten_;

    #endregion Appearance Properties
    
    #region State Properties

    /// <summary>
    /// True if the Posometer elements are enabled.
    /// </summary>
    /// 
    public bool Enabled {
      get {
        return enabled_;
      }
      set {
        if(enabled_ != value) {
          enabled_ = value;
          UpdateDrawing = true;
        }
      }
    }
    bool           enabled_ = true;

    /// <summary>
    /// The rectangle we should draw the Posometer in.
    /// </summary>
    /// 
    public Rectangle DrawingRect {
      get {
        return drawingRect_;
      }
      set {
        if(value != drawingRect_) {
          drawingRect_ = value;
          UpdateDrawing = true;
        }
      }
    }
    Rectangle      drawingRect_;
    
    #endregion State Properties

    #region Derived Properties

    Bitmap Cursor {
      get { return cursor_; }
      set { cursor_ = value; }
    }
    Bitmap         cursor_;
    int            cursorHeight_;
    int            cursorWidth_;

    float ZeroOffset {
      get { return CursorCenterOffset.X + (CursorWidth / 2.0f); }
    }

    float RelativeValue(float x) {
      float tmp1 = x - RangeMin;
      float tmp2 = RangeMax - RangeMin;
      if(tmp2 < 0) {
        tmp2 *= -1.0f;
        tmp1 *= -1.0f;
      }
      return Math.Min(Math.Max(0, tmp1), tmp2) / tmp2;
    }
    float RelativeLocation(float v) {
      return RelativeValue(v) * (DrawingRect.Width - 2 * ZeroOffset) + ZeroOffset;
    }
    RectangleF CursorRect(float v) {
      RectangleF pathBounds = GetSketch(1).path.GetBounds();
      PointF cc = CursorCenter;
      float x = RelativeLocation(v) - cc.X;
      float y = pathBounds.Y + pathBounds.Height / 2.0f - cc.Y;
      return new RectangleF(x, y, CursorWidth, CursorHeight);
    }
    RectangleF CursorMinRect {
      get { return CursorRect(MinCursorValue); }
    }
    RectangleF CursorMaxRect {
      get { return CursorRect(MaxCursorValue); }
    }
    PointF CursorCenter {
      get { return new PointF(
        CursorWidth / 2.0f + CursorCenterOffset.X,
        CursorHeight / 2.0f + CursorCenterOffset.Y); 
      }
    }

    /// <summary>
    /// This is the height of the image if not a bitmap, otherwise
    /// the value from the property.
    /// </summary>
    /// 
    public int CursorHeight {
      get {
        return (Cursor == null ? cursorHeight_ : Cursor.Height); 
      }
      set {
        cursorHeight_ = value; 
      }
    }

    /// <summary>
    /// This is the width of the image if not a bitmap, otherwise
    /// the value from the property.
    /// </summary>
    /// 
    public int CursorWidth {
      get {
        return (Cursor == null ? cursorWidth_ : Cursor.Width); 
      }
      set {
        cursorWidth_ = value; 
      }
    }

    /// <summary>
    /// The current value of the minimum cursor.
    /// </summary>
    /// 
    float MinCursorValue_;
    /// <summary>
    /// The current value of the maximum cursor.
    /// </summary>
    /// 
    float MaxCursorValue_;
    #endregion Derived Properties

    #region Flags

    public bool UpdateDrawing {
      get {
        return updateDrawing_;
      }
      set {
        updateDrawing_  = value;
      }
    }
    bool           updateDrawing_ = false;
    #endregion Flags

    #region Utilities
    private void AddSketch()
    {
      BarSketch sketch = new BarSketch();
      allSketchs_.Add(sketch);
      sketch.position = allSketchs_.Count;
      UpdateDrawing = true;
    }

    private BarSketch GetSketch(int position)
    {
      foreach (BarSketch sketch in allSketchs_) {
        if (sketch.position == position) {
          return sketch;
        }
      }

      return new BarSketch();
    }
    #endregion Utilities

    #region Mouse Handling
    /// <summary>
    /// Given a mouse location, update the position of the cursor that is closest.
    /// </summary>
    /// 
    /// <param name="x">
    /// The location from which to determine which cursor to update.
    /// </param>
    /// 
    public void UpdateValueToPoint(int x)
    {
      float value = ValueAtLocation(x - ZeroOffset);

      // Update the cursor closest to the location.
      //
      if(Math.Abs(value - MinCursorValue) <= Math.Abs(value - MaxCursorValue)) {
        MinCursorValue = value;
      } else {
        MaxCursorValue = value;
      }
    }

    /// <summary>
    /// Given a mouse location, update the position of the currently tracking 
    /// cursor.
    /// </summary>
    /// 
    /// <param name="x">
    /// The location from which to determine which cursor to update.
    /// </param>
    /// 
    public void UpdateTrackingValues(int x)
    {
      float xVal = ValueAtLocation(x + hitOffset_);
      if (TrackingMin) {
        MinCursorValue = xVal;
      } else if (TrackingMax) {
        MaxCursorValue = xVal;
      }
    }

    /// <summary>
    /// True if the mouse is currently holding down the button,
    /// and if the cursor is moving.
    /// </summary>
    /// 
    public bool Tracking {
      get {
        return (trackingMin_ || trackingMax_);
      }
    }

    /// <summary>
    /// True if the mouse is currently holding down the button on
    /// the minimum cursor, and if the cursor is moving.
    /// </summary>
    /// 
    public bool TrackingMin {
      get {
        return trackingMin_;
      }
    }

    /// <summary>
    /// True if the mouse is currently holding down the button on
    /// the maximum cursor, and if the cursor is moving.
    /// </summary>
    /// 
    public bool TrackingMax {
      get {
        return trackingMax_;
      }
    }

    /// <summary>
    /// Start tracking the cursor specified by its (passed) point.
    /// </summary>
    /// 
    /// <param name="pt">
    /// A point somehow related to the determination of which cursor to track.
    /// </param>
    /// 
    public void StartTracking(Point pt)
    {
      Region minRegion = CursorMinRegion;
      Region maxRegion = CursorMaxRegion;
      if(minRegion.IsVisible(pt)) {
        hitOffset_ = CursorMinRect.X - pt.X;
        trackingMin_ = true;
      } else 
      if(maxRegion.IsVisible(pt)) {
        hitOffset_ = CursorMaxRect.X - pt.X;
        trackingMax_ = true;
      }
      minRegion.Dispose();
      maxRegion.Dispose();
    }

    /// <summary>
    /// Stop tracking both cursors.
    /// </summary>
    /// 
    public void StopTracking()
    {
      hitOffset_   = 0f;
      trackingMin_ = false;
      trackingMax_ = false;
    }

    public bool IsHit(Point p)
    {
      using (Region minRegion = CursorMinRegion)
      using (Region maxRegion = CursorMaxRegion) {
        return minRegion.IsVisible(p) || maxRegion.IsVisible(p);
      }
    }

    public Region CursorMinRegion {
      get { 
        using (GraphicsPath path = new GraphicsPath()) {
          path.AddRectangle(CursorMinRect);
          return new Region(path);
        }
      }
    }
    public Region CursorMaxRegion {
      get { 
        using (GraphicsPath path = new GraphicsPath()) {
          path.AddRectangle(CursorMaxRect);
          return new Region(path);
        }
      }
    }

    /// <summary>
    /// The offset from the left edge of the tracked cursor to the point
    /// where it was grabbed.
    /// </summary>
    /// 
    float hitOffset_;
    bool  trackingMin_;
    bool  trackingMax_;
    #endregion Mouse Handling

    #region Drawing

    /// <summary>
    /// This bitmap contains the Posometer without the surface finish on it.
    /// </summary>
    /// 
    Bitmap Image {
      get { return image_; }
      set { image_ = value; }
    }
    Bitmap         image_;

    List<BarSketch> allSketchs_ = new List<BarSketch>();
    class BarSketch : IDisposable
    {
      public GraphicsPath path;
      public PointF       focus;
      public Region       region;
      public Region       ulRegion;
      public int          position;
      public RectangleF   columnBounds;
      public GraphicsPath columnPath;
      public Rectangle    gaussRect;
      public Bitmap       image;
      
      public void Dispose()
      {
        if(null != path) {
          path.Dispose();
        }
        
        if(null != region) {
          region.Dispose();
        }
        
        if(null != ulRegion) {
          ulRegion.Dispose();
        }
        
        if(null != columnPath) {
          columnPath.Dispose();
        }

        if(null != image) {
          image.Dispose();
        }
        GC.SuppressFinalize(this);
      }
    }
    static PointF ComputeFocus(float depth, RectangleF rect)
    {
      float xFocus = 1 - ((2*depth + 1) / rect.Width);
      float yFocus = 1 - ((2*depth + 1) / rect.Height);
      return new PointF(xFocus, yFocus);
    }

    static GraphicsPath ComputeClipPath(RectangleF r)
    {
      float clipSize = Math.Min(r.Width, r.Height) / 2.0f;
      PointF [] clip = new PointF [] {
        new PointF(0, 0),
        new PointF(r.Width, 0),
        new PointF(r.Width < r.Height ? clipSize : r.Width - clipSize, 
                   r.Width < r.Height ? clipSize : r.Height - clipSize),
        new PointF(r.Width < r.Height ? r.Width - clipSize : clipSize, 
                   r.Width < r.Height ? r.Height - clipSize : clipSize),
        new PointF(0, r.Height)
      };

      Matrix tm = new Matrix();
      tm.Translate(r.X, r.Y);
      tm.TransformPoints(clip);
      tm.Dispose();
      
      byte [] types = new byte [] {
        (byte) PathPointType.Line,
        (byte) PathPointType.Line,
        (byte) PathPointType.Line,
        (byte) PathPointType.Line,
        (byte) PathPointType.Line,
      };

      return new GraphicsPath(clip, types);
    }

    /// <summary>
    /// Computer the general parameters of the Gaussian bar.
    /// </summary>
    /// 
    private void ComputeAllSketchs()
    {
      if(0 == this.DrawingRect.Width || 0 == this.DrawingRect.Height) {
        return;
      }

      foreach (BarSketch sketch in allSketchs_)
      {
        ComputeSketch(sketch);
      }
    }
    private BarSketch ComputeSketch(BarSketch sketch)
    {
      if(0 == this.DrawingRect.Width || 0 == this.DrawingRect.Height) {
        return sketch;
      }
        

        if(null != sketch.path) {
          sketch.path.Dispose();
        }
        sketch.path        = new GraphicsPath();

        float columnWidth  = this.DrawingRect.Width;

        // Compute the column's height and cap
        //
        float columnHeight = CursorHeight * ColumnScale;
        float tickHeight   = columnHeight * TickScale;

        // Define the points for one tick mark.
        //
        PointF[] tick = new PointF[]{
      new PointF(0, 0), 
      new PointF(0, -tickHeight), 
      new PointF(tickHeight, -tickHeight), 
      new PointF(tickHeight, 0)
    };

        // Define the points for the column.
        //
        PointF[] column = new PointF[]{
      new PointF(columnWidth, 0), 
      new PointF(columnWidth, columnHeight), 
      new PointF(0, columnHeight), 
      new PointF(0, 0)
    };

        // Compute the size of the spacings between ticks.
        //
        float delta = (RelativeLocation(RangeMax) - RelativeLocation(RangeMin)) / (Ticks - 1);

        // Define a matrix to move the points around.
        //
        Matrix tm = new Matrix();
        tm.Translate(ZeroOffset - (tickHeight / 2.0f), 0);

        for(int i = 0; i < Ticks; i++) {
          tm.TransformPoints(tick);
          sketch.path.AddLines(tick);
          tm.Reset();
          tm.Translate(delta, 0);
        }

        sketch.path.AddLines(column);
        sketch.path.CloseFigure();


        // Move the column up/down as necessary to leave room below
        // it for the value(s) of the gauge.
        //
        tm.Reset();
        tm.Translate(0, (DrawingRect.Height - sketch.path.GetBounds().Height) / 2.0f);
        sketch.path.Transform(tm);
        tm.Dispose();
        sketch.columnBounds = sketch.path.GetBounds();

        // Compute the bounds of the graduated lens bezel effect.  
        //
        sketch.columnBounds.Y += tickHeight;
        sketch.columnBounds.Height -= tickHeight - 1;

        // Compute the focus point of the graduated lens effect.
        //
        sketch.focus = ComputeFocus(sketch.columnBounds.Height / 2.5f, sketch.columnBounds);

        // Define the region over which we know we'll be clipping the 
        // graduated lens effect.
        //
        if(null != sketch.region) {
          sketch.region.Dispose();
        }
        sketch.region = new Region(sketch.path);

        // Compute/Define the clip areas for the bottom-right and the top-left
        // of the column.
        //
        if(null != sketch.columnPath) {
          sketch.columnPath.Dispose();
        }
        sketch.columnPath = new GraphicsPath();
        sketch.columnPath.AddRectangle(sketch.columnBounds);
        sketch.columnPath.CloseFigure();

        GraphicsPath ulPath = ComputeClipPath(sketch.columnBounds);

        if(null != sketch.ulRegion) {
          sketch.ulRegion.Dispose();
        }
        sketch.ulRegion = new Region(ulPath);
        ulPath.Dispose();

        // Compute the bounds, then reduce for the Gaussian blur 
        // used for the surface finish.
        //
        RectangleF cb = sketch.columnBounds;
        RectangleF ir = RectangleF.Inflate(cb, -1.5f, -1.5f);
        sketch.gaussRect = new Rectangle((int) ir.X, (int) ir.Y, (int) ir.Width, (int) ir.Height);

        // Set the bitmaps to the size required by this Posometer.
        //
        if(null != sketch.image) {
          sketch.image.Dispose();
        }
        sketch.image = new Bitmap(DrawingRect.Width, DrawingRect.Height, PixelFormat.Format32bppArgb);
        return sketch;
    }

    private void DrawCursorAndFill()
    {
      BarSketch sketch = GetSketch(1);
      // We work on an intermediate image to avoid "tearing" the column
      // drawn.
      //
      if(null != Image) {
        Image.Dispose();
      }
      Image = (Bitmap) sketch.image.Clone();

      using (Graphics cg = Graphics.FromImage(Image)) {
        GraphicsState state = cg.Save();

        cg.SmoothingMode     = SmoothingMode.AntiAlias;
        cg.PixelOffsetMode   = PixelOffsetMode.HighQuality;

        DrawFill(cg);

        if(true == ShowCursors) {
          DrawCursor(cg);

          if(true == Enabled) {
            DrawHiliteCursor(cg);
          }
        }
        cg.Restore(state);
      }
    }
    private void DrawHiliteCursor(Graphics g)
    {
      if(true == HiliteCursor) {
        using (Brush b = new SolidBrush(HiliteColor)) {
          g.FillRectangle(b, CursorMinRect);
          g.FillRectangle(b, CursorMaxRect);
        }
      }
    }
    private void DrawCursor(Graphics g)
    {
      if(null != Cursor) {
        g.DrawImage(Cursor, CursorMinRect);
        g.DrawImage(Cursor, CursorMaxRect);
      } else {
        using (Pen p = new Pen(Color.Black, 3)) {
          BarSketch sketch = GetSketch(1);
          RectangleF columnRect = sketch.columnBounds;
          float minValue = RelativeLocation(MinCursorValue);
          float maxValue = RelativeLocation(MaxCursorValue);
          float y = columnRect.Y;
          float height = columnRect.Height;

          g.DrawLine(p, minValue, y,  minValue, y + height);
          g.DrawLine(p, maxValue, y,  maxValue, y + height);
        }
      }
    }

    private void DrawFill(Graphics g)
    {
      BarSketch sketch = GetSketch(1);
      float value1 =  RelativeLocation(ValidData ? ColumnPosition1 : RangeMin);
      float value2 =  RelativeLocation(ValidData ? ColumnPosition2 : RangeMin);

      // Determine the color of the fill: the fail color when either
      // position lies outside the cursors, otherwise the pass color.
      bool drawingPassColor = ColumnPosition1 < MinCursorValue || 
                              ColumnPosition1 > MaxCursorValue ||
                              ColumnPosition2 < MinCursorValue || 
                              ColumnPosition2 > MaxCursorValue;
      Color failColor = Enabled ? FailColor : Color.Gray;
      Color passColor = Enabled ? PassColor : Color.Gray;

      Color holderColor  = Color.FromArgb(165, 
        ( false == ValidData ) ? DefaultFailColor : 
                  ( drawingPassColor ? failColor : passColor));
      Color outsideColor = Color.FromArgb(65, 
        ( false == ValidData ) ? DefaultFailColor : 
                    ( drawingPassColor ? failColor : passColor));
      Color insideColor    = Color.FromArgb(255, 
        ( false == ValidData ) ? DefaultFailColor : 
                    ( drawingPassColor ? failColor : passColor));

      RectangleF columnRect = sketch.columnBounds;

      // Make sure position 1 is less than position 2.
      //
      float pos        = value1;
      float pos2       = value2;
      // y is the top of the bubble.
      //
      float y          = columnRect.Y + TickHeight - 2.0f;
      // dia is the height of the bubble
      //
      float dia        = columnRect.Height - TickHeight;
      // length is the width of the fill
      // 
      float length     = value2 - value1;
      float cleanup    = columnRect.Height - TickHeight;
      if(value1 > value2) {
        pos      = value2;
        pos2     = value1;
        length   = value1 - value2;
      }
      
      if(true == ShowBubbles && true == ValidData) {
        float ra = cleanup;
        RectangleF r1 = new RectangleF(pos - ra, y, 2.0f * ra, cleanup );
        RectangleF r2 = new RectangleF(pos2 - ra, y, 2.0f * ra, cleanup );

        GraphicsPath circlePath = new GraphicsPath();
        circlePath.AddEllipse(r1);
        using (PathGradientBrush brush1 = new PathGradientBrush(circlePath)) {
          brush1.SetSigmaBellShape(1.0f);
          brush1.CenterColor     = length != 0 ? holderColor : insideColor;
          brush1.SurroundColors  = new Color [] { outsideColor };
          g.FillEllipse(brush1, r1);
        }
        circlePath.Dispose();

        if(length != 0) {
          GraphicsPath circlePath2 = new GraphicsPath();
          circlePath2.AddEllipse(r2);
          using (PathGradientBrush brush2 = new PathGradientBrush(circlePath2)) {
            brush2.SetSigmaBellShape(1.0f);
            brush2.CenterColor     = holderColor;
            brush2.SurroundColors  = new Color [] { outsideColor };
            g.FillEllipse(brush2, r2);
          }
          circlePath2.Dispose();
        }
        
        using (Pen pen = new Pen(Color.Gray, 2.0f)) {
          g.DrawLine(pen, pos, y, pos, y + dia);
          if(length != 0) {
            g.DrawLine(pen, pos2, y, pos2, y + dia);
          }
        }
      }

      if(true == FillCenter) {
        using(SolidBrush sBrush = new SolidBrush(holderColor)) {
          RectangleF r = new RectangleF(pos, y, length, dia);
          g.FillRectangle(sBrush, r);
        }
      }
    }

    private void DrawBar()
    {
      // Compute the color of the foreground, which is
      // a slightly different color than the glass.
      //
      Color foreground = ColorSpaceConversion.ModifyLuminance(GlassColor, 0.95f);
      Color edgeColor  = ColorSpaceConversion.ModifyLuminance(GlassColor,
        ( Flatten || false == Enabled ) ? 0.80f : 0.30f);

      Color centerColor = Color.White;
      BarSketch sketch = GetSketch(1);

      using (Graphics bg = Graphics.FromImage(sketch.image)) {
        GraphicsState state = bg.Save();

        bg.SmoothingMode   = SmoothingMode.AntiAlias;
        bg.PixelOffsetMode = PixelOffsetMode.HighQuality;

        // Draw each of the tick marks and color the column.
        //
        using (Brush tickBrush = new SolidBrush(TickColor)) {
          bg.FillPath(tickBrush, sketch.path);
        }

        using (PathGradientBrush pgb = new PathGradientBrush(sketch.columnPath)) {

          pgb.SurroundColors  = new Color [] { edgeColor };
          pgb.CenterColor     = centerColor;
          pgb.FocusScales     = sketch.focus;
          bg.FillPath(pgb, sketch.columnPath);
        }

        using (PathGradientBrush pgb = new PathGradientBrush(sketch.columnPath)) {
        
          pgb.SurroundColors  = new Color [] { foreground };
          pgb.CenterColor     = centerColor;
          pgb.FocusScales     = sketch.focus;
          bg.Clip             = sketch.ulRegion;
          bg.FillPath(pgb, sketch.columnPath);
        }

        // Apply the surface finish.
        //
        ImageEffects.ApplyGaussian(sketch.image, sketch.gaussRect);

        bg.Restore(state);
      }
    }

    /// <summary>
    /// Draws the Posometer into the display, clipping the drawing so
    /// that it lies within the clipRectangle passed in (presumably the
    /// paint method's `clipRectangle' argument).
    /// </summary>
    /// 
    /// <param name="g">
    /// The <see cref="Graphics"/> object to draw into.
    /// </param>
    /// 
    /// <param name="clipRectangle">
    /// The <see langword="Rectangle"/> that we're limiting ourselves to
    /// draw within.
    /// </param>
    /// 

    public void Draw(Graphics g, Rectangle clipRectangle)
    {
      if(DrawingRect.Width <= 0 || DrawingRect.Height <= 0) {
        return;
      }

      if(UpdateDrawing) {
        ComputeAllSketchs();
        DrawBar();
        UpdateDrawing = false;
      }

      // Compute the intersection of the visible region and the drawing rectangle.
      //
      Rectangle drawingImageRect = Rectangle.Intersect(clipRectangle, DrawingRect);
      
      // Convert the computed rectangle from drawing coordinates to 
      // bitmap coordinates
      //
      Rectangle sourceRect = drawingImageRect;
      sourceRect.Offset(-DrawingRect.X, -DrawingRect.Y);

      DrawCursorAndFill();

      if(null != g) {
        g.DrawImage(Image, drawingImageRect, sourceRect, GraphicsUnit.Pixel);
      }
    }
    #endregion Drawing
  } // end Posometer
} // end namespace Cognex.Windows.Forms
