using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// A rectangular surface that is topped by a flat strip of metal.
    /// </summary>
    public class CustomFilmstripPanel : Panel
    {
        /// <summary>
        /// Creates a new FilmstripPanel.
        /// </summary>
        public CustomFilmstripPanel()
        {
            SetStyle(ControlStyles.Opaque |
                     ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
            surface_.UpperLeftRadius = 50.0f; //Sets Radius of curvature
        }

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
        /// If true, the panel has a corner chopped off at the bottom.
        /// </summary>
        [Category("Custom")]
        [Description("Bottom of panel is chopped off when true.")]
        [DefaultValue(typeof(bool), "false")]
        public bool TruncatedBottom
        {
            get
            {
                return surface_.TruncatedBottom;
            }
            set
            {
                surface_.TruncatedBottom = value;
                Invalidate();
            }
        }

        [Category("Custom")]
        [DefaultValue(typeof(float), "50")]
        [Description("Radius of the ulh corner")]
        public float UpperLeftRadius
        {
            get
            {
                return surface_.UpperLeftRadius;
            }
            set
            {
                surface_.UpperLeftRadius = value;
                Invalidate();
            }
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            UpperLeftRadius *= (factor.Width + factor.Height) / 2;
        }

        /// <summary>
        /// Thickness of the bezel in pixels.
        /// </summary>
        [Category("Custom")]
        [Description("Sets the bezel size in pixels.")]
        [DefaultValue(5.0f)]
        public float BezelDepth
        {
            get { return surface_.BezelDepth; }
            set
            {
                surface_.BezelDepth = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The angle in degrees clockwise from vertical where the specular spot will be in the 
        /// bezel. Viewed from above, a positive angle positions the spot to the right of 
        /// vertical, when viewed around the middle of the top of the bezel.
        /// </summary>
        [Category("Custom")]
        [Description(" Determines the location of the specular spot in degrees CCW to vertical.")]
        [DefaultValue(55.0f)]
        public float SpecularAngle
        {
            get { return surface_.SpecularAngle; }
            set
            {
                surface_.SpecularAngle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Since we are see-through below in Opaque mode, we have to redraw the background.
        /// </summary>
        /// <param name="g"></param>
        private void FixBackground(Graphics g)
        {
            GraphicsState gstate = g.Save();
            Rectangle bounds = new Rectangle(this.Location, this.Size);
            PaintEventArgs e = new PaintEventArgs(g, bounds);
            g.TranslateTransform(-this.Location.X, -this.Location.Y);
            InvokePaintBackground(this.Parent, e);
            InvokePaint(this.Parent, e);
            g.Restore(gstate);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            FixBackground(e.Graphics);

            surface_.DrawingRect = ClientRectangle;
            surface_.Draw(e.Graphics, e.ClipRectangle);
            base.OnPaint(e);
        }
        private FilmstripPanelBackground surface_ = new FilmstripPanelBackground();
    }
}
