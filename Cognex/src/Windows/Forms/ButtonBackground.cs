/*
 * Renders a panel or button background into a cached bitmap and copies the visible part onto a
 * target Graphics. Every public setter marks the drawing dirty only when its value changes. Draw
 * is the single entry point: when the drawing is dirty it rebuilds the two named outlines ("Inlay"
 * and "Bezel") and repaints the bitmap in a fixed order: inlay, then bezel, then edge blur, then
 * the specular highlight. The sketch list and the bitmap are shared state owned by the instance,
 * and Dispose releases the GDI+ objects they hold.
 */
namespace Cognex.Windows.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;

    /// <summary>
    /// Draws the background of panel and button controls according to their properties.
    /// </summary>
    internal class ButtonBackground : IDisposable
    {
        /// <summary>
        /// Is the button on a diamond background
        /// </summary>
        private bool onDiamondPlate_;

        /// <summary>
        /// When true, the bezel gradient uses HiliteColor instead of SurfaceColor as its centre
        /// colour.
        /// </summary>
        private bool hiLiteButton_;

        /// <summary>
        /// Determines if the drawing is up-to-date or needs refreshing
        /// </summary>
        private bool updateDrawing_;

        /// <summary>
        /// The image we've rendered or the empty image before we've rendered
        /// </summary>
        private Bitmap image_;

        /// <summary>
        /// UseInlay and UseSurface select which layers are painted, and together they also decide
        /// whether the bezel is shrunk to sit inside the inlay.
        /// </summary>
        private Boolean useInlay_ = true;
        private Boolean useSurface_ = true;
        private Boolean useSpecularAngle_ = true;
        private Color surfaceColor_ = CustomColor.BackgroundColor;
        /// <summary>
        /// Radii and depth are in pixels; a radius of 0 gives square corners in ComputeSketch.
        /// </summary>
        private float inlayRadius_ = 1.0F;
        private float bezelRadius_ = 3.0F;
        private float bezelDepth_ = 3.0F;
        /// <summary>
        /// In degrees; it is passed straight to LinearGradientBrush as the gradient direction.
        /// </summary>
        private float specularAngle_ = 55.0F;
        /// <summary>
        /// Starts empty, so Draw does nothing until a real size is assigned, and that assignment is
        /// also what first raises the dirty flag.
        /// </summary>
        private Rectangle drawingRect_ = new Rectangle();

        /// <summary>
        /// Outlines are found by name through GetSketch, so the names given here must match the
        /// names used in the drawing methods.
        /// </summary>
        private List<PanelSketch> allSketchs_ = new List<PanelSketch>();

        public ButtonBackground()
        {
            // Paths and regions stay null until ComputeAllSketchs runs on the first dirty Draw.
            AddSketch("Inlay");
            AddSketch("Bezel");
        }

        /// <summary>
        /// Like every public setter below, assigning an equal value leaves the cached bitmap
        /// untouched.
        /// </summary>
        public Boolean UseInlay
        {
            get
            {
                return useInlay_;
            }
            set
            {
                if (this.useInlay_ != value)
                {
                    this.useInlay_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        public Boolean UseSurface
        {
            get
            {
                return useSurface_;
            }
            set
            {
                if (this.useSurface_ != value)
                {
                    this.useSurface_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        public Boolean OnDiamondPlate
        {
            get
            {
                return onDiamondPlate_;
            }
            set
            {
                if (this.onDiamondPlate_ != value)
                {
                    this.onDiamondPlate_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        public Boolean UseSpecularAngle
        {
            get
            {
                return useSpecularAngle_;
            }
            set
            {
                if (this.useSpecularAngle_ != value)
                {
                    this.useSpecularAngle_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Derived from SurfaceColor on every read, so it follows colour changes without a field of
        /// its own.
        /// </summary>
        public Color HiliteColor
        {
            get
            {
                return ColorSpaceConversion.ModifyLuminance(SurfaceColor, 0.95F);
            }
        }

        public Boolean HiliteButton
        {
            get
            {
                return hiLiteButton_;
            }

            set
            {
                if (hiLiteButton_ != value)
                {
                    hiLiteButton_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        public Color SurfaceColor
        {
            get
            {
                return surfaceColor_;
            }
            set
            {
                if (this.surfaceColor_ != value)
                {
                    this.surfaceColor_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Surround colour for the second bezel pass, which is clipped to the upper-left region; it
        /// is derived from SurfaceColor on each read.
        /// </summary>
        public Color BezelStartColor
        {
            get
            {
                return ColorSpaceConversion.ModifyHsl(SurfaceColor, 1.0, 1.5, 1.5);
            }
        }

        /// <summary>
        /// Surround colour for the first bezel pass, which covers the whole outline.
        /// </summary>
        public Color BezelEndColor
        {
            get
            {
                return ColorSpaceConversion.ModifyHsl(SurfaceColor, 1.0, 1.0, 0.4F);
            }
        }

        /// <summary>
        /// Negative values are silently ignored rather than clamped; for example, assigning -2
        /// keeps the previous radius and the bitmap stays cached.
        /// </summary>
        public float InlayRadius
        {
            get
            {
                return inlayRadius_;
            }
            set
            {
                if (this.inlayRadius_ != value)
                {
                    if (value >= 0.0F)
                    {
                        this.inlayRadius_ = value;
                        UpdateDrawing = true;
                    }
                }
            }
        }

        public float BezelRadius
        {
            get
            {
                return bezelRadius_;
            }
            set
            {
                if (value != bezelRadius_)
                {
                    if (value >= 0.0F)
                    {
                        bezelRadius_ = value;
                        UpdateDrawing = true;
                    }
                }
            }
        }

        public float BezelDepth
        {
            get
            {
                return bezelDepth_;
            }
            set
            {
                if (value != bezelDepth_)
                {
                    if (value >= 0.0F)
                    {
                        bezelDepth_ = value;
                        UpdateDrawing = true;
                    }
                }
            }
        }

        /// <summary>
        /// Values outside 0 to 360 are ignored and leave the current angle in place.
        /// </summary>
        public float SpecularAngle
        {
            get
            {
                return specularAngle_;
            }
            set
            {
                if (value != specularAngle_)
                {
                    if (value >= 0.0F && value <= 360.0F)
                    {
                        specularAngle_ = value;
                        UpdateDrawing = true;
                    }
                }
            }
        }

        public Rectangle DrawingRect
        {
            get
            {
                return drawingRect_;
            }
            set
            {
                if (value != drawingRect_)
                {
                    drawingRect_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Dirty flag; Draw clears it just before repainting the bitmap.
        /// </summary>
        private Boolean UpdateDrawing
        {
            get
            {
                return updateDrawing_;
            }

            set
            {
                updateDrawing_ = value;
            }
        }

        /// <summary>
        /// Names are not checked for duplicates; GetSketch returns the first match, so a later
        /// sketch with the same name would never be found.
        /// </summary>
        protected void AddSketch(string Name)
        {
            PanelSketch Sketch = new PanelSketch(Name);
            allSketchs_.Add(Sketch);
        }

        /// <summary>
        /// Returns a new unnamed sketch with a null path and region instead of null when the name
        /// is not found.
        /// </summary>
        private PanelSketch GetSketch(string name)
        {
            foreach (PanelSketch s in allSketchs_)
            {
                if (name == s.Name)
                {
                    return s;
                }
            }

            return new PanelSketch();
        }

        /// <summary>
        /// Builds a five-point polygon in local coordinates that covers the upper-left half of r.
        /// For r = 100x40, ShorterSide is 20 and the points are (0,0), (100,0), (80,20), (20,20),
        /// (0,40). For a tall 40x100 rect they are (0,0), (40,0), (20,20), (20,80), (0,100). The
        /// second gradient pass of each layer is clipped to this region.
        /// </summary>
        private static Region ComputeClipRegion(RectangleF r)
        {
            float ShorterSide = Math.Min(r.Width, r.Height) / 2.0F;
            var pathPts = new[]{
                new PointF(0, 0),
                new PointF(r.Width, 0),
                new PointF(r.Width < r.Height ? ShorterSide : r.Width - ShorterSide,
                           r.Width < r.Height ? ShorterSide : r.Height - ShorterSide),
                new PointF(r.Width < r.Height ? r.Width - ShorterSide : ShorterSide,
                           r.Width < r.Height ? r.Height - ShorterSide : ShorterSide),
                new PointF(0, r.Height)
            };

            var pathTypes = new byte[pathPts.Length];
            for (int i = 0; i < pathTypes.Length; i++)
            {
                pathTypes[i] = (byte)PathPointType.Line;
            }

            // The path is needed only to build the region and is disposed on return.
            using (var path = new GraphicsPath(pathPts, pathTypes))
            {
                return new Region(path);
            }
        }

        /// <summary>
        /// Gives the FocusScales fraction for a PathGradientBrush. Width and height use opposite
        /// one-pixel adjustments. With depth 3 on a 100x40 rect: x = 1 - 5/100 = 0.95 and y = 1 -
        /// 7/40 = 0.825.
        /// </summary>
        private static PointF ComputeFocus(float depth, Rectangle rect)
        {
            float pth_w = 1.0f - (2 * depth - 1) / rect.Width;
            float pth_h = 1.0f - (2 * depth + 1) / rect.Height;
            return new PointF(pth_w, pth_h);
        }

        /// <summary>
        /// Builds the outline at the origin, using only r's size; the drawing methods handle
        /// placement through transforms. A zero width or height returns before anything is
        /// disposed, so the previous path is kept.
        /// </summary>
        private void ComputeSketch(PanelSketch sketch, Rectangle r, float radius)
        {
            if (r.Width == 0 || r.Height == 0)
            {
                return;
            }

            DisposeSketch(sketch);
            sketch.path = new GraphicsPath();

            if (radius > 0.0F)
            {
                float diameter = radius * 2;

                // Four quarter arcs run clockwise from the top-left corner, and AddArc joins each
                // one to the previous arc with a straight line.
                sketch.path.AddArc(0, 0, diameter, diameter, (float)180, (float)90);
                sketch.path.AddArc(r.Width - diameter, 0, diameter, diameter, (float)270, (float)90);
                sketch.path.AddArc(r.Width - diameter, r.Height - diameter, diameter, diameter, (float)0, (float)90);
                sketch.path.AddArc(0, r.Height - diameter, diameter, diameter, (float)90, (float)90);
            }
            else
            {
                sketch.path.AddLine(0, 0, (float)r.Width, 0);
                sketch.path.AddLine((float)r.Width, 0, (float)r.Width, (float)r.Height);
                sketch.path.AddLine((float)r.Width, (float)r.Height, (float)0, (float)r.Height);
                sketch.path.AddLine((float)0, (float)r.Height, (float)0, (float)0);
            }

            sketch.path.CloseFigure();

            // Both sketches take their focus from BezelDepth, whatever radius they were given.
            sketch.focus = ComputeFocus(BezelDepth, r);
            sketch.ulRegion = ComputeClipRegion(r);
        }

        /// <summary>
        /// Fields are nulled after disposal so that a recompute followed by Dispose does not
        /// release the same object twice.
        /// </summary>
        private static void DisposeSketch(PanelSketch sketch)
        {
            if (sketch.path != null)
            {
                sketch.path.Dispose();
                sketch.path = null;
            }

            if (sketch.ulRegion != null)
            {
                sketch.ulRegion.Dispose();
                sketch.ulRegion = null;
            }
        }

        private void ComputeAllSketchs()
        {
            Rectangle drawingRect = DrawingRect;
            Rectangle BezelrectForDrawing = DrawingRect;

            // With both layers on, the bezel is shrunk by BezelDepth on every side; for example,
            // 100x40 with depth 3 becomes 94x34. The (int) cast truncates, so a depth of 2.7
            // shrinks by 2. DrawBezelBitmap applies the matching offset.
            if (UseInlay && UseSurface)
            {
                BezelrectForDrawing = Rectangle.Inflate(DrawingRect, (int)-BezelDepth, (int)-BezelDepth);
            }

            PanelSketch InlaySketch = GetSketch("Inlay");
            PanelSketch BezelSketch = GetSketch("Bezel");

            ComputeSketch(InlaySketch, drawingRect, InlayRadius);
            ComputeSketch(BezelSketch, BezelrectForDrawing, BezelRadius);
        }

        private Bitmap Image
        {
            get
            {
                return image_;
            }
        }

        /// <summary>
        /// The previous bitmap is disposed before being replaced; the new size is taken from
        /// DrawingRect.
        /// </summary>
        protected void NewImage()
        {
            if (image_ != null)
            {
                image_.Dispose();
            }

            image_ = new Bitmap(DrawingRect.Width, DrawingRect.Height, PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// Paints the bezel in two passes with one brush. The first pass fills the whole outline
        /// toward BezelEndColor. The second, clipped to the upper-left region, repaints toward
        /// BezelStartColor, so the two halves get different edge colours. It needs the sketches to
        /// be computed and the bitmap to be created first.
        /// </summary>
        private void DrawBezelBitmap()
        {
            if (!UseSurface)
            {
                return;
            }

            using (var g = Graphics.FromImage(Image))
            {
                g.PixelOffsetMode = PixelOffsetMode.HighSpeed;

                if (UseInlay)
                {
                    // Matches the BezelDepth shrink in ComputeAllSketchs, which centres the bezel
                    // inside the inlay.
                    g.TranslateTransform(BezelDepth, BezelDepth);
                }

                PanelSketch BezelSketchPath = GetSketch("Bezel");

                using (var pthGrBrush = new PathGradientBrush(BezelSketchPath.path))
                {
                    Color HilightStartColor = HiliteButton ? HiliteColor : SurfaceColor;

                    pthGrBrush.SurroundColors = new[] { BezelEndColor };
                    pthGrBrush.CenterColor = HilightStartColor;
                    pthGrBrush.FocusScales = BezelSketchPath.focus;

                    g.FillPath(pthGrBrush, BezelSketchPath.path);

                    pthGrBrush.SurroundColors = new[] { BezelStartColor };
                    pthGrBrush.CenterColor = HilightStartColor;
                    pthGrBrush.FocusScales = BezelSketchPath.focus;

                    g.Clip = BezelSketchPath.ulRegion;
                    g.FillPath(pthGrBrush, BezelSketchPath.path);
                }
            }
        }

        /// <summary>
        /// Draws the inlay with the same two-pass scheme: Lower colours everywhere, then Upper
        /// colours in the upper-left region. The palette depends on OnDiamondPlate. Because
        /// CreateBitmap calls this first, the bezel paints over it.
        /// </summary>
        private void DrawInlayBitmap()
        {
            if (!UseInlay)
            {
                return;
            }

            InlayColors inlayColors = OnDiamondPlate ? CustomColor.DiamondPlateInlayColors : CustomColor.PanelInlayColors;

            using (var g = Graphics.FromImage(Image))
            {
                g.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                PanelSketch InlaySketchPath = GetSketch("Inlay");

                using (var pthGrBrush = new PathGradientBrush(InlaySketchPath.path))
                {
                    pthGrBrush.SurroundColors = new[] { inlayColors.Lower };
                    pthGrBrush.CenterColor = inlayColors.LowerCenter;
                    pthGrBrush.FocusScales = InlaySketchPath.focus;

                    g.FillPath(pthGrBrush, InlaySketchPath.path);

                    pthGrBrush.SurroundColors = new[] { inlayColors.Upper };
                    pthGrBrush.CenterColor = inlayColors.UpperCenter;
                    pthGrBrush.FocusScales = InlaySketchPath.focus;

                    g.Clip = InlaySketchPath.ulRegion;
                    g.FillPath(pthGrBrush, InlaySketchPath.path);
                }
            }
        }

        /// <summary>
        /// Runs after the edge blur, so the highlight stays sharp. The gradient goes from a fully
        /// transparent surface colour to an opaque brightened colour along SpecularAngle.
        /// </summary>
        private void DrawSpecular()
        {
            if (!UseSpecularAngle || !UseSurface)
            {
                return;
            }

            using (var g = Graphics.FromImage(Image))
            {
                g.SmoothingMode = SmoothingMode.None;
                g.PixelOffsetMode = PixelOffsetMode.HighSpeed;

                Color specularColor = Color.FromArgb(255, ColorSpaceConversion.ModifyLuminance(SurfaceColor, 1.5));
                Color surfaceColor = Color.FromArgb(0, SurfaceColor);

                PanelSketch BezelSketch = GetSketch("Bezel");
                RectangleF BezelBounds = BezelSketch.path.GetBounds();
                GraphicsPath BezelrectpathForDrawing = BezelSketch.path;

                // The bezel outline is shifted and scaled so its size shrinks by BezelDepth; for a
                // 94x34 bezel with depth 3, the factors are 91/94 and 31/34.
                g.ScaleTransform((BezelBounds.Width - BezelDepth) / BezelBounds.Width, (BezelBounds.Height - BezelDepth) / BezelBounds.Height);
                g.TranslateTransform(BezelDepth, BezelDepth);

                using (var br = new LinearGradientBrush(BezelBounds, surfaceColor, specularColor, SpecularAngle))
                {
                    // Places the peak of the bell curve 5% of the way along the gradient, at 65%
                    // strength.
                    br.SetSigmaBellShape(0.05f, 0.65f);
                    g.FillPath(br, BezelrectpathForDrawing);
                }
            }
        }

        /// <summary>
        /// The rectangle passed to the edge blur. Its border is 2, plus BezelDepth when the inlay
        /// is on, plus BezelDepth and BezelRadius when the surface is on. With defaults and both
        /// layers on, that is 2+3+3+3 = 11, so a 100x40 rect becomes 78x18. If twice the border
        /// does not fit, for example at a height of 20, the whole DrawingRect is returned.
        /// </summary>
        private RectangleF NoGaussRect
        {
            get
            {
                float borderWidth = 2;

                if (UseInlay)
                {
                    borderWidth += BezelDepth;
                }

                if (UseSurface)
                {
                    borderWidth += BezelDepth + BezelRadius;
                }

                if (2 * borderWidth < DrawingRect.Width && 2 * borderWidth < DrawingRect.Height)
                {
                    return RectangleF.Inflate(DrawingRect, -borderWidth, -borderWidth);
                }
                else
                {
                    return DrawingRect;
                }
            }
        }

        /// <summary>
        /// The order matters: the inlay lies under the bezel, the blur affects only those two
        /// layers, and the specular is added last.
        /// </summary>
        private void CreateBitmap()
        {
            NewImage();
            DrawInlayBitmap();
            DrawBezelBitmap();
            ImageEffects.ApplyGaussianToEdges(Image, NoGaussRect);
            DrawSpecular();
        }

        /// <summary>
        /// Repaints lazily, only when a property has changed. Destination and source are the same
        /// intersection, with the source shifted into bitmap coordinates. For a DrawingRect of
        /// (10,5,100,40) and a clip of (0,0,50,50), the destination is (10,5,40,40) and the source
        /// is (0,0,40,40).
        /// </summary>
        public void Draw(Graphics g, Rectangle clipRectangle)
        {
            if (DrawingRect.Width <= 0 || DrawingRect.Height <= 0)
            {
                return;
            }

            if (UpdateDrawing)
            {
                ComputeAllSketchs();
                UpdateDrawing = false;
                CreateBitmap();
            }

            Rectangle intersected = Rectangle.Intersect(clipRectangle, DrawingRect);

            Rectangle srcRect = intersected;
            srcRect.Offset(-DrawingRect.X, -DrawingRect.Y);

            g.DrawImage(this.Image, intersected, srcRect, GraphicsUnit.Pixel);
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the bitmap and the path and region of every sketch.
        /// </summary>
        public void Dispose()
        {
            if (image_ != null)
            {
                image_.Dispose();
            }

            foreach (PanelSketch s in allSketchs_)
            {
                DisposeSketch(s);
            }

            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Cached geometry for one outline: a path at the origin, the focus used for FocusScales,
        /// and the upper-left clip region. The parameterless constructor builds the unnamed
        /// fallback that GetSketch returns.
        /// </summary>
        private class PanelSketch
        {
            public GraphicsPath path;

            public PointF focus;

            public Region ulRegion;

            public string Name;

            public PanelSketch(string l)
            {
                Name = l;
            }

            public PanelSketch()
            {
            }
        }
    }
}
