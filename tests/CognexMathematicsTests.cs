/*
 * Checks the geometry types on small cases that can be worked by hand: transforms of boxes, points
 * and vectors, folding angles into one turn, moving a box inside another through a transform,
 * clipping a line to a box and distance to a segment. Results are compared within 1e-9 or to nine
 * places because they come from trigonometry.
 */
using System;
using Cognex.Mathematics;
using Xunit;

public class CognexMathematicsTests
{
    // A gadget's box is mapped into image space by Transform2D(angle, 1, centre) and back by its Inverse.
    [Fact]
    public void RotatedBoxMapsToItsBoundingBoxAndBack()
    {
        var xf = new Transform2D(Angle.FromDegrees(90), 1, new Vector2D(10, 0));
        // The corners of the 4 x 2 box turned by 90 degrees, (x, y) to (-y, x), are (0,0), (0,4),
        // (-2,0), (-2,4); shifted by (10, 0) they span x 8 to 10 and y 0 to 4.
        Box bounds = new Box(0, 0, 4, 2).BoundingBox(xf);
        Assert.True(bounds.UpperLeft.NearlyEquals(new Vector2D(8, 0), 1e-9));
        Assert.True(bounds.LowerRight.NearlyEquals(new Vector2D(10, 4), 1e-9));

        var p = new Vector2D(3, -7);
        Assert.True((xf.Inverse() * (xf * p)).NearlyEquals(p, 1e-9));
        var zoom = new Transform2D(2, 0, 0, 3, new Vector2D(1, 1));
        // Applying the product zoom * xf must equal applying xf first and then zoom.
        Assert.True(((zoom * xf) * p).NearlyEquals(zoom * (xf * p), 1e-9));
        // MapVector rotates without the (10, 0) shift, so (1, 0) turns into (0, 1).
        Assert.True(xf.MapVector(new Vector2D(1, 0)).NearlyEquals(new Vector2D(0, 1), 1e-9));
    }

    // The angle selector folds differences of angles into one turn before comparing them.
    [Fact]
    public void NormalizedFoldsAnglesIntoOneTurn()
    {
        // 10 - 100 = -90 degrees folds to 270; 405 folds to 45; the negated 30 is compared
        // unfolded as -30, below 0.
        Assert.Equal(270, (Angle.FromDegrees(10) - Angle.FromDegrees(100)).Normalized().ToDegrees(), 9);
        Assert.Equal(45, Angle.FromDegrees(405).Normalized().ToDegrees(), 9);
        Assert.True(-Angle.FromDegrees(30) < Angle.FromDegrees(0));
    }

    [Fact]
    public void MoveToFitInsideOfShiftsThroughTheTransform()
    {
        // The small box lives in a space rotated by 180 degrees about the origin.
        var outerFromBox = new Transform2D(Angle.FromDegrees(180), 1, new Vector2D());
        var box = new Box(-12, 2, 4, 4);
        // Turned by 180 degrees the box covers x 8 to 12 and y -6 to -2; fitting it into 0 to 10
        // shifts it by -2 and +6, so it ends at x 6 to 10 and y 0 to 4.
        box.MoveToFitInsideOf(new Box(0, 0, 10, 10), outerFromBox);
        Box inOuter = box.BoundingBox(outerFromBox);
        Assert.True(inOuter.UpperLeft.NearlyEquals(new Vector2D(6, 0), 1e-9));
    }

    [Fact]
    public void LineClipsToTheBoxOrMissesIt()
    {
        // The horizontal line at y = 5 crosses the box from (0, 5) to (10, 5); the one at y = 20
        // misses it and gives NaN coordinates.
        LineSegment s = new Line(new Vector2D(0, 5), Angle.FromDegrees(0)).Clip(new Box(0, 0, 10, 10));
        Assert.True(s.Start.NearlyEquals(new Vector2D(0, 5), 1e-9) && s.End.NearlyEquals(new Vector2D(10, 5), 1e-9));
        LineSegment miss = new Line(new Vector2D(0, 20), Angle.FromDegrees(0)).Clip(new Box(0, 0, 10, 10));
        Assert.True(double.IsNaN(miss.Start.X));
    }

    [Fact]
    public void DistanceFromMeasuresToTheNearestPointOfTheSegment()
    {
        var s = new LineSegment(new Vector2D(0, 0), new Vector2D(10, 0));
        // (4, 3) projects inside the segment, giving 3; (13, 4) and (-3, -4) lie past an end,
        // giving the 3-4-5 distance from (10, 0) or (0, 0); a zero-length segment measures from
        // its single point.
        Assert.Equal(3, s.DistanceFrom(new Vector2D(4, 3)), 9);
        Assert.Equal(5, s.DistanceFrom(new Vector2D(13, 4)), 9);
        Assert.Equal(5, s.DistanceFrom(new Vector2D(-3, -4)), 9);
        Assert.Equal(5, new LineSegment(new Vector2D(1, 1), new Vector2D(1, 1)).DistanceFrom(new Vector2D(4, 5)), 9);
    }
}
