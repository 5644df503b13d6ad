/*
 * Draws and hit-tests a rotary selector: a fan of wedge-shaped positions laid out clockwise from
 * StartingAngle to EndingAngle around SwitchCenter, each wedge carrying an icon, with a RotorKnob
 * drawn over the apex. AddSelection appends 1-based positions. Any change to geometry or enabled
 * state sets the UpdateDrawing flag, and the next Draw recomputes every wedge's path, region and
 * icon rectangles. It then renders one shared background bitmap and, from clones of it, one bitmap
 * per position with that wedge highlighted. Later Draw calls only blit the bitmap for Selected and
 * draw the rotor on top. IsHit and HoverPosition use the regions built during Draw, so Draw must
 * run once before wedge hit-testing works.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// Owns the background bitmap, one bitmap, path and region per position, and the rotor; Dispose
    /// releases all of them.
    /// </summary>
    internal class RotarySwitch : IDisposable
    {
        /// <summary>
        /// Radius of the rotor drawn at SwitchCenter; DrawRotor turns it into a square of side 2 *
        /// ButtonRadius.
        /// </summary>
        private float buttonRadius_ = 17;
        /// <summary>
        /// Radius of the circle used for the rounded upper-left edge of the fan, the icon placement
        /// and the gradient focus.
        /// </summary>
        private float switchRadius_ = 45;
        /// <summary>
        /// Apex of every wedge, in coordinates local to the cached bitmaps, where (0,0) is the
        /// top-left of DrawingRect.
        /// </summary>
        private PointF switchCenter_ = new PointF(45, 45);
        /// <summary>
        /// Used only as the threshold in ComputeIntercept: a boundary hit up and to the left of
        /// this point is moved onto the arc.
        /// </summary>
        private PointF arcCenter_ = new PointF(45, 45);
        /// <summary>
        /// Angles are in degrees in the GDI+ convention, clockwise from the +x axis with y pointing
        /// down. 165 points left and slightly down, 285 points up and slightly right, so the fan
        /// spans 120 degrees.
        /// </summary>
        private float startingAngle_ = 165;
        private float endingAngle_ = 285;
        private Color selectedColor_ = CustomColor.ButtonYellow;
        private Color unSelectedColor_ =
            ColorSpaceConversion.ModifyHsl(CustomColor.BackgroundColor, 1, 1, 0.8f);
        /// <summary>
        /// Feeds ComputeFocus, which sets how wide the gradient band at each wedge's edge is.
        /// </summary>
        private float bezelDepth_ = 5;
        private float specularAngle_ = 55;
        /// <summary>
        /// Its size fixes the bitmap size and the bounds the wedges extend to. Its location is only
        /// the offset used when blitting in Draw.
        /// </summary>
        private Rectangle drawingRect_ = new Rectangle();
        /// <summary>
        /// 1-based position of the highlighted wedge; 0 means none, and then Draw shows the plain
        /// background.
        /// </summary>
        private int selected_ = 0;
        private bool hiLiteCursor_ = false;
        /// <summary>
        /// Kept in the order added, so the element at index i has position i + 1.
        /// </summary>
        private List<Sketch> allSketchs_ = new List<Sketch>();
        /// <summary>
        /// Dirty flag: set by every setter that changes the geometry and cleared by Draw after
        /// rebuilding the bitmaps.
        /// </summary>
        private bool updateDrawing_ = false;
        private RotorKnob rotor_ = new RotorKnob();
        private Bitmap image_;

        public float ButtonRadius
        {
            get { return buttonRadius_; }
            // Zero, negative and unchanged values are ignored, so a redraw is flagged only on a
            // real change.
            set
            {
                if (buttonRadius_ != value)
                {
                    if (value > 0)
                    {
                        buttonRadius_ = value;
                        UpdateDrawing = true;
                    }
                }
            }
        }

        public float SwitchRadius
        {
            get { return switchRadius_; }
            set
            {
                if (switchRadius_ != value)
                {
                    if (value > 0)
                    {
                        switchRadius_ = value;
                        UpdateDrawing = true;
                    }
                }
            }
        }

        public PointF SwitchCenter
        {
            get { return switchCenter_; }
            set
            {
                if (switchCenter_ != value)
                {
                    switchCenter_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        public PointF ArcCenter
        {
            get { return arcCenter_; }
            set
            {
                if (arcCenter_.X != value.X || arcCenter_.Y != value.Y)
                {
                    arcCenter_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        public float StartingAngle
        {
            get { return startingAngle_; }
            set
            {
                if (startingAngle_ != value)
                {
                    startingAngle_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        public float EndingAngle
        {
            get { return endingAngle_; }
            set
            {
                if (endingAngle_ != value)
                {
                    endingAngle_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        /// <summary>
        /// Accepts 0 through Count and silently ignores anything else. It does not flag a redraw,
        /// because each position's highlighted bitmap already exists, and it keeps the rotor's
        /// selection in step.
        /// </summary>
        public int Selected
        {
            get { return selected_; }
            set
            {
                if (value >= 0 && value <= allSketchs_.Count)
                {
                    selected_ = value;
                    rotor_.Selected = value;
                }
            }
        }

        public bool HiliteCursor
        {
            get { return hiLiteCursor_; }
            set { hiLiteCursor_ = value; }
        }

        /// <summary>
        /// An unknown position gets a detached empty Sketch from GetSketch, so nothing stored
        /// changes, yet a redraw is still flagged. A real change needs a redraw because both the
        /// background and the highlighted bitmaps render disabled icons differently.
        /// </summary>
        public void Enable(int position, bool v)
        {
            Sketch sketch = GetSketch(position);
            if (sketch.enabled != v)
            {
                sketch.enabled = v;
                UpdateDrawing = true;
            }
        }

        /// <summary>
        /// An unknown position reports false, the default of the empty Sketch.
        /// </summary>
        public bool isEnabled(int position)
        {
            return GetSketch(position).enabled;

        }

        public Color SelectedColor
        {
            get { return selectedColor_; }
        }

        public Color UnSelectedColor
        {
            get { return unSelectedColor_; }
        }

        public float BezelDepth
        {
            get { return bezelDepth_; }
        }

        public float SpecularAngle
        {
            get { return specularAngle_; }
        }

        public Rectangle DrawingRect
        {
            get { return drawingRect_; }
            set
            {
                if (value != drawingRect_)
                {
                    drawingRect_ = value;
                    UpdateDrawing = true;
                }
            }
        }

        bool UpdateDrawing
        {
            get { return updateDrawing_; }
            set { updateDrawing_ = value; }
        }
        /// <summary>
        /// Degrees per wedge: (285 - 165) / 3 = 40 with the defaults and three positions.
        /// </summary>
        float AngleIncrement
        {
            get { return (EndingAngle - StartingAngle) / allSketchs_.Count; }
        }
        float AngleIncrementRadians
        {
            get { return (float)(AngleIncrement * Math.PI / 180.0); }
        }

        /// <summary>
        /// The new position is Count after the add, so positions are 1, 2, 3 in order of adding.
        /// Its enabled flag keeps the bool default false, so it cannot be clicked and draws
        /// disabled until Enable(position, true) is called. The rotor is told about each addition
        /// so its count matches.
        /// </summary>
        public void AddSelection(Bitmap icon, Point p)
        {
            Sketch sketch = new Sketch(icon, p);
            allSketchs_.Add(sketch);
            sketch.position = allSketchs_.Count;
            rotor_.AddSketch();
            UpdateDrawing = true;
        }

        /// <summary>
        /// Linear search by position. A miss returns a fresh Sketch that is not in the list, with
        /// null icon, image, path and region.
        /// </summary>
        private Sketch GetSketch(int position)
        {
            foreach (Sketch sketch in allSketchs_)
            {
                if (position == sketch.position)
                    return sketch;
            }
            return new Sketch();
        }

        /// <summary>
        /// Falls back to the shared background when the position has no rendered bitmap, which is
        /// how Selected 0 shows no highlight.
        /// </summary>
        Bitmap GetBitMap(int position)
        {
            Bitmap ret = Image;
            Sketch sketch = GetSketch(position);
            if (sketch.image != null)
                ret = sketch.image;
            return ret;
        }

        /// <summary>
        /// Takes the largest width and the largest height separately, which may come from different
        /// icons; an empty list gives 0 × 0.
        /// </summary>
        RectangleF MaxIconRect()
        {
            float width = 0;
            float height = 0;
            foreach (Sketch sketch in allSketchs_)
            {
                width = (sketch.icon.Width > width) ? sketch.icon.Width : width;
                height = (sketch.icon.Height > height) ? sketch.icon.Height : height;
            }
            return new RectangleF(0, 0, width, height);
        }

        public RotorKnob Rotor
        {
            get { return rotor_; }
        }

        /// <summary>
        /// A hit on the rotor advances the selection to the next enabled position instead of
        /// selecting what lies under the point.
        /// </summary>
        public bool IsRotorHit(Point pt)
        {
            using (Region rgn = rotor_.CreateClickRegion())
            {
                if (rgn.IsVisible(pt))
                {
                    Selected = GetNextEnabledPosition();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks forward from Selected, wrapping from Count back to 1, and tries each position
        /// exactly once. Example: Count 3, Selected 3, position 1 disabled: tries 1 (no), then 2
        /// (yes) and returns 2. If none is enabled, Selected is returned unchanged; from Selected 0
        /// the walk starts at 1.
        /// </summary>
        private int GetNextEnabledPosition()
        {
            int next = Selected;
            for (int i = 0; i < allSketchs_.Count; i++)
            {
                next = (next < allSketchs_.Count) ? next + 1 : 1;
                if (GetSketch(next).enabled)
                    return next;
            }
            return Selected;
        }

        /// <summary>
        /// Uses each sketch's region, which ComputeSketch creates during Draw. The first enabled
        /// wedge containing the point wins, and disabled wedges never take a click.
        /// </summary>
        public bool IsSelectionHit(Point pt)
        {
            foreach (Sketch sketch in allSketchs_)
            {
                if (sketch.region.IsVisible(pt) && sketch.enabled)
                {
                    Selected = sketch.position;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The || short-circuit gives the rotor priority: it sits over the wedge apexes, and a
        /// rotor hit skips the wedge test.
        /// </summary>
        public bool IsHit(Point pt)
        {
            return IsRotorHit(pt) || IsSelectionHit(pt);
        }

        /// <summary>
        /// Has no side effects. Returns the last enabled wedge containing the point, or 0 when none
        /// does.
        /// </summary>
        public int HoverPosition(Point pt)
        {
            int position = 0;
            foreach (Sketch sketch in allSketchs_)
            {
                if (sketch.region.IsVisible(pt) && sketch.enabled)
                {
                    position = sketch.position;

                }
            }
            return position;
        }

        Bitmap Image
        {
            get { return image_; }
        }

        /// <summary>
        /// Replaces and disposes the previous background bitmap. The format has an alpha channel,
        /// so pixels no wedge covers can stay transparent.
        /// </summary>
        void NewImage()
        {
            if (image_ != null)
                image_.Dispose();

            image_ =
                new Bitmap(DrawingRect.Width, DrawingRect.Height,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        }

        /// <summary>
        /// Returns the PathGradientBrush focus scale, the fraction of the path filled with the
        /// centre colour; the rest is a gradient band toward the surround colour. Example with
        /// BezelDepth 5 and SwitchRadius 45: 1 - 11 / 45 ≈ 0.756 on both axes.
        /// </summary>
        static PointF ComputeFocus(float depth, RectangleF rect)
        {
            float x = 1.0f - (2.0f * depth + 1) / rect.Width;
            float y = 1.0f - (2.0f * depth + 1) / rect.Height;
            return new PointF(x, y);

        }

        /// <summary>
        /// Where a ray from SwitchCenter meets the fan's outline, and which edge of the outline it
        /// met.
        /// </summary>
        public class PointIntercept
        {
            public PointF p;
            public Intercept i;
        }

        /// <summary>
        /// Treats the ray from SwitchCenter at this angle as center + t·(cos, sin) and finds the
        /// smallest positive t at which it crosses each edge of DrawingRect. Example, center
        /// (45,45) in a 90 × 90 rect at 285°: top t ≈ 46.6, right ≈ 173.9, bottom and left
        /// negative, so top wins and the point is about (57.1, 0). At 165° the left edge wins at t
        /// ≈ 46.6, giving (0, 57.1).
        /// </summary>
        PointIntercept ComputeIntercept(float angle)
        {
            double theta = (double)angle * System.Math.PI / 180.0;

            double sin = System.Math.Sin(theta);
            double cos = System.Math.Cos(theta);

            double small = 1e-3f;
            // The divisors keep the sign of sin and cos but have a magnitude of at least 1e-3, so
            // a ray parallel to an edge gives a huge distance to it instead of dividing by zero. A
            // sign of exactly 0 counts as negative.
            double vsin = System.Math.Max(System.Math.Abs(sin), small) *
                ((sin > 0) ? 1 : -1);
            double vcos = System.Math.Max(System.Math.Abs(cos), small) *
                ((cos > 0) ? 1 : -1);

            // parameter distance to the top
            double topDistance = 0 - SwitchCenter.Y;
            topDistance /= vsin;

            // parameter distance to right
            double rightDistance = DrawingRect.Width - SwitchCenter.X;
            rightDistance /= vcos;

            // parameter distance to bottom
            double bottomDistance = DrawingRect.Height - SwitchCenter.Y;
            bottomDistance /= vsin;

            // parameter distance to the left
            double leftDistance = 0 - SwitchCenter.X;
            leftDistance /= vcos;

            // parameter distance to the eventual bounds
            double distance = DrawingRect.Width + DrawingRect.Height;
            PointIntercept ret = new PointIntercept();

            if (topDistance > 0 && topDistance < distance)
            {
                distance = topDistance;
                ret.i = Intercept.top;
            }
            if (rightDistance > 0 && rightDistance < distance)
            {
                distance = rightDistance;
                ret.i = Intercept.right;
            }
            if (bottomDistance > 0 && bottomDistance < distance)
            {
                distance = bottomDistance;
                ret.i = Intercept.bottom;
            }
            if (leftDistance > 0 && leftDistance < distance)
            {
                distance = leftDistance;
                ret.i = Intercept.left;
            }

            // The point uses the true cos and sin; the clamped values only served to pick the
            // distance.
            double x = SwitchCenter.X + distance * cos;
            double y = SwitchCenter.Y + distance * sin;

            // Check to see if the intercept was inside the knob
            if (x <= ArcCenter.X && y <= ArcCenter.Y)
            {
                // For an up-left angle, where cos and sin are negative, this is SwitchCenter.X +
                // SwitchCenter.X·cos and likewise for y. With the defaults, center (45,45) and
                // radius 45, it lies on the switch circle. Example at 225°: about (13.2, 13.2).
                x = SwitchCenter.X * (1 - System.Math.Abs(cos));
                y = SwitchCenter.Y * (1 - System.Math.Abs(sin));
                ret.i = Intercept.arc;
            }

            ret.p = new PointF((float)x, (float)y);

            return ret;
        }

        /// <summary>
        /// Arc marks a point moved onto the switch circle in the upper-left quadrant rather than
        /// onto an edge of DrawingRect.
        /// </summary>
        public enum Intercept { top, bottom, left, right, arc };

        /// <summary>
        /// Builds a closed wedge from SwitchCenter out to start.p, then clockwise along the outline
        /// to end.p and back to the center. Each corner of DrawingRect passed on the way is added.
        /// The upper-left quadrant follows the circle arc from 180° to 270° instead of the corner.
        /// When both ends are on the same edge, the wedge is a plain triangle.
        /// </summary>
        void ComputePath(Sketch sketch)
        {
            // Bounding box of the switch circle that AddArc follows; angles given to AddArc share
            // the clockwise degree convention of StartingAngle.
            RectangleF rect =
                new RectangleF(
                    SwitchCenter.X - SwitchRadius,
                    SwitchCenter.Y - SwitchRadius,
                    2 * SwitchRadius,
                    2 * SwitchRadius);

            // Outline points where the straight edges meet the arc. They match the arc's ends only
            // when SwitchCenter.X and Y equal SwitchRadius, as with the defaults; otherwise GDI+
            // joins the gap inside the figure with a straight segment.
            PointF top = new PointF(SwitchCenter.X, 0);
            PointF left = new PointF(0, SwitchCenter.Y);
            PointF topRight = new PointF(DrawingRect.Width, 0);
            PointF bottomRight =
                new PointF(DrawingRect.Width, DrawingRect.Height);
            PointF bottomLeft = new PointF(0, DrawingRect.Height);

            // The old path is disposed before replacement, because this runs on every rebuild.
            if (sketch.path != null)
                sketch.path.Dispose();
            sketch.path = new GraphicsPath();

            switch (sketch.start.i)
            {
                case Intercept.top:
                    switch (sketch.end.i)
                    {
                        case Intercept.top:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.right:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, topRight);
                            sketch.path.AddLine(topRight, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.bottom:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, topRight);
                            sketch.path.AddLine(topRight, bottomRight);
                            sketch.path.AddLine(bottomRight, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.left:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, topRight);
                            sketch.path.AddLine(topRight, bottomRight);
                            sketch.path.AddLine(bottomRight, bottomLeft);
                            sketch.path.AddLine(bottomLeft, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.arc:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, topRight);
                            sketch.path.AddLine(topRight, bottomRight);
                            sketch.path.AddLine(bottomRight, bottomLeft);
                            sketch.path.AddLine(bottomLeft, left);
                            // Sweeps from the circle's leftmost point (180°) clockwise to the
                            // wedge's end angle.
                            sketch.path.AddArc(rect, 180, sketch.thetaEnd - 180);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                    }
                    break;
                case Intercept.right:
                    switch (sketch.end.i)
                    {
                        case Intercept.top:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, bottomRight);
                            sketch.path.AddLine(bottomRight, bottomLeft);
                            sketch.path.AddLine(bottomLeft, left);
                            // A 90° sweep covers the whole upper-left quarter, from the left point
                            // to the top point.
                            sketch.path.AddArc(rect, 180, 90);
                            sketch.path.AddLine(top, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.right:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.bottom:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, bottomRight);
                            sketch.path.AddLine(bottomRight, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.left:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, bottomRight);
                            sketch.path.AddLine(bottomRight, bottomLeft);
                            sketch.path.AddLine(bottomLeft, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.arc:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, bottomRight);
                            sketch.path.AddLine(bottomRight, bottomLeft);
                            sketch.path.AddLine(bottomLeft, left);
                            sketch.path.AddArc(rect, 180, sketch.thetaEnd - 180);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                    }
                    break;
                case Intercept.bottom:
                    switch (sketch.end.i)
                    {
                        case Intercept.top:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, bottomLeft);
                            sketch.path.AddLine(bottomLeft, left);
                            sketch.path.AddArc(rect, 180, 90);
                            sketch.path.AddLine(left, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.right:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, bottomLeft);
                            sketch.path.AddLine(bottomLeft, left);
                            sketch.path.AddArc(rect, 180, 90);
                            sketch.path.AddLine(left, topRight);
                            sketch.path.AddLine(topRight, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.bottom:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.left:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, bottomLeft);
                            sketch.path.AddLine(bottomLeft, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.arc:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, bottomLeft);
                            sketch.path.AddLine(bottomLeft, left);
                            sketch.path.AddArc(rect, 180, sketch.thetaEnd - 180);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                    }
                    break;
                case Intercept.left:
                    switch (sketch.end.i)
                    {
                        case Intercept.top:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, left);
                            sketch.path.AddArc(rect, 180, 90);
                            sketch.path.AddLine(top, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.right:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, left);
                            sketch.path.AddArc(rect, 180, 90);
                            sketch.path.AddLine(top, topRight);
                            sketch.path.AddLine(topRight, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.bottom:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, left);
                            sketch.path.AddArc(rect, 180, 90);
                            sketch.path.AddLine(top, topRight);
                            sketch.path.AddLine(topRight, bottomRight);
                            sketch.path.AddLine(bottomRight, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.left:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.arc:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddLine(sketch.start.p, left);
                            sketch.path.AddArc(rect, 180, sketch.thetaEnd - 180);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                    }
                    break;
                case Intercept.arc:
                    switch (sketch.end.i)
                    {
                        case Intercept.top:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            // Starting on the arc, the sweep runs from the wedge's own start angle
                            // up to the top of the circle at 270°.
                            sketch.path.AddArc(rect, sketch.thetaStart,
                                270 - sketch.thetaStart);
                            sketch.path.AddLine(top, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.right:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddArc(rect, sketch.thetaStart,
                                270 - sketch.thetaStart);
                            sketch.path.AddLine(top, topRight);
                            sketch.path.AddLine(topRight, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.bottom:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddArc(rect, sketch.thetaStart,
                                270 - sketch.thetaStart);
                            sketch.path.AddLine(top, topRight);
                            sketch.path.AddLine(topRight, bottomRight);
                            sketch.path.AddLine(bottomRight, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.left:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            sketch.path.AddArc(rect, sketch.thetaStart,
                                270 - sketch.thetaStart);
                            sketch.path.AddLine(top, topRight);
                            sketch.path.AddLine(topRight, bottomRight);
                            sketch.path.AddLine(bottomRight, bottomLeft);
                            sketch.path.AddLine(bottomLeft, sketch.end.p);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                        case Intercept.arc:
                            sketch.path.AddLine(SwitchCenter, sketch.start.p);
                            // Both ends on the arc: only the part of the circle between the
                            // wedge's two angles.
                            sketch.path.AddArc(rect, sketch.thetaStart,
                                sketch.thetaEnd - sketch.thetaStart);
                            sketch.path.AddLine(sketch.end.p, SwitchCenter); // outline
                            sketch.path.CloseFigure();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Skipped for an empty DrawingRect, since ComputeIntercept measures against its width and
        /// height.
        /// </summary>
        void ComputeAllSketchs()
        {
            if (DrawingRect.Width != 0 && DrawingRect.Height != 0)
            {
                foreach (Sketch sketch in allSketchs_)
                {
                    ComputeSketch(sketch);
                }
            }
        }
        /// <summary>
        /// Fills in everything cached on a sketch: angles, outline intercepts, path, hit region,
        /// gradient focus and both icon rectangles. Example, position 2 of 3 with the defaults:
        /// thetaStart = 165 + 1 × 40 = 205 and thetaEnd = 245.
        /// </summary>
        private Sketch ComputeSketch(Sketch sketch)
        {
            if (DrawingRect.Width == 0 || DrawingRect.Height == 0)
                return sketch;

            sketch.thetaStart = StartingAngle + (sketch.position - 1) * AngleIncrement;
            sketch.thetaEnd = sketch.thetaStart + AngleIncrement;
            sketch.start = ComputeIntercept(sketch.thetaStart);
            sketch.end = ComputeIntercept(sketch.thetaStart + AngleIncrement);

            ComputePath(sketch);

            // The focus is computed from a SwitchRadius-sized square, so every wedge gets the same
            // scale.
            sketch.focus = ComputeFocus(BezelDepth, new RectangleF(0, 0, SwitchRadius, SwitchRadius));

            // The region is rebuilt from the new path, so hit-testing follows the latest geometry
            // only after a Draw.
            if (sketch.region != null)
                sketch.region.Dispose();
            sketch.region = new Region(sketch.path);

            // sine and cosine of half the wedge angle place the icons on the wedge's bisector: 20°
            // for 40° wedges.
            float sine = (float)Math.Sin(AngleIncrementRadians / 2);
            float cosine = (float)Math.Cos(AngleIncrementRadians / 2);

            // With Matrix's default prepend order, points are rotated by thetaStart first and then
            // moved to SwitchCenter.
            Matrix transform = new Matrix();
            transform.Translate(SwitchCenter.X, SwitchCenter.Y);
            transform.Rotate(sketch.thetaStart);

            // Distance at which the largest circle that fits inside the wedge sits: d + d·sin(h) =
            // SwitchRadius. Example: 45 / (1 + 0.342) ≈ 33.5. This rectangle is used for the
            // highlighted bitmap.
            float focalRadius = (float)(SwitchRadius / (1.0 + sine));

            PointF[] p = new PointF[]{
                new PointF(focalRadius * cosine, focalRadius * sine)
            };

            transform.TransformPoints(p);

            // Centres the icon on the computed point, then applies the per-icon offset given to
            // AddSelection.
            float x = p[0].X - sketch.icon.Width / 2f + sketch.locationTweak.X;
            float y = p[0].Y - sketch.icon.Height / 2f + sketch.locationTweak.Y;
            sketch.iconRect =
                new RectangleF(x, y, sketch.icon.Width, sketch.icon.Height);

            RectangleF maxIconDimensions = MaxIconRect();
            double d = System.Math.Sqrt(
                maxIconDimensions.Width * maxIconDimensions.Width +
                maxIconDimensions.Height * maxIconDimensions.Height);
            // Distance at which a circle whose diameter is the largest icon's diagonal just
            // touches both wedge sides: d·sin(h) = diagonal / 2. Example with 16 × 16 icons: 11.3
            // / 0.342 ≈ 33.1. This rectangle is used in the background bitmap.
            focalRadius = (float)(d / 2 / sine);
            PointF[] q = new PointF[]{
                new PointF(focalRadius * cosine, focalRadius * sine)
            };
            transform.TransformPoints(q);
            x = q[0].X - sketch.icon.Width / 2f + sketch.locationTweak.X;
            y = q[0].Y - sketch.icon.Height / 2f + sketch.locationTweak.Y;
            sketch.innerIconRect =
                new RectangleF(x, y, sketch.icon.Width, sketch.icon.Height);
            transform.Dispose();
            return sketch;
        }

        /// <summary>
        /// The background must be drawn before DrawSelectedBitMaps, which clones it.
        /// </summary>
        void CreateBitmaps()
        {
            if (DrawingRect.Width > 0 && DrawingRect.Height > 0)
            {
                NewImage();
                DrawBackgroundBitmap();
                DrawSelectedBitMaps();
            }
        }

        /// <summary>
        /// Pushes the current geometry into the rotor before every draw, so the rotor always
        /// matches this switch. Its angle range is pulled in by half a wedge at each end so it
        /// points at wedge centres: 185 to 265 with three 40° wedges.
        /// </summary>
        void DrawRotor(Graphics g, Rectangle clipRectangle)
        {
            int x = (int)(SwitchCenter.X - ButtonRadius);
            int y = (int)(SwitchCenter.Y - ButtonRadius);
            int length = (int)(2 * ButtonRadius);
            rotor_.Selected = Selected;
            rotor_.StartingAngle = StartingAngle + AngleIncrement / 2;
            rotor_.EndingAngle = EndingAngle - AngleIncrement / 2;
            rotor_.SpecularAngle = SpecularAngle;
            rotor_.DrawingRect = new Rectangle(x, y, length, length);
            rotor_.Draw(g, clipRectangle);
        }

        /// <summary>
        /// Paints every wedge in the unselected gradient with its icon at innerIconRect. Disabled
        /// icons are drawn greyed at the rectangle's top-left corner, without scaling.
        /// </summary>
        protected void DrawBackgroundBitmap()
        {
            using (Graphics g = Graphics.FromImage(Image))
            {
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                foreach (Sketch sketch in allSketchs_)
                {
                    using (PathGradientBrush brush = new PathGradientBrush(sketch.path))
                    {
                        brush.SurroundColors = new Color[] { 
                    ColorSpaceConversion.ModifyHsl(UnSelectedColor, 1, 1.5, 1.5)  };
                        brush.CenterColor = UnSelectedColor;
                        brush.FocusScales = sketch.focus;
                        g.FillPath(brush, sketch.path);
                    }
                    RectangleF r = sketch.innerIconRect;
                    if (sketch.enabled)
                        g.DrawImage(sketch.icon, Rectangle.Round(r));
                    else
                    {
                        ControlPaint.DrawImageDisabled(g, sketch.icon,
                            (int)r.Left, (int)r.Top, Color.Transparent);
                    }
                }
            }
        }
        /// <summary>
        /// Each position's bitmap is a copy of the background with only its own wedge refilled from
        /// SelectedColor and its icon redrawn at iconRect. A disabled wedge keeps the unselected
        /// centre colour under a selected-derived edge.
        /// </summary>
        protected void DrawSelectedBitMaps()
        {
            foreach (Sketch sketch in allSketchs_)
            {
                if (sketch.image != null)
                    sketch.image.Dispose();
                sketch.image = (Bitmap)Image.Clone();
                using (Graphics g = Graphics.FromImage(sketch.image))
                {
                    g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    using (PathGradientBrush brush = new PathGradientBrush(sketch.path))
                    {
                        brush.SurroundColors = new Color[] { 
                            ColorSpaceConversion.ModifyHsl(SelectedColor, 1, 1.5, 1.5)  };
                        brush.CenterColor = (sketch.enabled) ? SelectedColor : UnSelectedColor;
                        brush.FocusScales = sketch.focus;
                        g.FillPath(brush, sketch.path);
                    }
                    if (sketch.enabled)
                        g.DrawImage(sketch.icon, Rectangle.Round(sketch.iconRect));
                    else
                    {
                        ControlPaint.DrawImageDisabled(g, sketch.icon,
                        (int)sketch.iconRect.Left, (int)sketch.iconRect.Top, Color.Transparent);
                    }
                }
            }
        }
        /// <summary>
        /// Geometry and bitmaps are rebuilt only when a change flagged UpdateDrawing; otherwise
        /// each call is a single blit plus the rotor.
        /// </summary>
        public void Draw(Graphics g, Rectangle clipRectangle)
        {
            if (DrawingRect.Width > 0 && DrawingRect.Height > 0)
            {
                if (UpdateDrawing)
                {
                    ComputeAllSketchs();
                    CreateBitmaps();
                    UpdateDrawing = false;
                }

                // Only the part of the clip inside DrawingRect is painted. The source rectangle is
                // shifted by DrawingRect's location because the bitmaps start at (0,0). Example:
                // DrawingRect at (10,20) and clip (15,25,5,5) read bitmap pixels (5,5,5,5).
                Rectangle r = Rectangle.Intersect(clipRectangle, DrawingRect);
                Rectangle toOffSet = r;
                toOffSet.Offset(-DrawingRect.X, -DrawingRect.Y);
                g.DrawImage(GetBitMap(Selected), r, toOffSet, GraphicsUnit.Pixel);

                DrawRotor(g, r);
            }
        }

        #region IDisposable Members
        /// <summary>
        /// Releases the background bitmap, every sketch's bitmap, path and region, and the rotor.
        /// </summary>
        public void Dispose()
        {
            if (image_ != null)
                image_.Dispose();
            foreach (Sketch sketch in allSketchs_)
            {
                if (sketch.image != null)
                    sketch.image.Dispose();
                if (sketch.path != null)
                    sketch.path.Dispose();
                if (sketch.region != null)
                    sketch.region.Dispose();
            }
            if (rotor_ != null)
                rotor_.Dispose();
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// One position of the switch, filled by AddSelection and by ComputeSketch during Draw.
        /// </summary>
        private class Sketch
        {
            /// <summary>
            /// 1-based and fixed at AddSelection; 0 only in the empty Sketch returned for an
            /// unknown position.
            /// </summary>
            public int position;
            /// <summary>
            /// Degrees, same convention as StartingAngle; thetaEnd is one AngleIncrement further.
            /// </summary>
            public float thetaStart;
            public float thetaEnd;
            public bool enabled;
            public GraphicsPath path;
            public PointIntercept start;
            public PointIntercept end;
            public PointF focus;
            public Region region;
            public Bitmap icon;
            /// <summary>
            /// iconRect places the icon in the highlighted bitmap and innerIconRect places it in
            /// the background; both keep the icon's own size.
            /// </summary>
            public RectangleF iconRect;
            public RectangleF innerIconRect;
            /// <summary>
            /// Pixel offset added to both icon rectangles after centring.
            /// </summary>
            public Point locationTweak;
            /// <summary>
            /// This position's highlighted bitmap, replaced on every rebuild and null before the
            /// first one.
            /// </summary>
            public Bitmap image;
            public Sketch(Bitmap i, Point l)
            {
                icon = i;
                locationTweak = l;

            }
            public Sketch()
            {
            }

        }
    }
}
