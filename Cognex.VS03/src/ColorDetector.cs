/*
 * Holds a detector that measures pixels matching a trained color model inside a circular or
 * rectangular region, and keeps its settings in step with a local sensor and a second sensor,
 * SensorX. Each property setter stores the value, pushes it over RPC to LocalSensor and, if it is
 * a different sensor, to SensorX, then refreshes the document and raises a change notification.
 * The color model lives on the sensors: each training call runs on LocalSensor and is then read
 * back and copied to SensorX. Shape drawing, hit-testing and dragging go to a nested adapter over
 * the shared circle/rect implementation. Draw also overlays the mask from the last run result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using Cognex.Mathematics;
using Cognex.Windows.Forms;
using Cognex.VS03Shared;
using Cognex.Utilities;

namespace Cognex.VS03
{
	/// <summary>
	///    A Detector that measures the pixels matching a color model in a specified region.
	/// </summary>
	[Serializable()]
	public class ColorDetector : MeasurementDetector, ICircleRectDetector
	{
		/// <summary>
		/// Not serialized, so it is null after deserialization and is rebuilt on first use through
		/// GraphicsImpl.
		/// </summary>
		[NonSerialized]
		private GraphicsBehavior graphicsImpl_;
		/// <summary>
		/// Creates the helper lazily; it holds a reference back to this detector, so each detector
		/// needs its own instance.
		/// </summary>
		private GraphicsBehavior GraphicsImpl
		{
			get
			{
				if (graphicsImpl_ == null)
				{
					graphicsImpl_ = new GraphicsBehavior(this);
				}
				return graphicsImpl_;
			}
		}

		public ShapeType ShapeType
		{
			get { return shapeType_; }
			set
			{
				// Setting the same shape again returns early, so it sends no RPCs, does no
				// retraining and raises no notifications.
				if (value != shapeType_)
				{
					shapeType_ = value;
					// Updates the graphics helper before the sensors so that its shape handling
					// matches the new type.
					GraphicsImpl.OnShapeTypeChanged(shapeType_);

					LocalSensor.Rpc.SetDetectorShapeType(Id, shapeType_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetDetectorShapeType(Id, shapeType_);
					}

					// A new shape covers different pixels, so the model is retrained on the image
					// last shown by Draw.
					RetrainColorModel(lastDisplayedImage_);

					Document.GadgetChanged(); // graphics refresh
					OnPropertyChanged("ShapeType");
				}
			}
		}
		private ShapeType shapeType_ = ShapeType.CircularAnnulus;

		/// <summary>
		///    Size of the ellipse.
		/// </summary>
		public Vector2D Size
		{
			get { return size_; }
			set
			{
				if (value != size_)
				{
					// The graphics helper checks the size before anything is stored or sent, so an
					// invalid size leaves both the field and the sensors unchanged.
					if (!GraphicsImpl.IsSizeValid(value))
					{
						throw new ArgumentOutOfRangeException("value");
					}

					size_ = value;
					LocalSensor.Rpc.SetDetectorSize(Id, size_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetDetectorSize(Id, size_);
					}

					Document.GadgetChanged(); // graphics refresh
					OnPropertyChanged("Size");
				}
			}
		}
		private Vector2D size_;

		public override Gadget Clone()
		{
			ColorDetector clone = (base.Clone() as ColorDetector);
			// The base clone copies this field too, which would leave the clone's helper pointing
			// at the original detector; clearing it makes the clone build its own.
			clone.graphicsImpl_ = null;
			return clone;
		}

		/// <summary>
		///    The root from which the Name should be made. (I.e. a Name of
		///    'CircleFind1' would have a NameRoot of 'Circle Find')
		/// </summary>
		public override string NameRoot
		{
			get { return Properties.Resources.ColorName; }
		}

		public override string PlacementStart(Display display)
		{
			display.Cursor = PlacementCursor;
			return Properties.Resources.CreateColorDetectorInstructions;
		}

		public override bool PlacementMouseUp(Display display, MouseEventArgs e, Sensor simulator)
		{
			// Converts the mouse position from display to image coordinates through the inverse of
			// the image-to-display transform.
			Vector2D newPos = display.ImageToDisplay.Inverse() * new Vector2D(e.Location.X, e.Location.Y);

			// NameRoot is used as a format string with 1 as its argument.
			this.Name = string.Format(System.Globalization.CultureInfo.CurrentUICulture, this.NameRoot, 1);
			simulator.Rpc.CreateDetector(Name, "ColorDetector");
			// The simulator places the new detector around the clicked point; Upload then reads
			// back the position, size and shape it chose.
			simulator.Rpc.AutoPlaceDetector(Name, newPos, display.Image);
			Upload(simulator); // Upload the detector's Position, Size, and ShapeType

			// Starts the animated drag from the placed geometry and sets this detector as the
			// display's drag shape, so placement goes straight into interactive sizing.
			AnimatedSize = new Size((int) Size.X, (int) Size.Y);
			AnimatedCenter = Centre;
			AnimatedAngle = Angle;
			display.DragShape = this;
			UpdateAnimationString(false, true);

			return true;
		}

		public override Control CreateEditor(Display display, UndoBuffer<Document> undoBuffer)
		{
			return new ColorEditor(this, undoBuffer);
		}

		/// <summary>
		/// Loaded once and shared by every instance.
		/// </summary>
		private static System.Windows.Forms.Cursor PlacementCursor
		{
			get
			{
				if (placementCursor_ == null)
				{
					placementCursor_ = Utility.LoadColorCursor(Properties.Resources.ColorCursor);
				}
				return placementCursor_;
			}
		}
		private static Cursor placementCursor_;

		/// <summary>
		/// Loaded once from resources and shared across instances.
		/// </summary>
		public override Image Image
		{
			get
			{
				if (image_ == null)
				{
					image_ = Properties.Resources.ColorImage;
				}
				return image_;
			}
		}
		private static Image image_;
		
		public ColorModel ColorModel
		{
			get
			{
				return colorModel_;
			}
		}
		private ColorModel colorModel_;
		
		/// <summary>
		/// Sends the locally held model to LocalSensor, retrains it there on the last displayed
		/// image, then reads the result back and copies it to SensorX.
		/// </summary>
		public void UpdateColorModel()
		{
			LocalSensor.Rpc.SetColorDetectorColorModel(Id, colorModel_);
			LocalSensor.Rpc.RetrainColorDetectorColorModel(Id, lastDisplayedImage_);
			RefreshColorModelFrom(LocalSensor, true);
		}
				
		/// <summary>
		/// Lets LocalSensor change the model from the given image and action, then reads the result
		/// back and spreads it to the other sensor.
		/// </summary>
		public void UpdateColorModel(ImageWrapper image, ColorModelTrainingAction action)
		{
			LocalSensor.Rpc.UpdateColorDetectorColorModel(Id, image, action);
			RefreshColorModelFrom(LocalSensor, true);
		}
		
		public void RetrainColorModel(ImageWrapper image)
		{
			LocalSensor.Rpc.RetrainColorDetectorColorModel(Id, image);
			RefreshColorModelFrom(LocalSensor, true);
		}
		
		/// <summary>
		/// Stored and sent as a plain int; the code here does no range checking.
		/// </summary>
		public int CountNormalizationMode
		{
			get
			{
				return countNormalizationMode_;
			}
			
			set
			{
				if(value != countNormalizationMode_)
				{
					countNormalizationMode_ = value;
					LocalSensor.Rpc.SetColorDetectorCountNormalizationMode(Id, countNormalizationMode_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetColorDetectorCountNormalizationMode(Id, countNormalizationMode_);
					}
					
					Document.GadgetChanged();
					OnPropertyChanged("CountNormalizationMode");
				}
			}
		}
		private int countNormalizationMode_;
		
		/// <summary>
		/// Summary description: range of RGB colors converted to a single point in color space
		/// 
		/// This value, determines how much tolerance in color space is permitted
		/// when determining to which color class or cluster the pixel belongs.
		/// </summary>
		/// <hidden/>
		/// <value>
		/// Units: pixels
		/// Minimum: 1
        /// Maximum: int16.MaxValue
		/// Default: 8
		/// </value>
		public Size3D DefaultColorRangeSize
		{
			get
			{
				return defaultColorRangeSize_;
			}

			set
			{
				if (value != defaultColorRangeSize_)
				{
					defaultColorRangeSize_ = value;
					LocalSensor.Rpc.SetColorDetectorDefaultColorRangeSize(Id, defaultColorRangeSize_);
					if (SensorX != LocalSensor)
					{
						SensorX.Rpc.SetColorDetectorDefaultColorRangeSize(Id, defaultColorRangeSize_);
					}

					// Unlike the other setters, this one passes explicit arguments to
					// GadgetChanged.
					Document.GadgetChanged(DocumentRunMode.None, false);
					OnPropertyChanged("DefaultColorRangeSize");
				}
			}
		}
		private Size3D defaultColorRangeSize_ = new Size3D { Width = 8, Height = 8, Depth = 8 };
		
		/// <summary>
		/// Exposes the three-dimensional range as one number: the getter returns only Width, and
		/// the setter writes the value to all three dimensions (10 becomes 10×10×10).
		/// </summary>
		public int DefaultColorRangeSizeIntAdapted
		{
			get
			{
				// quick and dirty way to 'hide' non-usefull parameter
				return defaultColorRangeSize_.Width;
			}
			
			set
			{
				// quick and dirty way to 'hide' non-usefull parameter
				DefaultColorRangeSize = new Size3D 
				{ 
					Width = value, 
					Height = value, 
					Depth = value 
				};
			}
		}
		
		/// <summary>
		/// Builds an RGB box of width range around color, one channel at a time; each channel is
		/// clamped but keeps its full width.
		/// </summary>
		public static RangeRGB MakeRangeRGBFrom(
								ColorRGB color,
								byte range)
		{
			byte loR, hiR;
			MakeReach(color.R, range, out loR, out hiR);
		
			byte loG, hiG;
			MakeReach(color.G, range, out loG, out hiG);
		
			byte loB, hiB;
			MakeReach(color.B, range, out loB, out hiB);
		
			return new RangeRGB 
				{ 
					Min = new ColorRGB { R = loR, G = loG, B = loB },
					Max = new ColorRGB { R = hiR, G = hiG, B = hiB }
				};
		}
		
		/// <summary>
		/// Centres a window of width range on center and shifts it, without shrinking, to stay
		/// inside 0..255. Examples: center 100, range 8 gives 96..104; center 100, range 7 gives
		/// 97..104 because 7/2 is 3; center 5, range 20 gives 0..20; center 250, range 20 gives
		/// 235..255.
		/// </summary>
		private static void MakeReach(
			byte center,
			byte range,
			out byte low,
			out byte high)
		{
			int intLow = center - range / 2;
			
			if (intLow < 0)
			{
				low = 0;
				high = range;
				
				return;
			}
			
			int intHi = intLow + range;
			
			if (intHi > 255)
			{
				high = 255;
				low = (byte) (255 - range);
				
				return;
			}
			
			low = (byte) intLow;
			high = (byte) intHi;
		}
		
		internal override void UpdateResult(DetectorResult detectorResult)
		{
			base.UpdateResult(detectorResult);
			
			// The cast throws if a different result type is passed, so this override expects only
			// color-detector results.
			ColorDetectorResult colorResult = (ColorDetectorResult) detectorResult;			
			// Kept for Draw; not serialized, so it is null until a result arrives.
			lastRunResultMask_ = colorResult.LastRunResultMask;
		}

		[NonSerialized]
		private IMask lastRunResultMask_;
		
		protected override void Draw(Graphics graphics, Display display, object hitInfo)
		{
			// Records the image on each draw; later retraining after shape changes and drags uses
			// this image.
			lastDisplayedImage_ = display.Image;
			
			if(!OutOfBounds)
			{
				// The mask is skipped while the region is out of bounds; InteriorBrush fills the
				// region only in that case.
				DrawDetectedColorsMask(
							graphics,
							display);
			}
			
			// Drawn after the mask so the outline and handles appear above it.
			GraphicsImpl.Draw(graphics, display, hitInfo);
		}

		protected override void DragStop(Vector2D dragStart, Vector2D dragEnd, object hitInfo, Display display)
		{
			// Applies the drag geometry first so that any retraining sees the new region.
			GraphicsImpl.DragStop(dragStart, dragEnd, hitInfo, display);
			
			HitKind kind = (HitKind) hitInfo;
			// An InteriorArea drag skips retraining.
			if(kind != HitKind.InteriorArea)
			{
				// image processing algorithms go unstable when the outer or inner ellipses become too close to each other
				if((dragEnd - dragStart).Length >= 0.5)
				{
					RetrainColorModel(display.Image);
				}
			}
		}

		protected override void DragCancel()
		{
		}

		protected override Cursor Animate(Graphics graphics, Vector2D dragStart, Vector2D currentPosition, object hitInfo, Display display)
		{
			return GraphicsImpl.Animate(graphics, dragStart, currentPosition, hitInfo, display);
		}

		protected override ShapeHitInfo HitTest(Vector2D point, Display display)
		{
			return GraphicsImpl.HitTest(point, display);
		}

		protected override Cursor Cursor(object hitInfo)
		{
			return GraphicsImpl.Cursor(hitInfo);
		}

		/// <summary>
		/// Reloads Threshold and ThresholdHigh from LocalSensor after a model change, then
		/// refreshes the graphics and reports the new model.
		/// </summary>
		protected virtual void OnProxyColorModelRefreshed()
		{
			RefreshThresholdFrom(LocalSensor, true);
			RefreshThresholdHighFrom(LocalSensor, true);
			
			Document.GadgetChanged(); // graphics refresh
			OnPropertyChanged("ColorModel");
		}
		
		[NonSerialized]
		private ImageWrapper lastDisplayedImage_;
		
		private void DrawDetectedColorsMask(
			Graphics graphics,
			Display display)
		{
			// Keeps the linear part of the image-to-display transform but moves its origin to the
			// mask offset, so RLE coordinates, counted from the mask's upper-left corner, land in
			// the right display position.
			Transform2D displayFromImage = display.ImageToDisplay;
			
			if(lastRunResultMask_ != null)
			{
				Pen pen = GetMaskPen(Pass);
				
				Vector2D maskOriginOnDisplay = 
					displayFromImage * new Vector2D(lastRunResultMask_.Offset);
					
				Transform2D displayFromRleUL = new Transform2D(
					displayFromImage.Element00,
					displayFromImage.Element01,
					displayFromImage.Element10,
					displayFromImage.Element11,
					maskOriginOnDisplay);
				
				// Fills with the pass or fail pen color at alpha 120 so the image stays visible
				// under the mask.
				using(Brush brush = new SolidBrush(Color.FromArgb(120, pen.Color)))
				{
					DrawRle(
							lastRunResultMask_.Rle(),
							brush,
							graphics,
							displayFromRleUL);
				}
			}
		}

		private void DrawRle(
				RleImage rle, 
				Brush brush,
				Graphics graphics,
				Transform2D displayFromRleUL)
		{
			using(System.Drawing.Drawing2D.GraphicsPath graphicsPath = GraphicsPathFromRle(displayFromRleUL, rle))
			{
				graphics.FillPath(brush, graphicsPath);
			}
		}
		
		/// <summary>
		/// Pass masks are drawn green and fail masks red; these pens are static and shared.
		/// </summary>
		private static readonly Pen maskPenPass_ = new Pen(Color.FromArgb(0, 255, 0));
		private static readonly Pen maskPenFail_ = new Pen(Color.FromArgb(255, 0, 0));
		private static Pen GetMaskPen(bool passPenType)
		{
			return (passPenType) ? maskPenPass_ : maskPenFail_;
		}

		/// <summary>
		/// Turns each run with a nonzero value into a one-row rectangle in RLE coordinates, maps
		/// its corners to the display and adds them all to one path. For example, scanline 0 with
		/// runs (3, value 0) and (4, value 1) skips the first run and adds the rectangle from (3,0)
		/// to (7,1).
		/// </summary>
		private static System.Drawing.Drawing2D.GraphicsPath GraphicsPathFromRle(Transform2D displayFromRleUL, RleImage rle)
		{
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

			int yLast = 0; // last line number
			foreach (RleScanline scanline in rle)
			{
				// Each scanline covers rows y to y+1; yLast moves down one row per scanline.
				Point point0 = new Point(0, yLast++); // start point
				Point point1 = new Point(0, yLast); // end point
				foreach (RleRun run in scanline)
				{
					point1.X += run.Length; // next end point
					if (run.Value != 0)
					{
						Vector2D displayPoint0 = displayFromRleUL * (Vector2D)point0;
						Vector2D displayPoint1 = displayFromRleUL * (Vector2D)point1;
						
						// if left and up edges of rle correspond to left and up edges of image, then
						// because of the way fill picks at the borders we should alter the edges of the
						// image to be at 0.5 - 0.5 - imageWidth+0.5 either x or y or both 0.0 or 
						// (imageWidth-1.0 etc) 
						RectangleF rectangle;

						// Corners on the RLE's left or top edge are rounded away from zero so the
						// fill covers the border pixels; the far corner is not rounded.
						if (point0.X == 0 || point0.Y == 0)
						{
							Vector2D point = new Vector2D(
								(point0.X == 0) ? Math.Round(displayPoint0.X, MidpointRounding.AwayFromZero) : displayPoint0.X,
								(point0.Y == 0) ? Math.Round(displayPoint0.Y, MidpointRounding.AwayFromZero) : displayPoint0.Y);

							rectangle = new RectangleF(
								(PointF)point, 
								(SizeF)(displayPoint1 - point));
						}
						else
						{
							rectangle = new RectangleF(
								(PointF)displayPoint0, 
								(SizeF)(displayPoint1 - displayPoint0));
						}
						
						graphicsPath.AddRectangle(rectangle);
					}
					// The next run starts where this one ended, whether or not this run was drawn.
					point0.X = point1.X;
				}
			}

			return graphicsPath;
		}

		/// <summary>
		/// The base call runs before the detector-specific settings are sent.
		/// </summary>
		internal override void Download(Sensor sensor)
		{
			base.Download(sensor);

			// Upload all configurable state that isn't saved in the MemberwiseCloned template
			sensor.Rpc.SetDetectorShapeType(Id, shapeType_);
			sensor.Rpc.SetDetectorSize(Id, size_);
			sensor.Rpc.SetColorDetectorColorModel(Id, colorModel_);
			sensor.Rpc.SetColorDetectorCountNormalizationMode(Id, countNormalizationMode_);
			sensor.Rpc.SetColorDetectorDefaultColorRangeSize(Id, defaultColorRangeSize_);
		}

		internal override void Upload(Sensor sensor)
		{
			// Writes the fields directly instead of through the setters, so reading state causes
			// no RPC echo, no retraining and no per-field document refresh.
			base.Upload(sensor);

			// Download all state from register into this object
			shapeType_ = sensor.Rpc.GetDetectorShapeType(Id);
			size_ = sensor.Rpc.GetDetectorSize(Id);
			// Uses propagate false because the state is only being read in, and the notifications
			// below are raised in one batch.
			RefreshColorModelFrom(sensor, false);
			countNormalizationMode_ = sensor.Rpc.GetColorDetectorCountNormalizationMode(Id);
			defaultColorRangeSize_ = sensor.Rpc.GetColorDetectorDefaultColorRangeSize(Id);
			
			// Refresh all configurable state that is saved in the MemberwiseCloned template
			OnPropertyChanged("ShapeType");
			OnPropertyChanged("Size");			
			OnPropertyChanged("ColorModel");
			OnPropertyChanged("Threshold");
			OnPropertyChanged("ThresholdHigh");
			OnPropertyChanged("CountNormalizationMode");
			OnPropertyChanged("DefaultColorRangeSize");
		}
		
		/// <summary>
		/// Reads the model from the given sensor; with propagate set, copies it to whichever of
		/// SensorX and LocalSensor is not the source, then raises the refresh notifications.
		/// </summary>
		private void RefreshColorModelFrom(Sensor sensor, bool propagate)
		{
			colorModel_ = sensor.Rpc.GetColorDetectorColorModel(Name);
			
			if(propagate)
			{
				if(sensor != SensorX)
				{
					SensorX.Rpc.SetColorDetectorColorModel(Name, colorModel_);
				}
				
				if(sensor != LocalSensor)
				{
					LocalSensor.Rpc.SetColorDetectorColorModel(Name, colorModel_);
				}
				
				OnProxyColorModelRefreshed();
			}
		}

		public ColorDetector()
		{
		}

		/// <summary>
		/// Adapts the generic circle/rect implementation to this detector by forwarding its
		/// abstract members (geometry, animation state, sensors, notifications) to the owning
		/// detector.
		/// </summary>
		private class GraphicsBehavior : CircleRectDetectorImpl<ColorDetector>
		{
			private readonly ColorDetector detector_;

			public GraphicsBehavior(ColorDetector detector)
					: base(detector)
			{
				if (detector == null)
				{
					throw new ArgumentNullException();
				}
				detector_ = detector;
			}

			protected override Sensor LocalSensor
			{
				get { return detector_.LocalSensor; }
			}

			protected override Sensor SensorX
			{
				get { return detector_.SensorX; }
			}

			protected override Vector2D SizeD
			{
				get { return detector_.Size; }
				set { detector_.Size = value; }
			}

			protected override Size AnimatedSize
			{
				get { return detector_.AnimatedSize; }
				set { detector_.AnimatedSize = value; }
			}

			protected override Vector2D AnimatedCenter
			{
				get { return detector_.AnimatedCenter; }
				set { detector_.AnimatedCenter = value; }
			}

			protected override Angle AnimatedAngle
			{
				get { return detector_.AnimatedAngle; }
				set { detector_.AnimatedAngle = value; }
			}

			protected override void UpdateAnimationString(bool displayAngle, bool displaySizeAsDiameter)
			{
				detector_.UpdateAnimationString(displayAngle, displaySizeAsDiameter);
			}

			protected override void OnPropertyChanged(string propName)
			{
				detector_.OnPropertyChanged(propName);
			}

			protected override Brush InteriorBrush
			{
				get
				{
					// Returns no interior fill while in bounds so the color mask drawn by the
					// detector stays visible.
					if (!detector_.OutOfBounds)
					{
						return null;
					}

					return detector_.InteriorBrush;
				}
			}

			/// <summary>
			/// Draws the detector's tolerometer, using ThresholdHigh as its value.
			/// </summary>
			protected override void DrawThingometers(Display display, Graphics graphics,
				Vector2D centre, double radius, Transform2D transform, bool inverted, int imageHeight)
			{
				detector_.DrawTolerometer(
						display,
						graphics,
						centre,
						radius,
						transform,
						inverted,
						detector_.ThresholdHigh,
						imageHeight);
			}
		}
	}
}
