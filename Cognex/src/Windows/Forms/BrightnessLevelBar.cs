/*
 * Draws a horizontal level bar with tick marks and a movable cursor, and converts between a value
 * in [RangeMin, RangeMax] and an x position on the bar. Draw is the entry point. When
 * UpdateDrawing is set, it rebuilds the geometry of every BarSketch and paints the shaded bar once
 * into that sketch's bitmap. On every call it then clones that bitmap, paints the cursor onto the
 * copy and copies the requested area to the target Graphics. Mouse code uses IsHit, StartTracking,
 * UpdateTrackingValues and StopTracking to drag the cursor. RelativeLocation and ValueAtLocation
 * keep the value-to-pixel mapping consistent between drawing and hit testing.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using Cognex.Windows.Forms;
using Drawing2D = System.Drawing.Drawing2D;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// Owns the cursor bitmap, the cached sketch bitmaps and the composed image, and releases them
    /// all in Dispose.
    /// </summary>
    internal class BrightnessLevelBar : System.IDisposable
    {
        /// <summary>
        /// The bar takes ownership of the bitmap, because Dispose disposes it. The cursor size is
        /// read from the bitmap, and the column keeps the default scale of one third of the cursor
        /// height.
        /// </summary>
        public BrightnessLevelBar(Bitmap cursor)
        {
            Cursor = cursor;
            AddSketch();
        }
        /// <summary>
        /// Same as the bitmap constructor, but the column height is set as a fraction of the cursor
        /// height.
        /// </summary>
        public BrightnessLevelBar(Bitmap cursor, float columnScale)
        {
            Cursor = cursor;
            columnScale_ = columnScale;

            AddSketch();
        }

        /// <summary>
        /// With no bitmap, DrawCursor draws a vertical line instead of an image. The sizes given
        /// here drive all layout, and the column is two thirds of the cursor height. For example, a
        /// height of 30 gives a column 20 high.
        /// </summary>
        public BrightnessLevelBar(int cursorWidth, int cursorHeight)
        {
            Cursor = null;
            CursorWidth = cursorWidth;
            CursorHeight = cursorHeight;
            columnScale_ = 0.666666687f;

            AddSketch();
        }

        /// <summary>
        /// Disposes the cursor bitmap too, so a bitmap passed to a constructor must not be used by
        /// the caller afterwards.
        /// </summary>
        public void Dispose()
        {
            if (Cursor != null)
            {
                Cursor.Dispose();
            }
            foreach (BarSketch target in allSketchs_)
            {
                target.Dispose();
            }
            if (image_ != null)
            {
                image_.Dispose();
            }
            System.GC.SuppressFinalize(this);
        }

        public bool ShowCursors
        {
            set { showCursors_ = value; }
            get { return showCursors_; }
        }

        public float ColumnScale
        {
            get { return columnScale_; }
        }

        /// <summary>
        /// For example, a cursor 30 high with scale 2/3 gives 20, and with the default tick scale
        /// of 1/6 TickHeight is then about 3.33.
        /// </summary>
        public float ColumnHeight
        {
            get { return CursorHeight * ColumnScale; }
        }

        public int Ticks
        {
            set
            {
                // Negative counts are ignored. A change marks the cached bar stale so the tick
                // outline is rebuilt on the next Draw.
                if ((ticks_ != value) && (value >= 0))
                {
                    ticks_ = value;
                    UpdateDrawing = true;
                }
            }
            get { return ticks_; }
        }

        public float TickHeight
        {
            get { return ColumnHeight * TickScale; }
        }

        /// <summary>
        /// Does not mark the cache stale, because the cursor is painted onto a fresh copy of the
        /// bar on every Draw.
        /// </summary>
        public double Value
        {
            set
            {
                if (value_ != value)
                {
                    value_ = value;
                }
            }

            get { return value_; }
        }

        /// <summary>
        /// The range setters leave the cache alone. Tick positions depend only on where RangeMin
        /// and RangeMax fall, which is always the two ends of the track whatever their values.
        /// </summary>
        public float RangeMin
        {
            set { rangeMin_ = value; }
            get { return rangeMin_; }
        }

        public float RangeMax
        {
            set { rangeMax_ = value; }
            get { return rangeMax_; }
        }

        public Color TickColor
        {
            get { return tickColor_; }
        }

        public Color HiliteColor
        {
            get { return hiliteColor_; }
        }

        public bool HiliteCursor
        {
            set { hiLiteCursor_ = value; }
            get { return hiLiteCursor_; }
        }

        public PointF CursorCenterOffset
        {
            set { cursorCenterOffset_ = value; }
            get { return cursorCenterOffset_; }
        }

        public float SpecularAngle
        {
            set
            {
                // Values outside 0 to 360, or equal to the current angle, are ignored.
                if ((value != specularAngle_) &&
                    (value >= 0.0f) &&
                    (value <= 360.0f))
                {
                    specularAngle_ = value;

                    UpdateDrawing = true;
                }
            }

            get { return specularAngle_; }
        }

        public Rectangle DrawingRect
        {
            set
            {
                if (value != drawingRect_)
                {
                    drawingRect_ = value;

                    UpdateDrawing = true;
                }
            }

            get { return drawingRect_; }
        }

        public int CursorHeight
        {
            set { cursorHeight_ = value; }
            // A bitmap's own size takes precedence over the stored size, which only matters when
            // no bitmap is set.
            get { return (Cursor != null) ? Cursor.Height : cursorHeight_; }
        }

        public int CursorWidth
        {
            set { cursorWidth_ = value; }
            get { return (Cursor != null) ? Cursor.Width : cursorWidth_; }
        }

        bool UpdateDrawing
        {
            set { updateDrawing_ = value; }
            get { return updateDrawing_; }
        }

        public Bitmap Cursor
        {
            set { cursor_ = value; }
            get { return cursor_; }
        }

        RectangleF CursorRect
        {
            get
            {
                // The vertical position is taken from the bounds of the whole outline, ticks
                // included, of the first sketch. The sketch must therefore have been computed by
                // Draw before this is used.
                RectangleF columnRect = GetSketch(1).path.GetBounds();
                PointF center = CursorCenter;

                // The cursor's centre point sits at the value's pixel location. Because
                // CursorCenter.X equals ZeroOffset, X is also the value's distance from the start
                // of the track.
                double left = RelativeLocation(Value) - center.X;
                double top = columnRect.Top + (columnRect.Height / 2.0) - center.Y;

                return new RectangleF((float)left, (float)top, (float)CursorWidth, (float)CursorHeight);
            }
        }

        PointF CursorCenter
        {
            get
            {
                // The centre of the cursor image, shifted by CursorCenterOffset, is the point
                // placed on the value location.
                return new PointF((CursorWidth / 2.0f) + CursorCenterOffset.X,
                                  (CursorHeight / 2.0f) + CursorCenterOffset.Y);
            }
        }

        float ZeroOffset
        {
            // The first and last usable x positions are inset by this amount, so a cursor at
            // either end of the range still fits inside DrawingRect.
            get { return CursorCenterOffset.X + (CursorWidth / 2.0f); }
        }

        /// <summary>
        /// Returns the fraction 0..1 of the range covered by x, clamped. With a reversed range both
        /// terms are negated. For example, Min 100, Max 0 and x 25 give range 100 and val 75, so
        /// 0.75. Equal Min and Max give 0/0, which is NaN in double arithmetic.
        /// </summary>
        private double RelativeValue(double x)
        {
            double range = RangeMax - RangeMin;
            double val = x - RangeMin;

            if (range < 0.0)
            {
                range *= -1.0;
                val *= -1.0;
            }

            return Math.Min(Math.Max(0.0, val), range) / range;
        }

        internal double RelativeLocation(double v)
        {
            // Maps a value to a pixel x inside DrawingRect's width. For example, width 200, cursor
            // width 20 and no offset give ZeroOffset 10, so 25 in 0..100 lands at 0.25*180+10 =
            // 55.
            return RelativeValue(v) * (DrawingRect.Width - 2.0f * ZeroOffset) + ZeroOffset;
        }

        /// <summary>
        /// Inverse of RelativeLocation, except that x is measured from ZeroOffset rather than from
        /// the left edge, and the result is clamped. With the numbers above, the span is 190-10 =
        /// 180, so x = 45 gives 45/180*100 = 25.
        /// </summary>
        public double ValueAtLocation(float x)
        {
            double v = (x / (RelativeLocation(RangeMax) - RelativeLocation(RangeMin))) *
                      (RangeMax - RangeMin) + RangeMin;

            return Math.Min(Math.Max(RangeMin, v), RangeMax);
        }

        float TickScale
        {
            get { return tickScale_; }
        }

        void AddSketch()
        {
            // Each sketch is numbered by its 1-based place in the list. The constructors add
            // exactly one, so position 1 is the bar's sketch.
            BarSketch sketch = new BarSketch();
            allSketchs_.Add(sketch);
            sketch.position = allSketchs_.Count;
            UpdateDrawing = true;
        }

        /// <summary>
        /// Looks a sketch up by its position. For an unknown position it returns a new sketch with
        /// no geometry, which is not added to the list.
        /// </summary>
        BarSketch GetSketch(int position)
        {
            foreach (BarSketch item in allSketchs_)
            {
                if (position == item.position)
                {
                    return item;
                }
            }

            return new BarSketch();
        }

        public void UpdateValueToPoint(int x)
        {
            // Converts a control x into the track-relative x that ValueAtLocation expects, so
            // clicking at x = 55 in the example above sets the value to 25.
            Value = ValueAtLocation(x - ZeroOffset);
        }

        public void UpdateTrackingValues(int x)
        {
            // The stored grab offset keeps the cursor from jumping to the mouse. In the example,
            // the cursor at 55 has CursorRect.X 45. Pressing at 50 stores -5, and moving to 68
            // gives 63, which is 35.
            Value = ValueAtLocation(x + hitOffset_);
        }

        public bool Tracking
        {
            get { return tracking_; }
        }

        public void StartTracking(int x)
        {
            // Records how far the cursor's left edge is from the press point, in track-relative
            // units, for UpdateTrackingValues.
            hitOffset_ = CursorRect.X - x;
            tracking_ = true;
        }

        public void StopTracking()
        {
            hitOffset_ = 0.0f;
            tracking_ = false;
        }

        public bool IsHit(Point p)
        {
            // Hit testing covers the whole cursor rectangle, not just the opaque pixels of the
            // bitmap.
            using (Region region = this.CursorRegion)
            {
                return region.IsVisible(p);
            }
        }

        /// <summary>
        /// Each read builds a new Region that the caller must dispose, as IsHit does.
        /// </summary>
        public Region CursorRegion
        {
            get
            {
                using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
                {
                    path.AddRectangle(CursorRect);

                    return new Region(path);
                }
            }
        }

        Bitmap Image
        {
            set { image_ = value; }
            get { return image_; }
        }

        /// <summary>
        /// Produces PathGradientBrush focus scales. The centre colour fills all of the rectangle
        /// except a border about depth pixels wide on each side. For example, width 200, height 21
        /// and depth 8.4 give 0.911 and about 0.152.
        /// </summary>
        static PointF ComputeFocus(float depth, RectangleF rect)
        {
            float focus_x = 1.0f - ((2.0f * depth + 1.0f) / rect.Width);
            float focus_y = 1.0f - ((2.0f * depth + 1.0f) / rect.Height);

            return new PointF(focus_x, focus_y);
        }

        /// <summary>
        /// Builds the upper-left part of the rectangle, bounded by a bevel at half the shorter
        /// side. For example, width 200 and height 20 give (0,0), (200,0), (190,10), (10,10),
        /// (0,20).
        /// </summary>
        static System.Drawing.Drawing2D.GraphicsPath ComputeClipPath(RectangleF r)
        {
            float d = Math.Min(r.Width, r.Height) / 2.0f;
            PointF[] pts = new PointF[]
		                  {
			                  new PointF(0.0f, 0.0f),
			                  new PointF(r.Width, 0.0f),
			                  new PointF((r.Width < r.Height) ? d : r.Width - d,
							             (r.Width < r.Height) ? d : r.Height - d),
			                  new PointF((r.Width < r.Height) ? r.Width - d : d,
                                         (r.Width < r.Height) ? r.Height - d : d),
			                  new PointF(0.0f, r.Height)
		                  };

            // The points are built relative to the rectangle's corner and then moved to its actual
            // position.
            Matrix m = new Matrix();
            m.Translate(r.X, r.Y);
            m.TransformPoints(pts);
            m.Dispose();

            byte[] bytes = new byte[] { 1, 1, 1, 1, 1 };

            return new System.Drawing.Drawing2D.GraphicsPath(pts, bytes);
        }

        void ComputeAllSketchs()
        {
            // An empty drawing area leaves the sketches untouched, because a zero-sized bitmap
            // cannot be created.
            if ((DrawingRect.Width != 0) && (DrawingRect.Height != 0))
            {
                foreach (BarSketch sketch in allSketchs_)
                {
                    ComputeSketch(sketch);
                }
            }
        }

        /// <summary>
        /// Rebuilds the outline, the column rectangle, the gradient focus, the clip regions, the
        /// blur area and the backing bitmap of one sketch. Every coordinate is relative to
        /// DrawingRect's top-left, matching the bitmap.
        /// </summary>
        BarSketch ComputeSketch(BarSketch sketch)
        {            
            if ((DrawingRect.Width == 0) || (DrawingRect.Height == 0))
            {
                return sketch;            
            }

            // Each GDI object is disposed before it is replaced, because this runs again whenever
            // the cache goes stale.
            if (sketch.path != null)
            {
                sketch.path.Dispose();
            }
            sketch.path = new System.Drawing.Drawing2D.GraphicsPath();

            float width = DrawingRect.Width;
            float height = CursorHeight * ColumnScale;
            float tickSize = height * TickScale;

	        // One square tooth above the baseline y = 0. The same array is moved in place for each
	        // tick.
	        PointF[] tickPoints = new PointF[]
		                             {
			                             new PointF(0, 0),
			                             new PointF(0, -tickSize),
                                         new PointF(tickSize, -tickSize),
                                         new PointF(tickSize, 0)
		                             };

	        // These follow the teeth in the same figure, so the outline runs along the tooth tops,
	        // down the right side, across the bottom and back up the left.
	        PointF[] columnPoints = new PointF[]
		                               {
			                               new PointF(width, 0),
			                               new PointF(width, height),
			                               new PointF(0, height),
			                               new PointF(0, 0)
		                               };

            // The span is always the track width, DrawingRect.Width - 2*ZeroOffset. With 200, 10
            // and 5 ticks the spacing is 45, and tooth centres fall at 10, 55, 100, 145 and 190. A
            // single tick never uses the spacing, and zero ticks add no teeth.
            double tickSpacing = (RelativeLocation(RangeMax) - RelativeLocation(RangeMin))/(Ticks-1);
	        Matrix m = new Matrix();
            m.Translate(ZeroOffset - tickSize / 2.0f, 0.0f);

            for (int i = 0; i < Ticks; i++)
            {
                // The first pass centres the tooth on ZeroOffset. Later passes shift the already
                // moved points by one more spacing, so the offsets accumulate.
                m.TransformPoints(tickPoints);
                sketch.path.AddLines(tickPoints);

                m.Reset();
                m.Translate((float)tickSpacing, 0.0f);
            }

            sketch.path.AddLines(columnPoints);

            sketch.path.CloseFigure();

            m.Reset();
            // Moves the outline down by half of the drawing height it leaves unused. Only y
            // changes, because x already matches the bitmap.
            m.Translate(0, (DrawingRect.Height - sketch.path.GetBounds().Height) / 2.0f);
            sketch.path.Transform(m);

            // The column rectangle is the outline's bounds without the tooth height, made one
            // pixel taller. For example, a column 20 high with teeth 3.33 high gives bounds 23.33
            // high and a column 21 high.
            sketch.columnBounds = sketch.path.GetBounds();
            sketch.columnBounds.Y += tickSize;
            sketch.columnBounds.Height -= tickSize - 1.0f;

            // A depth of height/2.5 confines the highlight to a narrow horizontal band along a
            // long column.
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
            sketch.columnPath = new System.Drawing.Drawing2D.GraphicsPath();
            sketch.columnPath.AddRectangle(sketch.columnBounds);
            sketch.columnPath.CloseFigure();

            if (sketch.ulRegion != null)
            {
                sketch.ulRegion.Dispose();
            }
            using (System.Drawing.Drawing2D.GraphicsPath clipPath = ComputeClipPath(sketch.columnBounds))
            {
                sketch.ulRegion = new Region(clipPath);
            }

            // The blur area is the column inset by 1.5 pixels and truncated to whole pixels, so
            // the outline's edges stay sharp.
            RectangleF gaussColumnBounds = RectangleF.Inflate(sketch.columnBounds, -1.5f, -1.5f);
            sketch.gaussRect = new Rectangle((int)gaussColumnBounds.X,
                                             (int)gaussColumnBounds.Y,
                                             (int)gaussColumnBounds.Width,
                                             (int)gaussColumnBounds.Height);

            if (sketch.image != null)
            {
                sketch.image.Dispose();
            }

            // The bar is cached at the full DrawingRect size so Draw can copy from it by offset
            // alone.
            sketch.image = new Bitmap(
                        DrawingRect.Width, DrawingRect.Height,
                        System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            return sketch;
        }

        /// <summary>
        /// Paints only the first sketch, in layers that depend on their order. First the outline is
        /// filled flat in TickColor, which the teeth keep. A radial fill then covers the column, a
        /// darker-edged fill is restricted to the upper-left region, and a translucent horizontal
        /// dark-to-light wash is clipped to the outline. A Gaussian blur over the inner column
        /// comes last.
        /// </summary>
        private void DrawBar()
        {
            BarSketch sketch = GetSketch(1);
            
            Color lightPhosphor = Color.FromArgb(240, 243, 245);
            // The edge, shadow and centre shades are all derived from one base colour, so changing
            // it retints every layer together.
            Color tickColor = ColorSpaceConversion.ModifyLuminance(lightPhosphor, 0.2);
            Color shadowColor = ColorSpaceConversion.ModifyLuminance(lightPhosphor, 0.6);
            Color hiliteColor = ColorSpaceConversion.ModifyLuminance(lightPhosphor, 1.1);

            using (Graphics g = Graphics.FromImage(sketch.image))
            {
                Drawing2D.GraphicsState state = g.Save();
                g.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;
                g.PixelOffsetMode = Drawing2D.PixelOffsetMode.HighQuality;
                using (Brush tickBrush = new SolidBrush(TickColor))
                {
                    g.FillPath(tickBrush, sketch.path);
                }

                using (Drawing2D.PathGradientBrush tickGradBrush = new Drawing2D.PathGradientBrush(sketch.columnPath))
                {
                    tickGradBrush.SurroundColors = new Color[] { tickColor };
                    tickGradBrush.CenterColor = hiliteColor;
                    tickGradBrush.FocusScales = sketch.focus;
                    g.FillPath(tickGradBrush, sketch.columnPath);
                }

                using (Drawing2D.PathGradientBrush shapeBrush = new Drawing2D.PathGradientBrush(sketch.columnPath))
                {
                    shapeBrush.SurroundColors = new Color[] { shadowColor };
                    shapeBrush.CenterColor = hiliteColor;
                    shapeBrush.FocusScales = sketch.focus;

                    // The clip is not reset between layers. The specular layer replaces it, and
                    // Restore returns the Graphics to its saved state.
                    g.Clip = sketch.ulRegion;
                    g.FillPath(shapeBrush, sketch.columnPath);
                }

                Color shadowSpecular = Color.FromArgb(175, Color.Black);
                Color hiliteSpecular = Color.FromArgb(100, Color.White);

                using (Drawing2D.LinearGradientBrush specularBrush = new Drawing2D.LinearGradientBrush(
                                                                               sketch.columnBounds,
				                                                               shadowSpecular, 
                                                                               hiliteSpecular, 
                                                                               Drawing2D.LinearGradientMode.Horizontal))
                {
                    g.Clip = sketch.region;
                    g.FillRectangle(specularBrush, sketch.columnBounds);
                }

                ImageEffects.ApplyGaussian(sketch.image, sketch.gaussRect);

                g.Restore(state);
            }
        }
        void DrawCursor(Graphics g)
        {
	        if (Cursor != null)
	        {
                // The bitmap is stretched into CursorRect, which has the cursor's own size, so it
                // is drawn unscaled.
                g.DrawImage(Cursor, CursorRect);
	        }
	        else
	        {
                using (Pen pen = new Pen(Color.Black, 3.0f))
                {
                    BarSketch sketch = GetSketch(1);
                    RectangleF columnBounds = sketch.columnBounds;

                    // The line sits exactly on the value location and spans the column rectangle,
                    // excluding the teeth.
                    float x = (float)RelativeLocation(Value);
                    float y = columnBounds.Y;
             
                    float height = columnBounds.Height;
                    
                    g.DrawLine(pen, x, y, x, y+height);
                }
	        }
        }
        void DrawBarAndCursor()
        {
            // The cached bar is cloned so that cursor drawing never alters it. Only ComputeSketch
            // and DrawBar change the cache.
            BarSketch sketch = GetSketch(1);
            if (Image != null)
            {
                Image.Dispose();
            }
            Image = (Bitmap)sketch.image.Clone();

            using (Graphics g = Graphics.FromImage(Image))
            {
                Drawing2D.GraphicsState state = g.Save();
                g.SmoothingMode = Drawing2D.SmoothingMode.AntiAlias;
                g.PixelOffsetMode = Drawing2D.PixelOffsetMode.HighQuality;

                if (ShowCursors == true)
                {
                    DrawCursor(g);

                    if (HiliteCursor == true)
                    {
                        // The highlight is a translucent fill over the whole cursor rectangle,
                        // drawn after the cursor.
                        using (SolidBrush brush = new SolidBrush(HiliteColor))
                        {
                            g.FillRectangle(brush, CursorRect);
                        }
                    }
                }

                g.Restore(state);
            }
        }

        /// <summary>
        /// Nothing is drawn while DrawingRect has no area. A null Graphics still rebuilds the cache
        /// and composes Image without copying it anywhere.
        /// </summary>
        public void Draw(Graphics g, Rectangle clipRectangle)
        {
            if ((DrawingRect.Width > 0) && (DrawingRect.Height > 0))
            {
                // Rebuilding runs only after a change to ticks, angle, drawing rectangle or the
                // sketch list.
                if (UpdateDrawing)
                {
                    ComputeAllSketchs();
                    DrawBar();

                    UpdateDrawing = false;
                }

                // The clip area is intersected with DrawingRect in target coordinates. The offset
                // copy is the same area in bitmap coordinates. DrawImage takes the target
                // rectangle first and the bitmap rectangle second.
                Rectangle imageSource = Rectangle.Intersect(clipRectangle, DrawingRect);
                Rectangle imageDest = imageSource;
                imageDest.Offset(-DrawingRect.X, -DrawingRect.Y);

                DrawBarAndCursor();

                if (g != null)
                {
                    g.DrawImage(Image, imageSource, imageDest, GraphicsUnit.Pixel);
                }
            }
        }

        bool showCursors_ = false;
        /// <summary>
        /// Used by the bitmap-only constructor. The size-based constructor replaces it with 2/3.
        /// </summary>
        float columnScale_ = 1.0f / 3.0f;
        int ticks_ = 5;
        double value_ = 0.0;
        float rangeMin_ = 0.0f;
        float rangeMax_ = 100.0f;
        Color tickColor_ = CustomColor.LcdBlue;
        Color hiliteColor_ = Color.FromArgb(20, CustomColor.ButtonYellow);
        float specularAngle_ = 55.0f;
        bool hiLiteCursor_ = false;
        PointF cursorCenterOffset_ = new PointF();
        Rectangle drawingRect_ = new Rectangle();
        /// <summary>
        /// The tick tooth height as a fraction of the column height.
        /// </summary>
        float tickScale_ = 1.0f / 6.0f;
        int cursorHeight_;
        int cursorWidth_;
        /// <summary>
        /// Set to true by AddSketch in every constructor, so the first Draw builds the bar.
        /// </summary>
        bool updateDrawing_ = false;
        Bitmap cursor_ = null;
        bool tracking_ = false;
        /// <summary>
        /// Stays zero outside a drag, so UpdateTrackingValues then reads x as already
        /// track-relative.
        /// </summary>
        float hitOffset_ = 0.0f;
        Bitmap image_;

        /// <summary>
        /// Cached geometry and the painted bar for one bar. Every member is rebuilt by
        /// ComputeSketch and released by Dispose.
        /// </summary>
        class BarSketch : System.IDisposable
        {
            public System.Drawing.Drawing2D.GraphicsPath path;
            public PointF focus;
            public Region region;
            public Region ulRegion;
            public int position;

            public RectangleF columnBounds;
            public System.Drawing.Drawing2D.GraphicsPath columnPath;
            public Rectangle gaussRect;
            public Bitmap image;

            public void Dispose()
            {
                if (path != null)
                {
                    path.Dispose();
                }
                if (region != null)
                {
                    region.Dispose();
                }
                if (ulRegion != null)
                {
                    ulRegion.Dispose();
                }
                if (columnPath != null)
                {
                    columnPath.Dispose();
                }
                if (image != null)
                {
                    image.Dispose();
                }
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Filled by AddSketch. Drawing and cursor placement always use the entry at position 1.
        /// </summary>
        List<BarSketch> allSketchs_ = new List<BarSketch>();
    }
}
