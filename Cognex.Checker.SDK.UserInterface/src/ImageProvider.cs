/*
 * Keeps the latest acquired frame and inspection result on behalf of a parent control, without
 * painting by itself. Checker events are queued onto the parent's UI thread through the parent's
 * BeginInvoke, and the handlers only replace the stored bitmap or result. onDisplayPaint copies
 * the bitmap, draws each sensor's gadget onto the copy and draws it at its native size at (0,0).
 * Unlike CheckerDisplay, it does no letterboxing, frame-size tracking or Bayer color conversion,
 * and nothing here calls Invalidate.
 */
using System;
using System.Windows.Forms;
using Cognex.Checker.SDK.Core;
using System.Drawing;
using System.ComponentModel;

namespace Cognex.Checker.SDK.UserInterface
{
    class ImageProvider
    {
		IChecker	checker_ = null;
        Bitmap bitmapImage_;
        /// <summary>
        /// Control whose thread receives the events; its window handle must exist before
        /// BeginInvoke is called.
        /// </summary>
        private UserControl parent_;
        ResultDataEventArgs result_;
        bool showResultGraphics_ = true;
        bool drawShapesOnBitmap_ = true;

        /// <summary>
        /// Stores the checker without subscribing to it; only assigning through Checker attaches
        /// the event handlers.
        /// </summary>
        public ImageProvider(UserControl parent, IChecker checker)
        {
            this.parent_ = parent;
            this.checker_ = checker;
        }

        public IChecker Checker
		{
			get {
				return checker_;
			}
        
			set {
				// Unsubscribes the old checker before switching, so at most one checker feeds this
				// provider.
				if (checker_ != null) {
					// remove connection
					checker_.ImageAcquired -= OnImageAcquiredAsync;
					checker_.ResultDataEvent -= OnResultDataAsync;
				}

				checker_ = value;

				if (checker_ == null)
					return;

				// connect handlers
				checker_.ImageAcquired += OnImageAcquiredAsync;
				checker_.ResultDataEvent += OnResultDataAsync;
			}
		}


        /// <summary>
        /// Starts false whatever the attribute says, so frames are ignored until a caller sets it
        /// to true.
        /// </summary>
        [DefaultValue(true)]
        [Browsable(true)]
        public bool DisplayAcquiredImages { get; set; }
        
        /// <summary>
        /// Unlike the control's Clear, this requests no repaint.
        /// </summary>
        public void Clear()
        {
            this.bitmapImage_ = null;
            this.result_ = null;
        }

        [Browsable(true)]
        [DefaultValue(true)]
        public bool ShowResultGraphics
        {
            get { return showResultGraphics_; }
            set
            {
                showResultGraphics_ = value;
            }
        }

        public Bitmap BitmapImage
        {
            get { return bitmapImage_; }
        }

        [Browsable(true)]
        [DefaultValue(true)]
        public bool DrawShapesOnBitmap
        {
            get { return drawShapesOnBitmap_; }
            set { drawShapesOnBitmap_ = value; }
        }

        private void OnImageAcquiredAsync(Object sender, ImageAcquiredEventArgs args)
        {
            parent_.BeginInvoke(new EventHandler<ImageAcquiredEventArgs>(OnImageAcquired), new Object[] { sender, args });
        }

        private void OnResultDataAsync(Object sender, ResultDataEventArgs args)
        {
            parent_.BeginInvoke(new EventHandler<ResultDataEventArgs>(OnResultData), new Object[] { sender, args });
        }


        private void OnImageAcquired(Object sender, ImageAcquiredEventArgs args)
        {
            if (checker_ == null || !DisplayAcquiredImages) return;

            // Every frame is treated as 8-bit gray: Width*Height bytes from ImageDataOffset are
            // copied as one block into an indexed bitmap with a gray ramp palette, with no color
            // conversion or cropping.
            System.Drawing.Bitmap bitMap = new Bitmap(args.ImageSize.Width, args.ImageSize.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            using (Bitmap ab = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format8bppIndexed))
            {
                System.Drawing.Imaging.ColorPalette palette = ab.Palette;

                for (int i = 0; i < 256; i++) palette.Entries[i] = Color.FromArgb(255, i, i, i);

                bitMap.Palette = palette;

                System.Drawing.Imaging.BitmapData data = bitMap.LockBits(new Rectangle(0, 0, args.ImageSize.Width, args.ImageSize.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                for (int row = 0; row < args.ImageSize.Height; row++)
                    System.Runtime.InteropServices.Marshal.Copy(args.ImageData, args.ImageDataOffset + row * args.ImageSize.Width, new IntPtr(data.Scan0.ToInt64() + (long)row * data.Stride), args.ImageSize.Width);
                bitMap.UnlockBits(data);
            }
            if (this.bitmapImage_ != null)
                this.bitmapImage_.Dispose();
            this.bitmapImage_ = bitMap;
        }

        /// <summary>
        /// Result and frame are stored independently, so a result is drawn over whichever frame is
        /// current.
        /// </summary>
        private void OnResultData(Object sender, ResultDataEventArgs args)
        {
            this.result_ = args;
        }

        private void onDisplayPaint(object sender, PaintEventArgs a)
        {
            // Returns without drawing anything when there is no image, no result, overlays are off
            // or no sensors reported; only the path that reaches the end draws the frame.
            if (bitmapImage_ == null) {
                return;
            }
            if (result_ == null || !showResultGraphics_)
            {
                return;
            }

            if (result_.ResultDataHeader.NumOfSensors == 0) {
                return;
            }

            // The copy is 32-bit ARGB, which Graphics.FromImage can draw on, unlike the indexed
            // original.
            Bitmap image = new Bitmap(bitmapImage_);

            if (drawShapesOnBitmap_)
            {
                Gadget gadget = null;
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
                            // The IsRoundGadget flag selects a circle or a rectangle shape for
                            // these three detector types.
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
                        using (var g = Graphics.FromImage(image))
                        {
                            gadget.draw(g, 1.0, 1.0, image.Size.Width, image.Size.Height);
                        }
                    }
                }
            }
            // Drawn unscaled at the bitmap's own size, since the shapes are already in its pixel
            // coordinates.
            a.Graphics.DrawImage(image, 0, 0, image.Width, image.Height);
            image.Dispose();
        }
    }
}
