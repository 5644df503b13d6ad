/*
 * Renders a filmstrip panel background into a cached ARGB bitmap and copies the visible part of it
 * on each Draw call. Every public setter that changes a value raises a dirty flag. The next Draw
 * then recomputes two named sketches: "Inlay" sized to the full drawing rectangle, and "Bezel"
 * inset by the bezel depth. Each sketch is a path with a rounded upper-left corner, a gradient
 * focus and an upper-left clip region. Draw then paints the inlay, paints the bezel over it, and
 * softens the border strips with ImageEffects. The paths, regions and bitmap are owned here and
 * released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Cognex.Windows.Forms
{
    class FilmstripPanelBackground : IDisposable
    {
        /// <summary>
        /// Cached geometry for one layer. path is the outline in its own coordinates starting at
        /// (0,0), focus is the FocusScales value for its gradient brush, and ulRegion limits the
        /// second, upper-left fill. Name is the key GetSketch matches; the parameterless form
        /// leaves every member null.
        /// </summary>
        private class PanelSketch
        {
            public GraphicsPath path;
            public PointF focus;
            public Region ulRegion;
            public string Name;

            public PanelSketch(string l)
            {
                this.Name = l;
            }

            public PanelSketch()
            { }

        };


        /// <summary>
        /// Dirty flag, set by any setter that changes a value and cleared by Draw after it rebuilds
        /// the sketches and bitmap; while it is false, Draw reuses image_.
        /// </summary>
        private bool updateDrawing_ = false;

        private float ulRadius_ = 0.0f;
        ///<summary>UpperLeftRadius</summary>
        /// <value>Radius of the upper-left corner</value>
        public float UpperLeftRadius
        {
            get
            {
                return ulRadius_;
            }
            set
            {
                if (ulRadius_ != value)
                {
                    ulRadius_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        private Color surfaceColor_ = CustomColor.BackgroundColor;
        ///<summary>SurfaceColor</summary>
        /// <value>Surface Color</value>
        public Color SurfaceColor
        {
            get
            {
                return surfaceColor_;
            }
            set
            {
                if (surfaceColor_ != value)
                {
                    surfaceColor_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        private Color bezelStartColor_ = ColorSpaceConversion.ModifyHsl(
            CustomColor.BackgroundColor, 1.0, 1.5, 1.5);
        ///<summary>BezelStartColor</summary>
        /// <value>new color set</value>
        public Color BezelStartColor
        {
            get
            {
                return bezelStartColor_;
            }
            set
            {
                if (bezelStartColor_ != value)
                {
                    bezelStartColor_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        private Color bezelEndColor_ = ColorSpaceConversion.ModifyHsl(
            CustomColor.BackgroundColor, 1.0, 1.0, 0.4f);
        ///<summary>BezelEndColor</summary>
        /// <value>new color set</value>
        public Color BezelEndColor
        {
            get
            {
                return bezelEndColor_;
            }
            set
            {
                if (bezelEndColor_ != value)
                {
                    bezelEndColor_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        private bool truncatedBottom_ = false;

        ///<summary>TruncatedBottom</summary>
        /// <value>Truncated Bottom</value> 
        public bool TruncatedBottom
        {
            get
            {
                return truncatedBottom_;
            }
            set
            {
                if (truncatedBottom_ != value)
                {
                    truncatedBottom_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Cached rendering sized to DrawingRect, replaced by NewImage and released in Dispose.
        /// </summary>
        private Bitmap image_ = null;
        private Bitmap Image
        {
            get
            {
                return image_;
            }
        }

        private float bezelDepth_ = 5.0f;

        ///<summary>bezelDepth</summary>
        /// <value> The depth </value>
        public float BezelDepth
        {
            get
            {
                return bezelDepth_;
            }
            set
            {
                // A negative depth is ignored silently, keeping the old value and scheduling no
                // rebuild.
                if (value != bezelDepth_ && value >= 0)
                {
                    bezelDepth_ = value;
                    UpdateDrawing = true;
                }
            }
        }
        private float specularAngle_ = 55.0f;
        ///<summary>SpeculatAngle</summary>
        /// <value>The angle</value>
        public float SpecularAngle
        {
            get
            {
                return specularAngle_;
            }
            set
            {
                // Values outside 0 to 360 are dropped silently, as are repeats of the current
                // value.
                if (value != specularAngle_ && value >= 0 && value <= 360.0f)
                {
                    specularAngle_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        private Rectangle drawingRect_ = new Rectangle();
        ///<summary>DrawingRect</summary>
        /// <value>The drawing rect</value>
        public Rectangle DrawingRect
        {
            get
            {
                return drawingRect_;
            }
            set
            {
                // Rectangle equality compares X and Y as well as size, so moving the panel also
                // marks it dirty and forces a full rebuild even when the size is unchanged.
                if (value != drawingRect_)
                {
                    drawingRect_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Holds the sketches the constructor adds. GetSketch returns the first one whose Name
        /// matches, so a later duplicate name added through AddSketch would never be returned.
        /// </summary>
        List<PanelSketch> allSketchs_ = new List<PanelSketch>();

        private bool UpdateDrawing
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

        /// <summary>Default Constructor</summary>
        public FilmstripPanelBackground()
        {
            // These start with null path and region; they are filled only by ComputeAllSketchs
            // during a Draw with the dirty flag set.
            AddSketch("Inlay");
            AddSketch("Bezel");
        }

        /// <summary>Add Sketch</summary>
        /// <param name="Name"> The Sketch's name</param>
        protected void AddSketch(string Name)
        {
            PanelSketch ps = new PanelSketch(Name);

            allSketchs_.Add(ps);
        }
        /// <summary>GetSketch</summary>
        /// <param name="name">sketch's ID</param>
        /// <returns>Sketch object</returns>
        private PanelSketch GetSketch(string name)
        {
            foreach (PanelSketch ps in allSketchs_)
            {
                if (name == ps.Name)
                {
                    return ps;
                }
            }
            // An unknown name yields a fresh unnamed sketch with null members; it is not added to
            // the list, so it is neither cached nor disposed here.
            return new PanelSketch();
        }
        /// <summary>ComputeClipPath</summary>
        /// <param name="r">rectangle</param>
        /// <returns>Graphics path</returns>
        static private GraphicsPath ComputeClipPath(RectangleF r)
        {
            // The polygon runs from the top-left corner, to the top-right corner, through two
            // inner points one radius from the edges, to the bottom-left corner, covering the
            // upper-left half of the shape. For 100x40 the radius is 20 and the inner points are
            // (80,20) then (20,20). For 40x100 they are (20,20) then (20,80).
            float radius = Math.Min(r.Width, r.Height) / 2;
            PointF[] pathPoints =
            {
                new PointF(0, 0),
                new PointF(r.Width, 0),
                new PointF((r.Width < r.Height) ? radius : r.Width - radius,
                (r.Width < r.Height) ? radius : r.Height - radius),
                new PointF((r.Width < r.Height) ? r.Width - radius : radius,
                (r.Width < r.Height) ? r.Height - radius : radius),
                new PointF(0, r.Height)
            };
            byte[] pathType =
        {
            (byte)PathPointType.Line, (byte)PathPointType.Line,
            (byte)PathPointType.Line, (byte)PathPointType.Line,
            (byte)PathPointType.Line
        };

            return new GraphicsPath(pathPoints, pathType);
        }

        /// <summary>ComputeFocus</summary>
        /// <param name="depth">depth</param>
        /// <param name="rect">rectangle</param>
        /// <returns>focus point</returns>
        static private PointF ComputeFocus(float depth, Rectangle rect)
        {
            // Shrinks the gradient's center area by depth plus half a pixel on each side, as a
            // fraction of the size: depth 5 and width 100 give 1 - 11/100 = 0.89.
            float dx = 1.0f - (2.0f * depth + 1.0f) / rect.Width;
            float dy = 1.0f - (2.0f * depth + 1.0f) / rect.Height;
            return new PointF(dx, dy);
        }

        /// <summary>ComputeSketch</summary>
        /// <param name="path">sketch</param>
        /// <param name="r">rect</param>
        /// <param name="radius">radius</param>
        /// <returns>Sketch</returns>
        private PanelSketch ComputeSketch(PanelSketch path, Rectangle r, float radius)
        {
            // A zero-sized rectangle leaves the sketch unchanged, including any geometry from an
            // earlier size.
            if (r.Width == 0 || r.Height == 0) return path;

            // The sketch owns its path and region, so the old ones are disposed before being
            // replaced.
            if (path.path != null) path.path.Dispose();
            path.path = new GraphicsPath();

            // A 90-degree arc from 180 to 270 degrees rounds only the upper-left corner; the other
            // three corners stay square, and the figure is built at the origin, not at r's
            // location.
            path.path.AddArc(0, 0, 2 * radius, 2 * radius, 180, 90);
            path.path.AddLine(radius, 0, r.Width, 0);
            path.path.AddLine(r.Width, 0, r.Width, r.Height);
            path.path.AddLine(r.Width, r.Height, 0, r.Height);
            path.path.AddLine(0, r.Height, 0, radius);
            path.path.CloseFigure();

            // The focus always uses BezelDepth, for the inlay as well as the bezel.
            path.focus = ComputeFocus(BezelDepth, r);
            if (path.ulRegion != null) path.ulRegion.Dispose();
            using (GraphicsPath clipPath = ComputeClipPath(r))
            {
                path.ulRegion = new Region(clipPath);
            }
            return path;
        }

        /// <summary>ComputeAllSketch</summary>
        private void ComputeAllSketchs()
        {
            if (DrawingRect.Width != 0 && DrawingRect.Height != 0)
            {
                // Only the sizes of these rectangles reach ComputeSketch; the bezel's inset
                // position comes from the TranslateTransform in DrawBezelBitmap.
                Rectangle inlayRect = DrawingRect;
                // Inflating by a negative amount pulls in every side, so a 200x100 rectangle with
                // depth 5 gives a 190x90 bezel. The int cast truncates, so a depth of 5.7 insets
                // by 5.
                Rectangle bezelRect = Rectangle.Inflate(
                    DrawingRect, -(int)BezelDepth, -(int)BezelDepth);

                // Extends both shapes past the bitmap's bottom edge so their lower border falls
                // outside the image. With depth 5 and height 100, the inlay becomes 110 tall and
                // the bezel 90 + 12 = 102.
                if (TruncatedBottom)
                {
                    inlayRect.Height += (int)Math.Ceiling(2.0f * BezelDepth);
                    bezelRect.Height += (int)Math.Ceiling(2.0f * BezelDepth + 2.0f);
                }

                // The bezel radius is reduced by the depth so its arc stays concentric with the
                // inlay's; radius 12 and depth 5 give 7.
                ComputeSketch(GetSketch("Inlay"), inlayRect, UpperLeftRadius);
                ComputeSketch(GetSketch("Bezel"), bezelRect, UpperLeftRadius - BezelDepth);
            }
        }

        /// <summary>NewImage</summary>
        protected void NewImage()
        {
            if (image_ != null)
            {
                image_.Dispose();
            }
            // Format32bppArgb is the same format ImageEffects locks the bitmap in for blurring.
            image_ = new Bitmap(
                DrawingRect.Width, DrawingRect.Height,
                PixelFormat.Format32bppArgb);
        }

        /// <summary>DrawBezelBitmap</summary>
        private void DrawBezelBitmap(Color ulSurround, Color ulCenter,
            Color lrSurround, Color lrCenter)
        {
            // Must run after DrawInlayBitmap, because the smaller bezel is painted over the inlay
            // and leaves a rim of the inlay about BezelDepth wide visible around it.
            using (Graphics graphics = Graphics.FromImage(Image))
            {
                graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                // Moves the bezel path, built at the origin, to sit BezelDepth pixels in from the
                // image's top and left edges.
                graphics.TranslateTransform(BezelDepth, BezelDepth);
                PanelSketch gp = GetSketch("Bezel");
                using (PathGradientBrush brush = new PathGradientBrush(gp.path))
                {
                    // The first pass fills the whole bezel with the lower-right colors. The second
                    // pass repaints only the part inside ulRegion with the upper-left colors, so
                    // the two shadings meet along the region's diagonal edges.
                    brush.SurroundColors = new Color[] { lrSurround };
                    brush.CenterColor = lrCenter;
                    brush.FocusScales = gp.focus;
                    graphics.FillPath(brush, gp.path);

                    brush.SurroundColors = new Color[] { ulSurround };
                    brush.CenterColor = ulCenter;
                    brush.FocusScales = gp.focus;
                    graphics.Clip = gp.ulRegion;
                    graphics.FillPath(brush, gp.path);
                }
            }
        }

        /// <summary>DrawInlayBitmap</summary>
        private void DrawInlayBitmap()
        {
            // Uses the same two-pass scheme as DrawBezelBitmap, but with the fixed inlay palette
            // and no translation, so it covers the image from its top-left corner.
            using (Graphics graphics = Graphics.FromImage(Image))
            {
                graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                PanelSketch gp = GetSketch("Inlay");
                using (PathGradientBrush brush = new PathGradientBrush(gp.path))
                {
                    brush.SurroundColors = new Color[] {
                        CustomColor.DiamondPlateInlayColors.Lower };
                    brush.CenterColor = CustomColor.DiamondPlateInlayColors.LowerCenter;
                    brush.FocusScales = gp.focus;
                    graphics.FillPath(brush, gp.path);

                    brush.SurroundColors = new Color[] {
                        CustomColor.DiamondPlateInlayColors.Upper };
                    brush.CenterColor = CustomColor.DiamondPlateInlayColors.UpperCenter;
                    brush.FocusScales = gp.focus;
                    graphics.Clip = gp.ulRegion;
                    graphics.FillPath(brush, gp.path);
                }
            }
        }


        private void DrawGaussian()
        {
            RectangleF r = new RectangleF();

            // The blurred border is wide enough to reach past the inlay rim and the bezel's outer
            // edge: depth 5 gives 12 pixels.
            float borderwidth = 2.0f * BezelDepth + 2.0f;

            // Starting the interior at the corner radius keeps the rounded upper-left corner
            // within the left border strip. For a 200x100 image, radius 10 and depth 5,
            // (10,0,190,100) shrinks to (22,12,166,76).
            r.X = this.UpperLeftRadius;
            r.Y = 0.0f;
            r.Width = Image.Width - this.UpperLeftRadius;
            r.Height = Image.Height;
            r.Inflate(-borderwidth, -borderwidth);

            // If the radius and border leave no interior, the whole image is blurred instead of
            // only its frame.
            if (r.Width <= 0 || r.Height <= 0)
            {
                ImageEffects.ApplyGaussian(Image);
                return;
            }

            ImageEffects.ApplyGaussianToEdges(Image, r);
        }

        /// <summary>CreateBitmap</summary>
        private void CreateBitmap()
        {
            // Order matters: the bitmap must exist before painting, the inlay goes under the
            // bezel, and the blur runs last so it softens edges that are already painted.
            NewImage();
            DrawInlayBitmap();
            // Upper-left shading runs from BezelStartColor at the rim to SurfaceColor inside;
            // lower-right shading runs from BezelEndColor to the same SurfaceColor.
            DrawBezelBitmap(BezelStartColor, SurfaceColor, BezelEndColor, SurfaceColor);
            DrawGaussian();
        }
        /// <summary>Draw Filmstrip Panel Background</summary>
        /// <param name="g">graph</param>
        /// <param name="clipRectangle">clipRectangle</param>
        public void Draw(Graphics g, Rectangle clipRectangle)
        {
            // While the rectangle is empty, nothing is drawn or rebuilt, and a pending dirty flag
            // waits until a usable size arrives.
            if (DrawingRect.Width <= 0 || DrawingRect.Height <= 0)
                return;
            Rectangle intersectRect;

            // The bitmap is rebuilt only here, and only after some setter has changed a value
            // since the last rebuild.
            if (UpdateDrawing)
            {
                ComputeAllSketchs();
                CreateBitmap();
                UpdateDrawing = false;
            }

            // Copies just the visible overlap, mapped into bitmap coordinates. DrawingRect
            // (50,20,200,100) with clip (0,0,100,100) gives destination (50,20,50,80) and source
            // (0,0,50,80).
            intersectRect = Rectangle.Intersect(clipRectangle, DrawingRect);
            Rectangle imageRect = intersectRect;
            imageRect.Offset(-DrawingRect.X, -DrawingRect.Y);
            g.DrawImage(Image, intersectRect, imageRect, GraphicsUnit.Pixel);
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the bitmap and each sketch's path and region without clearing the references,
        /// so the object must not be drawn afterwards.
        /// </summary>
        public void Dispose()
        {
            if (image_ != null)
            {
                image_.Dispose();
            }
            foreach (PanelSketch ps in allSketchs_)
            {
                if (ps.path != null) ps.path.Dispose();
                if (ps.ulRegion != null) ps.ulRegion.Dispose();
            }
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
