/*
 * Plain field holders for inspection outcomes, with no logic of their own. PartFinderResult and
 * DetectorResult are the two serializable bases, and most detector kinds extend DetectorResult
 * with their own found flag, geometry and scores. DocumentRunResult ties one run together: one
 * part-finder result plus an array typed as the DetectorResult base, so each element can hold any
 * subclass declared here. The Run, Nearest and All classes do not derive from XmlSerializable.
 */
using Cognex.Mathematics;
using Cognex.Utilities;

namespace
Cognex.VS03 {
public class
PartFinderResult :
	XmlSerializable
{
    public bool				Pass;
    public int				AnalogOut;
    public bool				Found; /* We can find a location but still fail the test */
    public Vector2D		    Position;
    public double				Rotation;
    public double				Time;
};

/// <summary>
/// Adds a contour match score and contour points to a part-finder result; MatchScore is an integer
/// here but a double in AreaPositionDetectorResult.
/// </summary>
public class
PfContourPartFinderResult : PartFinderResult
{
    public int				MatchScore;
    public Vector2D[]				ContourPoints;
};


public class
DetectorResult :
    XmlSerializable
{
	public string				Name;
    public bool				Pass;
    public int				AnalogOut;
	public bool				OutOfBounds;
    public Vector2D				Center;
    public double				Time;
    public double				Angle;
};

public class
LengthDetectorResult: DetectorResult
{
	public bool				Found;
	public double				Position1;
	public double				Position2;
};

/// <summary>
/// Carries the same found, pass, bounds, analog and two position values as LengthDetectorResult
/// under Is-prefixed names, but without the name, centre, time and angle of the base.
/// </summary>
public class
LengthDetectorRunResult
{
	public bool				IsOutOfBounds;
	public int				AnalogOut;
	public bool				IsPass;
	public bool				IsFound;
	public double				Position1;
	public double				Position2;
};

public class
LengthDetectorNearestEdge
{
	public bool				Found;
	public bool				LightToDark;
	public double				Position;
};

public class
EdgeResult :
	DetectorResult
{
	public bool				Found;
	public Vector2D			FoundCentre;
	public int				FoundAngle;
};

/// <summary>
/// Adds separate pass flags and analog outputs for X and for angle, alongside the single Pass and
/// AnalogOut inherited from DetectorResult.
/// </summary>
public class
EdgePositionResult : EdgeResult
{
	public bool				XPass;
	public bool				ThetaPass;
	public int				AnalogOutX;
	public int				AnalogOutTheta;
};

public class
EdgeDetectorAllEdges
{
	public Vector2D[]			Centres;
	public int[]				Angles;
	public bool[]				LightToDarks;
};

public class
CircleDetectorResult :
	DetectorResult
{
	public bool				IsFound;
	public Vector2D			FoundCentre;
	public double				FoundDiameter;
	public Vector2D[]			FoundPoints;
 	public Transform2D[]			Calipers;
};

public class
CircleDetectorNearestCircle
{
	public bool				Found;
 	public Vector2D			Centre;
	public double				Diameter;
	public bool				IsLightCircle;
};

public class
CircleDetectorRunResult
{
	public bool				IsOutOfBounds;
	public int				AnalogOut;
	public bool				IsPass;
	public bool				IsFound;
	public Vector2D			FoundCentre;
	public double				FoundDiameter;
};

// all the circles
public class
CircleDetectorAllCircles
{
   public Vector2D[]			Centres;
	public double[]				Diameters;
};

public class
BoundaryDetectorResult: DetectorResult
{
   	public bool				IsFound;
    	public Vector2D[]			MatchedEdges;
	public Vector2D[]			MissingEdges;
	public Vector2D[]			ExtraEdges;
   	public double				clutter;
   	public double				coverage;
};

public class
AreaPositionDetectorResult: DetectorResult
{
    /// <summary>
    /// These three fields hide the inherited DetectorResult fields of the same names. Code that
    /// reads this object through a DetectorResult reference, such as an entry of
    /// DocumentRunResult.Detectors, sees the base values and not these.
    /// </summary>
    public bool				OutOfBounds;
    public bool				Pass;
    public int					AnalogOut;
    public bool				Found;
    public double				MatchScore;
    public double				ObjectThreshold;
    public double				LeftExtreme;
    public double				RightExtreme;
    public double				TopExtreme;
    public double				BottomExtreme;
    public Vector2D[]				FoundEdges;
};

public class
RsiPatternPositionDetectorResult : DetectorResult
{
    	public bool				Found;
    	public Vector2D				Position;
    	public double				Rotation;
    	public int				MatchScore;
    	public double				MeterXMin;
    	public double				MeterYMin;
    	public double				MeterXMax;
    	public double				MeterYMax;
    	public double				MeterRot;
};

public class
ColorDetectorResult : DetectorResult
{
	public IMask LastRunResultMask;
};

public class
PfContourDetectorResult : DetectorResult
{
    	public bool				Found;
   	public Vector2D				Position;
    	public double				Rotation;
    	public int				MatchScore;
    	public Vector2D[]				ContourPoints;
};

/// <summary>
/// Adds the Meter minimum, maximum and rotation values, the same set that
/// RsiPatternPositionDetectorResult carries.
/// </summary>
public class
PfContourPositionDetectorResult : PfContourDetectorResult
{
    	public double				MeterXMin;
    	public double				MeterYMin;
    	public double				MeterXMax;
    	public double				MeterYMax;
    	public double				MeterRot;
};

public class
DocumentRunResult :
	XmlSerializable
{
	public double				Time;
	public PartFinderResult		PartFindingSensor;
	public DetectorResult[]		Detectors;
}
}
