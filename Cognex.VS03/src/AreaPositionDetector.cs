/*
 * Holds the settings and latest results of a detector that finds an object's position inside a
 * rectangular pass/fail region, and draws it on a Display. Each setting property stores its value
 * and, when a document is attached, pushes it to LocalSensor, and also to SensorX when that is a
 * different sensor, then marks the document changed. Download and Upload move all settings to or
 * from a sensor in one pass. During a drag, Animate runs FindAreaPosition on the simulator for the
 * trial region and draws that result, and DragStop commits the final size and centre. UpdateResult
 * stores the run results that Draw and MeterValues show.
 */
namespace Cognex.VS03
{
	using System ;
	using System.Drawing ;
	using System.Drawing.Drawing2D ;
	using System.Windows.Forms ;
	using System.Resources ;
	using System.Xml.Serialization;

	using Cognex.Mathematics;
	using Cognex.Utilities;
	using Cognex.VS03Shared;
	using Cognex.Windows.Forms;
	using System.Globalization;

	[Serializable]
	public class AreaPositionDetector : RectangularDetector
	{
		/// <summary>
		/// Defaults hold until Upload replaces them with the sensor's values: match score 85, with
		/// both axes checked.
		/// </summary>
		private double minMatchScore_ = 85;
		private bool checkHorizontal_ = true;
		private bool checkVertical_ = true;

		public override Control CreateEditor (Display display, UndoBuffer<Document> undoBuffer)
		{
			return new AreaPositionEditor(this, display, undoBuffer) ;
		}

#region Serialization

		public override string NameRoot
		{
			get { return Properties.Resources.ObjectPositionSensorName; }
		}

		/// <summary>
		/// Shared by all instances and loaded on the first read of Image.
		/// </summary>
		private static Image image_ ;
		public override Image Image
		{
			get
			{
				if (image_ == null) 
				{
					image_ = Properties.Resources.PatternImage;
				}
				return image_ ;
			}
		}

		public override string PlacementStart(Display display)
		{
			display.Cursor = PlacementCursor;
			return Properties.Resources.CreateAreaDetectorInstructions;
		}

		/// <summary>
		/// Pass/fail region size in image pixels, X by Y, and the feature size; both keep these
		/// defaults until Upload or a setter changes them.
		/// </summary>
		private Vector2D pfSize_ = new Vector2D(128, 101);
		private Vector2D featureSize_ = new Vector2D(20, 20);

		protected override System.Drawing.Size RectangleSize
		{
			get
			{
				// this is not the displayed size, but the size of the Box updated by the animation
				Vector2D size = PassFailSize;
				// Truncates rather than rounds, so a size of 128.7 by 101.2 gives 128 by 101.
				return new System.Drawing.Size((int)size.X, (int)PassFailSize.Y);
			}
		}

		protected override System.Drawing.Size MaxSize
		{
			get { return new System.Drawing.Size(LocalSensor.ImageSize.Width, LocalSensor.ImageSize.Height); }
		}

		protected override System.Drawing.Size MinSize
		{
			// Lower and upper limits given to the base class for the region size: 8 by 8 up to the
			// sensor's full image size.
			get { return new System.Drawing.Size(8, 8); }
		}

		public double MinMatchScore
		{
			get { return minMatchScore_; }
			set
			{
				// Most setters below follow this pattern: only a real change acts; with a
				// Document, the value goes to LocalSensor and to SensorX when that is another
				// sensor, and the document is then told of a change made while stopped.
				if (value != minMatchScore_)
				{
					minMatchScore_ = value;
					if (Document != null)
					{
						LocalSensor.Rpc.SetAreaPositionDetectorMinMatchScore(Id, minMatchScore_);
						if (SensorX != LocalSensor)
						{
							SensorX.Rpc.SetAreaPositionDetectorMinMatchScore(Id, minMatchScore_);
						}
						Document.GadgetChanged(DocumentRunMode.Stopped, false);
					}
					OnPropertyChanged("MinMatchScore");
				}
			}
		}

		public bool CheckHorizontal
		{
			get { return checkHorizontal_; }
			set
			{
				if (checkHorizontal_ != value)
				{
					checkHorizontal_ = value;
					if (Document != null)
					{
						LocalSensor.Rpc.SetAreaPositionDetectorCheckH(Id, checkHorizontal_);
						if (SensorX != LocalSensor)
						{
							SensorX.Rpc.SetAreaPositionDetectorCheckH(Id, checkHorizontal_);
						}
						Document.GadgetChanged(DocumentRunMode.Stopped, false);
					}
					OnPropertyChanged("CheckHorizontal");
				}
			}
		}

		public bool CheckVertical
		{
			get { return checkVertical_; }
			set
			{
				if (checkVertical_ != value)
				{
					checkVertical_ = value;
					if (Document != null)
					{
						LocalSensor.Rpc.SetAreaPositionDetectorCheckV(Id, checkVertical_);
						if (SensorX != LocalSensor)
						{
							SensorX.Rpc.SetAreaPositionDetectorCheckV(Id, checkVertical_);
						}
						Document.GadgetChanged(DocumentRunMode.Stopped, false);
					}
					OnPropertyChanged("CheckVertical");
				}
			}
		}

		private double matchArea_ = 0;
		/// <summary>
		/// Unlike MinMatchScore, MatchArea and MatchElongation raise no PropertyChanged event.
		/// </summary>
		public double MatchArea
		{
			get { return matchArea_; }
			set
			{
				if (value != matchArea_)
				{
					matchArea_ = value;
					if (Document != null)
					{
						LocalSensor.Rpc.SetAreaPositionDetectorMatchArea(Id, matchArea_);
						if (SensorX != LocalSensor)
						{
							SensorX.Rpc.SetAreaPositionDetectorMatchArea(Id, matchArea_);
						}
						Document.GadgetChanged(DocumentRunMode.Stopped, false);
					}
				}
			}
		}

		private double matchElongation_ = 0;
		public double MatchElongation
		{
			get { return matchElongation_; }
			set
			{
				if (value != matchElongation_)
				{
					matchElongation_ = value;
					if (Document != null)
					{
						LocalSensor.Rpc.SetAreaPositionDetectorMatchElongation(Id, matchElongation_);
						if (SensorX != LocalSensor)
						{
							SensorX.Rpc.SetAreaPositionDetectorMatchElongation(Id, matchElongation_);
						}
						Document.GadgetChanged(DocumentRunMode.Stopped, false);
					}
				}
			}
		}

		public Vector2D PassFailSize
		{
			get { return pfSize_; }
			set
			{
				if (pfSize_ != value)
				{
					pfSize_ = value;
					if (Document != null)
					{
						LocalSensor.Rpc.SetAreaPositionDetectorPassFailSize(Id, pfSize_);
						if (SensorX != LocalSensor)
						{
							SensorX.Rpc.SetAreaPositionDetectorPassFailSize(Id, pfSize_);
						}
						Document.GadgetChanged(DocumentRunMode.Stopped, false);
						// PassFailSize and FeatureSize raise PropertyChanged only when a Document
						// is attached.
						OnPropertyChanged("PassFailSize");
					}
				}
			}
		}

		protected Vector2D FeatureSize
		{
			get { return featureSize_; }
			set
			{
				if (featureSize_ != value)
				{
					featureSize_ = value;
					if (Document != null)
					{
						LocalSensor.Rpc.SetAreaPositionDetectorFeatureSize(Id, featureSize_);
						if (SensorX != LocalSensor)
						{
							SensorX.Rpc.SetAreaPositionDetectorFeatureSize(Id, featureSize_);
						}
						Document.GadgetChanged(DocumentRunMode.Stopped, false);
						OnPropertyChanged("FeatureSize");
					}
				}
			}
		}

		private bool autoSegment_;

		public bool AutoSegment
		{
			get { return autoSegment_; }
			set
			{
				if (value != autoSegment_)
				{
					autoSegment_ = value;
					// AutoSegment and BlobColor reach LocalSensor and Document without a Document
					// check, so both must be set before these properties are assigned.
					LocalSensor.Rpc.SetAreaPositionDetectorAutoSegment(Id, autoSegment_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetAreaPositionDetectorAutoSegment(Id, autoSegment_);
					}
					Document.GadgetChanged(DocumentRunMode.Stopped, false);
					OnPropertyChanged("AutoSegment");
				}
			}
		}

		private BlobObjectColour blobColor_ = BlobObjectColour.White;
		public BlobObjectColour BlobColor
		{
			get { return blobColor_; }
			set
			{
				if (value != blobColor_)
				{
					blobColor_ = value;
					LocalSensor.Rpc.SetAreaPositionDetectorObjectColor(Id, blobColor_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetAreaPositionDetectorObjectColor(Id, blobColor_);
					}
					Document.GadgetChanged(DocumentRunMode.Stopped, false);
					OnPropertyChanged("BlobColor");
				}
			}
		}

		private double objectThreshold_ = 40;
		public double ObjectThreshold
		{
			get { return objectThreshold_; }
			set
			{
				// Changes of 0.001 or less are ignored, e.g. 40 to 40.0005. The event fires even
				// without a Document, and the value reaches the sensors only in manual mode;
				// UpdateResult also overwrites it from each result.
				if (System.Math.Abs(value - objectThreshold_) > 0.001)
				{
					objectThreshold_ = value;
					OnPropertyChanged("ObjectThreshold");
					if (Document != null)
					{
						if (!AutoSegment)
						{
							// when in manual mode, send the value to the sensor
							LocalSensor.Rpc.SetAreaPositionDetectorObjectThreshold(Id, objectThreshold_);
							if (SensorX != LocalSensor)
							{
								SensorX.Rpc.SetAreaPositionDetectorObjectThreshold(Id, objectThreshold_);
							}
							Document.GadgetChanged(DocumentRunMode.Stopped, false);
						}
					}
				}
			}
		}

		private static Cursor placementCursor_ = null;
		private static Cursor PlacementCursor
		{
			get
			{
				if (placementCursor_ == null)
				{
					// Loaded once and shared by all instances.
					placementCursor_ = Utility.LoadColorCursor(Properties.Resources.AreaPositionCursor);
				}
				return placementCursor_;
			}
		}

		public override bool PlacementMouseUp(Display display, MouseEventArgs e, Sensor simulator)
		{
			// The name is NameRoot formatted with 1 under the current UI culture.
			Name = string.Format(CultureInfo.CurrentUICulture, NameRoot,1);
			simulator.Rpc.CreateDetector(Name, "AreaPositionDetector");
			// The click is mapped from display to image coordinates before the simulator places
			// the detector there, and Upload then reads back the size and settings the simulator
			// chose.
			simulator.Rpc.AutoPlaceDetector(Name,
			                                display.ImageToDisplay.Inverse()*
			                                new Vector2D(e.Location.X, e.Location.Y),
			                                display.Image);
			Upload(simulator);

			// show the search box animation
			AnimatedSize = new System.Drawing.Size((int)System.Math.Round(PassFailSize.X),
			                                       (int)System.Math.Round(PassFailSize.Y));
			AnimatedCenter = Centre;
			// Making this the drag shape starts the search-box animation at the rounded region
			// size set just above.
			display.DragShape = this;

			UpdateAnimationString(false, false);

			return true;
		}

		public void ThresholdMouseUp(Display display, MouseEventArgs e)
		{
			// The local sensor rebuilds the detector from the current display image; its new
			// settings are read back with Upload and copied to SensorX when that is another
			// sensor.
			LocalSensor.Rpc.AreaPositionDetectorReplace(Name, display.Image);
			Upload(LocalSensor);
			if (SensorX != LocalSensor)
			{
				Download(SensorX);
			}
			Document.GadgetChanged(DocumentRunMode.Stopped, false);
		}
#endregion
#region Base class callbacks

		// Compute the location of this gadget's size-changing handle on the display.
		protected Vector2D GetSizeHandleCentre(Transform2D displayFromImage, Vector2D centre, Vector2D size)
		{
			// Returns the bottom-right corner of the region in display space, pushed one pixel
			// further out; e.g. zoom 2, size 128 by 101 and a centre mapping to (300, 200) give
			// (429, 302).
			centre = displayFromImage * centre;

			// Displayed handle size 2 pixels bigger than search box in order to "surround" the box
			double displayZoom = displayFromImage.Element00;
			double asYScale = displayFromImage.Element11;
			double handleBorder = 1;

			return new Vector2D(
				centre.X + displayZoom*size.X/2 + handleBorder,
				centre.Y + asYScale*size.Y/2 + handleBorder);
		}

		protected override ShapeHitInfo HitTest(Vector2D point, Display display)
		{
			//it is important to calculate hits based off the non clipped size.
			return HitTest(point, display, new Box(PassFailSize.X, (PassFailSize.Y)), true, true);
		}

		protected override Cursor Cursor(object hitInfo)
		{
			return base.Cursor(hitInfo) ;
		}

	    private bool skipDrawOnce_;

		protected override Cursor Animate(Graphics graphics, Vector2D dragStart, Vector2D currentPosition, object hitInfo, Display display)
		{
		    // Makes the next Draw call return at once instead of drawing the stored region over
		    // the drag graphics; Draw, DragStop and DragCancel clear it.
		    skipDrawOnce_ = true;
			// Temporarily modify size, feature size and location so that we can animate the box shape.
			// NOTE:
			// - image pixels from current camera found by first acquiring an image (snap).
			// - user-specified search box input in Display coordinates so must be converted to image coordinates.
			// - gadget coordinates are also in image coordinates.

			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromDisplay = displayFromImage.Inverse();

			Vector2D centre = Centre;
			Vector2D size = PassFailSize;
			bool clipToBounds = false;

			Cursor cursor = Cognex.Windows.Forms.XCursors.Grab;

			HitKind kind = (HitKind)hitInfo;

			if (kind == HitKind.SizeHandleBottomRight || kind == HitKind.SizeHandleTopLeft)
			{
			    SearchBoxCorner box = (kind == HitKind.SizeHandleBottomRight
			                               ? SearchBoxCorner.BottomRight
			                               : SearchBoxCorner.TopLeft);
				// Resize: the pointer is mapped to image space, and the dragged corner gives the
				// new size and centre.
				size = new Vector2D(CalcNewGeometryFromResize(imageFromDisplay*currentPosition, box, out centre));
			}
			else if (kind == HitKind.RotationHandle)
			{
				Transform2D leftFromImage = new Transform2D(Angle, 1, DisplayedCentre);
				Transform2D imageFromLeft = leftFromImage.Inverse();
				Transform2D rectanglePos = imageFromLeft*imageFromDisplay;

				// Rotation: the pointer is expressed in the region's own frame and the new Angle
				// is assigned at once, so DragStop has nothing left to apply in this case.
				Angle angle = SearchBox.ComputeNewAngle(display, rectanglePos*currentPosition, 
				                       new Box(RectangleSize.Width, RectangleSize.Height), leftFromImage, Angle, SearchBoxSide.Left, 1);
				Angle = angle;
			}
			else
			{
				// dragging to move
				Box moveBox = boxKicker.ClipAndMoveBox(display, RectangleBox, new Transform2D(Angle, 1, DisplayedCentre),
				                                       imageFromDisplay*dragStart, imageFromDisplay*currentPosition);
				// Move: boxKicker returns the moved box clipped to the display, and DragStop later
				// commits boxKicker.idealBox.
				size = new Vector2D(moveBox.Width, moveBox.Height);
				centre = moveBox.Centre;
				clipToBounds = true;
				cursor = XCursors.Move;
			}

			// The simulator searches the current image with the trial geometry and all current
			// settings, so the live outline and blob show pass or fail before the change is
			// committed; nothing is drawn when the result is out of bounds.
			AreaPositionDetectorResult adr = SimulatorSensor.FindAreaPosition((GrayImage)display.Image, 
				centre, size, FeatureSize, 
				MinMatchScore, MatchArea, MatchElongation,
				CheckHorizontal, CheckVertical, 
				AutoSegment, ObjectThreshold, (int)BlobColor, Threshold, 
				clipToBounds, InvertOutput);
			if (!adr.OutOfBounds)
			{
				DrawWhenDragging(graphics, display, centre, size, adr.FoundEdges, adr.Pass);
			}
			return cursor;
		}

		private void DrawWhenDragging(Graphics graphics, Display display, Vector2D centre, Vector2D size, Vector2D[] foundEdges, bool isPass)
		{
			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromDisplay = displayFromImage.Inverse();
			// The rotation comes from Angle, but the centre is the trial one passed in, not
			// Centre.
			Transform2D imageFromSelfNoFeature = new Transform2D(Angle, 1, centre);
			Transform2D displayFromSelfNoFeature = displayFromImage*imageFromSelfNoFeature;

			SearchBox.DrawBox(graphics, new Box(size.X, size.Y), displayFromSelfNoFeature, displayFromImage, true /*Selected*/, 
				isPass, false);

			//ok so in pixel coordinates it's always going to be an
			// integer size.
			AnimatedSize = new System.Drawing.Size((int)System.Math.Round(size.X), (int)System.Math.Round(size.Y));
			AnimatedCenter = centre;

			UpdateAnimationString(false, false);

			DrawBlob(graphics, display, foundEdges, isPass);
		}

		protected override void DragStop(Vector2D dragStart, Vector2D dragEnd, object hitInfo, Display display)
		{
		    skipDrawOnce_ = false;
			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromDisplay = displayFromImage.Inverse();

			int w;
			int h;

			Vector2D centre; 

			HitKind kind = (HitKind)hitInfo;

			if (kind == HitKind.SizeHandleBottomRight || kind == HitKind.SizeHandleTopLeft)
			{
			    SearchBoxCorner box = kind == HitKind.SizeHandleBottomRight
			                              ? SearchBoxCorner.BottomRight
			                              : SearchBoxCorner.TopLeft;
			    System.Drawing.Size size = CalcNewGeometryFromResize(imageFromDisplay*dragEnd, box, out centre);
				PassFailSize = new Vector2D(size);
				w = (int)(PassFailSize.X);
				h = (int)PassFailSize.Y;
			}
			else if (kind == HitKind.RotationHandle)
			{
				// if rotation was used, we might be out of bounds
				return;
			}
			else
			{
				// compute the new box
				Box box = boxKicker.idealBox;
				// Move: the box that boxKicker computed while dragging supplies the new size,
				// truncated to whole pixels, and the centre.
				w = (int)box.Width;
				h = (int)box.Height;

				centre = box.Centre;

				// pre-choreograph the tool animations to insure that centering
				// will result in a valid result.  if the size (w) is odd, center
				// must be xx.0, otherwise it must be xx.5 (the choreography
				// for the animation takes care of any in-between vars)
				if ((w % 2) == 0)
				{
					// Centres are snapped so the region edges land on whole pixels; e.g. w 10 with
					// centre 40.3 gives 40 and edges 35 to 45.
					centre.X = (int)System.Math.Round(centre.X);
				}
				else
				{
					// E.g. w 11 with centre 40.3 gives Round(40.8) - 0.5 = 40.5 and edges 35 to
					// 46; Math.Round rounds halves to even, so a centre of 40.0 gives 39.5.
					centre.X = ((int)System.Math.Round(centre.X + 0.5)) - 0.5;
				}

				if ((h % 2) == 0)
				{
					centre.Y = (int)System.Math.Round(centre.Y);
				}
				else
				{
					centre.Y = ((int)System.Math.Round(centre.Y + 0.5)) - 0.5;
				}

				// The centre is then nudged one pixel away from the image border on any side where
				// an edge lies within one pixel of it, once per side.
				if ((centre.X - (w / 2.0)) < 1.0)
				{
					centre.X += 1.0;
				}

				if ((centre.X + (w / 2.0)) > (LocalSensor.ImageSize.Width - 1))
				{
					centre.X -= 1.0;
				}

				if ((centre.Y - (h / 2.0)) < 1.0)
				{
					centre.Y += 1.0;
				}

				if ((centre.Y + (h / 2.0)) > (LocalSensor.ImageSize.Height - 1))
				{
					centre.Y -= 1.0;
				}
			}

			// The helper is reset before the new geometry is stored; setting PassFailSize sends
			// the size to the sensors through its setter.
			boxKicker.Reset();

			PassFailSize = new Vector2D(w, h);
			Centre = centre;

		}
		protected override void DragCancel()
		{
			boxKicker.Reset();
		    skipDrawOnce_ = false;
		}
		/// <summary>
		/// The first Draw after Animate is skipped; otherwise the region, the found blob and the
		/// thermometer are drawn in that order from the stored results.
		/// </summary>
		protected override void Draw(Graphics graphics, Display display, object hitInfo)
		{
		    if (skipDrawOnce_)
		    {
		        skipDrawOnce_ = false;
		        return;
		    }
			DrawPassFailRegion(graphics, display);

            DrawBlob(graphics, display, FoundEdges, Pass);

			DrawThermometer(graphics, display);
		}

		private void DrawPassFailRegion(Graphics graphics, Display display)
		{
			Transform2D displayFromImage = display.ImageToDisplay;
			Transform2D imageFromSelfNoFeature = new Transform2D(Angle, 1, DisplayedCentre);
			Transform2D displayFromSelfNoFeature = displayFromImage*imageFromSelfNoFeature;

			GadgetRenderOptions gadgetRenderOptions = (display.RenderOptions as GadgetRenderOptions);

			// RenderOptions is cast with as and used directly, so it must be a
			// GadgetRenderOptions; a non-selectable gadget is drawn dashed only when those options
			// ask for it.
			bool dashed = !CanSelect && gadgetRenderOptions.UseDashedPenWhenNotSelectable;
			bool selected = display.SelectedShapes.Contains(this);

		    Box box = new Box(PassFailSize.X, PassFailSize.Y);
            SearchBox.DrawBox(graphics, box, displayFromSelfNoFeature, displayFromImage, selected, Pass, dashed);

			if (!OutOfBounds)
			{
				// Handles are drawn only for a selected, in-bounds gadget whose rotated box lies
				// on the image, and this branch also refreshes the animation size and centre from
				// the box.
				if (selected
					&& gadgetRenderOptions.ShowGrabHandlesWhenSelected
					&& isOnImage(display, box.BoundingBox(imageFromSelfNoFeature))
				)
				{
					// Only show handles when animated Gadgets is within the current image.
					SearchBox.DrawHandle(graphics, box, displayFromSelfNoFeature, SearchBoxCorner.BottomRight);
					SearchBox.DrawHandle(graphics, box, displayFromSelfNoFeature, SearchBoxCorner.TopLeft);
					SearchBox.DrawRotationHandle(graphics, box, displayFromSelfNoFeature, SearchBoxSide.Left);

					// show the search box animation
					AnimatedSize = new System.Drawing.Size((int)System.Math.Round(box.Width), (int)System.Math.Round(box.Height));
					AnimatedCenter = imageFromSelfNoFeature*box.Centre;
					UpdateAnimationString(false, false);
				}
			}
		}

		private void DrawThermometer(Graphics graphics, Display display)
		{
			GadgetRenderOptions gadgetRenderOptions = (display.RenderOptions as GadgetRenderOptions);
			if (gadgetRenderOptions.ShowThermometers)
			{
				// Thermometers show only when the part finder is enabled and passed, or when the
				// trigger mode is not Free.
				if ((Document.PartFinderEnabled
				     && Document.PartFinder.Pass)
				    || Document.TriggerMode != GadgetConfigTriggerMode.Free)
				{
					Transform2D displayFromImage = display.ImageToDisplay;

					// this centre and radius is for the subsequent nudging around graphics.
					Box box = EnclosingBox(display);
					// The region's enclosing box gives the gauge centre and a radius of half its
					// width.
					double arcRadius = box.Width/2.0;

					Box n = MeterValues();
					// Both gauges read the same MeterValues box on a 5 to 95 band: the first uses
					// its X range with axis 0 and !CheckHorizontal, the second its Y range with
					// axis 1 and !CheckVertical.
					Gadget.DrawPosometer(display, graphics, box.Centre, arcRadius, displayFromImage, LocalSensor.ImageSize.Height,
					                     n.UpperLeft.X, n.LowerRight.X, 5.0, 95.0,
					                     0, false, InvertOutput,
					                     !CheckHorizontal, Found);

					Gadget.DrawPosometer(display,
					                     graphics,
					                     box.Centre,
					                     arcRadius,
					                     displayFromImage,
					                     LocalSensor.ImageSize.Height,
					                     n.UpperLeft.Y,
					                     n.LowerRight.Y,
					                     5.0,
					                     95.0,
					                     1,
					                     false,
					                     InvertOutput,
					                     !CheckVertical,
					                     Found);
				}
			}
		}

		/// <summary>
		/// Joins consecutive found edge points into one closed figure in display space, outlines it
		/// with the pass or fail pen, and fills it with that color at alpha 120. A null array draws
		/// nothing, and fewer than two points add no lines.
		/// </summary>
		private static void DrawBlob(Graphics graphics, Display display, Vector2D[] foundEdges, bool isPass)
		{
			Transform2D displayFromImage = display.ImageToDisplay;

			if (foundEdges != null)
			{
				Pen pen = isPass ? Gadget.PassPen : Gadget.FailPen;
				using (
					Brush brush =
						new SolidBrush(Color.FromArgb(120, pen.Color)))
				{
					using (GraphicsPath path = new GraphicsPath())
					{
						for (int j = 0; j < foundEdges.Length - 1; j++)
						{
							// draw the lines and edgepoint markers
							Vector2D p0 = displayFromImage * foundEdges[j];
							Vector2D p1 = displayFromImage * foundEdges[j + 1];

							path.AddLine((float)p0.X, (float)p0.Y, (float)p1.X, (float)p1.Y);
						}
						path.CloseAllFigures();
						graphics.DrawPath(pen, path);
						graphics.FillPath(brush, path);
					}
				}
			}
		}
#endregion
#region Upload/Download

		/// <summary>
		/// Pushes every setting to the sensor in one pass after the base settings, the reverse of
		/// Upload.
		/// </summary>
		internal override void Download(Sensor sensor)
		{
			base.Download(sensor);
			sensor.Rpc.SetAreaPositionDetectorPassFailSize(Id, pfSize_);
			sensor.Rpc.SetAreaPositionDetectorFeatureSize(Id, featureSize_);
			sensor.Rpc.SetAreaPositionDetectorMinMatchScore(Id, minMatchScore_);
			sensor.Rpc.SetAreaPositionDetectorMatchArea(Id, matchArea_);
			sensor.Rpc.SetAreaPositionDetectorMatchElongation(Id, matchElongation_);
			sensor.Rpc.SetAreaPositionDetectorAutoSegment(Id, autoSegment_);
			sensor.Rpc.SetAreaPositionDetectorCheckH(Id, CheckHorizontal);
			sensor.Rpc.SetAreaPositionDetectorCheckV(Id, CheckVertical);
			sensor.Rpc.SetAreaPositionDetectorObjectColor(Id, blobColor_);
			sensor.Rpc.SetAreaPositionDetectorObjectThreshold(Id, objectThreshold_);
		}

		internal override void Upload(Sensor sensor)
		{
			base.Upload(sensor);

			// Settings are read into the fields directly, so no setter sends them to a sensor
			// again, and only the ObjectThreshold event is raised for the editor.
			pfSize_ = sensor.Rpc.GetAreaPositionDetectorPassFailSize(Id);
			featureSize_ = sensor.Rpc.GetAreaPositionDetectorFeatureSize(Id);
			minMatchScore_ = sensor.Rpc.GetAreaPositionDetectorMinMatchScore(Id);
			matchArea_ = sensor.Rpc.GetAreaPositionDetectorMatchArea(Id);
			matchElongation_ = sensor.Rpc.GetAreaPositionDetectorMatchElongation(Id);
			autoSegment_ = sensor.Rpc.GetAreaPositionDetectorAutoSegment(Id);
			checkHorizontal_ = sensor.Rpc.GetAreaPositionDetectorCheckH(Id);
			checkVertical_ = sensor.Rpc.GetAreaPositionDetectorCheckV(Id);
			blobColor_ = sensor.Rpc.GetAreaPositionDetectorObjectColor(Id);
			objectThreshold_ = sensor.Rpc.GetAreaPositionDetectorObjectThreshold(Id);
			// trigger editor to update
			OnPropertyChanged("ObjectThreshold");
		}
#endregion
#region Results and Reports

		internal override void UpdateResult(DetectorResult detectorResult)
		{
			base.UpdateResult(detectorResult);

			// The as cast result is used directly, so detectorResult must be an
			// AreaPositionDetectorResult. Found goes through its property and raises its event;
			// the other values are written to fields, so MatchScore and the extremes raise no
			// event here, and the result's ObjectThreshold replaces the stored one.
			AreaPositionDetectorResult result = detectorResult as AreaPositionDetectorResult;

			Found = result.Found;
			matchScore_ = result.MatchScore;
			objectThreshold_ = result.ObjectThreshold;
			foundEdges_ = result.FoundEdges;
			leftExtreme_ = result.LeftExtreme;
			rightExtreme_ = result.RightExtreme;
			topExtreme_ = result.TopExtreme;
			bottomExtreme_ = result.BottomExtreme;

			// Raises the NewResults event once for the whole batch of values.
			NewResults = true;
		}

		private bool newResults_;
		/// <summary>
		/// get this value to check if there are new results. Comes out false once it is accessed, until new results
		/// come in
		/// </summary>
		public bool NewResults
		{
			// Read-and-clear: the first read after new results gives true, and every later read
			// gives false until UpdateResult sets it again. Setting false raises no event.
			get
			{
				bool curValue = newResults_;
				newResults_ = false;
				return curValue;
			}
			set
			{
				newResults_ = value;
				if (value) OnPropertyChanged("NewResults");
			}
		}

		private double matchScore_;
		public double MatchScore
		{
			get { return matchScore_; }
			set
			{
				if (value != matchScore_)
				{
					matchScore_ = value;
					OnPropertyChanged("MatchScore");
				}
			}
		}

		private bool found_ = false;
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

		/// <summary>
		/// Polygon points in image coordinates from the last result; null before the first result.
		/// </summary>
		private Vector2D[] foundEdges_;
		private  Vector2D[] FoundEdges
		{
			get { return foundEdges_; }
			set { foundEdges_ = value; }
		}

		private double topExtreme_;
		public double TopExtreme
		{
			get { return topExtreme_; }
			set
			{
				if (value != topExtreme_)
				{
					topExtreme_ = value;
					OnPropertyChanged("TopExtreme");
				}
			}
		}


		private double leftExtreme_;
		public double LeftExtreme
		{
			get { return leftExtreme_; }
			set
			{
				if (value != leftExtreme_)
				{
					leftExtreme_ = value;
					OnPropertyChanged("LeftExtreme");
				}
			}
		}

		private double bottomExtreme_;
		public double BottomExtreme
		{
			get { return bottomExtreme_; }
			set
			{
				if (value != bottomExtreme_)
				{
					bottomExtreme_ = value;
					OnPropertyChanged("BottomExtreme");
				}
			}
		}

		private double rightExtreme_;
		public double RightExtreme
		{
			get { return rightExtreme_; }
			set
			{
				if (value != rightExtreme_)
				{
					rightExtreme_ = value;
					OnPropertyChanged("RightExtreme");
				}
			}
		}

		/// <summary>
		/// compute values for the thermometer
		/// </summary>
		public Box MeterValues()
		{
			// Without a found object, the box spans 0 to 100 on both axes.
			double left = 0;
			double right = 100;
			double top = 0;
			double bottom = 100;

			if (Found)
			{
				Vector2D unscaledSize = PassFailSize;

				// The region size is taken as 90 percent of the gauge span, with 5 on each side,
				// so extremes inside the region map to 5 through 95. Example: width 90 gives
				// extent 100 and scale 1, so LeftExtreme 20 and RightExtreme 70 give 25 and 75.
				double unscaledXExtent = (1.0/0.9)*unscaledSize.X;
				double unscaledYExtent = (1.0/0.9)*unscaledSize.Y;

				double xScale = 100.0/unscaledXExtent;
				double yScale = 100.0/unscaledYExtent;

				left = 5.0 + (xScale*LeftExtreme);
				right = 5.0 + (xScale*RightExtreme);
				top = 5.0 + (yScale*TopExtreme);
				bottom = 5.0 + (yScale*BottomExtreme);

				// Clamped to 0 through 100, so an extreme outside the region pins the gauge at its
				// end.
				left = System.Math.Min(System.Math.Max(left, 0), 100);
				right = System.Math.Min(System.Math.Max(right, 0), 100);
				top = System.Math.Min(System.Math.Max(top, 0), 100);
				bottom = System.Math.Min(System.Math.Max(bottom, 0), 100);
			}

			// Returned as a position and size: left and top, then width right minus left and
			// height bottom minus top.
			return new Box(left, top, right - left, bottom - top);
		}
#endregion
	}
}
