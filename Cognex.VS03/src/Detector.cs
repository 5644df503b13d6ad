/*
 * Keeps an inspection region's identity, name, centre, inversion, fixturing and nominal centre on
 * the client. Each change is pushed through the Rpc of LocalSensor, and also through SensorX when
 * that is a different object. Download and Upload copy the same fields to and from a sensor in
 * bulk. UpdateResult takes in the sensor's latest centre, angle, analog output, off-image flag and
 * pass, and those values then drive InteriorBrush and DisplayedCentre. RectangularDetector adds a
 * rectangle of abstract size, rotated by Angle about DisplayedCentre. Its HitTest picks a handle
 * or the perimeter, Draw renders the region, and Animate previews a resize, rotation or move,
 * filling the Animated values and the shared boxKicker.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.Utilities;
using Cognex.VS03Shared;
using Cognex.Windows.Forms;

namespace Cognex.VS03
{
 /// <summary>
/// The base class for all 1.3 detectors in VS03.
/// <seealso cref="CenteredScaledDetector" />
/// <seealso cref="RectangularDetector" />
/// </summary>
	[Serializable]
	public abstract class Detector : Gadget
	{
		protected Detector()
		{
			// A fresh Guid is drawn for every new instance; only the constructor and NewIdentifier
			// ever write id_, so renaming, Download and Upload leave it alone.
			id_ = Guid.NewGuid();
		}

		//---------------- Clone() ------------------------
		public override Gadget Clone()
		{
			// No detector field is copied here; what the copy carries over depends entirely on
			// Gadget.Clone.
			return base.Clone() as Detector;
		}

		/// <summary>Get the icon drawn in the detector.</summary>
		public abstract Image Image { get; }

		/// <summary>Get a Guid that identifies this instance of this detector across process boundaries and save/restore to disk.</summary>
		/// <value><c>Guid</c> that uniquely identifies this instance of this detector.</value>
		/// <remarks>The <c>Guid</c> for a detector will not change no matter how many times it is run,
		/// no matter what the <c>Name</c> is changed to and no matter it's saved and restored from disk (or changes between programs).
		/// <para>It will change with <see cref="NewIdentifier"/> which is used
		/// in the <see cref="Document.ResultsImportAdapter"/>.  You may not want to call this for any other reason.</para></remarks>
		public Guid Identifier
		{
			get { return id_; }
		}

		/// <summary>Return a new <c>Guid</c> for the detector.</summary>
		/// <returns><c>Guid</c> that uniquely identifies this instance of this detector.</returns>
		/// <remarks>This should almost never be called.  We have written it to be used in the <see cref="Document.ResultsImportAdapter"/>.</remarks>
		public void NewIdentifier()
		{
				// The Guid is replaced in place, so anything keyed on the old Identifier no longer
				// matches this detector.
				id_ = Guid.NewGuid();
		}


		/// <summary>Check whether a string would be a valid <c>Name</c> for this gadget.</summary>
		/// <param name="name"><c>String</c> to check.</param>
		/// <returns><c>True</c> if <c>name</c> is a reasonable name for this detector, <c>false</c> otherwise.</returns>
		/// <remarks>Does not count the detector's own name as one already used.</remarks>
		public bool NameValid(string name)
		{
			// Null and empty names are rejected first, so NameValid("") is false even for a
			// detector with no Document.
			if (String.IsNullOrEmpty(name))
			{
				return false;
			}
			else if (name == Id)
			{
				// The detector's own current name counts as valid, so it never collides with
				// itself in FindDetectorByName.
				return true;
			}
			else if (Document == null)
			{
				// Without a Document there are no other detectors to clash with, so any non-empty
				// name passes.
				return true;
			}
			else
			{
				// A name is free only when no detector in the document already has it.
				return Document.FindDetectorByName(name) == null;
			}
		}

		/// <summary>Get/Set name of detector.</summary>
		public override string Name
		{
			// Name is a view of Id, and Id is the key passed to every Rpc call in this class.
			get { return Id; }
			set
			{
				// Setting the current name again does nothing: no Rpc traffic and no change event.
				if (value != Id)
				{
					if (Document != null)
					{
						// Each sensor is told while Id still holds the old name, because the first
						// argument is the key the sensor looks the gadget up by; assigning Id
						// first would send the new name as the key.
						LocalSensor.Rpc.SetGadgetName(Id, value);
						// SensorX is only called when it is a different object from LocalSensor,
						// so one sensor never receives the same change twice; the same pattern
						// repeats in every setter below.
						if (SensorX != LocalSensor)
						{
							SensorX.Rpc.SetGadgetName(Id, value);
						}
					}
					// Id changes even without a Document, so a detector not yet in a document can
					// still be renamed locally.
					Id = value;
					OnPropertyChanged("Name", DocumentRunMode.Any, false);
				}
			}
		}

		/// <summary>For setting the name on an editor.</summary>
		/// <remarks>Many detector names include a number.  This is the root name of the name.</remarks>
		public virtual string NameRoot
		{
			// A composite format string with one placeholder; for example String.Format(NameRoot,
			// 3) gives "Detector3".
			get { return "Detector{0}"; }
		}


		
		/// <summary>Get a <see cref="Control"/> to use to configure this detector for inclusion in a larger <see cref="RuntimeOperatorControl"/>.</summary>
		/// <param name="display">A <see cref="Display"/> (window) that will be displaying on the sensor as configured.</param>
		/// <param name="undoBuffer">A <see cref="Control"/> to use for offline creation of undo actions.</param>
		/// <returns>A <see cref="Control"/> for configuring the detector.</returns>
		/// <remarks>You should call <code>Control.Dispose</code> when finished with this control (unless you plan to use it again).</remarks>
		public virtual Control CreateEditor(Display display, UndoBuffer<Document> undoBuffer)
		{
			// Null means the detector has no editor, so callers must check for null before hosting
			// or disposing the result.
			return null;
		}

		// ---------------- ToString() ------------
		public override string ToString()
		{
			// Returns Name, which is Id, so lists and combo boxes of detectors show their names.
			return Name;
		}

		/// <summary>Get/Set whether a detector is fixtured.</summary>
		/// <remarks>Not to be confused with <see cref="Detector.SearchMode.Fixturing"/>.</remarks>
		public bool IsFixtured
		{
			get { return isFixtured_; }
			set
			{
				// Only a real change is sent to the sensors and raised as an event.
				if (value != isFixtured_)
				{
					isFixtured_ = value;
					// There is no Document null check here, unlike Name, so LocalSensor must be
					// reachable whenever IsFixtured changes.
					LocalSensor.Rpc.SetDetectorIsFixtured(Id, isFixtured_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetDetectorIsFixtured(Id, isFixtured_);
					}
					OnPropertyChanged("IsFixtured", DocumentRunMode.MustbeOnline, true);
				}
			}
		}
		

		protected bool isOnImage(Display display, Box box)
		{
			// The bounding box spans the displayed image's size, so the box passed in must already
			// be in image coordinates.
			Box boundingBox = new Box(display.Image.Size);
			return boundingBox.Contained(box);
		}




		#region protected utility properties and fields
		/// <summary>
		/// Detectors start fixtured; Upload overwrites this with the sensor's value.
		/// </summary>
		private bool isFixtured_ = true;

		#endregion
		#region public properties

		/// <summary>Get/set location of center of detector's box.</summary>
		/// <value>Location of center detector's box in image co-ordinates.</value>
		public Vector2D Centre
		{
			get { return centre_; }
			set
			{
				if (value != centre_)
				{
					centre_ = value;
					// Centre is in image coordinates and is sent to both sensors, unlike
					// SetCentre, which changes only the local copy.
					LocalSensor.Rpc.SetDetectorCenter(Id, centre_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetDetectorCenter(Id, centre_);
					}
					OnPropertyChanged("Centre", DocumentRunMode.MustbeOnline, true);
				}
			}
		}

		/// <summary>Set location of center of detector's box without telling sensor.</summary>
		/// <param name="value">New center of detector in image co-ordinates.</param>
		internal void SetCentre(Vector2D value)
		{
			// Used by UpdateResult for the centre the sensor reports; sending it back would only
			// echo the sensor's own value, so no Rpc is made.
			if (value != centre_)
			{
				centre_ = value;
				OnPropertyChanged("Centre");
			}
		}

		/// <summary>Get/Set whether or not to invert the output for this search box.</summary>
		/// <value><c>True</c> if box is inverted.</value>
		/// <remarks>When a detector is set to invert, it's output is inverted (the comparison is yes instead of no).</remarks>
		public bool InvertOutput
		{
			get { return invertOutput_; }
			set
			{
				if (invertOutput_ != value)
				{
					invertOutput_ = value;
					LocalSensor.Rpc.SetGadgetIsInvertOutput(Id, invertOutput_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetGadgetIsInvertOutput(Id, invertOutput_);
					}
					// Document is used without a null check, so InvertOutput may only be changed
					// on a detector that belongs to a document.
					Document.GadgetChanged(DocumentRunMode.Doesnt, false);
					OnPropertyChanged("InvertOutput");
				}
			}
		}

		

		#region Unique ID
		
		private Guid id_;	// Unique ID
		#endregion

		private Vector2D centre_;
		/// <summary>
		/// False by default; only the setter and Upload change it.
		/// </summary>
		private bool invertOutput_;

		#endregion
		#region internal properties

		/// <summary> Notify that detector is not located on screen</summary>
		/// <remarks>The center of a detector is reported to the user with respect to the center of the view or the center of the image.
		/// This means that if the user pans or zooms the image, a detectors location will be reported in co-ordinates that were not possible
		/// in the original image.
		/// <para>The coordinates of the center of such a detector are limited to the portions of the visible image that are at the border of the original image.</para>
		/// <para>If <see cref="OutOfBounds"/> is <c>true</c> the user will be told that this search box is off the image with the user interface 
		/// in the dashed image.</para></remarks>
		public bool OutOfBounds
		{
			// Written only by UpdateResult, so it reflects the last result received, not the
			// current Centre.
			get { return outOfBounds_; }
		}

		#endregion



		#region guys that help figure out the real repeatability

		/// <summary>
		/// Backing field for NominalCenter, sent by Download and read by Upload.
		/// </summary>
		private Vector2D rodl_ = new Vector2D();
		/// <summary>Center of box before runlogic.</summary>
		/// <remarks>This value is used to show the difference between the desired center and the actual center on the sensor.</remarks>
		public Vector2D NominalCenter
		{
			get
			{
				return rodl_;
			}
			set
			{
				// No change event and no Rpc here: a new nominal centre reaches a sensor only on
				// the next Download.
				rodl_ = value;
			}
		}

		/// <summary>Get location of center of detector's box.</summary>
		/// <value>Location of center detector's box in image co-ordinates.</value>
		/// <remarks>If the detector is off the image the limited value is returned here.</remarks>
		public Vector2D DisplayedCentre
		{
			get
			{
				// Clamping applies only while the last result was off the image; for example with
				// a 640-pixel-wide image, X = 700 is shown as 640 and X = -20 as 0.
				Vector2D result = Centre;
				if (outOfBounds_)
				{
					result.X = XMath.Clamp(result.X, 0.0, LocalSensor.ImageSize.Width);
					result.Y = XMath.Clamp(result.Y, 0.0, LocalSensor.ImageSize.Height);
				}
				return result;
			}
		}
		#endregion

		// ----------- UpdateResult(DetectorResult) --------
		internal virtual void UpdateResult(DetectorResult detectorResult)
		{
			// Applies one sensor result; the centre goes through SetCentre so the sensor's own
			// value is not sent back to it.
			AnalogOut = detectorResult.AnalogOut;
			SetCentre(detectorResult.Center);
			SetAngle(detectorResult.Angle);
			// This is the only place the off-image flag is set, and it changes what
			// DisplayedCentre and InteriorBrush return.
			outOfBounds_ = detectorResult.OutOfBounds;
			Pass = detectorResult.Pass;
		}

		public static int MaxNoOfDetectors
		{
			get
			{
				// One gadget slot is kept back from detectors, and Math.Max stops the count going
				// negative; for example 10 gadgets allow 9 detectors, and 0 gadgets allow 0.
				return Math.Max(MaxNoOfGadgets - 1, 0);
			}
		}


		/// <summary>Get color of interior of detector (may be null).</summary>
		/// <value><c>Brush</c> that should be used to draw the interior of this box.</value>
		/// <remarks>If the detector is off the image the returned brush is a <c>DiagonalCross</c> hatch brush in the fail color.
		/// <para>Otherwise, if the part finder (when enabled) passed and the document is not free running without a part finder,
		/// the returned brush is a transparent brush based on the result of the last image (<c>Pass</c>).</para>
		/// <para>In all other cases the function returns <code>null</code>.</para></remarks>
		internal Brush InteriorBrush
		{
			get
			{
				// Being off the image takes priority over pass or fail shading.
				if (outOfBounds_)
				{
					return offScreenBrush_;
				}
				else
				{
					// Shading needs the part finder to be off or passed, and the trigger mode to
					// be something other than free run unless the part finder is on. For example,
					// free running with the part finder off gives null, and an enabled part finder
					// that failed also gives null.
					if ((!Document.PartFinderEnabled || Document.PartFinder.Pass)
						&& (Document.TriggerMode != GadgetConfigTriggerMode.FreeRun || Document.PartFinderEnabled))
					{
						if (Pass)
						{
							return TransparentPassBrush;
						}
						else
						{
							return TransparentFailBrush;
						}
					}
				}
				return null;
			}
		}


		#region internal utility methods
		// ------------- GetToolTip(Display) ----------------
		protected override string GetToolTip(Display display)
		{
			// options is used without a null check, so the display's RenderOptions must be a
			// GadgetRenderOptions; the name is the format's only argument.
			GadgetRenderOptions options = display.RenderOptions as GadgetRenderOptions;
			return String.Format(CultureInfo.CurrentUICulture, options.DetectorToolTipFormatString, Name);
		}

		#endregion

		#region private data


		private bool outOfBounds_ = false;
		/// <summary>
		/// Static, so every detector shares one brush and none may dispose it; FailColor is read
		/// once, when the class is first initialised.
		/// </summary>
		private static readonly Brush offScreenBrush_ = new HatchBrush(HatchStyle.DiagonalCross, FailColor);
		#endregion

		// ------------- Upload/Download ------------

		

		internal override void Download(Sensor sensor)
		{
			// Base gadget state goes first, then the detector fields; Upload reads the same four
			// fields, so a field added to one method belongs in the other too.
			base.Download(sensor);
			sensor.Rpc.SetDetectorCenter(Id, centre_);
			sensor.Rpc.SetGadgetIsInvertOutput(Id, invertOutput_);
			sensor.Rpc.SetDetectorIsFixtured(Id, isFixtured_);
			sensor.Rpc.SetDetectorNominalCenter(Id, rodl_);
		}

		internal override void Upload(Sensor sensor)
		{
			base.Upload(sensor);
			// Fields are written directly, so no Rpc echo and no change event is raised for the
			// uploaded values.
			centre_ = sensor.Rpc.GetDetectorCenter(Id);
			invertOutput_ = sensor.Rpc.GetGadgetIsInvertOutput(Id);
			isFixtured_ = sensor.Rpc.GetDetectorIsFixtured(Id);
			rodl_ = sensor.Rpc.GetDetectorNominalCenter(Id);
		}
	}


	/// <summary>An abstract <see cref="Cognex.VS03.Detector"/> for <see cref="SearchBox"/> and <see cref="FindPattern"/>.</summary>
	[Serializable]
	public abstract class RectangularDetector : Detector
	{
		protected RectangularDetector()
		{
		}

		/// <summary>
		/// The unrotated size of the rectangle at image scale; MinSize and MaxSize bound a resize.
		/// </summary>
		protected abstract System.Drawing.Size RectangleSize { get; }
		protected abstract System.Drawing.Size MinSize { get; }
		protected abstract System.Drawing.Size MaxSize { get; }


		#region private
		// ------------ RectangleBox --------------
		protected Box RectangleBox
		{
			get
			{
				System.Drawing.Size size = RectangleSize;
				// This is the rectangle in its own frame; transforms built from Angle and
				// DisplayedCentre place it on the image.
				return new Box(size.Width, RectangleSize.Height);
			}
		}

		// ------------ EnclosingBox(Disply) ---------
		protected Box EnclosingBox(Display display)
		{
			// Maps rectangle coordinates to the display: rotate by Angle, move to DisplayedCentre,
			// then apply the image-to-display transform.
			Transform2D dtoi = display.ImageToDisplay
				* new Transform2D(Angle, 1.0, DisplayedCentre);

			Vector2D size = new Vector2D(RectangleSize.Width, RectangleSize.Height) * .5;
			// All four corners are mapped because any of them can be an extreme once the rectangle
			// is rotated. For example, a 100 by 40 rectangle at 90 degrees and unit zoom gives an
			// enclosing box 40 wide and 100 high.
			Vector2D p0 = dtoi.MapPoint(-size);
			Vector2D p1 = dtoi.MapPoint(size);
			Vector2D p2 = dtoi.MapPoint(new Vector2D(-size.X, size.Y));
			Vector2D p3 = dtoi.MapPoint(new Vector2D(size.X, -size.Y));

			Box result = new Box(p0, p1);
			result.ExpandToInclude(p3);
			result.ExpandToInclude(p2);

			return result;
		}


		// ------------ CalcNewGeometryFromResize(Vector2D, SearchBoxCorner, out Vector2D) ------------
		protected System.Drawing.Size CalcNewGeometryFromResize(Vector2D currentPosition,
			SearchBoxCorner corner, out Vector2D newCenter)
		{
			// Resizes from the current RectangleBox within the class's own size limits.
			return CalcNewGeometryFromResize(currentPosition, corner, out newCenter,
				RectangleBox, MinSize, MaxSize);
		}

		// ------------ CalcNewGeometryFromResize(Vector2D, SearchBoxCorner, out Vector2D, Box, Size, Size) ----------
		protected System.Drawing.Size CalcNewGeometryFromResize(Vector2D currentPosition,
			SearchBoxCorner corner, out Vector2D newCenter, Box originalBox, System.Drawing.Size minSize, System.Drawing.Size maxSize)
		{
			// itor maps the cursor from image coordinates into rectangle coordinates, so the
			// resize is worked out as if the rectangle were unrotated.
			Transform2D rtoi = new Transform2D(Angle, 1.0, DisplayedCentre);
			Transform2D itor = rtoi.Inverse();

			Box newGeometry = SearchBox.ComputeResizeDimensions(LocalSensor.ImageSize,
				itor * currentPosition, originalBox, rtoi, corner, minSize, maxSize, 0);

			// The shift of the box centre is rotated by Angle and added to DisplayedCentre to give
			// the new image centre. For example, at angle 0 with DisplayedCentre (100,100), a box
			// centre 10 to the right of the old one gives (110,100).
			newCenter = newGeometry.Centre - originalBox.Centre;
			newCenter = newCenter.Rotate(Angle);
			newCenter = newCenter + DisplayedCentre;

			// The int casts truncate rather than round, so a width of 99.8 becomes 99.
			return new System.Drawing.Size((int)newGeometry.Width, (int)newGeometry.Height);
		}

		// ------------ CalcIdealCentre(Size, Vector2D, Vector2D) -------------
		protected Vector2D CalcIdealCentre(System.Drawing.Size size, Vector2D dragStart, Vector2D currentPosition)
		{
			// Change center co-ordinates from image to rectangle co-ordinates.
			Vector2D result = DisplayedCentre + (currentPosition - dragStart);

			// Make sure the outline is not out of bounds.
			return SearchBox.ClipCentre(size, result, RectangleBox, Angle, 1);
		}


		// ------------ CalcIdealCentreAndSize(Size, Vector2D, Vector2D) -------------
		protected Vector2D CalcIdealCentreAndSize(System.Drawing.Size size, Vector2D dragStart, Vector2D currentPosition, out System.Drawing.Size newSize)
		{
			Vector2D result = CalcIdealCentreAndSize(size, dragStart, currentPosition, 1, out newSize);			
			return result;
		}

		// ------------ CalcIdealCentreAndSize(Size, Vector2D, Vector2D, int) ---------
		protected Vector2D CalcIdealCentreAndSize(System.Drawing.Size size, Vector2D dragStart, Vector2D currentPosition, int border, out System.Drawing.Size newSize)
		{
			// Change center co-ordinates from image to rectangle co-ordinates.
			Vector2D result = DisplayedCentre + (currentPosition - dragStart);

			// Builds the rectangle's rotated bounding box at the proposed centre so it can be
			// compared with the image size.
			Transform2D rtoi = new Transform2D(Angle, 1.0, result);
			Box rotatedBox = RectangleBox.BoundingBox(rtoi);
			Box maxBox = new Box(size);
			// For example, on a 640 by 480 image, a 500 by 100 rectangle at 90 degrees has a 100
			// by 500 bounding box; that is taller than 480, so the clip-and-move branch runs.
			if (maxBox.Width < rotatedBox.Width || maxBox.Height < rotatedBox.Height)
			{
				// When the rotated rectangle cannot fit, both the centre and the rounded size are
				// taken from the clipped box.
				Box boundingBox = SearchBox.ClipAndMove(size, result, RectangleBox, Angle, 1);
				result = boundingBox.Centre;
				newSize = new System.Drawing.Size(XMath.IRound(boundingBox.Width), XMath.IRound(boundingBox.Height));
			}
			else
			{
				// Make sure the outline is not out of bounds.
				result = SearchBox.ClipCentre(size, result, RectangleBox, Angle, 1);
				// When it fits, only the centre is clipped and the size stays unchanged.
				newSize = RectangleSize;
			}

			return result;
		}

		// ------------ CalcIdealCentreAndSize(Size, Vector2D, Vector2D, Angle, out Size) ----------
		protected Vector2D CalcIdealCentreAndSize(System.Drawing.Size size, Vector2D dragStart, Vector2D currentPosition, Angle angle, out System.Drawing.Size newSize)
		{
			// Change center co-ordinates from image to rectangle co-ordinates.
			Vector2D result = DisplayedCentre + (currentPosition - dragStart);

			Box maxBox = new Box(size);
			// This overload compares the unrotated RectangleBox with the image size. For example,
			// a 500 by 100 rectangle on a 640 by 480 image takes the else branch whatever its
			// angle.
			if (maxBox.Width < RectangleBox.Width || maxBox.Height < RectangleBox.Height)
			{
				Box boundingBox = SearchBox.ClipAndMove(size, result, RectangleBox, angle, 1);
				result = boundingBox.Centre;
				newSize = new System.Drawing.Size(XMath.IRound(boundingBox.Width), XMath.IRound(boundingBox.Height));
			}
			else
			{
				// Make sure the outline is not out of bounds.
				result = SearchBox.ClipCentre(size, result, RectangleBox, angle, 1);
				newSize = RectangleSize;
			}

			return result;
		}

		// ---------------- GetSizeHandleCentre(Transform2D) -------
		private Vector2D GetSizeHandleCentre(Transform2D imageToDisplay)
		{
			Vector2D result  = imageToDisplay * DisplayedCentre;
			// Element00 alone is taken as the zoom, and the offset is applied along the display
			// axes. For example, at zoom 2 a 100 by 40 box centred at display point (300,200)
			// gives (401,241).
			double s = imageToDisplay.Element00;
			double border = 1.0;
			return new Vector2D(
					result.X + s * RectangleSize.Width / 2 + border,
					result.Y + s * RectangleSize.Height / 2 + border
				);
		}
		#endregion


		// ---------------- HitTest(Vector2D, Display, Box, Bool, Bool) --------
		/// <summary>Check if point 'hits' the detector.</summary>
		/// <param name="point">Point in display co-ordinates that the user has clicked on.</param>
		/// <param name="display">A <see cref="Display"/> that is displaying on the sensor.</param>
		/// <param name="searchBox">A <see cref="Box"/> that represents the rectangle of the detector.</param>
		/// <param name="hitRotationHandle">Set <c>true</c> if the user can rotate the detector.</param>
		/// <param name="checkCentre">Set <c>true</c> to test the handles only when the detector lies on the image.</param>
		/// <returns>A <see cref="ShapeHitInfo"/>: index into lines array corresponding to the enclosing rectangle's line that contains <c>point</c> 
		/// or <see cref="HitKind.SizeHandleBottomRight"/> (the low corner handle), <see cref="HitKind.RotationHandle"/> or
		/// <see cref="HitKind.SizeHandleTopLeft"/>.</returns>
		/// <seealso cref="Gadget.HitTest(Vector2D, Display)"/>
		protected ShapeHitInfo HitTest(Vector2D point, Display display, Box searchBox, bool hitRotationHandle, bool checkCentre)
		{
			Transform2D itod = display.ImageToDisplay;
			Transform2D dtoi = itod.Inverse();
			Transform2D rtoi = new Transform2D(Angle, 1.0, DisplayedCentre);
			Transform2D rtod = itod * rtoi;

			bool selected = display.SelectedShapes.Contains(this);

			// handleDistance starts at the largest double and is shared by ref across the three
			// handle tests.
			double handleDistance = double.MaxValue;
			// Handles are tested only on a selected, on-image detector; otherwise only the
			// perimeter is tested.
			if (selected && !OutOfBounds)
			{
				// With checkCentre set, the rectangle's bounding box in image coordinates must lie
				// inside the image, matching Draw, which only draws handles in that case.
				if (!checkCentre || isOnImage(display, searchBox.BoundingBox(rtoi)))
				{
					// Bottom-right is tested first, so it wins wherever the two size handles
					// overlap on a very small box.
					if (SearchBox.HandleHitTest(
						point, display.HitDistance,
						searchBox,
						rtod, SearchBoxCorner.BottomRight, ref handleDistance))
					{
						return new ShapeHitInfo(0.0, HitKind.SizeHandleBottomRight);
					}
					else if (SearchBox.HandleHitTest(
						point, display.HitDistance,
						searchBox,
						rtod, SearchBoxCorner.TopLeft, ref handleDistance))
					{
						return new ShapeHitInfo(0.0, HitKind.SizeHandleTopLeft);
					}
					else if (SearchBox.RotationHandleHitTest(
						point, display.HitDistance,
						RectangleBox, rtod, SearchBoxSide.Left, ref handleDistance))
					{
						// When rotation is not allowed, a rotation-handle hit falls through to the
						// perimeter test instead of returning.
						if (hitRotationHandle)
						{
							return new ShapeHitInfo(0.0, HitKind.RotationHandle);
						}
					}
				}
			}

			// Try and find a segment from the sides that matches the point.
			double perimeterDistance = SearchBox.BoxHitTest(
				point, searchBox, rtod
				);
			// Every other point is reported as a perimeter hit with its measured distance; whether
			// that distance is close enough is left to the caller.
			return new ShapeHitInfo(perimeterDistance, HitKind.Perimeter);
		}


		// ---------------- HitTest(Vector2D, Display, Box) --------
		/// <summary>Check if point 'hits' the detector.</summary>
		/// <param name="point">Point in display co-ordinates that the user has clicked on.</param>
		/// <param name="display">A <see cref="Display"/> that is displaying on the sensor.</param>
		/// <param name="searchBox">A <see cref="Box"/> that represents the rectangle of the detector.</param>
		/// <returns>A <see cref="ShapeHitInfo"/>: index into lines array corresponding to the enclosing rectangle's line that contains <c>point</c> 
		/// or <see cref="HitKind.SizeHandleBottomRight"/> (the low corner handle), <see cref="HitKind.RotationHandle"/> or
		/// <see cref="HitKind.SizeHandleTopLeft"/>.</returns>
		protected ShapeHitInfo HitTest(Vector2D point, Display display, Box searchBox)
		{
			return HitTest(point, display, searchBox, true, true);
		}


		protected override ShapeHitInfo HitTest(Vector2D point, Display display)
		{
			// The default test uses the detector's own rectangle, allows rotation, and requires
			// the rectangle to be on the image before handles can be hit.
			return HitTest(point, display, RectangleBox, true, true);
		}



		// ------------ Draw(Graphics, Display, object, bool, bool) ----------------

		protected void Draw(Graphics graphics, Display display, object hitInfo, bool drawRotationHandle, bool drawResizeHandle, bool drawIconAndTermometer)
		{
			#region first set the context for the detector, the display (returned) and the model (itoe)
			Transform2D itod = display.ImageToDisplay;
			Transform2D dtoi = itod.Inverse();
			// The rectangle is placed at DisplayedCentre, so a detector that is off the image is
			// drawn at its clamped position.
			Transform2D rtoi = new Transform2D(Angle, 1.0, DisplayedCentre);
			Transform2D rtod = itod * rtoi;
			GadgetRenderOptions options = display.RenderOptions as GadgetRenderOptions;
			#endregion
			#region initialize the render colors and get the box from this
			bool selected = display.SelectedShapes.Contains(this);
			// The outline is dashed only when the detector cannot be selected and the render
			// options ask for dashes.
			bool useDashedPen = !CanSelect && options.UseDashedPenWhenNotSelectable;
			// The outline is drawn first, then the optional fill on top of it.
			SearchBox.DrawBox(graphics, RectangleBox, rtod, itod,selected,Pass, useDashedPen);
			#endregion
			// happily this is the same for all detectors that based on archetypes.
			Brush interiorBrush = InteriorBrush;
			// Null means no shading, which covers a failed part finder and free running without
			// one.
			if (interiorBrush != null)
			{
				SearchBox.DrawFilledBox(graphics, RectangleBox, rtod, interiorBrush);
			}
			#region draw handles conditionally if selected or not
			// if the box is selected draw the grab handles.
			if (selected)
			{
				// Handles need a selected detector that is on the image, with grab handles enabled
				// in the options, matching the conditions HitTest uses.
				if (!OutOfBounds
					&& options.ShowGrabHandlesWhenSelected
					&& isOnImage(display, RectangleBox.BoundingBox(rtoi)))
				{
					if (drawResizeHandle)
					{
						SearchBox.DrawHandle(graphics, RectangleBox, rtod, SearchBoxCorner.BottomRight);
						SearchBox.DrawHandle(graphics, RectangleBox, rtod, SearchBoxCorner.TopLeft);
					}
					if (drawRotationHandle)
					{
						SearchBox.DrawRotationHandle(graphics, RectangleBox, rtod, SearchBoxSide.Left);
					}
				}
			}
			#endregion

			#region draw icon & viewer termometers
			if (drawIconAndTermometer)
			{
				#region draw the display icons
				// Displayed center is out of bounds handled in aggregated default
				Vector2D displayCenter = itod * DisplayedCentre;
				Image image = Image;
				int imageWidth = XMath.IRound(RectangleSize.Width * itod.Element00);
				int imageHeight = XMath.IRound(RectangleSize.Height * itod.Element11);
				// Calculate upper left co-ordinate of box.
				int x = XMath.IRound(displayCenter.X - imageWidth / 2.0);
				int y = XMath.IRound(displayCenter.Y - imageHeight / 2.0);
				// Draw the detector icon in the detector tool.

				Vector2D iconCenter = new Vector2D((image.Width + 6) / 2, (image.Height + 6) / 2);

				// The center of the image in display co-ordinates should
				// match the center of the icon.
				Vector2D imageAdjust = RectangleBox.UpperLeft - iconCenter / itod.Element00;
				// The upper-left corner, pulled back by the icon's half size converted to image
				// units, is mapped through rtod, so the icon follows the rotated corner.
				imageAdjust = rtod * imageAdjust;

				// For example, a 16 by 16 icon gives iconCenter (11,11) by integer division, and
				// the icon's top-left is drawn that far up and left of the mapped point.
				graphics.DrawImage(image, (float)(imageAdjust.X - iconCenter.X), (float)(imageAdjust.Y - iconCenter.Y));
				#endregion

				// use the relevant run mode
				if ((Document.PartFinderEnabled && Document.PartFinder.Pass)
					|| (Document.TriggerMode != GadgetConfigTriggerMode.FreeRun && !Document.PartFinderEnabled))
				{
					#region draw the analog meter viewer look (if enabled)
					if (options.ShowThermometers)
					{
						DrawThermometer(display, graphics, displayCenter,
							RectangleBox.BoundingBox(rtod).Width/2 + 5,
							itod, InvertOutput,LocalSensor.ImageSize.Height);
					}
					#endregion
				}
			}
			#endregion

			if (selected) // if the box is selected animate it and mark it dirty
			{
				// A plain redraw of a selected detector also refreshes the Animated values, so the
				// tooltip shows the resting geometry. Sizes are rounded, so 99.5 by 40.2 gives 100
				// by 40.
				AnimatedSize = new System.Drawing.Size((int)Math.Round(RectangleBox.Width), (int)Math.Round(RectangleBox.Height));
				AnimatedCenter = DisplayedCentre;
				AnimatedAngle = Angle;
				UpdateAnimationString(false, false);
			}
		}

		protected override void Draw(Graphics graphics, Display display, object hitInfo)
		{
			// The default drawing includes the rotation handle, the resize handles, the icon and
			// the meter.
			Draw(graphics, display, hitInfo, true, true, true);
		}


		
		protected override Cursor Cursor(object hitInfo)
		{
			// hitInfo must be a boxed HitKind; any other boxed type throws InvalidCastException
			// here.
			switch ((HitKind)hitInfo)
			{
				case HitKind.Perimeter:
					return Cursors.SizeAll;

				case HitKind.SizeHandleTopLeft:
				case HitKind.SizeHandleBottomRight:
					// Both size handles use the bottom-right cursor, turned by Angle.
					return SearchBox.GetHandleCursor(
						SearchBoxCorner.BottomRight, Angle);

				case HitKind.RotationHandle:
					return SearchBox.GetRotationHandleCursor();

				default:
					return Cursors.Default;
			}
		}

		protected override System.Windows.Forms.Cursor Animate(Graphics graphics, Vector2D dragStart, Vector2D currentPosition, object hitObject, Display display)
		{
			#region first define the transforms
			Transform2D itod = display.ImageToDisplay;
			Transform2D dtoi = itod.Inverse();
			#endregion
			#region define the old and new points in displayable co-ordinates
			HitKind hitKind = (HitKind)hitObject;
			// Grab is the cursor for resize and rotation; only the move branch switches it to
			// Move.
			Cursor cursor = XCursors.Grab;
			#endregion
			if (hitKind == HitKind.SizeHandleBottomRight || hitKind == HitKind.SizeHandleTopLeft)
			{
				#region define the transforms for this centre
				// The resize branch pivots on Centre, while the rotation and move branches pivot
				// on DisplayedCentre.
				Transform2D rtoi = new Transform2D(Angle, 1.0, Centre);
				Transform2D rtod = itod * rtoi;
				Transform2D dtor = rtod.Inverse();
				SearchBoxCorner corner = hitKind == HitKind.SizeHandleBottomRight ?
					SearchBoxCorner.BottomRight : SearchBoxCorner.TopLeft;
				#endregion
				#region get the new box and draw it
				// The cursor is mapped from the display into rectangle coordinates, so the new box
				// comes out in the unrotated frame and is drawn with the unchanged rtod.
				Box newDatumBox = SearchBox.ComputeResizeDimensions(LocalSensor.ImageSize,
					dtor * currentPosition, RectangleBox, rtoi, corner,
					MinSize, MaxSize, 0);
				SearchBox.DrawBox(graphics, newDatumBox, rtod, itod,
					false, Pass, false);
				#endregion
				// Set up info for tool tip to display.
				AnimatedSize = new System.Drawing.Size((int)Math.Round(newDatumBox.Width), (int)Math.Round(newDatumBox.Height));
				// The new box centre is mapped to image coordinates, so AnimatedCenter is where
				// the resized rectangle sits on the image.
				AnimatedCenter = rtoi * newDatumBox.Centre;
				#region set the line kicker parameters
				Box idealResizeBox = new Box((int)Math.Round(newDatumBox.Width), (int)Math.Round(newDatumBox.Height));
				idealResizeBox.Centre = AnimatedCenter;
				// The shared boxKicker keeps this box as its ideal box after the resize step.
				boxKicker.idealBox = idealResizeBox;
				#endregion
			}
			else if (hitKind == HitKind.RotationHandle)
			{
				#region Calculate the new angle and box

				Transform2D rtoi = new Transform2D(Angle, 1.0, DisplayedCentre);
				Transform2D itor = rtoi.Inverse();
				Transform2D mtr = itor * dtoi;

				// Resize box if necessary before rotating.
				System.Drawing.Size newSize;
				// Passing DisplayedCentre as both drag points makes a zero drag, so this only
				// checks whether the current rectangle must be clipped, or shrunk, before it is
				// rotated.
				Vector2D clipCenter = CalcIdealCentreAndSize(display.Image.Size, DisplayedCentre, DisplayedCentre, out newSize);
				// A changed centre means clipping moved the box, so the rotation pivot and mtr are
				// rebuilt around the clipped centre.
				if (clipCenter != DisplayedCentre)
				{
					AnimatedCenter = clipCenter;
					AnimatedSize = newSize;
					#region set the line kicker parameters
					Box idealResizeBox = new Box(newSize.Width, newSize.Height);
					idealResizeBox.Centre = AnimatedCenter;
					boxKicker.idealBox = idealResizeBox;
					#endregion
					// Move clipped image to rotational transform space.
					rtoi = new Transform2D(Angle, 1.0, clipCenter);
					itor = rtoi.Inverse();
					mtr = itor * dtoi;
				}
				else
				{
					AnimatedCenter = DisplayedCentre;
					AnimatedSize = new System.Drawing.Size((int)Math.Round(RectangleBox.Width), (int)Math.Round(RectangleBox.Height));
					#region set the line kicker parameters
					Box idealResizeBox = new Box((int)Math.Round(RectangleBox.Width), (int)Math.Round(RectangleBox.Height));
					idealResizeBox.Centre = AnimatedCenter;
					boxKicker.idealBox = idealResizeBox;
					#endregion
				}
				// mtr takes the cursor from the display to the image and then into rectangle
				// coordinates before the new angle is worked out from the left-side rotation
				// handle.
				Angle newAngle =
					SearchBox.ComputeNewAngle(display, mtr * currentPosition,
					RectangleBox, rtoi, Angle, SearchBoxSide.Left, 1);
				AnimatedAngle = newAngle;
				// The pivot and the angle both come from the Animated values, so the preview
				// matches the tooltip.
				Transform2D newTrans = new Transform2D(AnimatedAngle, 1.0, AnimatedCenter);
				Transform2D rtod = itod * newTrans;
				// Rotate the corner to a straight box with respect to the screen, then map to the display.
				SearchBox.DrawBox(graphics, RectangleBox, rtod, itod,
					false, Pass, false);
				#endregion
			}
			else
			{
				#region the default translate action for x,y and isolated angle only
				// Both drag points are mapped to image coordinates; the returned box's centre and
				// rounded size become the Animated values.
				Box rotBox =  boxKicker.ClipAndMoveBox(display,
					RectangleBox, new Transform2D(Angle, 1.0, DisplayedCentre),
					dtoi * dragStart, dtoi * currentPosition
					);
				AnimatedCenter = rotBox.Centre;
				AnimatedSize = new System.Drawing.Size(XMath.IRound(rotBox.Width), XMath.IRound(rotBox.Height));
				// Re-centring on zero lets newTrans place the box at AnimatedCenter without
				// shifting it twice.
				rotBox.Move(-rotBox.Centre);	// Extend by moving center to zero since drawing is on center as origin.
				Transform2D newTrans = new Transform2D(Angle, 1.0, AnimatedCenter);
				Transform2D rtod = itod * newTrans;
				// Rotate the corner to a straight box with respect to the screen, then map to the display.
				SearchBox.DrawBox(graphics, rotBox, rtod, itod,
					false, Pass, false);
				cursor = XCursors.Move;
				#endregion
			}
			// Build the new relevent tooltip.
			UpdateAnimationString(false, false);
			// The caller shows this cursor for the rest of the drag step: Grab for resize and
			// rotation, Move for a move.
			return cursor;
		}

		/// <summary>
		/// One kicker per detector, kept across Animate calls: resize and rotation set its ideal
		/// box, and the move branch asks it for the clipped box.
		/// </summary>
		protected BoxKicker boxKicker = new BoxKicker();
	}
}
