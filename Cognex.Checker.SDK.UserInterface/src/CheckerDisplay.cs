/*
 * A user control that subscribes to a checker's image and result events, turns each acquired frame
 * into a Bitmap and paints it scaled into the client area with inspection shapes drawn over it.
 * The checker events reach the *Async handlers, which queue the real handlers onto the UI thread
 * with BeginInvoke. Those handlers store the latest bitmap and result in fields and call
 * Invalidate. The KeepAspectRatio setter also serves as the layout routine: it computes
 * resizedImageSize_ and resizedImageLocation_ from imageSize_ and the control size, and it runs
 * again on resize and whenever the frame size changes. onDisplayPaint then uses those two fields
 * to place, clip and scale the picture.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Cognex.Checker.SDK.Core;
using System.Drawing;

namespace Cognex.Checker.SDK.UserInterface
{
    public class CheckerDisplay : UserControl
    {
		/// <summary>
		/// Event source; only the Checker setter changes it, so the event subscriptions always
		/// belong to the instance held here.
		/// </summary>
		IChecker	checker_ = null;

        public IChecker Checker
		{
			get {
				return checker_;
			}
        
			set {
				// Detach from the previous checker first so it stops posting frames to this
				// control; assigning the same instance again detaches and then reattaches it,
				// which leaves exactly one subscription.
				if (checker_ != null) {
					// remove connection
					checker_.ImageAcquired -= OnImageAcquiredAsync;
					checker_.ResultDataEvent -= OnResultDataAsync;
				}

				checker_ = value;

				// Null leaves the control disconnected; the last image and result stay on screen
				// until Clear is called.
				if (checker_ == null)
					return;

				// connect handlers
				checker_.ImageAcquired += OnImageAcquiredAsync;
				checker_.ResultDataEvent += OnResultDataAsync;
			}
		}

		/// <summary>
		/// Pixel size of the last frame; it is null until the first image arrives, and while it is
		/// null the KeepAspectRatio setter skips the letterbox branch.
		/// </summary>
		Size? imageSize_	= null;
		bool keepAspectRatio_	= true;
        

        [DefaultValue(true)]
        [Browsable(true)]
		public bool KeepAspectRatio
		{
			get {
				return keepAspectRatio_;
			} 

            set {
                keepAspectRatio_ = value;
                if (keepAspectRatio_ && imageSize_.HasValue) {
                    double aspectRatio = (double)ClientSize.Width / ClientSize.Height;
                    var size = (Size)imageSize_;
                    double imageAspectRatio = (double)size.Width / ((Size)imageSize_).Height;

                    // Letterbox: fit the dimension that limits the image and center it along the
                    // other. E.g. a 1000x500 image (ratio 2.0) in a 400x300 control (1.33) is
                    // wider, so the else branch gives 400x200 at (0,50); a 300x600 image (0.5)
                    // gives 150x300 at (125,0).
                    if (imageAspectRatio < aspectRatio) {
                        resizedImageSize_ = new Size((int)(Height * imageAspectRatio), Height);
                        resizedImageLocation_ = new Point((Width - resizedImageSize_.Width) / 2, 0);
                    }
                    else {
                        resizedImageSize_ = new Size(Width, (int)(Width / imageAspectRatio));
                        resizedImageLocation_ = new Point(0, (Height - resizedImageSize_.Height) / 2);
                    }

                    Invalidate();
                }
                else {
                    // With aspect ratio off, or before any frame has arrived, the image is
                    // stretched over the whole client area from the origin.
                    resizedImageSize_ = new Size(ClientSize.Width, ClientSize.Height);
                    resizedImageLocation_ = new Point(0, 0);

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// [DefaultValue] only informs the designer; the auto-property starts false, so
        /// OnImageAcquired drops every frame until a caller sets it to true.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        public bool DisplayAcquiredImages { get; set; }



        public CheckerDisplay()
        {
            imageProvider_ = new ImageProvider(this, checker_);
            InitializeComponent();
        }

        /// <summary>
        /// Drops both the picture and the result, so the next paint only fills the background. It
        /// also runs at the start of every frame, so a result that arrives before its frame is
        /// discarded and never drawn over the new image.
        /// </summary>
        public void Clear()
        {
            if (this.bitmapImage_ != null)
                this.bitmapImage_.Dispose();
            this.bitmapImage_ = null;
            this.result_ = null;

            Invalidate();
        }

        /// <summary>
        /// Target rectangle for the picture, set by the KeepAspectRatio setter; painting is
        /// translated to resizedImageLocation_ and clipped to this size.
        /// </summary>
        private Size resizedImageSize_;
        private Point resizedImageLocation_;
        private Bitmap bitmapImage_;
        /// <summary>
        /// Latest result; it is drawn over whichever bitmap is current when the paint happens.
        /// </summary>
        private ResultDataEventArgs result_;

        bool showResultGraphics_ = true;

        [DefaultValue(true)]
        [Browsable(true)]
        public bool ShowResultGraphics
        {
            get { return showResultGraphics_; }
            // Repaints at once so the overlay appears or disappears without waiting for the next
            // frame.
            set
            {
                showResultGraphics_ = value;
                Invalidate();
            }
        }

        ImageProvider imageProvider_;

        public Bitmap BitmapImage
        {
            get { return bitmapImage_; }
        }

        /// <summary>
        /// When false, a frame that has a result is still drawn, but without any shapes.
        /// </summary>
        bool drawShapesOnBitmap_ = true;

        [Browsable(true)]
        [DefaultValue(true)]
        public bool DrawShapesOnBitmap
        {
            get { return drawShapesOnBitmap_; }
            set { drawShapesOnBitmap_ = value; }
        }

        /// <summary>
        /// The checker may raise this on any thread; BeginInvoke posts the real handler to the
        /// control's thread and returns without waiting. It needs the window handle to exist,
        /// otherwise BeginInvoke throws.
        /// </summary>
        private void OnImageAcquiredAsync(Object sender, ImageAcquiredEventArgs args)
        {
            BeginInvoke(new EventHandler<ImageAcquiredEventArgs>(OnImageAcquired), new Object[] { sender, args });
        }

        private void OnResultDataAsync(Object sender, ResultDataEventArgs args)
        {
            BeginInvoke(new EventHandler<ResultDataEventArgs>(OnResultData), new Object[] { sender, args });
        }


        private void OnImageAcquired(Object sender, ImageAcquiredEventArgs args)
        {
            if (checker_ == null || !DisplayAcquiredImages) return;

            Clear();

            if (checker_.IsColor)
            {
                byte[] red, green, blue, gray;
                // Demosaics the Bayer data into red, green and blue planes plus a gray plane,
                // applying the checker's three gain values as white balance; only the color planes
                // are used below.
                Cognex.UtilitiesCpp.CvtHelpers.BayerToThreePlaneAndGrayWithWhiteBalance(args.ImageData, args.ImageDataOffset, args.ImageSize, out red, out green, out blue, out gray, checker_.GainValues[0], checker_.GainValues[1], checker_.GainValues[2]);

                ThreePlaneImage planeImage = new ThreePlaneImage(args.ImageSize, red, green, blue);
                Bitmap bitmap = planeImage.ToBitmap();

                // Copies the frame without its leftmost 4 pixel columns, so the stored bitmap is 4
                // pixels narrower than args.ImageSize.
                Bitmap croppedBitmap = new Bitmap(args.ImageSize.Width - 4, args.ImageSize.Height);
                Graphics g = Graphics.FromImage(croppedBitmap);
                g.DrawImage(bitmap, 0, 0, new Rectangle(4, 0, args.ImageSize.Width - 4, args.ImageSize.Height), GraphicsUnit.Pixel);
                g.Dispose();
                bitmap.Dispose();
                this.bitmapImage_ = croppedBitmap;
            }
            else
            {
                // Monochrome frames become an 8-bit indexed bitmap; ColorPalette has no public
                // constructor, so a throwaway 1x1 indexed bitmap supplies one, which is then
                // filled so that index i shows gray (i,i,i).
                System.Drawing.Bitmap bitMap = new Bitmap(args.ImageSize.Width, args.ImageSize.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

                using (Bitmap ab = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format8bppIndexed))
                {
                    System.Drawing.Imaging.ColorPalette palette = ab.Palette;

                    for (int i = 0; i < 256; i++) palette.Entries[i] = Color.FromArgb(255, i, i, i);

                    bitMap.Palette = palette;

                    System.Drawing.Imaging.BitmapData data = bitMap.LockBits(new Rectangle(0, 0, args.ImageSize.Width, args.ImageSize.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                    // Copies the frame row by row, Width bytes per row starting at ImageDataOffset,
                    // into the locked pixel buffer using its stride.
                    for (int y = 0; y < args.ImageSize.Height; y++)
                        System.Runtime.InteropServices.Marshal.Copy(args.ImageData, args.ImageDataOffset + y * args.ImageSize.Width, new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), args.ImageSize.Width);
                    bitMap.UnlockBits(data);
                }
                this.bitmapImage_ = bitMap;
            }

            // Recompute the layout only for the first frame or when the frame size changes;
            // assigning KeepAspectRatio its own value reruns the setter's layout code.
            if (imageSize_.HasValue) {
                if (imageSize_ != args.ImageSize) {
                    imageSize_ = new Size(args.ImageSize.Width, args.ImageSize.Height);
                    this.KeepAspectRatio = keepAspectRatio_;
                }
            }
            else {
                imageSize_ = new Size(args.ImageSize.Width, args.ImageSize.Height);
                this.KeepAspectRatio = keepAspectRatio_;
            }

            Invalidate();
        }

        private void OnResultData(Object sender,ResultDataEventArgs args)
        {
            this.result_ = args;
            Invalidate();
        }

        /// <summary>
        /// Reassigning the property reruns the letterbox layout for the new control size.
        /// </summary>
        private void display__Resize(object sender, EventArgs e)
        {
            KeepAspectRatio = keepAspectRatio_;
        }

        private void onDisplayPaint(object sender, PaintEventArgs a)
        {
            if (bitmapImage_ == null) {
                a.Graphics.Clear(BackColor);
                return;
            }
            // Move the origin to the letterbox corner and clip to the image rectangle, so all
            // later drawing uses 0..resizedImageSize_ coordinates and nothing spills into the
            // bars.
            a.Graphics.TranslateTransform(resizedImageLocation_.X, resizedImageLocation_.Y);
            a.Graphics.Clip = new Region(new Rectangle(0, 0, resizedImageSize_.Width, resizedImageSize_.Height));

            if (result_ == null || !showResultGraphics_) {
                a.Graphics.DrawImage(bitmapImage_, 0, 0, resizedImageSize_.Width, resizedImageSize_.Height);
                return;
            }

            ResultDataHeader header = result_.ResultDataHeader;
            // A result with no sensors has nothing to overlay, so the plain frame is drawn.
            if (header.NumOfSensors == 0) {
                a.Graphics.DrawImage(bitmapImage_, 0, 0, resizedImageSize_.Width, resizedImageSize_.Height);
                return;
            }

            System.Console.WriteLine(result_.ResultDataHeader.NumOfSensors.ToString());

            // The copy is a 32-bit ARGB bitmap; Graphics.FromImage cannot draw on indexed formats,
            // so gray frames need this copy before shapes can be drawn on them.
            Bitmap canvas = new Bitmap(bitmapImage_);

            if (drawShapesOnBitmap_)
            {
                Gadget gadget = null;
                // Each sensor record is turned into the gadget class that can draw that detector's
                // result.
                foreach (SensorData data in result_.SensorData)
                {
                    gadget = null;
                    switch (data.Type)
                    {
                        case GadgetDetectorType.PartFinder:
                            gadget = new PartFinder(data);
                            break;

                        case GadgetDetectorType.RectangleFinder:
                            gadget = new RectangularDetector(data);
                            break;

                        case GadgetDetectorType.CircleFinder:
                        case GadgetDetectorType.CirclePositionFinder:
                        case GadgetDetectorType.LineFinder:
                            // These three detector types share one mapping: the IsRoundGadget flag
                            // selects the circular or the rectangular shape.
                            if ((data.Flags & SensorFlags.IsRoundGadget) != 0)
                                gadget = new CircleDetector(data);
                            else
                                gadget = new RectangularDetector(data);
                            break;

                        case GadgetDetectorType.EdgeFinder:
                            gadget = new EdgeDetector(data);
                            break;

                        case GadgetDetectorType.HeightFinder:
                            gadget = new HeightDetector(data);
                            break;

                        case GadgetDetectorType.WidthFinder:
                            gadget = new WidthDetector(data);
                            break;

                        case GadgetDetectorType.DiameterFinder:
                            gadget = new DiameterDetector(data);
                            break;

                        case GadgetDetectorType.LocatePattern:
                            gadget = new PatternPositionDetector(data);
                            break;

                        case GadgetDetectorType.LocateEdge:
                            gadget = new EdgePositionDetector(data);
                            break;

                        case GadgetDetectorType.LocateArea:
                            gadget = new AreaPositionDetector(data);
                            break;
                    }

                    if (gadget != null)
                    {
                        using (var g = Graphics.FromImage(canvas))
                        {
                            // Shapes are drawn in bitmap pixel coordinates at scale 1.0; the
                            // DrawImage below then scales the image and its shapes together to the
                            // target rectangle.
                            gadget.draw(g, 1.0, 1.0, canvas.Size.Width, canvas.Size.Height);
                        }
                    }
                }
            }
            a.Graphics.DrawImage(canvas, 0, 0, resizedImageSize_.Width, resizedImageSize_.Height);
            canvas.Dispose();
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Checker = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// DoubleBuffered avoids flicker, since every frame and result triggers a full repaint;
        /// Paint and Resize are wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CheckerDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "CheckerDisplay";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.onDisplayPaint);
            this.Resize += new System.EventHandler(this.display__Resize);
            this.ResumeLayout(false);
        }
    }
}
