/*
 * Keeps the settings of a contour-matching part finder and mirrors every change to the sensors
 * over Rpc. It draws the model rectangle, the search region, the found contour and a thermometer
 * on a Display. Setting a property pushes the value to LocalSensor and, when it is a different
 * object, to SensorX. Download sends the fields and the model image to a sensor, and Upload reads
 * them back. UpdateResult stores the latest match, which IsFound, ContourPoints, PoseToDisplay and
 * NewResults then read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using Cognex.Utilities;
using Cognex.Windows.Forms;
using Cognex.Mathematics;
using Cognex.VS03Shared;

namespace Cognex.VS03
{
	/// <summary>
	/// A part finder that uses an edge point matching model.
	/// 
	/// Parameters Exposed:
	///		Rotation Range: Specifies the angle range in which a part can be rotated 
	///			when it is to be found.
	///		Coarseness: Coarseness setting of the part finder.
	///		Accuracy: Accuracy setting of the part finder.
	/// </summary>
	[Serializable]
	public class PfContourPartFinder : PartFinderGadget
	{
		/// <summary>
		/// Static, so every instance shares the single icon that OnScreenIcon loads the first time
		/// it is read.
		/// </summary>
		private static Image onScreenIcon_;

		#region Public Properties

		/// <summary>
		/// Not serialized, so a deserialized gadget starts with result_ null: IsFound is false and
		/// PoseToDisplay falls back to NominalCenter.
		/// </summary>
		[NonSerialized]
		PfContourPartFinderResult result_;
		/// <summary>
		/// Set by UpdateResult and cleared by the NewResults getter.
		/// </summary>
		bool newResults_;

		public virtual bool IsFound
		{
			get {
				// False both before any result arrives and after UpdateResult has set result_ to
				// null for an untrained gadget.
				return result_ != null && result_.Found;
			}
		}

		/// <summary>
		/// Defaults to the range -5.0 to 5.0, the same values Download sends unless a setter or
		/// Upload changes them.
		/// </summary>
		RangeD rotationRange_ = new RangeD(-5.0, 5.0);
		public RangeD RotationRange
		{
			get
			{
				return rotationRange_;
			}
			set
			{
				// Equals guard: setting the same range again sends no Rpc, marks nothing changed
				// and raises no notification.
				if (!value.Equals(rotationRange_)) {
					rotationRange_ = value;
					LocalSensor.Rpc.SetPfPartFinderRotationRange(rotationRange_);
					// Skipped when SensorX is LocalSensor, so the value is never sent twice to the
					// same sensor.
					if (SensorX != LocalSensor) {
						SensorX.Rpc.SetPfPartFinderRotationRange(rotationRange_);
					}
					// A rotation change reports DocumentRunMode.LiveHardware, while coarseness and
					// accuracy report DocumentRunMode.SoftwareTest.
					Document.GadgetChanged(DocumentRunMode.LiveHardware, true);
					OnPropertyChanged("RotationRange");
				}
			}
		}

		/// <summary>
		/// Defaults to 50.0, the same starting value as accuracy_.
		/// </summary>
		double coarseness_ = 50.0;
		public double Coarseness
		{
			get {return coarseness_;}
			set {
				if (!value.Equals(coarseness_)) {
					coarseness_ = value;
					LocalSensor.Rpc.SetPfPartFinderCoarseness(coarseness_);
					if (SensorX != LocalSensor) {
						SensorX.Rpc.SetPfPartFinderCoarseness(coarseness_);
					}
					Document.GadgetChanged(DocumentRunMode.SoftwareTest, true);
					OnPropertyChanged("Coarseness");
				}
			}
		}
		
		double accuracy_ = 50.0;
		public double Accuracy
		{
			get {return accuracy_;}
			set {
				if (!value.Equals(accuracy_)) {
					accuracy_ = value;
					LocalSensor.Rpc.SetPfPartFinderAccuracy(accuracy_);
					if (SensorX != LocalSensor) {
						SensorX.Rpc.SetPfPartFinderAccuracy(accuracy_);
					}
					Document.GadgetChanged(DocumentRunMode.SoftwareTest, true);
					OnPropertyChanged("Accuracy");
				}
			}
		}
		
		#endregion

		#region Placement and UI

		/// <summary>
		/// Called when the user has completed placing the gadget in the image.
		/// Creates a new Part Finder.
		/// </summary>
		public override bool PlacementMouseUp(Display display, MouseEventArgs e, Sensor simulator)
		{
			// Detaches OnDisplayPaint so that handler stops running on repaints once placement
			// ends.
			display.Paint -= OnDisplayPaint;
			// update visual graphics
			display.Invalidate();
			// The dragged rectangle spans selStart_ to selNow_, and ComputeModelRectangle turns it
			// into the model rectangle sent to the simulator.
			Rectangle r = Utility.CreateRectangle(selStart_, selNow_);
			Rectangle modelRect = ComputeModelRectangle(r, display);
			Name = string.Format(CultureInfo.CurrentUICulture, NameRoot, 1);
			// Order matters: the part finder must exist before placement. The first Upload brings
			// back the pose and model, which sets NominalCenter. ComputeSearchRegion uses that
			// NominalCenter, and the second Upload fetches the resulting search region.
			simulator.Rpc.CreatePartFinder(Name, "PfContourPartFinder");
			simulator.Rpc.ManualPlacePartFinder(modelRect, (GrayImage)display.Image);
			Upload(simulator);			// upload pose and model
			// construct the search region
			simulator.Rpc.ComputeSearchRegion(NominalCenter, true);
			Upload(simulator);			// upload search region

			// An untrained gadget shows a warning and returns false without becoming the DragShape
			// or advancing SetupState.
			if (!IsTrained) {
				// alert the user if this locator cannot be trained

				Utility.ShowMessageBox((IWin32Window)display, Cognex.VS03.Properties.Resources.InsufficientFeatures2, 
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			} else {
				// The animated box takes the model image size and starts at the nominal position.
				AnimatedSize = new Size(Model.Width, Model.Height);
				AnimatedCenter = NominalCenter;
				display.DragShape = this;
				UpdateAnimationString(false, false);
				SetupState = SetupStateValue.PlacementComplete;
				AnimationStickyString = AnimationString;		// this is now the sticky part of the animation
																// area which changes more rarely

				return true;
			}
		}

		/// <summary>
		/// Creates a Window Form for user interaction.
		/// </summary>
		public override Control CreateEditor(Display display, UndoBuffer<Document> undoBuffer)
		{
			return new PfContourPartFinderEditor(this, undoBuffer);
		}

		/// <summary>
		/// Draws the Part Finder graphics.
		/// </summary>
		protected override void Draw(Graphics graphics, Display display, object hitInfo)
		{
			// Contour points are drawn first, so the region outlines and thermometer paint over
			// them.
			if (IsFound) {
				DrawPoints(graphics, display, ContourPoints, Pass);
			}
			DrawSearchRegion(graphics, display);
			DrawModelRectangle(graphics, display);
			DrawTrainable(graphics, display);
			DrawThermometer(graphics, display);
			RefreshAnimationString(display);
		}

		protected void DrawSearchRegion(Graphics graphics, Display display)
		{
			 GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;
			bool selected = display.SelectedShapes.Contains(this);
			bool dashed = !CanSelect && renderOptions.UseDashedPenWhenNotSelectable;

			Transform2D imageToDisplay = display.ImageToDisplay;
			// Zero rotation, scale 1, centred on SearchRegionCentre; composing with ImageToDisplay
			// maps box-local coordinates straight to display pixels.
			Transform2D searchBoxPose = new Transform2D(Angle.FromDegrees(0), 1, SearchRegionCentre);
			Transform2D pose = imageToDisplay * searchBoxPose;

			Box searchBoxShape = new Box(SearchRegion.Width, SearchRegion.Height);
			SearchBox.DrawBox(graphics, searchBoxShape, pose, imageToDisplay, selected, Pass, dashed);

			// Outside free-run, the handle is the bottom-right corner. In free-run it is one side:
			// Bottom when the machine direction is horizontal, Right otherwise.
			if (selected) {
				if (Document.TriggerMode != GadgetConfigTriggerMode.Freerun) {
					SearchBox.DrawHandle(graphics, searchBoxShape, pose, SearchBoxCorner.BottomRight);
				} else if (this.Document.MachineDirectionHorizontal) {
					SearchBoxSide modelSide = SearchBoxSide.Bottom;
					SearchBox.DrawHandle(graphics, searchBoxShape, pose, modelSide);
				} else {
					SearchBoxSide modelSide = SearchBoxSide.Right;
					SearchBox.DrawHandle(graphics, searchBoxShape, pose, modelSide);
				}
			}
		}

		protected void DrawTrainRegion(Graphics graphics, Display display)
		{
			 GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;
			bool selected = display.SelectedShapes.Contains(this);
			bool dashed = !CanSelect && renderOptions.UseDashedPenWhenNotSelectable;

			// Draws nothing unless selected. Otherwise it draws a model-sized box at NominalCenter
			// and adds two corner handles when ShowGrabHandlesWhenSelected is set.
			if (!selected) {
				return;
			}

			Transform2D imageToDisplay = display.ImageToDisplay;
			Transform2D trainBoxPose = new Transform2D(Angle.FromDegrees(0), 1, NominalCenter);
			Transform2D pose = imageToDisplay * trainBoxPose;

			Box trainBoxShape = new Box(model_.Size.Width, model_.Size.Height);
			SearchBox.DrawBox(graphics, trainBoxShape, pose, imageToDisplay, selected, Pass, dashed);

			if (selected && renderOptions.ShowGrabHandlesWhenSelected) {
				SearchBox.DrawHandle(graphics, trainBoxShape, pose, SearchBoxCorner.BottomRight);
				SearchBox.DrawHandle(graphics, trainBoxShape, pose, SearchBoxCorner.TopLeft);
			}
		}

		protected void DrawTrainable(Graphics graphics, Display display)
		{
			// Shades a model-sized region at NominalCenter, ignoring any found pose.
			if (Trainable) {
				Transform2D imageToDisplay = display.ImageToDisplay;
				Transform2D trainBoxPose = new Transform2D(Angle.FromDegrees(0), 1, NominalCenter);
				Transform2D pose = imageToDisplay * trainBoxPose;

				Box trainBoxShape = new Box(model_.Size.Width, model_.Size.Height);
				SearchBox.DrawModelRegion(graphics, trainBoxShape, pose);
			}
		}

		/// <summary>
		/// Draws results found as a contour.
		/// </summary>
		protected static void DrawPoints(Graphics graphics, Display display, Vector2D[] contour, bool isPass)
		{
			Transform2D imageToDisplay = display.ImageToDisplay;

			if (contour != null) {
				Pen edgePen = isPass ? PassPen : FailPen;

				using (Brush indexBrush = new SolidBrush(Color.FromArgb(120, edgePen.Color))) {

					using (GraphicsPath path = new GraphicsPath()) {
						for (int i = 0; i < contour.Length; i++) {
							Vector2D p = imageToDisplay * contour[i];
							// Each point becomes a 1×1 ellipse at its mapped display position, and
							// the whole path is stroked by a single DrawPath call.
							path.AddEllipse((float)p.X, (float)p.Y, 1.0f, 1.0f);
						}
						graphics.DrawPath(edgePen, path);
					}
				}
			}
		}

		/// <summary>
		/// Draws training rectangle as a boundary. (This corresponds to the "Nominal Position" whereas the
		/// search box corresponds to the "Search Region.")
		/// </summary>
		protected void DrawModelRectangle(Graphics graphics, Display display)
		{
			GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;
			// Follows the found pose when there is a match, otherwise the nominal one, so the
			// rectangle tracks the part.
			Transform2D poseToDisplay = PoseToDisplay(display);
			Size baseRectangle = new Size(model_.Size.Width, model_.Size.Height);
			DrawAffineRectangularRegion(graphics, renderOptions, poseToDisplay, baseRectangle, InteriorBrush);
		}

		/// <summary>
		/// Draws a thermometer at the search region when the gadget is selected.
		/// </summary>
		private void DrawThermometer(Graphics graphics, Display display)
		{
			GadgetRenderOptions renderOptions = display.RenderOptions as GadgetRenderOptions;
			bool selected = display.SelectedShapes.Contains(this);

			if (selected && renderOptions.ShowThermometers) {
				Transform2D imageToDisplay = display.ImageToDisplay;
				// Element00 of the transform is used as the image-to-display scale. For example, a
				// search width of 200 at scale 0.5 gives a height of 100, and 50 is passed as the
				// half height.
				double scale = imageToDisplay.Element00;

				int thermometerHeight = (int)Math.Round(SearchRegion.Size.Width * scale);
				Vector2D thermometerPosition = imageToDisplay * SearchRegionCentre;
				DrawThermometer(display, graphics, thermometerPosition, thermometerHeight / 2.0, imageToDisplay, false, LocalSensor.ImageSize.Height);
			}
		}
		#endregion

		#region Properties

		public System.Drawing.Image OnScreenIcon
		{
			get
			{
				if (onScreenIcon_ == null) 
					onScreenIcon_ = Cognex.VS03.Properties.Resources.Pattern2Image;
				return onScreenIcon_;
			}
		}

		internal System.Drawing.Brush InteriorBrush
		{
			get
			{
				// Fail brush whenever Pass is false, pass brush otherwise.
				if (!Pass)
					return Gadget.TransparentFailBrush;
				else
					return Gadget.TransparentPassBrush;
			}
		}

		#endregion

		#region Static utility functions

		private static Vector2D normalize(Vector2D v)
		{
			// A zero-length vector is returned as is, which avoids dividing by zero; dilation
			// along that direction then adds nothing.
			if (v.Length == 0.0)
				return v;                           // no adjacent edge, return v unchanged
			else
				return 1.0 / v.Length * v;
		}

		private static PointF[] PointsFromMappedRectangle(Transform2D xf, Size r, double dilate)
		{
			// region of interest
			// +--------------+
			// | a.      c.   |
			// |              |
			// | b.      d.   |
			// +--------------+
			// ideally c.-a. and d.-b are parallel to the X axix.

			Vector2D halfSearchDiagonal = ((double)0.5 * new Vector2D((double)r.Width, (double)r.Height));
			// Maps the corners from model-centred coordinates. For r = 100×40 the half diagonal is
			// (50,20), so a = (-50,-20), c = (50,20), b = (-50,20) and d = (50,-20) before
			// mapping.
			Vector2D a = xf.MapPoint(-halfSearchDiagonal);
			Vector2D c = xf.MapPoint(+halfSearchDiagonal);
			Vector2D b = xf.MapPoint(new Vector2D(-halfSearchDiagonal.X, +halfSearchDiagonal.Y));
			Vector2D d = xf.MapPoint(new Vector2D(+halfSearchDiagonal.X, -halfSearchDiagonal.Y));

			// create four dilated points in parallelogram
			Vector2D u = normalize(a - b);			// b-to-a line
			Vector2D v = normalize(d - a);			// a-to-d line

			u *= dilate;
			v *= dilate;

			a += (u - v);
			b += (-u - v);
			d += (u + v);
			c += (-u + v);

			// Order a, d, c, b walks the perimeter, so the polygon does not cross itself.
			return new PointF[] {Vector2D.ToPointF(a), Vector2D.ToPointF(d),Vector2D.ToPointF(c),Vector2D.ToPointF(b)};
		
		}

		#endregion

		#region Shape and graphics interface

		private Transform2D PoseToDisplay(Display display)
		{
			// No result, or no match, gives zero rotation at NominalCenter. A match uses
			// result_.Rotation in degrees and result_.Position.
			if (result_ == null || !result_.Found) {
				return display.ImageToDisplay * new Transform2D(Angle.FromDegrees(0), 1, NominalCenter);
			} else {
				return display.ImageToDisplay * new Transform2D(Angle.FromDegrees(result_.Rotation), 1, result_.Position);
			}
		}

		protected void DrawAffineRectangularRegion(Graphics graphics, GadgetRenderOptions renderOptions, Transform2D xf, 
			Size rect, Brush interior)
		{
			// The dashed pen is used only when the gadget cannot be selected and the render
			// options ask for dashes.
			Pen borderPen = (CanSelect ||!renderOptions.UseDashedPenWhenNotSelectable ) ? Gadget.BorderPen : Gadget.DashedBorderPen;
			// Dilating by 1.0 pushes the outline one unit beyond the model edge in each direction.
			PointF[] points = PointsFromMappedRectangle(xf, rect, 1.0);
			if (interior != null)
				graphics.FillPolygon(interior, points);
			graphics.DrawPolygon(borderPen, points);
		}

		#endregion

		#region IVS-SVS functions

		public override void DownloadRetrainable(Sensor sensor)
		{
			ImageWrapper wrapper = new ImageWrapper(model_);
			sensor.Rpc.SetPartFinderModelImage(wrapper);
		}

		internal override void Download(Sensor sensor)
		{
			// The base state goes first, then the three parameters, then the model image through
			// DownloadRetrainable.
			base.Download(sensor);
			sensor.Rpc.SetPfPartFinderRotationRange(rotationRange_);
			sensor.Rpc.SetPfPartFinderCoarseness(coarseness_);
			sensor.Rpc.SetPfPartFinderAccuracy(accuracy_);
			DownloadRetrainable(sensor);
		}

		public override void UploadRetrainable(Sensor sensor)
		{
			ImageWrapper wrapper = sensor.Rpc.GetPartFinderModelImage();
			model_ = (GrayImage)wrapper;
			OnPropertyChanged("Model");
		}

		internal override void Upload(Sensor sensor)
		{
			base.Upload(sensor);
			// Assigns the fields directly, bypassing the setters, so nothing is sent back over
			// Rpc. Only RotationRange gets a notification here, and UploadRetrainable raises
			// "Model".
			rotationRange_ = sensor.Rpc.GetPfPartFinderRotationRange();

			coarseness_ = sensor.Rpc.GetPfPartFinderCoarseness();
			accuracy_ = sensor.Rpc.GetPfPartFinderAccuracy();
			OnPropertyChanged("RotationRange");
			UploadRetrainable(sensor);
		}

		public virtual Vector2D[] ContourPoints
		{
			get {
				// Null when the gadget is untrained or has no result yet.
				if (!IsTrained || result_ == null) {
					return null;
				} else {
					return result_.ContourPoints;
				}
			}
		}

		internal override void UpdateResult(PartFinderResult runResult)
		{
			// Any other result type becomes null, and that null is passed to the base as well.
			PfContourPartFinderResult localRunResult = runResult as PfContourPartFinderResult;
			base.UpdateResult(localRunResult);

			result_ = IsTrained ? localRunResult : null;
			// Raised on every update, even when result_ has been set to null.
			NewResults = true;
		}

		/// <summary>
		/// Returns true when a new pattern match comes in
		/// </summary>
		public bool NewResults
		{
			get {
				// Reading clears the flag, so only the first read after an update returns true; a
				// second read returns false.
				bool temp = newResults_;
				newResults_ = false;
				return temp;
			}
			set {
				newResults_ = value;
				// Notification fires only when the flag is set to true, not when it is cleared.
				if (value) OnPropertyChanged("NewResults");
			}
		}
		#endregion
	}
}
