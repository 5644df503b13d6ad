/*
 * Edits a LengthDetector through a user control. The constructor binds each control two-way to a
 * detector property through one BindingController, refreshes the length readout whenever AnalogOut
 * or Found changes, and sets both titles once. A sensitivity drag suspends the undo buffer from
 * mouse down to mouse up, so the whole drag adds at most one undo entry.
 */
using System;
using System.Windows.Forms;

using Cognex.Utilities;

using Cognex.Windows.Forms;
using Cognex.VS03Shared;

namespace Cognex.VS03
{
    public partial class LengthEditor : System.Windows.Forms.UserControl, IDetectorEditor
    {
        /// <summary>
        /// Sensitivity captured at mouse down; mouse up compares against it to decide whether the
        /// drag changed anything.
        /// </summary>
        private int oldSensitivity_;
        private LengthDetector lengthDetector_;
        private Display display_;
        private UndoBuffer<Document> undoBuffer_;
        /// <summary>
        /// Holds every binding made in the constructor and is disposed with the control.
        /// </summary>
        private BindingController bc_ = new BindingController();
        public LengthEditor()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (bc_ != null)
                {
                    bc_.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private object newDetectorResults()
        {
		    // Shows AnalogOut times the tolerometer's scaling factor, rounded to a whole number by
		    // "##0"; for example 12.6 with factor 1.0 shows "13".
		    paneLength_.SetValue((double) (lengthDetector_.AnalogOut * tolerometer_.Tolerometer.ToolTipValueScalingFactor), "##0");
            return true;
        }

        /// <param name="meterTitle">The title to place the the gauge indicator</param>
        public LengthEditor(LengthDetector detector, Display display, UndoBuffer<Document> undoBuffer, CultureString title,
                             CultureString meterTitle)
        {
            InitializeComponent();
            lengthDetector_ = detector;
            detectorName_.Detector = detector;
            display_ = display;
            undoBuffer_ = undoBuffer;
            tolerometer_.Subject = detector;
            tolerometer_.UndoBuffer = undoBuffer;

            //hook up
            bc_.BindTwoWay(chkInvert_, "Checked", detector, "InvertOutput");
            bc_.BindTwoWay(trackBarSensitivity_, "Value", detector, "Sensitivity");
            // The combo index is cast straight to EdgeSelectionModeEnum, so item i must match enum
            // value i; reordering the four items breaks the mapping.
            bc_.BindTwoWayWithTargetOverride(cboEdgeType_, "SelectedIndex", () => (EdgeSelectionModeEnum)cboEdgeType_.SelectedIndex, detector, "EdgeSelectionMode");
            bc_.BindTwoWay(tolerometer_.Tolerometer, "MinCursorValue", detector, "Threshold");
            bc_.BindTwoWay(tolerometer_.Tolerometer, "MaxCursorValue", detector, "ThresholdHigh");
            bc_.BindTwoWay(tolerometer_.Tolerometer, "ToolTipValueScalingFactor", detector, "ToolTipValueScalingFactor");
            bc_.BindTwoWay(chkIsFixtured_, "Checked", detector, "IsFixtured");
            // The fixture button's Enabled state follows the document's PartFinderEnabled, not
            // this detector.
            bc_.BindTwoWay(chkIsFixtured_, "Enabled", detector.Document, "PartFinderEnabled");

            bc_.BindDelegateCall(detector, "AnalogOut", newDetectorResults);
            bc_.BindDelegateCall(detector, "Found", newDetectorResults);

            bc_.BindDelegateCallOneTime(grpLengthEditor_, "Text", () => title.ToString());
            bc_.BindDelegateCallOneTime(tolerometer_, "Text", () => meterTitle.ToString());
        }

        private void OnSensitivityMouseDown(object sender, MouseEventArgs e)
        {
            // Undo is suspended so intermediate slider values do not each become an undo entry,
            // and all edges are drawn while dragging.
            oldSensitivity_ = lengthDetector_.Sensitivity;
            lengthDetector_.DrawAllEdges = true;
            undoBuffer_.Suspend();
            display_.Invalidate();
        }

        private void OnSensitivityMouseUp(object sender, MouseEventArgs e)
        {
            // Resumes before pushing so the single Push records the final state; an unchanged
            // sensitivity adds no entry.
            undoBuffer_.Resume();
            if (lengthDetector_.Sensitivity != oldSensitivity_)
            {
                undoBuffer_.Push(lengthDetector_.Document);
            }
            lengthDetector_.DrawAllEdges = false;
            display_.Invalidate();
        }

        private void OnDeleteClick(object sender, EventArgs e)
        {
            lengthDetector_.Document.Detectors.Remove(lengthDetector_);
        }

        /// <summary>
        /// Gets or sets whether to show ToolTips on edit controls.
        /// </summary>
        public bool ShowValueToolTips
        {
            get { return tolerometer_.ShowToolTip; }
            set
            {
                // Both controls are set together, but the getter reads only the tolerometer.
                tolerometer_.ShowToolTip = trackBarSensitivity_.ShowToolTip = value;
            }
        }
    }
}
