using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// A rectangular surface that can appear inset into a surface viewed from above..
    /// </summary>
    public class CustomInlayPanel : Panel
    {
        /// <summary>
        /// Creates a new CustomInlayPanel.
        /// </summary>
        public CustomInlayPanel()
        {
            SetStyle(ControlStyles.UserPaint |
                     ControlStyles.ResizeRedraw |
                     ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
            inlay_.BezelDepth = 5.0f;
            inlay_.BezelRadius = 1.0f;
            inlay_.UseSurface = false;
            inlay_.UseSpecularAngle = false;
            inlay_.OnDiamondPlate = true;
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
        /// Width of the transparent border in pixels.
        /// </summary>
        [Category("Custom")]
        [Description("Sets the width of a transparent border in pixels.")]
        [DefaultValue(5.0f)]
        public float InsetDepth
        {
            get { return inlay_.BezelDepth; }
            set
            {
                inlay_.BezelDepth = value;
                Invalidate();
            }
        }

        protected override Padding DefaultPadding
        {
            get
            {
                return new Padding((int)Math.Ceiling(inlay_.BezelDepth));
            }
        }

        /// <summary>
        /// Since we are see-through below in Inveted mode, we have to redraw the background.
        /// </summary>
        /// <param name="e"></param>
        private void FixBackground(PaintEventArgs e)
        {
            Rectangle boundsWithoutMargin = inlay_.DrawingRect;
            if (e.ClipRectangle.IntersectsWith(boundsWithoutMargin))
            {
                Graphics g = e.Graphics;
               GraphicsState gstate = g.Save();
                    PaintEventArgs boundsEvent = new PaintEventArgs(g, boundsWithoutMargin);
                    g.TranslateTransform(-this.Location.X, -this.Location.Y);
                    InvokePaintBackground(this.Parent, boundsEvent);
                    InvokePaint(this.Parent, boundsEvent);
                    g.Restore(gstate);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
           inlay_.DrawingRect = ClientRectangle;
            FixBackground(e);
            inlay_.Draw(e.Graphics, e.ClipRectangle);
        }
        private ButtonBackground inlay_ = new ButtonBackground();
    }
}

namespace Cognex.Windows.Forms
{
    /// <summary>The panel the screens name CustomPanel: the inlay panel (InsetDepth) under its other name.</summary>
    public class CustomPanel : CustomInlayPanel
    {
    }
}
