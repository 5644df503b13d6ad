/*
 * Edits one EdgePresenceDetector through a panel of controls. The detector-taking constructor
 * wires the controls to detector and document properties with a BindingController, so most edits
 * flow through bindings rather than handlers. The remaining handlers cover what bindings do not: a
 * sensitivity drag shows all edges and records at most one undo entry, the delete button removes
 * the detector from its document, the invert toggle swaps tolerometer colours, and the name is
 * committed when the name box loses focus.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using Cognex.Mathematics;
using Cognex.Windows.Forms;
using Cognex.Utilities;
using Cognex.VS03Shared;

namespace Cognex.VS03
{
    /// <summary>
    /// A control used to edit an edge detector.
    /// </summary>
    public partial class EdgeEditor : UserControl, IDetectorEditor
    {
        /// <summary>
        /// Sensitivity captured on mouse down, compared on mouse up to decide whether the drag
        /// changed anything worth an undo entry.
        /// </summary>
        private int oldSensitivity_;
        private EdgePresenceDetector edgeDetector_;
        private Display display_;
        private UndoBuffer<Document> undoBuffer_;

        /// <summary>
        /// Owns every binding made in the constructor; Dispose releases it together with the
        /// designer components.
        /// </summary>
        private BindingController bc_ = new BindingController();

        /// <summary>
        /// Only builds the controls; the detector, display and undo buffer fields are assigned
        /// solely by the other constructor.
        /// </summary>
        public EdgeEditor()
        {
            InitializeComponent();
        }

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
        /// Constructor for this class.
        /// </summary>
        /// <param name="detector">EdgePresence.</param>
        /// <param name="display">Display object.</param>
        /// <param name="undoBuffer">Undo/redo support.</param>
        public EdgeEditor(EdgePresenceDetector detector, Display display, UndoBuffer<Document> undoBuffer) : this()
        {
            // The chained this() call has already created the controls, so they exist before any
            // binding below refers to them.
            edgeDetector_ = detector;
            detectorName_.Detector = detector;
            display_ = display;
            undoBuffer_ = undoBuffer;

            bc_.BindTwoWay(this.trackBarSensitivity_, "Value",
                detector, "Sensitivity");

            bc_.BindTwoWay(this.strengthTolerometer_, "MinCursorValue",
                detector, "Threshold");

            bc_.BindTwoWay(this.strengthTolerometer_, "MaxCursorValue",
                detector, "ThresholdHigh");

            bc_.BindTwoWay(this.strengthTolerometer_, "Value",
                detector, "AnalogOut");

            bc_.BindTwoWay(this.strengthTolerometer_, "ToolTipValueScalingFactor",
                detector, "ToolTipScalingFactor");

            bc_.BindTwoWay(this.cmdFixtured_, "Checked",
                detector, "IsFixtured");

            // The Fixtured button is enabled or disabled by the document's PartFinderEnabled, not
            // by the detector itself.
            bc_.BindTwoWay(this.cmdFixtured_, "Enabled",
                detector.Document, "PartFinderEnabled");

            bc_.BindTwoWay(this.cmdInvert_, "Checked",
                detector, "InvertOutput");
            
            bc_.BindOneWay(this.ledPass_, "Value",
                detector, "Pass");
            
            bc_.BindDelegateCallOneTime(this.grpLengthEditor_, "Text", 
                delegate() { return Properties.Resources.EdgeEditorTitle; });
 
            bc_.BindTwoWay(this.cmdAllowRotation_, "Checked",
                detector, "AllowRotation");
            // The angle combo is enabled only while AllowRotation is true.
            bc_.BindOneWay(this.cboAngleRange_, "Enabled",
                detector, "AllowRotation");

            bc_.BindTwoWay(this.polarityButtonList_, "Value", detector, "Polarity");

            // Maps the detector's AngleRange to a combo index as AngleRange / 5 - 1; for example,
            // 15 gives index 2. The combo has four items, so indices 0 to 3 stand for 5, 10, 15
            // and 20.
            bc_.BindDelegateCall(detector, "AngleRange", 
                delegate() 
                {
                    this.cboAngleRange_.SelectedIndex = detector.AngleRange / 5 - 1;
                    return true;
                }
            );

            // Inverse of the mapping above: index 2 gives (2 + 1) * 5 = 15.
            bc_.BindDelegateCall(cboAngleRange_, "SelectedIndex",
                delegate()
                {
                    detector.AngleRange = (this.cboAngleRange_.SelectedIndex + 1) * 5;
                    return true;
                }
            );

        }

        /// <summary>
        /// Called when mouse clicked in sensitivity trackbar.
        /// This shows all edges on display while changing settings of trackbar.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSensitivityMouseDown(object sender, MouseEventArgs e)
        {
            // The undo buffer stays suspended for the whole drag and is resumed in
            // OnSensitivityMouseUp.
            oldSensitivity_ = edgeDetector_.Sensitivity;
            edgeDetector_.DrawAllEdges = true;

            // show all edges
            undoBuffer_.Suspend();
            display_.Invalidate();
        }

        /// <summary>
        /// Called when mouse clicked up in sensitivity trackbar. Pushes setting to undo buffer.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSensitivityMouseUp(object sender, MouseEventArgs e)
        {
            // Resume runs before Push; a click that leaves sensitivity unchanged adds no undo
            // entry.
            undoBuffer_.Resume();
            if (edgeDetector_.Sensitivity != oldSensitivity_)
                undoBuffer_.Push(edgeDetector_.Document);

            edgeDetector_.DrawAllEdges = false;
            display_.Invalidate();
       }

        /// <summary>
        /// Called when delete button is pushed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void OnDeleteClick(object sender, EventArgs e)
        {
            // Removing the detector from the document's collection is the whole delete; nothing is
            // pushed to the undo buffer here.
            edgeDetector_.Document.Detectors.Remove(this.edgeDetector_);
        }

        /// <summary>
        /// Called when invert checkbox is changed.
        /// Reverses low and high colors in tolerometer.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event arguments.</param>
        private void OnInvertChanged(object sender, EventArgs e)
        {
            // Swaps the colours on each change of the check button, so two toggles restore the
            // original colouring.
            Color savedColor = this.strengthTolerometer_.LowColor;
            this.strengthTolerometer_.LowColor = this.strengthTolerometer_.HighColor;
            this.strengthTolerometer_.HighColor = savedColor;
        }

        /// <summary>
        /// The getter reads the trackbar alone; the setter applies the same value to both the
        /// trackbar and the tolerometer.
        /// </summary>
        public bool ShowValueToolTips
        {
            get
            {
                return trackBarSensitivity_.ShowToolTip;
            }
            set
            {
                strengthTolerometer_.ShowToolTip =
                trackBarSensitivity_.ShowToolTip = value;
           }
        }

        private void OnDetectorNameLeave(object sender, EventArgs e)
        {
            // The name reaches the detector only when focus leaves the name box, not on each
            // keystroke.
            edgeDetector_.Name = detectorName_.Text;
        }

        private static Cognex.Windows.Forms.Evaluator bo;
    }
    /// <summary>
    /// Non-generic subclass of RadioButtonList for EdgePolarity, used by polarityButtonList_, whose
    /// three buttons map to White2Black, Black2White and Either.
    /// </summary>
    internal class RadioButtonListOfEdgePolarity : Cognex.Windows.Forms.RadioButtonList<Cognex.VS03Shared.EdgePolarity> { } 
}
