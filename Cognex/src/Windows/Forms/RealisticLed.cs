using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Cognex.Windows.Forms
{
	/// <summary>
	/// A user control which mimics an LED light.
	/// </summary>
	/// <remarks>
	/// Value property determines if Led is on or off.
	/// </remarks>
	public class RealisticLed : System.Windows.Forms.Control
	{
		private string toolTipText_;
		private ToolTip toolTip_ = new ToolTip();

		/// <summary>
		/// Create a new instance of the <see cref="RealisticLed" /> class.
		/// </summary>
		public RealisticLed()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		
			SetStyle( ControlStyles.UserPaint |
				ControlStyles.ResizeRedraw | 
				ControlStyles.SupportsTransparentBackColor | 
				ControlStyles.AllPaintingInWmPaint | 
				// Use Double buffer help reduce flicker
				ControlStyles.DoubleBuffer, true );
			UpdateStyles();
		}

		/// <summary>
		/// This member overrides <see cref="Control.OnSizeChanged" />. 
		/// </summary>
		protected override void OnSizeChanged( EventArgs e )
		{
			base.OnSizeChanged(e);
			// Force Square since we only want a circle
			if ( Height != Width )
				Height = Width;
		}


		/// <summary>
		/// Raises the <see cref="Control.MouseEnter"/> event.
		/// </summary>
		protected override void OnMouseEnter( EventArgs  e)
		{
			base.OnMouseEnter (e);

			// If we have some tooltip text,
			// then create a tooltip
			if (null != this.toolTipText_)
			{
				this.toolTip_.SetToolTip(this, this.toolTipText_);
				this.toolTip_.Active = true;
				this.toolTip_.InitialDelay = 0;
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseLeave"/> event.
		/// </summary>
		protected override void OnMouseLeave( EventArgs  e)
		{
			base.OnMouseLeave (e);
			this.toolTip_.Active = false;
		}


		/// <summary>
		/// The text that will be shown as the tooltip of the led.
		/// </summary>
		public string ToolTipText
		{
			get
			{
				return this.toolTipText_;
			}
			set
			{
				this.toolTipText_ = value;
			}
		}

		private void DrawHole(PaintEventArgs e)
		{	
			// Draw the hole with the gradient.
			float curBezelSize = Width*BezelSize;			
			PointF rectPos = new PointF((Width-curBezelSize)/2.0f, (Width-curBezelSize)/2.0f);
			SizeF  rectSize  = new SizeF(curBezelSize, curBezelSize);
	
			Blend blend = new Blend(5);
			blend.Factors[0] = 0;
			blend.Factors[1] = 0;						
			blend.Factors[2] = 0;
			blend.Factors[3] = 0.6F;
			blend.Factors[4] = 0.8F;

			blend.Positions[0] = 0;
			blend.Positions[1] = 0.1F;
			blend.Positions[2] = 0.6F;
			blend.Positions[3] = 0.9F;
			blend.Positions[4] = 1;

			RectangleF rect = new RectangleF(rectPos, rectSize)   ;		
			using(LinearGradientBrush brush = new LinearGradientBrush(rect, 
				Color.Black, Color.White,
				LinearGradientMode.ForwardDiagonal))
			{
				brush.Blend = blend;
				e.Graphics.FillEllipse (brush,  rect);
			}							
		}

		private void DrawBezel(PaintEventArgs e)
		{	
			// Draw the bezel with the gradient.
			float curBezelSize = Width*BezelSize;			
			PointF rectPos = new PointF((Width-curBezelSize)/2, (Width-curBezelSize)/2);
			SizeF  rectSize  = new SizeF(curBezelSize, curBezelSize);
	
			Blend blend = new Blend(5);
			blend.Factors[0] = 1.0F;
			blend.Factors[1] = 0.9F;						
			blend.Factors[2] = 0.8F;
			blend.Factors[3] = 0.3F;
			blend.Factors[4] = 0F;

			blend.Positions[0] = 0F;
			blend.Positions[1] = 0.2F;
			blend.Positions[2] = 0.4F;
			blend.Positions[3] = 0.8F;
			blend.Positions[4] = 1.0F;

			RectangleF rect = new RectangleF(rectPos, rectSize)   ;		
			using(LinearGradientBrush brush = new LinearGradientBrush(rect, 
				Color.Black, Color.White,
				LinearGradientMode.ForwardDiagonal))
			{
				brush.Blend = blend;
				e.Graphics.FillEllipse (brush,  rect);
			}							
		}

		private void DrawLed(PaintEventArgs e)
		{
			// Compute the dimensions of the led
			float ledSize = Width*LedSize;
			float radOffSet = (Width -ledSize)/2;
			RectangleF rect = new RectangleF( radOffSet, radOffSet, ledSize, ledSize);

			// Create a  path based on the led size and position. Use this
			// path to fill the led with a gradient
			GraphicsPath path = new GraphicsPath();
			path.AddEllipse (rect);		
			// Choose the on or off color.
			Color newColor = (value_==true)? ColorOn : ColorOff;
			// Compute a light color (center color to blend from then a dark
			// blend color.
			Color lightColor = ColorSpaceConversion.ModifyHsl(newColor, 1.0, 1.65, 0.75);			
			Color darkColor = ColorSpaceConversion.ModifyHsl(newColor, 1.0, 1.0, 1.1);						
			// Define a light spot center point. (Upper left).  Make the specular
			// spot smaller than the led. Note that the surround dark blend
			// is the border of the ellipse defined by the path.			
			float specScale = 0.9F;
			PointF specCenter = computeCenter (LedSize*specScale);

			// Create a PathGradientBrush. This object 
			// gradationally colors the interior of the ellipse 
			// defined by the path.											
			using (PathGradientBrush pthGrBrush =
				new PathGradientBrush(path))
			{				
				// The center color specifies the 
				// interior color of the light spot.				
				pthGrBrush.CenterColor = lightColor;
				// Pass the lightspot center to a central
				// point for gradational coloring.
				pthGrBrush.CenterPoint = specCenter;				
				// The SurroundColors property of a 
				// PpathGradientBrush must be set to
				// an array of colors specifying 
				// the border color. 
				pthGrBrush.SurroundColors = 
					new Color[]{darkColor};

				// Draw the path to the screen.
				e.Graphics.FillEllipse(pthGrBrush, rect);
				path.Dispose();
			}
				
		}

		private PointF computeCenter (float radius)
		{
			float rad = Width/2f;
			float curRadiusRing = rad*radius;
			double radians = 0.01745329251994329500*(SpecularAngle);
			double r = curRadiusRing*Math.Sin (radians);
			double z = curRadiusRing*Math.Cos (radians);
			float xVal = rad-(float)r;
			float yVal = rad-(float)z;
			PointF center = new PointF(xVal, yVal);
			return center;
		}

		private void DrawSpecularity(PaintEventArgs e)
		{
			// Create a small, white light spot
			// blending out to transparent.
			// Compute a point on a circle whose radius is a factor of the layout
			// radius. 			
			float spotDiameter = Width*SpecularSize;			
			PointF spotCenter = computeCenter (SpecularRadial);
			PointF spotRectUpperLeft = 
				new PointF ((spotCenter.X - spotDiameter/2), 
				(spotCenter.Y - spotDiameter/2));
			SizeF spotBoxSize = new SizeF (spotDiameter, spotDiameter);
			RectangleF spotBoundRect = new RectangleF (
				spotRectUpperLeft, spotBoxSize);

			// Create a  path based on the spec size and position
			// Use this				
			// path to fill the spot with a gradient (White on inside fading to transparent)						
			GraphicsPath specPath = new GraphicsPath();
			specPath.AddEllipse (spotBoundRect);			

			// Create a PathGradientBrush. This object 
			// gradationally colors the interior of the ellipse 
			// defined by the path.											
			using (PathGradientBrush spotPathGrBrush =
				new PathGradientBrush(specPath))
			{				
				// The center color specifies the 
				// interior color of the path.
				Color darkSpotColor = Color.White;
				spotPathGrBrush.CenterColor = darkSpotColor;
				spotPathGrBrush.CenterPoint = spotCenter;				
				// The SurroundColors property of a 
				// PpathGradientBrush must be set to
				// an array of colors specifying 
				// the border color. This is a transparent color.
				Color spotColor = Color.Transparent;
				spotPathGrBrush.SurroundColors = 
					new Color[]{spotColor};
				// Draw the path to the screen.
				e.Graphics.FillEllipse(spotPathGrBrush, spotBoundRect);
				specPath.Dispose();
			}			
		}

		private void DrawInset(PaintEventArgs e)
		{
			// Compute the dimensions of the led
			float outerDiameter = Width*InsetSize;
			float innerDiameter = Width*InsetSize - Width*LedSize;
			float radOffSet = (Width -outerDiameter)/2;
			RectangleF rect = new RectangleF( radOffSet, radOffSet, 
				outerDiameter, outerDiameter);

			// Simple, single toned inset ring.
			Color darkColor =
				ColorSpaceConversion.ModifyLuminance(
				(value_==true)? ColorOn : ColorOff, 0.4F);
			
			// Create a dark pen and draw the ring with it.
			using (Pen penDark = new Pen(darkColor, innerDiameter))
			{
				// Draw the path to the screen.
				e.Graphics.DrawEllipse(penDark, rect);				
			}			
		}


		/// <summary>
		/// This member overrides <see cref="Control.OnPaint" />. 
		/// </summary>
		protected override void OnPaint( PaintEventArgs e )
		{
			// Set the smoothing mode to antialias.
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;	

			// Draw the backplate (looks like scratches behind led)
			// Only draw the backplate if the bezelsize property
			//		has been increased past the led bulb diameter.
			if ((this.BezelStyle == LedSurroundStyle.Bezel) && 
				(BezelSize > LedSize))
				this.DrawBezel(e);
			else if ((this.BezelStyle == LedSurroundStyle.InHole) && 
					(BezelSize > LedSize))
					this.DrawHole(e);
			// Draw the actual led. Color will depend on specified 
			// colors and the Value boolean.
			DrawLed(e);
			// Draw the specular spot that goes on top of the led.									
			// Only draw the spot if it is smaller 
			//		than the led bulb diameter.
			if (SpecularSize < LedSize)
				DrawSpecularity(e);

			// Draw an inset to the led bulb.				
			// Only draw the inset if this is to have the
			//		surround style bezel and the InSetsize property
			//		has been increased past the led bulb diameter.
			if ((this.BezelStyle == LedSurroundStyle.Bezel) 
				&& (InsetSize > LedSize))
				DrawInset(e);			
		}


		/// <summary>
		/// Determines whether led is in binary mode(off or on) or analog
		/// between off and on.
		/// </summary>
		[Description("When BinaryMode is true the LED color will be ColorOff if Power is less than 1.0.")]
		[Category("Behavior")]
		[DefaultValue(true)]
		public bool BinaryMode
		{
			get {return _BinaryMode;}
			set 
			{
				_BinaryMode = value;
				this.Invalidate();
			}
		}
		private bool _BinaryMode = true;

		/// <summary>
		/// The style of surround of the LED. 
		/// </summary>
		[Description("Sets the surround style for the led bulb.")]
		[Category("Behavior")]
		[DefaultValue(LedSurroundStyle.Bezel)]
		public LedSurroundStyle BezelStyle
		{
			get 
			{ return _BezelStyle;}
			set 
			{
				_BezelStyle = value;
				this.Invalidate();
			}
		}
		private LedSurroundStyle _BezelStyle = LedSurroundStyle.Bezel;

		/// <summary>
		/// The size of the LED bulb relative to the control size.
		/// </summary>
		[Category("Behavior")]
		[Description("Determines the ratio of the Led bulb diameter to the control diameter")]
		[DefaultValue(0.55f)]
		public float LedSize 
		{
			get { return _ledSize;}
			set 
			{
				if (value != _ledSize && value > 0 && value <= 1)
				{
					_ledSize = value;
					this.Invalidate();
				}
			}
		}
		private float _ledSize = 0.55F;

		
		/// <summary>
		/// The size of the LED bezel relative to the control size
		/// </summary>
		[Description("Determines the ratio of the bezel diameter to the control diameter. If less than the led bulb size, the bezel will not be drawn.")]
		[Category("Behavior")]
		[DefaultValue(0.9f)]
		public float BezelSize 
		{
			get {return _bezelSize;}
			set 
			{
				if (value != _bezelSize && value > 0 && value <= 1)
				{
					_bezelSize = value;
					this.Invalidate();
				}
			}
		}
		private float _bezelSize = 0.90F;

		/// <summary>
		/// The size of the LED inset relative to the control size
		/// </summary>
		[Description("Determines the ratio of the inset diameter to the control diameter. If less than the led bulb size, the inset will not be drawn.")]
		[DefaultValue(0.58f)]
		[Category("Behavior")]
		public float InsetSize 
		{
			get {return _insetSize;}
			set 
			{
				if (value != _insetSize && value > 0 && value <= 1)
				{
					_insetSize = value;
					this.Invalidate();
				}
			}
		}
		private float _insetSize = 0.58F;

	

		/// <summary>
		/// The size of the specular spot bulb relative to the control size.
		/// </summary>
		[Description("Determines the ratio of the specular spot diameter to the control diameter.If greater than the led bulb size, the spot will not be drawn.")]
		[Category("Behavior")]
		[DefaultValue(0.2f)]
		public float SpecularSize 
		{
			get { return _SpecularSize;}
			set 
			{
				if (value != _SpecularSize && value > 0 && value <= 1)
				{
					_SpecularSize = value;
					this.Invalidate();
				}
			}
		}
		private float _SpecularSize = 0.20F;

		
		/// <summary>
		/// The angular position of the specular spot in degrees.
		/// </summary>
        [Category("Behavior")]
        [DefaultValue(75f)]
        [Description(" Determines the location of the specular spot in degrees CCW to vertical.")]
		public float SpecularAngle 
		{
			get { return _specularAngle;}
			set 
			{
				if (value != _specularAngle && value >= 0 && value <= 360)
				{
					_specularAngle = value;
					this.Invalidate();
				}
			}
		}
		private float _specularAngle = 75F;


		/// <summary>
		/// Radial position of the specular spot
		/// </summary>
		[DefaultValue(0.2f)]
		[Description("Determines the radial position of the specular spot. The value is relative to the control width.")]
		[Category("Behavior")]
		public float SpecularRadial 
		{
			get { return _specularRadial;}
			set 
			{
				if (value != _specularRadial && value >= 0 && value <= 1)
				{
					_specularRadial = value;
					this.Invalidate();
				}
			}
		}
		private float _specularRadial = 0.20F;


		/// <summary>
		/// Returns the "Default" on color.
		/// </summary>
		/// <remarks>This is static because two different control
		/// instances could both want to return the default color.
		/// </remarks>
		public static Color DefaultColorOn
		{
			get 
			{		
				return CustomColor.GreenLed;						
			}
		}
				
		/// <summary>
		/// Color when the led is completely on.
		/// </summary>
		/// <remarks>
		/// <seealso cref="RealisticLed.DefaultColorOn"/>
		/// </remarks>
		[Category("Appearance")]
		[Description("The color that is used to draw the LED when it is fully on")]
		[DefaultValue(typeof(Color), "73, 192, 42")]
		public Color ColorOn
		{
			get {return _ColorOn;}
			set 
			{
				_ColorOn = value;
				this.Invalidate();
			}
		}
		private Color _ColorOn = DefaultColorOn;

		/// <summary>
		/// Color when the led is completely off, i.e. The value of the <see cref="Value"/> property is <symbol>false</symbol>.
		/// </summary>
		[Description("The color that is used to draw the LED when it is fully off, that is, Power == 0.0")]
		[Category("Appearance")]
		[DefaultValue(typeof(Color), "104, 104, 104")]
		public Color ColorOff
		{
			get { return _ColorOff; }
			set 
			{	
				_ColorOff = value;
				this.Invalidate();
			}
		}
		private Color _ColorOff = CustomColor.GreyLed;


		/// <summary>
		/// Determines whether the LED is displayed "on" or "off".
		/// </summary>
		/// <value>true for "on", false for "off"</value>
		[Description("When the value is false, the led is off. When true it is on.")]
		[DefaultValue(false)]
		[Category("Behavior")]
		public bool Value
		{
			get 
			{
				lock (lockObject_)
				{
					return value_;
				}
			}
			set 
			{
				lock (lockObject_)
				{
					if (value != value_)
					{
						value_ = value;
						this.Invalidate();
					}
					timer_ = null;
				}
			}
		}

		/// <summary>
		/// Turns the led on for <paramref name="milliseconds"/> number of 
		/// milliseconds.
		/// </summary>
		/// <param name="milliseconds">The number of milliseconds the led will be on.</param>
		public void Pulse(int milliseconds)
		{
			Pulse(TimeSpan.FromMilliseconds(milliseconds));
		}

		/// <summary>
		/// Turns the led on for the specified time span.
		/// </summary>
		/// <param name="duration">The length of time the led will be on.</param>
		public void Pulse(TimeSpan duration)
		{
			// Set the led on immediately.  Use a timer so that we can set it
			// back off after the specified period.
			TimerState state;
			lock (lockObject_)
			{
				if (!(value_))
				{
					value_ = true;
					this.Invalidate();
				}

				state = new TimerState();

				timer_ = new System.Threading.Timer(this.OnTimerElapsed, state, -1, -1);
				state.Timer = timer_;
				state.Led = this;
				timer_.Change(duration, System.TimeSpan.FromMilliseconds(-1));
			}
		}

		private void OnTimerElapsed(object state)
		{
			TimerState timerState = (TimerState)state;
			
			lock (timerState.Led.lockObject_)
			{
				if (timerState.Led.timer_ == timerState.Timer)
					timerState.Led.Value = false;
			}
			timerState.Timer.Dispose();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing && (timer_ != null))
				timer_.Dispose();
			if (disposing)
				toolTip_.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// RealisticLed
			// 
			this.Size = new System.Drawing.Size(24, 24);
			this.ResumeLayout(false);

		}
		#endregion

		internal System.Threading.Timer timer_;
		internal object lockObject_ = new object();
		bool value_;
	}
}
