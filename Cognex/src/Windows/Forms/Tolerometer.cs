using System;
using Cognex.Checker.SDK.Utilities.Mathematics;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Cognex.Windows.Forms
{
    using Mathematics;

	/// <summary>
	/// Draws a tolerance bar with minimum and maximum cursors and a pass/fail level.
	/// </summary>
    internal class Tolerometer : IDisposable
	{
        #region Constructor

        public Tolerometer(Bitmap cursor)
		{
            this.Cursor = cursor;
            this.AddSketch();
		}

		public Tolerometer(Bitmap cursor, float columnScale) 
		{
            this.Cursor = cursor;
            this.columnScale_ = columnScale;
            this.AddSketch();
		}

        /// <summary>
        /// Disposes the cursor bitmap and all sketches.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            if (this.Cursor != null)
            {
                this.Cursor.Dispose();
            }
            foreach (Tolerometer.BarSketch sketch in allSketchs_)
            {
                sketch.Dispose();
            }
            this.Image = null;
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Tolerometer Bar Properties

        public bool ShowCursors
        {
            get { return showCursors_; }
            set { showCursors_ = value; }
        }

        /// <summary>
        /// Gets the ColumnScale, which is the size of the bar
        /// relative to the size of the cursor
        /// This is specified in constructor.
        /// </summary>
        public float ColumnScale
        {
            get { return columnScale_; }
        }

        /// <summary>
        /// Gets the height of the bar.
        /// </summary>
        public float ColumnHeight
        {
            get { return Cursor.Height * ColumnScale; }
        }

        /// <summary>
        /// Gets and sets the number of ticks along the bar
        /// </summary>
        public int Ticks
        {
            get { return ticks_; }
            set
            {
                if (ticks_ != value && value >= 0)
                {
                    ticks_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Gets and sets the minimum level of the cursor
        /// </summary>
        public float MinCursorValue
        {
            get { return MinCursorValue_; }
            set
            {
                float newValue = XMath.Clamp(value, RangeMin, RangeMax - Delta);
                if (MinCursorValue_ != newValue)
                {
                    MinCursorValue_ = newValue;
                    MaxCursorValue = Math.Max(MaxCursorValue, MinCursorValue + Delta);
                }
            }
        }

        /// <summary>
        /// Gets and sets the maximum level of the cursors
        /// </summary>
        public float MaxCursorValue
        {
            get { return MaxCursorValue_; }
            set
            {
                float newValue = XMath.Clamp(value, RangeMin + Delta, RangeMax);
                if (MaxCursorValue_ != newValue)
                {
                    MaxCursorValue_ = newValue;
                    MinCursorValue = Math.Min(MinCursorValue, MaxCursorValue - Delta);
                }
            }
        }

        /// <summary>
        /// Gets and sets the column level
        /// </summary>
        public float ColumnLevel
        {
            get { return columnLevel_; }
            set
            {
                if (columnLevel_ != value)
                {
                    columnLevel_ = value;
                }
            }
        }

        /// <summary>
        /// Get and sets the minimum value of the range
        /// </summary>
        public float RangeMin
        {
            get { return rangeMin_; }
            set { rangeMin_ = value; }
        }

        /// <summary>
        /// Get and sets the maximum value of the range
        /// </summary>
        public float RangeMax
        {
            get { return rangeMax_; }
            set { rangeMax_ = value; }
        }

        /// <summary>
        /// The number of steps in the range
        /// </summary>
        public float Precision
        {
            get { return precision_; }
        }

        /// <summary>
        /// The size of the steps in the range
        /// </summary>
        public float Delta
        {
            get { return (this.RangeMax - this.RangeMin) / this.Precision; }
        }

        /// <summary>
        /// Converts a location to a value in the range
        /// </summary>
        /// <param name="x">A location value</param>
        /// <returns>A range value</returns>
        public float ValueAtLocation(float x)
        {
            float value = x * (this.RangeMax - this.RangeMin) / (this.RelativeLocation(this.RangeMax) - this.RelativeLocation(this.RangeMin)) + this.RangeMin;
            return Math.Min(Math.Max(this.RangeMin, value), this.RangeMax);
        }

        /// <summary>
        /// Gets the ratio of the bars tick size to the bars height
        /// </summary>
        public float TickScale
        {
            get { return tickScale_; }
        }

        /// <summary>
        /// Gets the height of the bars ticks
        /// </summary>
        public float TickHeight
        {
            get { return this.ColumnHeight * this.TickScale; }
        }

        /// <summary>
        /// Gets the bars tick color
        /// </summary>
        public Color TickColor
        {
            get { return tickColor_; }
        }

        /// <summary>
        /// Gets and sets the pass color for the bar
        /// </summary>
        public Color PassColor
        {
            get { return passColor_; }
            set { passColor_ = value; }
        }

        /// <summary>
        /// Gets and sets the fail color for the bar
        /// </summary>
        public Color FailColor
        {
            get { return failColor_; }
            set { failColor_ = value; }
        }

        /// <summary>
        /// Gets the hilite color for the bar
        /// </summary>
        public Color HiliteColor
        {
            get { return hiliteColor_; }
        }

        /// <summary>
        /// Gets and sets whether to hilite the cursor
        /// </summary>
        public bool HiliteCursor
        {
            get { return hiLiteCursor_; }
            set { hiLiteCursor_ = value; }
        }

        /// <summary>
        /// Gets or sets the offset for the cursor's center
        /// </summary>
        public PointF CursorCenterOffset
        {
            get { return cursorCenterOffset_; }
            set { cursorCenterOffset_ = value; }
        }

        /// <summary>
        /// Gets or sets the bevel depth
        /// </summary>
        public float BezelDepth
        {
            get { return bezelDepth_; }
            set
            {
                if (value != bezelDepth_ && value >= 0)
                {
                    bezelDepth_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the specular angle
        /// </summary>
        public float SpecularAngle
        {
            get { return specularAngle_; }
            set
            {
                if (value != specularAngle_ && value >= 0 && value <= 360)
                {
                    specularAngle_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Gets and sets whether to flatten the bevel and specular color
        /// </summary>
        public bool Flatten
        {
            get { return flatten_; }
            set
            {
                if (flatten_ != value)
                {
                    flatten_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the bar is enabled; a disabled bar is drawn in grayscale.
        /// </summary>
        public bool Enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ != value)
                {
                    enabled_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Gets and sets the drawing rectangle
        /// </summary>
        public Rectangle DrawingRect
        {
            get { return drawingRect_; }
            set
            {
                if (value != drawingRect_)
                {
                    drawingRect_ = value;
                    UpdateDrawing = true;
                }
            } 
        }

        /// <summary>
        /// Gets or sets the cursor
        /// </summary>
        public Bitmap Cursor
		{
			get { return cursor_; }
			set
			{
                cursor_ = value;
			}
		}

        /// <summary>
        /// Gets the offset of zero level
        /// </summary>
        private float ZeroOffset
        {
            get { return (this.CursorCenterOffset.X + (this.Cursor.Width / 2f)); }
        }

        /// <summary>
        /// Determine the relative location of a value in the range
        /// </summary>
        /// <param name="x">x value</param>
        /// <returns>The relative location</returns>
        private float RelativeValue(float x)
        {
            float xPrime = x - this.RangeMin;
            float maxPrime = this.RangeMax - this.RangeMin;
            if (maxPrime < 0)
            {
                maxPrime *= -1;
                xPrime *= -1;
            }
            return Math.Min(Math.Max(0, xPrime), maxPrime) / maxPrime;
        }

        /// <summary>
        /// Gets the location of a value
        /// </summary>
        /// <param name="v">The value</param>
        /// <returns>The location in pixels</returns>
        private float RelativeLocation(float v)
        {
            return this.RelativeValue(v) * (this.DrawingRect.Width - (2 * this.ZeroOffset)) + this.ZeroOffset;
        }

        /// <summary>
        /// Gets the rectangle of the cursor placed at value v
        /// </summary>
        /// <param name="v">The relative position of the cursor</param>
        /// <returns>The rectangle of the cursor</returns>
        private RectangleF CursorRect(float v)
        {
            RectangleF column = this.GetSketch(1).path.GetBounds();
            PointF ptCenter = this.CursorCenter;
            float x = this.RelativeLocation(v) - ptCenter.X;
            float y = column.Y + column.Height / 2 - ptCenter.Y;
            return new RectangleF(x, y, this.Cursor.Width, this.Cursor.Height);
        }

        /// <summary>
        /// Gets the positions of the minimum cursor
        /// </summary>
        private RectangleF CursorMinRect
        {
            get { return this.CursorRect(this.MinCursorValue); }
        }

        /// <summary>
        /// Gets the position of the maximum cursor
        /// </summary>
        private RectangleF CursorMaxRect
        {
            get { return this.CursorRect(this.MaxCursorValue); }
        }

        /// <summary>
        /// Gets the center of the cursor
        /// </summary>
        private PointF CursorCenter
        {
            get { return new PointF(this.Cursor.Width / 2f + this.CursorCenterOffset.X, this.Cursor.Height / 2f + this.CursorCenterOffset.Y); }
        }

        /// <summary>
        /// Gets and sets whether to update the image
        /// </summary>
        private bool UpdateDrawing
        {
            get { return this.updateDrawing_; }
            set { this.updateDrawing_ = value; }
        }

        /// <summary>
        /// Add a new Sketch to the list, next free place
        /// </summary>
        private void AddSketch()
        {
            Tolerometer.BarSketch sketch = new Tolerometer.BarSketch();
            allSketchs_.Add(sketch);
            sketch.position = allSketchs_.Count;
            UpdateDrawing = true;
        }

        /// <summary>
        /// Find a Sketch in the list by position
        /// </summary>
        /// <param name="position">the wanted position</param>
        /// <returns>the Sketch at 'position'</returns>
        private Tolerometer.BarSketch GetSketch(int position)
        {
            foreach(Tolerometer.BarSketch sketch in allSketchs_)
            {
                if (position == sketch.position)
                    return sketch;
            }
            return new BarSketch();
        }

        #endregion

        #region Tracking Cursor

        /// <summary>
        /// Move the cursor nearest to the mouse to the mouse location
        /// </summary>
        /// <param name="x">The mouse location</param>
        public void UpdateValueToPoint(int x)
        {
            // Find which value is closest to the mouse
            float value = this.ValueAtLocation(x - this.ZeroOffset);
            if (Math.Abs(value - this.MinCursorValue) <= Math.Abs(value - this.MaxCursorValue))
            {
                this.MinCursorValue = value;
            }
            else
            {
                this.MaxCursorValue = value;
            }
        }

        /// <summary>
        /// Updates the value of the cursor being tracked
        /// </summary>
        /// <param name="x">The mouse location</param>
        public void UpdateTrackingValues(int x)
        {
            float value = this.ValueAtLocation(x + this.hitOffset_);
            if (this.TrackingMin)
            {
                this.MinCursorValue = value;
            }
            else if (this.TrackingMax)
            {
                this.MaxCursorValue = value;
            }
        }

        /// <summary>
        /// Gets whether this cursor is being dragged or not
        /// </summary>
        public bool Tracking
        {
            get { return this.trackingMin_ || this.trackingMax_; }
        }

        /// <summary>
        /// Gets whether the minimum cursor is being tracked
        /// </summary>
        public bool TrackingMin
        {
            get { return this.trackingMin_; }
        }

        /// <summary>
        /// Gets whether the maximum cursor is being tracked
        /// </summary>
        public bool TrackingMax
        {
            get { return this.trackingMax_; }
        }

        /// <summary>
        /// Start tracking the cursor under the point pt
        /// </summary>
        /// <param name="pt">The point of the mouse</param>
        public void StartTracking(Point pt)
        {
            using (Region minRegion = this.CursorMinRegion)
            using (Region maxRegion = this.CursorMaxRegion)
            {
                if (minRegion.IsVisible(pt))
                {
                    this.hitOffset_ = this.CursorMinRect.X - pt.X;
                    this.trackingMin_ = true;
                }
                else if (maxRegion.IsVisible(pt))
                {
                    this.hitOffset_ = this.CursorMaxRect.X - pt.X;
                    this.trackingMax_ = true;
                }
            }
        }

        /// <summary>
        /// Stop tracking
        /// </summary>
        public void StopTracking()
        {
            this.hitOffset_ = 0;
            this.trackingMin_ = false;
            this.trackingMax_ = false;
        }

        /// <summary>
        /// Determine if pt hit the minimum cursor or maximum cursor
        /// </summary>
        /// <param name="p">The hit test point</param>
        /// <returns>True if the point hit a cursor</returns>
        public bool IsHit(Point p)
        {
            using (Region minRegion = this.CursorMinRegion)
            using (Region maxRegion = this.CursorMaxRegion)
            {
                return minRegion.IsVisible(p) ||
                maxRegion.IsVisible(p);
            }
        }

        /// <summary>
        /// Gets the region of the minimum cursor
        /// </summary>
        public Region CursorMinRegion
        {
            get
            {
                using (GraphicsPath p = new GraphicsPath())
                {
                    p.AddRectangle(this.CursorMinRect);
                    return new Region(p);
                }
            }
        }

        /// <summary>
        /// Gets the region of the maximum cursor
        /// </summary>
        public Region CursorMaxRegion
        {
            get
            {
                using (GraphicsPath p = new GraphicsPath())
                {
                    p.AddRectangle(this.CursorMaxRect);
                    return new Region(p);
                }
            }
        }

        #endregion

        #region Column Drawing

        /// <summary>
        /// Gets/sets the bezelized bitmap of the column control
        /// </summary>
        private Bitmap Image
        {
            get { return image_; }
            set
            {
                if (image_ != null)
                {
                    image_.Dispose();
                }
                image_ = value;
            }
        }

        private static PointF ComputeFocus(float depth, RectangleF rect)
        {
            float focusX = 1.0f - (2 * depth + 1) / rect.Width;
            float focusY = 1.0f - (2 * depth + 1) / rect.Height;
            return (new PointF(focusX, focusY));
        }

        private static GraphicsPath ComputeClipPath(RectangleF r)
        {
            // Inset in from corners if aspect isn't square
            float inset = Math.Min(r.Width, r.Height) / 2;
            // Create points for corners of drawing rectangle.
            PointF[] points = {
				new PointF(0, 0), 						// A
				new PointF(r.Width, 0), // B
				new PointF(r.Width < r.Height ? inset : r.Width - inset, r.Width < r.Height ? inset : r.Height - inset), // C
				new PointF(r.Width < r.Height ? r.Width - inset : inset, r.Width < r.Height ? r.Height - inset : inset), // D
				new PointF(0, r.Height) // E
			};
            // Translate points to drawing rectangle position.
            using (Matrix m = new Matrix())
            {
                m.Translate(r.X, r.Y);
                m.TransformPoints(points);
            }
            byte[] types = { (byte)PathPointType.Line, (byte)PathPointType.Line,
                    (byte)PathPointType.Line, (byte)PathPointType.Line, (byte)PathPointType.Line };
            return new GraphicsPath(points, types);
        }

        /// <summary>
        /// Computes a path that will be used to draw ticks 
        /// as well as to create the clip region.
        /// </summary>
        private void ComputeAllSketchs()
        {
            if ((DrawingRect.Width == 0) || (DrawingRect.Height == 0))
                return;
            foreach (Tolerometer.BarSketch sketch in allSketchs_)
            {
                this.ComputeSketch(sketch);
            }
        }

        /// <summary>
        /// Computes a path that will be used to draw ticks 
        /// as well as to create the clip region.
        /// </summary>
        private Tolerometer.BarSketch ComputeSketch(Tolerometer.BarSketch sketch)
        {
            if ((DrawingRect.Width == 0) || (DrawingRect.Height == 0))
                return sketch;
            if (sketch.path != null)
            {
                sketch.path.Dispose();
            }
            sketch.path = new GraphicsPath();
            float width = DrawingRect.Width;
            float columnHeight = this.Cursor.Height * this.ColumnScale;
            float tickHeight = columnHeight * this.TickScale;
            PointF[] tick = {
				new PointF(0, 0), 
				new PointF(0, -tickHeight), 
				new PointF(tickHeight, -tickHeight), 
				new PointF(tickHeight, 0),
			};
            PointF[] column = {
				new PointF(width, 0), 
				new PointF(width, columnHeight), 
				new PointF(0, columnHeight), 
				new PointF(0, 0),
			};
            float tickSpacing = (this.RelativeLocation(this.RangeMax) - this.RelativeLocation(this.RangeMin)) / (this.Ticks - 1);
            using (Matrix m = new Matrix())
            {
                m.Translate(ZeroOffset - tickHeight / 2, 0);
                for (int i = 0; i < this.Ticks; i++)
                {
                    m.TransformPoints(tick);
                    sketch.path.AddLines(tick);
                    m.Reset();
                    m.Translate(tickSpacing, 0);
                }
            }
            sketch.path.AddLines(column);
            sketch.path.CloseFigure();
            using (Matrix m = new Matrix())
            {
                m.Translate(0, (DrawingRect.Height - sketch.path.GetBounds().Height) / 2);
                sketch.path.Transform(m);
            }
            sketch.columnBounds = sketch.path.GetBounds();
            sketch.columnBounds.Y += tickHeight;
            sketch.columnBounds.Height -= tickHeight - 1;
            sketch.focus = ComputeFocus(sketch.columnBounds.Height / 2.5f, sketch.columnBounds);
            if (sketch.region != null)
            {
                sketch.region.Dispose();
            }
            sketch.region = new Region(sketch.path);
            if (sketch.columnPath != null)
            {
                sketch.columnPath.Dispose();
            }
            sketch.columnPath = new GraphicsPath();
            sketch.columnPath.AddRectangle(sketch.columnBounds);
            sketch.columnPath.CloseFigure();
            using (GraphicsPath ulPath = Tolerometer.ComputeClipPath(sketch.columnBounds))
            {
                if (sketch.ulRegion != null)
                {
                    sketch.ulRegion.Dispose();
                }
                sketch.ulRegion = new Region(ulPath);
            }
            RectangleF gaussRectF = RectangleF.Inflate(sketch.columnBounds, -1.5f, -1.5f);
            sketch.gaussRect = new Rectangle(
                (int)gaussRectF.X,
                (int)gaussRectF.Y,
                (int)gaussRectF.Width,
                (int)gaussRectF.Height
            );
            if (sketch.image != null)
            {
                sketch.image.Dispose();
            }
            sketch.image = new Bitmap(DrawingRect.Width, DrawingRect.Height, PixelFormat.Format32bppArgb);
            return sketch;
        }

        /// <summary>
        /// Draw the cursor and fill on the bitmap
        /// </summary>
        private void DrawCursorAndFill()
        {
            Tolerometer.BarSketch sketch = this.GetSketch(1);
            this.Image = (Bitmap)sketch.image.Clone();
            using (Graphics g = Graphics.FromImage(this.Image))
            {
                GraphicsState state = g.Save();
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                this.DrawFill(g);
                if (this.ShowCursors && this.Enabled)
                {
                    this.DrawCursor(g);
                    this.DrawHiliteCursor(g);
                }
                g.Restore(state);
            }
        }

        /// <summary>
        /// Draw the hilite sheet
        /// </summary>
        /// <param name="g">The bitmap to draw on</param>
        private void DrawHiliteCursor(Graphics g)
        {
            if (this.HiliteCursor)
            {
                using (Brush brush = new SolidBrush(this.HiliteColor))
                {
                    g.FillRectangle(brush, this.CursorMinRect);
                    g.FillRectangle(brush, this.CursorMaxRect);
                }
            }
        }

        /// <summary>
        /// Draw the minimum and maximum cursors
        /// </summary>
        /// <param name="g">The bitmap to draw on</param>
        private void DrawCursor(Graphics g)
        {
            g.DrawImage(this.Cursor, this.CursorMinRect);
            g.DrawImage(this.Cursor, this.CursorMaxRect);
        }

        /// <summary>
        /// Draws the Pass fail regions on the bitmap
        /// </summary>
        /// <param name="g">The bitmap to draw on</param>
        private void DrawFill(Graphics g)
        {
            Tolerometer.BarSketch sketch = this.GetSketch(1);
            // Get the relative locations of the cursors and the level
            float relativeLocation = this.RelativeLocation(this.ColumnLevel);
            float relativeCursorStart = this.RelativeLocation(this.MinCursorValue);
            float relativeCursorEnd = this.RelativeLocation(this.MaxCursorValue);
            // Get the rectangle
            RectangleF g1Rect = sketch.columnBounds;
            // Set up the pass/fail colors
            Color failColor = Color.FromArgb(165, this.FailColor);
            Color passColor = Color.FromArgb(165, this.PassColor);
            if (!this.Enabled)
            {
                failColor = Color.Gray;
                passColor = Color.LightGray;
            }
            // 3 Possible Cases
            // Case 1: Current Pos > Max Pos
            if (Math.Round(this.ColumnLevel) > Math.Round(this.MaxCursorValue))
            {
                using (Brush b2 = new SolidBrush(failColor))
                {
                    // Fill Left region
                    RectangleF leftFailRegion = new RectangleF(g1Rect.X, g1Rect.Y, relativeCursorStart, g1Rect.Height);
                    g.FillRectangle(b2, leftFailRegion);
                }
                using (Brush b3 = new SolidBrush(failColor))
                {
                    // Fill Middle region
                    RectangleF middleFailRegion = new RectangleF(g1Rect.X + relativeCursorStart, g1Rect.Y, relativeCursorEnd - relativeCursorStart, g1Rect.Height);
                    g.FillRectangle(b3, middleFailRegion);
                }
                using (Brush b4 = new SolidBrush(failColor))
                {
                    // Fill Right region
                    RectangleF rightFailRegion = new RectangleF(g1Rect.X + relativeCursorEnd, g1Rect.Y, relativeLocation - relativeCursorEnd, g1Rect.Height);
                    g.FillRectangle(b4, rightFailRegion);
                }
            }
            // Case 2: Current Pos < Min Pos
            else if (Math.Round(this.ColumnLevel) < Math.Round(this.MinCursorValue))
            {
                using (Brush b1 = new SolidBrush(failColor))
                {
                    // Fill Left/middle region
                    RectangleF leftFailRegion = new RectangleF(g1Rect.X, g1Rect.Y, relativeLocation, g1Rect.Height);
                    g.FillRectangle(b1, leftFailRegion);
                }
            }
            // Case 3: Min Pos < Current Pos < Max Pos
            else
            {
                using (Brush b1 = new SolidBrush(failColor))
                {
                    RectangleF leftFillRegion = new RectangleF(g1Rect.X, g1Rect.Y, relativeCursorStart, g1Rect.Height);
                    g.FillRectangle(b1, leftFillRegion);
                }
                using (Brush b2 = new SolidBrush(passColor))
                {
                    RectangleF rightFillRegion = new RectangleF(g1Rect.X + relativeCursorStart, g1Rect.Y, relativeLocation - relativeCursorStart, g1Rect.Height);
                    g.FillRectangle(b2, rightFillRegion);
                }
            }
        }

        /// <summary>
        /// Draws the column control
        /// </summary>
        private void DrawBar()
        {
            Color plainColor = Color.FromArgb(240, CustomColor.CoolGrey240);
            Color bottomBeveledColor = ColorSpaceConversion.ModifyLuminance(plainColor, 0.95F);
            Color topBeveledColor = ColorSpaceConversion.ModifyLuminance(plainColor, this.Flatten || !this.Enabled ? 0.8f : 0.30f);
            Color specularColor = Color.White;
            Tolerometer.BarSketch sketch = GetSketch(1);
            using (Graphics g = Graphics.FromImage(sketch.image))
            {
                GraphicsState state = g.Save();
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                // Draw the light background and the tick marks
                using (Brush whiteBrush = new SolidBrush(this.TickColor))
                {
                    g.FillPath(whiteBrush, sketch.path);
                }

                // Create a brush that will use the focus point to
                // light the exterior beveled region of the clip path.
                using (PathGradientBrush pb_topBeveled_mid = new PathGradientBrush(sketch.columnPath))
                {
                    pb_topBeveled_mid.SurroundColors = new Color[] { topBeveledColor };
                    pb_topBeveled_mid.CenterColor = specularColor;
                    pb_topBeveled_mid.FocusScales = sketch.focus;
                    g.FillPath(pb_topBeveled_mid, sketch.columnPath);
                }

                // Create a brush that will use the focus point to
                // light the interior beveled region of the clip path.
                using (PathGradientBrush pb2 = new PathGradientBrush(sketch.columnPath))
                {
                    pb2.SurroundColors = new Color[] { bottomBeveledColor };
                    pb2.CenterColor = Color.White;
                    pb2.FocusScales = sketch.focus;
                    g.Clip = sketch.ulRegion;
                    g.FillPath(pb2, sketch.columnPath);
                }

                // Anti-alias edges of the bar for better visual effect.
                Cognex.Windows.Forms.ImageEffects.ApplyGaussian(sketch.image, sketch.gaussRect);
                g.Restore(state);
            }
        }

        /// <summary>
        /// Draw the Tolerometer
        /// </summary>
        /// <param name="g">The bitmap to draw on</param>
        /// <param name="clipRectangle">The area that will be drawn</param>
        public void Draw(
            Graphics g,
            Rectangle clipRectangle
            )
        {
            if ((DrawingRect.Width <= 0) ||
                (DrawingRect.Height <= 0))
            {
                return;
            }
            if (this.UpdateDrawing)
            {
                this.ComputeAllSketchs();
                this.DrawBar();
                this.UpdateDrawing = false;
            }
            Rectangle displayRect = Rectangle.Intersect(
                clipRectangle,
                DrawingRect);
            Rectangle partRect = displayRect;
            partRect.Offset(
                -DrawingRect.X,
                -DrawingRect.Y);

            this.DrawCursorAndFill();
            if (g != null)
            {
                g.DrawImage(
                    this.Image,
                    displayRect,
                    partRect,
                    GraphicsUnit.Pixel);
            }
        }

        #endregion

        #region Private Fields

        // Size of the bar relative to the size of the cursor
        private float columnScale_ = 0.33333334f;
        // Number of ticks
        private int ticks_ = 9;
        // Maximum value of the range
        private float rangeMax_ = 100f;
        // Number of steps in range
        private float precision_ = 100f;
        // Ratio of the tick size to the bar size
        private float tickScale_ = 0.16666667f;
        // The tick color of the bar
        private Color tickColor_ = CustomColor.CoolGrey210;
        // The pass color of the bar
        private Color passColor_ = CustomColor.Pass;
        // The fail color of the bar
        private Color failColor_ = CustomColor.Fail;
        // The hilite color of the bar
        private Color hiliteColor_ = Color.FromArgb(20, CustomColor.ButtonYellow);
        // The cursor bitmap.
		private Bitmap cursor_;
        // offset of the cursor center
        private PointF cursorCenterOffset_;
        // Depth of the bezel
		private float bezelDepth_ = 3.0f;
        // Angle of specular highlight
		private float specularAngle_ = 55;
        // Whether to hilite the cursor when mouse is hovering
		private bool hiLiteCursor_ = false;
        // Whether the minimum cursor is being dragged or not.
		private bool trackingMin_ = false;
        // Whether the maximum cursor is being dragged or not.
		private bool trackingMax_ = false;
        // Remembers the how far the cursor was from the point of the mouse
		private float hitOffset_;
        // Whether to update the drawing
		private bool updateDrawing_;
        // Whether to flatten the bevels
        private bool flatten_ = false;
        // The level of the column
		private float columnLevel_;
		// The minimum cursor value
        private float MinCursorValue_;
		// The maximum cursor value
        private float MaxCursorValue_;
        // Bitmap to draw bar, and cursor if required
        private Bitmap image_;
        // Show or hide the cursors
        private bool showCursors_ = false;
        // Whether the toleometer is enabled or not
        private bool enabled_ = true;
        // The drawing rectangle
        private Rectangle drawingRect_ = new Rectangle(0, 0, 0, 0);
        // Minimum value of the range
        private float rangeMin_;
        // Tool sketchs
        private List<BarSketch> allSketchs_ = new List<BarSketch>();

        private class BarSketch : IDisposable
        {
            // The drawing path that will define the column
            public GraphicsPath path;
            // The focus of the gradient brush
            public PointF focus;
            // Combined with the column to define the drawing area
            public Region region;
            // Region in the upper left corner that will be brightened.
            public Region ulRegion;
            // Position on screen
            public int position;

            public RectangleF columnBounds;
            public GraphicsPath columnPath;
            // Rectangle that will be used for gaussian effect.
            public Rectangle gaussRect;

            public Bitmap image;

            public void Dispose()
            {
                if (this.path != null)
                {
                    this.path.Dispose();
                }
                if (this.region != null)
                {
                    this.region.Dispose();
                }
                if (this.ulRegion != null)
                {
                    this.ulRegion.Dispose();
                }
                if (this.columnPath != null)
                {
                    this.columnPath.Dispose();
                }
                if (this.image != null)
                {
                    this.image.Dispose();
                }
                GC.SuppressFinalize(this);
            }
        }
        #endregion
    }
}
