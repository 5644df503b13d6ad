/*
 * Draws a horizontal bar with tick marks, traces the span between a min and a max value in yellow,
 * and lets the user drag two cursor bitmaps to set those values. Values map to pixels through
 * RelativeValue and RelativeLocation, which inset both ends by ZeroOffset so that cursors at
 * RangeMin and RangeMax stay inside DrawingRect. Changing the drawing rectangle, tick count, bezel
 * depth or specular angle sets UpdateDrawing. The next Draw then rebuilds the sketch geometry and
 * paints the shaded background into a cached bitmap. Every Draw copies that bitmap, adds the range
 * trace and cursors, and blits the part inside the paint clip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Cognex.Windows.Forms
{
	#region BrightnessRangeBar

	internal class BrightnessRangeBar : IDisposable
	{
		/// <summary>
		/// Column height as a fraction of the cursor bitmap's height; with a 30-pixel cursor the
		/// default gives a 10-pixel column and, through tickScale_, ticks about 1.67 pixels high.
		/// </summary>
		float				columnScale_ = 0.333333333f;
		int					ticks_ = 5;
		float				rangeMax_ = 100f;
		/// <summary>
		/// Number of Delta steps the range is divided into.
		/// </summary>
		float				precision_ = 100f;
		bool				showCursors_ = false;
		float				tickScale_ = 0.166666667f;
		Color				tickColor_ = CustomColor.LcdBlue;
		Color				hiliteColor_ = Color.FromArgb(20, CustomColor.ButtonYellow);
		float				bezelDepth_ = 3.0f;
		float				specularAngle_ = 55.0f;
		Rectangle			drawingRect_ = new Rectangle();
		float				valueMin_;
		float				valueMax_;
		float				rangeMin_;
		bool				hiLiteCursor_;
		PointF				cursorCenterOffset_;
		Bitmap				cursor_;

		bool		updateDrawing_;
		bool		trackingMin_;
		bool		trackingMax_;

		/// <summary>
		/// Horizontal distance from the grab point to the left edge of the grabbed cursor's
		/// rectangle, held for the whole drag.
		/// </summary>
		float		hitOffset_;

		Bitmap		image_;

		/// <summary>
		/// Each constructor adds exactly one sketch, at position 1, which is the only position the
		/// drawing and hit-testing code reads.
		/// </summary>
		List<BarSketch>		allSketchs_ = new List<BarSketch>();

		public BrightnessRangeBar(Bitmap cursor)
		{
			Cursor = cursor;
			AddSketch(); // default sketch
		}
		public BrightnessRangeBar(Bitmap cursor, float columnScale)
		{
			Cursor = cursor;
			columnScale_ = columnScale;
			AddSketch(); // default sketch
		}
		public void Dispose()
		{
			// The cursor bitmap handed to a constructor is disposed here, so the bar owns it from
			// then on.
			Cursor.Dispose();
			if(image_ != null)
				image_.Dispose();

			foreach(BarSketch sketch in allSketchs_)
			{
				sketch.Dispose();
			}
			GC.SuppressFinalize(this);
		}
		public bool ShowCursors
		{
			get { return showCursors_; }
			set { showCursors_ = value; }
		}
		public float ColumnScale
		{
			get { return columnScale_; }
		}
		public float ColumnHeight
		{
			get { return (float)cursor_.Height * ColumnScale; }
		}
		public int Ticks
		{
			get { return ticks_; }
			set
			{
				// Negative counts are ignored, and only a real change marks the cached drawing
				// stale.
				if(ticks_ != value &&
					value >= 0)
				{
					ticks_ = value;
					UpdateDrawing = true;
				}
			}
		}
		public float ValueMin
		{
			get { return valueMin_; }
			set
			{
				if(valueMin_ != value)
				{
					// Keeps min at least Delta below max: with Delta 1 and max 40, setting 45
					// stores 39. Neither value setter sets UpdateDrawing, because the fill and
					// cursors are drawn fresh on every Draw anyway.
					valueMin_ = (value <= ValueMax - Delta) ?
						value : ValueMax - Delta;
				}
			}
		}
		public float ValueMax
		{
			get { return valueMax_; }
			set
			{
				if(valueMax_ != value)
				{
					// Mirror of the ValueMin rule: max stays at least Delta above min.
					valueMax_ = (value >= ValueMin + Delta) ?
						value : ValueMin + Delta;
				}
			}
		}
		public float RangeMin
		{
			get { return rangeMin_; }
			set { rangeMin_ = value; }
		}
		public float RangeMax
		{
			get { return rangeMax_; }
			set { rangeMax_ = value; }
		}
		public float Precision
		{
			get { return precision_; }
			set { precision_ = value; }
		}
		/// <summary>
		/// Smallest gap allowed between min and max: a 0–100 range with precision 100 gives 1.
		/// </summary>
		public float Delta { get { return (RangeMax-RangeMin)/Precision; } }

		/// <summary>
		/// Inverse of RelativeLocation with ZeroOffset already removed, so x counts pixels from the
		/// first value position. Example: width 220 and a 20-pixel cursor with no offset give
		/// ZeroOffset 10 and a 200-pixel span, so x 50 on a 0–100 range gives 25. Results outside
		/// the range are clamped.
		/// </summary>
		public float ValueAtLocation(float x)
		{
			float value = x *
				(RangeMax - RangeMin) /
				(RelativeLocation(RangeMax) - RelativeLocation(RangeMin)) + RangeMin;
			return Math.Min(Math.Max(RangeMin, value), RangeMax);
		}
		public float TickScale
		{
			get { return tickScale_; }
		}
		public float TickHeight
		{
			get { return ColumnHeight * TickScale; }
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
			get { return hiLiteCursor_; }
			set { hiLiteCursor_ = value; }
		}
		public PointF CursorCenterOffset
		{
			get { return cursorCenterOffset_; }
			set { cursorCenterOffset_ = value; }
		}
		public float BezelDepth
		{
			get { return bezelDepth_; }
			set
			{
				if(value != bezelDepth_ &&
					value >= 0.0f)
				{
					bezelDepth_ = value;
					UpdateDrawing = true;
				}
			}
		}
		public float SpecularAngle
		{
			get { return specularAngle_; }
			set
			{
				if(value != specularAngle_ &&
					value >= 0.0f &&
					value <= 360.0f)
				{
					specularAngle_ = value;
					UpdateDrawing = true;
				}
			}
		}
		public Rectangle DrawingRect
		{
			get { return drawingRect_; }
			set
			{
				if(value != drawingRect_)
				{
					drawingRect_ = value;
					UpdateDrawing = true;
				}
			}
		}
		public Bitmap Cursor
		{
			get { return cursor_; }
			set { cursor_ = value; }
		}
		private float ZeroOffset
		{
			get
			{
				// Equals CursorCenter.X, so a cursor rectangle's X is always RelativeLocation of
				// its value minus this inset.
				return CursorCenterOffset.X + Cursor.Width / 2.0f;
			}
		}
		private float RelativeValue(float x)
		{
			// Fraction of the range covered by x, clamped to 0–1. A reversed range flips both
			// signs, so with RangeMin 100 and RangeMax 0 the value 25 gives 0.75.
			float dx = x - RangeMin;
			float dr = RangeMax - RangeMin;
			if(dr < 0.0f)
			{
				dr = -dr;
				dx = -dx;
			}
			return Math.Min(Math.Max(0.0f, dx), dr) / dr;
		}
		private float RelativeLocation(float v)
		{
			// Spreads the fraction over the width left after an inset of ZeroOffset at both ends,
			// measured from DrawingRect's left edge: width 220 with ZeroOffset 10 puts fraction
			// 0.5 at 110.
			return RelativeValue(v) * (DrawingRect.Width - 2.0f * ZeroOffset) + ZeroOffset;
		}
		private RectangleF CursorRect(float v)
		{
			// Reads the path of sketch 1, which exists only after a Draw with a nonempty
			// DrawingRect has computed the sketches.
			RectangleF columnBounds = GetSketch(1).path.GetBounds();
			PointF offset = CursorCenter;

			float x = RelativeLocation(v) - offset.X;
			// Centres the cursor vertically on the path bounds, which include the ticks.
			float y = columnBounds.Y + columnBounds.Height / 2.0f - offset.Y;

			return new RectangleF(x, y, (float)Cursor.Width, (float)Cursor.Height);
		}
		private RectangleF CursorMinRect
		{
			get { return CursorRect(ValueMin); }
		}
		private RectangleF CursorMaxRect
		{
			get { return CursorRect(ValueMax); }
		}
		private PointF CursorCenter
		{
			get
			{
				return new PointF(Cursor.Width/2.0f+CursorCenterOffset.X,
					Cursor.Height/2.0f+CursorCenterOffset.Y);
			}
		}
		private bool UpdateDrawing
		{
			get { return updateDrawing_; }
			set { updateDrawing_ = value; }
		}
		private void AddSketch()
		{
			BarSketch newSketch = new BarSketch();
			allSketchs_.Add(newSketch);
			// Positions are 1-based, so the first sketch added gets position 1.
			newSketch.position = allSketchs_.Count;
			UpdateDrawing = true;
		}
		private BarSketch GetSketch(int position)
		{
			foreach(BarSketch sketch in allSketchs_)
			{
				if(position == sketch.position)
					return sketch;
			}
			// An unknown position yields a fresh sketch whose path and image are null.
			return new BarSketch();
		}
		public void UpdateValueToPoint(int x)
		{
			// ZeroOffset is removed first because ValueAtLocation counts from the first value
			// position; an equal distance to both cursors moves ValueMin.
			float hit = ValueAtLocation((float)x - ZeroOffset);
			if(Math.Abs(hit - ValueMin) <= Math.Abs(hit-ValueMax))
				ValueMin = hit;
			else
				ValueMax = hit;
		}
		public void UpdateTrackingValues(int x)
		{
			// Adding hitOffset_ turns the mouse x back into the cursor rectangle's X, which is the
			// value's location minus ZeroOffset, so the value follows the grab point without
			// jumping when the drag starts.
			float hit = ValueAtLocation((float)x+hitOffset_);
			if(TrackingMin)
				ValueMin = hit;
			else if(TrackingMax)
				ValueMax = hit;
		}
		public bool Tracking
		{
			get { return trackingMin_ || trackingMax_; }
		}
		public bool TrackingMin
		{
			get { return trackingMin_; }
		}
		public bool TrackingMax
		{
			get { return trackingMax_; }
		}
		public void StartTracking(Point pt)
		{
			// When the two cursors overlap, the min cursor is grabbed; a point on neither leaves
			// both tracking flags and hitOffset_ unchanged.
			using(Region minRgn = CursorMinRegion)
			using(Region maxRgn = CursorMaxRegion)
			if(minRgn.IsVisible(pt))
			{
				hitOffset_ = CursorMinRect.X - pt.X;
				trackingMin_ = true;
			}
			else if(maxRgn.IsVisible(pt))
			{
				hitOffset_ = CursorMaxRect.X - pt.X;
				trackingMax_ = true;
			}
		}
		public void StopTracking()
		{
			hitOffset_ = 0;
			trackingMin_ = false;
			trackingMax_ = false;
		}
		public bool IsHit(Point p)
		{
			using(Region minRgn = CursorMinRegion)
			using(Region maxRgn = CursorMaxRegion)
				return minRgn.IsVisible(p) || maxRgn.IsVisible(p);
		}
		public Region CursorMinRegion
		{
			get
			{
				// Each read builds a new Region, which the caller must dispose, as the methods
				// here do with using.
				GraphicsPath path = new GraphicsPath();
				path.AddRectangle(CursorMinRect);
				Region rgn = new Region(path);
				path.Dispose();
				return rgn;
			}
		}
		public Region CursorMaxRegion
		{
			get
			{
				GraphicsPath path = new GraphicsPath();
				path.AddRectangle(CursorMaxRect);
				Region rgn = new Region(path);
				path.Dispose();
				return rgn;
			}
		}
		private Bitmap Image
		{
			get { return image_; }
			set { image_ = value; }
		}
		private static PointF ComputeFocus(float depth, RectangleF rect)
		{
			// Focus scales for the path gradient are computed as 1 − (2·depth + 1)/size per axis.
			// The caller passes depth = column height / 2.5, so a column 10 high gets depth 4 and
			// a vertical scale of 1 − 9/10 = 0.1, and a width of 200 gives 1 − 9/200 = 0.955.
			float scaleX = (2.0f * depth + 1.0f) / rect.Width;
			float scaleY = (2.0f * depth + 1.0f) / rect.Height;
			float xr = 1.0f - scaleX;
			float yr = 1.0f - scaleY;
			return new PointF(xr, yr);
		}
		private static GraphicsPath ComputeClipPath(RectangleF r)
		{
			// Builds a polygon along the top edge, cut by a line through two points inset by half
			// the shorter side. For a 200×10 rectangle at the origin the points are (0,0),
			// (200,0), (195,5), (5,5) and (0,10).
			float d = Math.Min(r.Width, r.Height) / 2.0f;
			PointF[] pts = new PointF[5];
			pts[0] = new PointF(0.0f, 0.0f);
			pts[1] = new PointF(r.Width, 0.0f);
			pts[2] = (r.Width < r.Height) ? new PointF(d, d) : new PointF(r.Width-d, r.Height-d);
			pts[3] = (r.Width < r.Height) ? new PointF(r.Width-d, r.Height-d) : new PointF(d, d);
			pts[4] = new PointF(0.0f, r.Height);

			Matrix transform = new Matrix();
			// The points are built relative to r's corner and then shifted to r's position.
			transform.Translate(r.X, r.Y);
			transform.TransformPoints(pts);
			transform.Dispose();
			byte[] types = {(byte)PathPointType.Start,
				(byte)PathPointType.Line, (byte)PathPointType.Line,
				(byte)PathPointType.Line, (byte)PathPointType.Line};
			// The figure is left open; a Region built from it fills it as if it were closed.
			GraphicsPath path = new GraphicsPath(pts, types);
			return path;
		}
		private void ComputeAllSketchs()
		{
			if((DrawingRect.Width == 0) ||
				(DrawingRect.Height == 0))
				return;

			foreach(BarSketch sketch in allSketchs_)
			{
				ComputeSketch(sketch);
			}
		}
		private BarSketch ComputeSketch(BarSketch sketch)
		{
			if((DrawingRect.Width == 0) ||
				(DrawingRect.Height == 0))
					return sketch;  // cant do much

			// The previous path is released before each rebuild.
			if(sketch.path != null)
				sketch.path.Dispose();
			sketch.path = new GraphicsPath();

			float pathWidth			= (float)DrawingRect.Width;
			float columnHeight		= (float)cursor_.Height * ColumnScale;
			float tickHeight		= columnHeight * TickScale;

			// A square tick, tickHeight wide, standing above y = 0, which is the column's top
			// edge.
			PointF[] tickPath =
			{
				new PointF(0.0f,			0.0f),
				new PointF(0.0f,			-tickHeight),
				new PointF(tickHeight,		-tickHeight),
				new PointF(tickHeight,		0.0f),
			};

			PointF[] columnPath =
			{
				(PointF)new SizeF(pathWidth,0.0f),
				(PointF)new SizeF(pathWidth,columnHeight),
				(PointF)new SizeF(0.0f,		columnHeight),
				(PointF)new SizeF(0.0f,		0.0f),
			};

			// Spacing that puts the first and last ticks at RangeMin and RangeMax: a 200-pixel
			// span with 5 ticks gives 50.
			float dx = (RelativeLocation(RangeMax)-RelativeLocation(RangeMin))/(Ticks-1);

			Matrix tickTxfrm = new Matrix();
			tickTxfrm.Translate(ZeroOffset-tickHeight/2.0f, 0.0f);

			for(int i=0; i<Ticks; i++)
			{
				// The tick points are transformed in place, so each pass moves them further. The
				// first pass centres the tick on ZeroOffset and each later pass adds dx, giving
				// centres 10, 60, 110, 160 and 210 in the example. Ticks and column lines go into
				// one figure, forming a single outline.
				tickTxfrm.TransformPoints(tickPath);
				sketch.path.AddLines(tickPath);
				tickTxfrm.Reset();
				tickTxfrm.Translate(dx, 0.0f);
			}
			tickTxfrm.Dispose();

			// fill column
			sketch.path.AddLines(columnPath);

			// close path
			sketch.path.CloseFigure();

			// center path
			Matrix trans = new Matrix();
			trans.Translate(0.0f, ((float)DrawingRect.Height-sketch.path.GetBounds().Height)/2.0f);
			sketch.path.Transform(trans);
			trans.Dispose();

			// compute column bounds slightly smaller so all pixels are inside
			sketch.columnBounds = sketch.path.GetBounds();
			// Drops the tick strip so the bounds start at the column's top edge; the gradients,
			// the upper-left region and the blur rectangle all derive from these bounds.
			sketch.columnBounds.Y += tickHeight;
			sketch.columnBounds.Height -= tickHeight - 1;	// thin bottom

			// lighting effect foci
			sketch.focus = ComputeFocus(sketch.columnBounds.Height/2.5f,
				sketch.columnBounds);

			// store regions
			if(sketch.region != null)
				sketch.region.Dispose();
			// Region of the whole outline, ticks included, used later to clip the linear shading.
			sketch.region = new Region(sketch.path);

			// store upper left effects
			if(sketch.columnPath != null)
				sketch.columnPath.Dispose();
			sketch.columnPath = new GraphicsPath();
			sketch.columnPath.AddRectangle(sketch.columnBounds);
			sketch.columnPath.CloseFigure();
			GraphicsPath ulPath = ComputeClipPath(sketch.columnBounds);
			if(sketch.ulRegion != null)
				sketch.ulRegion.Dispose();
			sketch.ulRegion = new Region(ulPath);
			ulPath.Dispose();

			// store gaussian effects
			RectangleF inflated = RectangleF.Inflate(sketch.columnBounds,-1.5f,-1.5f);
			// Inset 1.5 pixels on every side and truncated to whole pixels; the blur in DrawBar is
			// confined to it.
			sketch.gaussRect = new Rectangle(
				(int)inflated.X,
				(int)inflated.Y,
				(int)inflated.Width,
				(int)inflated.Height
				);

			if(sketch.image != null)
				sketch.image.Dispose();
			// Blank ARGB canvas of DrawingRect's size, which DrawBar paints the background into.
			sketch.image = new Bitmap(DrawingRect.Width, DrawingRect.Height, PixelFormat.Format32bppArgb);

			return sketch;
		}
		private void DrawCursorAndFill()
		{
			BarSketch sketch = GetSketch(1);

			if(Image != null)
				Image.Dispose();
			// Works on a clone each call so the cached background never receives the fill or
			// cursors; the previous clone is disposed first.
			Image = (Bitmap)sketch.image.Clone();

			Graphics g = Graphics.FromImage(Image);

			GraphicsState gState = g.Save();

			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;

			DrawFill(g);
			// The fill goes first so that the cursors and their highlight draw over it.
			if(ShowCursors)
			{
				DrawCursor(g);
				DrawHiliteCursor(g);
			}
			g.Restore(gState);
			g.Dispose();
		}
		private void DrawHiliteCursor(Graphics g)
		{
			if(HiliteCursor)
			{
				using(Brush brush = new SolidBrush(HiliteColor))
				{
					g.FillRectangle(brush, CursorMinRect);
					g.FillRectangle(brush, CursorMaxRect);
				}
			}
		}
		private void DrawCursor(Graphics g)
		{
			g.DrawImage(Cursor, CursorMinRect);
			g.DrawImage(Cursor, CursorMaxRect);
		}
		private void DrawFill(Graphics g)
		{
			GraphicsState gState = g.Save();

			g.PageUnit = GraphicsUnit.Pixel;

			BarSketch sketch = GetSketch(1);

			float f01 = RelativeLocation(ValueMin);
			float f02 = RelativeLocation(ValueMax);
			RectangleF orig = sketch.path.GetBounds();
			RectangleF fillBounds =
				new RectangleF(orig.X+f01, orig.Y,
				f02-f01, orig.Height);
			// Growing the clip 4 pixels up and down keeps it from cutting the widened outline at
			// the top and bottom.
			fillBounds.Inflate(new SizeF(0.0f, 4.0f));

			using(Region clip = new Region(fillBounds))
			{
				using(GraphicsPath fillPath = (GraphicsPath)sketch.path.Clone())
				{
					using(Pen pen = new Pen(Color.FromArgb(200, CustomColor.ButtonYellow), 2f))
					{
						using(SolidBrush brush = new SolidBrush(Color.FromArgb(200, CustomColor.ButtonYellow)))
						{
							// Widen turns the path into its 2-pixel outline, so the yellow traces
							// the ticks and column edges between the two values rather than
							// filling the column.
							fillPath.Widen(pen);
							g.Clip = clip;
							g.FillPath(brush, fillPath);
						}
					}
				}
			}
						
			g.Restore(gState);
		}
		private void DrawBar()
		{
			// select sketch
			BarSketch sketch = GetSketch(1);

			// colorize
			Color baseColor = Color.FromArgb(240, 243, 245);
			// For this base colour, 0.3 gives about (58, 76, 87), while 1.1 pushes luminance past
			// 1, where it is capped, giving white.
			Color paleColor = ColorSpaceConversion.ModifyLuminance(baseColor, 0.3f);
			Color paleColor2 = ColorSpaceConversion.ModifyLuminance(baseColor, 0.95f);
			Color hotColor = ColorSpaceConversion.ModifyLuminance(baseColor, 1.1f);
				
			// draw into bitmap
			Graphics g = Graphics.FromImage(sketch.image);

			GraphicsState gState = g.Save();
			
			g.SmoothingMode = SmoothingMode.AntiAlias;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;
			
			// draw ticks
			using(Brush tickBrush = new SolidBrush(TickColor))
			{
				// Fills the whole outline, column included, in TickColor; the later layers paint
				// over the column part.
				g.FillPath(tickBrush, sketch.path);
			}

			// draw fill
			using(PathGradientBrush pbrush = new PathGradientBrush(sketch.columnPath))
			{
				pbrush.SurroundColors = new Color[] {paleColor};
				pbrush.CenterColor = hotColor;
				pbrush.FocusScales = sketch.focus;
				g.FillPath(pbrush, sketch.columnPath);

				// A second pass with the lighter edge colour, clipped to the upper-left region
				// from ComputeClipPath, lightens that part of the column.
				pbrush.SurroundColors = new Color[] {paleColor2};
				g.Clip = sketch.ulRegion;
				g.FillPath(pbrush, sketch.columnPath);
			}

			Color ulColor = Color.FromArgb(175, Color.Black);
			Color lrColor = Color.FromArgb(100, Color.White);
			
			using(LinearGradientBrush lbrush =
					  new LinearGradientBrush(sketch.columnBounds,
												  ulColor,
												  lrColor,
												  LinearGradientMode.Horizontal))
			{
				// Translucent dark-to-light horizontal shading, limited to the outline's region.
				g.Clip = sketch.region;
				g.FillRectangle(lbrush, sketch.columnBounds);
			}
			
			ImageEffects.ApplyGaussian(sketch.image, sketch.gaussRect);
			
			g.Restore(gState);
			g.Dispose();
		}
		public void Draw(Graphics g, Rectangle clipRectangle)
		{
			if(DrawingRect.Width > 0 && DrawingRect.Height > 0)
			{
				// offscreen draw if necessary
				if(UpdateDrawing)
				{
					// The costly rebuild runs only after a setter marked the drawing stale;
					// otherwise the cached background bitmap is reused.
					ComputeAllSketchs();
					DrawBar();
					UpdateDrawing = false;
				}

				// clip to screen
				Rectangle clip = Rectangle.Intersect(clipRectangle, DrawingRect);

				// Moves the clip into bitmap coordinates: with DrawingRect at (0, 14) and a clip
				// of (0, 0, 200, 40), the intersection is (0, 14, 200, 26) and the source is (0,
				// 0, 200, 26). With a null Graphics the overlay is still redrawn but not copied.
				Rectangle src = clip;
				src.Offset(-DrawingRect.X, -DrawingRect.Y);

				// draw cursor overlay
				DrawCursorAndFill();

				// insert in graphics
				if(g != null)
					g.DrawImage(Image, clip, src, GraphicsUnit.Pixel);
			}
		}
		/// <summary>
		/// Cached geometry and background bitmap for one bar: ComputeSketch fills the fields,
		/// DrawBar paints the image, and Dispose releases every GDI+ object.
		/// </summary>
		private class BarSketch : IDisposable
		{
			public GraphicsPath path;
			public Region region;
			public GraphicsPath columnPath;
			public Bitmap image;
			public PointF focus;
			public Region ulRegion;
			public Rectangle gaussRect;
			public int position;
			public RectangleF columnBounds;
			public void Dispose()
			{
				if(path != null)
					path.Dispose();
				if(region != null)
					region.Dispose();
				if(ulRegion != null)
					ulRegion.Dispose();
				if(columnPath != null)
					columnPath.Dispose();
				if(image != null)
					image.Dispose();
				GC.SuppressFinalize(this);
			}
		}
	}

	#endregion BrightnessRangeBar
}
