namespace Cognex.Windows.Forms
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// A checkbutton displaed as a button.
    /// </summary>
    public class CustomCheckButton : CheckBox
    {
        /// <summary>
        /// Text effects properties for the button.
        /// </summary>
        private TextEffects.EffectsProperties effects_;

        /// <summary>
        /// Background for the button.
        /// </summary>
        private ButtonBackground button_ = new ButtonBackground();

        /// <summary>
        /// True if text render effects are to be used for text on the custom control, otherwise false.
        /// </summary>
        private bool textEffect_ = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomCheckButton"/> class.
        /// </summary>
        public CustomCheckButton()
        {
            SetStyle(ControlStyles.Opaque | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();

            InitializeEffects();

            base.Appearance = Appearance.Button;
        }

        /// <summary>
        /// Gets the appearance of a control.
        /// </summary>
        /// <value>The <see cref="Appearance"/> of the checkbox.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new Appearance Appearance
        {
            get
            {
                return base.Appearance;
            }
        }

        /// <summary>
        /// Gets or Sets the background color for the control.
        /// </summary>
        /// <value>The background <see cref="Color"/> of checkbutton.</value>
        [Browsable(false)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }

            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Gets a value that represents the space between the picture and the borders of a control.
        /// </summary>
        /// <value>The padding within the control.</value>
        protected override Padding DefaultPadding
        {
            get
            {
                return new Padding(Image == null ? CustomCheckButton.BezelDepth : CustomCheckButton.BezelDepth * 2);
            }
        }

        /// <summary>
        /// Bezel depth will be 3
        /// </summary>
        /// <value>Neccesary because checkbutton's BezelDepth should not change.</value>
        private static int BezelDepth
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Gets or sets the fuzz factor of the text shadow.
        /// </summary>
        /// <value>
        /// The default fuzzfactor is 1.25F.
        /// </value>
        [DefaultValue(1.25F)]
        [Description("Increasing this value increases the fuzziness of the shadow. Must be >=  1.")]
        [Category("Custom")]
        public float FuzzFactor
        {
            get
            {
                return effects_.FuzzFactor;
            }

            set
            {
                if (effects_.FuzzFactor != value && value >= 1F)
                {
                    effects_.FuzzFactor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the shadow offset.
        /// </summary>
        /// <value>
        /// The default ShadowOffset value is a Width and Height of 0.25.
        /// </value>
        [DefaultValue(typeof(SizeF), ".25,.25")]
        [Category("Custom")]
        [Description("Used as a PointF, it moves the shadow relative to the normal text. Values must be greater than 0.")]
        public SizeF ShadowOffset
        {
            get
            {
                return effects_.ShadowOffset;
            }

            set
            {
                SizeF ShadowOffset = effects_.ShadowOffset;
                if ((ShadowOffset.Width != value.Width) || (effects_.ShadowOffset.Height != value.Height))
                {
                    if (value.Width > 0F && value.Height > 0F)
                    {
                        effects_.ShadowOffset = value;
                        Invalidate();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the alpha for the shadown(from 0-255).
        /// </summary>
        /// <value>
        /// The alpha for the shadow between 0-255.
        /// </value>
        [DefaultValue(128)]
        [Description("Determines the blending of the shadow into the background. Values are 0-255")]
        [Category("Custom")]
        public int Alpha
        {
            get
            {
                return effects_.Alpha;
            }

            set
            {
                if (effects_.Alpha != value && value >= 0 && value <= 255)
                {
                    effects_.Alpha = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Text should be drawn using a effect.
        /// </summary>
        /// <value>
        /// <c>true</c> if this text should be drawn using a effect for custom controls; otherwise, <c>false</c>.
        /// The default value for the property Texteffect is true
        /// </value>
        [DefaultValue(true)]
        [Description("Enables the custom text rendering effect.")]
        [Category("Custom")]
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
                    effects_.Effects = textEffect_ ? TextEffects.EffectsProperties.EffectsFlags.DropShadow : TextEffects.EffectsProperties.EffectsFlags.None;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Initialized the EffectsProperties with the default values.
        /// </summary>
        private void InitializeEffects()
        {
            effects_ = new TextEffects.EffectsProperties();
            effects_.Alpha = 128;
            effects_.FuzzFactor = 1.25F;
            effects_.ShadowOffset = new SizeF(.25F, .25F);
            effects_.Effects = TextEffects.EffectsProperties.EffectsFlags.DropShadow;
        }

        /// <summary>
        /// Tries to align the optional image.
        /// </summary>
        /// <returns>Rectangle coordinates based on the <see cref="ImageAlign"/></returns>
        private Rectangle ImageRectangle()
        {
            int paddingWidth = ClientRectangle.Width - Image.Width;
            int borderWidth = paddingWidth / 2;
            int paddingHeight = ClientRectangle.Height - Image.Height;
            int borderHeight = paddingHeight / 2;
            var imgRect = ClientRectangle;

            imgRect.Inflate(-borderWidth, -borderHeight);

            Padding defautPadding = DefaultPadding;

            switch (ImageAlign)
            {
                case ContentAlignment.MiddleLeft:
                    imgRect.X -= borderWidth - 2 * defautPadding.Left;
                    break;

                case ContentAlignment.MiddleRight:
                    imgRect.X += borderWidth - 2 * defautPadding.Right;
                    break;

                case ContentAlignment.BottomCenter:
                    imgRect.Y += borderHeight - 2 * defautPadding.Bottom;
                    break;

                case ContentAlignment.BottomLeft:
                    imgRect.X -= borderWidth - 2 * defautPadding.Left;
                    imgRect.Y += borderHeight - 2 * defautPadding.Bottom;
                    break;

                case ContentAlignment.BottomRight:
                    imgRect.X += borderWidth - 2 * defautPadding.Right;
                    imgRect.Y += borderHeight - 2 * defautPadding.Bottom;
                    break;

                case ContentAlignment.TopCenter:
                    imgRect.Y -= borderHeight - 2 * defautPadding.Top;
                    break;

                case ContentAlignment.TopLeft:
                    imgRect.X -= borderWidth - 2 * defautPadding.Left;
                    imgRect.Y -= borderHeight - 2 * defautPadding.Top;
                    break;

                case ContentAlignment.TopRight:
                    imgRect.X += borderWidth - 2 * defautPadding.Right;
                    imgRect.Y -= borderHeight - 2 * defautPadding.Top;
                    break;

                case ContentAlignment.MiddleCenter:
                default:
                    break;
            }

            return imgRect;
        }

        /// <summary>
        /// Fills the background appropriately
        /// </summary>
        /// <param name="g">The <see cref="Graphics"/> we're drawing on</param>
        private void FixBackground(Graphics g)
        {
            GraphicsState state = g.Save();

            var rc = new System.Drawing.Rectangle(Location, Size);

            var e = new PaintEventArgs(g, rc);

            g.TranslateTransform(-this.Location.X, -this.Location.Y);

            InvokePaintBackground(Parent, e);
            InvokePaint(Parent, e);

            g.Restore(state);
        }

        /// <summary>
        /// Paints the whole inked area of a checkbutton control.
        /// </summary>
        /// <param name="e"><see cref="PaintEventArgs"/> the PaintEventArgs for the checkbutton</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!Enabled)
            {
                button_.SurfaceColor = CustomColor.BackgroundColor;
                button_.BezelDepth = 2;
                button_.BezelRadius = 1;
                button_.InlayRadius = 3;
                button_.UseInlay = true;
                button_.UseSpecularAngle = false;
            }
            else
            {
                if (Checked)
                {
                    button_.SurfaceColor = CustomColor.ButtonInColor;
                    button_.SpecularAngle = 90;
                    button_.BezelDepth = BezelDepth;
                    button_.BezelRadius = 1;
                    button_.InlayRadius = 1;
                    button_.UseInlay = true;
                    button_.UseSpecularAngle = true;
                }
                else
                {
                    button_.SurfaceColor = CustomColor.ButtonOutColor;
                    button_.SpecularAngle = 90;
                    button_.BezelDepth = BezelDepth;
                    button_.BezelRadius = 1;
                    button_.InlayRadius = 1;
                    button_.UseInlay = true;
                    button_.UseSpecularAngle = true;
                }
            }

            FixBackground(e.Graphics);
            button_.DrawingRect = ClientRectangle;
            button_.Draw(e.Graphics, e.ClipRectangle);
            button_.HiliteButton = false;

            if (Image != null)
            {
                e.Graphics.DrawImage(this.Image, ImageRectangle());
            }

            if (!Enabled)
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, CustomColor.ButtonTextGrey);
            }
            else
            {
                TextEffects.DrawEffects(e.Graphics, ClientRectangle, Text, Font, ForeColor, effects_);
            }
        }
    }
}
