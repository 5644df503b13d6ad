/*
 * Renders a rotary knob as one cached bitmap per rotor position and paints the selected one on
 * request. AddSketch creates numbered positions, and the geometry and colour setters only set a
 * dirty flag. The next Draw call then runs ComputeAllSketchs, which builds the geometry and a
 * blank bitmap per sketch, and DrawAll, which paints each bitmap with the bezel, button, highlight
 * and indicator rotated to that position's angle. Every later Draw only copies the clipped part of
 * the selected bitmap. Dispose releases each sketch's path and bitmap.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Cognex.Windows.Forms
{
	/// <summary>
	/// Rotor with grip, fill bezel, and specularity
	/// </summary>
	internal class RotorKnob : IDisposable
	{
		#region CONSTRUCTORS

		#endregion

		#region PRIVATE MEMBERS

		private bool pressedState_= false;

		/// <summary>
		/// One-based position of the sketch Draw shows; the default 0 matches no sketch, so lookups
		/// fall back to position 1.
		/// </summary>
		private int selected_;

		/// <summary>
		/// Angles in degrees given to the first and last positions; positions between them are
		/// spaced evenly by AngleIncrement.
		/// </summary>
		private float startingAngle_ = 180;
		private float endingAngle_ = 360;
		/// <summary>
		/// Multiplies the half-width and half-height to size the indicator path; for a 100×100 rect
		/// the factor 4 gives 200, so a unit coordinate of 0.24 lands about 48 px from the pivot.
		/// </summary>
		private float indicatorScale_ = 4;
		/// <summary>
		/// Fractions of the half-width and half-height that move the indicator pivot; (0,0) keeps
		/// it at the bitmap middle.
		/// </summary>
		private PointF indicatorOffset_ = new PointF(0, 0);

		/// <summary>
		/// Diameters of the button and the bezel as fractions of DrawingRect.Width.
		/// </summary>
		private float buttonSize_ = 0.55f;
		private float bezelSize_ = 0.7f;
		private Color buttonColor_ = Color.FromArgb(190, 60, 15);
		private Color handleColor_ = CustomColor.CoolGrey180;

		/// <summary>
		/// Highlight diameter as a fraction of the width, its distance from the middle as a
		/// fraction of the half-width, and its direction in degrees.
		/// </summary>
		private float specularSize_ = 0.5f;
		private float specularRadial_ = 0.25f;
		private float specularAngle_ = 55;

		/// <summary>
		/// Position of the knob in the caller's coordinates; the bitmaps are Width×Height and all
		/// geometry is computed from the bitmap origin, not from X and Y.
		/// </summary>
		private Rectangle drawingRect_ = new Rectangle();
		private bool updateDrawing_ = false;	// dirty bit, when true will trigger updating my sketchs

		/// <summary>
		/// Sines of the angles where the indicator's back and front arcs end; ComputeSketch takes
		/// their arcsine and derives the matching cosines from them.
		/// </summary>
		private float backendHeight_ = 0.99f;
		private float frontendHeight_ = 0.97f;
		private float pointHeight_ = 0.02f;
		private List<RotorSketch> allSketchs_ = new List<RotorSketch>();	// a list of all image bitmaps pre-computed for each rotor position
		
		#endregion

		#region PROPERTIES

		public float StartingAngle 
		{
			get { return startingAngle_; }
			set 
			{
				if (startingAngle_ != value) 
				{ 
					startingAngle_ = value;
					UpdateDrawing = true;
				} 
			}
		}

		public float EndingAngle 
		{
			get { return endingAngle_; }
			set 
			{
				if (endingAngle_ != value) 
				{ 
					endingAngle_ = value;
					UpdateDrawing = true;
				} 
			}
		}

		private float IndicatorScale 
		{
			get { return indicatorScale_; }
		}

		private PointF IndicatorOffset 
		{
			get { return indicatorOffset_; }
		}

		public float ButtonSize 
		{
			get { return buttonSize_; }
		}

		public float BezelSize 
		{
			get { return bezelSize_; }
		}
	
		public bool PressedState 
		{
			get { return pressedState_; }
			set { pressedState_ = value; }
		}

		public int Selected
		{
			get { return selected_; }
			set
			{
				// Values from 0 to Count are accepted and others are ignored without error; 0
				// shows position 1 through the GetSketch fallback.
				if( value >= 0 && value <= allSketchs_.Count )
				{
					selected_ = value;
					UpdateDrawing = true;
				}
			}

		}

		/// <summary>
		/// Ellipse inscribed in DrawingRect in the caller's coordinates; the caller owns and must
		/// dispose the returned Region.
		/// </summary>
		public Region CreateClickRegion()
		{
			using(GraphicsPath path0 = new GraphicsPath())
			{
				// Encapsulate a GDI+ rectangle into a GraphicsPath structure
				path0.AddEllipse(DrawingRect);
				return new Region(path0);
			}
		}

		public Color ButtonColor
		{
			get { return buttonColor_; }
		}

		public Color HandleColor
		{
			get { return handleColor_; }
			set
			{
				if (handleColor_ != value) 
				{ 
					handleColor_ = value;
					UpdateDrawing = true;
				} 
			}
		}

		public float SpecularSize 
		{
			get { return specularSize_; }
			set 
			{
				// Only a changed value in (0, 1] is stored and marks the drawing dirty.
				if (value != specularSize_ && value > 0 && value <= 1) 
				{ 
					specularSize_ = value;
					UpdateDrawing = true;
				} 
			}
		}

		public float SpecularRadial 
		{
			get { return specularRadial_; }
			set 
			{
				if (value != specularRadial_ && value >= 0 && value <= 1) 
				{ 
					specularRadial_ = value;
					UpdateDrawing = true;
				} 
			}
		}
		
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
	
        public Rectangle DrawingRect {
			get 
			{ 
				return drawingRect_; 
			}
			set
			{
				// A move alone also marks the drawing dirty, so every bitmap is rebuilt on the
				// next Draw.
				if (value.Width != drawingRect_.Width || value.Height != drawingRect_.Height || 
					value.X != drawingRect_.X || value.Y != drawingRect_.Y) 
				{ 
					drawingRect_ = new Rectangle(value.X, value.Y, value.Width, value.Height);
					UpdateDrawing = true;
				}
			}
		}

		private float AngleIncrement
		{
			// Spreads the angle range over the gaps between sketches; with the defaults 180 to 360
			// and 5 sketches each step is 45 degrees.
			get {return (EndingAngle - StartingAngle) / (allSketchs_.Count - 1);}
		}

		private float BackendHeight
		{
			get { return backendHeight_; }
		}

		private float FrontendHeight
		{
			get { return frontendHeight_; }
		}

		private float PointHeight
		{
			get { return pointHeight_; }
		}
		
		/// <summary>
		/// The dirty bit to determine if we need to updating all sketches
		/// </summary>
		private bool UpdateDrawing
		{
			get {return updateDrawing_;}
			set
			{
				updateDrawing_ = value;
			}
		}
		#endregion

		#region	HELPER METHODS

		/// <summary>
		/// Positions are one-based and equal the list count after adding; the new sketch has no
		/// bitmap until the next Draw rebuilds.
		/// </summary>
		public void AddSketch()
		{
			RotorSketch aNewSketch = new RotorSketch();
			allSketchs_.Add(aNewSketch);
			aNewSketch.position = allSketchs_.Count;
			UpdateDrawing = true;
		}

		/// <summary>
		/// Linear search by position; a position with no match returns the sketch at position 1,
		/// which Draw guarantees exists by returning early on an empty list.
		/// </summary>
		private RotorSketch GetSketch(int position)
		{
			foreach(RotorSketch sketch in allSketchs_)
			{
				if (position == sketch.position)
					return sketch;
			}
			return GetSketch(1);
		}

		/// <summary>
		/// Uses the requested sketch's bitmap, or position 1's when that sketch has none yet.
		/// </summary>
		private Bitmap GetBitMap(int position)
		{
			Bitmap bitmap = GetSketch(1).image;
			RotorSketch sketch = GetSketch(position);
			if (sketch.image != null)
				bitmap = sketch.image;
			return bitmap;
		}

		/// <summary>
		/// Point moved from the bitmap middle by radius times half the width, with 0 degrees
		/// pointing straight up and larger angles swinging left. Example: width 100, radius 0.25,
		/// angle 55 gives an offset of 12.5 and the point (39.76, 42.83). Width is used for both
		/// axes, so the point is correct only for a square rect.
		/// </summary>
		private PointF computeCenter(float radius)
		{
			float center = DrawingRect.Width / 2f;
			float offset = center * radius;

			double specularAngleInRads = ((Math.PI / 180.0) * (double)SpecularAngle);
			double sinOffset = offset * Math.Sin(specularAngleInRads);
			double cosOffset = offset * Math.Cos(specularAngleInRads);

			float x = center - ((float)sinOffset);
			float y = center - ((float)cosOffset);
				
			return new PointF(x,y);
		}

		private void ComputeAllSketchs()
		{
			// A zero-sized rect leaves the sketches untouched, so an existing bitmap can keep its
			// old size.
			if (DrawingRect.Width != 0 && DrawingRect.Height != 0)
			{
				foreach (RotorSketch sketch in allSketchs_)
					ComputeSketch(sketch);
			}
		}
		
		private RotorSketch ComputeSketch(RotorSketch sketch)
		{
			// Builds all geometry in bitmap coordinates; the bezel and button use Width for both
			// axes.
			if (DrawingRect.Width == 0 || DrawingRect.Height == 0)
				return sketch;
			
			float size = DrawingRect.Width;
			// Integer division, so an odd width truncates (101 gives 50), unlike yCenter, which
			// keeps the half.
			float center = DrawingRect.Width / 2;			
			float yCenter = DrawingRect.Height / 2f;
			
			// Bezel math
			float innerBezelSize = size * BezelSize;
			float innerBezelMargin = (size - innerBezelSize) / 2;
			sketch.bezelRect = new RectangleF(innerBezelMargin, innerBezelMargin, innerBezelSize, innerBezelSize);

			// Button math
			float buttonSize=size * ButtonSize;
			float buttonMargin = (size - buttonSize) / 2;
			sketch.buttonRect = new RectangleF(buttonMargin, buttonMargin, buttonSize, buttonSize);
				
			//Indicator
			float backsin = (float)Math.Sqrt(1.0 - BackendHeight*BackendHeight);	// Determines how truncated the rod appears to be.
			float frontsin = (float)Math.Sqrt(1.0 - FrontendHeight*FrontendHeight);	// Determines how truncated the rod appears to be.
			
			float sinAngle = center * IndicatorScale;
			float yAngle = yCenter * IndicatorScale;
			
			sketch.sLocation = new PointF(center * (1 + IndicatorOffset.X), yCenter * (1 + IndicatorOffset.Y));

			// Entries 0 and 1 are the arc end points, and entries 2 and 3 are the corners of the
			// unit circle whose arc forms one side of the rod.
			PointF[] areaTopPoints =	{
											new PointF(-backsin, -BackendHeight),
											new PointF(frontsin, -FrontendHeight),
											new PointF(-1, -1),
											new PointF(1, 1)                                 
									};

			PointF[] areaBackPoints =	{
											new PointF(-backsin, BackendHeight),
											new PointF(frontsin, FrontendHeight),
											new PointF(-1, -1),
											new PointF(1, 1)                                 
									};

			// Order matters: shift by ±0.95, then scale, then move to the pivot, so the shift is
			// scaled with the shape. The top circle's highest point ends at −0.05, or −10 px at
			// scale 200, and the back circle's lowest at +10 px, giving a thin lens across the
			// pivot.
			Matrix destMatrix = new Matrix();
			destMatrix.Translate(0.0f, (FrontendHeight - PointHeight));
			destMatrix.TransformPoints(areaTopPoints);    
	
			destMatrix.Reset();
			destMatrix.Scale(sinAngle, yAngle);
			destMatrix.TransformPoints(areaTopPoints);   
		
			destMatrix.Reset();
			destMatrix.Translate(sketch.sLocation.X, sketch.sLocation.Y);
			destMatrix.TransformPoints(areaTopPoints);
		
			destMatrix.Reset();
			destMatrix.Translate(0.0f, -(FrontendHeight - PointHeight));
			destMatrix.TransformPoints(areaBackPoints);  
				
			destMatrix.Reset();			
			destMatrix.Scale(sinAngle, yAngle);
			destMatrix.TransformPoints(areaBackPoints);  
				
			destMatrix.Reset();
			destMatrix.Translate(sketch.sLocation.X,sketch.sLocation.Y);
			destMatrix.TransformPoints(areaBackPoints);
			destMatrix.Dispose();

			// With the defaults thetaBack ≈ 81.89°, thetaFront ≈ 75.93° and the sweep ≈ 22.18°, so
			// each arc runs exactly between the end points built above.
			float thetaBack = (float)(Math.Asin(BackendHeight) * 180.0 / Math.PI);
			float thetaFront = (float)(Math.Asin(FrontendHeight) * 180.0 / Math.PI);
			float arcMargins = 180 - thetaFront - thetaBack;

			RectangleF topArc =
				new RectangleF(areaTopPoints[2].X, areaTopPoints[2].Y,
							   areaTopPoints[3].X - areaTopPoints[2].X, areaTopPoints[3].Y - areaTopPoints[2].Y);

			RectangleF backArc =
				new RectangleF(areaBackPoints[2].X, areaBackPoints[2].Y,
							   areaBackPoints[3].X - areaBackPoints[2].X, areaBackPoints[3].Y - areaBackPoints[2].Y);

			if (sketch.path != null)
				sketch.path.Dispose();
			sketch.path = new GraphicsPath();
			// Traces a closed lens: the top arc from −98.11° to −75.93°, down to the back circle,
			// its arc from 75.93° to 98.11°, and back up. The path stays unrotated; rotation
			// happens in DrawIndicator.
			sketch.path.AddArc(topArc, thetaBack - 180, arcMargins);
			sketch.path.AddLine(areaTopPoints[1], areaBackPoints[1]);
			sketch.path.AddArc(backArc, thetaFront, arcMargins);
			sketch.path.AddLine(areaBackPoints[0], areaTopPoints[0]);
			sketch.path.CloseFigure();	
									
			// Example: position 3 of 5 with the default angles gives 180 + 2 × 45 = 270 degrees.
			sketch.theta = StartingAngle + (sketch.position - 1) * AngleIncrement;  
			
			// the following lines releases the old bitmap and create a new one
			if (sketch.image != null)
				sketch.image.Dispose();

			// Fresh transparent bitmap; DrawAll paints into it afterwards.
			sketch.image = new Bitmap(DrawingRect.Width, DrawingRect.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
						
			return sketch; 
		}
		

        [SuppressMessage("Microsoft.Mobility", "CA1408:DoNotUseWindowsRuntimeCompatibleAPIs", Justification = "For code that targets desktop, the team has agreed to keep using gradiant brushes.")]
        [SuppressMessage("Microsoft.Security", "CA2301:EmbeddableTypesInContainersRule")]
        private void DrawRotor(Graphics g, RotorSketch sketch)
		{
			// Factors give the share of the end colour, so the bezel is white at the brush start
			// and black at its end.
			Blend SpecBlend = new Blend(5); //Five Elements in the array
			SpecBlend.Factors[0] = 1.0f;

			SpecBlend.Factors[1] = 0.9f;

			SpecBlend.Factors[2] = 0.8f;

			SpecBlend.Factors[3] = 0.3f;

			SpecBlend.Factors[4] = 0.0f;
	            
			SpecBlend.Positions[0] = 0.0f;

			SpecBlend.Positions[1] = 0.2f;

			SpecBlend.Positions[2] = 0.4f;

			SpecBlend.Positions[3] = 0.8f;

			SpecBlend.Positions[4] = 1.0f;

			// ForwardDiagonal runs from top-left to bottom-right, so with the blend the upper-left
			// rim is lit and the lower-right is dark.
			using(LinearGradientBrush bezelBrush = new LinearGradientBrush(sketch.bezelRect, Color.Black, Color.White, LinearGradientMode.ForwardDiagonal))
			{
				bezelBrush.Blend = SpecBlend;        			
				g.FillEllipse(bezelBrush, sketch.bezelRect);   			
			}			
    		
    		using(GraphicsPath buttonGradientPath = new GraphicsPath())
			{
				buttonGradientPath.AddEllipse(sketch.buttonRect);

				float highlight = .8f;
				Color surface = ButtonColor;				
				Color centerColor = ColorSpaceConversion.ModifyHsl(surface,1.0,(highlight  * 1.65), (highlight  * 0.75f));
				Color secondColor = ColorSpaceConversion.ModifyHsl(surface,1.0,highlight  ,(highlight  * 1.1));

				float centerFactor = .9f;
				// Button highlight sits 0.55 × 0.9 = 0.495 of the half-width from the middle,
				// toward SpecularAngle.
				PointF location = computeCenter(ButtonSize * centerFactor); 


				using(PathGradientBrush buttonBrush = new PathGradientBrush(buttonGradientPath))
				{
					buttonBrush.CenterColor = centerColor;       
					buttonBrush.CenterPoint = location;
			
					buttonBrush.SurroundColors = new Color[]{secondColor};
					g.FillEllipse(buttonBrush, sketch.buttonRect);     
				}
			}

		}

        [SuppressMessage("Microsoft.Mobility", "CA1408:DoNotUseWindowsRuntimeCompatibleAPIs", Justification = "For code that targets desktop, the team has agreed to keep using gradiant brushes.")]
        [SuppressMessage("Microsoft.Security", "CA2301:EmbeddableTypesInContainersRule")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void DrawIndicator(Graphics g, RotorSketch sketch)
		{
			// The rod is filled unrotated into a scratch bitmap and blurred there, then drawn
			// rotated into the sketch bitmap.
			using(Bitmap tempImage = new Bitmap(sketch.image.Width,sketch.image.Height,System.Drawing.Imaging.PixelFormat.Format32bppArgb))
			{
				using(PathGradientBrush knobBrush = new PathGradientBrush(sketch.path))
				{
					knobBrush.FocusScales = new PointF(0.6f, 0.1f);    
					knobBrush.CenterColor = HandleColor;
					knobBrush.SurroundColors = new Color[] {ColorSpaceConversion.ModifyLuminance(ButtonColor, 0.4f)};       
						
			
					// The back surface
					using(Graphics tempGraphics = System.Drawing.Graphics.FromImage(tempImage))
						tempGraphics.FillPath(knobBrush, sketch.path);
				}

				Rectangle imageRect = new Rectangle(0, 0, tempImage.Width, tempImage.Height);

				// Apply the blur
				ImageEffects.ApplyGaussian(tempImage,imageRect);

				// Configure the transformation matrix
				using(Matrix transform = new Matrix())
				{

					transform.RotateAt(sketch.theta, sketch.sLocation);

					// Replaces the passed Graphics with one on sketch.image, so the caller's
					// smoothing setting does not apply to this draw.
					g = System.Drawing.Graphics.FromImage(sketch.image);
					g.Transform = transform;

					// Draw it to the new bitmap.
					g.DrawImage(tempImage, new Point(0,0));
					g.Dispose();
					transform.Dispose();
					tempImage.Dispose();
				}
			}
		}

        [SuppressMessage("Microsoft.Mobility", "CA1408:DoNotUseWindowsRuntimeCompatibleAPIs", Justification = "For code that targets desktop, the team has agreed to keep using gradiant brushes.")]
        private void DrawSpecularity(Graphics g)
		{
			// Example: width 100 and size 0.5 give a 50 px highlight around computeCenter(0.25) =
			// (39.76, 42.83), so its rect starts at (14.76, 17.83).
			float percentModifier = DrawingRect.Width * SpecularSize;
				
			PointF location = computeCenter(SpecularRadial); 

			PointF topLeftToCenter = new PointF(location.X - percentModifier/2, location.Y - percentModifier/2);			
			SizeF recSize = new SizeF(percentModifier, percentModifier);

			RectangleF specRect = new RectangleF(topLeftToCenter, recSize);

			using(System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
			{
				// Encapsulate a GDI+ rectangle into a GraphicsPath structure
				path.AddEllipse(specRect);
			
				using(PathGradientBrush specBrush = new System.Drawing.Drawing2D.PathGradientBrush(path))
				{    
					specBrush.CenterColor = ColorSpaceConversion.ModifyLuminance(ButtonColor, 2.0);
					specBrush.CenterPoint = location;
					specBrush.SurroundColors = new Color[]{Color.Transparent};
					
					g.FillEllipse(specBrush, specRect);
				}				
			}			

		}

		/// <summary>
		/// Layer order per sketch: bezel and button first, then the highlight, then the indicator
		/// on top. This needs the bitmaps made by ComputeAllSketchs.
		/// </summary>
		private void DrawAll()
		{
			foreach (RotorSketch sketch in allSketchs_)
			{
				using(Graphics g = Graphics.FromImage(sketch.image))
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;				
					DrawRotor(g, sketch);

					DrawSpecularity(g);

					DrawIndicator(g, sketch);
				}
			}
		}

		#endregion

		#region	PUBLIC METHODS

		/// <summary> 
		/// Draws the image of the selected rotor position.
		/// </summary>
		/// <param name="g"></param>
		/// <param name="clipRectangle"></param>
		public void Draw(Graphics g, System.Drawing.Rectangle clipRectangle)
		{		
			// early exit
			if (DrawingRect.Width <= 0 ||DrawingRect.Height <= 0 || allSketchs_.Count == 0)
				return;

			// update the drawing when we need to
			if (UpdateDrawing)
			{
				// Geometry and bitmaps must exist before DrawAll paints them, so this order cannot
				// be swapped.
				ComputeAllSketchs();
				DrawAll();                
				// Cleared only after both steps, so later Draws just copy the cached bitmap.
				UpdateDrawing = false;
			}

			// I need to move the clipping rectangle bac to (0,0) so I could cut the chunk out from my image
			// the image is always at (0,0) as a backing store for me to copy from
			Rectangle clipDrawingRect = Rectangle.Intersect(clipRectangle, DrawingRect);
			// Converts the clip to bitmap coordinates. Example: DrawingRect (20,30,100,100) and
			// clip (0,0,60,60) intersect at (20,30,40,30), so the source is (0,0,40,30).
			Rectangle offsetClippingRect = clipDrawingRect;
			offsetClippingRect.Offset(-DrawingRect.X, -DrawingRect.Y);
			
			// Draw it to the new bitmap.
			g.DrawImage(GetBitMap(Selected), clipDrawingRect, offsetClippingRect, GraphicsUnit.Pixel);
		}

		#endregion

		#region DISPOSE

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		public void Dispose() 
		{			
			// Releases each sketch's path and bitmap; the list still holds the disposed sketches.
			foreach(RotorSketch sketch in allSketchs_)
				sketch.Dispose();
			
			GC.SuppressFinalize(this);
		}

		#endregion
		#region RotorSketch class-internal helpers

		/// <summary>
		/// Internal helper class to store one of the images for the rotor knob
		/// </summary>
		private class RotorSketch : System.IDisposable 
		{
			/// <summary>
			/// Bezel and button rectangles and the rod outline, all in bitmap coordinates, from
			/// ComputeSketch.
			/// </summary>
			public RectangleF bezelRect;
			public RectangleF buttonRect;
			public GraphicsPath path;
			/// <summary>
			/// One-based position assigned by AddSketch; theta is its angle in degrees.
			/// </summary>
			public int position = 0;
			public float theta;
			/// <summary>
			/// Pivot the indicator is rotated around, in bitmap coordinates.
			/// </summary>
			public PointF sLocation;			
			/// <summary>
			/// Cached rendering of this position, replaced on every rebuild.
			/// </summary>
			public Bitmap image;

			public void Dispose() 
			{
				if (path != null)
					path.Dispose();

				if (image != null)
					image.Dispose();

				GC.SuppressFinalize(this);
			}
		}
		#endregion
	}
}
