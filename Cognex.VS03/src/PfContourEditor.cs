#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using Cognex.Windows.Forms;
using Cognex.Utilities;

#endregion

namespace Cognex.VS03 {
    /// <summary>
    /// Visual detector editor for the contour pattern detector.
    /// Shows the trained pattern and allows sensitivity, rotation range,
    /// invert, fixture and training configuration.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public partial class PfContourEditor : System.Windows.Forms.UserControl, IDetectorEditor {

        #region "Life Cycle"
        /// <summary>
        /// Default constructor. Needed for VS designer.
        /// </summary>
        public PfContourEditor() {
            //Step 1 : required for winform design mode
            InitializeComponent();
        }

        public PfContourEditor(PfContourDetector detector, UndoBuffer<Document> undoBuffer) {
            //Step 1 : required for winform design mode
            InitializeComponent();

            detector_ = detector;

            //Save reference to detector.
            txtName_.Detector = detector;
            //Provide information to the ThermometerLed object.
            thermometer_.Subject = detector;
            //Give an undo buffer reference to the thermometer_.
            thermometer_.UndoBuffer = undoBuffer;


            //Bind UI controls to the detector.
            csbSensitivity_.UseCoarseTenRuling();
            csbSensitivity_.Ticks = 6;

            bc_.BindTwoWay(chkInvert_, "Checked",
                detector_, "InvertOutput");

            bc_.BindTwoWay(chkTrainable_, "Checked",
                detector_, "Trainable");

            bc_.BindTwoWay(csbSensitivity_, "Value",
                detector_, "Coarseness");

            //Create object-to-property pairs. These pairs are responsible for
            //keeping the underlying detector and the editor in sync after an undo or redo operation.
            ObjectPropertyPairs patternBitmapSize = new ObjectPropertyPairs(detector_, "Pattern", tblPatternEditor_, "Size");

            bc_.BindOneWayWithSourceOverride(pictureBoxImage_, "Image",
                                patternBitmapSize, new Evaluator(() => {
                                    int[] rowHeights = tblPatternEditor_.GetRowHeights();
                                    int[] columnWidths = tblPatternEditor_.GetColumnWidths();
                                    GrayImage pattern = detector_.DisplayedPattern;
                                    if (pattern == null) {
                                        return null;
                                    }
                                    int height = rowHeights[1] - inlayImage_.Margin.Vertical - inlayImage_.Padding.Vertical;
                                    int width = columnWidths[2] + columnWidths[3] - inlayImage_.Margin.Horizontal - inlayImage_.Padding.Horizontal;
                                    double scaleX = (double)width / (double)pattern.Width;
                                    double scaleY = (double)height / (double)pattern.Height;
                                    double scale = scaleX < scaleY ? scaleX : scaleY;
                                    width = (int)(scale == scaleX ? width : Math.Floor(pattern.Width * scale));
                                    height = (int)(scale == scaleY ? height : Math.Floor(pattern.Height * scale));
                                    using (Bitmap bitmap = pattern.ToBitmap()) {
                                        return bitmap.GetThumbnailImage(Math.Max(1, width), Math.Max(1, height), null, IntPtr.Zero);
                                    }
                                }));
            bc_.BindTwoWay(chkIsFixtured_, "Checked",
                        detector_, "IsFixtured");
            //When PartFinder Enabled is checked, allow Fixtured checkbox
            //to be enabled also
            bc_.BindTwoWay(chkIsFixtured_, "Enabled",
                detector_.Document, "PartFinderEnabled");

            numRMin_.Minimum = -180;
            bc_.BindOneWayWithSourceOverride(numRMin_, "Maximum", detector_, "Rotation",
                        new Evaluator(() => { return detector_.Rotation.max; }));

            numRMax_.Maximum = 180;
            bc_.BindOneWayWithSourceOverride(numRMax_, "Minimum", detector_, "Rotation",
                        new Evaluator(() => { return detector_.Rotation.min; }));

            numRMin_.Value = detector_.Rotation.min;
            bc_.BindTwoWayWithBothOverride(numRMin_, "Value",
                    new Evaluator(() => { return new RangeD(numRMin_.Value, detector_.Rotation.max); }), detector_, "Rotation",
                        new Evaluator(() => { return detector_.Rotation.min; }));
            numRMax_.Value = detector_.Rotation.max;
            bc_.BindTwoWayWithBothOverride(numRMax_, "Value",
                    new Evaluator(() => { return new RangeD(detector_.Rotation.min, numRMax_.Value); }), detector_, "Rotation",
                        new Evaluator(() => { return detector_.Rotation.max; }));

            numRMax_.Maximum = 180;
            numRMin_.Minimum = -180;

            cmdDelete_.Click += OnDeleteClick;

            detector_.PropertyChanged += new
                    PropertyChangedEventHandler(detector__PropertyChanged);
        }

        void detector__PropertyChanged(object sender, PropertyChangedEventArgs e) {
        }

        private static int GetIndexOfDofRange(ComboBox cb, double value) {
            int i = 0;
            foreach (object item in cb.Items) {
                DofItem item2 = item as DofItem;
                if (Math.Abs(item2.range - value) < 0.5) {
                    return i;
                }
                i++;
            }
            return i;
        }

        private void rotation__SelectedValueChanged(object sender, EventArgs e) {

        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void OnDeleteClick(Object sender, EventArgs e) {
            //Delete this detector.
            detector_.Document.Detectors.Remove(detector_);
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Gets or sets whether value tooltips are shown.
        /// </summary>
        [
            Category("Behavior"),
            Description("Gets or sets a value indicating whether value tooltips are shown or not")
        ]
        public bool ShowValueToolTips {
            get {
                return thermometer_.ShowToolTip;
            }
            set {
                thermometer_.ShowToolTip = value;
                csbSensitivity_.ShowToolTip = value;
            }
        }

        #endregion

        #region "protected methods"
        /// <summary>
        /// Dispose all local resources created.
        /// </summary>
        /// <param name="disposing">dtto.</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (detector_ != null)
                    detector_.PropertyChanged -= detector__PropertyChanged;
                bc_.Dispose();
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
        //-----------------[ private members ]-------------------
        #region "private members"

        /// <summary>
        /// Binding controller for binding between detector properties and UI controls.
        /// </summary>
        BindingController bc_ = new BindingController();
        PfContourDetector detector_;

        #endregion
    }

    /// <summary>The contour editor as a PfContourPositionDetector creates it.</summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class PfContourPositionEditor : PfContourEditor {
        public PfContourPositionEditor(PfContourPositionDetector detector, UndoBuffer<Document> undoBuffer)
            : base(detector, undoBuffer) {
        }
    }
}
