/*
 * The half of SimulatorSensor that drives the native engine: its XML calls, a run of the job, and
 * the vision helpers the editors call while a shape is dragged. The engine behind it is the plain
 * stand-in of stubs/DriverInterface: the helpers hand on to it and find nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using DriverInterface;
using Cognex.Mathematics;
using Cognex.Utilities;

namespace
Cognex.VS03 {
public partial class
SimulatorSensor
{
	/// <summary>
	/// Engine handle that SendAndReceive and Run go through; it stays null until
	/// InitSimulatorSensor has run, so both calls need that method to be called first or they throw
	/// NullReferenceException.
	/// </summary>
	Engine engine_;

	/// <summary>The result class each gadget type's run result is read into.</summary>
	static readonly Dictionary<string, Type> resultTypes_ = new Dictionary<string, Type> {
		{ "BrightDetector", typeof(DetectorResult) }, { "ContrastDetector", typeof(DetectorResult) },
		{ "TemplateDetector", typeof(DetectorResult) }, { "RsiPatternDetector", typeof(DetectorResult) },
		{ "WidthDetector", typeof(LengthDetectorResult) }, { "HeightDetector", typeof(LengthDetectorResult) },
		{ "EdgePositionDetector", typeof(EdgePositionResult) }, { "EdgePresenceDetector", typeof(EdgeResult) },
		{ "CircleDetector", typeof(CircleDetectorResult) }, { "AreaPositionDetector", typeof(AreaPositionDetectorResult) },
		{ "RsiPatternPositionDetector", typeof(RsiPatternPositionDetectorResult) }, { "ColorDetector", typeof(ColorDetectorResult) },
		{ "PfContourDetector", typeof(PfContourDetectorResult) }, { "PfContourPositionDetector", typeof(PfContourPositionDetectorResult) },
		{ "PartFinder", typeof(PartFinderResult) }, { "PfContourPartFinder", typeof(PfContourPartFinderResult) } };

	/// <summary>
	/// Gets the engine from the native checker simulator held in checkerSim_, so checkerSim_ must
	/// already exist when this is called.
	/// </summary>
	unsafe void
	InitSimulatorSensor()
	{
		engine_ = NativeMethods.GetEngine(checkerSim_);
	}

	/// <summary>
	/// Deletes both native simulator objects and then nulls the pointers, so later code in this
	/// class sees null instead of freed memory.
	/// </summary>
	unsafe void
	ReleaseNative()
	{
		NativeMethods.Delete(checkerSim_);
		NativeMethods.Delete(sensorSim_);
		checkerSim_ = null;
		sensorSim_ = null;
	}

	/// <summary>
	/// Runs the Dispose(false) path when the object is collected without having been disposed.
	/// </summary>
	~SimulatorSensor()
	{
		Dispose(false);
	}

	/// <summary>
	/// Hands the message ID and payload to the engine and returns its reply bytes as they are.
	/// </summary>
	public byte[]
	SendAndReceive(int messageID, byte[] bytes)
	{
		return engine_.SendAndReceive(messageID, bytes);
	}

	/// <summary>
	/// Runs the job on the image: the part finder's result and one result per detector, each of
	/// the class its detector reads.
	/// </summary>
	public DocumentRunResult
	Run(ImageWrapper image, bool snap)
	{
		// One count, taken from the image's width and height, sizes every list of found features
		// in this run's results.
		int found = NativeMethods.Find(image.Width, image.Height);
		DocumentRunResult result = new DocumentRunResult();
		List<DetectorResult> detectors = new List<DetectorResult>();
		// Each child element of the engine's reply to "<Run/>" is one result, and its local name
		// picks the class from resultTypes_; a name missing from the table throws
		// KeyNotFoundException.
		foreach (XElement e in XElement.Parse(engine_.Call("<Run/>")).Elements()) {
			// Every class in resultTypes_ needs a public parameterless constructor and must be an
			// XmlSerializable, or this line throws.
			XmlSerializable r = (XmlSerializable)Activator.CreateInstance(resultTypes_[e.Name.LocalName]);
			r.ReadXml(e.CreateReader());
			// Arrays that ReadXml set are kept; only array fields still null get the found count.
			Fill(r, found);
			// If the reply holds more than one part finder result, the last one wins. Every other
			// class must be a DetectorResult, or the cast throws InvalidCastException.
			if (r is PartFinderResult)
				result.PartFindingSensor = (PartFinderResult)r;
			else
				detectors.Add((DetectorResult)r);
		}
		// Detectors keep the order their elements had in the engine's reply.
		result.Detectors = detectors.ToArray();
		return result;
	}

	/// <summary>Gives each list of found features as many entries as the engine found.</summary>
	static T
	Fill<T>(T result, int found)
	{
		// Reflection covers public fields only, not properties, and replaces an array only where
		// it is null. For example, with found = 3, a null array field becomes a new three-element
		// array of default values. A negative count makes Array.CreateInstance throw.
		foreach (FieldInfo f in result.GetType().GetFields())
			if (f.FieldType.IsArray && f.GetValue(result) == null)
				f.SetValue(result, Array.CreateInstance(f.FieldType.GetElementType(), found));
		return result;
	}

	/// <summary>
	/// The vision helpers below each return Find of their own result type, so the size of their
	/// feature lists comes from NativeMethods.Find on the image's width and height.
	/// </summary>
	static T
	Find<T>(GrayImage image) where T : new()
	{
		return Fill(new T(), NativeMethods.Find(image.Width, image.Height));
	}

	public static CircleDetectorRunResult
	CircleDetectorRun(GrayImage image, Vector2D centre, double innerDiameter, double outerDiameter, int sensitivity,
		bool isLightCircle, int edgeSelectionMode, double expectedPosition1, double expectedPosition2, int threshold, int thresholdHigh)
	{
		return Find<CircleDetectorRunResult>(image);
	}

	public static CircleDetectorNearestCircle
	CircleDetectorFindNearestCircle(GrayImage image, Vector2D centre, double innerDiameter, double outerDiameter, int sensitivity, Vector2D point)
	{
		return Find<CircleDetectorNearestCircle>(image);
	}

	public static CircleDetectorAllCircles
	CircleDetectorFindAllCircles(GrayImage image, Vector2D centre, double innerDiameter, double outerDiameter, int sensitivity)
	{
		return Find<CircleDetectorAllCircles>(image);
	}

	public static EdgePositionResult
	EdgePositionDetectorRun(GrayImage image, Vector2D centre, Angle angle, Vector2D upperLeft, Vector2D lowerRight,
		int angleThresholdLower, int angleThresholdUpper, Vector2D idealEdgeCentre, int polarity, int sensitivity,
		int edgeSelectionMode, bool allowRotation, bool usePosition, bool useAngle, bool invertOutput)
	{
		return Find<EdgePositionResult>(image);
	}

	public static EdgeDetectorAllEdges
	EdgePositionDetectorFindAllEdges(GrayImage image, Vector2D centre, int angle, Vector2D upperLeft, Vector2D lowerRight,
		int sensitivity, int polarity, bool allowRotation, int angleLow, int angleHigh)
	{
		return Find<EdgeDetectorAllEdges>(image);
	}

	public static EdgeResult
	EdgePresenceDetectorRun(GrayImage image, Vector2D centre, Angle angle, Vector2D upperLeft, Vector2D lowerRight,
		int polarity, int sensitivity, bool allowRotation, int angleLow, int angleHigh, int threshold, int thresholdHigh, bool invertOutput)
	{
		return Find<EdgeResult>(image);
	}

	public static EdgeDetectorAllEdges
	EdgePresenceDetectorFindAllEdges(GrayImage image, Vector2D centre, int angle, Vector2D upperLeft, Vector2D lowerRight,
		int sensitivity, int polarity, bool allowRotation, int angleLow, int angleHigh)
	{
		return Find<EdgeDetectorAllEdges>(image);
	}

	public static AreaPositionDetectorResult
	FindAreaPosition(GrayImage image, Vector2D centre, Vector2D size, Vector2D featureSize, double minMatchScore,
		double matchArea, double matchElongation, bool checkHorizontal, bool checkVertical, bool autoSegment,
		double objectThreshold, int blobColor, int threshold, bool clipToBounds, bool invertOutput)
	{
		return Find<AreaPositionDetectorResult>(image);
	}

	public static LengthDetectorRunResult
	LengthDetectorRun(GrayImage image, Vector2D centre, Angle angle, Vector2D upperLeft, Vector2D lowerRight,
		int edgeSelectionMode, double expectedPosition1, double expectedPosition2, bool isLightToDark1, bool isLightToDark2,
		int sensitivity, int threshold, int thresholdHigh)
	{
		return Find<LengthDetectorRunResult>(image);
	}

	public static LengthDetectorNearestEdge
	LengthDetectorFindNearestEdge(GrayImage image, Vector2D centre, Angle angle, Vector2D upperLeft, Vector2D lowerRight,
		int sensitivity, double position)
	{
		return Find<LengthDetectorNearestEdge>(image);
	}

	public static double[]
	LengthDetectorFindAllEdges(GrayImage image, Vector2D centre, double angle, Vector2D upperLeft, Vector2D lowerRight, int sensitivity)
	{
		// The result is itself the array here, so Fill is not used: it is created with the found
		// count and every entry is left at 0.0.
		return new double[NativeMethods.Find(image.Width, image.Height)];
	}
}
}
