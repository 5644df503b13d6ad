/*
 * Paints a CheckBox as a round, square-kept button. Mouse handlers set mouseDown_ and mouseHover_,
 * flip Checked and invalidate. OnPaint then asks the parent to paint the area under the control,
 * picks the RoundButton settings from the enabled, pressed, hover or idle state, and clips the
 * control to the button's shape. It draws the button, then the image, then the caption. The
 * caption has a drop shadow when enabled and is plain when disabled. The shadow properties write
 * into a shared effects_ object that every paint reads.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Cognex.Windows.Forms
{
	/// <summary>
    /// Derivative of the .Net Framework CheckBox control
	/// </summary>
    public class CustomRoundCheckBox : CheckBox 
	{
        #region ======================== Fields ========================
		/// <summary>
		/// Reused on every paint; OnPaint overwrites its state fields each time, and its current
		/// RecessDepth also drives DefaultPadding and GetPreferredSize.
		/// </summary>
		private RoundButton button_ = new RoundButton();
		/// <summary>
		/// Created by InitializeEffects; the property setters write into it and OnPaint passes it
		/// to TextEffects.DrawEffects.
		/// </summary>
		private TextEffects.EffectsProperties effects_;

        // internal state
		private bool mouseDown_;
		/// <summary>
		/// Set only by OnMouseHover; OnPaint clears it once the pointer has left the control.
		/// </summary>
		private bool mouseHover_;
		/// <summary>
		/// Kept in step with effects_.Effects: true goes with DropShadow, which InitializeEffects
		/// also sets.
		/// </summary>
		private bool textEffect_ = true;
        
        #endregion ====================== Fields ======================
        
        #region ================== Derived Constructors =================

        /// <summary>
        /// Constructs a CustomRoundCheckBox that defaults to the project's color scheme.
        /// </summary>
        public CustomRoundCheckBox()
        {
            // This setting prevents flickering when text is being displayed.
            this.SetStyle(ControlStyles.Opaque |
                            ControlStyles.ResizeRedraw|
                            ControlStyles.AllPaintingInWmPaint,
                            true);
            // UpdateStyles applies the new style bits to the window, which may already exist.
            this.UpdateStyles();

            // effects_ must exist before any property getter or paint reads it.
            this.InitializeEffects();
        }

        /// <summary>
        /// With an image, the result is a square that fits the image's diagonal plus RecessDepth +
        /// 1 of padding on each side. For example, a 30x40 image has a diagonal of 50, so with
        /// depth 3 the size is 2*4 + 50 = 58, giving 58x58. Without an image the base size is
        /// returned unchanged.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // get our current size
            Size size = base.GetPreferredSize(proposedSize);

            // check if we have an image in our .Image
            if (this.Image != null)
            {
                // get diagonal length of image
                double imageDiag =
                    Math.Sqrt((double)(this.Image.Width * this.Image.Width +
                        this.Image.Height * this.Image.Height));

                // padding, then the diagonal as our size, and then more padding
                int defaultSize = (int)Math.Ceiling(2 * (button_.RecessDepth + 1) + imageDiag);

                size.Width = defaultSize;
                size.Height = defaultSize;
            }

            return size;
        }
        #endregion

        #region ================= Protected Fields =================
        /// <summary>
        /// Gets the default Padding of the control.
        /// </summary>
        protected override Padding DefaultPadding
        {
            get
            {
                // Computed on each read, so the padding follows whatever RecessDepth the last
                // paint set; with depth 3 it is 4 pixels on every side.
                return new Padding(button_.RecessDepth + 1);
            }
        }
        #endregion
        
        #region =================== Public Properties ==================

        /// <summary>
        /// Increasing this value increases the fuzziness (by increasing the blur) of the effect.
        /// Must be >= 1.
        /// </summary>
        [DefaultValue(1.25f)]
        [Category("Custom")]
        [Description("Increasing this value increases the fuzziness of the shadow. Must be >=  1.")]
        public float FuzzFactor
        {
            get
            {
                return this.effects_.FuzzFactor;
            }

            set
            {
                // Values below 1 are dropped without an error, and unchanged values skip the
                // repaint.
                if (this.effects_.FuzzFactor != value && value >= 1.0f)
                {
                    this.effects_.FuzzFactor = value;

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Used as a PointF, it moves the shadow relative to the normal text. 
        /// Values must be greater than 0.
        /// </summary>
        [DefaultValue(typeof(SizeF),".25,.25")]
        [Category("Custom")]
        [Description("Used as a PointF, it moves the shadow relative to the normal text. Values must be greater than 0.")]
        public SizeF ShadowOffset
        {
            get
            {
                return this.effects_.ShadowOffset;
            }

            set
            {
                SizeF current = this.effects_.ShadowOffset;
                // A new value is taken only when a component differs and both components are
                // positive; for example (0.5, 0) is rejected entirely and the old offset is kept.
                if (current.Width != value.Width ||
                    this.effects_.ShadowOffset.Height != value.Height)
                {
                    if (value.Width > 0.0f &&
                        value.Height > 0.0f)
                    {
                        this.effects_.ShadowOffset = value;

                        this.Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Determines the blending of the shadow into the background. Values are 0-255
        /// </summary>
        [DefaultValue(128)]
        [Category("Custom")]
        [Description("Determines the blending of the shadow into the background. Values are 0-255")]
        public int Alpha
        {
            get
            {
                return this.effects_.Alpha;
            }

            set
            {
                // Values outside 0 to 255 are ignored silently rather than clamped.
                if (this.effects_.Alpha != value &&
                    value >= 0 &&
                    value <= 255)
                {
                    this.effects_.Alpha = value;

                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Enables the custom text rendering effect. This must be set to true before 
        /// you can use any of the other effect properties.
        /// </summary>
        [DefaultValue(true)]
        [Category("Custom")]
        [Description("Enables the custom text rendering effect.")]
        public bool TextEffect
        {
            get
            {
                return this.textEffect_;
            }

            set
            {
                // The flag is mapped to DropShadow or None, so turning it off keeps Alpha,
                // FuzzFactor and ShadowOffset for when it is turned back on.
                if (this.textEffect_ != value)
                {
                    this.textEffect_ = value;

                    // Enable or Disable Text Effects
                    this.effects_.Effects = this.textEffect_ ?
                        TextEffects.EffectsProperties.EffectsFlags.DropShadow :
                        TextEffects.EffectsProperties.EffectsFlags.None;
                    
                    this.Invalidate();
                }
            }
        }
        #endregion

        #region ==================== Private Methods ==================
        private void InitializeEffects()
        {
            // These defaults match the DefaultValue attributes on the properties, so the designer
            // treats them as unchanged.
            this.effects_ = new TextEffects.EffectsProperties();

            this.effects_.Alpha = 128;
            this.effects_.FuzzFactor = 1.25f;
            this.effects_.ShadowOffset = new SizeF(.25f, .25f);
            this.effects_.Effects = TextEffects.EffectsProperties.EffectsFlags.DropShadow;
        }
        /// <summary>
        /// Starts with an image-sized rectangle centred in the client area, then moves it toward
        /// the edge named by ImageAlign, stopping at the padding. For example, with a 58x58 client
        /// and a 30x40 image, the half differences are 14 and 9, giving (14,9,30,40); with
        /// MiddleLeft and padding 4, X becomes 14 - (14 - 4) = 4. When a difference is odd, integer
        /// division leaves the rectangle one pixel larger than the image, so DrawImage stretches it
        /// by that pixel. It reads Image unchecked, so callers must ensure it is not null.
        /// </summary>
        private Rectangle ImageRectangle()
        {   
            int width_diff = this.ClientRectangle.Width - this.Image.Width;
            int width_diff_over2 = width_diff / 2;
            int height_diff = this.ClientRectangle.Height - this.Image.Height;
            int height_diff_over2 = height_diff / 2;

            Rectangle drawRect =
                Rectangle.Inflate(this.ClientRectangle, -width_diff_over2, -height_diff_over2);

            // The shifts use half differences, so an edge-aligned image sits exactly Padding
            // pixels in from that edge.
            switch (this.ImageAlign)
            {
                case ContentAlignment.MiddleLeft:
                {
                    drawRect.X -= (width_diff_over2 - this.Padding.Left);
                    break;
                }
                case ContentAlignment.MiddleRight:
                {
                    drawRect.X += (width_diff_over2 - this.Padding.Right);
                    break;
                }
                case ContentAlignment.BottomCenter:
                {
                    drawRect.Y += (height_diff_over2 - this.Padding.Bottom);
                    break;
                }
                case ContentAlignment.BottomLeft:
                {
                    drawRect.X -= (width_diff_over2 - this.Padding.Left);
                    drawRect.Y += (height_diff_over2 - this.Padding.Bottom);
                    break;
                }
                case ContentAlignment.BottomRight:
                {
                    drawRect.X += (width_diff_over2 - this.Padding.Right);
                    drawRect.Y += (height_diff_over2 - this.Padding.Bottom);
                    break;
                }
                case ContentAlignment.TopCenter:
                {
                    drawRect.Y -= (height_diff_over2 - this.Padding.Top);
                    break;
                }
                case ContentAlignment.TopLeft:
                {
                    drawRect.X -= (width_diff_over2 - this.Padding.Left);
                    drawRect.Y -= (height_diff_over2 - this.Padding.Top);
                    break;
                }
                case ContentAlignment.TopRight:
                {
                    drawRect.X += (width_diff_over2 - this.Padding.Right);
                    drawRect.Y -= (height_diff_over2 - this.Padding.Top);
                    break;
                }
                case ContentAlignment.MiddleCenter:
                {
                    break;
                }
            }

            return drawRect;
        }

        /// <summary>
        /// The base handler is not called, so the press itself flips Checked; this happens for any
        /// mouse button, before release.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.mouseDown_ = true;
            this.Checked = !this.Checked;
            this.Invalidate();
        }

        /// <summary>
        /// Only clears the pressed look; Checked was already changed on the press.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.mouseDown_ = false;
            this.Invalidate();
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            this.mouseHover_ = true;
            this.Invalidate();
        }

        /// <summary>
        /// Setting Height raises SizeChanged again; that nested call finds the sides equal and
        /// stops, and then the clip region is rebuilt for the new square.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.Height != this.Width)
            {
                this.Height = this.Width;
                this.button_.DrawingRect = this.ClientRectangle;
                this.Region = this.button_.DrawRegion;
            }
        }
        /// <summary>
        /// Because the Opaque style stops the control clearing its own background, the parent is
        /// asked to paint the area under this control into the same Graphics. The rectangle is in
        /// parent coordinates, and the translate by -Location lines the parent's drawing up with
        /// this control's origin. Save and Restore undo that translate before the button is drawn.
        /// </summary>
        private void FixBackground(Graphics g)
        {
            GraphicsState state = g.Save();

            // create a new PaintArgs that keeps x, y, width, height
            Rectangle rect = new Rectangle(new Point(this.Location.X
                , this.Location.Y), this.Size);

             PaintEventArgs pe
                 = new PaintEventArgs(g, rect);

            // account for the x of this partner control
            // remember, all translate transforms are relative, so pop back after this call!
            g.TranslateTransform(-this.Location.X, -this.Location.Y);

            this.InvokePaintBackground(Parent, pe);
            this.InvokePaint(Parent, pe);
            
            g.Restore(state);
        }
        /// <summary>
        /// Picks the face colour from Checked, then passes it to ModifyLuminance with a factor of
        /// 1.25 for the hover and pressed looks.
        /// </summary>
        private Color ActiveColor
        {
            get
            {
                Color button;
                button = this.Checked ?
                    CustomColor.ButtonInColor :
                    CustomColor.RoundButtonOut;

                return ColorSpaceConversion.ModifyLuminance(button, 1.25);
            }
        }
        #endregion

        #region ==================== Overridden Methods ==================
        protected override void OnPaint(PaintEventArgs e)
        {
            // Must come first: with Opaque set nothing else clears the area, and everything after
            // draws over it.
            this.FixBackground(e.Graphics);
            this.mouseHover_ = this.mouseHover_ && this.ClientRectangle.Contains(this.PointToClient(Cursor.Position));

            // Order of precedence: disabled overrides pressed, pressed overrides hover, and hover
            // overrides the idle look. Only the disabled look is flat, with a shallower recess of
            // 2.
            if (!this.Enabled)
            {
                this.button_.PressedState = false;
                this.button_.Dome = false;
                this.button_.RecessDepth = 2;
                this.button_.SurfaceColor = CustomColor.BackgroundColor;
                this.button_.SurroundColor = CustomColor.BackgroundColor;
            }
            else if (this.mouseDown_)
            {
                this.button_.PressedState = true;
                this.button_.Dome = true;
                this.button_.RecessDepth = 3;
                this.button_.SurfaceColor = this.ActiveColor;
                this.button_.SurroundColor = CustomColor.RoundButtonOut;
            }
            else if (this.mouseHover_)
            {
                this.button_.PressedState = false;
                this.button_.Dome = true;
                this.button_.RecessDepth = 3;
                this.button_.SurfaceColor = this.ActiveColor;
                this.button_.SurroundColor = CustomColor.RoundButtonOut;
            }
            else
            {
                this.button_.PressedState = false;
                this.button_.Dome = true;
                this.button_.RecessDepth = 3;
                this.button_.SurfaceColor = this.Checked ? 
                    CustomColor.ButtonInColor : 
                    CustomColor.RoundButtonOut;
                this.button_.SurroundColor = CustomColor.RoundButtonOut;
            }

            // The region is rebuilt on each paint, so drawing and mouse hits are clipped to the
            // current round shape even after the recess depth changes.
            this.button_.DrawingRect = this.ClientRectangle;
            this.Region = this.button_.DrawRegion;

            this.button_.Draw(e.Graphics);

            // Drawn after the button so the image sits on top of the face.
            if (this.Image != null)
            {
                e.Graphics.DrawImage(this.Image, ImageRectangle());
            }

            // A disabled control draws its caption plainly in ForeColor, without the shadow
            // effect.
            if (!this.Enabled)
            {
                TextRenderer.DrawText(e.Graphics, this.Text, this.Font, 
                    this.ClientRectangle, this.ForeColor);
            }
            else
            {
                TextEffects.DrawEffects(e.Graphics, this.ClientRectangle, this.Text, this.Font, 
                    this.ForeColor, this.effects_);
            }
        }
        #endregion
    }
}
