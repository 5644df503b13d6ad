/*
 * Draws a tabbed panel background with a bevelled rim and keeps one prebuilt bitmap per tab. Tabs
 * are kept in order as sketches. From the font metrics and the bezel settings, each sketch gets an
 * outline path, clip regions and gradient focus scales. Setters only mark the drawing dirty. The
 * next Draw runs ComputeAllSketchs, which lays out the tabs and then the inlay frame from the last
 * tab. CreateBitmap then paints the shared unselected background, clones it for each tab with that
 * tab raised and tinted, and writes the labels on every clone. Draw copies the clipped part of the
 * selected tab's bitmap, or of the background when no tab matches, and Dispose releases the
 * bitmaps and the text effects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// Owns image_, every per-tab bitmap and the text effects object, all of which Dispose
    /// releases.
    /// </summary>
    internal class TabPageBackground : IDisposable
    {
        /// <summary>
        /// Geometry and cached bitmap for one tab, filled in by ComputeTabRectangles and
        /// ComputeSketch; the same type also describes the inlay frame drawn around all tabs.
        /// </summary>
        private class TabPageSketch
        {
            /// <summary>
            /// Focus scales for the path gradient brush; ComputeSketch sets both from ComputeFocus
            /// with the same depth and rectangle, backFocus serving the unselected background and
            /// frontFocus the selected and inlay fills.
            /// </summary>
            public PointF backFocus;
            public PointF frontFocus;
            /// <summary>
            /// The second gradient pass is clipped to this region, so only the upper-left side gets
            /// the BezelStartColor or inlay Upper shading.
            /// </summary>
            public Region ulRegion;
            /// <summary>
            /// Slanted tab shape, tinted with SelectedColor on this tab's bitmap and returned by
            /// GetVisibleRegion.
            /// </summary>
            public Region tabRegion;
            /// <summary>
            /// nameRect widened by TabSize.Height to make room for the 45-degree right edge.
            /// </summary>
            public Rectangle tabRect;
            /// <summary>
            /// Copy of the background with this tab drawn as selected; null until the first
            /// rebuild.
            /// </summary>
            public Bitmap image;
            public string name;
            /// <summary>
            /// Label size under the current Font; it is the basis of each tab's width.
            /// </summary>
            public Size nameSize;
            public Rectangle nameRect;
            /// <summary>
            /// Closed outline of the page body plus its raised tab, relative to the page's top-left
            /// corner.
            /// </summary>
            public GraphicsPath path;

            public TabPageSketch(string l, Font f)
            {
                SetName(l, f);
            }
            /// <summary>
            /// Stores the label and its measured size together, so the width used for layout always
            /// matches the current name.
            /// </summary>
            public void SetName(string l, Font f)
            {
                this.name = l;
                this.nameSize = TextRenderer.MeasureText(l, f);
            }
            /// <summary>
            /// Empty sketch, returned by GetSketch when no name matches and also used for the
            /// inlay; its rectangles stay zero until computed.
            /// </summary>
            public TabPageSketch()
            { }
        }

        /// <summary>
        /// Picks the diamond plate or the panel inlay colour set in DrawInlay.
        /// </summary>
        private bool onDiamondPlate_ = false;
        /// <summary>
        /// When true, tabs are laid out inside DrawingRect shrunk by BezelDepth on each side, and
        /// an inlay frame is drawn around them.
        /// </summary>
        private bool useInlay_ = true;
        /// <summary>
        /// Name of the tab whose bitmap Draw shows; a name that matches no tab shows the plain
        /// background.
        /// </summary>
        private string selected_ = null;

        /// <summary>
        /// Size of the corner chamfer; 0 gives square corners.
        /// </summary>
        private float bezelOuterRadius_ = 1f;
        /// <summary>
        /// Width of the bevel; it feeds TabSize, Padding, the focus scales and the inlay offset.
        /// </summary>
        private float bezelDepth_ = 5f;
        private Color surfaceColor_ = CustomColor.BackgroundColor;

        // Bottom angled rim
        Color bezelStartColor_ =
                        ColorSpaceConversion.ModifyHsl(CustomColor.BackgroundColor, 1.0, 1.5, 1.50);

        // Upper bright rim
        Color bezelEndColor_ =
                        ColorSpaceConversion.ModifyHsl(CustomColor.BackgroundColor, 1.0, 1.0, 0.40);

        /// <summary>
        /// Alpha 48 makes the blue highlight tint the tab rather than cover it.
        /// </summary>
        Color selectedColor_ = Color.FromArgb(48,CustomColor.LcdBlue);
        /// <summary>
        /// Centre colour of each tab's unselected gradient in the background bitmap.
        /// </summary>
        Color unSelectedColor_ =
                        ColorSpaceConversion.ModifyHsl(CustomColor.BackgroundColor, 1.0, 1.0, 0.80);
        /// <summary>
        /// Starts null; Padding and TabSize read Font.Height, so a font must be set before they are
        /// used or Draw rebuilds.
        /// </summary>
        Font font_;
        /// <summary>
        /// Position in the target Graphics; the bitmaps are sized to it, and Draw subtracts its
        /// origin when copying.
        /// </summary>
        private Rectangle drawingRect_ = new Rectangle(); // Draw in relative coordinates

        /// <summary>
        /// Dirty flag set by the layout and rim colour setters; Draw rebuilds the sketches and
        /// bitmaps only while it is true, then clears it.
        /// </summary>
        private bool updateDrawing_ = false;
        /// <summary>
        /// Shared background with every tab unselected; it is cloned for each tab and shown when no
        /// tab bitmap fits.
        /// </summary>
        private Bitmap image_ = null;
        /// <summary>
        /// Tabs in insertion order, which is also their left-to-right order because
        /// ComputeTabRectangles sums the widths before each tab.
        /// </summary>
        private List<TabPageSketch> allSketchs_ = new List<TabPageSketch>();
        /// <summary>
        /// Frame around all tabs when UseInlay is true; it is laid out from the last tab's
        /// rectangles.
        /// </summary>
        private TabPageSketch inlaySketch_ = new TabPageSketch();

        /// <summary>
        /// Shadow and fuzz settings passed to TextEffects.DrawEffects for every label.
        /// </summary>
        private TextEffects.EffectsProperties effects_ =
                                            new TextEffects.EffectsProperties();

        public TabPageBackground()
        {
            // Goes through the public setters, so the defaults pass the same range checks as any
            // caller's values.
            InitializeTextEffects();
        }

        public void ChangeName(string oldName, string newName)
        {
            if (oldName != newName)
            {
                // When oldName matches no tab, GetSketch returns a fresh unlisted sketch, so the
                // list is unchanged but a rebuild is still requested; Selected is left as it was.
                TabPageSketch tbs = GetSketch(oldName);
                if (tbs != null)
                {
                    tbs.SetName(newName, this.Font);
                    this.UpdateDrawing = true;
                }
            }
        }

        public bool UseInlay
        {
            get { return this.useInlay_; }
            set
            {
                // Only a real change marks the drawing dirty, so assigning the same value again
                // costs no rebuild.
                if (useInlay_ != value)
                {
                    useInlay_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        public bool OnDiamondPlate
        {
            get { return this.onDiamondPlate_; }
            set
            {
                if (this.onDiamondPlate_ != value)
                {
                    this.onDiamondPlate_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Not part of the rebuild: Draw picks the selected tab's prebuilt bitmap on each call, so
        /// changing this needs no recompute.
        /// </summary>
        public string Selected
        {
            get { return this.selected_; }
            set { this.selected_ = value; }
        }

        public Font Font
        {
            get { return this.font_; }
            set
            {
                // Compared by reference, so a distinct but equal Font still re-measures every name
                // and forces a rebuild.
                if (!object.ReferenceEquals(this.font_, value))
                {
                    this.font_ = value;
                    foreach (TabPageSketch tbs in allSketchs_)
                    {
                        tbs.SetName(tbs.name, this.font_);
                    }
                    this.UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Square cell added around each label. Example: Font.Height 13 and BezelDepth 4.2 give 13
        /// + 5 = 18 by 18. The width is added to the label width, and the height is both the tab's
        /// height and the run of its slant.
        /// </summary>
        private Size TabSize
        {
            get
            {
                return new Size(this.Font.Height + (int)Math.Ceiling(this.BezelDepth),
                        this.Font.Height + (int)Math.Ceiling(this.BezelDepth));
            }
        }

        public float BezelOuterRadius
        {
            get { return this.bezelOuterRadius_; }
            set
            {
                // Negative values are silently ignored, as in BezelDepth.
                if (value != this.bezelOuterRadius_ && value >= 0)
                {
                    this.bezelOuterRadius_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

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

        public Color SurfaceColor
        {
            get { return this.surfaceColor_; }
            set
            {
                if (this.surfaceColor_ != value)
                {
                    this.surfaceColor_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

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

        /// <summary>
        /// This setter and UnSelectedColor's do not set UpdateDrawing, so a new colour shows only
        /// after some other change triggers a rebuild.
        /// </summary>
        public Color SelectedColor
        {
            get { return selectedColor_; }
            set { selectedColor_ = value; }
        }

        public Color UnSelectedColor
        {
            get { return unSelectedColor_; }
            set { unSelectedColor_ = value; }
        }

        public Rectangle DrawingRect
        {
            get { return this.drawingRect_; }
            set
            {
                // Moving or resizing the area forces a rebuild, because every bitmap is sized to
                // it.
                if (value != drawingRect_)
                {
                    drawingRect_ = value;
                    this.UpdateDrawing = true;
                }
            }
        }

        public Padding Padding
        {
            get
            {
                // Example: UseInlay true, BezelDepth 5 and Font.Height 13 give sz = 10 and tabSz =
                // ceil(13 + 2.5) = 16, so left, right and bottom are 10 and top is 26. Without the
                // inlay, sz drops to 5.
                int sz = (int)(this.BezelDepth * (this.UseInlay ? 2 : 1));
                int tabSz = (int)Math.Ceiling(Font.Height + this.BezelDepth / 2f);
                return new Padding(sz, sz + tabSz, sz, sz);
            }
        }

        public Rectangle SurfaceRect
        {
            get
            {
                // DrawingRect shrunk by Padding: with DrawingRect 0,0,300,200 and the padding
                // above, the result is 10,26,280,164.
                Rectangle rect = this.DrawingRect;
                Padding pad = this.Padding;
                rect.X += pad.Left;
                rect.Width -= (pad.Left + pad.Right);
                rect.Y += pad.Top;
                rect.Height -= (pad.Top + pad.Bottom);
                return rect;
            }
        }

        private bool UpdateDrawing
        {
            get { return this.updateDrawing_; }
            set { this.updateDrawing_ = value; }
        }

        public float FuzzFactor
        {
            get { return effects_.FuzzFactor; }
            set
            {
                // Values below 1 are ignored. None of the text effect setters mark the drawing
                // dirty, so their changes reach the labels at the next rebuild.
                if (effects_.FuzzFactor != value && value >= 1)
                {
                    effects_.FuzzFactor = value;
                }
            }
        }

        public SizeF ShadowOffset
        {
            get { return effects_.ShadowOffset; }
            set
            {
                SizeF old = effects_.ShadowOffset;
                if (old.Width != value.Width ||
                    effects_.ShadowOffset.Height != value.Height)
                {
                    // Both components must be positive; anything else keeps the old offset.
                    if (value.Width > 0 && value.Height > 0)
                    {
                        effects_.ShadowOffset = value;
                    }
                }
            }
        }

        public int Alpha
        {
            get { return effects_.Alpha; }
            set
            {
                // Accepts only 0 to 255, the range of a colour alpha.
                if (effects_.Alpha != value && value >= 0 && value <= 255)
                {
                    effects_.Alpha = value;
                }
            }
        }

        public TextEffects.EffectsProperties.EffectsFlags Effects
        {
            get { return effects_.Effects; }
            set
            {
                if (effects_.Effects != value)
                {
                    effects_.Effects = value;
                }
            }
        }

        private void InitializeTextEffects()
        {
            this.Alpha = 128;
            this.FuzzFactor = 1.25F;
            this.ShadowOffset = new SizeF(0.25F, 0.25F);
            this.Effects = TextEffects.EffectsProperties.EffectsFlags.None;
        }

        public void AddTabPage(string name)
        {
            // Null names are ignored. A new tab goes at the right end of the row and is laid out
            // at the next Draw.
            if (name != null)
            {
                TabPageSketch tbs = new TabPageSketch(name, Font);
                allSketchs_.Add(tbs);
                this.UpdateDrawing = true;
            }
        }

        /// <summary>
        /// Linear search by name. It returns a new empty sketch rather than null when nothing
        /// matches, so callers can read its fields directly.
        /// </summary>
        private TabPageSketch GetSketch(string name)
        {
            foreach (TabPageSketch tbs in allSketchs_)
            {
                if (name == tbs.name)
                {
                    return tbs;
                }
            }
            return new TabPageSketch();
        }

        /// <summary>
        /// Falls back to the shared background when the name has no tab or that tab's bitmap is
        /// absent or zero-sized, for example when Selected is still null.
        /// </summary>
        private Bitmap GetBitMap(string name)
        {
            TabPageSketch tbs = GetSketch(name);
            if (tbs.image == null || tbs.image.Width == 0 || tbs.image.Height == 0)
            {
                return this.Image;
            }
            else
            {
                return tbs.image;
            }
        }

        /// <summary>
        /// Name of the right-most tab, or null when there are no tabs; ComputeInlay and
        /// GetVisibleRegion use it.
        /// </summary>
        private string LastTabName
        {
            get
            {
                int size = allSketchs_.Count;
                if (size > 0)
                {
                    return allSketchs_[size-1].name;
                }
                else
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// A tab that is neither selected nor last gets only its nameRect, because its slanted
        /// extension runs TabSize.Height past nameRect into the next tab's label. Example: nameRect
        /// 48..106 and tabRect 48..124 overlap a next tab that starts at 106. tabRegion is only set
        /// by ComputeSketch, so it is null before the first rebuild.
        /// </summary>
        public Region GetVisibleRegion(string name)
        {
            TabPageSketch tbs = GetSketch(name);
            if (name != this.Selected && name != this.LastTabName)
            {
                return new Region(tbs.nameRect);
            }
            else
            {
                return tbs.tabRegion;
            }
        }

        protected Bitmap Image
        {
            get { return this.image_; }
        }

        /// <summary>
        /// Disposes the previous background before replacing it; 32-bit ARGB keeps the alpha that
        /// the translucent fills and text effects rely on.
        /// </summary>
        protected void NewImage()
        {
            if (image_ != null) image_.Dispose();
            image_ = new Bitmap(DrawingRect.Width, DrawingRect.Height,
                                    System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// Builds a closed polygon: every point is a line vertex, and the last one also closes the
        /// subpath. It needs at least one point.
        /// </summary>
        private static GraphicsPath PathFromPoints(PointF[] pathPoints)
        {
            byte[] types = new byte[pathPoints.Length];
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = (byte)PathPointType.Line;
            }
            types[pathPoints.Length - 1] |= (byte)PathPointType.CloseSubpath;
            return new System.Drawing.Drawing2D.GraphicsPath(pathPoints, types);
        }

        /// <summary>
        /// Focus scales tell a PathGradientBrush how much of the shape the centre colour fills
        /// before it fades to the rim. Example: depth 5 and a 200 by 100 rectangle give x = 1 -
        /// 11.5/200 = 0.9425 and y = 1 - 9/100 = 0.91, which leaves a fade band about one bevel
        /// wide at the edges.
        /// </summary>
        private static PointF ComputeFocus(float depth, Rectangle rect)
        {
            float x = 1.0F - (2f * depth + 1.5f) / rect.Width;
            float y = 1.0F - (2f * depth - 1.0f) / rect.Height;
            PointF point = new PointF(x, y);
            return point;
        }

        // The tabRect must be right-of-center, so
        // the drawing space of the outer bezel
        // must be jump to the right (to account for clipping the
        // outer bezel portion of the tab's  borders).
        private void ComputeTabRectangles(TabPageSketch sketch)
        {
            // Sums the widths of all tabs before this one. Example: labels 30 and 40 wide with
            // TabSize 18 put the second tab at tabX 48 with width 58.
            int tabX = 0;
            int tabWidth = 0;
            foreach (TabPageSketch tbs in allSketchs_)
            {
                tabWidth = tbs.nameSize.Width + TabSize.Width;
                if (tbs.name == sketch.name)
                {
                    break;
                }
                tabX += tabWidth;
            }
            // nameRect holds the label, and tabRect adds TabSize.Height for the slanted right
            // edge, so the second tab's tabRect is 48,0,76,18.
            sketch.nameRect = new Rectangle(tabX, 0, tabWidth, TabSize.Height);
            sketch.tabRect =
                new Rectangle(tabX, 0, tabWidth + TabSize.Height, TabSize.Height);
        }

        private static Region ComputeClipRegion(Rectangle r)
        {
            // Takes the upper-left part of r, cut off by 45-degree lines from the upper-right and
            // lower-left corners that reach half the shorter side. Example: 200 by 100 gives d =
            // 50 and the points 0,0 200,0 150,50 50,50 0,100.
            float d = Math.Min(r.Width, r.Height) / 2.0F;

            System.Drawing.PointF[] points = {
                                    new PointF(0, 0),
                                    new PointF(r.Width, 0),
                                    new PointF(r.Width < r.Height? d : r.Width - d,
                                                r.Width < r.Height? d : r.Height - d),
                                    new PointF(r.Width < r.Height? r.Width - d : d,
                                                r.Width < r.Height? r.Height - d : d),
                                    new PointF(0, r.Height)};

            System.Drawing.Drawing2D.Matrix matrix = new Matrix();
            // Points are built at the origin and then shifted to r's location, as in the other
            // region builders.
            matrix.Translate(r.X, r.Y);
            matrix.TransformPoints(points);
            matrix.Dispose();
            using (GraphicsPath path = PathFromPoints(points))
            {
                return new Region(path);
            }
        }

        /// <summary>
        /// Tab outline with a 45-degree right edge. Example: radius 0 and r 76 by 18 give 0,0 58,0
        /// 76,18 0,18. A positive radius cuts the top-left corner with a chamfer of that size.
        /// </summary>
        private static Region ComputeTabRegion(Rectangle r, float radius)
        {

            System.Drawing.PointF[] points;

            if (radius == 0f)
            {
                points = new System.Drawing.PointF[] {
                                    new PointF(0, 0),
                                    new PointF(r.Width - r.Height, 0),
                                    new PointF(r.Width, r.Height),
                                    new PointF(0, r.Height)};
            }
            else
            { 
                points = new System.Drawing.PointF[] {
                                    new PointF(0, radius),
                                    new PointF(radius, 0),
                                    new PointF(r.Width - r.Height, 0),
                                    new PointF(r.Width, r.Height),
                                    new PointF(0, r.Height)};
            }

            System.Drawing.Drawing2D.Matrix matrix = new Matrix();
            matrix.Translate(r.X, r.Y);
            matrix.TransformPoints(points);
            matrix.Dispose();
            using (GraphicsPath path = PathFromPoints(points))
            {
                return new Region(path);
            }
        }

        private static Region ComputeTabClipRegion(Rectangle r)
        {
            // Like ComputeClipRegion, but the extra vertex at d on the bottom edge gives a
            // vertical strip d wide down the left instead of a diagonal. Example: a 58 by 18
            // nameRect gives d = 9 and the points 0,0 58,0 49,9 9,9 9,18 0,18.
            float d = Math.Min(r.Width, r.Height) / 2.0F;
            
            System.Drawing.PointF[] points = {
                                    new PointF(0, 0),
                                    new PointF(r.Width, 0),
                                    new PointF(r.Width < r.Height? d : r.Width - d,
                                                r.Width < r.Height? d : r.Height - d),
                                    new PointF(r.Width < r.Height? r.Width - d : d,
                                                r.Width < r.Height? r.Height - d : d),
                                    new PointF(d, r.Height),
                                    new PointF(0, r.Height)};

            System.Drawing.Drawing2D.Matrix matrix = new Matrix();
            matrix.Translate(r.X, r.Y);
            matrix.TransformPoints(points);
            matrix.Dispose();
            using (GraphicsPath path = PathFromPoints(points))
            {
                return new Region(path);
            }
        }


        /// <summary>
        /// Builds the outline of a page body with its tab raised along the top, relative to the
        /// page's top-left; only pageRect's size is used.
        /// </summary>
        private void ComputeSketch(TabPageSketch sketch, Rectangle pageRect)
        {
            System.Drawing.PointF[] points;
            Rectangle tab = sketch.tabRect;
            Rectangle name = sketch.nameRect;
            // The case index is 1 when the tab is not the first (tab.X > 0) plus 2 when corners
            // are chamfered. So 0 is the first tab with square corners, 1 a later tab with square
            // corners, 2 the first tab chamfered and 3 a later tab chamfered. A later tab's
            // outline steps up from the body's top edge at tab.X; the first tab's left edge is the
            // page's left edge.
            switch ((tab.X > 0 ? 1 : 0) + (this.BezelOuterRadius > 0 ? 2 : 0))
            {
                case 0:
                    points = new PointF[]{new PointF(0, 0),
                                            new PointF(name.Width,0),
                                            new PointF(tab.Width, tab.Height),
                                            new PointF(pageRect.Width, tab.Height),
                                            new PointF(pageRect.Width, pageRect.Height),
                                            new PointF(0, pageRect.Height)};
                    break;
                case 1:
                    points = new PointF[]{new PointF(0, tab.Height),
                                            new PointF(tab.X, tab.Height),
                                            new PointF(tab.X, 0),
                                            new PointF(name.X + name.Width, 0),
                                            new PointF(tab.X + tab.Width, tab.Height),
                                            new PointF(pageRect.Width, tab.Height),
                                            new PointF(pageRect.Width, pageRect.Height),
                                            new PointF(0, pageRect.Height)};
                    break;
                case 2:
                    points = new PointF[]{new PointF(0, this.BezelOuterRadius),
                                            new PointF(BezelOuterRadius, 0),
                                            new PointF(name.Width, 0),
                                            new PointF(tab.Width, tab.Height),
                                            new PointF(pageRect.Width - this.BezelOuterRadius, tab.Height),
                                            new PointF(pageRect.Width, tab.Height + BezelOuterRadius),
                                            new PointF(pageRect.Width, pageRect.Height - BezelOuterRadius),
                                            new PointF(pageRect.Width-BezelOuterRadius, pageRect.Height),
                                            new PointF(BezelOuterRadius, pageRect.Height),
                                            new PointF(0, pageRect.Height-BezelOuterRadius)};
                    break;
                default:
                    points = new PointF[]{new PointF(0, tab.Height),
                                            new PointF(tab.X, tab.Height),
                                            new PointF(tab.X, this.BezelOuterRadius),
                                            new PointF(tab.X+BezelOuterRadius,0),
                                            new PointF(name.X + name.Width, 0),
                                            new PointF(tab.X + tab.Width, tab.Height),
                                            new PointF(pageRect.Width-BezelOuterRadius, tab.Height),
                                            new PointF(pageRect.Width, tab.Height + BezelOuterRadius),
                                            new PointF(pageRect.Width, pageRect.Height - BezelOuterRadius),
                                            new PointF(pageRect.Width-BezelOuterRadius, pageRect.Height),
                                            new PointF(BezelOuterRadius, pageRect.Height),
                                            new PointF(0, pageRect.Height-BezelOuterRadius)};
                    break;
            }
            // The previous GDI objects are disposed before being replaced, since rebuilds repeat.
            if (sketch.path != null) sketch.path.Dispose();
            if (sketch.ulRegion != null) sketch.ulRegion.Dispose();
            sketch.path = PathFromPoints(points);
            sketch.backFocus = ComputeFocus(this.BezelDepth, pageRect);
            sketch.frontFocus = ComputeFocus(this.BezelDepth, pageRect);
            // The upper-left clip covers the body below the tab plus the tab's label area, so the
            // tab's upper-left bevel is shaded together with the body's.
            sketch.ulRegion = ComputeClipRegion(
                        new Rectangle(0, tab.Height, pageRect.Width, pageRect.Height - tab.Height));
            using (Region tabClip = ComputeTabClipRegion(name))
            {
                sketch.ulRegion.Union(tabClip);
            }
            sketch.tabRegion = ComputeTabRegion(sketch.tabRect, this.BezelOuterRadius);
        }

        private void ComputeInlay(TabPageSketch sketch, Rectangle r)
        {
            // The frame's tab runs from 0 to the last tab's right edge plus inlayDepth. Example:
            // BezelDepth 5 gives inlayDepth = floor(1.414 * 5) = 7, and a last tabRect of
            // 48,0,76,18 becomes 0,0,131,18. This needs the tabs' rectangles to be computed first.
            int inlayDepth = (int)Math.Floor(Math.Sqrt(2) * this.BezelDepth);
            TabPageSketch s = GetSketch(this.LastTabName);
            sketch.tabRect = s.tabRect;
            sketch.tabRect.Width += sketch.tabRect.X + inlayDepth;
            sketch.tabRect.X = 0;
            sketch.nameRect = s.nameRect;
            sketch.nameRect.Width += sketch.nameRect.X + inlayDepth;
            sketch.nameRect.X = 0;
            
            ComputeSketch(sketch, r);
            
            // XOR toggles a small triangle at the frame tab's lower-right corner in the upper-left
            // clip; with the numbers above, its points are 131,18 129,23 124,18.
            PointF[] points ={
                                new PointF(sketch.tabRect.Width, sketch.tabRect.Height),
                                new PointF(sketch.tabRect.Width - inlayDepth + this.BezelDepth,
                                                        sketch.tabRect.Height + this.BezelDepth),
                                new PointF(sketch.tabRect.Width - inlayDepth, sketch.tabRect.Height)};
            using (GraphicsPath inlayPath = PathFromPoints(points))
            {
                sketch.ulRegion.Xor(inlayPath);
            }
        }

        private void ComputeAllSketchs()
        {
            // With the inlay, tabs fit inside a frame BezelDepth wide on each side; the int cast
            // truncates, so a BezelDepth of 5.6 insets by 5.
            Rectangle borderRect = (this.UseInlay) ?
                            Rectangle.Inflate(this.DrawingRect, -(int)this.BezelDepth,-(int)this.BezelDepth) :
                            this.DrawingRect;

            foreach (TabPageSketch tbs in allSketchs_)
            {
                ComputeTabRectangles(tbs);
                ComputeSketch(tbs, borderRect);
            }

            // Runs last and always against the full DrawingRect, since it reads the last tab's
            // freshly computed rectangles. It runs even without the inlay, but the frame is drawn
            // only when UseInlay is true.
            ComputeInlay(inlaySketch_, this.DrawingRect);
        }
        
        protected void DrawSelectedBitMaps()
        {
            // Needs the finished background in Image. Each tab gets a clone with its own outline
            // repainted with SurfaceColor at the centre and its tabRegion tinted with
            // SelectedColor; then ApplyGaussianToEdges runs over SurfaceRect shrunk by 2.
            SolidBrush solidBrush = new SolidBrush(this.SelectedColor);
            foreach (TabPageSketch tbs in allSketchs_)
            {
                if (tbs.image != null) tbs.image.Dispose();
                tbs.image = (Bitmap)this.Image.Clone();
                using (Graphics g = Graphics.FromImage(tbs.image))
                {
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    if (UseInlay)
                    {
                        // Matches the borderRect inset in ComputeAllSketchs, so the tab geometry
                        // lands inside the inlay frame.
                        g.TranslateTransform(this.BezelDepth, this.BezelDepth);
                    }

                    using (PathGradientBrush brush = new PathGradientBrush(tbs.path))
                    {
                        brush.SurroundColors = new Color[] { this.BezelEndColor };
                        brush.CenterColor = SurfaceColor;
                        brush.FocusScales = tbs.frontFocus;
                        g.FillPath(brush, tbs.path);

                        // UpperLezft needs to be clipped, but LowerRight does not to get extra range
                        brush.SurroundColors = new Color[] { this.BezelStartColor };
                        // The second pass is clipped to the upper-left region and repaints that
                        // side with a BezelStartColor rim; the lower-right keeps the BezelEndColor
                        // rim from the first pass.
                        g.Clip = tbs.ulRegion;
                        g.FillPath(brush, tbs.path);
                    }
                    // The clip moves to tabRegion for the tint, so only the tab shape is filled.
                    g.Clip = tbs.tabRegion;
                    g.FillRegion(solidBrush, tbs.tabRegion);
                }

                ImageEffects.ApplyGaussianToEdges(tbs.image,
                            RectangleF.Inflate(SurfaceRect, -2, -2));
            }
            solidBrush.Dispose();
        }

        private void DrawTabNames()
        {
            // Every tab bitmap gets every label, so the row reads the same whichever tab is shown;
            // only the bitmap's own tab is written in LabelTextYellow, the others in
            // BezelEndColor.
            foreach (TabPageSketch sketch in allSketchs_)
            {
                foreach (TabPageSketch name in allSketchs_)
                {
                    using (Graphics g = Graphics.FromImage(sketch.image))
                    {
                        if (UseInlay)
                        {
                            g.TranslateTransform(this.BezelDepth, this.BezelDepth);
                        }
                        Color color = (name.name == sketch.name) ? CustomColor.LabelTextYellow : BezelEndColor;
                        TextEffects.DrawEffects(g, name.nameRect,
                                               name.name, this.Font, color, effects_);
                    }
                }
            }
        }

        private void DrawBackgroundBitmap()
        {
            // Paints the unselected look shared by all tabs: the inlay first, then each tab's
            // two-pass gradient with UnSelectedColor at the centre.
            using (Graphics g = Graphics.FromImage(Image))
            {
                g.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                if (UseInlay)
                {
                    // DrawInlay opens its own untranslated Graphics, so the frame is drawn in full
                    // DrawingRect coordinates before this Graphics is shifted.
                    DrawInlay();
                    g.TranslateTransform(this.BezelDepth, this.BezelDepth);
                }

                foreach (TabPageSketch tbs in allSketchs_)
                {
                    // Save and Restore drop each tab's ulRegion clip, so the next tab's first pass
                    // is not clipped by it.
                    GraphicsState state = g.Save();
                    using (PathGradientBrush brush = new PathGradientBrush(tbs.path))
                    {
                        brush.SurroundColors = new Color[] { this.BezelEndColor };
                        brush.CenterColor = UnSelectedColor;
                        brush.FocusScales = tbs.backFocus;
                        g.FillPath(brush, tbs.path);

                        // UpperLezft needs to be clipped, but LowerRight does not to get extra range
                        brush.SurroundColors = new Color[] { this.BezelStartColor };
                        g.Clip = tbs.ulRegion;
                        g.FillPath(brush, tbs.path);
                    }
                    g.Restore(state);
                }
            }
        }

        private void DrawInlay()
        {
            using (Graphics g = Graphics.FromImage(Image))
            {
                TabPageSketch tbs = inlaySketch_;

                // Colour sets differ by surface: diamond plate when OnDiamondPlate is true, panel
                // otherwise.
                InlayColors colors = (this.OnDiamondPlate) ?
                             CustomColor.DiamondPlateInlayColors :
                             CustomColor.PanelInlayColors;

                using (PathGradientBrush brush = new PathGradientBrush(tbs.path))
                {
                    brush.SurroundColors = new Color[] { colors.Lower };
                    brush.CenterColor = colors.LowerCenter;
                    brush.FocusScales = tbs.frontFocus;
                    g.FillPath(brush, tbs.path);

                    // UpperLeft needs to be clipped, but LowerRight does not to get extra range
                    brush.SurroundColors = new Color[] { colors.Upper };
                    brush.CenterColor = colors.UpperCenter;
                    g.Clip = tbs.ulRegion;
                    g.FillPath(brush, tbs.path);
                }
            }
        }

        private void CreateBitmap()
        {
            // A Bitmap needs a positive width and height, so an empty DrawingRect skips the build.
            if (DrawingRect is Rectangle && DrawingRect.Width > 0 &&
                DrawingRect is Rectangle && DrawingRect.Height > 0)
            {
                // The order matters: the selected bitmaps are clones of the background, and the
                // names are written on those clones.
                NewImage();

                // First, draw background as tabs are not selected.
                DrawBackgroundBitmap();

                // 6. Second, draw the tabs as if selected.
                DrawSelectedBitMaps();

                // 7.    Finally, write the tab names in the tabs.
                this.DrawTabNames();
            }
        }

        /// <summary>
        /// Rebuilds only when dirty, then copies the part of clipRectangle that lies inside
        /// DrawingRect from the selected bitmap. Example: DrawingRect 10,20,300,200 and clip
        /// 0,0,100,100 give the target 10,20,90,80, taken from the bitmap area 0,0,90,80.
        /// </summary>
        public void Draw(Graphics g, Rectangle clipRectangle)
        {
            if (DrawingRect is Rectangle && DrawingRect.Width > 0 &&
                DrawingRect is Rectangle && DrawingRect.Height > 0)
            {
                if (this.UpdateDrawing)
                {
                    this.ComputeAllSketchs();
                    this.CreateBitmap();
                    this.UpdateDrawing = false;
                }
                Rectangle source = Rectangle.Intersect(clipRectangle, this.DrawingRect);
                Rectangle dest = source;
                dest.Offset(-DrawingRect.X, -DrawingRect.Y);
                g.DrawImage(this.GetBitMap(this.Selected), source /*destination*/, dest, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Releases the background, every tab bitmap and the text effects object.
        /// </summary>
        public void Dispose()
        {
            if (image_ != null)
            {
                image_.Dispose();
            }
            foreach (TabPageSketch tbs in allSketchs_)
            {
                if (tbs.image != null) tbs.image.Dispose();
            }
            this.effects_.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
