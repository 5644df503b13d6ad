/*
 * A Windows Forms control that edits one color detector. It binds its slider, check buttons, combo
 * box and shape radio list to the detector's properties through a BindingController, and lets the
 * user train the detector's color model by clicking the main display. The add and subtract check
 * buttons drive the nullable IsAddMode. A change from null to a value raises StartEditingContext
 * with a nested editing context, which sets the display cursor, follows IsAddModeChanged, and on
 * each mouse-up samples the clicked pixel, builds an RGB range around it and passes both to the
 * detector. Returning IsAddMode to null makes the context end itself, and ending the context sets
 * IsAddMode back to null.
 */
namespace Cognex.VS03
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    
    using Cognex.Mathematics    ;
    using Cognex.Utilities      ;
    using Cognex.Windows.Forms  ;
    
    public class ColorEditor
        : UserControl
        , IDetectorEditor
        , IEditingContextTrigger
    {
        #region Events
        /// <summary>
        /// Raised with a new ColorSelectionEditingContext whenever color picking should begin; the
        /// handler is expected to call the context's Start with the main display.
        /// </summary>
        public event EventHandler<StartEditingContextArgs> StartEditingContext;

        /// <summary>
        /// Starts a fresh selection context over the same detector and undo buffer, leaving
        /// IsAddMode unchanged.
        /// </summary>
        private void OnEditColorsClick(object sender, EventArgs e)
        {
            ColorSelectionEditingContext context
                = new ColorSelectionEditingContext(colorDetector_, this, undoBuffer_);
            StartEditingContext.Raise(this, new StartEditingContextArgs(context, this));
        }
        #endregion

        #region IsAddMode

        /// <summary>
        /// Raised by the IsAddMode setter after both check buttons have been updated, so listeners
        /// see a consistent pair.
        /// </summary>
        public event EventHandler IsAddModeChanged;

        private void OnIsAddModeChanged()
        {
            IsAddModeChanged.Raise(this, EventArgs.Empty);
        }

        /// <summary>
        /// True means clicks add colors, false means they subtract, and null means no picking is
        /// active. Only a change from null to a value starts a context; switching between true and
        /// false reuses the running context, whose handler just swaps the cursor.
        /// </summary>
        public bool? IsAddMode 
        {
            get
            {
                return _isAddMode;
            }
            set
            {
                if (value != _isAddMode)
                {
                    bool? oldValue = _isAddMode;
                    _isAddMode = value;

                    if (!oldValue.HasValue && _isAddMode.HasValue)
                    {
                        ColorSelectionEditingContext context 
                            = new ColorSelectionEditingContext(
                                colorDetector_, this, undoBuffer_);
                        StartEditingContext.Raise(
                            this, new StartEditingContextArgs(context, this));
                    }

                    // The two buttons follow the value: true checks add only, false checks
                    // subtract only, and null unchecks both, since GetValueOrDefault(false) is
                    // false and !GetValueOrDefault(true) is false.
                    _chkAddColors.Checked = _isAddMode.GetValueOrDefault(false);
                    _chkSubtractColors.Checked = !_isAddMode.GetValueOrDefault(true);
                    this.OnIsAddModeChanged();
                }
            }
        }

        private bool? _isAddMode;
        #endregion

        #region Event Handlers

        /// <summary>
        /// Lives between Start and End. It translates mouse clicks on the main display into
        /// color-model training actions on the detector.
        /// </summary>
        private class ColorSelectionEditingContext : ITriggerableEditingContext
        {
            public ColorSelectionEditingContext(ColorDetector colorDetector, ColorEditor colorEditor, UndoBuffer<Document> undoBuffer)
            {
                if (colorDetector == null)
                       throw new ArgumentNullException();
                if (colorEditor == null)
                    throw new ArgumentNullException();
                if (undoBuffer == null)
                    throw new ArgumentNullException();

                _colorDetector = colorDetector;
                _colorEditor = colorEditor;
                _undoBuffer = undoBuffer;
            }

            #region ITriggerableEditingContext

            /// <summary>
            /// Start stores the display, shows the add or subtract cursor if a mode is already set,
            /// and subscribes to mode changes. The handler is kept in a field so End can
            /// unsubscribe the same delegate.
            /// </summary>
            void ITriggerableEditingContext.Start(Display mainDisplay, Action<bool> manualEndCallback)
            {
                if (mainDisplay == null)
                    throw new ArgumentNullException();
                if (manualEndCallback == null)
                    throw new ArgumentNullException();

                _mainDisplay = mainDisplay;

                bool? isAddMode = _colorEditor.IsAddMode;
                if (isAddMode.HasValue)
                {
                    _mainDisplay.Cursor = isAddMode.Value ? ColorAddCursor : ColorSubtractCursor;
                }

                // When the mode drops to null, this handler asks the host to end the context by
                // passing false to the callback. Otherwise it only swaps the cursor.
                _isAddModeChangedHandler = (colorEditor, empty) =>
                {
                    bool? isAddMode_ = ((ColorEditor)colorEditor).IsAddMode;
                    if (!isAddMode_.HasValue)
                    {
                        manualEndCallback(false);
                    }
                    else
                    {
                        _mainDisplay.Cursor = isAddMode_.Value ? ColorAddCursor : ColorSubtractCursor;
                    }
                };

                _colorEditor.IsAddModeChanged += _isAddModeChangedHandler;
            }

            string IEditingContext.Title
            {
                get { return "Select Colors"; }
            }

            string IEditingContext.Description
            {
                get { return 
"Add or remove countable colors by clicking on the image.\n\nAdjust the slider to set the similarity threshold. Use a low threshold to affect colors very similar the clicked pixel; use a high threshold for a broader affect."; }
            }

            /// <summary>
            /// End may run even if Start never did, so each piece is cleared only if it was set.
            /// The handler is removed before IsAddMode is nulled, so that setter's change event
            /// cannot call the end callback again while ending.
            /// </summary>
            void IEditingContext.End(bool cancelEdits)
            {
                if (_mainDisplay != null)
                {
                    _mainDisplay.Cursor = Cursors.Default;
                    _mainDisplay = null;
                }

                if (_isAddModeChangedHandler != null)
                {
                    _colorEditor.IsAddModeChanged -= _isAddModeChangedHandler;
                    _isAddModeChangedHandler = null;
                }

                _colorEditor.IsAddMode = null;
            }

            void IEditingContext.MouseMove(MouseEventArgs e)
            {
            }

            /// <summary>
            /// Each Suspend here is matched by the Resume at the top of MouseUp. Resume runs before
            /// any early return, so a click outside the image still resumes the buffer.
            /// </summary>
            void IEditingContext.MouseDown(MouseEventArgs e)
            {
                _undoBuffer.Suspend();
            }

            void IEditingContext.MouseUp(MouseEventArgs e)
            {
                _undoBuffer.Resume();

                bool? isAddMode = _colorEditor.IsAddMode;
                if (isAddMode.HasValue)
                {
                    var type = _colorEditor.IsAddMode.Value 
                        ? ColorModelTrainingActionType.AddColor 
                        : ColorModelTrainingActionType.SubtractColor;

                    // The display's own mouse handling should run first so that all of the
                    // panning, etc. has been dealt with.
                    //
                    // Therefore, handle this event in MouseUp, not MouseDown.

                    Vector2D imagePoint = _mainDisplay.ImageToDisplay.Inverse() * new Vector2D(e.Location.X, (double)e.Location.Y);
                    // The click is mapped back from display to image coordinates through the
                    // inverse transform.
                    var image = _mainDisplay.Image.Planar;
                    // Floor rather than a cast, so a point at -0.3 becomes -1 and is rejected
                    // below instead of truncating to 0. A point at 12.7 becomes pixel 12.
                    var pixelCoord = new Point((int)Math.Floor(imagePoint.X), (int)Math.Floor(imagePoint.Y));
                    if ((pixelCoord.X >= image.Size.Width) || (pixelCoord.Y >= image.Size.Height)
                        || (pixelCoord.X < 0) || (pixelCoord.Y < 0))
                    {
                        return;
                    }

                    var trainingColor = new ColorRGB
                        {
                            R = image.GetRedPixel(pixelCoord.X, pixelCoord.Y),
                            G = image.GetGreenPixel(pixelCoord.X, pixelCoord.Y),
                            B = image.GetBluePixel(pixelCoord.X, pixelCoord.Y)
                        };
                    // A box around the clicked color, half the detector's default range size on
                    // each side, clamped to 0..255 before the byte cast so values cannot wrap. For
                    // example, R=250 with Width 20 gives Min 240 and Max min(260,255)=255, and R=5
                    // gives Min max(-5,0)=0.
                    var range = new RangeRGB
                        { 
                            Min = new ColorRGB 
                                { R = (byte)Math.Max(trainingColor.R - (_colorDetector.DefaultColorRangeSize.Width  / 2), 0),
                                  G = (byte)Math.Max(trainingColor.G - (_colorDetector.DefaultColorRangeSize.Height / 2), 0),
                                  B = (byte)Math.Max(trainingColor.B - (_colorDetector.DefaultColorRangeSize.Depth  / 2), 0)
                                },
                            Max = new ColorRGB
                                { R = (byte)Math.Min(trainingColor.R + (_colorDetector.DefaultColorRangeSize.Width  / 2), 255),
                                  G = (byte)Math.Min(trainingColor.G + (_colorDetector.DefaultColorRangeSize.Height / 2), 255),
                                  B = (byte)Math.Min(trainingColor.B + (_colorDetector.DefaultColorRangeSize.Depth  / 2), 255)
                                }
                        };

                    var trainingAction = new ColorModelTrainingAction
                        {
                            Op = type, 
                            TrainingColor = trainingColor,
                            ColorRange = range
                        };

                    // The whole image is passed along with the action, not just the sampled pixel.
                    _colorDetector.UpdateColorModel(_mainDisplay.Image, trainingAction);
                }
            }

            /// <summary>
            /// Returns true only for the handles of the add and subtract buttons. The disposed
            /// check comes first so Handle is never read from a disposed control.
            /// </summary>
            bool IEditingContext.IsOwnedHWnd(IntPtr hWnd)
            {
                if (_colorEditor.IsDisposed)
                {
                    return false;
                }
                return hWnd == _colorEditor._chkAddColors.Handle
                    || hWnd == _colorEditor._chkSubtractColors.Handle;
            }

            /// <summary>
            /// Loaded on first use and held in a static field, so every context instance shares one
            /// cursor object.
            /// </summary>
            private static Cursor ColorAddCursor
            {
                get
                {
                    if (_colorAddCursor == null)
                    {
                        _colorAddCursor = Utility.LoadColorCursor(Properties.Resources.ColorAddCursor);
                    }
                    return _colorAddCursor;
                }
            }

            private static Cursor ColorSubtractCursor
            {
                get
                {
                    if (_colorSubtractCursor == null)
                    {
                        _colorSubtractCursor = Utility.LoadColorCursor(Properties.Resources.ColorSubtractCursor);
                    }
                    return _colorSubtractCursor;
                }
            }

            #endregion

            private readonly ColorDetector _colorDetector;
            private readonly ColorEditor _colorEditor;
            private readonly UndoBuffer<Document> _undoBuffer;
            /// <summary>
            /// Non-null only between Start and End; MouseUp dereferences it without a check.
            /// </summary>
            private Display _mainDisplay;
            private EventHandler _isAddModeChangedHandler;

            private static Cursor _colorAddCursor;
            private static Cursor _colorSubtractCursor;
        }
        #endregion

        /// <summary>
        /// Builds only the layout. Without the two-argument constructor there is no detector, undo
        /// buffer or bindings.
        /// </summary>
        public ColorEditor()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// When disposing explicitly, the binding controller is disposed along with the designer
        /// components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (bc_ != null)
                    bc_.Dispose();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);

        }


        /// <summary>
        /// Runs this() first so every child control exists before it is given a subject or bound.
        /// </summary>
        public ColorEditor(ColorDetector detector, UndoBuffer<Document> undoBuffer)
            : this()
        {
            bc_ = new BindingController();

            colorDetector_ = detector;
            txtName_.Detector = colorDetector_;
            undoBuffer_   = undoBuffer;

            tolerometer_.Subject             = colorDetector_;
            tolerometer_.UndoBuffer          = undoBuffer;
            colorSwatches_.Subject           = colorDetector_;

            // The slider's two cursors map to the detector's low and high thresholds.
            bc_.BindTwoWay(tolerometer_.Tolerometer,           "MinCursorValue",         colorDetector_,        "Threshold");
            bc_.BindTwoWay(tolerometer_.Tolerometer,           "MaxCursorValue",         colorDetector_,        "ThresholdHigh");

            // The mode value is used directly as the combo box's item index, in both directions
            // through this and the next binding. The order of the three items must therefore match
            // the mode numbering.
            bc_.BindDelegateCall(colorDetector_, "CountNormalizationMode", () =>
                {
                    toleranceGrowthFormula_.SelectedIndex = colorDetector_.CountNormalizationMode;
                    return true;
                }
            );

            bc_.BindDelegateCall(toleranceGrowthFormula_, "SelectedIndex", () =>
                {
                    colorDetector_.CountNormalizationMode = toleranceGrowthFormula_.SelectedIndex;
                    return true;
                }
            );

            bc_.BindTwoWay(chkInvert_,             "Checked",                detector,              "InvertOutput");
            bc_.BindTwoWay(radioListShapeType_,    "Value",                  colorDetector_,        "ShapeType");
            bc_.BindTwoWay(chkIsFixtured_,         "Checked",                detector,              "IsFixtured");
            
            // The fixture button is enabled only while the document's part finder is enabled.
            bc_.BindTwoWay(chkIsFixtured_,         "Enabled",                detector.Document,     "PartFinderEnabled");

        }

        private BindingController bc_;
        private ColorDetector colorDetector_;
        private UndoBuffer<Document> undoBuffer_;

        /// <summary>
        /// Only removes the detector from its document's list; this control is not disposed here.
        /// </summary>
        private void OnDeleteClick(object sender, EventArgs e)
        {
            colorDetector_.Document.Detectors.Remove(colorDetector_);
        }


        public bool ShowValueToolTips
        {
            get
            {
                return tolerometer_.ShowToolTip;
            }
            set
            {
                tolerometer_.ShowToolTip = value;
            }
        }

        /// <summary>
        /// Turns the two check buttons into one IsAddMode value. For example, with add checked, a
        /// click on subtract leaves both checked, so add is unchecked and IsAddMode becomes false.
        /// Clicking the checked add button again leaves both unchecked, so IsAddMode becomes null
        /// and the running context ends.
        /// </summary>
        private void OnAddSubtractColorsClicked(object sender, EventArgs e)
        {
            if (_chkAddColors.Checked && _chkSubtractColors.Checked)
            {
                // In this case, the user just now clicked one button while the other was already
                // checked. If we don't uncheck the other one, our IsAddMode setter won't notice a
                // change, and it can't put the two of them in a consistent state.

                var clickedButton = (CustomCheckButton)sender;
                var otherButton = Object.ReferenceEquals(clickedButton, _chkAddColors)
                    ? _chkSubtractColors : _chkAddColors;

                otherButton.Checked = false;
            }

            // Add wins if checked; otherwise subtract gives false; otherwise null.
            IsAddMode = _chkAddColors.Checked
                ? true : (_chkSubtractColors.Checked ? (bool?)false : default(bool?));
        }
        #region UI Layout
        /// <summary>
        /// Designer layout: the Click events of both color buttons are wired to
        /// OnAddSubtractColorsClicked, and the delete button's to OnDeleteClick. Text and placement
        /// come from the resource file.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorEditor));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdDelete_ = new Cognex.Windows.Forms.CustomButton();
            this.chkInvert_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.chkIsFixtured_ = new Cognex.Windows.Forms.CustomCheckButton();
            this._chkAddColors = new Cognex.Windows.Forms.CustomCheckButton();
            this._chkSubtractColors = new Cognex.Windows.Forms.CustomCheckButton();
            this.customGroupBox1 = new Cognex.Windows.Forms.CustomGroupBox();
            this.tblTop_ = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.toleranceGrowthFormula_ = new System.Windows.Forms.ComboBox();
            this.tblButtonLayout_ = new Cognex.Windows.Forms.CustomTableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.colorSwatches_ = new Cognex.VS03.ColorSwatches();
            this.tolerometer_ = new Cognex.VS03.TolerometerLed();
            this.txtName_ = new Cognex.VS03.DetectorName();
            this.radioListShapeType_ = new Cognex.VS03.RadioButtonListOfShapeType();
            this.radioCircle_ = new Cognex.Windows.Forms.CustomRadioButton();
            this.radioSquare_ = new Cognex.Windows.Forms.CustomRadioButton();
            this.customGroupBox1.SuspendLayout();
            this.tblTop_.SuspendLayout();
            this.tblButtonLayout_.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.radioListShapeType_.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdDelete_
            // 
            resources.ApplyResources(this.cmdDelete_, "cmdDelete_");
            this.cmdDelete_.Image = global::Cognex.VS03.Properties.Resources.Delete;
            this.cmdDelete_.Name = "cmdDelete_";
            this.toolTip1.SetToolTip(this.cmdDelete_, resources.GetString("cmdDelete_.ToolTip"));
            this.cmdDelete_.UseVisualStyleBackColor = true;
            this.cmdDelete_.Click += new System.EventHandler(this.OnDeleteClick);
            // 
            // chkInvert_
            // 
            resources.ApplyResources(this.chkInvert_, "chkInvert_");
            this.chkInvert_.Image = global::Cognex.VS03.Properties.Resources.Invert;
            this.chkInvert_.Name = "chkInvert_";
            this.toolTip1.SetToolTip(this.chkInvert_, resources.GetString("chkInvert_.ToolTip"));
            this.chkInvert_.UseVisualStyleBackColor = true;
            // 
            // chkIsFixtured_
            // 
            resources.ApplyResources(this.chkIsFixtured_, "chkIsFixtured_");
            this.chkIsFixtured_.Image = global::Cognex.VS03.Properties.Resources.Fixture;
            this.chkIsFixtured_.Name = "chkIsFixtured_";
            this.toolTip1.SetToolTip(this.chkIsFixtured_, resources.GetString("chkIsFixtured_.ToolTip"));
            this.chkIsFixtured_.UseVisualStyleBackColor = true;
            // 
            // _chkAddColors
            // 
            resources.ApplyResources(this._chkAddColors, "_chkAddColors");
            this._chkAddColors.Image = global::Cognex.VS03.Properties.Resources.color_add;
            this._chkAddColors.Name = "_chkAddColors";
            this._chkAddColors.ShadowOffset = new System.Drawing.SizeF(1F, 1F);
            this.toolTip1.SetToolTip(this._chkAddColors, resources.GetString("_chkAddColors.ToolTip"));
            this._chkAddColors.UseVisualStyleBackColor = true;
            this._chkAddColors.Click += new System.EventHandler(this.OnAddSubtractColorsClicked);
            // 
            // _chkSubtractColors
            // 
            resources.ApplyResources(this._chkSubtractColors, "_chkSubtractColors");
            this._chkSubtractColors.Image = global::Cognex.VS03.Properties.Resources.color_subtract;
            this._chkSubtractColors.Name = "_chkSubtractColors";
            this._chkSubtractColors.ShadowOffset = new System.Drawing.SizeF(1F, 1F);
            this.toolTip1.SetToolTip(this._chkSubtractColors, resources.GetString("_chkSubtractColors.ToolTip"));
            this._chkSubtractColors.UseVisualStyleBackColor = true;
            this._chkSubtractColors.Click += new System.EventHandler(this.OnAddSubtractColorsClicked);
            // 
            // customGroupBox1
            // 
            this.customGroupBox1.Controls.Add(this.tblTop_);
            resources.ApplyResources(this.customGroupBox1, "customGroupBox1");
            this.customGroupBox1.Name = "customGroupBox1";
            this.customGroupBox1.TabStop = false;
            // 
            // tblTop_
            // 
            resources.ApplyResources(this.tblTop_, "tblTop_");
            this.tblTop_.Controls.Add(this.label3, 0, 2);
            this.tblTop_.Controls.Add(this.toleranceGrowthFormula_, 3, 0);
            this.tblTop_.Controls.Add(this.tblButtonLayout_, 5, 0);
            this.tblTop_.Controls.Add(this.tableLayoutPanel1, 1, 2);
            this.tblTop_.Controls.Add(this.tolerometer_, 0, 0);
            this.tblTop_.Controls.Add(this.label1, 0, 4);
            this.tblTop_.Controls.Add(this.txtName_, 1, 4);
            this.tblTop_.Controls.Add(this.flowLayoutPanel3, 2, 4);
            this.tblTop_.Name = "tblTop_";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // toleranceGrowthFormula_
            // 
            resources.ApplyResources(this.toleranceGrowthFormula_, "toleranceGrowthFormula_");
            this.toleranceGrowthFormula_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toleranceGrowthFormula_.FormattingEnabled = true;
            this.toleranceGrowthFormula_.Items.AddRange(new object[] {
            resources.GetString("toleranceGrowthFormula_.Items"),
            resources.GetString("toleranceGrowthFormula_.Items1"),
            resources.GetString("toleranceGrowthFormula_.Items2")});
            this.toleranceGrowthFormula_.Name = "toleranceGrowthFormula_";
            // 
            // tblButtonLayout_
            // 
            resources.ApplyResources(this.tblButtonLayout_, "tblButtonLayout_");
            this.tblButtonLayout_.Controls.Add(this.cmdDelete_, 0, 3);
            this.tblButtonLayout_.Controls.Add(this.chkInvert_, 0, 0);
            this.tblButtonLayout_.Controls.Add(this.chkIsFixtured_, 0, 1);
            this.tblButtonLayout_.Name = "tblButtonLayout_";
            this.tblTop_.SetRowSpan(this.tblButtonLayout_, 5);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tblTop_.SetColumnSpan(this.tableLayoutPanel1, 3);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.colorSwatches_, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this._chkAddColors);
            this.flowLayoutPanel1.Controls.Add(this._chkSubtractColors);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // flowLayoutPanel3
            // 
            resources.ApplyResources(this.flowLayoutPanel3, "flowLayoutPanel3");
            this.flowLayoutPanel3.Controls.Add(this.label2);
            this.flowLayoutPanel3.Controls.Add(this.radioListShapeType_);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // colorSwatches_
            // 
            resources.ApplyResources(this.colorSwatches_, "colorSwatches_");
            this.colorSwatches_.Name = "colorSwatches_";
            this.colorSwatches_.Subject = null;
            // 
            // tolerometer_
            // 
            resources.ApplyResources(this.tolerometer_, "tolerometer_");
            this.tblTop_.SetColumnSpan(this.tolerometer_, 3);
            this.tolerometer_.Name = "tolerometer_";
            this.tolerometer_.ShowText = true;
            this.tolerometer_.ShowToolTip = false;
            this.tolerometer_.ToolTipValueScalingFactor = 1F;
            // 
            // txtName_
            // 
            resources.ApplyResources(this.txtName_, "txtName_");
            this.txtName_.Detector = null;
            this.txtName_.Name = "txtName_";
            // 
            // radioListShapeType_
            // 
            resources.ApplyResources(this.radioListShapeType_, "radioListShapeType_");
            this.radioListShapeType_.Controls.Add(this.radioCircle_, 0, 0);
            this.radioListShapeType_.Controls.Add(this.radioSquare_, 1, 0);
            this.radioListShapeType_.Name = "radioListShapeType_";
            // 
            // radioCircle_
            // 
            resources.ApplyResources(this.radioCircle_, "radioCircle_");
            this.radioListShapeType_.SetAssociatedValue(this.radioCircle_, Cognex.VS03Shared.ShapeType.Circle);
            this.radioCircle_.AutoCheck = false;
            this.radioCircle_.Image = global::Cognex.VS03.Properties.Resources.circle;
            this.radioCircle_.MouseDownValue = false;
            this.radioCircle_.Name = "radioCircle_";
            this.radioCircle_.ShadowOffset = new System.Drawing.SizeF(1F, 1F);
            // 
            // radioSquare_
            // 
            resources.ApplyResources(this.radioSquare_, "radioSquare_");
            this.radioListShapeType_.SetAssociatedValue(this.radioSquare_, Cognex.VS03Shared.ShapeType.Square);
            this.radioSquare_.AutoCheck = false;
            this.radioSquare_.Image = global::Cognex.VS03.Properties.Resources.square;
            this.radioSquare_.MouseDownValue = false;
            this.radioSquare_.Name = "radioSquare_";
            this.radioSquare_.ShadowOffset = new System.Drawing.SizeF(1F, 1F);
            // 
            // ColorEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.customGroupBox1);
            this.Name = "ColorEditor";
            this.customGroupBox1.ResumeLayout(false);
            this.tblTop_.ResumeLayout(false);
            this.tblTop_.PerformLayout();
            this.tblButtonLayout_.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.radioListShapeType_.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        /// <summary>
        /// Holds the tooltip and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        

        private TableLayoutPanel tblTop_;              private DetectorName txtName_;
        private CustomTableLayoutPanel tblButtonLayout_;       private CustomCheckButton chkIsFixtured_;          private CustomCheckButton chkInvert_;
                                                                                                                                                      private FlowLayoutPanel flowLayoutPanel1;
                                                                                                                               /// <summary>
                                                                                                                               /// These two buttons are kept in step by IsAddMode
                                                                                                                               /// and are the windows reported by IsOwnedHWnd.
                                                                                                                               /// </summary>
                                                                                                                               private CustomCheckButton _chkAddColors;           private CustomCheckButton _chkSubtractColors;

        private Cognex.Windows.Forms.CustomGroupBox customGroupBox1;
        private TolerometerLed tolerometer_;
        private System.Windows.Forms.Label label1;
        private FlowLayoutPanel flowLayoutPanel3;      private Label label2;                              private RadioButtonListOfShapeType radioListShapeType_;                        private CustomButton cmdDelete_;      private CustomRadioButton radioCircle_;   private CustomRadioButton radioSquare_;         private ToolTip toolTip1;
        private System.Windows.Forms.Label label3;
        private ComboBox toleranceGrowthFormula_;
        private TableLayoutPanel tableLayoutPanel1;
        private ColorSwatches colorSwatches_;
        #endregion
    }
}
