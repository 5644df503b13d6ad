/*
 * Models an edge-position inspection tool that searches a rotated box on a gray image for one edge
 * and reports its offset and angle as analog outputs checked against lower and upper limits. Every
 * setting change is pushed to the local sensor and, when it is a different sensor, to SensorX.
 * Values the sensor derives, such as the position region, the limits and the search region, are
 * read back afterwards. Mouse work runs in three stages: HitTest classifies the point, Animate
 * re-runs the simulated detector on each move to paint a preview without committing, and DragStop
 * commits the new centre, size, angle or edge hint and then re-finds the edge.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.Serialization;

using Cognex.VS03Shared;
using Cognex.Utilities;
using Cognex.Windows.Forms;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;

namespace Cognex.VS03
{
	[Serializable]
	public class EdgePositionDetector:EdgeDetector
	{
		#region Members

		private SingleEdgeSelectionModeEnum edgeSelectionMode_;
		/// <summary>
		/// Expected edge location in the search box's own coordinates: Draw places it through the
		/// box transform, and box drags keep it fixed in the image by subtracting the box's
		/// movement along its x axis.
		/// </summary>
		private Vector2D edgeCentre_ = new Vector2D(0, 0);
		private bool usePosition_;
		private bool useAngle_;

		/// <summary>
		/// Kept in search-region coordinates and always centred on the origin once the
		/// PositionRegion setter has run; its placement in the image comes from Centre and Angle.
		/// </summary>
		private Box positionRegion_;
		/// <summary>
		/// Position limits in analog units; they have no setter and are only read back from a
		/// sensor after the region or search region changes.
		/// </summary>
		private int positionThresholdLower_;
		private	int	positionThresholdUpper_;

		/// <summary>
		/// Latest analog outputs for offset and angle, filled by UpdateResult or by the live
		/// preview in Animate.
		/// </summary>
		private int analogOutX_;
		private int analogOutTheta_;
		private bool posPass_;
		private bool thetaPass_;
		
		/// <summary>
		/// Angle limits are held in analog units, not degrees; AnalogToDegrees converts them for
		/// drawing.
		/// </summary>
		private int angleThresholdLower_;
		private int angleThresholdUpper_;

		/// <summary>
		/// Shared by all instances and loaded once, on first use, by PlacementCursor.
		/// </summary>
		private static Cursor placementCursor_ = null;

		/// <summary>
		/// Not serialized, so the field initializer does not run when an instance is deserialized;
		/// Init recreates it.
		/// </summary>
		[NonSerialized]
		private	FancyMiterGraphic miterGraphic_ = new FancyMiterGraphic();
		/// <summary>
		/// While true, the ordinary Draw override paints nothing, so Animate's preview is the only
		/// drawing of this tool during a move, resize or rotate drag.
		/// </summary>
		[NonSerialized]private bool animatingDrag_ = false;
		/// <summary>
		/// Set during an edge (interior) drag so that Draw uses the dashed blade style; DragStop
		/// and DragCancel clear it together with animatingDrag_.
		/// </summary>
		private bool animatingBlade_;

		/// <summary>
		/// Holds per-drag state for clipping box moves against the image; it is reset whenever a
		/// drag ends or is cancelled.
		/// </summary>
		private BoxKicker boxKicker = new BoxKicker();

		/// <summary>
		/// Runs after deserialization to rebuild the non-serialized graphic; without it, Draw would
		/// dereference a null miterGraphic_ when setting its geometry.
		/// </summary>
		[OnDeserialized]
		private void Init(StreamingContext sc)
		{
			miterGraphic_ = new FancyMiterGraphic();
		}

		public override string NameRoot
		{
			get
			{
				return Properties.Resources.EdgePositionName;
			}
		}

		static Image image_;
		public override Image Image
		{
			get { return image_ ?? (image_ = Properties.Resources.EdgePositionImage); }
		}

		public override string RemoteTypeName
		{
			get { return "EdgePositionDetector"; }
		}
		#endregion

		#region Helper functions

		/// <summary>
		/// Runs the full simulated detection with the current pose, region, limits and options,
		/// passing idealEdgeCenter as the expected edge position. It stores the found centre
		/// through EdgeCentre, so the sensors receive it. Callers use it after any change that may
		/// alter which edge is found; passing the current EdgeCentre re-anchors on the same edge.
		/// </summary>
		private void resetEdgeCentre(Display display, Vector2D idealEdgeCenter)
		{
			EdgePositionResult res = SimulatorSensor.EdgePositionDetectorRun(
				(GrayImage)display.Image,
				Centre,
				Angle,
				PositionRegion.UpperLeft,
				PositionRegion.LowerRight,
				AngleThresholdLower,
				AngleThresholdUpper,
				idealEdgeCenter,
				(int)Polarity,
				Sensitivity,
				(int)EdgeSelectionMode,
				AllowRotation,
				UsePosition,
				UseAngle,
				InvertOutput);

			EdgeCentre = res.FoundCentre;
		}

		#endregion

		#region Accessors

		public SingleEdgeSelectionModeEnum EdgeSelectionMode
		{
			get { return edgeSelectionMode_; }
			// Acts only on an actual change. It updates the local sensor, then SensorX when that
			// is a different sensor, marks the document changed in edit mode and raises the
			// notification. The other setters below follow the same pattern.
			set
			{
				if (edgeSelectionMode_ != value)
				{
					edgeSelectionMode_ = value;

					LocalSensor.Rpc.SetEdgePositionDetectorEdgeSelectionMode(Id, edgeSelectionMode_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetEdgePositionDetectorEdgeSelectionMode(Id, edgeSelectionMode_);
					}

					Document.GadgetChanged(DocumentRunMode.Edit, false);
					OnPropertyChanged("EdgeSelectionMode");
				}
			}
		}

		/// <summary>
		/// Changing which edge is chosen can change the found edge, so detection is re-run with the
		/// present edge centre as the hint.
		/// </summary>
		public void setEdgeSelectionMode(SingleEdgeSelectionModeEnum edgeSelectionMode, Display display)
		{
			EdgeSelectionMode = edgeSelectionMode;
			resetEdgeCentre(display, EdgeCentre);
		}

		public Vector2D EdgeCentre
		{
			get
			{
				return edgeCentre_;
			}
			set
			{
				if (edgeCentre_ != value)
				{
					edgeCentre_ = value;

					LocalSensor.Rpc.SetEdgePositionDetectorEdgeCenter(Id, edgeCentre_);
					if(SensorX != LocalSensor)
					{
						SensorX.Rpc.SetEdgePositionDetectorEdgeCenter(Id, edgeCentre_);
					}

					Document.GadgetChanged(DocumentRunMode.Edit, false);
					OnPropertyChanged("EdgeCentre");
				}
			}
		}

		public bool UsePosition
		{
			get
			{
				return usePosition_;
			}
			set
			{
				if (usePosition_ != value)
				{
					usePosition_ = value;

					LocalSensor.Rpc.SetEdgePositionDetectorUsePosition(Id, usePosition_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetEdgePositionDetectorUsePosition(Id, usePosition_);
					}

					Document.GadgetChanged(DocumentRunMode.Edit, false);
					OnPropertyChanged("UsePosition");
				}
			}
		}

		public bool UseAngle
		{
			get
			{
				return useAngle_;
			}
			set
			{
				if (useAngle_ != value)
				{
					useAngle_ = value;

					LocalSensor.Rpc.SetEdgePositionDetectorUseAngle(Id, useAngle_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetEdgePositionDetectorUseAngle(Id, useAngle_);
					}

					Document.GadgetChanged(DocumentRunMode.Edit, false);
					OnPropertyChanged("UseAngle");
				}
			}
		}

		/// <summary>
		/// Allowing or forbidding rotation can change the found edge, so the edge is re-found
		/// afterwards, as in setEdgeSelectionMode.
		/// </summary>
		public void setAllowRotation(bool allowRotation, Display display)
		{
			AllowRotation = allowRotation;
			resetEdgeCentre(display, EdgeCentre);
		}

		public override Box SearchRegion
		{
			get
			{
				return base.SearchRegion;
			}
			// The sensor derives the position region and the position limits from the search
			// region, so they are read back from the local sensor after the base setter stores it.
			// The fields are set directly, so no notifications for them are raised here.
			set
			{
				base.SearchRegion = value;
				positionRegion_ = LocalSensor.Rpc.GetEdgePositionDetectorPositionRegion(Id);
				positionThresholdLower_ =LocalSensor.Rpc.GetEdgePositionDetectorPositionThresholdLow(Id);
				positionThresholdUpper_ =LocalSensor.Rpc.GetEdgePositionDetectorPositionThresholdHigh(Id);
			}
		}

		public Box PositionRegion
		{
			get
			{
				return positionRegion_;
			}
			// There is no change check. The stored box is always re-centred on the origin, and the
			// move of its centre goes into Centre instead, rotated by Angle into image axes.
			// Example: the old box is centred at (0,0), the new value at (10,0) and Angle is 0;
			// the box is stored around the origin and Centre moves 10 pixels right.
			set
			{
				double width = value.Width;
				double height = value.Height;

				Vector2D delta = value.Centre - positionRegion_.Centre;
				positionRegion_ = new Box(new Vector2D(-width / 2.0, -height / 2.0), new Vector2D(width / 2.0, height / 2.0));

				LocalSensor.Rpc.SetEdgePositionDetectorPositionRegion(Id, positionRegion_);
				if (SensorX != LocalSensor)
				{
					SensorX.Rpc.SetEdgePositionDetectorPositionRegion(Id, positionRegion_);
				}

				Centre += delta.Rotate(Angle);
				// Assigned to the field rather than SearchRegion, so the overridden setter above
				// is not re-entered; the sensor's derived values are then read back.
				searchRegion_ = LocalSensor.Rpc.GetEdgeDetectorSearchRegion(Id);
				positionThresholdLower_ =LocalSensor.Rpc.GetEdgePositionDetectorPositionThresholdLow(Id);
				positionThresholdUpper_ =LocalSensor.Rpc.GetEdgePositionDetectorPositionThresholdHigh(Id);

				Document.GadgetChanged(DocumentRunMode.Edit, false);
				OnPropertyChanged("SearchRegion");
			    OnPropertyChanged("ToolTipPositionScalingFactor");
				OnPropertyChanged("PositionThresholdLower");
				OnPropertyChanged("PositionThresholdUpper");
			}
		}

		/// <summary>
		/// Has no setter; the value is only refreshed from a sensor by SearchRegion, PositionRegion
		/// or Upload.
		/// </summary>
		public int PositionThresholdLower
		{
			get
			{
				return positionThresholdLower_;
			}
		}

		public int PositionThresholdUpper
		{
			get
			{
				return positionThresholdUpper_;
			}
		}
		
		/// <summary>
		/// Together with ToolTipThetaOffset this gives degrees = analog × 0.4 + (−20), the same
		/// mapping as AnalogToDegrees.
		/// </summary>
		public float ToolTipThetaScalingFactor
		{
			get
			{
				// Angle scaling factor
				return (float) (AnalogToAngleSF);
			}
		}

		public float ToolTipThetaOffset
		{
			get
			{
				// Angle offset
				return (float) (DegreesMin);
			}
		}

		/// <summary>
		/// The internal setter is written by UpdateResult and by the drag preview, and raises a
		/// notification only when the value changes.
		/// </summary>
		public int AnalogOutX
		{
			get { return analogOutX_; }
			internal set
			{
				if (analogOutX_ != value)
				{
					analogOutX_ = value;
					OnPropertyChanged("AnalogOutX");
				}
			}
		}

		public int AnalogOutTheta
		{
			get { return analogOutTheta_; }
			internal set
			{
				if (analogOutTheta_ != value)
				{
					analogOutTheta_ = value;
					OnPropertyChanged("AnalogOutTheta");
				}
			}
		}

		/// <summary>
		/// Converts the analog angle output to whole degrees. Example: an AnalogOutTheta of 60
		/// gives 60 × 0.4 − 20 = 4.
		/// </summary>
		public int DisplayedAnalogOutTheta
		{
			get
			{
				return XMath.IRound(AnalogToDegrees(AnalogOutTheta));
			}
		}

		private bool PosPass
		{
			get { return posPass_; }
			set { posPass_ = value; }
		}

		private bool ThetaPass
		{
			get { return thetaPass_; }
			set { thetaPass_ = value; }
		}

		#endregion

		#region Port I/O

		/// <summary>
		/// Pushes every tool-specific setting to the given sensor after the base settings. Position
		/// limits are not sent, since they are only read from sensors.
		/// </summary>
		internal override void Download(Sensor sensor)
		{
			base.Download(sensor);

			sensor.Rpc.SetEdgePositionDetectorEdgeSelectionMode(Id, EdgeSelectionMode);
			sensor.Rpc.SetEdgePositionDetectorPositionRegion(Id, PositionRegion);
			sensor.Rpc.SetEdgePositionDetectorAngleThresholdLow(Id, AngleThresholdLower);
			sensor.Rpc.SetEdgePositionDetectorAngleThresholdHigh(Id, AngleThresholdUpper);
			sensor.Rpc.SetEdgePositionDetectorUsePosition(Id, UsePosition);
			sensor.Rpc.SetEdgePositionDetectorUseAngle(Id, UseAngle);
			sensor.Rpc.SetEdgePositionDetectorEdgeCenter(Id, EdgeCentre);
		}

		/// <summary>
		/// Writes the backing fields directly instead of using the setters, so reading from a
		/// sensor does not send the values back out or raise change notifications.
		/// </summary>
		internal override void Upload(Sensor sensor)
		{
			base.Upload(sensor);

			edgeSelectionMode_ = sensor.Rpc.GetEdgePositionDetectorEdgeSelectionMode(Id);

			positionRegion_ = sensor.Rpc.GetEdgePositionDetectorPositionRegion(Id);
			positionThresholdLower_ =sensor.Rpc.GetEdgePositionDetectorPositionThresholdLow(Id);
			positionThresholdUpper_ =sensor.Rpc.GetEdgePositionDetectorPositionThresholdHigh(Id);

			angleThresholdLower_ = sensor.Rpc.GetEdgePositionDetectorAngleThresholdLow(Id);
			angleThresholdUpper_ = sensor.Rpc.GetEdgePositionDetectorAngleThresholdHigh(Id);
			
			usePosition_ = sensor.Rpc.GetEdgePositionDetectorUsePosition(Id);
			useAngle_ = sensor.Rpc.GetEdgePositionDetectorUseAngle(Id);

			edgeCentre_ = sensor.Rpc.GetEdgePositionDetectorEdgeCenter(Id);
		}

		/// <summary>
		/// Precondition: detectorResult must be an EdgePositionResult, because the cast result is
		/// used without a null check.
		/// </summary>
		internal override void UpdateResult(DetectorResult detectorResult)
		{
			base.UpdateResult(detectorResult);

			EdgePositionResult edgePositionResult = detectorResult as EdgePositionResult;
			AnalogOutX = edgePositionResult.AnalogOutX;
			AnalogOutTheta = edgePositionResult.AnalogOutTheta;
			PosPass = edgePositionResult.XPass;
			ThetaPass = edgePositionResult.ThetaPass;
		}

		/// <summary>
		/// Inverse of AnalogToDegrees, since 2.5 is 1/0.4. Example: 0 degrees gives (0 + 20) × 2.5
		/// = 50.
		/// </summary>
		public double DegreesToAnalog(double angle)
		{
			return (angle - DegreesMin) * AngleToAnalogSF;
		}

		/// <summary>
		/// Example: analog 0 gives −20 degrees, 50 gives 0 and 100 gives 20, matching DegreesMin
		/// and DegreesMax.
		/// </summary>
		public double AnalogToDegrees(double analog)
		{
			return analog * AnalogToAngleSF + DegreesMin;
		}

		public double DegreesMin
		{
			get
			{
				return -20.0;
			}
		}

		public double DegreesMax
		{
			get
			{
				return 20.0;
			}
		}

		private double AnalogToAngleSF
		{
			get { return 0.4; }
		}

		private double AngleToAnalogSF
		{
			get { return 2.5; }
		}

		/// <summary>
		/// Stored in analog units. Unlike the other setters, this one updates SensorX first and
		/// then the local sensor when it differs. It raises the aggregate AngleThreshold
		/// notification as well as its own.
		/// </summary>
		public int AngleThresholdLower
		{
			get
			{
				return angleThresholdLower_;
			}
			set
			{
				if (value != angleThresholdLower_)
				{
					angleThresholdLower_ = value;
					
					SensorX.Rpc.SetEdgePositionDetectorAngleThresholdLow(Id, angleThresholdLower_);
					if (LocalSensor != SensorX)
					{
						LocalSensor.Rpc.SetEdgePositionDetectorAngleThresholdLow(Id, angleThresholdLower_);
					}

					OnPropertyChanged("AngleThreshold", DocumentRunMode.Edit);
					OnPropertyChanged("AngleThresholdLower", DocumentRunMode.Edit);
				}
			}
		}

		/// <summary>
		/// Turns the lower limit into an Angle for drawing. Example: a limit of 25 gives 25 × 0.4 −
		/// 20 = −10 degrees.
		/// </summary>
		public Angle getAngleDifferenceLower()
		{
			return Angle.FromDegrees(AnalogToDegrees(AngleThresholdLower));
		}

		public int AngleThresholdUpper
		{
			get
			{
				return angleThresholdUpper_;
			}
			set
			{
				if (value != angleThresholdUpper_)
				{
					angleThresholdUpper_ = value;

					SensorX.Rpc.SetEdgePositionDetectorAngleThresholdHigh(Id, angleThresholdUpper_);
					if (LocalSensor != SensorX)
					{
						LocalSensor.Rpc.SetEdgePositionDetectorAngleThresholdHigh(Id, angleThresholdUpper_);
					}

					OnPropertyChanged("AngleThreshold", DocumentRunMode.Edit);
					OnPropertyChanged("AngleThresholdUpper", DocumentRunMode.Edit);
				}
			}
		}

		public Angle getAngleDifferenceUpper()
		{
			return Angle.FromDegrees(AnalogToDegrees(AngleThresholdUpper));
		}

		#endregion

		#region IShape Members

		protected override System.Windows.Forms.Cursor PlacementCursor
		{
			get
			{
				if (placementCursor_ == null)
				{
					placementCursor_ = Cognex.Utilities.Utility.LoadColorCursor(Properties.Resources.EdgePosCursor);
				}

				return placementCursor_;
			}
		}

		public override Control CreateEditor(Cognex.Windows.Forms.Display display, Cognex.Utilities.UndoBuffer<Cognex.VS03.Document> undoBuffer)
		{
			return new EdgePositionEditor(this, display, undoBuffer);
		}

		/// <summary>
		/// Picks the blade style from the hover hit: no hit gives Normal, an edge drag in progress
		/// gives BlueGreenDash, and hovering the interior gives Blue. Nothing is drawn while a
		/// box-drag preview is active or while Found has no value, since Found is cast to bool.
		/// </summary>
		protected override void Draw(System.Drawing.Graphics graphics, Cognex.Windows.Forms.Display display, object hitInfo)
		{
			if (animatingDrag_)
				return;

			ImageStyle iStyle;
			if (hitInfo == null)
			{
				iStyle = ImageStyle.Normal;
			}
			else if (animatingBlade_)
			{
				iStyle = ImageStyle.BlueGreenDash;
			}
			else
			{
				if ((EdgeHitKind)hitInfo == EdgeHitKind.Interior)
				{
					iStyle = ImageStyle.Blue;
				}
				else
				{
					iStyle = ImageStyle.Normal;
				}
			}

			if (Found!=null)
				Draw(
					graphics,
					display,
					PositionRegion,
					SearchRegion,
					DisplayedCentre,
					Angle,
					FoundCentre,
					FoundAngle,
					getAngleDifferenceLower(),
				    getAngleDifferenceUpper(),
					iStyle,
					true,
					DrawAllEdges,
					OutOfBounds,
					false,
					Pass,
					(bool)Found);
		}

		/// <summary>
		/// Shared painter for the normal view and for drag previews; all geometry comes in as
		/// arguments, so a preview can show a pose that is not yet committed. edgeCenter is in
		/// search-region coordinates, and the edge frame is rotated by edgeAngle minus angle about
		/// it.
		/// </summary>
		private void Draw(
			System.Drawing.Graphics graphics,
			Cognex.Windows.Forms.Display display,
			Box positionRegion,
			Box searchRegion,
			Vector2D searchRegionCenter,
			Angle angle,
			Vector2D edgeCenter,
			Angle edgeAngle,
			Angle lowAngle,
			Angle highAngle,
			ImageStyle bladeStyle,
			bool drawGrabHandles,
			bool drawAllEdges,
			bool isOutOfBounds,
			bool isHovering,
			bool isPass,
			bool isFound)
		{
			GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;
			graphics.SmoothingMode = SmoothingMode.HighQuality;

			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromSearch = new Transform2D(angle, 1.0, searchRegionCenter);
			Transform2D imageFromEdge = new Transform2D(edgeAngle - angle, 1.0, edgeCenter);
			// The order of composition matters: the edge frame is nested inside the search frame,
			// so a point goes edge, then search, then image, then display.
			Transform2D searchFromEdge = imageFromSearch * imageFromEdge;

			Transform2D displayFromSearch = displayFromImage * imageFromSearch;
			Transform2D displayFromEdge = displayFromImage * searchFromEdge;

			bool isSelected = display.SelectedShapes.Contains(this);
			bool useDashedBox = !this.CanSelect && renderOptions.UseDashedPenWhenNotSelectable;

			// Thermometers are shown only when the part finder is off and a trigger mode is set,
			// or when the part finder is on and has passed.
			if (!Document.PartFinderEnabled && Document.TriggerMode!= GadgetConfigTriggerMode.None
				|| Document.PartFinderEnabled && Document.PartFinder.Pass)
			{
				if (renderOptions.ShowThermometers)
				{
					Vector2D thermoCenterDisplay = display.ImageToDisplay * searchRegionCenter;
					// Half the region's on-screen bounding width plus 5 display pixels, so the
					// bars sit just outside the box.
					double thermoLength = SearchRegion.BoundingBox(displayFromSearch).Width / 2.0 + 5.0;

					// Draw X Thermometer
					DrawPosometer(
						display,
						graphics,
						thermoCenterDisplay,
						thermoLength,
						displayFromImage,
						LocalSensor.ImageSize.Height,
						AnalogOutX,
						AnalogOutX,
						PositionThresholdLower,
						PositionThresholdUpper,
						0,
						true,
						InvertOutput,
						!UsePosition,
						isFound);

					// Draw Theta Thermometer
					DrawPosometer(
						display,
						graphics,
						thermoCenterDisplay,
						thermoLength,
						displayFromImage,
						LocalSensor.ImageSize.Height,
						AnalogOutTheta,
						AnalogOutTheta,
						AngleThresholdLower,
						AngleThresholdUpper,
						1,
						true,
						InvertOutput,
						!UseAngle,
						isFound);
				}
			}

			if (isOutOfBounds)
			{
				SearchBox.DrawBox(graphics, positionRegion, displayFromSearch, displayFromImage, isSelected, Pass, useDashedBox);
				SearchBox.DrawFilledBox(graphics, positionRegion, displayFromSearch, base.InteriorBrush);
			}
			else
			{
				// When the mouse is not hovering, the blade is always green, whatever style the
				// caller passed.
				if (!display.MouseHovering)
				{
					bladeStyle = ImageStyle.Green;
				}

				// The miter graphic's geometry is set only here, so its HitTest works from the
				// last Draw. The ruler spans the search region horizontally and sits at the bottom
				// of the region.
				miterGraphic_.Centre = searchRegionCenter;
				miterGraphic_.Angle = angle;
				miterGraphic_.EdgeCentre = edgeCenter;
				miterGraphic_.EdgeAngle = edgeAngle;
				miterGraphic_.RulerOffset = (int)positionRegion.Bottom;
				miterGraphic_.RulerExtentLeft = searchRegion.Left;
				miterGraphic_.RulerExtentRight = searchRegion.Right;

				if (isSelected && renderOptions.ShowGrabHandlesWhenSelected)
				{
					miterGraphic_.Draw(graphics, display, bladeStyle);
				}

				drawEdge(graphics, display, displayFromEdge, searchRegion, angle, edgeAngle, isFound, isPass);

				if (!isSelected)
				{
					drawArrow(graphics, display, displayFromEdge, isFound, isPass, useDashedBox);
				}

				SearchBox.DrawBox(graphics, positionRegion, displayFromSearch, displayFromImage, isSelected, Pass, useDashedBox);

				// Overlays every edge that passes in the search region under the current
				// sensitivity and angle limits; the angle is rounded to whole degrees for the
				// detector.
				if (drawAllEdges)
				{
					EdgeDetectorAllEdges allPassingEdges = SimulatorSensor.EdgePositionDetectorFindAllEdges(
						(GrayImage)display.Image,
						searchRegionCenter,
						XMath.IRound(angle.ToDegrees()),
						searchRegion.UpperLeft,
						searchRegion.LowerRight,
						Sensitivity,
						0,
						AllowRotation,
						AngleThresholdLower,
						AngleThresholdUpper);

					DrawEdges(display, graphics, searchRegionCenter, angle, allPassingEdges);
				}

				if (drawGrabHandles)
				{
					// Handles appear only when the tool is selected, handles are enabled in the
					// render options, and the region's image bounding box lies on the image.
					if (isSelected &&
						renderOptions.ShowGrabHandlesWhenSelected
						&& isOnImage(display, positionRegion.BoundingBox(imageFromSearch)))
					{
						SearchBox.DrawHandle(graphics, positionRegion, displayFromSearch, SearchBoxCorner.TopLeft);
						SearchBox.DrawHandle(graphics, positionRegion, displayFromSearch, SearchBoxCorner.TopRight);
						SearchBox.DrawRotationHandle(graphics, positionRegion, displayFromSearch, SearchBoxSide.Top);
					}
				}

				// Publishes the drawn size, centre and angle for the animation readout.
				if (isSelected)
				{
					AnimatedSize = new Size((int)System.Math.Round(positionRegion.Width), (int)System.Math.Round(positionRegion.Height));
					AnimatedCenter = searchRegionCenter;
					AnimatedAngle = angle;
					UpdateAnimationString(true, false);
				}
			}
		}

		/// <summary>
		/// Draws a short arrow on the edge's left side, pointing at the edge. Dividing by Element00
		/// of the image-to-display transform turns 23 and 1 into display pixels, so the arrow keeps
		/// a fixed on-screen size: at a zoom of 2 it spans −11.5 to −0.5 image pixels.
		/// </summary>
		private void drawArrow(Graphics graphics, Display display, Transform2D displayFromEdge, bool found, bool pass, bool dashed)
		{
			double scaleFactor = display.ImageToDisplay.Element00;
			using (Pen pen = new Pen((found && pass) ? PassColor : FailColor, 2.0F))
			{
				DrawLineWithArrowHeads(graphics, pen, displayFromEdge * new Vector2D(-23.0 / scaleFactor, 0.0), displayFromEdge * new Vector2D(-1.0 / scaleFactor, 0.0), false, true, 10.0F, 10.0F);
			}
		}

		/// <summary>
		/// Handles are tested first and the nearest one returns at once with distance 0; the miter
		/// graphic is tested next. Otherwise the result is the nearest of the box perimeter, the
		/// edge line and, when unselected, the arrow, together with its distance.
		/// </summary>
		protected override ShapeHitInfo HitTest(Vector2D point, Display display)
		{
			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromSearch = new Transform2D(Angle, 1.0, DisplayedCentre);
			Transform2D displayFromSearch = displayFromImage * imageFromSearch;
			Transform2D searchFromSearch = new Transform2D(Angle, 1.0, DisplayedCentre);
			Transform2D imageFromEdge = new Transform2D(FoundAngle - Angle, 1.0, FoundCentre);
			Transform2D searchFromEdge = searchFromSearch * imageFromEdge;
			Transform2D displayFromEdge = displayFromImage * searchFromEdge;

			GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;
			bool isSelected = display.SelectedShapes.Contains(this);

			double minDistance = double.MaxValue;
			EdgeHitKind hitPart = EdgeHitKind.Interior;

			if (isSelected || renderOptions.ShowSearchRegionWhenNotSelected)
			{
				// Handles are tested only when the region is in bounds and on the image, matching
				// when Draw paints them.
				if (!OutOfBounds && isOnImage(display, PositionRegion.BoundingBox(searchFromSearch)))
				{
					double distanceUL = 0.0;
					double distanceUR = 0.0;
					double distanceR = 0.0;

					bool topLeftHandleHit = SearchBox.HandleHitTest(point, display.HitDistance, PositionRegion, displayFromSearch, SearchBoxCorner.TopLeft, ref distanceUL);
					bool topRightHandleHit = SearchBox.HandleHitTest(point, display.HitDistance, PositionRegion, displayFromSearch, SearchBoxCorner.TopRight, ref distanceUR);
					bool rotationHandleHit = SearchBox.RotationHandleHitTest(point, display.HitDistance, PositionRegion, displayFromSearch, SearchBoxSide.Top, ref distanceR);

					if (topLeftHandleHit || topRightHandleHit || rotationHandleHit)
					{
						// The smallest of the three distances picks the handle; on a tie the upper
						// left wins, then the upper right, then rotation.
						double minHandleDistance = distanceUL;
						minHandleDistance = minHandleDistance < distanceUR ? minHandleDistance : distanceUR;
						minHandleDistance = minHandleDistance < distanceR ? minHandleDistance : distanceR;

						if (minHandleDistance == distanceUL)	// Hit the grab handle for the upper left corner
						{
							return new ShapeHitInfo(0.0, EdgeHitKind.SizeHandleLeft);
						}
						else if (minHandleDistance == distanceUR)	// Hit the grab handle for the upper right corner
						{
							return new ShapeHitInfo(0.0, EdgeHitKind.SizeHandleRight);
						}
						else if (minHandleDistance == distanceR)	// Hit the rotation handle
						{
							return new ShapeHitInfo(0.0, EdgeHitKind.RotationHandle);
						}
					}

					ShapeHitInfo mgHit = miterGraphic_.HitTest(point, display, isSelected, OutOfBounds);
					if (mgHit != null)
					{
						return mgHit;
					}
				}
			}

			double distance = SearchBox.BoxHitTest(point, PositionRegion, displayFromSearch);
			if (distance < minDistance)
			{
				minDistance = distance;
				hitPart = EdgeHitKind.Perimeter;
			}

			// The edge line runs EdgeLength along the edge frame's y axis through the found
			// centre. When the tool is selected it is the draggable shaft; otherwise it counts as
			// the interior.
			if (!OutOfBounds)
			{
				LineSegment line = new LineSegment(new Vector2D(0.0, -EdgeLength / 2.0), new Vector2D(0.0, EdgeLength / 2.0));
				distance = (displayFromEdge * line).DistanceFrom(point);
				if (distance < minDistance)
				{
					minDistance = distance;
					hitPart = (isSelected) ? EdgeHitKind.Shaft : EdgeHitKind.Interior;
				}

				if (!isSelected)
				{
					// Add slop for the hit detection for the arrow
					line = new LineSegment(new Vector2D(-18.0 / displayFromImage.Element00, 0.0), new Vector2D(0.0, 0.0));
					distance = (displayFromEdge * line).DistanceFrom(point);
					if (distance < minDistance)
					{
						minDistance = distance;
						hitPart = (isSelected) ? EdgeHitKind.Shaft : EdgeHitKind.Interior;
					}
				}
			}

			return new ShapeHitInfo(minDistance, hitPart);
		}

		/// <summary>
		/// Delegates to SearchBox with the position region and the displayed centre to judge
		/// whether the box can take the given angle within an image of this size.
		/// </summary>
		public override bool AngleOk(Angle angle, Size imageSize)
		{
			return SearchBox.AngleOk(PositionRegion, DisplayedCentre, angle, imageSize, 1);
		}

		/// <summary>
		/// Finds all passing edges in the current search region, then lets the other overload pick
		/// the one nearest idealCenter and report its centre, angle and direction; returns whether
		/// one was found.
		/// </summary>
		protected bool SnapToClosestEdge(Display display, Vector2D idealCenter, out Vector2D newCenter, out Angle newAngle, out bool newLightToDark)
		{
			EdgeDetectorAllEdges allPassingEdges = SimulatorSensor.EdgePositionDetectorFindAllEdges(
				(GrayImage)display.Image,
				DisplayedCentre,
				XMath.IRound(Angle.ToDegrees()),
				SearchRegion.UpperLeft,
				SearchRegion.LowerRight,
				Sensitivity,
				0,
				AllowRotation,
				AngleThresholdLower,
				AngleThresholdUpper);

			return SnapToClosestEdge(allPassingEdges, idealCenter, out newCenter, out newAngle, out newLightToDark);
		}

		/// <summary>
		/// Adds 22 degrees before reducing modulo 180, so each cursor covers a band around its
		/// direction. Example: 0 degrees gives 22 and SizeWE, 45 gives 67 and SizeNWSE, 90 gives
		/// 112 and SizeNS, and 135 gives 157 and SizeNESW.
		/// </summary>
		private Cursor getInteriorCursor(Angle rotation)
		{
			int degrees =
				(XMath.IRound(rotation.Normalized().ToDegrees()) + 22) % 180;

			if (degrees <= 45) return Cursors.SizeWE;
			else if (degrees <= 90) return Cursors.SizeNWSE;
			else if (degrees <= 135) return Cursors.SizeNS;
			return Cursors.SizeNESW;
		}

		/// <summary>
		/// Hit kinds not listed, such as Shaft, fall back to the arrow cursor.
		/// </summary>
		protected override Cursor Cursor(object hitInfo)
		{
			switch ((EdgeHitKind)hitInfo)
			{
				case EdgeHitKind.Interior:
					return getInteriorCursor(Angle);

				case EdgeHitKind.Perimeter:
					return System.Windows.Forms.Cursors.SizeAll;

				case EdgeHitKind.SizeHandleLeft:
					return SearchBox.GetHandleCursor(SearchBoxCorner.TopLeft, Angle);

				case EdgeHitKind.SizeHandleRight:
					return SearchBox.GetHandleCursor(SearchBoxCorner.TopRight, Angle);

				case EdgeHitKind.RotationHandle:
					return SearchBox.GetRotationHandleCursor();
			}

			return System.Windows.Forms.Cursors.Arrow;
		}

		/// <summary>
		/// Called for each mouse move during a drag, it previews the result without committing
		/// Centre, Angle or the region. The box cases also write Pass, Found and the analog
		/// outputs, so the readouts follow the preview.
		/// </summary>
		protected override Cursor Animate(Graphics graphics, Vector2D dragStart, Vector2D currentPosition, object hitInfo, Display display)
		{
			Cursor cursor = System.Windows.Forms.Cursors.Default;
			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromSample = displayFromImage.Inverse();
			Transform2D imageFromSearch = new Transform2D(Angle, 1.0, DisplayedCentre);
			Transform2D searchFromImage = imageFromSearch.Inverse();
			Transform2D searchFromDisplay = searchFromImage * imageFromSample;
			EdgeHitKind hitPart = (EdgeHitKind)hitInfo;

			switch (hitPart)
			{
				case EdgeHitKind.Interior:
				{
					// The pointer in search-region coordinates, clamped into the search region
					// before snapping.
					Vector2D newCenter = searchFromDisplay * currentPosition;
					Angle newAngle;
					bool whiteToBlack;

					newCenter = ClipPoint(SearchRegion, newCenter);

					// If no edge is found, nothing is painted for this move.
					if (SnapToClosestEdge(display, newCenter, out newCenter, out newAngle, out whiteToBlack))
					{
						Draw(
							graphics,
							display,
							PositionRegion,
							SearchRegion,
							DisplayedCentre,
							Angle,
							newCenter,
							newAngle,
							getAngleDifferenceLower(),
						    getAngleDifferenceUpper(),
							ImageStyle.Blue,
							false,
							true,
							false,
							true,
							false,
							true);
					}
					animatingBlade_ = true;
					cursor = XCursors.Move;
				}
					break;

				case EdgeHitKind.Perimeter:
				{
					// ClipAndMoveBox returns the moved box in image coordinates. Its centre
					// becomes the preview centre, and the box is then shifted back around the
					// origin, which the detector call and Draw take.
					Box displayPositionRegion = boxKicker.ClipAndMoveBox(display, PositionRegion, imageFromSearch, imageFromSample * dragStart, imageFromSample * currentPosition);
					AnimatedCenter = displayPositionRegion.Centre;
					AnimatedSize = new Size((int)System.Math.Round(displayPositionRegion.Width), (int)System.Math.Round(displayPositionRegion.Height));
					displayPositionRegion.Move(-displayPositionRegion.Centre);

					// The edge hint moves opposite to the box along the box's x axis, so the edge
					// stays put in the image. Example: with the box moved 10 pixels along its x
					// axis and EdgeCentre.X = 4, the hint becomes −6 before clipping.
					Vector2D edgeCentre = EdgeCentre;
					edgeCentre.X = edgeCentre.X - (searchFromImage.MapVector(AnimatedCenter - DisplayedCentre)).X;
					edgeCentre = ClipLine(SearchRegion, edgeCentre, EdgeLength, Angle);

					EdgePositionResult res =
						SimulatorSensor.EdgePositionDetectorRun(
						(GrayImage)display.Image,
						AnimatedCenter,
						Angle,
						displayPositionRegion.UpperLeft,
						displayPositionRegion.LowerRight,
						AngleThresholdLower,
						AngleThresholdUpper,
						edgeCentre,
						(int)Polarity,
						Sensitivity,
						(int)EdgeSelectionMode,
						AllowRotation,
						UsePosition,
						UseAngle,
						InvertOutput);

					Draw(
						graphics,
						display,
						displayPositionRegion,
						SearchRegion,
						AnimatedCenter,
						Angle,
						res.FoundCentre,
						Angle.FromDegrees(res.FoundAngle),
						getAngleDifferenceLower(),
					    getAngleDifferenceUpper(),
						ImageStyle.Normal,
						false,
						false,
						res.OutOfBounds,
						false,
						res.Pass,
						res.Found);

					Pass = res.Pass;
					Found = res.Found;
					AnalogOutX = res.AnalogOutX;
					AnalogOutTheta = res.AnalogOutTheta;

					animatingDrag_ = true;
					cursor = XCursors.Move;
				}
					break;

				case EdgeHitKind.SizeHandleLeft:
				case EdgeHitKind.SizeHandleRight:
				{
					Box box = SearchBox.ComputeResizeDimensions(
						display.Image.Size,
						searchFromDisplay * currentPosition,
						PositionRegion,
						imageFromSearch,
						(hitPart == EdgeHitKind.SizeHandleRight) ? SearchBoxCorner.TopRight : SearchBoxCorner.TopLeft,
						MinSize,
						MaxSize,
						1);
					// The average of the two corner shifts equals the shift of the box centre.
					// Example: if the upper left moves by (−10, 0) and the lower right stays, the
					// centre moves by (−5, 0).
					Vector2D move = (box.UpperLeft - PositionRegion.UpperLeft) / 2.0 + (box.LowerRight - PositionRegion.LowerRight) / 2.0;
					// Image position of the resized box's centre, because imageFromSearch has its
					// origin at DisplayedCentre.
					Vector2D moveImage = imageFromSearch * move;
					// Subtracting move.X keeps the edge hint at the same image spot once the box
					// is re-centred.
					Vector2D newCenter = EdgeCentre - new Vector2D(move.X, 0.0);
					box = new Box(new Vector2D(-box.Width / 2.0, -box.Height / 2.0), new Vector2D(box.Width / 2.0, box.Height / 2.0));

					// Widens the clipping and drawn search area by one eighteenth of the width on
					// each side. Example: a width of 180 gives 10 pixels per side.
					Vector2D delta = new Vector2D(box.Width / 18.0, 0.0);
					Box widerBox = new Box(box.UpperLeft - delta, box.LowerRight + delta);
					newCenter = ClipLine(widerBox, newCenter, EdgeLength, Angle);

					EdgePositionResult res =
						SimulatorSensor.EdgePositionDetectorRun(
						(GrayImage)display.Image,
						moveImage,
						Angle,
						box.UpperLeft,
						box.LowerRight,
						AngleThresholdLower,
						AngleThresholdUpper,
						newCenter,
						(int)Polarity,
						Sensitivity,
						(int)EdgeSelectionMode,
						AllowRotation,
						UsePosition,
						UseAngle,
						InvertOutput);

					Draw(
						graphics,
						display,
						box,
						widerBox,
						moveImage,
						Angle,
						res.FoundCentre,
						Angle.FromDegrees(res.FoundAngle),
						getAngleDifferenceLower(),
					    getAngleDifferenceUpper(),
						ImageStyle.Normal,
						false,
						false,
						res.OutOfBounds,
						false,
						res.Pass,
						res.Found);

					Pass = res.Pass;
					Found = res.Found;
					AnalogOutX = res.AnalogOutX;
					AnalogOutTheta = res.AnalogOutTheta;

					animatingDrag_ = true;
					cursor = XCursors.Grab;
				}
					break;

				case EdgeHitKind.RotationHandle:
				{
					// Only the angle changes in this preview; the centre, region and edge hint
					// stay as they are.
					Angle newAngle = SearchBox.ComputeNewAngle(display, searchFromDisplay * currentPosition, PositionRegion, imageFromSearch, Angle, SearchBoxSide.Top, 1);

					EdgePositionResult res =
						SimulatorSensor.EdgePositionDetectorRun(
						(GrayImage)display.Image,
						Centre,
						newAngle,
						PositionRegion.UpperLeft,
						PositionRegion.LowerRight,
						AngleThresholdLower,
						AngleThresholdUpper,
						EdgeCentre,
						(int)Polarity,
						Sensitivity,
						(int)EdgeSelectionMode,
						AllowRotation,
						UsePosition,
						UseAngle,
						InvertOutput);

					Draw(
						graphics,
						display,
						PositionRegion,
						SearchRegion,
						DisplayedCentre,
						newAngle,
						res.FoundCentre,
						Angle.FromDegrees(res.FoundAngle),
						getAngleDifferenceLower(),
					    getAngleDifferenceUpper(),
						ImageStyle.Normal,
						false,
						false,
						res.OutOfBounds,
						false,
						res.Pass,
						res.Found);

					Pass = res.Pass;
					Found = res.Found;
					AnalogOutX = res.AnalogOutX;
					AnalogOutTheta = res.AnalogOutTheta;

					animatingDrag_ = true;
					cursor = XCursors.Grab;
				}
					break;
			}
			return cursor;
		}

		/// <summary>
		/// Commits what Animate previewed, using the final pointer position or AnimatedCenter, then
		/// re-finds the edge. It always clears both drag flags and the box kicker at the end, so
		/// the normal Draw resumes.
		/// </summary>
		protected override void DragStop(Vector2D dragStart, Vector2D dragEnd, object hitInfo, Display display)
		{
			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromSample = displayFromImage.Inverse();
			Transform2D imageFromSearch = new Transform2D(Angle, 1.0, DisplayedCentre);
			Transform2D searchFromImage = imageFromSearch.Inverse();
			Transform2D searchFromDisplay = searchFromImage * imageFromSample;
			EdgeHitKind hitPart = (EdgeHitKind)hitInfo;

			switch (hitPart)
			{
				case EdgeHitKind.Interior:
				{
					Vector2D newCenter = searchFromDisplay * dragEnd;
					Angle newAngle;
					bool lightToDark;

					newCenter = ClipPoint(SearchRegion, newCenter);

					// When the snapped edge lies at a different x than the current edge, the whole
					// box slides along its x axis toward it. The edge centre is then re-expressed
					// relative to the moved box and clipped, and polarity and selection mode are
					// set from the snapped edge, with FirstEdge selection.
					if (SnapToClosestEdge(display, newCenter, out newCenter, out newAngle, out lightToDark))
					{
						// Slide the center point if the edge center is shifted to be able to keep the search center on a single edge
						if (Math.Round(newCenter.X, 2) != Math.Round(EdgeCentre.X, 2))
						{
							Vector2D oldCenter = DisplayedCentre;
							Centre = SlideCenter(display, oldCenter, newCenter.X, PositionRegion, Angle);
							imageFromSearch = new Transform2D(Angle, 1.0, DisplayedCentre);
							searchFromImage = imageFromSearch.Inverse();
							// newCenter is relative to the old box; adding the old centre mapped
							// into the new box's frame moves it into the new frame.
							newCenter = newCenter + searchFromImage * oldCenter;
							EdgeCentre = ClipLine(SearchRegion, newCenter, EdgeLength, Angle);
								
							Polarity = lightToDark ? EdgePolarity.LightToDark : EdgePolarity.DarkToLight;
							EdgeSelectionMode = SingleEdgeSelectionModeEnum.FirstEdge;
						}
					}
					break;
				}

				case EdgeHitKind.Perimeter:
				{
					// Uses AnimatedCenter from the last Animate move, which the box kicker already
					// clipped, and applies the same opposite shift to the edge hint.
					Vector2D newCenter = AnimatedCenter;
					Vector2D edgeCenter = EdgeCentre;
					edgeCenter.X = edgeCenter.X - (searchFromImage.MapVector(newCenter - DisplayedCentre)).X;
					edgeCenter = ClipLine(SearchRegion, edgeCenter, EdgeLength, Angle);

					Centre = newCenter;

					resetEdgeCentre(display, edgeCenter);
					break;
				}

				case EdgeHitKind.SizeHandleLeft:
				case EdgeHitKind.SizeHandleRight:
				{
					// The PositionRegion setter moves Centre by the resize, so the old centre is
					// saved first to work out how far the box moved.
					Vector2D oldCenter = DisplayedCentre;

					PositionRegion = SearchBox.ComputeResizeDimensions(
						display.Image.Size,
						searchFromDisplay * dragEnd,
						PositionRegion,
						imageFromSearch,
						(hitPart == EdgeHitKind.SizeHandleRight) ? SearchBoxCorner.TopRight : SearchBoxCorner.TopLeft,
						MinSize,
						MaxSize,
						1);

					Vector2D edgeCenter = EdgeCentre - searchFromImage.MapVector(DisplayedCentre - oldCenter);
					// Zeroing Y keeps the hint on the box's horizontal centre line.
					edgeCenter.Y = 0.0;
					edgeCenter = ClipLine(PositionRegion, edgeCenter, EdgeLength, Angle);
					// Re-runs detection with the shifted hint, so the found edge follows the
					// resize.
					resetEdgeCentre(display, edgeCenter);
					break;
				}

				case EdgeHitKind.RotationHandle:
					Angle = SearchBox.ComputeNewAngle(display, searchFromDisplay * dragEnd, PositionRegion, imageFromSearch, Angle, SearchBoxSide.Top, 1);
					resetEdgeCentre(display, EdgeCentre);
					break;
			}

			animatingDrag_ = animatingBlade_ = false;
			boxKicker.Reset();
		}

		/// <summary>
		/// Moves oldCenter by distance along the box's x axis. If the leading corners (left for a
		/// negative distance, right for a positive one) fall outside the slightly shrunk image, the
		/// move is shortened by the larger overshoot. Example: a distance of −30 with an overshoot
		/// of 8 slides by −22. A distance of 0 returns oldCenter.
		/// </summary>
		private Vector2D SlideCenter(Display display, Vector2D oldCenter, double distance, Box box, Angle angle)
		{
			Transform2D imageFromSearch = new Transform2D(angle, 1.0, new Vector2D());
			Vector2D newCenter = oldCenter + imageFromSearch * new Vector2D(distance, 0);
			Box systemBox = new Box(display.Image.Size).Dilate(new Vector2D(-1.1, -1.1));
			Transform2D imageFromMovedSearch = new Transform2D(angle, 1.0, newCenter);
			Vector2D newUL, newLL;
			if (distance < 0) // left corner
			{
				newUL = imageFromMovedSearch * box.UpperLeft;
				newLL = imageFromMovedSearch * box.LowerLeft;
				if (!systemBox.Contained(newUL) || !systemBox.Contained(newLL))
				{
					Line ulLine = new Line(newUL, angle);
					LineSegment cul = ulLine.Clip(systemBox);
					Line llLine = new Line(newLL, angle);
					LineSegment cll = llLine.Clip(systemBox);
					// The distance from each corner to the nearer end of its line clipped to the
					// image is taken as how far that corner lies past the image edge.
					double ulDiff = Math.Min((newUL - cul.Start).Length, (newUL - cul.End).Length);
					double llDiff = Math.Min((newLL - cll.Start).Length, (newLL - cll.End).Length);
					double diff = Math.Max(ulDiff, llDiff);
					newCenter = oldCenter + imageFromSearch * new Vector2D(distance + diff, 0);
				}
			}
			else if (distance > 0) // right corner
			{
				newUL = imageFromMovedSearch * box.UpperRight;
				newLL = imageFromMovedSearch * box.LowerRight;
				if (!systemBox.Contained(newUL) || !systemBox.Contained(newLL))
				{
					Line ulLine = new Line(newUL, angle);
					LineSegment cul = ulLine.Clip(systemBox);
					Line llLine = new Line(newLL, angle);
					LineSegment cll = llLine.Clip(systemBox);
					double ulDiff = Math.Min((newUL - cul.Start).Length, (newUL - cul.End).Length);
					double llDiff = Math.Min((newLL - cll.Start).Length, (newLL - cll.End).Length);
					double diff = Math.Max(ulDiff, llDiff);

					newCenter = oldCenter + imageFromSearch * new Vector2D(distance - diff, 0);
				}
			}

			return newCenter;
		}

		/// <summary>
		/// Drops the preview without committing anything; clearing the flags lets the normal Draw
		/// paint the stored state again.
		/// </summary>
		protected override void DragCancel()
		{	
			boxKicker.Reset();

			animatingDrag_ = animatingBlade_ = false;
		}

		/// <summary>
		/// Only hovering the interior changes the drawing, through the Blue blade in Draw, so other
		/// hover parts skip a redraw.
		/// </summary>
		protected override bool NeedRedraw(object hitInfo)
		{
			EdgeHitKind hitPart = (EdgeHitKind)hitInfo;
			return hitPart == EdgeHitKind.Interior;
		}
		#endregion
	}
}
