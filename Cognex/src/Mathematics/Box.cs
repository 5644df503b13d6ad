/*
 * Models an axis-aligned rectangle by its upper-left and lower-right corners, where Y grows
 * downward so Top is the smaller Y. Constructors and the corner setters call Normalize so that
 * UpperLeft stays at the minimum X and Y. Other helpers build on the derived Width, Height and
 * Centre: translation, containment tests, growth, fitting or clipping against a larger box, and
 * clamping a segment end to the edges. The corner helpers map the four corners through a
 * Transform2D, in the cyclic order UL, UR, LR, LL. They adjust those corners in the other space,
 * then map them back to build a new Box.
 */
using System;

namespace Cognex.Mathematics {
    /// <summary>
    /// An axis aligned rectangle with parallel upper left and lower right edges.
    /// Do not mutate the UpperLeft or LowerRight members because Normalize() will not be called,
    /// leaving the box's Top and Left values inconsistent with UpperLeft, and likewise for Right and Bottom.
    /// You can mutate UpperLeft and LowerRight if you substitute a new Point and then call Box.Normalize().
    /// Any change to Top, Left, Right or Bottom will automatically Normalize UpperLeft and LowerRight.
    /// </summary>
    [Serializable]
    public class Box : Utilities.XmlSerializable {
        /// <summary>
        /// Together with lowerRight_, this is the only stored state; every other edge, size and
        /// corner is derived from the two.
        /// </summary>
        private Vector2D upperLeft_;
        private Vector2D lowerRight_;
        /// <summary>
        /// Leaves both corners at their default values, giving an empty box.
        /// </summary>
        public Box(){}
        public override String ToString(){
            return UpperLeft + " " + LowerRight + " Centre=" + Centre;
        }
        /// <summary>
        /// Anchors the box at the origin with the given pixel size.
        /// </summary>
        public Box(System.Drawing.Size size) {
            upperLeft_ = new Vector2D(0,0);
            lowerRight_ = new Vector2D(size.Width, size.Height);
            Normalize();
        }
        public Box(Vector2D upperLeft, Vector2D lowerRight) {
            upperLeft_ = upperLeft;
            lowerRight_ = lowerRight;
            Normalize();
        }
        public Box(double x, double y, double width, double height) {
            upperLeft_ = new Vector2D(x, y);
            lowerRight_ = new Vector2D(x+width, y+height);
            Normalize();
        }
        /// <summary>
        /// Centres the box on the origin, e.g. (4, 2) gives corners (-2, -1) and (2, 1).
        /// </summary>
        public Box(double width, double height) {
            upperLeft_ = new Vector2D(-width/2.0, -height/2.0);
            lowerRight_ = new Vector2D(width/2.0, height/2.0);
            Normalize();
        }

        public Vector2D UpperLeft {
            get {return upperLeft_;}
            set {
                upperLeft_ = value;
                Normalize();
            }
        }
        public Vector2D LowerRight {
            get {return lowerRight_;}
            set {
                lowerRight_ = value;
                Normalize();
            }
        }

        /// <summary>
        /// The two unstored corners are offsets from upperLeft_, which keeps them consistent as
        /// long as the box is normalized.
        /// </summary>
        public Vector2D UpperRight {
            get {return upperLeft_ + new Vector2D(Width, 0);}
        }

        public Vector2D LowerLeft {
            get {return upperLeft_ + new Vector2D(0, Height);}
        }

        public double Left {
            get{return upperLeft_.X;}
        }

        public double Right {
            get{return lowerRight_.X;}
        }

        public double Top {
            get{return upperLeft_.Y;}
        }

        public double Bottom {
            get{return lowerRight_.Y;}
        }
        /// <summary>
        /// When you set the width, the resulting Box is the original Box dilated equally in both horizontal directions.
        /// </summary>
        public double Width {
            // The result is negative only if the box is not normalized, for example after the
            // Width setter was given a negative value.
            get{
                return LowerRight.X - UpperLeft.X;
            }
            set{
                // The centre is read before either edge changes, so the box grows or shrinks
                // symmetrically; e.g. X from 0 to 10 with value 4 becomes 3 to 7. Normalize is not
                // called here.
                Vector2D temp = Centre;
                upperLeft_.X = temp.X - 0.5 * value;
                lowerRight_.X = temp.X + 0.5 * value;
            }
        }
        /// <summary>
        /// When you set the height, the resulting Box is the original Box dilated equally in both vertical directions.
        /// </summary>
        public double Height {
            get{
                return LowerRight.Y - UpperLeft.Y;
            }
            set{
                Vector2D temp = Centre;
                upperLeft_.Y = temp.Y - 0.5 * value;
                lowerRight_.Y = temp.Y + 0.5 * value;
            }
        }
        /// <summary>
        /// Translate the box by the delta vector.
        /// </summary>
        public void Move(Vector2D delta) {
            // The size never changes, so Normalize is not needed.
            upperLeft_ += delta;
            lowerRight_ += delta;
        }
        /// <summary>
        /// Gets or sets the centre of the box.
        /// Setting the Centre moves the Box as a whole, without resizing it.
        /// </summary>
        public Vector2D Centre {
            get {
                return UpperLeft + new Vector2D(0.5 * Width, 0.5 * Height);
            }
            set {
                // Only the offset from the current centre is applied, so Width and Height are
                // preserved.
                Vector2D delta = value - this.Centre;
                Move(delta);
            }
        }
        /// <summary>
        /// Is the input box entirely within this box.
        /// </summary>
        public bool Contained(Box box) {
            // The box is axis-aligned, so testing its two stored corners would be enough. All four
            // are checked, and edges count as inside.
            return Contained(box.UpperLeft) && Contained(box.LowerRight)
                && Contained(box.UpperRight) && Contained(box.LowerLeft);
        }
        /// <summary>
        /// Is the input point within this Box.
        /// </summary>
        public bool Contained(Vector2D point) {
            return point.X >= UpperLeft.X && point.X <= LowerRight.X 
                && point.Y >= UpperLeft.Y && point.Y <= LowerRight.Y;
        }

        // new box is expanded in all dirs by vector delta
        public Box Dilate(Vector2D delta)
        {
            // Each side moves outward by delta, e.g. X 0..10 with delta.X 2 gives -2..12. A
            // negative delta shrinks the box, and the constructor's Normalize swaps the corners if
            // it crosses over.
            return new Box(upperLeft_ - delta, lowerRight_ + delta);
        }
        // enlarges this box so that it contains all of the original and the given box.
        public void ExpandToInclude(Box box) {
            // For an axis-aligned box, its two extreme corners bound every other point, so
            // including them includes the whole box.
            ExpandToInclude(box.UpperLeft);
            ExpandToInclude(box.LowerRight);
        }
        // enlarges this box so that it contains all of the original and the new Point.
        public void ExpandToInclude(Vector2D point) {
            // Each axis is handled independently, and only an edge the point lies beyond is moved,
            // so the box never shrinks.
            if (point.X < upperLeft_.X) {
                upperLeft_.X = point.X;
            }
            if (point.X > lowerRight_.X) {
                lowerRight_.X = point.X;
            }
            if (point.Y < upperLeft_.Y) {
                upperLeft_.Y = point.Y;
            }
            if (point.Y > lowerRight_.Y) {
                lowerRight_.Y = point.Y;
            }
        }
        /// <summary>
        /// Given some number of points (zero is allowed), return a Box that contains them all.
        /// </summary>
        public static Box BoundingBox(Vector2D[] points) {
            // Starting from a zero-size box on the first point and expanding gives the exact
            // extent of the points.
            if (points.Length > 0) {
                Box retVal = new Box(points[0],points[0]);
                for (int index=1;index<points.Length;index++) {
                    retVal.ExpandToInclude(points[index]);
                }
                return retVal;
            }else{
                // With no points, a degenerate box whose two corners are default-constructed
                // vectors is returned.
                return new Box(new Vector2D(), new Vector2D());
            }
        }
        /// <summary>
        /// Transform this Box into another coordinate space using Transform2D xf, and return a new Box that contains it.
        /// </summary>
        public Box BoundingBox(Transform2D transform) {
            // All four corners are mapped, because a rotation can send a corner that is not stored
            // to an extreme.
            return BoundingBox(new Vector2D[] {transform * UpperLeft, transform * UpperRight, transform * LowerRight, transform * LowerLeft});
        }

        ///<summary>
        /// A utility that moves this box to fit inside of some bigger box, while preserving the size of this box.
        /// If the BiggerBox is insufficiently large, the result is undefined.
        /// If the BiggerBox is not confined to axis parallelism, result is undefined.
        /// </summary>
        /// <remarks>
        /// Note that the biggerBoxSpaceFromThisBoxSpace is used when you know a way to map between two coordinate spaces,
        /// even when the relation between this box and the bigger box is very complicated.
        /// </remarks>
        public void MoveToFitInsideOf(Box biggerBox) {
            // A null transform makes the other overload compare the boxes directly in one space.
            MoveToFitInsideOf(biggerBox, null);
        }

        /// <summary>
        /// Each axis is chosen separately. If this box is wider than biggerBox, it is centred on
        /// biggerBox. Otherwise it is shifted just enough that its near edge lands on the matching
        /// edge of biggerBox. For example, X spanning -5..5 against 0..100 gives moveX = 5.
        /// Overshoots of 1e-3 or less count as inside and cause no move.
        /// </summary>
        public void MoveToFitInsideOf(Box biggerBox, Mathematics.Transform2D biggerBoxSpaceFromThisBoxSpace) {
            double moveX=0, moveY=0;
            const double too_close_for_comfort = 1e-3;

            // With a transform, the comparison uses this box's bounding box in biggerBox's space.
            // The size tests below also use that bounding box's width and height.
            Box thisBoxExpressedInOuterBox = (biggerBoxSpaceFromThisBoxSpace == null) ?
                this :
                this.BoundingBox(biggerBoxSpaceFromThisBoxSpace);

            Vector2D centre = thisBoxExpressedInOuterBox.Centre;
            Vector2D UL = thisBoxExpressedInOuterBox.UpperLeft, LR = thisBoxExpressedInOuterBox.LowerRight;

            if (thisBoxExpressedInOuterBox.Width - biggerBox.Width > too_close_for_comfort) {	
                moveX = biggerBox.Centre.X - centre.X;
            } else if (biggerBox.UpperLeft.X - UL.X > too_close_for_comfort) {
                moveX = biggerBox.UpperLeft.X - UL.X;
            } else if (LR.X - biggerBox.LowerRight.X > too_close_for_comfort) {
                moveX = biggerBox.LowerRight.X - LR.X;
            }
            // The same rule as for X, written with the test inverted: fit within tolerance means
            // edge alignment, otherwise centre.
            if (thisBoxExpressedInOuterBox.Height - biggerBox.Height <= too_close_for_comfort) {
                if (biggerBox.UpperLeft.Y - UL.Y > too_close_for_comfort) {
                    moveY = biggerBox.UpperLeft.Y - UL.Y;
                } else if (LR.Y - biggerBox.LowerRight.Y > too_close_for_comfort) {
                    moveY = biggerBox.LowerRight.Y - LR.Y;
                }
            } else {
                moveY = biggerBox.Centre.Y - centre.Y;
            }

            Vector2D moveVector = new Vector2D(moveX, moveY);
            // The displacement was computed in biggerBox's space, so the inverse transform maps it
            // back into this box's space before Move applies it.
            if (biggerBoxSpaceFromThisBoxSpace != null) {
                Transform2D thisBoxSpaceFromOuterBoxSpace = biggerBoxSpaceFromThisBoxSpace.Inverse();
                moveVector = thisBoxSpaceFromOuterBoxSpace.MapVector(moveVector);
            }

            Move(moveVector);
        }

        /// <summary>
        /// Shrinks this box so that it lies within the bigger box.
        /// </summary>
        /// <param name="biggerBox"></param>
        public void ClipToFitInsideOf(Box biggerBox) {
            // Each edge is clipped on its own. If the boxes do not overlap, the edges can cross,
            // and Normalize then reorders the corners.
            if (Left < biggerBox.Left) {
                upperLeft_.X = biggerBox.Left;
            }
            if (Right > biggerBox.Right) {
                lowerRight_.X = biggerBox.Right;
            }
            if (Top < biggerBox.Top) {
                upperLeft_.Y = biggerBox.Top;
            }
            if (Bottom > biggerBox.Bottom) {
                lowerRight_.Y = biggerBox.Bottom;
            }
            Normalize();
        }

        /// <summary>
        /// Makes a copy of this Box so the caller can modify it without modifying the original.
        /// </summary>
        public Box Clone(){
            // A new Box is built from the corner values rather than returning this, so changing
            // the copy's edges does not change this box.
            return new Box(UpperLeft, LowerRight);
        }

        /// <summary>
        /// Call Normalize at the end of any method that changes UpperLeft and LowerRight.
        /// </summary>
        protected void Normalize()
        {
            // If a corner pair is inverted on an axis, the corners are rebuilt from the smaller
            // coordinate. For example, UL (10, 0) and LR (4, 5) have width -6 and become UL (4, 0)
            // and LR (10, 5).
            double width = Width, height = Height;
            if (width < 0.0 || height < 0.0) {
                double x = upperLeft_.X, y = upperLeft_.Y;
                if (width < 0) {
                    x = x + width;
                    width = -width;
                }
                if (height < 0) {
                    y = y + height;
                    height = -height;
                }
                upperLeft_ = new Vector2D(x, y);
                lowerRight_ = new Vector2D(x + width, y + height);
            }
        }

        /// <summary>
        /// Returns where the segment from start to end meets this box's boundary, or end unchanged
        /// if end is already inside. Coordinates are first rounded to 10 decimals so tiny float
        /// noise on an edge does not count as outside. If end lies past Left or Right, the segment
        /// is cut at that side. If that cut falls above Top or below Bottom, it is cut at that edge
        /// instead. For example, in 0..10 both ways, start (5, 5) and end (-5, 15) give a left cut
        /// at Y 10, so (0, 10) is returned.
        /// </summary>
        public Vector2D ClampSegmentEndPoint(Vector2D segmentStartPoint, Vector2D segmentEndPoint){
            segmentStartPoint.X = Math.Round(segmentStartPoint.X, 10);
            segmentStartPoint.Y = Math.Round(segmentStartPoint.Y, 10);
            segmentEndPoint.X = Math.Round(segmentEndPoint.X, 10);
            segmentEndPoint.Y = Math.Round(segmentEndPoint.Y, 10);
            if (segmentEndPoint.X < Left) {
                Vector2D leftClamp = ClampSegmentEndPoint(segmentStartPoint, segmentEndPoint, BoundarySide.Left);
                if (leftClamp.Y < Top) {
                    leftClamp = ClampSegmentEndPoint(segmentStartPoint, segmentEndPoint, BoundarySide.Top);
                } else if (leftClamp.Y > Bottom) {
                    leftClamp = ClampSegmentEndPoint(segmentStartPoint, segmentEndPoint, BoundarySide.Bottom);
                }
                return leftClamp;
            } else if (segmentEndPoint.X > Right) {
                Vector2D rightClamp = ClampSegmentEndPoint(segmentStartPoint, segmentEndPoint, BoundarySide.Right);
                if (rightClamp.Y < Top) {
                    rightClamp = ClampSegmentEndPoint(segmentStartPoint, segmentEndPoint, BoundarySide.Top);
                } else if (rightClamp.Y > Bottom) {
                    rightClamp = ClampSegmentEndPoint(segmentStartPoint, segmentEndPoint, BoundarySide.Bottom);
                }
                return rightClamp;
            } else if (segmentEndPoint.Y < Top) {
                Vector2D topClamp = ClampSegmentEndPoint(segmentStartPoint, segmentEndPoint, BoundarySide.Top);
                return topClamp;
            }else if (segmentEndPoint.Y > Bottom) {
                Vector2D bottomClamp = ClampSegmentEndPoint(segmentStartPoint, segmentEndPoint, BoundarySide.Bottom);
                return bottomClamp;
            }
            return segmentEndPoint;
        }

        private Vector2D ClampSegmentEndPoint(Vector2D segmentStartPoint, Vector2D segmentEndPoint, BoundarySide side) {
            double deltaX = segmentEndPoint.X - segmentStartPoint.X;
            double deltaY = segmentEndPoint.Y - segmentStartPoint.Y;
            // The two slopes are the change in Y per unit X and in X per unit Y. A zero
            // denominator gives a slope of 0, so the crossing keeps end's other coordinate.
            double slopeY = deltaX == 0 ? 0 : deltaY / deltaX;
            double slopeX = deltaY == 0 ? 0 : deltaX / deltaY;
            if (side == BoundarySide.Left) {
                // The line through end is followed back to X = Left; with slopeY -1, end (-5, 15)
                // gives Y = 15 - (-1)(-5 - 0) = 10.
                return new Vector2D(Left, segmentEndPoint.Y - slopeY*(segmentEndPoint.X - Left));
            } else if (side == BoundarySide.Right) {
                return new Vector2D(Right, segmentEndPoint.Y - slopeY* (segmentEndPoint.X - Right));
            } else if (side == BoundarySide.Top) {
                return new Vector2D(segmentEndPoint.X - slopeX* (segmentEndPoint.Y - Top), Top);
            }
            return new Vector2D(segmentEndPoint.X - slopeX* (segmentEndPoint.Y - Bottom), Bottom);
        }
        enum BoundarySide { Left, Right, Top, Bottom }

        /// <summary>
        /// Wraps past the last element to 0. Together with PrevArrayIndex, this treats the four
        /// corners as a closed loop.
        /// </summary>
        private int NextArrayIndex(Vector2D[] array, int index){
            int newIndex = index + 1;
            if (newIndex >= array.Length) {
                newIndex = 0;
            }
            return newIndex;
        }
        private int PrevArrayIndex(Vector2D[] array, int index){
            int newIndex = index - 1;
            if (newIndex < 0) {
                newIndex = array.Length - 1;
            }
            return newIndex;
        }
        /// <summary>
        /// Overwrites the array in place, so callers that need the original points must keep their
        /// own copy.
        /// </summary>
        private void TransformPoints(Vector2D[] points, Transform2D xf){
            for (int index = 0; index < points.Length; index++) {
                points[index] = xf*points[index];
            }
        }
        /// <summary>
        /// Places corner index at newPos and keeps the opposite corner, nextNextIndex, fixed. The
        /// two neighbouring corners are replaced by projections of the moved corner onto lines that
        /// start at the fixed corner's side and follow the existing edges toward the opposite
        /// corner. This lets a transformed rectangle be resized by dragging one corner.
        /// </summary>
        public void MoveCorner(int index, Vector2D[] corners, Vector2D newPos) {
            corners[index] = newPos;
            {
                int nextIndex = NextArrayIndex(corners, index);
                int prevIndex = PrevArrayIndex(corners, index);
                int nextNextIndex = NextArrayIndex(corners, nextIndex);
                Line line;
                line = new Line(corners[nextIndex], (corners[nextNextIndex] - corners[nextIndex]).Angle);
                corners[nextIndex] = line.Project(corners[index]);
                line = new Line(corners[nextNextIndex], (corners[prevIndex] - corners[nextNextIndex]).Angle);
                corners[prevIndex] = line.Project(corners[index]);
            }
        }
        public Vector2D[] TransformCorners(Transform2D xf){
            // The order UL, UR, LR, LL makes array neighbours adjacent corners and puts opposite
            // corners two apart, as MoveCorner and ClipCornersToFitInsideOf rely on.
            var corners = new Vector2D[] {UpperLeft, UpperRight, LowerRight, LowerLeft}; 
            TransformPoints(corners, xf);
            return corners;
        }

        /// <summary>
        /// Maps the corners into outerBox's space and pulls every corner outside the outer box's
        /// edges, inset by gutter, back onto the nearest limit. MoveCorner adjusts the neighbours
        /// of each corner it moves. The result is mapped back and rebuilt from corners 0 and 2, the
        /// upper-left and lower-right positions. Later corners are tested after earlier moves, so
        /// the outcome depends on corner order.
        /// </summary>
        public Box ClipCornersToFitInsideOf(Box outerBox, Transform2D xf, double gutter) {
            Vector2D[] corners = TransformCorners(xf);
            bool needToClip = false;
            double leftMost = outerBox.Left + gutter, rightMost = outerBox.Right - gutter,
                topMost = outerBox.Top + gutter, bottomMost = outerBox.Bottom - gutter;
            for (int p = 0; p < corners.Length; p++) {
                // X and Y are tested separately, so a corner past both an X and a Y limit is moved
                // twice, and the second move starts from the first.
                if (leftMost > corners[p].X) {
                    MoveCorner(p, corners, new Vector2D(leftMost, corners[p].Y));
                    needToClip = true;
                } else if (rightMost < corners[p].X) {
                    MoveCorner(p, corners, new Vector2D(rightMost, corners[p].Y));
                    needToClip = true;
                }
                if (topMost > corners[p].Y) {
                    MoveCorner(p, corners, new Vector2D(corners[p].X, topMost));
                    needToClip = true;
                } else if (bottomMost < corners[p].Y) {
                    MoveCorner(p, corners, new Vector2D(corners[p].X, bottomMost));
                    needToClip = true;
                }
            }
            if (needToClip) {
                TransformPoints(corners, xf.Inverse());
                return new Box(corners[0], corners[2]);
            } else {
                // When no corner needed moving, a copy is returned instead of a round trip through
                // the transform and its inverse.
                return this.Clone();
            }
        }
    }
}
