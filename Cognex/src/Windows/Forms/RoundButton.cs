using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;


namespace Cognex.Windows.Forms
{
	/// <summary>
	/// A round button with recess, bezel, surface, and surround colors
	/// </summary>
	internal class RoundButton
	{
		#region CONSTRUCTORS

		#endregion

		#region PRIVATE MEMBERS

		private int recessDepth_ = 3;
		private int bezelHeight_;
		private int bezelDepth_;
		private bool dome_;
		private Color surfaceColor_ = CustomColor.RoundButtonOut;
		private Color surroundColor_ = CustomColor.RoundButtonOut;
		private bool pressedState_= false;
		private float specularAngle_ = 55;
		private Rectangle drawingRect_ = new Rectangle();
		#endregion

		#region PROPERTIES
		/// <summary>
		/// What the button is sitting on top of
		/// </summary>
		public int RecessDepth 
		{
			get { return recessDepth_; }
			set { recessDepth_ = Math.Min(Math.Max(0, value), 25); }
		}

		/// <summary>
		/// The height and angle of the button's bezel
		/// </summary>
		public int BezelHeight 
		{
			get { return bezelHeight_; }
			set { bezelHeight_ = Math.Min(Math.Max(0, value), 25); }
		}

		/// <summary>
		/// The height and angle of the button's inner bezel
		/// </summary>
		public int BezelDepth 
		{
			get { return bezelDepth_; }
			set { bezelDepth_ = Math.Min(Math.Max(0, value), 25); }
		}
	
		/// <summary>
		/// Controls whether the button is elliptic or planar. Dome dictates how it is lit.
		/// </summary>
		public bool Dome 
		{
			get { return dome_; }
			set { dome_ = value; }
		}
	
		/// <summary>
		/// Controls whether the button appears pressed or not
		/// </summary>
		public bool PressedState 
		{
			get { return pressedState_; }
			set { pressedState_ = value; }
		}

		public Color SurfaceColor 
		{
			get { return surfaceColor_; }
			set { if (surfaceColor_ != value) { surfaceColor_ = value; } }
		}

		public Color SurroundColor 
		{
			get { return surroundColor_; }
			set { if (surroundColor_ != value) { surroundColor_ = value; } }
		}
	
		/// <summary>
		/// The angle (in Degrees) to place the specular lighting of the button.
		/// </summary>
		public float SpecularAngle 
		{
			get { return specularAngle_; }
			set 
			{ 
				if (value != specularAngle_ && value >= 0 && value <= 360) 
				{ 
					specularAngle_ = value; 
				} 
			}
		}	
	
		public Color LightSurround 
		{
			get { return ColorSpaceConversion.ModifyLuminance(SurroundColor,1.5); }
		}
	
		public Color DarkSurround 
		{
			get { return ColorSpaceConversion.ModifyLuminance(SurroundColor,0.5); }
		}
	
		public Color LightSurface 
		{
			get { return ColorSpaceConversion.ModifyLuminance(SurfaceColor,1.5); }
		}

		public Color DarkSurface 
		{
			get { return ColorSpaceConversion.ModifyLuminance(SurfaceColor,0.5); }
		}

        public Rectangle DrawingRect
        {
			get 
			{ 
				return drawingRect_; 
			}
			set
			{
				if (value.Width != drawingRect_.Width || value.Height != drawingRect_.Height || 
					value.X != drawingRect_.X || value.Y != drawingRect_.Y) 
				{ 
					drawingRect_ = new Rectangle(value.X, value.Y, value.Width, value.Height);
				}
			}
		}

		#endregion

		#region DRAWING HELPER METHODS
		private void DrawRecess(Graphics g, Rectangle r)
		{
			using(LinearGradientBrush recessBrush = new LinearGradientBrush(Rectangle.Inflate(r,1,1),DarkSurround,LightSurround,SpecularAngle))
			{
				// 0.0f = DarkSurround all the way to 1.0f = LightSurround and back again.
				Blend recessBlend = new Blend();
				recessBlend.Positions = new float[]{0, 0.2f, 0.4f, 0.6f, 0.8f, 1};
				recessBlend.Factors = new float[]{0.2f,0.2f,0.4f,0.4f,1.0f,1.0f};
				recessBrush.Blend = recessBlend;
				r.Inflate(-1,-1);   
				g.FillEllipse(recessBrush, r);
			}



		}

		private void DrawEdges(Graphics g, Rectangle r)
		{
			float directionAngle = (PressedState) ? (SpecularAngle) : (SpecularAngle + 180);

			using(LinearGradientBrush edgeBrush = new LinearGradientBrush(Rectangle.Inflate(r,1,1),DarkSurface,LightSurface,directionAngle))
			{
				Blend edgeBlend = new Blend();
				edgeBlend.Positions = new float[]{0, 0.2f, 0.4f, 0.6f, 0.8f, 1};
				edgeBlend.Factors = new float[]{0.2f,0.2f,0.4f,0.4f,1.0f,1.0f};
				edgeBrush.Blend = edgeBlend;
				g.FillEllipse(edgeBrush, r);
			}

		}

		private void DrawInnerBezel(Graphics g, Rectangle r)
		{
			using(LinearGradientBrush bezelBrush = new LinearGradientBrush(Rectangle.Inflate(r,1,1),DarkSurface,LightSurface,SpecularAngle))
			{
				// 0.0f = DarkSurround all the way to 1.0f = LightSurround and back again.
				Blend bezelBlend = new Blend();
				bezelBlend.Positions = new float[]{0, 0.2f, 0.4f, 0.6f, 0.8f, 1};
				bezelBlend.Factors = new float[]{0.2f, 0.4f, 0.6f, 0.6f, 1.0f, 1.0f};
				bezelBrush.Blend = bezelBlend;   
				g.FillEllipse(bezelBrush, r);
			}
		}

        [SuppressMessage("Microsoft.Mobility", "CA1408:DoNotUseWindowsRuntimeCompatibleAPIs", Justification = "For code that targets desktop, the team has agreed to keep using gradiant brushes.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void DrawButton(Graphics g, Rectangle r)
		{
			if (RecessDepth > 0)
			{
				DrawRecess(g, r);	//Draws the ring around the button
				r.Inflate(-RecessDepth,-RecessDepth);
			}

			int EdgeDepth = (r.Width < 50 | r.Height < 50) ? 1 : 2;
			DrawEdges(g, r); //draws the border of the button
			r.Inflate(-EdgeDepth,-EdgeDepth);
			
			// Encapsulate a GDI+ rectangle into a GraphicsPath structure
			using(GraphicsPath path = new GraphicsPath())
			{
			path.AddEllipse(Rectangle.Inflate(r,1,1));

			using(PathGradientBrush ButtonBrush = new PathGradientBrush(path))
			{
				int panelDownOffset = (PressedState) ? (1) : (0);
				double specularAngleInRads = ((Math.PI / 180.0) * (double)SpecularAngle);
				float sinOffset = (float)(0.75 * r.Width / 2 * Math.Sin(specularAngleInRads));
				float cosOffset = (float)(0.75 * r.Height / 2 * Math.Cos(specularAngleInRads));
				PointF unbiasedCenter = new PointF(r.X + r.Width / 2 + panelDownOffset, r.Y + r.Height / 2 + panelDownOffset);
				PointF center = new PointF(unbiasedCenter.X - sinOffset, unbiasedCenter.Y - cosOffset);
    
				r.Offset(panelDownOffset, panelDownOffset);

				ButtonBrush.SurroundColors = new Color[] {SurfaceColor};
		    
				if (BezelHeight > 0)
				{
					ButtonBrush.CenterPoint = center;
					ButtonBrush.CenterColor = LightSurface;
					g.FillEllipse(ButtonBrush, r);                
					r.Inflate(-BezelHeight, -BezelHeight);
				}
		    
				if (BezelDepth > 0)
				{
					DrawInnerBezel(g, r);
					r.Inflate(-BezelDepth, -BezelDepth);
				}

				if (Dome)
				{
					ButtonBrush.CenterPoint = center;
					ButtonBrush.CenterColor = LightSurface; 
				}
				else
				{
					ButtonBrush.CenterPoint = unbiasedCenter;
					ButtonBrush.CenterColor = SurfaceColor;
				}		

				g.FillEllipse(ButtonBrush, r);
			}
			}
		}
		#endregion

		#region	PUBLIC METHODS
		public Region DrawRegion
		{
			get
			{
				// Encapsulate a GDI+ rectangle into a GraphicsPath structure
				using(GraphicsPath path = new GraphicsPath())
				{
					path.AddEllipse(DrawingRect);
					return new Region(path);
				}
			}
		}

		/// <summary> 
		/// Draws the button into its drawing rectangle.
		/// </summary>
		public void Draw(Graphics g) 
		{
			if (DrawingRect.Width <= 0 || DrawingRect.Height <= 0)
				return;

			GraphicsState savedState = g.Save();
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;

			DrawButton(g, DrawingRect);
            g.Restore(savedState);
		}

		#endregion
	}
}
