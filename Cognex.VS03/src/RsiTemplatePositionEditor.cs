using System;
using System.Windows.Forms;
using System.Drawing;
using Cognex.Utilities;
using Cognex.Windows.Forms;


namespace Cognex.VS03 {
    /// <summary>
    /// Provides a part position detector editor user interface
    /// </summary>
    public partial class RsiTemplatePositionEditor : UserControl, IDetectorEditor {

        RsiPatternPositionDetector patternDetector_;

        #region Constructors and Destructors

        /// <summary>
        /// Called by Visual Studio.
        /// </summary>
        public RsiTemplatePositionEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for this Editor class
        /// </summary>
        /// <param name="detector">The Part Position Detector</param>
        /// <param name="undoBuffer">undo buffer</param>
        public RsiTemplatePositionEditor(RsiPatternPositionDetector detector, UndoBuffer<Document> undoBuffer)
        {
			InitializeComponent();
            patternDetector_ = detector;

            // Setup bindings
            txtName_.Detector = detector;

            bc_.BindTwoWay(thrM_, "Value", detector, "AnalogOutMatch");
            bc_.BindTwoWay(thrM_, "Threshold", detector, "MatchThreshold");
            bc_.BindTwoWay(chkInvert_, "Checked", patternDetector_, "InvertOutput");
            bc_.BindTwoWay(chkTrainable_, "Checked", patternDetector_, "Trainable");

            ObjectPropertyPairs sizePair = new ObjectPropertyPairs(patternDetector_, "Pattern", tblPatternEditor_, "Size");
            bc_.BindOneWayWithSourceOverride(pictureBoxImage_, "Image", sizePair, () => {
                GrayImage image = patternDetector_.DisplayedPattern;
                // even if patternDetector_.Pattern is not null, if it's an invalid pattern we end up with no images, and hence a null image.
                if (image == null)
                    return null;

                int[] rowHeights = tblPatternEditor_.GetRowHeights();
                int[] columnWidths = tblPatternEditor_.GetColumnWidths();
                int desiredHeight = tblPatternEditor_.Height - rowHeights[0] - rowHeights[1] - rowHeights[2] - rowHeights[3];
                int desiredWidth = tblPatternEditor_.Width - columnWidths[0] - columnWidths[1] - columnWidths[6] - columnWidths[7];
                desiredHeight += -inlayImage_.Margin.Vertical - inlayImage_.Padding.Vertical;
                desiredWidth += -inlayImage_.Margin.Horizontal - inlayImage_.Padding.Horizontal;

                double widthRatio = (double)desiredWidth / (double)image.Width;
                double heightRatio = (double)desiredHeight / (double)image.Height;
                double squeezeFactor = (widthRatio < heightRatio) ? widthRatio : heightRatio;

                desiredWidth = (int)((squeezeFactor == widthRatio) ? desiredWidth : Math.Floor(image.Width * squeezeFactor));
                desiredHeight = (int)((squeezeFactor == heightRatio) ? desiredHeight : Math.Floor(image.Height * squeezeFactor));

                using (Bitmap bitmap = image.ToBitmap())
                    return bitmap.GetThumbnailImage(Math.Max(1, desiredWidth), Math.Max(1, desiredHeight), null, IntPtr.Zero);
            });
            
            
            // Hook up the rest of the controls to the same pattern property
            bc_.BindTwoWay(chkIsFixtured_, "Checked", patternDetector_, "IsFixtured");
            bc_.BindTwoWay(chkIsFixtured_, "Enabled", patternDetector_.Document, "PartFinderEnabled");

            // Hook up the positometer ranges
            bc_.BindOneWayWithSourceOverride(psmAngle_, "RangeMin", numRMin_, "Value", () => (float)(numRMin_.Value - 5));
            bc_.BindOneWayWithSourceOverride(psmAngle_, "RangeMax", numRMax_, "Value", () => (float)(numRMax_.Value + 5));

            // Handle possible command of detector via other means (probably not likely)
            numRMin_.Minimum = -180;
            bc_.BindOneWayWithSourceOverride(numRMin_, "Maximum", patternDetector_, "Rotation", () => patternDetector_.Rotation.max);
            numRMax_.Maximum = 180;
            bc_.BindOneWayWithSourceOverride(numRMax_, "Minimum", patternDetector_, "Rotation", () => patternDetector_.Rotation.min);

            // Update detector's fields to match GUI
            numRMin_.Value = patternDetector_.Rotation.min;
            bc_.BindTwoWayWithBothOverride(numRMin_, "Value", () => new DofRange(numRMin_.Value, patternDetector_.Rotation.max), patternDetector_, "Rotation", () => patternDetector_.Rotation.min);

            numRMax_.Value = patternDetector_.Rotation.max;
            bc_.BindTwoWayWithBothOverride(numRMax_, "Value", () => new DofRange(patternDetector_.Rotation.min, numRMax_.Value), patternDetector_, "Rotation", () => patternDetector_.Rotation.max);


            bc_.BindOneWay(ledPassFail_, "Value", patternDetector_, "Pass");
            bc_.BindTwoWay(chkEnableX_, "Checked", patternDetector_, "ScoreUsingX");
            bc_.BindDelegateCall(chkEnableX_, "Checked", updatePassFailColors);
            bc_.BindTwoWay(chkEnableY_, "Checked", patternDetector_, "ScoreUsingY");
            bc_.BindDelegateCall(chkEnableY_, "Checked", updatePassFailColors);
            bc_.BindTwoWay(chkEnableAngle_, "Checked", patternDetector_, "ScoreUsingRotation");
            bc_.BindDelegateCall(chkEnableAngle_, "Checked", updatePassFailColors);

            bc_.BindOneWayWithSourceOverride(psmAngle_, "MinCursorValue", patternDetector_, "Rotation", () => patternDetector_.Rotation.min);
            bc_.BindOneWayWithSourceOverride(psmAngle_, "MaxCursorValue", patternDetector_, "Rotation", () => patternDetector_.Rotation.max);

            // We create a bunch of default/live event handlers
            bc_.BindDelegateCall(detector, "MeterXMax", newDetectorResults);
            bc_.BindDelegateCall(chkInvert_, "Checked", updatePassFailColors);


            // Attach event handlers
            cmdDelete_.Click += OnDeleteClick;

        }
        #endregion


        #region Event Handlers
        /// <summary>
        /// Event handler for the Delete button. 
        /// </summary>
        /// <param name="sender">The Delete command button</param>
        /// <param name="e">Contains no event specific information</param>
        void OnDeleteClick(object sender, EventArgs e)
        {
            patternDetector_.Document.Detectors.Remove(patternDetector_);
        }

        #endregion


    	#region Utility Functions        
    	object updatePassFailColors() {
    		// Sets the pass/fail colors of the threshometer and the positometers.
    		// If a positometer is not enabled, it gets the neutral color regardless of
    		// pass or fail

    		Color pass = CustomPosometer.DefaultPassColor;
    		Color fail = CustomPosometer.DefaultFailColor;
    		Color neutral = CustomPosometer.DefaultNeutralColor;

    		this.psmX_.PassColor = (this.patternDetector_.ScoreUsingX) ? ((!this.patternDetector_.InvertOutput) ? pass : fail) : neutral;
    		this.psmX_.FailColor = (this.patternDetector_.ScoreUsingX) ? ((!this.patternDetector_.InvertOutput) ? fail : pass) : neutral;
    		this.psmY_.PassColor = (this.patternDetector_.ScoreUsingY) ? ((!this.patternDetector_.InvertOutput) ? pass : fail) : neutral;
    		this.psmY_.FailColor = (this.patternDetector_.ScoreUsingY) ? ((!this.patternDetector_.InvertOutput) ? fail : pass) : neutral;
    		this.psmAngle_.PassColor = (this.patternDetector_.ScoreUsingRotation) ? ((!this.patternDetector_.InvertOutput) ? pass : fail) : neutral;
    		this.psmAngle_.FailColor = (this.patternDetector_.ScoreUsingRotation) ? ((!this.patternDetector_.InvertOutput) ? fail : pass) : neutral;

    		this.thrM_.HighColor = (!this.patternDetector_.InvertOutput) ? pass : fail;
    		this.thrM_.LowColor = (!this.patternDetector_.InvertOutput) ? fail : pass;
            return true;
    	}


    	object newDetectorResults() {
    		// Resets the positometers to zero and clear their display when there is no
    		// part position
    		if (this.patternDetector_.Found) {
    			psmX_.Values = new PointF((float)patternDetector_.MeterXMin, (float)patternDetector_.MeterXMax);
    			psmY_.Values = new PointF((float)patternDetector_.MeterYMin, (float)patternDetector_.MeterYMax);
    			psmAngle_.Value = (float)patternDetector_.MeterRotation;
    			lcdX_.SetValue(patternDetector_.MeterXMin, patternDetector_.MeterXMax, "#0");
    			lcdY_.SetValue(patternDetector_.MeterYMin, patternDetector_.MeterYMax, "#0");
    			lcdAngle_.SetValue(patternDetector_.MeterRotation, "#0°");
    		} else {
    			psmX_.ValidData = false;
    			psmY_.ValidData = false;
    			psmAngle_.ValidData = false;
    			lcdX_.ClearValue();
    			lcdY_.ClearValue();
    			lcdAngle_.ClearValue();
    		}
            return true;
    	}


    	public bool ShowValueToolTips {
    		get {
    			return thrM_.ShowToolTip;
    		}

    		set {
    			psmX_.ShowToolTip = value;
    			psmY_.ShowToolTip = value;
    			psmAngle_.ShowToolTip = value;
    			thrM_.ShowToolTip = value;

    			// The LCD needs to be hidden completely, because it still draws things 
    			// (erases the texture cache) even if the tooltips are not painted
    			lcdAngle_.Visible = value;
    			lcdX_.Visible = value;
    			lcdY_.Visible = value;
    		}
    	}

    	#endregion

    	protected override void Dispose(bool disposing) {
    		if (disposing) {
    			if (bc_ != null)
    				bc_.Dispose();
    			if (components != null) {
    				components.Dispose();
    			}
    		}
    		base.Dispose(disposing);
    	}

    }
}
