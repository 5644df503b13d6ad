/*
 * Represents a serializable, sensor-backed gadget that locates a trained contour pattern and
 * reports its X, Y and rotation through meters. Each setting setter pushes its new value to the
 * local sensor and to SensorX when they differ. Download repeats these pushes for a whole sensor,
 * and Upload reads the values back. Results arrive through UpdateResult, which caches a
 * PfContourPositionDetectorResult. That cached result drives the meter properties, ContourPoints,
 * drawing and result hit-testing. Until a result arrives, each of those falls back to zero, null
 * or the gadget centre.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.Utilities;
using Cognex.Windows.Forms;
using Cognex.VS03Shared;
using Cognex.VS03.Properties;

namespace Cognex.VS03
{
	[Serializable()]
	public sealed class PfContourPositionDetector : PfContourDetector
	{
		/// <summary>
		/// Cached found flag, updated from each result; the setter raises a change notification
		/// only on a real change.
		/// </summary>
		private bool found_ = false;
		/// <summary>
		/// Cursor and icon are static, so they are loaded once on first use and shared by every
		/// instance.
		/// </summary>
		static private Cursor placementCursor_ = null;
		static private Image image_ = null;

		/// <summary>
		/// Defaults: match threshold 70, analog match 60, and scoring on X, Y and rotation enabled.
		/// </summary>
		private int mt_ = 70;
		private float aom_ = 60;
		private bool sux_ = true, suy_ = true, sur_ = true;
		/// <summary>
		/// Not serialized, so a deserialized or cloned-from-file gadget has no result until
		/// UpdateResult runs; the meter getters then return 0.0.
		/// </summary>
		[NonSerialized]
		private PfContourPositionDetectorResult resultPosition_ = null;

		protected override string TypeName
		{
			get { return "PfContourPositionDetector"; }
		}

		public override Gadget Clone()
		{
			PfContourPositionDetector clone = (PfContourPositionDetector) base.Clone();
			return clone;
		}

		public int MatchThreshold
		{
			get { return mt_; }
			set
			{
				// Skipping equal values avoids redundant RPC round trips and a spurious document
				// change.
				if (value != mt_)
				{
					mt_ = value;
					// The local sensor always gets the value; SensorX is updated too only when it
					// is a different sensor, so one sensor is never sent the value twice.
					LocalSensor.Rpc.SetPfContourDetectorMatchThreshold(Id, mt_);
					if (SensorX != LocalSensor)
						SensorX.Rpc.SetPfContourDetectorMatchThreshold(Id, mt_);
					// Threshold changes mark the document changed in Edit mode, whereas the
					// scoring flags below use Input mode.
					Document.GadgetChanged(DocumentRunMode.Edit, true);
					OnPropertyChanged("MatchThreshold");
				}
			}
		}

		public float AnalogOutMatch
		{
			get { return aom_; }
			set
			{
				// Not sent to any sensor; UpdateResult overwrites it with each result's match
				// score.
				aom_ = value;
				OnPropertyChanged("AnalogOutMatch");
			}
		}

		public bool ScoreUsingX
		{
			get { return sux_; }
			set
			{
				if (value != sux_)
				{
					sux_ = value;
					LocalSensor.Rpc.SetPfContourDetectorScoreUsingX(Id, sux_);
					if (SensorX != LocalSensor)
						SensorX.Rpc.SetPfContourDetectorScoreUsingX(Id, sux_);
					Document.GadgetChanged(DocumentRunMode.Input, true);
					OnPropertyChanged("ScoreUsingX");
				}
			}
		}

		public bool ScoreUsingY
		{
			get { return suy_; }
			set
			{
				if (value != suy_)
				{
					suy_ = value;
					LocalSensor.Rpc.SetPfContourDetectorScoreUsingY(Id, suy_);
					if (SensorX != LocalSensor)
						SensorX.Rpc.SetPfContourDetectorScoreUsingY(Id, suy_);
					Document.GadgetChanged(DocumentRunMode.Input, true);
					OnPropertyChanged("ScoreUsingY");
				}
			}
		}

		public bool ScoreUsingRotation
		{
			get { return sur_; }
			set
			{
				if (value != sur_)
				{
					sur_ = value;
					LocalSensor.Rpc.SetPfContourDetectorScoreUsingRotation(Id, sur_);
					if (SensorX != LocalSensor)
						SensorX.Rpc.SetPfContourDetectorScoreUsingRotation(Id, sur_);
					Document.GadgetChanged(DocumentRunMode.Input, true);
					OnPropertyChanged("ScoreUsingRotation");
				}
			}
		}

		public double MeterXMin
		{
			get { return resultPosition_ == null ? 0.0 : resultPosition_.MeterXMin; }
		}
		public double MeterYMin
		{
			get { return resultPosition_ == null ? 0.0 : resultPosition_.MeterYMin; }
		}
		public double MeterXMax
		{
			get { return resultPosition_ == null ? 0.0 : resultPosition_.MeterXMax; }
		}
		public double MeterYMax
		{
			get { return resultPosition_ == null ? 0.0 : resultPosition_.MeterYMax; }
		}
		public double MeterRotation
		{
			get { return resultPosition_ == null ? 0.0 : resultPosition_.MeterRot; }
		}

		public bool Found
		{
			get { return found_; }
			set
			{
				if (found_ != value)
				{
					found_ = value;
					OnPropertyChanged("Found");
				}
			}
		}

		protected override PfContourDetectorResult GetResult()
		{
			return resultPosition_;
		}

		#region static add capability
		public override string PlacementStart(Display display)
		{
			display.Cursor = PlacementCursor;
			return Resources.CreateSensorInstructions;
		}

		static private Cursor PlacementCursor
		{
			get
			{
				if (placementCursor_ == null)
					placementCursor_ = Utility.LoadColorCursor(Resources.Pattern2PosCursor);
				return placementCursor_;
			}
		}

		public override Control CreateEditor(Display display, UndoBuffer<Document> undoBuffer)
		{
			return new PfContourPositionEditor(this, undoBuffer);
		}

		public override string NameRoot
		{
			get { return Resources.ContourPositionName; }
		}

		public override Image Image
		{
			get
			{
				if (image_ == null)
					image_ = Resources.Pattern2PosImage;
				return image_;
			}
		}
		#endregion
		#region Drawing/HitTesting code
		protected override void Draw(Graphics graphics, Display display, Object hitInfo)
		{
			// Contour points are drawn only when the pattern was found inside the image bounds;
			// regions, decoration and the thermometer are drawn every time.
			if (!OutOfBounds && IsFound)
				DrawPoints(graphics, display, ContourPoints, Pass);

			DrawSearchRegion(graphics, display);
			DrawTrainRegion(graphics, display);
			DrawTrainable(graphics, display);
			DrawResultDecoration(graphics, display, IsFound, IsFound, true, InteriorBrush);
			double rescaleHi = 0.0, rescaleLo = 0.0, rescaleRotation = 0.0;
			// Converts the rotation limits and current rotation into the 0–100 scale the
			// thermometer uses.
			RescaleAngleData(ref rescaleHi, ref rescaleLo, ref rescaleRotation);

			DrawThermometer(graphics, display, true, MeterXMin, MeterXMax, MeterYMin, MeterYMax, rescaleHi, rescaleLo, rescaleRotation,
							ScoreUsingX, ScoreUsingY, ScoreUsingRotation, resultPosition_);

			// Don't update animation if we are not selected
			if (display.SelectedShapes.Contains(this))
				UpdateAnimationString(SelectInfo);
		}

		private void RescaleAngleData(ref double thrHi, ref double thrLo, ref double rotation)
		{
			// Pads the allowed rotation range by 5 degrees on each side so the limit marks sit
			// inside the meter. For min -10 and max 10 the scale runs from -15 to 15, giving thrHi
			// 83, thrLo 17, and a rotation of 0 reads 50.
			double low = Rotation.min - 5.0, high = Rotation.max + 5.0;
			thrHi = Math.Round(100.0 * (Rotation.max - low) / (high - low));
			thrLo = Math.Round(100.0 * (Rotation.min - low) / (high - low));
			rotation = Math.Round(100.0 * (MeterRotation - low) / (high - low));
		}

		protected override Size MaxSize
		{
			// Wider images cap the pattern at 512x480; for example a 640-wide image gives 512x480,
			// while a 320x240 image gives 320x240.
			get { return LocalSensor.ImageSize.Width > 512 ? new Size(512, 480) : new Size(LocalSensor.ImageSize.Width, LocalSensor.ImageSize.Height); }
		}

		protected override Size MinSize
		{
			get { return new Size(12, 12); }
		}

		protected override Size MaxSearchSize
		{
			get
			{
				int width = LocalSensor.ImageSize.Width;
				int height = LocalSensor.ImageSize.Height;
				// The search region may be as large as the image diagonal in both directions. For
				// example, 640x480 gives 800x800.
				int hypotenuse = (int)Math.Sqrt(width * width + height * height);
				return new Size(hypotenuse, hypotenuse);
			}
		}

		protected override Size MinSearchSize
		{
			get { return new Size(3, 3); }
		}

		protected override ShapeHitInfo HitTest(Vector2D point, Display display)
		{
			ShapeHitInfo result = null;
			ShapeHitInfo hit;

			// When selected, the train and search regions are hit-tested; otherwise only the
			// result box is, and SelectHit keeps the better of the candidate hits.
			if (display.SelectedShapes.Contains(this))
			{
				// Our selected shapes are our search region and our inner regions, so we
				// will test for these in this scenario.
				hit = HitTest_TrainedPatternRegion(point, display);
				result = SelectHit(result, hit);

				hit = HitTest_SearchRegion(point, display);
				result = SelectHit(result, hit);
			}
			else
			{
				// Our result is not a selected shape, so test our result for hits.
				hit = HitTest_Result(point, display);
				result = SelectHit(result, hit);
			}

			return result;
		}

		private ShapeHitInfo HitTest_Result(Vector2D point, Display display)
		{
			Transform2D imageToDisplay = display.ImageToDisplay;
			Transform2D at = null;

			// Get the angle in display coordinates
			Angle angle;

			// A found result is placed at its reported position and rotation; otherwise the box is
			// drawn unrotated at the clamped gadget centre.
			if (IsFound)
			{
				angle = Angle.FromDegrees(resultPosition_.Rotation);
				at = imageToDisplay * new Transform2D(angle, 1.0, resultPosition_.Position);
			}
			else
			{
				angle = Angle.FromDegrees(0); // No rotation match
				at = imageToDisplay * new Transform2D(angle, 1.0, ClampedGadgetCenter);
			}

			// Half-size corners of a RectangleSize box centred on the origin are mapped through
			// the result transform into display coordinates.
			Vector2D size = 0.5 * new Vector2D(RectangleSize.Width, RectangleSize.Height);
			Vector2D hub = at.MapPoint(-size);
			Vector2D squ = at.MapPoint(size);
			Vector2D sql = at.MapPoint(new Vector2D(-size.X, size.Y));
			Vector2D sqr = at.MapPoint(new Vector2D(size.X, -size.Y));
			// The hit distance is the minimum over the four box edges plus the two midlines that
			// form the centre cross.
			double d = double.MaxValue;
			LineSegment l = new LineSegment(hub, sqr);
			d = XMath.Min(d, l.DistanceFrom(point));
			l = new LineSegment(sqr, squ);
			d = XMath.Min(d, l.DistanceFrom(point));
			l = new LineSegment(squ, sql);
			d = XMath.Min(d, l.DistanceFrom(point));
			l = new LineSegment(sql, hub);
			d = XMath.Min(d, l.DistanceFrom(point));
			Vector2D start = 0.5 * (hub + sqr);
			Vector2D end = 0.5 * (sql + squ);
			l = new LineSegment(start, end);
			d = XMath.Min(d, l.DistanceFrom(point));
			start = 0.5 * (hub + sql);
			end = 0.5 * (sqr + squ);
			l = new LineSegment(start, end);
			d = XMath.Min(d, l.DistanceFrom(point));
			return new ShapeHitInfo(d, RegionHit.ResultPerimeter);
		}

		public override Vector2D[] ContourPoints
		{
			get
			{
				// Returns null before training or before any result arrives, so callers must
				// handle a missing point list.
				if (!IsTrained || resultPosition_ == null)
					return null;
				return resultPosition_.ContourPoints;
			}
		}
		#endregion

		#region internal (use and rpc) methods
		internal override void UpdateResult(DetectorResult detectorResult)
		{
			// Expects a PfContourPositionDetectorResult; its found flag and match score are copied
			// into observable properties, and NewResults flags fresh data.
			UpdateBaseResult(detectorResult);
			PfContourPositionDetectorResult newResult = detectorResult as PfContourPositionDetectorResult;
			resultPosition_ = newResult;
			Found = newResult.Found;
			AnalogOutMatch = newResult.MatchScore;
			NewResults = true;
		}

		internal override void Download(Sensor sensor)
		{
			base.Download(sensor);
			// Pushes all four settings after the base download so the sensor matches this gadget's
			// state.
			sensor.Rpc.SetPfContourDetectorMatchThreshold(Id, mt_);
			sensor.Rpc.SetPfContourDetectorScoreUsingX(Id, sux_);
			sensor.Rpc.SetPfContourDetectorScoreUsingY(Id, suy_);
			sensor.Rpc.SetPfContourDetectorScoreUsingRotation(Id, sur_);
		}

		internal override void Upload(Sensor sensor)
		{
			base.Upload(sensor);
			// Writes the fields directly rather than through the setters, so no RPC is echoed back
			// and no document change is recorded; a change notification is still raised for each
			// value.
			mt_ = sensor.Rpc.GetPfContourDetectorMatchThreshold(Id);
			OnPropertyChanged("MatchThreshold");
			sux_ = sensor.Rpc.GetPfContourDetectorScoreUsingX(Id);
			OnPropertyChanged("ScoreUsingX");
			suy_ = sensor.Rpc.GetPfContourDetectorScoreUsingY(Id);
			OnPropertyChanged("ScoreUsingY");
			sur_ = sensor.Rpc.GetPfContourDetectorScoreUsingRotation(Id);
			OnPropertyChanged("ScoreUsingRotation");
		}
		#endregion
	}
}
