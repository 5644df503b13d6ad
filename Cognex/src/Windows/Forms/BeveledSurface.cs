/*
 * Renders a beveled, shaded panel into an off-screen ARGB bitmap and copies the part that overlaps
 * a clip rectangle onto a Graphics. Every property setter that changes a value raises
 * UpdateDrawing. On the next Draw, ComputeDrawingData recomputes the outline, clip path and
 * gradient focus, CreateBitmap rebuilds the image, and the flag is cleared, so the costly work
 * runs once per change rather than on every paint. CreateBitmap fills the outline with the
 * lower-right colors, overlays the upper-left colors clipped to a pentagon, and then passes the
 * bitmap to an edge blur.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms;

using Cognex.Utilities;

namespace Cognex.Windows.Forms
{
	internal class BeveledSurface : IDisposable
	{
        #region Properties
        private Color surfaceStartColor_ = CustomColor.CoolGrey210;
        public Color SurfaceStartColor
        {
            get { return this.surfaceStartColor_; }
            set
            {
                // Setting an equal value is ignored, so it does not force a rebuild.
                if (this.surfaceStartColor_ != value)
                {
                    this.surfaceStartColor_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        private Color surfaceEndColor_ = CustomColor.BackgroundColor;
        public Color SurfaceEndColor
        {
            get { return this.surfaceEndColor_; }
            set
            {
                if (this.surfaceEndColor_ != value)
                {
                    this.surfaceEndColor_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        private Color bezelStartColor_ = ColorSpaceConversion.ModifyHsl(CustomColor.BackgroundColor, 1.0, 1.5, 1.5);
        public Color BezelStartColor
        {
            get { return this.bezelStartColor_; }
            set
            {
                if (this.bezelStartColor_ != value)
                {
                    this.bezelStartColor_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        private Color bezelEndColor_ = ColorSpaceConversion.ModifyHsl(CustomColor.BackgroundColor, 1.0, 1.0, 0.4F);
        public Color BezelEndColor
        {
            get { return this.bezelEndColor_; }
            set
            {
                if (this.bezelEndColor_ != value)
                {
                    this.bezelEndColor_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        private float bezelOuterRadius_ = 1.0F;
        public float BezelOuterRadius
        {
            get { return this.bezelOuterRadius_; }
            set
            {
                // A negative radius is ignored and the previous value is kept.
                if (value != this.bezelOuterRadius_ && value >= 0)
                {
                    this.bezelOuterRadius_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        private float bezelInnerRadius_ = 3.0F;
        public float BezelInnerRadius
        {
            get { return this.bezelInnerRadius_; }
            set
            {
                if (value != this.bezelInnerRadius_ && value >= 0)
                {
                    this.bezelInnerRadius_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        private float bezelDepth_ = 5.0F;
        public float BezelDepth
        {
            get { return this.bezelDepth_; }
            set
            {
                if (value != this.bezelDepth_ && value >= 0)
                {
                    this.bezelDepth_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        private float specularAngle_ = 55;
        public float SpecularAngle
        {
            get { return this.specularAngle_; }
            set
            {
                // Values outside 0 to 360 are ignored.
                if (value != this.specularAngle_ && value >= 0 && value <= 360)
                {
                    this.specularAngle_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        private Rectangle drawingRect_ = new Rectangle();
        public Rectangle DrawingRect
        {
            get { return this.drawingRect_; }
            set
            {
                // Any change, even a pure move of the rectangle, triggers a full rebuild on the
                // next Draw.
                if (value != this.drawingRect_)
                {
                    this.drawingRect_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        // internal properties
        private bool updateDrawing_ = false;
        /// <summary>
        /// The flag starts false, but Draw does nothing until DrawingRect has a positive size.
        /// Setting such a rectangle through the property raises this flag, so the bitmap exists
        /// before it is first drawn.
        /// </summary>
        protected bool UpdateDrawing
        {
            get { return this.updateDrawing_; }
            set { this.updateDrawing_ = value; }
        }
        private Bitmap image_;
        protected Bitmap Image { get { return this.image_; } }
        /// <summary>The bitmap's own rectangle: DrawingRect's size at the origin 0,0.</summary>
        protected Rectangle ImageRect { get { return new Rectangle(Point.Empty, this.DrawingRect.Size); } }

        protected void NewImage()
        {
            // The bitmap is sized to DrawingRect only, and its origin is the rectangle's
            // upper-left corner.
            this.image_ = new Bitmap(this.DrawingRect.Width, this.DrawingRect.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }
        #endregion

        #region Bezel points
        /// <summary>
        /// Outline vertices, first in unit coordinates and then scaled in place by ComputeBezel to
        /// bitmap pixels.
        /// </summary>
        protected PointF[] ulPoints_;	// unit point coordinates
        #endregion

        #region Update Drawing
        protected PointF focus_;
        protected static PointF ComputeFocus(float depth, Rectangle rect)
        {
            // Leaves a band of about 2 * depth + 1 pixels along each axis outside the gradient's
            // inner focus area. For depth 5 and width 100, the x focus is 1 - 11 / 100 = 0.89.
            float xfocus = 1f - (((2f * depth) + 1f) / rect.Width);
            float yfocus = 1f - (((2f * depth) + 1f) / rect.Height);
            return new PointF(xfocus, yfocus);
        }

        protected GraphicsPath clipPath_;
        protected static GraphicsPath ComputeClipPath(RectangleF r)
        {
            // The two inner points lie on 45-degree lines from the upper-right and lower-left
            // corners and meet on the middle line of the shorter side. For 100 x 40, CornerSize is
            // 20 and the pentagon is (0,0), (100,0), (80,20), (20,20), (0,40).
            float CornerSize = Math.Min(r.Width, r.Height) / 2.0F;
            PointF[] ClipRegion = new PointF[5]{
				new PointF(0.0F, 0.0F),					// upper left corner point
				new PointF(r.Width, 0.0F),				// upper right corner point
                // bevel point...
				new PointF(
						(r.Width < r.Height)? CornerSize : (r.Width-CornerSize), 
						(r.Width < r.Height)? CornerSize : (r.Height-CornerSize)
						),
            // bevel point...
				new PointF(
						(r.Width < r.Height) ? (r.Width-CornerSize) : CornerSize,
                        (r.Width < r.Height) ? (r.Height-CornerSize) : CornerSize
						),
				new PointF(0, r.Height)					// lower left corner point
			};

            // offset to target rectangle and create path
            Matrix t = new Matrix();
            t.Translate(r.X, r.Y);
            t.TransformPoints(ClipRegion);
            t.Dispose();

            // Every point starts a straight segment, and the path is closed back to its first
            // point when it is filled as a region.
            byte[] PathLineType = new byte[5] { 
				(byte)PathPointType.Line,
				(byte)PathPointType.Line,
				(byte)PathPointType.Line, 
				(byte)PathPointType.Line,
				(byte)PathPointType.Line
			};
            return new GraphicsPath(ClipRegion, PathLineType);
        }
        protected virtual void ComputeDrawingData()
        {
            // Draw calls this before CreateBitmap because the outline, clip path and focus must
            // all exist when the bitmap is painted.
            this.ComputeBezel();
            this.clipPath_ = ComputeClipPath(this.ImageRect);
            this.focus_ = ComputeFocus(this.BezelDepth, this.DrawingRect);
        }
        protected virtual void ComputeBezel()
        {
            if (this.BezelOuterRadius > 0)
            {
                // rx and ry express the radius as a fraction of width and height, so after scaling
                // each corner cut is BezelOuterRadius pixels along both edges. For a 100 x 40
                // rectangle with radius 1, rx = 0.01 becomes x = 1.
                float rx = this.BezelOuterRadius / this.DrawingRect.Width;
                float ry = this.BezelOuterRadius / this.DrawingRect.Height;
                this.ulPoints_ = new PointF[8]
				{
					new PointF(rx			, 0.0F), 
					new PointF(1.0F - rx	, 0.0F), 
					new PointF(1.0F			, ry),
					new PointF(1.0F			, 1.0F - ry), 
					new PointF(1.0F - rx	, 1.0F), 
					new PointF(rx			, 1.0F), 
					new PointF(0			, 1.0F - ry), 
					new PointF(0			, ry)
				};
            }
            else
            {
                // With a zero radius the outline is the plain rectangle.
                this.ulPoints_ = new PointF[4]
				{
					new PointF(0.0F, 0.0F), 
					new PointF(1.0F, 0.0F), 
					new PointF(1.0F, 1.0F), 
					new PointF(0.0F , 1.0F)
				};
            }
            Matrix m = new Matrix();
            try
            {
                // Scaling maps the unit coordinates onto the bitmap, whose origin is 0,0 rather
                // than DrawingRect.Location.
                m.Scale(this.DrawingRect.Width, this.DrawingRect.Height);
                m.TransformPoints(this.ulPoints_);
            }
            finally
            {
                if (m != null) m.Dispose();
            }
        }
        private RectangleF NoGaussRect
        {
            get
            {
                // Depth 5 gives 7, so a 100 x 40 rectangle shrinks to 86 x 26, starting 7 pixels
                // in. A rectangle of 14 pixels or less in either dimension is passed unchanged.
                float gaussSize = 2.0f + this.BezelDepth;
                if (2 * gaussSize < DrawingRect.Width)
                {
                    if (2 * gaussSize < DrawingRect.Height)
                    {
                        return RectangleF.Inflate(ImageRect, -gaussSize, -gaussSize);
                    }
                }
                return ImageRect;
            }
        }
        protected virtual void CreateBitmap()
        {
            NewImage();
            // The upper-left bevel uses BezelStartColor and the lower-right uses BezelEndColor.
            // Both share SurfaceEndColor as the center.
            DrawBezelBitmap(BezelStartColor, SurfaceEndColor, BezelEndColor, SurfaceEndColor);
            ImageEffects.ApplyGaussianToEdges(Image, NoGaussRect);
        }

        // Uses brush gradients to draw bevel and surface shading
        protected virtual void DrawBezelBitmap(Color ulSurround, Color ulCenter, Color lrSurround, Color lrCenter)
        {
            using (Graphics g = System.Drawing.Graphics.FromImage(this.image_))
            {
                g.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                using (PathGradientBrush pgb = new PathGradientBrush(this.ulPoints_))
                {
                    // The first pass fills the whole outline with the lower-right colors. The same
                    // brush then takes the upper-left colors and refills only inside the pentagon
                    // clip, so the two halves meet along the pentagon's slanted and middle edges.
                    pgb.SurroundColors = new Color[] { lrSurround };
                    pgb.CenterColor = lrCenter;
                    // FocusScales spreads the center color over the inner region, so only the
                    // border band is shaded.
                    pgb.FocusScales = this.focus_;
                    g.FillPolygon(pgb, this.ulPoints_);
                    pgb.SurroundColors = new Color[] { ulSurround };
                    pgb.CenterColor = ulCenter;
                    using (Region clipRegion = new Region(this.clipPath_))
                    {
                        g.Clip = clipRegion;
                        g.FillPolygon(pgb, this.ulPoints_);
                    }
                }
            }
        }

        public virtual void Draw(Graphics g, Rectangle clipRectangle)
        {
            if (this.DrawingRect.Width > 0 && this.DrawingRect.Height > 0)
            {
                if (this.UpdateDrawing)
                {
                    this.ComputeDrawingData();
                    this.CreateBitmap();
                    this.UpdateDrawing = false;
                }

                // srcRect is where the image lands on g, in surface coordinates, and destRect is
                // the matching area read from the bitmap, because this DrawImage overload takes
                // the destination first. With DrawingRect (10, 20, 100, 40) and clip (0, 0, 50,
                // 50), bitmap area (0, 0, 40, 30) is drawn at (10, 20).
                Rectangle srcRect = Rectangle.Intersect(clipRectangle, this.DrawingRect);
                Rectangle destRect = srcRect;
                destRect.Offset(-this.DrawingRect.X, -this.DrawingRect.Y);
                g.DrawImage(this.Image, srcRect, destRect, GraphicsUnit.Pixel);
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Only the bitmap is released here; it is null if Draw never built one.
            if (this.image_ != null)
            {
                this.image_.Dispose();
            }

            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
