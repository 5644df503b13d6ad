using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using System.Globalization;

using Cognex.Utilities;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member 'identifier' 

namespace Cognex.Windows.Forms
{
    /// <summary>
    /// Display a filmstrip containing Frame objects, supporting scrolling and
    /// sprocket hole decoration.
    /// </summary>
    public class Filmstrip : UserControl
    {
        private const int topPad_ = 7;
        private const int bottomPad_ = 7;
        private const int minFrameHeight_ = 5;
        private const int horizontalPad_ = 5;
        private const int timerInterval_ = 33;
        private const double framesPerSecond_ = 12;

        private bool createdFromBMP_;
        private int leftImageIndex_;

        public Filmstrip()
        {
            InitializeComponent();
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

            frames_ = new FrameCollection();
            frames_.CollectionChanged += OnFramesChanged;

            animationTimer_.Interval = timerInterval_;
            animationTimer_.Tick += OnAnimationTimerTick;

            createdFromBMP_ = false;
        }

        #region SelectedIndexChanged
        /// <summary>
        /// Index of the currently selected frame; -1 if there is none.
        /// </summary>
        /// <remarks>
        /// The selected frame is the one that has a yellow rectangle
        /// drawn around it and which the user has clicked on.
        /// </remarks>
        [DefaultValue(-1)]
        [Browsable(false)]
        public int SelectedIndex
        {
            get { return selectedIndex_; }
            set
            {
                if (value != selectedIndex_)
                {
                    selectedIndex_ = value;                
                    int newSelectedObjectIndex = (selectedIndex_ == -1) ? -1
                        : frames_.ObjectIndexOf(selectedIndex_);
                    if (newSelectedObjectIndex != selectedObjectIndex_)
                    {
                        selectedObjectIndex_ = newSelectedObjectIndex;
                        OnSelectedObjectIndexChanged();
                    }
                    OnSelectedIndexChanged();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Notification that the <see cref="SelectedIndex"/> has changed.
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// Raise the <see cref="SelectedIndexChanged"/> event.
        /// </summary>
        protected virtual void OnSelectedIndexChanged()
        {
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, EventArgs.Empty);
        }
        #endregion

        #region SelectedObjectIndexChanged
        /// <summary>
        /// Index of the object for the currently selected frame; -1 if there is none.
        /// </summary>
        /// <remarks>
        /// The selected frame is the one that has a yellow rectangle drawn around it and which the user has clicked on.
        /// </remarks>
        [DefaultValue(-1)]
        [Browsable(false)]
        public int SelectedObjectIndex
        {
            get { return selectedObjectIndex_; }
            set { SelectedIndex = frames_.FrameIndexOf(value); }
        }

        /// <summary>
        /// Notification that the <see cref="SelectedObjectIndex"/> has changed.
        /// </summary>
        public event EventHandler SelectedObjectIndexChanged;

        /// <summary>
        /// Raise the <see cref="SelectedObjectIndexChanged"/> event.
        /// </summary>
        protected virtual void OnSelectedObjectIndexChanged()
        {
            if (SelectedObjectIndexChanged != null)
                SelectedObjectIndexChanged(this, EventArgs.Empty);
        }
        #endregion

        #region Frames
        void OnFramesChanged(object sender, CollectionChangeEventArgs e)
        {
            if (frames_.Count <= selectedIndex_)
            {
                SelectedIndex = -1;
                return;
            }
            else if (selectedIndex_ >= 0 && e.Action == CollectionChangeAction.Refresh && e.Element != null)
            {
                OnSelectedIndexChanged();
            }

            if (e.Action == CollectionChangeAction.Refresh || InvalidateOnChange == true)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Holds the frames to be displayed in the filmstrip.
        /// </summary>
        /// <remarks>
        /// You can always add frames to the end of the collection;
        /// alternatively, you can insert them at specifid locations.
        /// Inserting a frame after the currently selected one will
        /// cause that frame (and all frames following it) to be
        /// shifted to the right (by incrementing their index) one position.
        /// </remarks>
        public FrameCollection Frames
        {
            get { return frames_; }
        }

        /// <summary>
        /// Whether or not all frames are gray.
        /// </summary>
        public bool FramesAllGray
        {
            get
            {
                foreach (Frame frame in Frames)
                {
                    if (ImageWrapperType.ImageType_Gray8 != frame.Image.RawImageType)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        #endregion

        #region ImageSize
        /// <summary>
        /// Image size (as reported by the camera).
        /// </summary>
        public Size ImageSize
        {
            get
            {
                return imageSize_;
            }
            set
            {
                if (value != imageSize_)
                {
                    if (value.Width < 0 || value.Height < 0)
                    {
                        throw new ArgumentOutOfRangeException("value");
                    }
                    imageSize_ = value;
                    OnResize(EventArgs.Empty);
                }
            }
        }
        private Size imageSize_ = new Size(0, 0);

        #endregion

        #region CreatedFromBMP
        /// <summary>
        /// If true the imagestrip was created from a set of BMPs and will be displayed with a special header. 
        /// </summary>
        public bool CreatedFromBMP
        {
            get
            {
                return createdFromBMP_;
            }
            set
            {
                createdFromBMP_ = value;
            }
        }
        #endregion

        #region VisibleFrames
        /// <summary>
        /// The number of Frames that you see in the current view.  Useful for NI preview pages that want to set the
        /// recordRange to be one view-width.
        /// </summary>
        public int VisibleFrames
        {
            get { return nFramesVisible_; }
        }
        #endregion

        #region LeftImageIndex
        /// <summary>
        /// Index of the leftmost image displayed in the filmstrip.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(0)]
        public int LeftImageIndex
        {
            get { return leftImageIndex_; }
            set
            {
                if (value != leftImageIndex_)
                {
                    leftImageIndex_ = value;
                    if (InvalidateOnChange)
                    {
                        Invalidate();
                    }
                }
            }
        }
        #endregion

        #region InvalidateOnChange
        /// <summary>
        /// Force the control to repaint any time it gets a new set
        /// of frames.  Would still need to call <see cref="Invalidate()"/>
        /// for any situation due to operator interaction though.
        /// </summary>
        [DefaultValue(true)]
        public bool InvalidateOnChange
        {
            get
            {
                return invalidateOnChange_;
            }
            set
            {
                if (value != invalidateOnChange_)
                {
                    invalidateOnChange_ = value;
                    if (invalidateOnChange_ == true)
                    {
                        Invalidate();
                    }
                }
            }
        }
        private bool invalidateOnChange_ = true;
        #endregion

        #region public
        /// <summary>
        /// Get the Frame object associated with the currently selected image
        /// within the filmstrip; null if no image is selected.
        /// </summary>
        /// <returns></returns>
        public Frame GetSelectedFrame()
        {
            if (selectedIndex_ < 0 || selectedIndex_ >= frames_.Count)
            {
                return null;
            }
            return frames_[selectedIndex_];
        }

        #endregion public

        #region InternalMechanics
        // Image frames.
        private FrameCollection frames_;
        int frameHeight_;
        int frameWidth_;
        int nFramesVisible_;
        int xOffset_;
        int animationOffset_;
        int animationOffsetIncrement_;
        int selectedIndex_ = -1;
        int selectedObjectIndex_ = -1;

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Impose a minimum size.
            int smallestAllowedFrameHeight = topPad_ + minFrameHeight_ + bottomPad_;
            if (Height < smallestAllowedFrameHeight)
            {
                Height = smallestAllowedFrameHeight;
            }

            frameHeight_ = DisplayRectangle.Height - topPad_ - bottomPad_;
            double aspectRatio = imageSize_ == new Size(0, 0) ? 1 : ((double)imageSize_.Width) / imageSize_.Height;
            frameWidth_ = (int)Math.Round(frameHeight_ * aspectRatio);

            // Impose a minimum size.
            if (Width < frameWidth_)
            {
                Width = frameWidth_;
            }

            nFramesVisible_ = (DisplayRectangle.Width - horizontalPad_) / (frameWidth_ + horizontalPad_);
            int width = nFramesVisible_ * (frameWidth_ + horizontalPad_) + horizontalPad_;
            xOffset_ = (DisplayRectangle.Width - width) / 2 + horizontalPad_;

            Invalidate();
        }

        // Map an x coordinate to a frame index, taking the animation offset into account.
        private int FrameIndexOf(int x)
        {
            int rem = x - xOffset_ - animationOffset_;
            if (rem >= 0)
            {
                return leftImageIndex_ + rem / (frameWidth_ + horizontalPad_);
            }
            else
            {
                return leftImageIndex_ - ((-rem - 1) / (frameWidth_ + horizontalPad_) + 1);
            }
        }

        private bool HasObjects
        {
            get
            {
                return Frames.Count > 0 && Frames[0].Metadata.IsPartEpisodeStart;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            ImageWrapper.SaveValues();

            // Draw sprocket holes at the top and the bottom.
            int holeWidth = filmstripHole_.Width;
            int spacing = 5;
            int paddingTop = 7;
            int paddingBottom = 7;
            int nHoles = Width / (holeWidth + spacing);
            for (int i = 0; i < nHoles; ++i)
            {
                int holeOffset = spacing + i * (holeWidth + spacing);
                e.Graphics.DrawImageUnscaled(filmstripHole_, holeOffset, 1);
                e.Graphics.DrawImageUnscaled(filmstripHole_, holeOffset, paddingTop + frameHeight_ + paddingBottom - 6);
            }

            if (DesignMode)
            {
                // Draw empty frame outlines in the designer.
                for (int i = 0; i < nFramesVisible_; ++i)
                {
                    int left = xOffset_ + i * (frameWidth_ + horizontalPad_);
                    e.Graphics.DrawRectangle(Pens.Black, left, paddingTop, frameWidth_ - 1, frameHeight_ - 1);
                }
            }
            else
            {
                if (frames_.Count > 0)
                {
                    int firstIndex = FrameIndexOf(xOffset_);
                    int lastIndex = FrameIndexOf(Width - xOffset_ - horizontalPad_ - 1);

                    firstIndex = Math.Min(Math.Max(0, firstIndex), frames_.Count - 1);
                    lastIndex = Math.Min(Math.Max(0, lastIndex), frames_.Count - 1);

                    // Just draw the frames that are in view.
                    for (int i = firstIndex; i <= lastIndex; ++i)
                    {
                        Frame frame = frames_[i];
                        int left = xOffset_ + (i - leftImageIndex_) * (frameWidth_ + horizontalPad_) + animationOffset_;

                        if (frame.ContainsWhiteBalanceInfo() == true)
                        {
                            ImageWrapper.UpdateWhiteBalance(frame.Metadata.WhiteBalance);
                        }
                        else
                        {
                            ImageWrapper.UpdateWhiteBalance(WhiteBalance.Unity());
                        }

                        frame.Image.Draw(e.Graphics, left, paddingTop, frameWidth_, frameHeight_);

                        // Draw dividers to distinguish the regions of the filmstrip.
                        if (frame.Metadata.IsPartEpisodeStart)
                        {
                            e.Graphics.DrawLine(dividerPen_, left - 2 - 1, 0, left - 2 - 1, Height - 1);
                        }
                        if (i == lastIndex) //last image visible
                        {
                            if (i == frames_.Count - 1 //and last image in the filmstrip
                                && HasObjects == true || //has objects
                                i < frames_.Count - 1 //or not last image in the filmstrip
                                && frames_[i + 1].Metadata.IsPartEpisodeStart //and is IPES
                                ) //then draw a divider
                            {
                                e.Graphics.DrawLine(dividerPen_, left + frameWidth_ + 2, 0, left + frameWidth_ + 2, Height - 1);
                            }
                        }

                        // Draw selection.
                        if (i == selectedIndex_)
                        {
                            e.Graphics.DrawRectangle(selectedPen_, left + 1, paddingTop + 1, frameWidth_ - 2, frameHeight_ - 2);
                        }
                    }

                    ImageWrapper.RestoreSavedValues();
                }
            }

        }
        #endregion

        #region animation & mouse events

        static readonly Pen selectedPen_ = new Pen(Color.Yellow, 2);
        static readonly Pen dividerPen_ = new Pen(Color.Blue, 3);
        readonly Timer animationTimer_ = new Timer();
        readonly ToolTip tip_ = new ToolTip();

        private int MouseIndex(MouseEventArgs e)
        {
            // Check coordinates. We're only looking at x unless the user has
            // clicked on the top or bottom padding.
            if (e.Y < topPad_ || e.Y >= topPad_ + frameHeight_)
            {
                return -1;
            }

            // Check coordinates. We're only looking at x unless the user has
            // clicked on the left or right padding.
            int cell = e.X < xOffset_ ? -1 : (e.X - xOffset_) / (frameWidth_ + horizontalPad_);
            if (cell < 0 || cell >= nFramesVisible_)
            {
                return -1;
            }

            // Check index. For instance if we had 4 frames we don't want
            // a click on the far right to act like it clicked #4 (invalid index)
            int left = xOffset_ + cell * (frameWidth_ + horizontalPad_);
            if (e.X - left >= frameWidth_)
            {
                return -1;
            }

            int result = cell + leftImageIndex_;
            if (result < 0 || result >= frames_.Count)
            {
                return -1;
            }

            // It's a good click!
            return result;
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Animating())
            {
                return;
            }
            int newIndex = MouseIndex(e);

            // They clicked on a <valid selectable> frame. Invoke animation.
            if (newIndex != -1 && newIndex != selectedIndex_)
            {
                // Number of pixels in the animation, per second
                double pixelsPerSecond = (frameWidth_ + horizontalPad_) * framesPerSecond_;

                // Increment this amount every tick.
                animationOffsetIncrement_ = (int)Math.Round(pixelsPerSecond * timerInterval_ / 1000);

                // Get the total pixels of actual movement
                int total = Math.Abs(selectedIndex_ - newIndex) * (frameWidth_ + horizontalPad_);

                // Adjust the incoming offset to eliminate a funny jump on the first tick.
                int rem = total % animationOffsetIncrement_;
                animationOffset_ = total - rem;
                if (newIndex < selectedIndex_)
                {
                    animationOffset_ = -animationOffset_;
                }
                else
                {
                    animationOffsetIncrement_ = -animationOffsetIncrement_;
                }

                // Set it immediately since the app will want to poll this before our
                // animation is complete.
                SelectedIndex = newIndex;
                animationTimer_.Enabled = true;
            }
        }

        // Handler for animationTimer_
        void OnAnimationTimerTick(object sender, EventArgs e)
        {
            animationOffset_ += animationOffsetIncrement_;
            if (animationOffset_ == 0)
            {
                // We're done.
                animationTimer_.Enabled = false;
            }
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Animating())
            {
                return;
            }
            int newIndex = MouseIndex(e);
            if (newIndex == -1)
            {
                tip_.SetToolTip(this, null);
            }
            else
            {
                string newTip = string.Format(CultureInfo.CurrentUICulture, Cognex.Utilities.Properties.Resources.FrameToolTip, newIndex + 1);
                if (tip_.GetToolTip(this) != newTip)
                {
                    tip_.SetToolTip(this, newTip);
                }
            }
        }
        #endregion animation & mouse events

        #region Disposal
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                animationTimer_.Enabled = false;
                animationTimer_.Dispose();
                tip_.Dispose();
            }
            // Call base to shut everything down properly.
            base.Dispose(disposing);
        }
        #endregion

        #region Designer generated code
        void InitializeComponent()
        {
            this.Name = "ImageStrip";
            this.Size = new System.Drawing.Size(432, 104);
        }
        #endregion

        bool Animating()
        {
            return !(animationOffset_ == 0);
        }

        private static Bitmap filmstripHole_ = Cognex.Utilities.Properties.Resources.filmstripHole;
    }
}
#pragma warning restore 1591 // Missing XML comment for publicly visible type or member 'identifier' 
