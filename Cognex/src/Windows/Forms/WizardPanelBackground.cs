/*
 * Renders a beveled panel background whose upper-left corner has a rectangular notch of size
 * Cutout. ComputeBezel builds three polygons from DrawingRect, BezelDepth and BezelOuterRadius
 * (the whole panel, the notch, and the panel minus the notch) plus gradient focus scales and a
 * clip path. CreateBitmap then fills them in order with path gradient brushes, the notch-less
 * polygon last and clipped to the upper-left half, and passes the image to
 * ImageEffects.ApplyGaussianToEdges. DrawBezelBitmap reads the arrays ComputeBezel fills, so
 * ComputeBezel must have run for the current size first.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Cognex.Windows.Forms
{
    class WizardPanelBackground : BeveledSurface
    {
        private PointF[] cutoutPoints_;
        private PointF   cutoutFocus_;
        protected PointF[] lrPoints_;

        /// <summary>
        /// Notch corner in drawing coordinates; UpdateDrawing is set only when the value actually
        /// changes.
        /// </summary>
        public PointF Cutout {
            get { return cutout_; }
            set {
                if (value != cutout_) {
                    cutout_       = value;
                    UpdateDrawing = true;
                } // if()
            } // set()
        } // Cutout
        private PointF cutout_ = new PointF(0, 0);


        private Rectangle CutoutRect {
            get { 
                // Extends the notch by BezelDepth and truncates: Cutout (40.6, 20) with depth 4
                // gives 44x24 at the origin.
                return new Rectangle(
                    new Point(0, 0),
                    new Size((int)(Cutout.X + BezelDepth),
                             (int)(Cutout.Y + BezelDepth))
                ); 
            } // get()
        } // CutoutRect


        protected override void ComputeBezel() {
            Rectangle drawingRect = DrawingRect;

            // An empty drawing area keeps the previous polygons and avoids dividing by a zero side
            // below.
            if (drawingRect.Width == 0 || drawingRect.Height == 0) {
                return;
            } // if()

            // Focus scales size the center colour: width 200, depth 4 gives 1-9/200=0.955, leaving
            // about 4.5 px of gradient per side.
            float middleToBorderWidthRatio = 1.0F - ((2 * BezelDepth + 1.0F) / DrawingRect.Width);
            float middleToBorderHeightRatio = 1.0F - ((2 * BezelDepth + 1.0F) / DrawingRect.Height);
            focus_ = new PointF(middleToBorderWidthRatio, middleToBorderHeightRatio);

            // The notch uses depth+1 over its own size: 44x24 gives 1-5/44≈0.886 and 1-5/24≈0.792.
            float cutoutMiddleToBorderWidthRatio = 1.0F - ((BezelDepth + 1.0F) / CutoutRect.Width);
            float cutoutMiddleToBorderHeightRatio = 1.0F - ((BezelDepth + 1.0F) / CutoutRect.Height);
            cutoutFocus_ = new PointF(cutoutMiddleToBorderWidthRatio, cutoutMiddleToBorderHeightRatio);

            float width = (float)DrawingRect.Width;
            float height = (float)DrawingRect.Height;
            float rad = BezelOuterRadius;
            float cutoutWidth = CutoutRect.Width;
            float cutoutHeight = CutoutRect.Height;

            // With a positive radius, corners are cut by straight diagonal segments; the
            // notch-less polygon keeps a square notch at the upper left.
            if (rad > 0F) {
                // Runs from the notch's top edge round the panel and back in through the notch
                // corner (Cutout.X, Cutout.Y).
                ulPoints_ = new PointF[] {
                    new PointF(Cutout.X, 0),
                    new PointF(width - rad + 1, 0),
                    new PointF(width, rad),
                    new PointF(width, height - rad + 1),
                    new PointF(width - rad + 1, height),
                    new PointF(rad, height),
                    new PointF(0, height - rad + 1),
                    new PointF(0, Cutout.Y),
                    new PointF(Cutout.X, Cutout.Y)};

                lrPoints_ = new PointF[] {
                    new PointF(rad, 0),
                    new PointF(width - rad + 1, 0),
                    new PointF(width, rad),
                    new PointF(width, height - rad + 1),
                    new PointF(width - rad + 1, height),
                    new PointF(rad, height),
                    new PointF(0, height - rad + 1),
                    new PointF(0, rad)};

                // The notch polygon uses the same radius within CutoutRect, which reaches
                // BezelDepth past the notch into the panel.
                cutoutPoints_ = new PointF[] {
                    new PointF(rad, 0),
                    new PointF(cutoutWidth - rad + 1, 0),
                    new PointF(cutoutWidth, rad),
                    new PointF(cutoutWidth, cutoutHeight - rad + 1),
                    new PointF(cutoutWidth - rad + 1, cutoutHeight),
                    new PointF(rad, cutoutHeight),
                    new PointF(0, cutoutHeight - rad + 1),
                    new PointF(0, rad)};
            }
            else {
                ulPoints_ = new PointF[] {
                    new PointF(Cutout.X, 0),
                    new PointF(width, 0),
                    new PointF(width, height),
                    new PointF(0, height),
                    new PointF(0, Cutout.Y),
                    new PointF(Cutout.X, Cutout.Y)};

                lrPoints_ = new PointF[] {
                    new PointF(0, 0),
                    new PointF(width, 0),
                    new PointF(width, height),
                    new PointF(0, height),
                    };

                cutoutPoints_ = new PointF[] {
                    new PointF(0, 0),
                    new PointF(cutoutWidth, 0),
                    new PointF(cutoutWidth, cutoutHeight),
                    new PointF(0, cutoutHeight)
                    };
            }

            // The clip keeps the area above and left of diagonals from the top-right and
            // bottom-left corners: 200x100 gives (0,0),(200,0),(150,50),(50,50),(0,100).
            float midPointRadius = Math.Min(width, height) / 2.0F;
            PointF[] clip = new PointF[] {
                new PointF(0, 0),
                new PointF(width, 0),
                new PointF(width < height ? midPointRadius : width - midPointRadius , width < height ? midPointRadius : height - midPointRadius),
                new PointF(width < height ? width - midPointRadius : midPointRadius , width < height ? height - midPointRadius : midPointRadius),
                new PointF(0, height)};
            byte[] clipTypes = new byte[] { (byte)PathPointType.Line, (byte)PathPointType.Line, (byte)PathPointType.Line, (byte)PathPointType.Line, (byte)PathPointType.Line};
            clipPath_ = new GraphicsPath(clip, clipTypes);
        }

        protected override void DrawBezelBitmap(Color ulSurround, Color ulCenter, Color lrSurround, Color lrCenter) {
            using (Graphics g = Graphics.FromImage(Image)) {
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;

                // The lower-right gradient goes first over the whole panel, so it shows wherever
                // later fills do not cover.
                using (PathGradientBrush lrBrush = new PathGradientBrush(lrPoints_)) {
                    lrBrush.SurroundColors = new Color[] { lrSurround };
                    lrBrush.CenterColor = lrCenter;
                    lrBrush.FocusScales = focus_;

                    g.FillPolygon(lrBrush, lrPoints_);
                } // using()

                // The notch gets the upper-left edge colour around the shared center colour.
                using (PathGradientBrush cutoutBrush = new PathGradientBrush(cutoutPoints_)) {
                    cutoutBrush.SurroundColors = new Color[] { ulSurround };
                    cutoutBrush.CenterColor = lrCenter;
                    cutoutBrush.FocusScales = cutoutFocus_;

                    g.FillPolygon(cutoutBrush, cutoutPoints_);
                } // using()

                using (PathGradientBrush ulBrush = new PathGradientBrush(ulPoints_)) {
                    ulBrush.SurroundColors = new Color[] { ulSurround };
                    ulBrush.CenterColor = ulCenter;
                    ulBrush.FocusScales = focus_;

                    // The upper-left gradient is clipped to the diagonal path, so the bottom and
                    // right edges keep the lower-right colours.
                    using (Region clipRegion = new Region(clipPath_)) {
                        g.Clip = clipRegion;

                        g.FillPolygon(ulBrush, ulPoints_);
                    } // using()
                } // using()
            } // using()
        } // DrawBezelBitmap()

        private RectangleF NoGaussRect {
            get {
                float insetSize = 2 + BezelDepth;
                // Area below the notch across the full width, shrunk by 2+BezelDepth per side:
                // 200x100, Cutout.Y 20, depth 4 gives (6, 26, 188, 68).
                RectangleF rect = new RectangleF(0, Cutout.Y, DrawingRect.Width, DrawingRect.Height - Cutout.Y);
                rect.Inflate(-insetSize, -insetSize);
                return rect;
            } // get()
        } // NoGaussRect


        protected override void CreateBitmap() {
            // Zero-sized areas draw nothing; otherwise a fresh image gets the three fills, with
            // SurfaceEndColor at every center, then the edge effect.
            if ((DrawingRect.Width > 0) &&
                (DrawingRect.Height > 0)) {
                NewImage();
                DrawBezelBitmap(BezelStartColor, SurfaceEndColor, BezelEndColor, SurfaceEndColor);
                ImageEffects.ApplyGaussianToEdges(Image, NoGaussRect);
            } // if()   
        } // CreateBitmap()
    } // class WizardPanelBackground
} // namespace Cognex.Windows.Forms
