/*
 * A circular WinForms button that draws its body through a RoundButton helper and its caption
 * through TextEffects with a drop shadow. Each paint first copies the parent's background and
 * foreground into the button's area so the corners look transparent. It then sets the helper's
 * look from the enabled, pressed and hover state, clips the control to the helper's region, and
 * draws the body, the image and the text in that order. Mouse handlers only record state and
 * invalidate, and OnPaint reads that state. The shadow properties all write into one
 * EffectsProperties object that is handed to TextEffects.DrawEffects on every paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Cognex.Windows.Forms
{
    public class CustomRoundButton : Button
    {
        /// <summary>
        /// Created in InitializeEffects from the constructor, so it exists before any property
        /// below reads or writes it.
        /// </summary>
        private TextEffects.EffectsProperties effects_;

        /// <summary>
        /// Set in OnMouseDown and cleared in OnMouseUp; OnPaint uses it to choose the pressed look.
        /// </summary>
        private bool mouseDown_ = false;
        /// <summary>
        /// Set on hover. There is no mouse-leave handler, so OnPaint clears it on the next paint
        /// once the cursor is outside the client area.
        /// </summary>
        private bool mouseHover_ = false;
        private bool textEffect_ = true;
        /// <summary>
        /// Its RecessDepth drives DefaultPadding and GetPreferredSize as well as the drawing, and
        /// OnPaint sets it to 2 when disabled and to 3 otherwise.
        /// </summary>
        private RoundButton button_ = new RoundButton();

        public CustomRoundButton() : base()
        {
            // With Opaque set the base paints no background; FixBackground supplies it instead.
            // ResizeRedraw repaints the whole control after each resize.
            base.SetStyle(ControlStyles.Opaque |
                    ControlStyles.ResizeRedraw |
                    ControlStyles.AllPaintingInWmPaint, true);
            base.UpdateStyles();

            // The values set here match the DefaultValue attributes on the properties, so the
            // designer does not serialize unchanged settings.
            InitializeEffects();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size psize = base.GetPreferredSize(proposedSize);
            // Create the minimum size necessary to contain the largest dimension
            // of our size that has a known best dimension.
            if (Image != null)
            {
                // The image's diagonal is used so that the whole image fits inside the circle.
                // Example: a 30x40 image has a diagonal of 50; with RecessDepth 3 this gives
                // 2*4+50 = 58, so the preferred size is 58x58.
                double diag = Math.Sqrt(Image.Width * Image.Width + Image.Height * Image.Height);
                int biggest = (int)Math.Ceiling(2 * (button_.RecessDepth + 1) + diag);
                psize.Width = biggest;
                psize.Height = biggest;
            }
            return psize;
        }

        #region Padding override
        protected override Padding DefaultPadding
        {
            // Give ourselves room to draw the recess.
            get
            {
                // One pixel more than the recess on every side, for example 4 when RecessDepth is
                // 3.
                return new Padding(button_.RecessDepth + 1);
            }
        }
        #endregion

        #region Effect Properties

        //
        // Declare custom properties related to the shadow effect.
        //

        [Description(
            "Increasing this value increases the fuzziness of the shadow. Must be >=  1."),
        Category("Custom"),
        DefaultValue(1.25f)]
        public float FuzzFactor
        {
            get
            {
                return effects_.FuzzFactor;
            }
            set
            {
                // An equal value skips the repaint, and a value below 1 is ignored silently rather
                // than raising an error.
                if (effects_.FuzzFactor != value)
                {
                    if (value >= 1.0f)
                    {
                        effects_.FuzzFactor = value;
                        Invalidate();
                    }
                }
            }
        }

        [Description(
            "Used as a PointF, it moves the shadow relative to the normal text. " +
            "Values must be greater than 0."),
        Category("Custom"),
        DefaultValue(typeof(SizeF), ".25,.25")]
        public SizeF ShadowOffset
        {
            get
            {
                return effects_.ShadowOffset;
            }
            set
            {
                SizeF old_offset = effects_.ShadowOffset;

                // A change in either dimension counts. The new offset is stored only if both
                // components are positive, so (0.5, 0) is ignored.
                if ((old_offset.Width != value.Width) ||
                   (effects_.ShadowOffset.Height != value.Height))
                {
                    if ((value.Width > 0) && (value.Height > 0))
                    {
                        effects_.ShadowOffset = value;
                        Invalidate();
                    }
                }
            }
        }

        [Description(
            "Determines the blending of the shadow into the background. " +
            "Values are 0-255"),
        Category("Custom"),
        DefaultValue(128)]
        public int Alpha
        {
            get
            {
                return effects_.Alpha;
            }

            set
            {
                if (effects_.Alpha != value)
                {
                    // A value outside 0-255 is dropped without an error and the old alpha is kept.
                    if ((value >= 0) && (value <= 255))
                    {
                        effects_.Alpha = value;
                        Invalidate();
                    }
                }
            }
        }

        [Description("Enables the custom text rendering effect."),
        Category("Custom"),
        DefaultValue(true)]
        public bool TextEffect
        {
            get
            {
                return textEffect_;
            }

            set
            {
                if (textEffect_ != value)
                {
                    textEffect_ = value;
                    // Only the flags change. Alpha, FuzzFactor and ShadowOffset stay stored, so
                    // turning the effect back on restores the same shadow.
                    effects_.Effects = textEffect_ ?
                    TextEffects.EffectsProperties.EffectsFlags.DropShadow :
                    TextEffects.EffectsProperties.EffectsFlags.None;

                    Invalidate();
                }
            }
        }

        #endregion

        #region Helpers

        private void InitializeEffects()
        {
            effects_ = new TextEffects.EffectsProperties();
            effects_.Alpha = 128;
            effects_.FuzzFactor = 1.25f;
            effects_.ShadowOffset = new SizeF(0.25f, 0.25f);
            effects_.Effects = TextEffects.EffectsProperties.EffectsFlags.DropShadow;
        }

        /// <summary>
        /// Only called when Image is set. Inflating by the negative half-extras shrinks the client
        /// rectangle to the image's size, centred. Example: client 60x60, image 20x20 gives
        /// halfxextra 20 and rect (20,20,20,20); MiddleLeft with Padding.Left 4 moves X by 20-4 to
        /// 4. With an odd extra, integer halving leaves the rect one pixel bigger than the image,
        /// so DrawImage scales it slightly.
        /// </summary>
        private Rectangle ImageRectangle()
        {
            int xextra = ClientRectangle.Width - Image.Width;
            int halfxextra = xextra / 2;
            int yextra = ClientRectangle.Height - Image.Height;
            int halfyextra = yextra / 2;
            Rectangle ret = Rectangle.Inflate(ClientRectangle, -halfxextra, -halfyextra);
            switch (ImageAlign)
            {
                case ContentAlignment.MiddleLeft:
                    ret.X -= halfxextra - Padding.Left;
                    break;
                case ContentAlignment.MiddleRight:
                    ret.X += halfxextra - Padding.Right;
                    break;
                case ContentAlignment.BottomCenter:
                    ret.Y += halfyextra - Padding.Bottom;
                    break;
                case ContentAlignment.BottomLeft:
                    ret.X -= halfxextra - Padding.Left;
                    ret.Y += halfyextra - Padding.Bottom;
                    break;
                case ContentAlignment.BottomRight:
                    ret.X += halfxextra - Padding.Right;
                    ret.Y += halfyextra - Padding.Bottom;
                    break;
                case ContentAlignment.TopCenter:
                    ret.Y -= halfyextra - Padding.Top;
                    break;
                case ContentAlignment.TopLeft:
                    ret.X -= halfxextra - Padding.Left;
                    ret.Y -= halfyextra - Padding.Top;
                    break;
                case ContentAlignment.TopRight:
                    ret.X += halfxextra - Padding.Right;
                    ret.Y -= halfyextra - Padding.Top;
                    break;
                case ContentAlignment.MiddleCenter:
                    break;
            }
            return ret;
        }
        #endregion

        #region Event Overrides

        protected override void OnMouseDown(MouseEventArgs e)
        {
            mouseDown_ = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The flag is cleared after the base handler runs, and the invalidate redraws the
            // unpressed look.
            base.OnMouseUp(e);
            mouseDown_ = false;
            Invalidate();
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            mouseHover_ = true;
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Setting Height raises OnSizeChanged again. On that call Height equals Width, so the
            // recursion stops after one step.
            if (Height != Width)
            {
                // Force our height to equal our width.  It looks bad otherwise.
                Height = Width;
                // The region is refreshed here only when the size was forced; OnPaint refreshes it
                // on every paint anyway.
                button_.DrawingRect = ClientRectangle;
                Region = button_.DrawRegion;
            }
        }

        void FixBackground(Graphics g)
        {
            // Draw transparent background.
            GraphicsState old_gs = g.Save();
            // The clip rectangle is the button's bounds in the parent's coordinates. The translate
            // below maps those coordinates back onto this control's graphics.
            Rectangle clip_rect = new Rectangle(new Point(Location.X,
                Location.Y),
                Size);
            PaintEventArgs pea = new PaintEventArgs(g, clip_rect);
            g.TranslateTransform(-Location.X, -Location.Y);
            InvokePaintBackground(Parent, pea);
            InvokePaint(Parent, pea);
            // Restoring drops the translation so the button's own drawing uses client coordinates.
            g.Restore(old_gs);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            FixBackground(e.Graphics);
            // Clears a stale hover once the cursor has left, because no mouse-leave handler does
            // this.
            mouseHover_ = mouseHover_ && ClientRectangle.Contains(PointToClient(Cursor.Position));
            // Disabled takes priority over pressed, and pressed takes priority over hover.
            if (!Enabled)
            {
                // If we don't the user never gets feedback for why the button
                // isn't working
                button_.PressedState = false;
                button_.Dome = false;
                button_.RecessDepth = 2;
                button_.SurfaceColor = CustomColor.BackgroundColor;
                button_.SurroundColor = CustomColor.BackgroundColor;
            }
            else if (mouseDown_)
            {
                button_.PressedState = true;
                button_.Dome = true;
                button_.RecessDepth = 3;
                button_.SurfaceColor = CustomColor.ButtonInColor;
                button_.SurroundColor = CustomColor.RoundButtonOut;
            }
            else
            {
                button_.PressedState = false;
                button_.Dome = true;
                button_.RecessDepth = 3;
                button_.SurfaceColor = mouseHover_ ?
                    CustomColor.CoolGrey120 :
                    CustomColor.RoundButtonOut;
                button_.SurroundColor = CustomColor.RoundButtonOut;
            }
            button_.DrawingRect = ClientRectangle;
            // Clipping the control to the helper's shape keeps painting and mouse input inside the
            // round button.
            Region = button_.DrawRegion;
            button_.Draw(e.Graphics);
            if (null != Image)
            {
                e.Graphics.DrawImage(Image, ImageRectangle());
            }
            // The focus colour is used only on the enabled path below.
            Color ftextcolor = Focused ? CustomColor.ButtonYellow : ForeColor;
            if (!this.Enabled)
            {
                // Disabled text is drawn plainly in ForeColor with no shadow, whatever TextEffect
                // is set to.
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor);
            }
            else
            {
                TextEffects.DrawEffects(e.Graphics, ClientRectangle, Text, Font,
                    ftextcolor, effects_);
            }
        }

        #endregion
    }
}
