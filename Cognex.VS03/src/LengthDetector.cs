/*
 * Models a two-edge length caliper gadget and mirrors its settings to one or two sensors over RPC.
 * Each settable property keeps a backing field and, when the value changes, pushes it to
 * LocalSensor and also to SensorX when that is a different object, then calls
 * Document.GadgetChanged and raises a property-changed event. Download pushes every length setting
 * to a sensor, Upload reads them back into the fields, and UpdateResult turns a run result into
 * the Found flag and two blade positions along the caliper axis. Drawing and mouse editing follow
 * one cycle: HitTest reports a CaliperHitKind, Animate paints a preview for that kind on each
 * mouse move without touching stored settings, and DragStop commits the change while DragCancel
 * only clears the animation state.
 */
namespace Cognex.VS03 {
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Globalization;
	using System.Runtime.Serialization;
	using System.Windows.Forms;

	using Cognex.Mathematics;
	using Cognex.Checker.SDK.Utilities.Mathematics;
	using Cognex.Utilities;
	using Cognex.VS03Shared;
	using Cognex.Windows.Forms;

	[Serializable]
	public abstract class LengthDetector : MeasurementDetector {

		/// <summary>
		/// The default window spans x from -100 to 100 and y from -10 to 10 around the caliper's
		/// own origin, so it is 200 wide and 20 high, with Threshold starting at 30.
		/// </summary>
		protected LengthDetector()
			: base() {
			caliperWindow_ = new Box(new Vector2D(-100, -10), new Vector2D(100, 10));
			this.Threshold = 30;
		}

		/// <summary>
		/// caliperGraphic_ is marked NonSerialized, and field initializers do not run when a
		/// serializer rebuilds the object, so this callback creates the graphic again; without it,
		/// Draw and HitTest would reach a null graphic after loading.
		/// </summary>
		[OnDeserialized()]
		private void Init(StreamingContext sc) {
			caliperGraphic_ = new FancyCaliperGraphic();
		}

		/// <summary>
		/// This is one static flag for every instance, and the setter writes only when the value
		/// differs from the current one.
		/// </summary>
		public static Boolean UseFancyGraphic {
			get {
				return useFancyGraphic_;
			}
			set {
				if(value != useFancyGraphic_) {
					useFancyGraphic_ = value;
				}
			}
		}

		#region Gadget Plumbing

		/// <summary>
		/// Each subclass supplies the remote type name, which PlacementMouseUp passes to
		/// CreateDetector so the sensor builds the matching detector kind.
		/// </summary>
		public abstract String RemoteTypeName { get; }

		/// <summary>
		/// This is a composite format string, and PlacementMouseUp fills {0} with 1, which names a
		/// newly placed gadget "Length1".
		/// </summary>
		public override String NameRoot {
			get { return "Length{0}"; }
		}

		public virtual Angle StartingAngle {
			get { return Angle.FromDegrees(0); }
		}

		/// <summary>
		/// The placement steps must run in this order. The name is set first, then the remote
		/// detector is created under that name, then the sensor auto-places it at the clicked
		/// point, and finally Upload copies the sensor's chosen window, positions and polarities
		/// back into this object. The click point is taken from display coordinates to image
		/// coordinates with the inverse of ImageToDisplay before it is sent.
		/// </summary>
		public override Boolean PlacementMouseUp(Display display, MouseEventArgs e, Sensor simulator) {
			this.Name = String.Format(CultureInfo.CurrentUICulture, this.NameRoot, 1);

			// AutoPlaceLengthDetector addresses the detector by name, so it must already exist on
			// the sensor when that call is made.
			simulator.Rpc.CreateDetector(this.Name, this.RemoteTypeName);
			simulator.Rpc.AutoPlaceLengthDetector(
				this.Name,
				display.ImageToDisplay.Inverse() * new Vector2D(e.Location.X, e.Location.Y),
				display.Image,
				this.StartingAngle.ToRadians()
				);

			// Without this Upload, the local fields would keep their constructor defaults instead
			// of the geometry the sensor picked during auto-placement.
			this.Upload(simulator);

			// The animation state is seeded from the placed geometry, and the gadget is handed to
			// the display as its drag shape, so the first drag starts from the placed size, centre
			// and angle.
			this.AnimatedSize = new Size(
					(int) this.CaliperWindow.Width,
					(int) this.CaliperWindow.Height
					);
			this.AnimatedCenter = this.Centre;
			this.AnimatedAngle = this.Angle;
			display.DragShape = (IShape) this;
			this.UpdateAnimationString(true, false);

			return true;
		}

		/// <summary>
		/// This field is rebuilt by the OnDeserialized callback Init, because it is not serialized.
		/// </summary>
		[NonSerialized]
		private FancyCaliperGraphic caliperGraphic_ = new FancyCaliperGraphic();

		/// <summary>
		/// The factor is the window width divided by 100, so the default 200-wide window gives 2.0.
		/// The CaliperWindow setter raises a change event for this property because the value
		/// depends on the width.
		/// </summary>
		public float ToolTipValueScalingFactor {
			get {
				return (float)(caliperWindow_.Width / 100);
			}
		}

		#endregion // Gadget Plumbing

		#region Gadget Properties

		/// <summary>
		/// The window always sits in client (caliper) coordinates, where x runs along the caliper
		/// axis and y runs across it.
		/// </summary>
		Box caliperWindow_;
		public Box CaliperWindow {
			get {
				return caliperWindow_;
			}
			// The check compares references, so assigning a new Box always takes this path, even
			// one with the same size. The window is rebuilt centred on the client origin, and any
			// offset of the given box's centre is moved into Centre instead. For example, a box
			// from x -50 to 150 has a centre offset of delta.X = 50 against a centred window. The
			// stored window becomes -100 to 100, Centre moves 50 units along the caliper, and an
			// ExpectedPosition1 of 120 becomes 70, which is then clamped into -100 to 100.
			set {
				if((Object) caliperWindow_ != (Object) value) {
					Double width	= value.Width;
					Double height	= value.Height;
					Vector2D delta	= value.Centre - caliperWindow_.Centre;

					caliperWindow_ = new Box(new Vector2D(-width/2, -height/2), new Vector2D(width/2, height/2));
					
					// The same instance is sent to both sensors, and the second call is skipped
					// when SensorX is LocalSensor so one sensor is not told twice.
					this.LocalSensor.Rpc.SetLengthDetectorCaliperWindow(this.Id, caliperWindow_);
					if (this.SensorX != this.LocalSensor) {
						this.SensorX.Rpc.SetLengthDetectorCaliperWindow(this.Id, caliperWindow_);
					}
					// delta is measured in client coordinates while Centre is in image
					// coordinates, so it is rotated by Angle before being added; this keeps the
					// window over the same image area.
					this.Centre += delta.Rotate(this.Angle);
					// Expected positions are client x values, so they shift by the opposite of the
					// recentring and are then kept inside the new window's left and right edges.
					Double expectedPosition1X = this.ExpectedPosition1 - delta.X;
					expectedPosition1X = XMath.Clamp(expectedPosition1X, caliperWindow_.Left, caliperWindow_.Right);
					this.ExpectedPosition1 = expectedPosition1X;

					Double expectedPosition2X = this.ExpectedPosition2 - delta.X;
					expectedPosition2X = XMath.Clamp(expectedPosition2X, caliperWindow_.Left, caliperWindow_.Right);
					this.ExpectedPosition2 = expectedPosition2X;
					// The document is notified only after Centre and both expected positions have
					// been updated, so one edit shows up as one change.
					this.Document.GadgetChanged(DocumentRunMode.Editing, false);

					this.OnPropertyChanged("CaliperWindow");
					this.OnPropertyChanged("ToolTipValueScalingFactor");
				}
			}
		}

		
		/// <summary>
		/// This setter follows the same pattern as the other sensor-backed properties below. It
		/// acts only on a real change, writes to LocalSensor, also writes to SensorX when that is a
		/// distinct object, then calls GadgetChanged in editing mode and raises the named property
		/// change.
		/// </summary>
		EdgeSelectionModeEnum edgeSelectionMode_;
		public EdgeSelectionModeEnum EdgeSelectionMode {
			get { 
				return edgeSelectionMode_; 
			}
			set { 
				if(edgeSelectionMode_ != value) {
					edgeSelectionMode_ = value;

					this.LocalSensor.Rpc.SetLengthDetectorEdgeSelectionMode(this.Id, edgeSelectionMode_);
					if (this.SensorX != this.LocalSensor) {
						this.SensorX.Rpc.SetLengthDetectorEdgeSelectionMode(this.Id, edgeSelectionMode_);
					}
					this.Document.GadgetChanged(DocumentRunMode.Editing, false);
					this.OnPropertyChanged("EdgeSelectionMode");
				}
			}
		}

		/// <summary>
		/// This is the polarity flag for the first edge. DragStop sets it from the detected edge
		/// after a left-blade drag.
		/// </summary>
		Boolean isLightToDark1_;
		public Boolean IsLightToDark1 {
			get { 
				return isLightToDark1_; 
			}
			set {
				if(isLightToDark1_ != value) {
					isLightToDark1_ = value;

					this.LocalSensor.Rpc.SetLengthDetectorIsLightToDark1(this.Id, isLightToDark1_);
					if (this.SensorX != this.LocalSensor) {
						this.SensorX.Rpc.SetLengthDetectorIsLightToDark1(this.Id, isLightToDark1_);
					}
					this.Document.GadgetChanged(DocumentRunMode.Editing, false);
					this.OnPropertyChanged("IsLightToDark1");
				}
			}
		}

		/// <summary>
		/// This is the polarity flag for the second edge. DragStop sets it from the detected edge
		/// after a right-blade drag.
		/// </summary>
		Boolean isLightToDark2_;
		public Boolean IsLightToDark2 {
			get { 
				return isLightToDark2_; 
			}
			set {
				if(isLightToDark2_ != value) {
					isLightToDark2_ = value;

					this.LocalSensor.Rpc.SetLengthDetectorIsLightToDark2(this.Id, isLightToDark2_);
					if (this.SensorX != this.LocalSensor) {
						this.SensorX.Rpc.SetLengthDetectorIsLightToDark2(this.Id, isLightToDark2_);
					}
					this.Document.GadgetChanged(DocumentRunMode.Editing, false);
					this.OnPropertyChanged("IsLightToDark2");
				}
			}
		}

		/// <summary>
		/// Checks whether the current window, placed at the current Centre and turned to the given
		/// angle, is acceptable for an image of this size, using the shared search-box rule.
		/// </summary>
		public Boolean AngleOk(Angle angle, Size imageSize) {
			return SearchBox.AngleOk(this.CaliperWindow, this.Centre, angle, imageSize, 1);
		}


		/// <summary>
		/// This is the client x where the first edge is expected. When nothing is found, it is
		/// clamped into the window and becomes the first blade position, and the CaliperWindow
		/// setter shifts it whenever the window is recentred.
		/// </summary>
		Double expectedPosition1_;
		public Double ExpectedPosition1 {
			get {
				return expectedPosition1_;
			}
			set {
				if(expectedPosition1_ != value) {
					expectedPosition1_ = value;

					this.LocalSensor.Rpc.SetLengthDetectorExpectedPosition1(this.Id, expectedPosition1_);
					if (this.SensorX != this.LocalSensor) {
						this.SensorX.Rpc.SetLengthDetectorExpectedPosition1(this.Id, expectedPosition1_);
					}
					this.Document.GadgetChanged(DocumentRunMode.Editing, false);
					this.OnPropertyChanged("ExpectedPosition1");
				}
			}
		}

		/// <summary>
		/// This is the client x where the second edge is expected, handled the same way as
		/// ExpectedPosition1 for the second blade.
		/// </summary>
		Double expectedPosition2_;
		public Double ExpectedPosition2 {
			get {
				return expectedPosition2_;
			}
			set {
				if(expectedPosition2_ != value) {
					expectedPosition2_ = value;

					this.LocalSensor.Rpc.SetLengthDetectorExpectedPosition2(this.Id, expectedPosition2_);
					if (this.SensorX != this.LocalSensor) {
						this.SensorX.Rpc.SetLengthDetectorExpectedPosition2(this.Id, expectedPosition2_);
					}
					this.Document.GadgetChanged(DocumentRunMode.Editing, false);
					this.OnPropertyChanged("ExpectedPosition2");
				}
			}
		}

		/// <summary>
		/// Sensitivity starts at 50 and is passed to every edge search in this class: the all-edges
		/// overlay, the nearest-edge search during blade drags, and the simulated runs in Animate.
		/// </summary>
		int sensitivity_ = 50;
		public int Sensitivity {
			get {
				return sensitivity_;
			}
			set {
				if (sensitivity_ != value) {
					sensitivity_ = value;

					this.LocalSensor.Rpc.SetLengthDetectorSensitivity(this.Id, sensitivity_);
					if (this.SensorX != this.LocalSensor) {
						this.SensorX.Rpc.SetLengthDetectorSensitivity(this.Id, sensitivity_);
					}
					this.Document.GadgetChanged(DocumentRunMode.Editing, false);
					this.OnPropertyChanged("Sensitivity");
				}
			}
		}

		/// <summary>
		/// This field is written only by UpdateResult, so it reflects the last run result, not the
		/// live previews.
		/// </summary>
		Boolean found_;
		public Boolean Found {
			get {
				return found_;
			}
		}

		/// <summary>
		/// The length is the signed difference of the two blade positions in client units. For
		/// example, blades at -20 and 30 give 50.
		/// </summary>
		public Double Length {
			get {
				return this.Blade2Position - this.Blade1Position;
			}
		}

		/// <summary>
		/// Both blade positions are written only by UpdateResult. The drag previews pass their own
		/// provisional values to Draw instead.
		/// </summary>
		Double blade1Position_;
		public Double Blade1Position {
			get {
				return blade1Position_;
			}
		}

		Double blade2Position_;
		public Double Blade2Position {
			get {
				return blade2Position_;
			}
		}
		#endregion // Gadget Properties

		#region UI Properties

		/// <summary>
		/// This is a display-only switch. While it is set, every repaint runs a full edge search on
		/// the displayed image and marks each edge found.
		/// </summary>
		[NonSerialized]
		Boolean drawAllEdges_;
		public Boolean DrawAllEdges {
			get { return drawAllEdges_; }
			set { drawAllEdges_ = value; }
		}

		/// <summary>
		/// The icon is loaded from resources on first use and then shared by all instances.
		/// </summary>
		static Image image_ = null;
		public override Image Image {
			get {
				if(image_ == null) {
					image_ = Properties.Resources.LengthImage;
				}

				return image_;
			}
		}

		#endregion // UI Properties

		#region DetectorResult Downloading/Uploading

		/// <summary>
		/// The base settings go first, then each length-specific value is sent from its current
		/// property value, which brings a sensor fully in line with this gadget.
		/// </summary>
		internal override void Download(Sensor sensor) {
			base.Download(sensor);

			sensor.Rpc.SetLengthDetectorCaliperWindow(this.Id, this.CaliperWindow);
			sensor.Rpc.SetLengthDetectorEdgeSelectionMode(this.Id, this.EdgeSelectionMode);
			sensor.Rpc.SetLengthDetectorExpectedPosition1(this.Id, this.ExpectedPosition1);
			sensor.Rpc.SetLengthDetectorExpectedPosition2(this.Id, this.ExpectedPosition2);
			sensor.Rpc.SetLengthDetectorIsLightToDark1(this.Id, this.IsLightToDark1);
			sensor.Rpc.SetLengthDetectorIsLightToDark2(this.Id, this.IsLightToDark2);
			sensor.Rpc.SetLengthDetectorSensitivity(this.Id, this.Sensitivity);
		}

		/// <summary>
		/// Values are written straight into the backing fields, so reading from a sensor sends
		/// nothing back over RPC, raises no property-changed events and does not call
		/// GadgetChanged. The window is also stored exactly as received, without the recentring the
		/// setter would do.
		/// </summary>
		internal override void Upload(Sensor sensor) {
			base.Upload(sensor);

			this.caliperWindow_ = sensor.Rpc.GetLengthDetectorCaliperWindow(this.Id);
			this.edgeSelectionMode_ = sensor.Rpc.GetLengthDetectorEdgeSelectionMode(this.Id);
			this.expectedPosition1_ = sensor.Rpc.GetLengthDetectorExpectedPosition1(this.Id);
			this.expectedPosition2_ = sensor.Rpc.GetLengthDetectorExpectedPosition2(this.Id);
			this.isLightToDark1_ = sensor.Rpc.GetLengthDetectorIsLightToDark1(this.Id);
			this.isLightToDark2_ = sensor.Rpc.GetLengthDetectorIsLightToDark2(this.Id);
			this.sensitivity_ = sensor.Rpc.GetLengthDetectorSensitivity(this.Id);
		}

		/// <summary>
		/// When the run finds both edges, the blades take the measured positions. Otherwise they
		/// rest at the expected positions clamped into the window. For example, with a window from
		/// -100 to 100 and ExpectedPosition1 = 130, blade 1 is placed at 100, so Length and the
		/// drawing always have values inside the window.
		/// </summary>
		internal override void UpdateResult(DetectorResult detectorResult) {
			base.UpdateResult(detectorResult);
			LengthDetectorResult lengthDetectorResult = detectorResult as LengthDetectorResult;

			this.found_ = lengthDetectorResult.Found;
			if (lengthDetectorResult.Found) {
				this.blade1Position_ = lengthDetectorResult.Position1;
				this.blade2Position_ = lengthDetectorResult.Position2;
			}
			else {
				this.blade1Position_ = XMath.Clamp(ExpectedPosition1, CaliperWindow.Left, CaliperWindow.Right);
				this.blade2Position_ = XMath.Clamp(ExpectedPosition2, CaliperWindow.Left, CaliperWindow.Right);
			}
		}

		#endregion // DetectorResult Downloading/Uploading

		#region Drawing & animation

		/// <summary>
		/// These flags live only during a drag. animatingDrag_ is set by move and rotate previews,
		/// and the two blade flags are set by blade previews. DragStop and DragCancel clear all
		/// three.
		/// </summary>
		[NonSerialized]
		bool animatingDrag_;
		[NonSerialized]
		bool animatingLeftBlade_;
		[NonSerialized]
		bool animatingRightBlade_;

		/// <summary>
		/// This helper keeps a moved window on the image during interior drags, and it is reset
		/// when a drag ends or is cancelled.
		/// </summary>
		protected BoxKicker boxKicker = new BoxKicker();

		/// <summary>
		/// Maps the four corners of the box from client to display coordinates, joins them into a
		/// path and fills it. With a null brush, only the path is built and nothing is painted.
		/// </summary>
		static void FillBox(Graphics graphics, Box box, Transform2D displayFromClient, Brush brush) {
			Vector2D[] points = new Vector2D[] {
				box.UpperLeft,
				box.UpperRight,
				box.LowerRight,
				box.LowerLeft };
			PointF[] points2 = new PointF[points.Length];
			for(int i=0; i<points.Length; i++) points2[i] = (PointF) ( displayFromClient * points[i] );
			using(GraphicsPath path = new GraphicsPath()) {
				path.AddLines(points2);
				if(brush != null)
					graphics.FillPath(brush, path);
			}
		}

		/// <summary>
		/// Draws one 3-pixel yellow marker at a client x position, spanning the window's height.
		/// Pixel offsets are divided by the zoom taken from Element00 to turn display pixels into
		/// client units. At zoom 2, the line shifts left by 3/2/2 = 0.75 units, so its width sits
		/// just left of the position, and its top starts half a unit above the window.
		/// </summary>
		static void DrawEdge(
			Display display,
			Graphics graphics,
			Vector2D centre,
			Angle angle,
			Box CaliperWindow,
			double position
			) {
			double zoom = display.ImageToDisplay.Element00;
			Transform2D displayFromClient =
				display.ImageToDisplay *
				new Transform2D(angle, 1, centre);

			using(Pen redPen = new Pen(Color.Yellow)) {
				redPen.Width = 3;
				graphics.DrawLine(redPen,
					(PointF) ( displayFromClient * new Vector2D(position - redPen.Width/2/zoom, CaliperWindow.Top - 1/zoom) ),
					(PointF) ( displayFromClient * new Vector2D(position - redPen.Width/2/zoom, CaliperWindow.Bottom) )
					);
			}
		}

		/// <summary>
		/// Draws a thin yellow line for each edge position, reaching one client unit past the
		/// window's top and bottom. Unlike DrawEdge, these offsets are not scaled by zoom.
		/// </summary>
		static void DrawEdges(
			Display display,
			Graphics graphics,
			Vector2D centre,
			Angle angle,
			Box CaliperWindow,
			double[] positions
			) {
			Transform2D displayFromClient =
				display.ImageToDisplay *
				new Transform2D(angle, 1, centre);

			using(Pen redPen = new Pen(Color.Yellow)) {
				foreach(double position in positions) {
					graphics.DrawLine(redPen,
						(PointF) ( displayFromClient * new Vector2D(position, CaliperWindow.Top    - 1) ),
						(PointF) ( displayFromClient * new Vector2D(position, CaliperWindow.Bottom + 1) )
						);
				}
			}
		}

		/// <summary>
		/// A null hitInfo counts as Interior. Each blade is drawn in Edit style while it is being
		/// dragged, in Feedback style when the hover hit names it, and in Normal style otherwise.
		/// Nothing is painted during a move or rotate drag, because Animate paints the preview with
		/// the provisional geometry.
		/// </summary>
		protected override void Draw(Graphics graphics, Display display, object hitInfo) { 
			CaliperHitKind	feedback		= hitInfo == null ? CaliperHitKind.Interior : ( CaliperHitKind ) hitInfo;
			ImageStyle leftEdit				= this.animatingLeftBlade_ ? ImageStyle.Edit : (feedback == CaliperHitKind.LeftBlade  ? ImageStyle.Feedback : ImageStyle.Normal);
			ImageStyle rightEdit			= this.animatingRightBlade_ ? ImageStyle.Edit : (feedback == CaliperHitKind.RightBlade ? ImageStyle.Feedback : ImageStyle.Normal);
			
			if (this.animatingDrag_)
				return;

			this.Draw(graphics, 
				this.DisplayedCentre,
				this.caliperWindow_,
				this.Angle,
				Blade1Position,
				Blade2Position,
				display,
				true,
				true,
				leftEdit,
				rightEdit,
				this.animatingLeftBlade_ == false && this.animatingRightBlade_ == false,
				this.OutOfBounds,
				this.Pass,
				this.Found
				);
		}


		/// <summary>
		/// All geometry comes in through the parameters, so Animate can draw provisional centres,
		/// windows, angles and blades without changing stored state. The layers are painted in a
		/// fixed order: tolerometer, blade result or fail marker, search box, caliper graphic,
		/// all-edges overlay, out-of-bounds fill, and grab handles. Because of this order, the
		/// out-of-bounds fill covers everything painted before it.
		/// </summary>
		void Draw(	Graphics	graphics,
					Vector2D	centre,
					Box			caliperWindow,
					Angle		angle,
					double		blade1Position,
					double		blade2Position,
					Display		display,
					Boolean		drawArrow,
					Boolean		drawGrabHandles,
					ImageStyle	leftBladeStyle,
					ImageStyle	rightBladeStyle,
					Boolean		drawStuffInDisplay,
					Boolean		isOutOfBounds,
					Boolean		isPass,
					Boolean		isFound
					) {
			GadgetRenderOptions GadgetRenderOptions = display.RenderOptions as GadgetRenderOptions;

			graphics.SmoothingMode = SmoothingMode.HighQuality;

			Transform2D displayFromImage = display.ImageToDisplay;
			// The client frame is the caliper's own frame, rotated by the angle and moved to the
			// centre at scale 1. The diagonal elements of ImageToDisplay are read as the
			// horizontal and vertical zoom.
			Transform2D imageFromClient = new Transform2D(angle, 1, centre);
			Transform2D displayFromClient = displayFromImage * imageFromClient;
			double displayZoomX = displayFromImage.Element00;
			double displayZoomY = displayFromImage.Element11;


			// The tolerometer appears only when the part finder is enabled and passing, or when
			// the part finder is disabled and the trigger mode is not OnCamera.
			if((this.Document.PartFinderEnabled && this.Document.PartFinder.Pass) || (this.Document.TriggerMode != GadgetConfigTriggerMode.OnCamera && !this.Document.PartFinderEnabled)) {
				if(GadgetRenderOptions.ShowThermometers) {
					this.DrawTolerometer(
						display,
						graphics,
						display.ImageToDisplay * centre,
						caliperWindow_.BoundingBox(displayFromClient).Width/2 + 5.0,
						displayFromImage,
						this.InvertOutput,
						this.ThresholdHigh,
						this.LocalSensor.ImageSize.Height);
				}
			}

			Boolean isSelected = display.SelectedShapes.Contains(this);

			// Draw blade edges selected by the last run of the tool.
			if(drawArrow && !isOutOfBounds) {
				// Each blade line is nudged one display pixel left and up, with the pixel
				// converted to client units by the zoom, and a double-headed arrow joins the
				// blades at the window's vertical centre.
				if(isFound) {
					using(Pen bladePen = new Pen(isPass ? Gadget.PassColor : Gadget.FailColor, 2.0f)) {

						graphics.DrawLine(
							bladePen,
							(PointF)( displayFromClient * new Vector2D(blade1Position - 1/displayZoomX, caliperWindow.Top - 1/displayZoomY)),
							(PointF)( displayFromClient * new Vector2D(blade1Position - 1/displayZoomX, caliperWindow.Bottom))
							);
						graphics.DrawLine(
							bladePen,
							(PointF)( displayFromClient * new Vector2D(blade2Position - 1/displayZoomX, caliperWindow.Top - 1/displayZoomY)),
							(PointF)( displayFromClient * new Vector2D(blade2Position - 1/displayZoomX, caliperWindow.Bottom))
							);
						// The arrowheads are 8 pixels long unless the stored Length is under 16,
						// in which case they shrink to half the length minus one. For example, a
						// length of 10 gives 4. This check reads the stored Length, not the blade
						// values passed in.
						float arrowSize = 8;
						if(isFound && (this.Length < arrowSize * 2)) {
							arrowSize = (float)this.Length / 2.0f - 1.0f;
						}
						Gadget.DrawLineWithArrowHeads(	graphics,
							bladePen,
							displayFromClient * new Vector2D(blade1Position, caliperWindow.Centre.Y),
							displayFromClient * new Vector2D(blade2Position, caliperWindow.Centre.Y),
							isFound, isFound,
							arrowSize, arrowSize);
					}
				} else {
					// When nothing is found, a dashed fail-coloured line runs along the window's
					// axis at y = 0, with a 10-pixel gap in the middle holding a circle with an X.
					// The endpoints are rounded to whole display pixels. For example, endpoints
					// (0,0) and (100,0) give a centre at 50, penLength 50, penA at 45 and penB at
					// 55, so the gap runs from 45 to 55.
					using(Pen failPen = new Pen(Gadget.FailColor, 2.0f)) {
						failPen.DashStyle = DashStyle.Dash;
						Vector2D penStart = displayFromClient * new Vector2D(caliperWindow.Left, 0);
						penStart.X = Math.Round(penStart.X);
						penStart.Y = Math.Round(penStart.Y);
						Vector2D penEnd = displayFromClient * new Vector2D(caliperWindow.Right, 0);
						penEnd.X = Math.Round(penEnd.X);
						penEnd.Y = Math.Round(penEnd.Y);

						Vector2D penCenter = (penStart + penEnd)/2;
						Double halfArrowSize = 5;
						Double penLength = (penCenter - penStart).Length;
						Vector2D penA = penStart + (penLength - halfArrowSize) / penLength * (penCenter - penStart);
						Vector2D penB = penStart + (penLength + halfArrowSize) / penLength * (penCenter - penStart);						
						graphics.DrawLine(failPen, (PointF) penStart, (PointF) penA);
						graphics.DrawLine(failPen, (PointF) penB, (PointF) penEnd);

						graphics.DrawEllipse(Gadget.FailPen, (float)(penCenter.X - halfArrowSize), (float)(penCenter.Y - halfArrowSize), (float)(halfArrowSize*2), (float)(halfArrowSize*2));
						graphics.DrawLine(Gadget.FailPen, (float)(penCenter.X - halfArrowSize), (float)(penCenter.Y - halfArrowSize), (float)(penCenter.X + halfArrowSize), (float)(penCenter.Y + halfArrowSize));
						graphics.DrawLine(Gadget.FailPen, (float)(penCenter.X + halfArrowSize), (float)(penCenter.Y - halfArrowSize), (float)(penCenter.X - halfArrowSize), (float)(penCenter.Y + halfArrowSize));
					}
				}
			}

			// Draw search region.
			if(isSelected || GadgetRenderOptions.ShowSearchRegionWhenNotSelected) {
				// The search box is drawn with a dashed pen only when this gadget cannot be
				// selected and the render options ask for that style.
				Boolean useDashedPen = (this.CanSelect == false && GadgetRenderOptions.UseDashedPenWhenNotSelectable);
				SearchBox.DrawBox(graphics, caliperWindow, displayFromClient, displayFromImage, isSelected, isPass, useDashedPen);
			}

			// Draw caliper graphic feedback.
			int rulerWidth = XMath.IRound((2 + FancyCaliperGraphic.RulerHeight * 0.5) / displayFromImage.Element00);
			// The ruler sits (2 + RulerHeight/2) display pixels above the window, converted to
			// image units by dividing by the zoom, so it keeps its on-screen spacing at any zoom.
			// When the mouse is not over the display, both blades are forced to Frozen style.
			if(!display.MouseHovering) leftBladeStyle = rightBladeStyle = ImageStyle.Frozen;
			// The caliper graphic's position and blades are updated on every paint, but it is
			// drawn only for a selected gadget that is not out of bounds, which is checked on the
			// stored state, and only when the grab-handle option is on.
			this.caliperGraphic_.Centre = imageFromClient * new Vector2D(0, caliperWindow.Top - rulerWidth);
			this.caliperGraphic_.Angle = angle;
			this.caliperGraphic_.Blade1Position = blade1Position;
			this.caliperGraphic_.Blade2Position = blade2Position;
			this.caliperGraphic_.RulerExtentLeft = caliperWindow.Left;
			this.caliperGraphic_.RulerExtentRight = caliperWindow.Right;
			if(isSelected && !this.OutOfBounds && GadgetRenderOptions.ShowGrabHandlesWhenSelected) {
				this.caliperGraphic_.Draw(graphics, display, leftBladeStyle, rightBladeStyle, drawStuffInDisplay);
			}

			// Draw all edges!
			if (this.DrawAllEdges) {
				// The edge search runs again on every repaint on the displayed image, which is
				// cast to GrayImage, using the geometry being drawn and the stored sensitivity.
				double[] edges = SimulatorSensor.LengthDetectorFindAllEdges(
										(GrayImage) display.Image,
										centre,
										angle.ToRadians(),
										caliperWindow.UpperLeft,
										caliperWindow.LowerRight,
										this.sensitivity_
										);
				DrawEdges(display, graphics, centre, angle, caliperWindow, edges);
			}

			// Fill when out of bounds. Paint over the caliper guts
			if(isOutOfBounds) {
				// This is painted after the blades, ruler and edges so that it covers them.
				SearchBox.DrawFilledBox(graphics, caliperWindow, displayFromClient, InteriorBrush);
			}

			if(drawGrabHandles) {
				// The handles are two size handles at the bottom corners and a rotation handle on
				// the bottom side. They are shown only when the stored window's image bounding box
				// lies on the image.
				if(isSelected && GadgetRenderOptions.ShowGrabHandlesWhenSelected && !isOutOfBounds && isOnImage(display, caliperWindow_.BoundingBox(imageFromClient))) {
					SearchBox.DrawHandle(graphics, caliperWindow, displayFromClient, SearchBoxCorner.BottomLeft);
					SearchBox.DrawHandle(graphics, caliperWindow, displayFromClient, SearchBoxCorner.BottomRight);
					SearchBox.DrawRotationHandle(graphics, caliperWindow, displayFromClient, SearchBoxSide.Bottom);
				}
			}

	        // When the gadget is selected, the geometry that was just drawn becomes the animation
	        // state. During an interior drag this means the last preview's centre and size, which
	        // DragStop then commits. The (int) casts truncate sizes here, while Animate rounds
	        // them.
	        if(isSelected) {
		        this.AnimatedSize = new Size(
				        (int) caliperWindow.Width,
				        (int) caliperWindow.Height
				        );
		        this.AnimatedCenter = centre;
		        this.AnimatedAngle = angle;
				this.UpdateAnimationString(true, false);
	        }
        }


		/// <summary>
		/// Handles win over everything else. Next comes the caliper graphic, which covers the
		/// blades. Otherwise the result is an Interior hit whose distance is the smallest of the
		/// distances to the box outline and to the blade or axis lines.
		/// </summary>
		protected override ShapeHitInfo HitTest(Vector2D point, Display display) {
			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromClient = new Transform2D(this.Angle, 1.0, this.DisplayedCentre);
			Transform2D displayFromClient = displayFromImage * imageFromClient;
			GadgetRenderOptions GadgetRenderOptions = display.RenderOptions as GadgetRenderOptions;

			Boolean isSelected = display.SelectedShapes.Contains(this);
					
		    // Hit-test with size or rotation handle if the box is being drawn
			if(isSelected || GadgetRenderOptions.ShowSearchRegionWhenNotSelected) {
				if(!this.OutOfBounds) {
					double sizeHandleHit0 = 0, sizeHandleHit1 = 0, rotationHandleHit = 0;
					// This holds whether the window's image bounding box is on the image. Handles
					// are hit-tested only when that is true, and the caliper graphic is told when
					// it is false.
					Boolean offImageCwBlade2Size = isOnImage(display, caliperWindow_.BoundingBox(imageFromClient));
					if(offImageCwBlade2Size) {
						// The bottom-left corner is reported as SizeHandle2 and the bottom-right
						// corner as SizeHandle1. Cursor, Animate and DragStop all use this same
						// mapping.
						bool sizeHandle0Hit	 = SearchBox.HandleHitTest(point, display.HitDistance, caliperWindow_, displayFromClient, SearchBoxCorner.BottomLeft,  ref sizeHandleHit0);
						bool sizeHandle1Hit	 = SearchBox.HandleHitTest(point, display.HitDistance, caliperWindow_, displayFromClient, SearchBoxCorner.BottomRight, ref sizeHandleHit1);
						bool rotationHandleWasHit	 = SearchBox.RotationHandleHitTest(point, display.HitDistance, caliperWindow_, displayFromClient, SearchBoxSide.Bottom, ref rotationHandleHit);

						if(sizeHandle0Hit || sizeHandle1Hit || rotationHandleWasHit) {
							// The smallest of the three handle distances decides the hit. On a
							// tie, the order is SizeHandle2, then SizeHandle1, then the rotation
							// handle.
							double minDist = sizeHandleHit0;
							minDist = (minDist < sizeHandleHit1) ? minDist : sizeHandleHit1;
							minDist = (minDist < rotationHandleHit) ? minDist : rotationHandleHit;
							if(minDist == sizeHandleHit0)
								return new ShapeHitInfo(0, CaliperHitKind.SizeHandle2);
							else if(minDist == sizeHandleHit1)
								return new ShapeHitInfo(0, CaliperHitKind.SizeHandle1);
							else if(minDist == rotationHandleHit)
								return new ShapeHitInfo(0, CaliperHitKind.RotationHandle);
						}
					}

					// A non-null result from the caliper graphic is returned at once and is never
					// compared with the distances to the box.
					ShapeHitInfo sh = this.caliperGraphic_.HitTest(point, display, 
							isSelected, this.OutOfBounds || !offImageCwBlade2Size);
					if(sh != null) return sh;
				}
			}


			// If none of the checks below contributes a distance, the Interior hit keeps
			// Double.MaxValue, so it never wins over a closer shape.
			Double distance = Double.MaxValue;
			if(isSelected || GadgetRenderOptions.ShowSearchRegionWhenNotSelected || this.OutOfBounds) {
				distance = SearchBox.BoxHitTest(point, caliperWindow_, displayFromClient);
			}

			if(!this.OutOfBounds) {
				// A found result can be grabbed by its connecting line or either blade line.
				// Otherwise the window's centre axis is used, matching what Draw paints in each
				// case.
				if(this.Found) {
					LineSegment[] lines = new LineSegment[] {
						new LineSegment(new Vector2D(Blade1Position, caliperWindow_.Centre.Y), new Vector2D(Blade2Position, caliperWindow_.Centre.Y)),
						new LineSegment(new Vector2D(Blade1Position, caliperWindow_.Top     ), new Vector2D(Blade1Position, caliperWindow_.Bottom)),
						new LineSegment(new Vector2D(Blade2Position, caliperWindow_.Top     ), new Vector2D(Blade2Position, caliperWindow_.Bottom))
					};
					foreach(LineSegment line in lines)
						distance = Math.Min(distance, (displayFromClient * line).DistanceFrom(point));
				}
				else {
					LineSegment centerLineSegment = new LineSegment(new Vector2D(caliperWindow_.Left, 0), new Vector2D(caliperWindow_.Right, 0));
					distance = Math.Min(distance, (displayFromClient * centerLineSegment).DistanceFrom(point));
				}
			}
			
			return new ShapeHitInfo(distance, CaliperHitKind.Interior);
		}

		protected override System.Windows.Forms.Cursor Cursor(object hitInfo) {
			// The size handle cursors depend on the box angle. A blade hit in either direction
			// uses the angle-based blade cursor.
			switch((CaliperHitKind) hitInfo) {
				case CaliperHitKind.Interior:		return System.Windows.Forms.Cursors.SizeAll;
				case CaliperHitKind.SizeHandle1:	return SearchBox.GetHandleCursor(SearchBoxCorner.BottomRight, Angle);
				case CaliperHitKind.SizeHandle2:	return SearchBox.GetHandleCursor(SearchBoxCorner.BottomLeft, Angle);
				case CaliperHitKind.RotationHandle:	return SearchBox.GetRotationHandleCursor();
				case CaliperHitKind.LeftBlade:
				case CaliperHitKind.RightBlade:		return GetBladeCursor();
				default:							return System.Windows.Forms.Cursors.Arrow;
			}
		}

		/// <summary>
		/// The cursor is picked from the caliper angle so that it points along the caliper. Below
		/// 30 degrees either way it is west-east, from 30 up to 60 it is NWSE, from -30 down to -60
		/// it is NESW, and anything else is north-south. For example, 45 gives NWSE, -45 gives NESW
		/// and 75 gives NS.
		/// </summary>
		System.Windows.Forms.Cursor GetBladeCursor() {
			double degrees = Angle.ToDegrees();
			double absDegrees = Math.Abs(degrees);
			if(absDegrees >= 0.0 && absDegrees < 30.0) return System.Windows.Forms.Cursors.SizeWE;
			if(degrees >= 30.0 && degrees < 60.0 ) return System.Windows.Forms.Cursors.SizeNWSE;
			if(degrees <= -30.0 && degrees > -60.0) return System.Windows.Forms.Cursors.SizeNESW;
			else return System.Windows.Forms.Cursors.SizeNS;
		}

		/// <summary>
		/// The mouse offset is projected onto the caliper axis with |offset|·cos(offset angle −
		/// caliper angle). For example, at angle 0 a drag of (-30, 40) gives 50·(-0.6) = -30
		/// pixels. The result is returned as a new blade 1 and a window clone, and CaliperWindow
		/// itself is never assigned here.
		/// </summary>
		void ComputeNewParamsAfterMovingLeftBlade(Display display, Vector2D dragStart, Vector2D currentPosition, Vector2D centre, out double newBlade1Position, out Box caliperWindow) {
			double zoom = display.ImageToDisplay.Element00;
	
			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromClient = new Transform2D(this.Angle, 1, centre);
			Transform2D clientFromImage = imageFromClient.Inverse();
			Transform2D displayFromClient = displayFromImage * imageFromClient;
			Transform2D clientFromDisplay = displayFromClient.Inverse();
			double delta = this.ExtraSearchRegionSize * zoom;
			
			Vector2D offset = currentPosition - dragStart;
			double horizontalOffset = offset.Length * Math.Cos((offset.Angle - this.Angle).ToRadians());
			
			// Compute the unit vector parallel to the calipers
			Angle normalizedAngle = this.Angle;
			// This unit vector along the caliper is applied to display-space points to move the
			// blade by the projected offset.
			Vector2D caliperVectorClient = new Vector2D(
					Math.Cos(normalizedAngle.ToRadians()),
					Math.Sin(this.Angle.ToRadians())
					);

			// Compute the clipping edges
			Box rectOfDisplay = new Box(0, 0, display.Width, display.Height);

			// The clone lets the window be widened for the preview without touching the stored
			// window.
			caliperWindow = CaliperWindow.Clone();

			// This is the top of blade 1 mapped to display coordinates. The new blade point is
			// built from here in display space and then mapped back to client x.
			Vector2D topClient = displayFromClient * new Vector2D(this.Blade1Position, caliperWindow.Top);

			// Moving left can carry the blade off the screen, so lines through the blade's top and
			// bottom, along the caliper angle, are clipped to the display. The shorter of the two
			// distances to the clip start sets the furthest allowed leftward offset.
			if(horizontalOffset < 0) {
				// Compute the clipping lines for the caliper edges
				Line leftEdgeInDisplay  = new Line(topClient,    this.Angle);
				LineSegment leftEdgeClipped  = leftEdgeInDisplay.Clip(rectOfDisplay);

				Vector2D bottomClient = displayFromClient * new Vector2D(this.Blade1Position, caliperWindow.Bottom);
				Line rightEdgeInDisplay = new Line(bottomClient, this.Angle);
				LineSegment rightEdgeClipped = rightEdgeInDisplay.Clip(rectOfDisplay);

				// Clamp the horizontal offset to the negative number of pixels that fit on the display
				double x = -Math.Min(
					(leftEdgeClipped.Start - topClient).Length,
					(rightEdgeClipped.Start - bottomClient).Length);

				// If the clip yields no usable distance, the blade follows the mouse without a
				// display clamp, only capped so it never passes blade 2.
				if(double.IsNaN(x)) {
					newBlade1Position = (clientFromDisplay * (topClient + horizontalOffset * caliperVectorClient)).X - 
								(clientFromImage * centre).X;
					newBlade1Position = Math.Min(newBlade1Position, this.Blade2Position);
					return;
				}

				// Unless we're out of bounds,
				//	Clamp blade1Position to the left edge of the horizontal extent of the display.
				horizontalOffset = Math.Max(horizontalOffset, x);
				// The blade is held at the display edge. The window's left side is then pushed out
				// to ExtraSearchRegionSize beyond the blade, converted to display pixels by the
				// zoom, but not past the display edge.
				newBlade1Position = (clientFromDisplay * (topClient + horizontalOffset * caliperVectorClient)).X - 
							(clientFromImage * centre).X;

				// and clamp the width of caliperWindow to the horizontal extent of the display
				double width = Math.Max(horizontalOffset - delta, x);
				{
					// The window only ever grows here. Its left edge moves only when the new point
					// lies outside the current left, and it is set one unit inside that point.
					Vector2D ulInImage = clientFromDisplay * (topClient + width * caliperVectorClient);
					double ulInImageX = ulInImage.X - (clientFromImage * centre).X;
					if(ulInImageX < caliperWindow.Left) {
						caliperWindow.UpperLeft = new Vector2D(
							ulInImageX + 1,
							caliperWindow.Top + 1);
					}
				}
			}
			else {
				// Moving right stays within the current extent, so the blade just follows the
				// projected offset and is capped at blade 2.
				newBlade1Position = (clientFromDisplay 
						* (topClient + horizontalOffset * caliperVectorClient)
						).X - (clientFromImage 
							* centre
							).X;
				newBlade1Position = Math.Min(newBlade1Position, this.Blade2Position);
			}
		}

		/// <summary>
		/// This mirrors the left-blade computation for blade 2. Positive offsets are clamped at the
		/// clipped end of the lines through the blade's top and bottom, the window's right side can
		/// grow by the extra margin, and negative moves are floored at blade 1.
		/// </summary>
		void ComputeNewParamsAfterMovingRightBlade(Display display, Vector2D dragStart, Vector2D currentPosition, Vector2D centre, out double newBlade2Position, out Box caliperWindow) {
			double zoom = display.ImageToDisplay.Element00;
			double delta = this.ExtraSearchRegionSize * zoom;

			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromClient = new Transform2D(this.Angle, 1, centre);
			Transform2D clientFromImage = imageFromClient.Inverse();
			Transform2D displayFromClient = displayFromImage * imageFromClient;
			Transform2D clientFromDisplay = displayFromClient.Inverse();

			Vector2D offset = currentPosition - dragStart;
			double horizontalOffset = offset.Length * Math.Cos((offset.Angle - this.Angle).ToRadians());
			
			// Compute the unit vector parallel to the calipers
			Angle normalizedAngle = this.Angle;
			Vector2D caliperVectorClient = new Vector2D(
					Math.Cos(normalizedAngle.ToRadians()),
					Math.Sin(this.Angle.ToRadians())
					);

			// Compute the clipping edges
			Box rectOfDisplay = new Box(0, 0, display.Width, display.Height);

			caliperWindow = CaliperWindow.Clone();

			Vector2D topInDisplay = displayFromClient * new Vector2D(this.Blade2Position, caliperWindow.Top);

			// The clip end gives the furthest rightward offset that stays on the display.
			if(horizontalOffset > 0) {
				// Compute the clipping lines for the caliper edges
				Line leftEdgeOfCaliper  = new Line(topInDisplay,    this.Angle);
				LineSegment leftEdgeClipped  = leftEdgeOfCaliper.Clip(rectOfDisplay);

				Vector2D bottomInDisplay = displayFromClient * new Vector2D(this.Blade2Position, caliperWindow.Bottom);
				Line rightEdgeOfCaliper = new Line(bottomInDisplay, this.Angle);
				LineSegment rightEdgeClipped = rightEdgeOfCaliper.Clip(rectOfDisplay);

				// Clamp the horizontal offset to the positive number of pixels that fit on the display
				double x = Math.Min(
					(leftEdgeClipped.End - topInDisplay).Length,
					(rightEdgeClipped.End - bottomInDisplay).Length);

				// If the clip yields no usable distance, the blade follows the mouse, floored so
				// it stays at or right of blade 1.
				if(double.IsNaN(x)) {
					newBlade2Position = (clientFromDisplay * (topInDisplay + horizontalOffset * caliperVectorClient)).X - 
								(clientFromImage * centre).X;
					newBlade2Position = Math.Max(newBlade2Position, this.Blade1Position);
					return;
				}

				// Clamp blade2Position to the right edge of the horizontal extent of the display.
				horizontalOffset = Math.Min(horizontalOffset, x);
				newBlade2Position = (clientFromDisplay * (topInDisplay + horizontalOffset * caliperVectorClient)).X - 
							(clientFromImage * centre).X;

				// and clamp the width of caliperWindow to the horizontal extent of the display
				double width = Math.Min(horizontalOffset + delta, x);
				{
					// The right edge moves only outward, one unit inside the computed point, so
					// the window never shrinks during a blade drag.
					Vector2D lrInImage = clientFromDisplay * (topInDisplay + width * caliperVectorClient);
					double lrInImageX = lrInImage.X - (clientFromImage * centre).X;
					if(lrInImageX > caliperWindow.Right) {
						caliperWindow.LowerRight = new Vector2D(
							lrInImageX - 1,
							caliperWindow.Bottom - 1);
					}
				}
			}
			else {
				newBlade2Position = (clientFromDisplay 
						* (topInDisplay + horizontalOffset * caliperVectorClient)
						).X - (clientFromImage 
							* centre
							).X;
				newBlade2Position = Math.Max(newBlade2Position, this.Blade1Position);
			}
		}

		/// <summary>
		/// Resizing cannot make the window smaller than this square, which scales with image width.
		/// For example, a width of 1000 gives IRound(39.89) = 40 on each side.
		/// </summary>
		protected Size minSearchRegionSize() {
			int minSearchRegionSize = XMath.IRound(0.0398936170212766 * this.LocalSensor.ImageSize.Width);
			return new Size(minSearchRegionSize, minSearchRegionSize);
		}

		/// <summary>
		/// The largest allowed window is twice the image width by half the image height. For
		/// example, a 640×480 image gives 1280×240.
		/// </summary>
		protected Size maxSearchRegionSize() {
			Size imageSize = this.LocalSensor.ImageSize;
			return new Size(imageSize.Width * 2, this.LocalSensor.ImageSize.Height / 2);
		}

		/// <summary>
		/// Paints one preview frame for the kind of hit that started the drag. Moves and rotations
		/// run the simulated detector on the displayed image so the preview shows a live result and
		/// analog output. Resizes redraw the stored blades without running it. Blade drags also
		/// search for the nearest edge and mark it. Stored settings are left untouched; only
		/// animation fields and AnalogOut change.
		/// </summary>
		protected override Cursor Animate(
			Graphics graphics,
			Vector2D dragStart,
			Vector2D currentPosition,
			object hitInfo,
			Display display
			) {
			System.Windows.Forms.Cursor cursor = XCursors.Move;
			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromDisplay = displayFromImage.Inverse();
			Transform2D imageFromClient = new Transform2D(this.Angle, 1.0, this.Centre);
			Transform2D clientFromImage = imageFromClient.Inverse();
			
			CaliperHitKind kind = (CaliperHitKind) hitInfo;

			switch (kind) {
			case CaliperHitKind.Interior:
				{
					// Clip the box size so that we can't drag it off the of the image
					Box timeToDrawCaliperWindow = this.boxKicker.ClipAndMoveBox(display, this.CaliperWindow, imageFromClient, imageFromDisplay * dragStart, imageFromDisplay * currentPosition);
					Vector2D newCenter = timeToDrawCaliperWindow.Centre;
					timeToDrawCaliperWindow.Move(-timeToDrawCaliperWindow.Centre);
					this.AnimatedSize = new Size(
							(int) Math.Round(timeToDrawCaliperWindow.Width),
							(int) Math.Round(timeToDrawCaliperWindow.Height)
							);
					this.AnimatedCenter = newCenter;

					// Actually run the tool, so we can provide interactive feedback.
					LengthDetectorRunResult runInfo = SimulatorSensor.LengthDetectorRun( (GrayImage) display.Image,
						newCenter,
						this.Angle,
						timeToDrawCaliperWindow.UpperLeft,
						timeToDrawCaliperWindow.LowerRight,
						(int) this.EdgeSelectionMode,
						this.ExpectedPosition1, this.ExpectedPosition2,
						this.IsLightToDark1, this.IsLightToDark2,
						this.Sensitivity,
						this.Threshold, this.ThresholdHigh);

					// A failed preview run places the blades at the expected positions clamped
					// into the preview window, the same fallback UpdateResult uses.
					double newBlade1Position = runInfo.IsFound ? runInfo.Position1 : XMath.Clamp(this.ExpectedPosition1, timeToDrawCaliperWindow.Left, timeToDrawCaliperWindow.Right);
					double newBlade2Position = runInfo.IsFound ? runInfo.Position2 : XMath.Clamp(this.ExpectedPosition2, timeToDrawCaliperWindow.Left, timeToDrawCaliperWindow.Right);

					Draw(	graphics,
						newCenter,
						timeToDrawCaliperWindow,
						this.Angle,
						newBlade1Position,
						newBlade2Position,
						display,
						true,
						false,
						ImageStyle.Normal,
						ImageStyle.Normal,
						true,
						runInfo.IsOutOfBounds,
						runInfo.IsPass,
						runInfo.IsFound
						);

					this.AnalogOut = runInfo.AnalogOut;
					// Setting this flag stops the normal Draw override from painting the stored
					// geometry over the preview.
					this.animatingDrag_ = true;
					cursor = XCursors.Move;
			   }
				break;
		       
			case CaliperHitKind.SizeHandle1:
			case CaliperHitKind.SizeHandle2:
				{
				// The dragged corner is mapped from display to client coordinates, and the new
				// window is limited to the minimum and maximum search region sizes.
				Box resizeWindow = SearchBox.ComputeResizeDimensions(
					display.Image.Size, 
					clientFromImage * imageFromDisplay * currentPosition, 
					caliperWindow_, 
					imageFromClient, 
					kind == CaliperHitKind.SizeHandle1 ? SearchBoxCorner.BottomRight : SearchBoxCorner.BottomLeft,
					minSearchRegionSize(), 
					maxSearchRegionSize(), 
					1
					);

					Draw(	graphics, 
						this.Centre,
						resizeWindow,
						this.Angle,
						this.Blade1Position,
						this.Blade2Position,
						display,
						false,
						false,
						ImageStyle.Normal,
						ImageStyle.Normal,
						true,
						this.OutOfBounds,
						this.Pass,
						this.Found
						);

					cursor = XCursors.Grab;
					}
				break;

			case CaliperHitKind.RotationHandle:
				{
					// The new angle comes from the pointer position in client coordinates relative
					// to the bottom side, and the detector is re-run at that angle with the stored
					// centre and window.
					Angle newAngle = SearchBox.ComputeNewAngle(display, clientFromImage * imageFromDisplay * currentPosition, caliperWindow_, imageFromClient, Angle, SearchBoxSide.Bottom, 1);
					LengthDetectorRunResult runInfo = SimulatorSensor.LengthDetectorRun(
							(GrayImage) display.Image,
							this.Centre,
							newAngle,
							this.CaliperWindow.UpperLeft,
							this.CaliperWindow.LowerRight,
							(int) this.EdgeSelectionMode,
							this.ExpectedPosition1, this.ExpectedPosition2,
							this.IsLightToDark1, this.IsLightToDark2,
							this.Sensitivity,
							this.Threshold, this.ThresholdHigh
							);
					double newBlade1Position = runInfo.IsFound ? runInfo.Position1 : XMath.Clamp(this.ExpectedPosition1, this.CaliperWindow.Left, this.CaliperWindow.Right);
					double newBlade2Position = runInfo.IsFound ? runInfo.Position2 : XMath.Clamp(this.ExpectedPosition2, this.CaliperWindow.Left, this.CaliperWindow.Right);

					Draw(	graphics,
						this.Centre,
						this.CaliperWindow,
						newAngle,
						newBlade1Position,
						newBlade2Position,
						display,
						true,
						false,
						ImageStyle.Normal,
						ImageStyle.Normal,
						true,
						runInfo.IsOutOfBounds,
						runInfo.IsPass,
						runInfo.IsFound
						);

					this.AnalogOut = runInfo.AnalogOut;
					this.animatingDrag_ = true;
					cursor = XCursors.Grab;
					}
				break;
		       
			case CaliperHitKind.LeftBlade:
				{
					double left;
					Box leftBoxMatte;
					// The preview draws the provisional blade 1 and widened window while keeping
					// blade 2 as stored.
					ComputeNewParamsAfterMovingLeftBlade(display, dragStart, currentPosition, this.Centre, out left, out leftBoxMatte);
					
					Draw(graphics,
						this.Centre,
						leftBoxMatte,
						this.Angle,
						left,
						this.Blade2Position,
						display,
						false,
						false,
						ImageStyle.Feedback,
						ImageStyle.Normal,
						true,
						this.OutOfBounds,
						this.Pass,
						this.Found
						);

					// The edge search runs from the window's left edge to blade 2, starting from
					// the provisional blade, so the highlighted edge is the one DragStop will
					// take.
					LengthDetectorNearestEdge nearestEdge = SimulatorSensor.LengthDetectorFindNearestEdge(
							(GrayImage) display.Image,
							this.Centre,
							this.Angle,
							leftBoxMatte.UpperLeft,
							new Vector2D(this.Blade2Position, leftBoxMatte.Bottom),
							this.Sensitivity,
							left
							);

					if(nearestEdge.Found) {
						DrawEdge(display, graphics, Centre, Angle, leftBoxMatte, nearestEdge.Position);
					}
					
					animatingLeftBlade_ = true;
					cursor = GetBladeCursor();
					}
				break;
		       
			case CaliperHitKind.RightBlade:
				{
					double right;
					Box rightBoxMatte;
					// The preview draws the provisional blade 2 and widened window, keeping blade
					// 1 as stored.
					ComputeNewParamsAfterMovingRightBlade(display, dragStart, currentPosition, this.Centre, out right, out rightBoxMatte);
					
					Draw(graphics, 
						this.Centre,
						rightBoxMatte,
						this.Angle,
						this.Blade1Position,
						right,
						display,
						false,
						false,
						ImageStyle.Normal,
						ImageStyle.Feedback,
						true,
						this.OutOfBounds,
						this.Pass,
						this.Found
						);

					// The search span runs from blade 1 to the window's right edge, starting from
					// the provisional blade position.
					LengthDetectorNearestEdge nearestEdge = SimulatorSensor.LengthDetectorFindNearestEdge(
							(GrayImage) display.Image,
							this.Centre,
							this.Angle,
							new Vector2D(this.Blade1Position, rightBoxMatte.Top),
							rightBoxMatte.LowerRight,
							this.Sensitivity,
							right
							);
					if(nearestEdge.Found) {
						DrawEdge(display, graphics, Centre, Angle, rightBoxMatte, nearestEdge.Position);
					}

					animatingRightBlade_ = true;
					cursor = GetBladeCursor();
					}
				break;
			}
	
			return cursor;
		} // animate

		/// <summary>
		/// This is an extra margin in image units that scales with image width. For example, a
		/// width of 1000 gives IRound(79.79) = 80, twice the minimum search region side. The blade
		/// computations multiply it by the zoom to get display pixels.
		/// </summary>
		public int ExtraSearchRegionSize {
			get { 
				return XMath.IRound(0.0797872340425532 * this.LocalSensor.ImageSize.Width);
			}
		}

		/// <summary>
		/// Commits the drag using the final point, for the same hit kinds Animate previews.
		/// Interior moves take the centre and size last recorded during the preview. Afterwards,
		/// every path resets the box kicker and the animation flags.
		/// </summary>
		protected override void DragStop(Vector2D dragStart, Vector2D dragEnd, object hitInfo, Display display) {
			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromDisplay = displayFromImage.Inverse();
			Transform2D imageFromClient = new Transform2D(this.Angle, 1.0, this.Centre);
			Transform2D clientFromImage = imageFromClient.Inverse();

			CaliperHitKind kind = (CaliperHitKind) hitInfo;


	        switch (kind) {
	        case CaliperHitKind.Interior:
					// Computing these things means repeating some math necessary for the drawing,
					// so we might as well drag them along for delayed painting.
				{
					// These values come from the last preview frame through Draw's selected
					// branch, so the committed position matches what was shown. The new box is
					// built from the width and height only, so the setter sees it centred.
					this.Centre = this.AnimatedCenter;
					this.CaliperWindow = new Box(this.AnimatedSize.Width, this.AnimatedSize.Height);
					imageFromClient = new Transform2D(this.Angle, 1.0, this.Centre);
					clientFromImage = imageFromClient.Inverse();
				}
				break;
		       
	        case CaliperHitKind.SizeHandle1:
	        case CaliperHitKind.SizeHandle2:
				{
				Box resizeWindow = SearchBox.ComputeResizeDimensions(
					display.Image.Size, 
					clientFromImage * imageFromDisplay * dragEnd, 
					caliperWindow_, 
					imageFromClient, 
					kind == CaliperHitKind.SizeHandle1 ? SearchBoxCorner.BottomRight : SearchBoxCorner.BottomLeft,
					minSearchRegionSize(), 
					maxSearchRegionSize(), 
					1
					);
				// Both thresholds are scaled by old width over new width before the window is
				// assigned, since the setter replaces caliperWindow_. For example, a threshold of
				// 30 with the width going from 200 to 300 becomes 20.
				this.Threshold      = XMath.IRound(this.Threshold      * caliperWindow_.Width / resizeWindow.Width);
				this.ThresholdHigh  = XMath.IRound(this.ThresholdHigh  * caliperWindow_.Width / resizeWindow.Width);
				this.CaliperWindow = resizeWindow;
				}
				break;
		        
	        case CaliperHitKind.RotationHandle:
				{
				Angle newAngle = SearchBox.ComputeNewAngle(display, clientFromImage * imageFromDisplay * dragEnd, caliperWindow_, imageFromClient, Angle, SearchBoxSide.Bottom, 1);
				this.Angle = newAngle;
				}
				break;
		       
	        case CaliperHitKind.LeftBlade:
				{
					double blade1Position;
					Box caliperWindow;
					// The blade drag is committed only if an edge is found near the final blade
					// position. Otherwise nothing changes and the drag is dropped.
					ComputeNewParamsAfterMovingLeftBlade(display, dragStart, dragEnd, Centre, out blade1Position, out caliperWindow);
				
					LengthDetectorNearestEdge nearestEdge = SimulatorSensor.LengthDetectorFindNearestEdge(
							(GrayImage) display.Image,
							this.Centre,
							this.Angle,
							caliperWindow.UpperLeft,
							new Vector2D(this.Blade2Position, caliperWindow.Bottom),
							this.Sensitivity,
							blade1Position
							);

					// The new thresholds come from the blade-to-blade distance as a percentage of
					// the new window's width, plus or minus 10 and clamped to 0–100. For example,
					// blade 2 at 60, the edge at -40 and a width of 200 give 50, so Threshold is
					// 40 and ThresholdHigh is 60. The expected positions are set before the
					// window, so the window setter shifts and clamps them along with its
					// recentring.
					if(nearestEdge.Found) {
					// Calculate the new threshold
					int leftSensitivity	= XMath.IRound((this.Blade2Position - nearestEdge.Position) / caliperWindow.Width * 100);
					int t1				= XMath.Clamp(leftSensitivity - 10, 0, 100);
					int t2				= XMath.Clamp(leftSensitivity + 10, 0, 100);
					this.EdgeSelectionMode		= EdgeSelectionModeEnum.FirstEdge;
					this.ExpectedPosition1		= nearestEdge.Position;
					this.ExpectedPosition2		= this.Blade2Position;
					this.IsLightToDark1		= nearestEdge.LightToDark;
					this.CaliperWindow			= caliperWindow;
					this.ThresholdHigh			= t2;
					this.Threshold				= t1;
					}
				}
				break;
		       
	        case CaliperHitKind.RightBlade:
				{
					double blade2Position;
					Box caliperWindow;
					// This mirrors the left-blade commit, with the percentage measured from blade
					// 1 to the found edge and the result stored in the second expected position
					// and polarity.
					ComputeNewParamsAfterMovingRightBlade(display, dragStart, dragEnd, Centre, out blade2Position, out caliperWindow);

					LengthDetectorNearestEdge nearestEdge = SimulatorSensor.LengthDetectorFindNearestEdge(
							(GrayImage) display.Image,
							this.Centre,
							this.Angle,
							new Vector2D(this.Blade1Position, caliperWindow.Top),
							caliperWindow.LowerRight,
							this.Sensitivity,
							blade2Position
							);

					// For example, blade 1 at -50, the edge at 50 and a window width of 200 give
					// 50, so the thresholds become 40 and 60.
					if(nearestEdge.Found) {
						// Calculate the new threshold
						int rightSensitivity	= XMath.IRound((nearestEdge.Position - Blade1Position) / caliperWindow.Width * 100);
						int t1				= XMath.Clamp(rightSensitivity - 10, 0, 100);
						int t2				= XMath.Clamp(rightSensitivity + 10, 0, 100);
						this.EdgeSelectionMode		= EdgeSelectionModeEnum.FirstEdge;
						this.ExpectedPosition1		= this.Blade1Position;
						this.ExpectedPosition2		= nearestEdge.Position;
						this.IsLightToDark2		= nearestEdge.LightToDark;
						this.CaliperWindow			= caliperWindow;
						this.ThresholdHigh			= t2;
						this.Threshold				= t1;
					}
				}
				break;
			}

		   // This runs for every hit kind, including those that commit nothing, so the next drag
		   // starts from a clean state.
		   this.boxKicker.Reset();
		   this.animatingDrag_ = this.animatingLeftBlade_ = this.animatingRightBlade_ = false;
		} // dragStop

		/// <summary>
		/// Abandons a drag by clearing only the box kicker and the three animation flags. Animate
		/// never assigns the stored window, centre, angle or blades, so there is nothing else to
		/// roll back.
		/// </summary>
		protected override void DragCancel() {
		   this.boxKicker.Reset();
		   this.animatingDrag_ = this.animatingLeftBlade_ = this.animatingRightBlade_ = false;
		} // dragCancel
		/// <summary>
		/// Starts true and is shared by all instances through the static UseFancyGraphic property.
		/// </summary>
		private static Boolean useFancyGraphic_ = true;
		#endregion // Drawing & animation
	} // class LengthDetector
}
