/*
 * Draws a horizontal or vertical threshold gauge: a tick-marked column with shaded edges, a
 * pass/fail fill comparing ColumnLevel with Threshhold, and an optional cursor marking the
 * threshold. Column and tick geometry plus a shaded background bitmap are cached in the BarSketch
 * at position 1. Draw rebuilds that cache whenever a layout setter has raised UpdateDrawing. Every
 * Draw then paints the fill and cursor onto a copy of the background and copies the clipped area
 * to the target. Values map to pixels through RelativeValue and RelativeLocation, and back through
 * ValueAtLocation, which the point and tracking methods use to set Threshhold from mouse
 * positions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace Cognex.Windows.Forms{
	class Threshometer : IDisposable
	{
		/// <summary>
		/// Holds the cached geometry and background bitmap for one bar; Dispose releases whichever
		/// of its GDI+ objects are non-null.
		/// </summary>
		class BarSketch : IDisposable {
			public GraphicsPath path;
			public PointF focus;
			public System.Drawing.Region ulRegion;
			public int position;
			public RectangleF columnBounds;
			public GraphicsPath columnPath;
			public Rectangle gaussRect;
			public Bitmap image;
			public void Dispose() {
				if (path != null) {
					path.Dispose();
				}
				if(ulRegion != null) {
					ulRegion.Dispose();
				}
				if (columnPath != null) {
					columnPath.Dispose();
				}
				if (image != null) {
					image.Dispose();
				}
				GC.SuppressFinalize(this);
			}
		}
		#region public members and functions
		public	Threshometer(Bitmap cursor)
		{
			Cursor = cursor;
			AddSketch();
		}
		/// <summary>
		/// The given column scale replaces the default one third of the cursor height.
		/// </summary>
		public	Threshometer(Bitmap cursor, float colScale) {
			Cursor = cursor;
			columnScale_ = colScale;
			AddSketch();
		}
		/// <summary>
		/// With no cursor bitmap, the cursor size comes from these dimensions and the column takes
		/// two thirds of the cursor height.
		/// </summary>
		public Threshometer(int cursorWidth, int cursorHeight) {
			Cursor = null;
			CursorWidth = cursorWidth;
			CursorHeight = cursorHeight;
			columnScale_ = 2.0F/3.0F;
			AddSketch();
		}


		#region IDisposable Members
		/// <summary>
		/// The cursor bitmap handed to a constructor is disposed here, so the gauge owns it.
		/// </summary>
		public void Dispose() {
			if (Cursor != null) {
				Cursor.Dispose();
			}
			foreach (BarSketch sketch in allSketchs_) {
				sketch.Dispose();
			}
			GC.SuppressFinalize(this);
		}
		#endregion
		public bool  ShowCursor {
			get {
				return showCursor_;
			}
			set {
				showCursor_ = value;
			}
		}
		/// <summary>
		/// Falls back to 1 when the cursor has no size, which includes every case where ShowCursor
		/// is false, because CursorWidth and CursorHeight then return 0.
		/// </summary>
		public float ColumnScale {
			get {
				if (((CursorHeight==0)||(CursorWidth == 0))) {
					return 1.0F;
				} else { 
					return columnScale_; 
				}
			}
		}
		public float ColumnHeight {
			get {
				return CursorHeight*ColumnScale;
			}
		}
		
		/// <summary>
		/// Negative and unchanged values are ignored; a real change flags the cached geometry for
		/// rebuild. Threshhold and ColumnLevel need no such flag because the fill and cursor are
		/// repainted on every Draw.
		/// </summary>
		public int Ticks {
			get {
				return ticks_;
			}
			set {
				if (ticks_ != value)
					if (value >= 0) {
						ticks_ = value;
						UpdateDrawing = true;
					}
			}
		}
		public float Threshhold {
			get {
				return threshhold_;
			}
			set {
				if (threshhold_ != value)
					threshhold_ = value;
			}
		}

		public float ColumnLevel {
			get {
				return columnLevel_;
			}
			set {
				if (columnLevel_ != value)
					columnLevel_ = value;
			}
		}

		public float RangeMin{
			get {
				return rangeMin_;
			}
			set {
				rangeMin_ = value;
			}
		}
		public float RangeMax {
			get {
				return rangeMax_;
			}
			set {
				rangeMax_ = value;
			}
		}
		
		/// <summary>
		/// Inverse of RelativeLocation, with x measured from ZeroOffset. Example: horizontal width
		/// 220, ZeroOffset 10, range 0..100 gives a span of 200, so x=50 maps to 50*100/200+0 = 25.
		/// The result is clamped into RangeMin..RangeMax.
		/// </summary>
		public float ValueAtLocation(float x) {
			float value = 
				((x) * (RangeMax-RangeMin) 
				/ (RelativeLocation(RangeMax)
				   - RelativeLocation(RangeMin))
				+ (RangeMin)); 
			return Math.Min(Math.Max(RangeMin,value), RangeMax);
		}
		public float TickScale {
			get {
				return tickScale_;
			}
		}
		public float TickHeight {
			get {
				return ColumnHeight*TickScale;
			}
		}
		public Color TickColor {
			get {
				return tickColor_;
			}
		}
		public Color PassColor {
			get {
				return passColor_;
			}
			set {
				passColor_ = value;
			}
		}
		public Color FailColor {
			get {
				return failColor_;
			}
			set {
				failColor_ = value;
			}
		}
		public Color HiliteColor {
			get {
				return hiliteColor_;
			}
		}
		public bool HiliteCursor {
			get {
				return hiLiteCursor_;
			}
			set {
				hiLiteCursor_ = value;
			}
		}
		public PointF CursorCenterOffset {
			get {
				return cursorCenterOffset_;
			}
			set {
				cursorCenterOffset_ = value;
			}	
		}
		public float BezelDepth {
			get {
				return bezelDepth_;
			}
			set {
				if (value != bezelDepth_)
					if (value >= 0) {
						bezelDepth_ = value;
						UpdateDrawing = true;
					}
			}
		}
		public float SpecularAngle {
			get {
				return specularAngle_;
			}
			set {
				if (value != specularAngle_)
					if ((value >= 0) && (value <= 360)) {
						specularAngle_ = value;
						UpdateDrawing = true;
					}
			}
		}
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

		public bool IsVertical {
			get {
				return isVertical_;
			}
			set {
				if (isVertical_ != value) {
					isVertical_ = value;
					UpdateDrawing = true;
				}
			}
		}
		#endregion
		#region private members and functions
		private float columnScale_ = 1.0F/3.0F;
		private bool showCursor_;
		private int ticks_ = 5;
		private float threshhold_;
		private float columnLevel_;
		private float rangeMin_;
		private float rangeMax_ = 100.0f;
		private float tickScale_ = 1.0F/6.0F;
		private Color tickColor_ = CustomColor.CoolGrey210;
		private Color passColor_ = CustomColor.Pass;
		private Color failColor_ = CustomColor.Fail;
		private Color hiliteColor_ = Color.FromArgb(20, CustomColor.ButtonYellow);
		private bool hiLiteCursor_;
		private PointF cursorCenterOffset_;
		private float bezelDepth_ = 3.0f;
		private float specularAngle_ = 55;
		private Rectangle drawingRect_ = new Rectangle();
		private bool isVertical_;

		private Bitmap cursor_;
		private List<BarSketch> allSketchs_ = new List<BarSketch>();
		private int cursorHeight_;
		private int cursorWidth_;
		private bool updateDrawing_;
		private bool tracking_;	
		private float hitOffset_;
		// cashed color of the whole bar.
		private Bitmap image_;

		private Bitmap Cursor {
			get 
			{
				return cursor_;
			}
			set 
			{
				cursor_ = value;
			}
		}
		
		/// <summary>
		/// Pixel distance from the bar's start edge to RangeMin's location: half the cursor width
		/// plus the centre offset along the bar's axis, so the cursor centre can reach both ends
		/// while staying inside DrawingRect.
		/// </summary>
		private float ZeroOffset {
			get {
				return (IsVertical? 
					CursorCenterOffset.Y:CursorCenterOffset.X) + CursorWidth/2.0F;
			}
		}
		/// <summary>
		/// Returns the fraction of the range in 0..1, clamped. If RangeMax is below RangeMin, both
		/// signs flip so the fraction still runs from RangeMin. Example: range 100..0 and x=25 give
		/// -75/-100, flipped to 75/100 = 0.75.
		/// </summary>
		private float RelativeValue(float x) 
		{
			float num = (x - RangeMin);
			float den = (RangeMax - RangeMin);
			if (den < 0) {
				den*= -1.0f;
				num*= -1.0f;
			}
			return Math.Min(Math.Max(0.0f,num),den)/den;
		}
		/// <summary>
		/// Maps a value to a pixel along the bar, leaving ZeroOffset free at each end. Example:
		/// width 220, ZeroOffset 10, fraction 0.25 gives 0.25*200+10 = 60.
		/// </summary>
		private float RelativeLocation(float v) {
			return IsVertical
				? 
				(RelativeValue(v)
				* (DrawingRect.Height - 2*ZeroOffset)
				+ ZeroOffset)
				:(RelativeValue(v)
				* (DrawingRect.Width - 2*ZeroOffset)
				+ ZeroOffset);
		}
		/// <summary>
		/// Places the cursor so that its CursorCenter sits on the threshold's location along the
		/// bar and on the centre line of sketch 1's path across it. Vertical mode swaps width and
		/// height to match the rotated bitmap.
		/// </summary>
		private RectangleF CursorRect {
			get 
			{
				RectangleF cr = GetSketch(1).path.GetBounds();
				PointF sc=CursorCenter;
				if(IsVertical) {
					float y = RelativeLocation(Threshhold) - sc.Y;
					float x = cr.X + cr.Width/2.0F - sc.X;
					return new RectangleF(x,y,CursorHeight,CursorWidth);
				} else {
					float x = RelativeLocation(Threshhold)-sc.X;
					float y = cr.Y + cr.Height/2.0F -sc.Y;
					return new RectangleF(x,y,CursorWidth,CursorHeight);
				}
			}
		}

		private PointF CursorCenter 
		{
			get 
			{
				return new PointF(
					CursorWidth/2.0F + CursorCenterOffset.X,
					CursorHeight/2.0F + CursorCenterOffset.Y
					);
			}
		}
		/// <summary>
		/// Returns 0 while ShowCursor is false, which also removes the cursor's share of
		/// ZeroOffset.
		/// </summary>
		public int CursorHeight {
			get {
				return ShowCursor 
					? 
						(Cursor == null
							? 
							cursorHeight_
							: 
							Cursor.Height) 
					: 0; 
			}
			set{ cursorHeight_ = value; } 
		}
		public int CursorWidth {
			get { 
				return ShowCursor 
					? 
					(Cursor == null
						? 
						cursorWidth_
						: 
						Cursor.Width)
					: 0; 
			}
			set{ cursorWidth_ = value; }
		}
		private bool UpdateDrawing {
			get { return updateDrawing_; }
			set { updateDrawing_ =value;}
		}
		/// <summary>
		/// Positions are 1-based, so the only sketch created by the constructors is found by
		/// GetSketch(1).
		/// </summary>
		private void AddSketch() {
			BarSketch bs = new BarSketch();
			allSketchs_.Add(bs);
			bs.position = allSketchs_.Count;
			UpdateDrawing = true;
		}
		/// <summary>
		/// An unknown position yields a fresh empty sketch whose fields are null or default.
		/// </summary>
		private BarSketch GetSketch(int position) {
			foreach (BarSketch b in allSketchs_) {
				if (position == b.position) {
					return b;
				}
			}
			return new BarSketch();
		}
		public void UpdateValueToPoint(int x) 
		{
			// x is in the bar bitmap's coordinates, as RelativeLocation produces them; subtracting
			// ZeroOffset makes the threshold land exactly under x.
			Threshhold = ValueAtLocation(x - ZeroOffset);
		}
		/// <summary>
		/// Adds the offset captured by StartTracking, so the cursor keeps the grab point instead of
		/// jumping. Example: left edge at 50 and mouse down at 58 gives an offset of -8; moving to
		/// 78 sets the value at location 70.
		/// </summary>
		public void UpdateTrackingValues(int x) {
			Threshhold = ValueAtLocation((x) + hitOffset_); 
		}

		public bool Tracking {
			get { return tracking_; }
		}
		public void StartTracking(int x){
			// Offset from the pressed point to the cursor's leading edge, which maps back to the
			// current threshold through ValueAtLocation.
			hitOffset_ = (IsVertical ? CursorRect.Y : CursorRect.X)-x;
			tracking_ = true;
		}
		public void StopTracking(){ 
			hitOffset_ = 0;
			tracking_=false;
		}
		public bool IsHit(Point p) {
			// The temporary region is disposed after the hit test; callers of CursorRegion own the
			// region it returns.
			using (Region r = CursorRegion) {
				return r.IsVisible(p);
			}
		}
		public Region CursorRegion {
			get {
				using (GraphicsPath cr = new GraphicsPath()) {
					cr.AddRectangle(CursorRect);
					return new Region(cr);
				}
			}
		}

		private Bitmap Image {
			get {
				return image_;
			}
			set {
				image_ = value;
			}
		}

		#endregion
		/// <summary>
		/// Focus scales for a PathGradientBrush: the part of the rectangle kept at the centre
		/// colour, leaving about 2*depth+1 pixels of falloff per dimension. Example: width 30 and
		/// depth 12 give 1-25/30 ≈ 0.167.
		/// </summary>
		private static PointF ComputeFocus(float depth, RectangleF rect) {
			float fx = 1.0F-(2.0F*depth+1)/rect.Width;
			float fy = 1.0F-(2.0F*depth+1)/rect.Height;
			return new PointF(fx,fy);
		}

		/// <summary>
		/// Builds a five-point polygon over the upper-left half of the rectangle, split by mitred
		/// diagonals from the far corners to the centre line. Example: 100x20 gives
		/// (0,0),(100,0),(90,10),(10,10),(0,20) before translation to r's origin.
		/// </summary>
		private static GraphicsPath ComputeClipPath(RectangleF r) {
			float smallSide = Math.Min(r.Width,r.Height)/2F;
			PointF[] pts =  {
							   new PointF(0,0),
							   new PointF(r.Width,0),
							   new PointF(r.Width < r.Height ? smallSide:r.Width-smallSide, r.Width < r.Height ? smallSide: r.Height - smallSide),
							   new PointF(r.Width < r.Height ? r.Width-smallSide:smallSide, r.Width < r.Height ? r.Height - smallSide:smallSide),
							   new PointF(0,r.Height)
			};

			Matrix m = new Matrix();
			m.Translate(r.X,r.Y);
			m.TransformPoints(pts);
			m.Dispose();
			byte[] types = {
							   (byte) PathPointType.Line,
							   (byte) PathPointType.Line,
							   (byte) PathPointType.Line,
							   (byte) PathPointType.Line,
							   (byte) PathPointType.Line
						   };
			GraphicsPath p = new GraphicsPath(pts,types);
			return p;
		}
		private void ComputeAllSketchs() {
			// Nothing can be laid out in an empty drawing area, so the sketches keep their
			// previous contents.
			if ((DrawingRect.Width == 0) || (DrawingRect.Height == 0)) {
				return;
			}
			foreach (BarSketch bs in allSketchs_) {
				ComputeSketch(bs);
			}
		}
		/// <summary>
		/// The body is the column rectangle. Its thickness is the cursor height, or the drawing
		/// area's cross size when there is no cursor height, times ColumnScale. Vertical mode uses
		/// CursorHeight because the cursor is rotated. Ticks are squares of side tickSize placed
		/// outside the body's near edge at negative coordinates.
		/// </summary>
		private BarSketch ComputeSketch(BarSketch sketch) {
			if((DrawingRect.Width == 0) || (DrawingRect.Height == 0))
			{
				return sketch;
			}
			if (sketch.path != null) {
				sketch.path.Dispose();
			}
			sketch.path = new GraphicsPath();
			float bodyWidth;
			float bodyHeight;
			if (IsVertical) {
				bodyWidth = (CursorHeight>0?CursorHeight:DrawingRect.Width) * (ColumnScale > 0 ? ColumnScale : 1);
				bodyHeight = DrawingRect.Height;

			} else {
				bodyWidth = DrawingRect.Width;
				bodyHeight = (CursorHeight>0?CursorHeight:DrawingRect.Height) * (ColumnScale);
			}
			float tickSize = (IsVertical ? bodyWidth:bodyHeight)*TickScale;

			PointF[] l1 = (IsVertical ? (new PointF[] {
				new PointF(0F,0F),
				new PointF(-tickSize,0F),
				new PointF(-tickSize,tickSize),
				new PointF(0F,tickSize)}) : (new PointF[]{
				new PointF(0F,0F),
				new PointF(0F,-tickSize),
				new PointF(tickSize,-tickSize),
				new PointF(tickSize,0F)})
				);

			PointF[] body = new PointF[]{
				new PointF(bodyWidth,0),
				new PointF(bodyWidth,bodyHeight), 
				new PointF(0,bodyHeight),
				new PointF(0,0)
			};


			// Spacing puts the first and last ticks at the locations of RangeMin and RangeMax.
			// Example: a span of 200 with 5 ticks gives 50.
			float tickPos = (RelativeLocation(RangeMax)-RelativeLocation(RangeMin))/(Ticks -1);
			Matrix m = new Matrix();
			if (IsVertical) {
				m.Translate(0F,ZeroOffset-tickSize/2);
			} else {
				m.Translate(ZeroOffset-tickSize/2,0F);
			}
			// l1 is transformed in place, so translations accumulate. The first one centres a tick
			// on ZeroOffset; each later one steps by tickPos.
			for (int i=0; i < Ticks; i++) 
			{
				m.TransformPoints(l1);
				sketch.path.AddLines(l1);
				m.Reset();
				if (IsVertical) {
					m.Translate(0F,tickPos);
				} else {
					m.Translate(tickPos,0F);
				}
			}
			sketch.path.AddLines(body);
			sketch.path.CloseFigure();
			m.Reset();
			// Centres the whole tick and body shape across the drawing area.
			if (IsVertical) {
				m.Translate((DrawingRect.Width-sketch.path.GetBounds().Width)/2,0);
			} else {
				m.Translate(0,(DrawingRect.Height-sketch.path.GetBounds().Height)/2);
			}
			sketch.path.Transform(m);
			m.Dispose();
			// Strips the tick band from the path bounds. The size shrinks by tickSize-1, leaving
			// one pixel beyond the body.
			sketch.columnBounds = sketch.path.GetBounds();
			if (Ticks > 0) {
				if (IsVertical) {
					sketch.columnBounds.Width -= (tickSize-1); 
					sketch.columnBounds.X += tickSize;
				} else {
					sketch.columnBounds.Y += tickSize;   
					sketch.columnBounds.Height -= (tickSize-1);
				}
			}
			// The falloff depth is the column thickness divided by 2.5.
			sketch.focus = ComputeFocus((IsVertical?sketch.columnBounds.Width:sketch.columnBounds.Height)/2.5F,sketch.columnBounds);

			if (sketch.columnPath != null) {
				sketch.columnPath.Dispose();
			}
			sketch.columnPath = new GraphicsPath();
			sketch.columnPath.AddRectangle(sketch.columnBounds);
			sketch.columnPath.CloseFigure();
			GraphicsPath ClipP = Threshometer.ComputeClipPath(sketch.columnBounds);
			if (sketch.ulRegion != null) {
				sketch.ulRegion.Dispose();
			}
			sketch.ulRegion = new Region(ClipP);
			ClipP.Dispose();
			// Shrinks the bounds by 1.5 pixels per side, then truncates them to integers for the
			// ApplyGaussian call in DrawBar.
			RectangleF gaussRect = 
				RectangleF.Inflate(sketch.columnBounds,-1.5F,-1.5F);
			sketch.gaussRect = new Rectangle((int)gaussRect.X,(int)gaussRect.Y,(int)gaussRect.Width,(int)gaussRect.Height);
			if (sketch.image != null) {
				sketch.image.Dispose();
			}
			// A fresh blank bitmap the size of the drawing area, painted afterwards by DrawBar.
			sketch.image = 
				new Bitmap(DrawingRect.Width, DrawingRect.Height,
				System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			return sketch;
		}
		/// <summary>
		/// Paints on a clone, so the cached background stays untouched for the next call. Sketch
		/// 1's image must exist, which Draw ensures before calling this.
		/// </summary>
		private void DrawCursorAndFill() 
		{
			BarSketch sketch = GetSketch(1);
			if (Image != null) {
				Image.Dispose();
			}
			Image = (Bitmap) sketch.image.Clone();
			using (Graphics g = Graphics.FromImage(Image)) 
			{
				GraphicsState state = g.Save();
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
				this.DrawFill(g);
				if (ShowCursor) {
					this.DrawCursor(g);
					this.DrawHiliteCursor(g);
				}
				g.Restore(state);
			}
		}
		private void DrawHiliteCursor(Graphics g) {
			if (HiliteCursor) {
				using ( Brush h = new SolidBrush(HiliteColor)) 
				{
					g.FillRectangle(h, CursorRect);
				}
			}
		}
		/// <summary>
		/// Vertical mode rotates a temporary copy 90°, leaving the cursor bitmap unchanged. Without
		/// a bitmap, a 3-pixel black line is drawn across the column at the threshold.
		/// </summary>
		private void DrawCursor(Graphics g) 
		{
			if (Cursor != null) {
				if (IsVertical) 
				{
					using (Bitmap cursor = new Bitmap(Cursor)) {
						cursor.RotateFlip(RotateFlipType.Rotate90FlipNone);
						g.DrawImage(cursor,CursorRect);
					}
				} else {
					g.DrawImage(Cursor,CursorRect);
				}
			} else {
				using (Pen p = new Pen(Color.Black, 3)) {
					BarSketch sketch = GetSketch(1);
					RectangleF r = sketch.columnBounds;
					if (IsVertical) {
						float pt = RelativeLocation(Threshhold);
						float l = r.X;
						float w = r.Width;
						g.DrawLine(p,l,pt,l+w,pt);
					} else {
						float pt = RelativeLocation(Threshhold);
						float t = r.Y;
						float h = r.Height;
						g.DrawLine(p,pt,t,pt,t+h);
					}
				}		
			}
		}

		/// <summary>
		/// Compares rounded values, so level 70.4 against threshold 60 takes the first branch (70
		/// &gt; 60), while 60.4 against 60.2 does not. Both colours get alpha 165.
		/// </summary>
		private void DrawFill(Graphics g) 
		{
			BarSketch sketch = GetSketch(1);
			float cursorColumn = RelativeLocation(ColumnLevel);
			float cursorValue = RelativeLocation(Threshhold);
			RectangleF ColumnBounds = sketch.columnBounds;
			Color passColor_ = Color.FromArgb(165, PassColor);
			Color failColor_ = Color.FromArgb(165, FailColor);
			if (Math.Round(ColumnLevel) > Math.Round(Threshhold))// Fail Case - part of it is red
			{
				using (Brush failB = new SolidBrush(failColor_)) {
					RectangleF failRect =
						(IsVertical ?
						new RectangleF(ColumnBounds.X, ColumnBounds.Y,
						ColumnBounds.Width, cursorValue) :
						new RectangleF(ColumnBounds.X, ColumnBounds.Y,
						cursorValue, ColumnBounds.Height));
					g.FillRectangle(failB, failRect);
				}
				using (Brush passB = new SolidBrush(passColor_)) 
				{
					RectangleF passRect =
						(IsVertical ?
						new RectangleF(ColumnBounds.X, cursorValue,
						ColumnBounds.Width, cursorColumn-cursorValue) :
						new RectangleF(cursorValue, ColumnBounds.Y,
						cursorColumn-cursorValue, ColumnBounds.Height));
					g.FillRectangle(passB,passRect);
				}
			} else {
				// Level not above threshold: FailColor covers the column up to the level location,
				// measured from the far end when vertical.
				using (Brush failB = new SolidBrush(failColor_)) 
				{
					RectangleF failRect = 
						(IsVertical ?
						new RectangleF(ColumnBounds.X,
						ColumnBounds.Y+ColumnBounds.Height-cursorColumn,
						ColumnBounds.Width,cursorColumn) :
						 new RectangleF(ColumnBounds.X,
						ColumnBounds.Y,
						cursorColumn,
						ColumnBounds.Height)); 
					g.FillRectangle(failB,failRect);
				}
			}
		}

		/// <summary>
		/// Fills the ticks and body with TickColor. A gradient with surround colour c3 then covers
		/// the column, and a second with c2, clipped to ulRegion, repaints its upper-left half.
		/// Finally ApplyGaussian gets the image and gaussRect.
		/// </summary>
		private void DrawBar() 
		{
			Color c1 = Color.FromArgb(240, CustomColor.CoolGrey240);
			Color c2 = ColorSpaceConversion.ModifyLuminance(c1,.95F);
			Color c3 = ColorSpaceConversion.ModifyLuminance(c1,.3F);
			Color color = Color.White;
			BarSketch bs = GetSketch(1);
			using (Graphics g = Graphics.FromImage(bs.image)) 
			{
				GraphicsState state = g.Save();
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality	;
				using (Brush b = new SolidBrush(TickColor))
					g.FillPath(b,bs.path);
				using (PathGradientBrush brush = new PathGradientBrush(bs.columnPath)) {
					brush.SurroundColors = new Color[]{c3};
					brush.CenterColor = color;
					brush.FocusScales = bs.focus;
					g.FillPath(brush,bs.columnPath);
				}
				using (PathGradientBrush brush = new PathGradientBrush(bs.columnPath)) {
					brush.SurroundColors = new Color[] {c2};
					brush.CenterColor = color;                    
					brush.FocusScales = bs.focus;
					g.Clip = bs.ulRegion;
					g.FillPath(brush,bs.columnPath);
				}
				ImageEffects.ApplyGaussian(bs.image, bs.gaussRect);
				g.Restore(state);
			}
		}
		/// <summary>
		/// The cache is rebuilt only when flagged. The first rectangle passed to DrawImage is the
		/// destination in control coordinates; the second is the matching area of the bitmap.
		/// Example: DrawingRect at (10,5) with clip (0,0,50,50) gives (10,5,40,45) and (0,0,40,45).
		/// </summary>
		public void Draw(Graphics g, Rectangle clipRectangle) {
			if ((DrawingRect.Width > 0) && (DrawingRect.Height > 0)) {
				if (UpdateDrawing) {
					ComputeAllSketchs();
					DrawBar();
					UpdateDrawing = false;
				}
				Rectangle src =
					Rectangle.Intersect(clipRectangle,DrawingRect);
				 
				Rectangle dest=src;
				dest.Offset(-DrawingRect.X,-DrawingRect.Y);

				// The fill and cursor are repainted on every call, even when g is null.
				DrawCursorAndFill();
				if (g != null)
					g.DrawImage(Image,src,dest,GraphicsUnit.Pixel);
			}
		}
	}
}
