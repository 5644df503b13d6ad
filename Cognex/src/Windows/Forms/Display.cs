/*
 * A Windows Forms control that paints an ImageWrapper (Gray8, Bayer8_BGGR or PlanarRGB8) at a
 * chosen zoom and pan, then overlays an optional pixel grid, per-pixel gray values and the shapes
 * of an IShapeDocument. Zoom, Pan, AutoZoom and control resizes all rebuild one image-to-display
 * transform that painting and hit testing share. Mouse handlers track the nearest shape in
 * closestShape_ and its hit cookie in cookie_, maintain SelectedShapes, and run a drag through
 * DragShape: OnMouseDown picks the shape, OnMouseMove starts the drag past JitterDistance and
 * animates it, OnMouseUp commits it, and Escape or a document change cancels it. Painting goes
 * into an off-screen DirectBufferedGraphics that is dropped on resize or quality change and
 * rebuilt on the next paint.
 */
using System;
using Cognex.Checker.SDK.Utilities.Mathematics;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Cognex.Mathematics;
using Cognex.Utilities;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;


namespace Cognex.Windows.Forms
{
  /// <summary>
  /// A control used to display an ImageWrapper object.  This control
  /// is similar in concept to provide the same functionality as CogDisplay.
  /// </summary>
  public class Display : UserControl, INotifyPropertyChanged
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    Container components = null;

    /// <summary>
    /// Sets the painting styles and builds the initial transform, so ImageToDisplay is not null
    /// before the first paint or hit test; MeterIconAdjustEnabled starts true to match its
    /// DefaultValue attribute.
    /// </summary>
    public Display()
    {
      MeterIconAdjustEnabled = true;
      InitializeComponent();

      // enganble the user painting 
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
      // With AutoZoom empty and pan (0,0), this gives a uniform scale of zoom_ (4.0 by default)
      // and no offset.
      UpdateTransforms();
    }

    /// <summary>
    /// Size.Empty means manual zoom; any other value is the image-space size that the control's
    /// height and width are stretched to cover.
    /// </summary>
    Size autoZoom_;

    /// <summary>
    /// The current zoom factor.  Adjusting this value will set AutoZoom to Size.Empty.
    /// </summary>
    double zoom_ = 4.0;

    /// <summary>
    /// Builds imageToDisplayTransform_ with the scale on the diagonal and the negated pan as the
    /// offset, so pan is measured in display pixels after scaling.
    /// </summary>
    private void UpdateTransforms()
    {
      if (autoZoom_ == Size.Empty)
      {
        imageToDisplayTransform_ =
          new Transform2D(zoom_, 0, 0, zoom_,
            new Vector2D(-pan_.X, -pan_.Y));
      }
      else
      {
        // Under AutoZoom the X and Y scales may differ; for example an 800x600 control with
        // AutoZoom 400x400 gives xZoom 2 and yZoom 1.5.
        double yZoom = Height/(double)autoZoom_.Height;
        double xZoom = Width/(double)autoZoom_.Width;
        // zoom_ becomes the average of the two scales (1.75 in that example), which the grid and
        // pixel-value overlays use as the cell size.
        zoom_ = (xZoom+yZoom)/2.0;
        imageToDisplayTransform_ =
          new Transform2D(xZoom, 0, 0, yZoom,
          new Vector2D(-pan_.X, -pan_.Y));
      }
    }

    /// <summary>
    /// Resizes the control to the largest size within MaximumSize that keeps AutoZoom's aspect
    /// ratio, then rebuilds the transform for that size.
    /// </summary>
    private void UpdateSizeForAutoZoom()
    {
      if (autoZoom_ == Size.Empty) return;

      // If neither the height-limited nor the width-limited fit stays within MaximumSize, the
      // control takes MaximumSize itself.
      Size sz = MaximumSize;
      double yZoom = MaximumSize.Height/(double)autoZoom_.Height;
      int newWidth = XMath.IRound(autoZoom_.Width*yZoom);
      // Tries the full maximum height first: MaximumSize 1000x600 and AutoZoom 640x480 give yZoom
      // 1.25 and width 800, which fits, so the size becomes 800x600.
      if (newWidth <= MaximumSize.Width)
        sz.Width = newWidth;
      else
      {
        double xZoom = MaximumSize.Width/(double)autoZoom_.Width;
        int newHeight = XMath.IRound(autoZoom_.Height*xZoom);
        if (newHeight <= MaximumSize.Height)
          sz.Height = newHeight;
      }
      // Setting Size raises a resize, which calls OnResize and re-enters this method with the size
      // just computed.
      Size = sz;
      UpdateTransforms();
    }

    /// <summary>
    /// Scale the zoom to fit the whole image to 'size' and center it.
    /// </summary>
    public void AdjustForFullScreen(Size size) 
    {
      double imageCenterX = size.Width/2.0;
      double imageCenterY = size.Height/2.0;

      double newZoom = 4.0;
      // Compares the control's aspect ratio with the target's to take the smaller of the two fit
      // zooms: an 800x600 control (1.33) and a 640x640 size (1.0) fit by height, giving 600/640 =
      // 0.9375.
      double avAspect = (double)Width/(double)Height;
      double actAspect = (double)size.Width/(double)size.Height;
      
      // Take min zoom factor.
      if (actAspect < avAspect)
        newZoom = (double)Height/(double)size.Height;
      else
        newZoom = (double)Width/(double)size.Width;

      // Center Image in the Display (could use Scaler but zoom must be the 
      // same in X and Y so that Display and screen have the same aspect ratio).
      pan_ = new Point(XMath.IRound(-Width/2.0+imageCenterX*newZoom),
        XMath.IRound(-Height/2.0+imageCenterY*newZoom));
      // With those numbers the pan computed above is (-100, 0), moving the 600-pixel-wide scaled
      // image 100 pixels right to center it; pan_ is written directly, so no separate rebuild or
      // repaint happens for the pan alone, and the Zoom setter clears AutoZoom.
      Zoom = newZoom;
    }

    /// <summary>
    /// If nil, leave Zoom alone and let control be sized separately.
    /// If non-nil, size control to fit AutoZoom width or height.
    /// </summary>
    public Size AutoZoom
    {
      get
      {
        return autoZoom_;
      }
      set
      {
        // Changing AutoZoom resets the pan, because the fitted transform starts at the image
        // origin.
        if (value != autoZoom_)
        {
          autoZoom_ = value;
          pan_ = Point.Empty;
          UpdateSizeForAutoZoom();
          Invalidate();
        }
      }
    }

    public double Zoom
    {
      get
      {
        return zoom_;
      }
      set
      {
        // Any explicit zoom switches the control back to manual zoom by clearing AutoZoom.
        if (value != zoom_)
        {
          autoZoom_ = Size.Empty;
          zoom_ = value;
          UpdateTransforms();
          Invalidate();
        }
      }
    }

    /// <summary>
    /// This is needed in another application. When loading it causes a meter/zoom adjustion they didn't want.
    /// So this was created to disable this adjustment when we are set to fit to portlet.
    /// </summary>
    [Browsable(false), DefaultValue(true)]
    public bool MeterIconAdjustEnabled { get; set; }

    /// <summary>
    /// Zoom the image on the image central point.
    /// </summary>
    public void ZoomCentre(double zoomValue)
    {
      // Maps the display center back into image coordinates, then picks the pan that puts that
      // image point at the center under the new zoom: an 800x600 control at zoom 1 and pan 0 has
      // center (400,300), and zooming to 2 gives pan (400,300).
      Vector2D scrCenter = ImageToDisplay.Inverse() * new Vector2D(Width/2.0, Height/2.0);
      Vector2D panNew = new Vector2D(Width/2.0-scrCenter.X*zoomValue,
        Height/2.0-scrCenter.Y*zoomValue);
      pan_ = new Point(XMath.IRound(-panNew.X), XMath.IRound(-panNew.Y));
      Zoom = zoomValue;
    }

    /// <summary>
    /// Display-space offset subtracted after scaling; positive X moves the image left.
    /// </summary>
    Point pan_;

    [DefaultValue(typeof(Point), "0,0")]
    public Point Pan
    {
      get
      {
        return pan_;
      }
      set
      {
        if (value != pan_)
        {
          // Like Zoom, setting Pan leaves AutoZoom mode.
          autoZoom_ = Size.Empty;
          pan_ = value;
          UpdateTransforms();
          Invalidate();
        }
      }
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // Keeps the AutoZoom fit and the transform in step with the new control size.
      UpdateSizeForAutoZoom();
    }

    /// <summary>
    /// Raised when the value of the Image property changes.
    /// </summary>
    public event EventHandler ImageChanged;

    /// <summary>
    /// Raises the ImageChanged event.
    /// </summary>
    protected virtual void OnImageChanged()
    {
      // Raised from the Image setter before the repaint is requested, and only when a different
      // reference is assigned.
      if (ImageChanged != null)
        ImageChanged(this, EventArgs.Empty);
    }

    ImageWrapper image_;

    [Browsable(false), DefaultValue(null)]
    public ImageWrapper Image
    {
      get
      {
        return image_;
      }
      set
      {
        if (value != image_)
        {
          image_ = value;
          OnImageChanged();
          Invalidate();
        }
      }
    }

    bool showGrid_;

    [DefaultValue(false)]
    public bool ShowGrid
    {
      get
      {
        return showGrid_;
      }
      set
      {
        if (value != showGrid_)
        {
          showGrid_ = value;
          Invalidate();
        }
      }
    }

    bool showPixelValues_;

    [DefaultValue(false)]
    public bool ShowPixelValues
    {
      get
      {
        return showPixelValues_;
      }
      set
      {
        if (value != showPixelValues_)
        {
          showPixelValues_ = value;
          Invalidate();
        }
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
#pragma warning disable 168
      // When no MaximumSize has been set, the current size becomes the limit that AutoZoom fitting
      // uses.
      Size sz1 = MaximumSize;
      Size sz2 = MaximumSize;
      if (sz1.Width==0 && sz2.Height==0)
        MaximumSize = Size;
#pragma warning restore 168
      base.OnSizeChanged (e);
      // The buffer is sized to the client area when created, so it is dropped here and recreated
      // at the new size on the next paint.
      if (bg_ != null)
      {
        bg_.Dispose();
        bg_ = null;
      }
    }

    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propName)
    {
      // Returns quietly when nothing has subscribed.
      if (PropertyChanged == null)
        return;
      PropertyChanged(this, new PropertyChangedEventArgs(propName));
    }

    IShape dragShape_;

    public IShape DragShape
    {
      get
      {
        return dragShape_;
      }
      set
      {
        if (dragShape_ != value)
        {
          // A newly assigned drag shape takes the current hit cookie and is marked selected;
          // assigning null leaves the previous shape's IsSelected unchanged.
          dragShape_ = value;
          if (dragShape_ != null)
          {
            dragShape_.SelectInfo = cookie_;
            dragShape_.IsSelected = true;
          }
          OnPropertyChanged("DragShape");
        }
      }
    }

    bool mouseHovering_;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1404:CallGCKeepAliveWhenUsingNativeResources")]
    protected override void OnPaint(PaintEventArgs e)
    {
      // Buffered drawing happens only when an image is present; otherwise the base control paints
      // normally.
      if (image_ != null)
      {
        // Added so ImageScaler Scaler method doesn't throw exceptions.
        // DirectBufferedGraphics cannot create a graphics context for
        // a device context associated with a display surface that
        // has zero size.
        Size size = ClientSize;

        // The buffer is created lazily and reused across paints; SmoothingMode and
        // InterpolationMode are applied only at creation, which is why HighQuality and resizes
        // discard it.
        if (bg_ == null)
        {
          bg_ = new DirectBufferedGraphics(e.Graphics, size);
          if (highQuality_)
            bg_.Graphics.SmoothingMode = SmoothingMode.HighQuality;
          bg_.Graphics.InterpolationMode = interpolationMode_;
        }

        Graphics g = bg_.Graphics;
        // Set when the scaler has written the image straight into the buffer's pixels, which
        // replaces the background fill and GDI+ image draw below.
        bool scaled = false;

        // Memory bug?  Erase to background color even if HighQuality=false (performance hit but
        // default HighQuality is now true).
        if (interpolationMode_ != InterpolationMode.NearestNeighbor)
        {
          // The direct scaler path needs a 32-bit buffer, AutoZoom mode, a non-nearest-neighbor
          // interpolation mode and an image smaller than the client area in both dimensions.
          if (bg_.BitCount == 32 && AutoZoom != Size.Empty)
          {
            Size imsz = image_.Size;
            if (imsz.Width < size.Width && image_.Size.Height < size.Height)
            {
              // Not zoomed in.
              scaled = true;
              // Pins the managed gray pixel array at its start offset so the scaler can read it
              // through a pointer while the buffer's pixels are written.
              if (image_.RawImageType == ImageWrapperType.ImageType_Gray8 && image_.Width > 0 && image_.Height > 0)
              {
                unsafe
                {
                  fixed (byte* pPixels = &image_.Gray.Pixels[image_.Gray.Offset])
                  {
                    scaler.Scale(pPixels,
                      image_.Size,
                      (byte*)(void*)bg_.Pixels,
                      size);
                  }

                }
              }
              else if (image_.RawImageType == ImageWrapperType.ImageType_Bayer8_BGGR || image_.RawImageType == ImageWrapperType.ImageType_PlanarRGB8)
              {
                unsafe
                {
                  // The three color planes share one offset and are pinned together for the RGB
                  // scaler.
                  fixed (byte* pRed = &image_.Planar.RedPixels[image_.Planar.Offset],
                    pGreen = &image_.Planar.GreenPixels[image_.Planar.Offset],
                    pBlue = &image_.Planar.BluePixels[image_.Planar.Offset])
                  {
                    scaler.ScaleRGB(pRed,
                      pGreen,
                      pBlue,
                      image_.Size,
                      (byte*)(void*)bg_.Pixels,
                      size,
                      1,
                      1,
                      1);
                  }

                }
              }
            }
          }
        }
        // Manual path: clear to BackColor, convert the image to a Bitmap and draw it scaled by
        // zoom_ and shifted by the pan.
        if (!scaled)
        {
          using (Brush brush = new SolidBrush(BackColor))
            g.FillRectangle(brush, ClientRectangle);

          // Gray8 images use the gray view and Bayer8_BGGR or PlanarRGB8 use the planar view; the
          // Bitmap is disposed after each paint.
          using (Bitmap bmp = image_.RawImageType == ImageWrapperType.ImageType_Gray8 ? image_.Gray.ToBitmap() : ((image_.RawImageType == ImageWrapperType.ImageType_Bayer8_BGGR || image_.RawImageType == ImageWrapperType.ImageType_PlanarRGB8) ? image_.Planar.ToBitmap() : null))
          {
            float zoom = (float)zoom_;
            RectangleF r = new RectangleF(-pan_.X, -pan_.Y,
              image_.Width*zoom, image_.Height*zoom);
            // Shifts the source rectangle by a sub-pixel amount that depends on zoom: 0 at zoom 1
            // and -0.375 at zoom 4.
            float off = -0.5f+0.5f/zoom;
            RectangleF rSrc =
              new RectangleF(off, off, image_.Width, image_.Height);
            g.DrawImage(bmp, r, rSrc, GraphicsUnit.Pixel);
          }
        }

        if (ShowGrid)
        {
          // Yellow lines run along every pixel boundary, Height+1 horizontal and Width+1 vertical,
          // each zoom_ times the image extent long.
          for (int y = 0; y <= image_.Height; ++y)
          {
            Vector2D p1 = imageToDisplayTransform_*new Vector2D(0, y);
            Vector2D p2 = p1+new Vector2D(image_.Width*zoom_, 0);
            g.DrawLine(Pens.Yellow, (PointF)p1, (PointF)p2);
          }
          for (int x = 0; x <= image_.Width; ++x)
          {
            Vector2D p1 = imageToDisplayTransform_*new Vector2D(x, 0);
            Vector2D p2 = p1+new Vector2D(0, image_.Height*zoom_);
            g.DrawLine(Pens.Yellow, (PointF)p1, (PointF)p2);
          }
          // Every tenth boundary is redrawn in blue after the yellow pass so those lines stay
          // visible on top.
          for (int y = 0; y <= image_.Height; y += 10)
          {
            Vector2D p1 = imageToDisplayTransform_*new Vector2D(0, y);
            Vector2D p2 = p1+new Vector2D(image_.Width*zoom_, 0);
            g.DrawLine(Pens.Blue, (PointF)p1, (PointF)p2);
          }
          for (int x = 0; x <= image_.Width; x += 10)
          {
            Vector2D p1 = imageToDisplayTransform_*new Vector2D(x, 0);
            Vector2D p2 = p1+new Vector2D(0, image_.Height*zoom_);
            g.DrawLine(Pens.Blue, (PointF)p1, (PointF)p2);
          }
        }

        // Pixel values are drawn only for Gray8 images, one string centered in each zoom_-sized
        // cell.
        if (ShowPixelValues && image_.RawImageType == ImageWrapperType.ImageType_Gray8)
        {
          using (Font font = new Font(new FontFamily("Arial"), 7f))
          {
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;

            for (int y = 0; y < image_.Height; ++y)
            {
              for (int x = 0; x < image_.Width; ++x)
              {
                Vector2D pt =
                  imageToDisplayTransform_ *
                  new Vector2D(x, y);
                RectangleF rect =
                  new RectangleF((PointF)pt,
                  new SizeF((float)zoom_, (float)zoom_));

                byte pixel = image_.Gray.GetPixel(x, y);
                // Values below 128 get white text and the rest black, so the text contrasts with
                // the gray under it.
                Brush brush =
                  pixel < 128 ? Brushes.White : Brushes.Black;
                g.DrawString(pixel.ToString(CultureInfo.CurrentUICulture), font, brush, rect, format);
              }
            }
          }
        }

        if (document_ != null)
        {
          // Unselected shapes are drawn first with no cookie and have IsSelected cleared, so a
          // shape dropped from SelectedShapes loses its selected state on the next paint.
          foreach (IShape s in document_.Shapes)
          {
            if (!SelectedShapes.Contains(s))
            {
              s.Draw(g, this, null);
              s.IsSelected = false;
            }
          }

          // Selected shapes are drawn last, on top; only the one under the mouse gets cookie_,
          // which tells it which part is hit.
          foreach (IShape s in SelectedShapes)
          {
            s.Draw(g, this, s == closestShape_ ? cookie_ : null);
          }
        }

        if (dragging_)
        {
          // While dragging, the drag shape draws its preview from the start to the current point
          // and returns the cursor to show.
          base.Cursor = DragShape.Animate(g, dragStart_, dragCurrent_, cookie_, this);
        }

        // Paint handlers receive the buffer's Graphics, so anything they draw is included when the
        // buffer is copied to the screen.
        base.OnPaint(new PaintEventArgs(bg_.Graphics, ClientRectangle));

        // One copy of the finished frame to the screen.
        bg_.Render(e.Graphics);
      }
      else
        base.OnPaint(e);
    }

    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
      // With an image present, the background is not erased here; OnPaint supplies the whole frame
      // from its buffer.
      if (image_ == null)
        base.OnPaintBackground(pevent);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      // Shape interaction is off without an image or when ShapesEnabled is false.
      if (image_ == null || !shapesEnabled_)
        return;

      // Adds half a pixel so the point lies at the center of the display pixel under the cursor;
      // dragStart_ uses the same offset.
      Vector2D p = new Vector2D(e.X+0.5, e.Y+0.5);

      if (DragShape != null)
      {
        if (!dragging_)
        {
          // The drag begins only once the mouse has moved more than JitterDistance from
          // dragStart_: with the default 4, a 3-pixel move stays a click and a 5-pixel move starts
          // the drag.
          if ((p-dragStart_).Length>JitterDistance)
            dragging_ = true;
        }
        if (dragging_)
        {
          dragCurrent_ = p;
          Invalidate();
        }
      }
      else if (e.Button == MouseButtons.None || e.Button == MouseButtons.Left)
      {
        // The previous closest shape is kept to decide below whether the highlight changed enough
        // to repaint.
        IShape oldClosest = closestShape_;
        closestShape_ = null;
        // Starts at double.MaxValue so any shape's hit can win; with no document or no shapes
        // closestShape_ stays null and the distance check below fails.
        ShapeHitInfo closestHit = new ShapeHitInfo(double.MaxValue, null);
        if (document_ != null)
        {
          foreach (IShape s in document_.Shapes)
          {
            ShapeHitInfo hit = s.HitTest(p, this);
            // The nearest shape wins; on equal distance a selected shape takes over, so selections
            // stay reachable where shapes overlap.
            if (hit.Distance < closestHit.Distance ||
                (hit.Distance == closestHit.Distance &&
                  selectedShapes_.Contains(s)))
            {
              closestHit = hit;
              closestShape_ = s;
            }
          }
        }

        // Only hits closer than HitDistance (6 by default) count as hovering a shape.
        if (closestHit.Distance < HitDistance)
        {
          // Repaints when a highlight first appears, when it moves to a different shape, or when
          // it moves to a different part of the same shape, each only if the affected shape
          // reports that its cookie needs a redraw.
          if (oldClosest == null && closestShape_.NeedRedraw(closestHit.Cookie))
          {
            Invalidate();
          }
          else if (oldClosest != null
            && cookie_ != null
            && oldClosest != closestShape_
            && (oldClosest.NeedRedraw(cookie_)
                || closestShape_.NeedRedraw(closestHit.Cookie)))
          {
            Invalidate();
          }
          else if (oldClosest == closestShape_
            && !object.Equals(cookie_, closestHit.Cookie)
            && ((cookie_ != null && oldClosest.NeedRedraw(cookie_)) || closestShape_.NeedRedraw(closestHit.Cookie)))
          {
            Invalidate();
          }

          // Only selectable shapes update cookie_ and the cursor; unselectable ones still get a
          // tooltip.
          if (closestShape_.CanSelect)
          {
            cookie_ = closestHit.Cookie;
            // With the left button held and no drag under way, hovering the first selected shape
            // makes it the drag shape and the drag start is reset to this point.
            if (DragShape == null && e.Button == MouseButtons.Left)
            {
              if (SelectedShapes.Count > 0 && closestShape_ == SelectedShapes[0])
              {
                DragShape = SelectedShapes[0];
              }
              dragStart_ = new Vector2D(e.X+0.5, e.Y+0.5);
            }
            // The shape-specific cursor is shown only over the first selected shape.
            if (SelectedShapes.Count > 0 && closestShape_ == SelectedShapes[0])
            {
              base.Cursor = closestShape_.Cursor(cookie_);
            }
          }

          // The tooltip is replaced only when its text changes, and shown while a shape is within
          // HitDistance.
          string newTip = closestShape_.GetToolTip(this);
          if (newTip != toolTip_.GetToolTip(this))
            toolTip_.SetToolTip(this, newTip);
          toolTip_.Active = true;
        }
        else
        {
          // Restores the cursor last set through the Cursor property, undoing any shape cursor set
          // while hovering.
          base.Cursor = cursor_;
          // Repaints to remove a highlight if the last hit shape says its cookie needs redrawing.
          if (closestShape_ != null && cookie_ != null && closestShape_.NeedRedraw(cookie_))
          {
            Invalidate();
          }
          closestShape_ = null;
          // Leaving a shape hides the tooltip and repaints.
          if (oldClosest != null)
          {
            toolTip_.Active = false;
            Invalidate();
          }
        }
      }
    }

    /// <summary>
    /// Largest hit distance, as returned by IShape.HitTest, that still counts as a hit.
    /// </summary>
    double hitDistance_ = 6.0;

    /// <summary>
    /// Mouse movement, in display pixels, that must be exceeded before a press turns into a drag.
    /// </summary>
    double jitterDistance_ = 4.0;

    /// <summary>
    /// Nearest shape within HitDistance found by the last mouse move; cleared on mouse up, mouse
    /// leave and Escape.
    /// </summary>
    IShape closestShape_;

    /// <summary>
    /// Hit detail returned by the closest shape's HitTest; passed to Draw, Cursor, Animate and
    /// DragStop so the shape knows which part is involved.
    /// </summary>
    object cookie_;

    /// <summary>
    /// True only after the mouse has moved past JitterDistance while DragShape is set.
    /// </summary>
    bool dragging_;

    Vector2D dragStart_;

    Vector2D dragCurrent_;

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // Stores the screen position of the press so OnMouseUp can tell a click from a drag.
      mouseDeltaPositionMemory_ = new Point(Control.MousePosition.X, Control.MousePosition.Y);
      base.OnMouseDown(e);

      // Clicks do nothing unless the control already has focus and shows an image.
      if (!Focused || image_ == null)
        return;

      if (shapesEnabled_)
      {
        // Toggle shape selection
        if (multiselect_ && ModifierKeys == Keys.Control)
        {
          // With Multiselect and only Ctrl held, clicking a selectable shape toggles its
          // membership in SelectedShapes.
          if (closestShape_ != null && closestShape_.CanSelect)
          {
            if (SelectedShapes.Contains(closestShape_))
              SelectedShapes.Remove(closestShape_);
            else
              SelectedShapes.Add(closestShape_);
          }
        }
        else if (closestShape_ != null && closestShape_.CanSelect)
        {
          // A plain click selects the shape: a single existing selection is replaced in place, and
          // a larger or empty one is cleared before the shape is added.
          closestShape_.IsSelected = true;
          if (!SelectedShapes.Contains(closestShape_))
          {
            if (SelectedShapes.Count == 1)
              SelectedShapes[0] = closestShape_;
            else
            {
              SelectedShapes.Clear();
              SelectedShapes.Add(closestShape_);
            }
          }
        }


        if (closestShape_ != null)
        {
          if (closestShape_.CanSelect)
          {
            // A left press on a selectable shape arms it for dragging at this point; other buttons
            // reset the cursor.
            if (e.Button == MouseButtons.Left)
            {
              DragShape = closestShape_;
              dragStart_ = new Vector2D(e.X+0.5, e.Y+0.5);
            }
            else
            {
              base.Cursor = Cursors.Default;
            }
          }
        }
      }
    }

    bool inPlacementFinish_;

    public bool MouseHovering
    {
      get
      {
        return mouseHovering_;
      }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      base.OnMouseEnter (e);
      // Mouse presence is exposed through MouseHovering, and a repaint is requested on entering
      // and leaving.
      mouseHovering_ = true;
      Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave (e);
      mouseHovering_ = false;
      // Leaving the control drops the hovered shape and hides its tooltip.
      closestShape_ = null;
      toolTip_.Active = false;
      Invalidate();
    }

    bool multiselect_;

    [DefaultValue(false)]
    public bool Multiselect
    {
      get
      {
        return multiselect_;
      }
      set
      {
        multiselect_ = value;
      }
    }

    [Browsable(false)]
    public ObservableCollection<IShape> SelectedShapes
    {
      get
      {
        if (selectedShapes_ == null)
        {
          selectedShapes_ = new ObservableCollection<IShape>();
          // Created on first use; every change to the collection repaints the control.
          selectedShapes_.CollectionChanged += (sender, e) => Invalidate();
        }
        return selectedShapes_;
      }
    }

    ObservableCollection<IShape> selectedShapes_;

    /// <summary>
    /// Screen distance between mouse press and release, set in OnMouseUp.
    /// </summary>
    double mouseDelta_;

    Point mouseDeltaPositionMemory_ = new Point(0, 0);

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      // Euclidean distance in screen pixels between press and release: a press at (0,0) released
      // at (3,4) gives 5.
      mouseDelta_ = Math.Sqrt(Math.Pow(Math.Abs(mouseDeltaPositionMemory_.X - Control.MousePosition.X), 2) + Math.Pow(Math.Abs(mouseDeltaPositionMemory_.Y - Control.MousePosition.Y), 2));

      if (shapesEnabled_)
      {
        if (!inPlacementFinish_)
        {
          // A release moved less than 6 pixels that is not over the first selected shape clears
          // the selection, unless InPlacementFinish was set.
          if (mouseDelta_ < 6 && SelectedShapes.Count > 0 && closestShape_ != SelectedShapes[0])
          {
            SelectedShapes[0].IsSelected = false;
            SelectedShapes.Clear();
          }
        }

        // A drag that actually started is committed to the shape with its start point, release
        // point and cookie.
        if (dragging_)
        {
          dragging_ = false;
          DragShape.DragStop(dragStart_, new Vector2D(e.X + 0.5, e.Y + 0.5), cookie_, this);
          Invalidate();
        }

        // All per-gesture state is reset on release, including InPlacementFinish, which therefore
        // covers a single release only.
        inPlacementFinish_ = false;
        closestShape_ = null;
        DragShape = null;
        dragging_ = false;
      }
    }

    void CancelAnyDrag()
    {
      // Acts only when a drag has begun; a shape that is armed but not yet moved stays as
      // DragShape.
      if (dragging_)
      {
        dragging_ = false;
        if (DragShape != null)
        {
          DragShape.DragCancel();
          DragShape = null;
        }
        base.Cursor = Cursors.Default;
      }
    }

    void OnDocumentChanged(object sender, EventArgs e)
    {
      if (SelectedShapes.Count > 0)
      {
        // Copies the document's shapes first, then gathers the selected shapes no longer in the
        // document, because removing from SelectedShapes while enumerating it would throw.
        Collection<IShape> docShapes = new Collection<IShape>();
        foreach (IShape s in document_.Shapes)
          docShapes.Add(s);
        Collection<IShape> removeShapes = new Collection<IShape>();
        foreach (IShape s in SelectedShapes)
        {
          if (!docShapes.Contains(s))
            removeShapes.Add(s);
        }
        foreach (IShape s in removeShapes)
        {
          // A selected shape that left the document is no longer dragged, deselected and removed.
          if (s == DragShape)
            CancelAnyDrag();
          SelectedShapes.Remove(s);
          s.IsSelected = false;
        }
      }
      Invalidate();
    }

    IShapeDocument document_;

    [Browsable(false)]
    [DefaultValue(null)]
    public IShapeDocument Document
    {
      get
      {
        return document_;
      }
      set
      {
        // Swapping documents cancels any drag and clears the selection, since both refer to shapes
        // of the old document.
        CancelAnyDrag();
        SelectedShapes.Clear();

        // The handler moves from the old document to the new one, so changes are only heard from
        // the current document.
        if (document_ != null)
          document_.ShapeCollectionChanged -= OnDocumentChanged;
        document_ = value;
        if (document_ != null)
          document_.ShapeCollectionChanged += OnDocumentChanged;
        Invalidate();
      }
    }

    /// <summary>
    /// Convert vision image coordinates into display coordinates.
    /// </summary>
    [Browsable(false)]
    public Transform2D ImageToDisplay
    {
      get
      {
        return imageToDisplayTransform_;
      }
    }

    Transform2D imageToDisplayTransform_;

    InterpolationMode interpolationMode_ = InterpolationMode.Default;

    ImageScaler scaler = new ImageScaler();

    [DefaultValue(InterpolationMode.Default)]
    public InterpolationMode InterpolationMode
    {
      get
      {
        return interpolationMode_;
      }
      set
      {
        if (value != interpolationMode_)
        {
          interpolationMode_ = value;
          if (bg_ != null)
          {
            bg_.Dispose();
            bg_ = null;
          }
          Invalidate();
        }
      }
    }

    /// <summary>
    /// The cursor chosen through the Cursor property; OnMouseMove restores it when the mouse leaves
    /// all shapes.
    /// </summary>
    Cursor cursor_ = Cursors.Default;

    public override Cursor Cursor
    {
      get
      {
        return base.Cursor;
      }
      set
      {
        if (value != cursor_)
        {
          // Hover and drag code writes base.Cursor directly, so only values set here become the
          // restorable cursor.
          cursor_ = base.Cursor = value;
        }
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Escape is consumed here and not passed to base.OnKeyDown.
      if (e.KeyCode == Keys.Escape)
      {
        if (shapesEnabled_)
        {
          if (dragging_)
          {
            // A drag in progress is cancelled on the shape and the preview is cleared by a
            // repaint.
            DragShape.DragCancel();
            Invalidate();
            base.Cursor = Cursors.Default;
          }
          closestShape_ = null;
          DragShape = null;
          dragging_ = false;
        }
      }
      else
        base.OnKeyDown(e);
    }

    bool shapesEnabled_ = true;

    [DefaultValue(true)]
    public bool ShapesEnabled
    {
      get
      {
        return shapesEnabled_;
      }
      set
      {
        shapesEnabled_ = value;
      }
    }

    object renderOptions_;

    [Browsable(false), DefaultValue(null)]
    public object RenderOptions
    {
      get
      {
        return renderOptions_;
      }
      set
      {
        if (renderOptions_ != value)
        {
          renderOptions_ = value;
          Invalidate();
        }
      }
    }

    bool highQuality_ = true;

    [DefaultValue(true)]
    public bool HighQuality
    {
      get
      {
        return highQuality_;
      }
      set
      {
        if (value != highQuality_)
        {
          highQuality_ = value;
          // The buffer is discarded so that the next paint recreates it with the new
          // SmoothingMode.
          if (bg_ != null)
          {
            bg_.Dispose();
            bg_ = null;
          }
          Invalidate();
        }
      }
    }

    ToolTip toolTip_ = new ToolTip();

    public double HitDistance
    {
      get
      {
        return hitDistance_;
      }
      set
      {
        hitDistance_ = value;
      }
    }

    public double JitterDistance
    {
      get
      {
        return jitterDistance_;
      }
      set
      {
        jitterDistance_ = value;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null) components.Dispose();
        // Releases the off-screen buffer along with the designer container.
        if (bg_ != null) bg_.Dispose();
        toolTip_.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }
    #region INotifyPropertyChanged Members

    /// <summary>
    /// Off-screen frame buffer; null until the next paint after a resize, HighQuality change or
    /// first use.
    /// </summary>
    DirectBufferedGraphics bg_;

    /// <summary>
    /// This has to be set when the picture is not small enough to fit the windows screen.
    /// This should be called after the "Display.Image" has been set, because that's when "Display.Size" becomes equal to the image size. So look at the ti sample editor.
    /// </summary>
    public bool InPlacementFinish
    {
      set
      {
        // Write-only; when true, the next mouse release does not clear the selection when the
        // mouse barely moves.
        inPlacementFinish_ = value;
      }
    }
    #endregion
  }
}
