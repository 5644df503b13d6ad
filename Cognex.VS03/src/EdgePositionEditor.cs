/*
 * A WinForms user control that edits one EdgePositionDetector and shows its latest results. The
 * detector-taking constructor links controls to detector properties through a BindingController:
 * two-way bindings for settings, one-way bindings from detector to control, and delegate calls
 * that run when a watched property changes. Changes to AnalogOutX, AnalogOutTheta and Found
 * refresh the posometers and LCD panels. Changes to InvertOutput, UsePosition and UseAngle recolor
 * the posometers. Dragging the sensitivity bar suspends the shared undo buffer and, on release,
 * pushes a single entry only if the value moved.
 */
#region Using Declarations
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Cognex.Windows.Forms;
using Cognex.Utilities;
using Cognex.Mathematics;
using Cognex.Checker.SDK.Utilities.Mathematics;
using Cognex.VS03Shared;
using PointD = System.Drawing.PointF;
#endregion

namespace Cognex.VS03
{
	public class EdgePositionEditor : System.Windows.Forms.UserControl, IDetectorEditor
	{
		#region Private Members
		/// <summary>
		/// Sensitivity captured on mouse down and compared on mouse up to decide whether an undo
		/// entry is needed.
		/// </summary>
		int oldSensitivity_;
        private System.ComponentModel.IContainer components;
		private Cognex.Windows.Forms.CustomSensitivityBar trackBarSensitivity_;
		private Cognex.Windows.Forms.CustomGroupBox grpLengthEditor_;
		private EdgePositionDetector edgeDetector_;
        private ToolTip toolTip_;
		private Display display_;
        private Cognex.Windows.Forms.RealisticLed ledPass_;
        private Label lblSensitivity_;
        private Label lblRotation_;
        private Label lblPosition_;
        private Cognex.Windows.Forms.CustomTableLayoutPanel customTableLayoutPanel2;
        private DetectorName detectorName_;
        private Cognex.Windows.Forms.CustomComboBox cboEdgeType_;
        private Label labelSearchFor_;
        private Label labelSensorName_;
        private CustomPosometer xPosometer_;
        private CustomPosometer rotationPosometer_;
        private Cognex.Windows.Forms.CustomTableLayoutPanel customTableLayoutPanel1;
        private Cognex.Windows.Forms.CustomCheckButton invertCheckBox_;
        private Cognex.Windows.Forms.CustomCheckButton chkIsFixtured_;
        private Cognex.Windows.Forms.CustomCheckButton chkPositionEnabled_;
        private Cognex.Windows.Forms.CustomCheckButton chkRotationEnabled_;
        private Cognex.Windows.Forms.CustomCheckButton cmdAllowRotation_;
        private Label lblTolerance_;
        private DetectorName detectorName1;
        private Cognex.Windows.Forms.CustomNumericUpDown updAngleToleranceLow_;
        private Cognex.Windows.Forms.CustomTableLayoutPanel customTableLayoutPanel3;
        private CustomButton cmdDelete_;
        private CustomNumericUpDown updAngleToleranceHigh_;
        private Cognex.Windows.Forms.CustomFastNumericLcd panelPosition_;
        private Cognex.Windows.Forms.CustomFastNumericLcd panelRotation_;
        private TableLayoutPanel tblTop_;
        /// <summary>
        /// Holds every binding and delegate call made in the detector-taking constructor; disposed
        /// together with the designer components.
        /// </summary>
        private BindingController bc_=new BindingController();
		/// <summary>
		/// Shared with the caller; this control only suspends, resumes and pushes to it around
		/// sensitivity drags.
		/// </summary>
		private Cognex.Utilities.UndoBuffer<Document> undoBuffer_;
		#endregion

		#region Constructors
		/// <summary>
		/// Builds the controls only: the detector, display and undo buffer stay unset and no
		/// bindings are made.
		/// </summary>
		public EdgePositionEditor()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if(disposing)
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
		#endregion
		
		#region Constructors
		public EdgePositionEditor(
			EdgePositionDetector detector, 
			Display display, 
			Cognex.Utilities.UndoBuffer<Document> undoBuffer)
		{
			this.InitializeComponent();

            edgeDetector_ = detector;
            detectorName_.Detector = detector;
			display_ = display;
			undoBuffer_ = undoBuffer;
            // Sensitivity is the only setting bound two-way to a slider; undo handling for it is
            // done by the mouse handlers rather than by the binding.
            bc_.BindTwoWay(trackBarSensitivity_, "Value", detector, "Sensitivity");
            bc_.BindOneWay(cboEdgeType_, "SelectedIndex", detector, "EdgeSelectionMode");
            // Combo index maps by position: 0 First, 1 Last, 2 Best, 3 WithGreatestContrast, in
            // the same order as the four combo items. For example, index 2 calls
            // setEdgeSelectionMode(Best, display). The lookup expects an item to be selected, so
            // the index must be 0 to 3.
            bc_.BindDelegateCall(cboEdgeType_, "SelectedIndex", () =>
            {
                SingleEdgeSelectionModeEnum edgeSelMode = 
                    (new SingleEdgeSelectionModeEnum[] { 
                        SingleEdgeSelectionModeEnum.First, 
                        SingleEdgeSelectionModeEnum.Last, 
                        SingleEdgeSelectionModeEnum.Best, 
                        SingleEdgeSelectionModeEnum.WithGreatestContrast })[(int)(cboEdgeType_.SelectedIndex)];
                detector.setEdgeSelectionMode(edgeSelMode, display);
                return true;
            });
            // Position thresholds flow only from detector to posometer, so dragging these cursors
            // does not write back. The rotation cursors below are two-way.
            bc_.BindOneWay(xPosometer_, "MinCursorValue", detector, "PositionThresholdLower");
            bc_.BindOneWay(xPosometer_, "MaxCursorValue", detector, "PositionThresholdUpper");


            bc_.BindTwoWay(rotationPosometer_, "MinCursorValue", detector, "AngleThresholdLower");
            bc_.BindTwoWay(rotationPosometer_, "MaxCursorValue", detector, "AngleThresholdUpper");
            bc_.BindTwoWay(rotationPosometer_, "ToolTipValueScalingFactor", detector, "ToolTipThetaScalingFactor");
            bc_.BindTwoWay(rotationPosometer_, "ToolTipValueOffset", detector, "ToolTipThetaOffset");
            bc_.BindTwoWay(chkIsFixtured_, "Checked", detector, "IsFixtured");
            // The fixture button is enabled only while the document's PartFinderEnabled is true.
            bc_.BindTwoWay(chkIsFixtured_, "Enabled", detector.Document, "PartFinderEnabled");
			bc_.BindTwoWay(invertCheckBox_, "Checked", detector, "InvertOutput");
			bc_.BindOneWay(cmdAllowRotation_, "Checked", detector, "AllowRotation");
            bc_.BindOneWay(ledPass_, "Value", detector, "Pass");
			bc_.BindDelegateCallOneTime(grpLengthEditor_, "Text", ()=>{
				return Cognex.VS03.Properties.Resources.EdgePositionEditorTitle;
			});
            // Any of these three result properties changing triggers a full redraw of the result
            // displays.
            bc_.BindDelegateCall(detector, "AnalogOutX", newDetectorResults);
            bc_.BindDelegateCall(detector, "AnalogOutTheta", newDetectorResults);
            bc_.BindDelegateCall(detector, "Found", newDetectorResults);
            // Detector thresholds are in analog units; the spin boxes show them in degrees via
            // getAngleDifferenceLower/Upper.
            bc_.BindDelegateCall(detector, "AngleThresholdLower", () =>
            {
                updAngleToleranceLow_.Value = detector.getAngleDifferenceLower().ToDegrees();
                return true;
            });
            bc_.BindDelegateCall(detector, "AngleThresholdUpper", () =>
            {
                updAngleToleranceHigh_.Value = detector.getAngleDifferenceUpper().ToDegrees();
                return true;
            });
            // Keeps low within [DegreesMin, current high], then stores it as a rounded analog
            // value. For example, with high at 5 and 8 typed into low, low snaps to 5 before
            // conversion.
            bc_.BindDelegateCall(updAngleToleranceLow_, "Value", () =>
            {
                updAngleToleranceLow_.Value = XMath.Clamp(updAngleToleranceLow_.Value, detector.DegreesMin, updAngleToleranceHigh_.Value);
                detector.AngleThresholdLower = XMath.IRound(detector.DegreesToAnalog(updAngleToleranceLow_.Value));
                return true;
            });
            bc_.BindDelegateCall(updAngleToleranceHigh_, "Value", () =>
            {
                // Mirror of the low box: high is kept within [current low, DegreesMax].
                updAngleToleranceHigh_.Value = XMath.Clamp(updAngleToleranceHigh_.Value, updAngleToleranceLow_.Value, detector.DegreesMax);
                detector.AngleThresholdUpper = XMath.IRound(detector.DegreesToAnalog(updAngleToleranceHigh_.Value));
                return true;
            });
            bc_.BindTwoWay(chkPositionEnabled_, "Checked", detector, "UsePosition");
            bc_.BindTwoWay(chkRotationEnabled_, "Checked", detector, "UseAngle");
            // Pass and fail colors depend on three flags, so each one reruns the same recoloring.
            bc_.BindDelegateCall(detector, "InvertOutput", updatePosometerColors);
            bc_.BindDelegateCall(detector, "UsePosition", updatePosometerColors);
            bc_.BindDelegateCall(detector, "UseAngle", updatePosometerColors);
		}
		#endregion

		/// <summary>
		/// Runs on CheckedChanged, including changes pushed by the one-way AllowRotation binding.
		/// It forwards the state to the detector and enables or disables every rotation control
		/// together.
		/// </summary>
		private void OnAllowAngleChecked(object sender, EventArgs e)
		{
			bool allowAngle = cmdAllowRotation_.Checked;
			edgeDetector_.setAllowRotation(cmdAllowRotation_.Checked, display_);
			rotationPosometer_.ShowCursors = allowAngle;
			rotationPosometer_.Enabled = allowAngle;
			updAngleToleranceLow_.Enabled = allowAngle;
			updAngleToleranceHigh_.Enabled = allowAngle;
            chkRotationEnabled_.Enabled = allowAngle;
		}

		private void OnSensitivityMouseDown(object sender, MouseEventArgs e)
		{
			// make a copy of the old sensitivity value
			// sets DrawAllEdges flag and invalidates the display on this detector
			// thus forcing the tool to draw an edge for every profile value
			// then when the user lets go, the sensitivity scroll bar will push the undo
			// as well as return the DrawAllEdges flag to its original value
			oldSensitivity_ = edgeDetector_.Sensitivity;
			edgeDetector_.DrawAllEdges = true;
			undoBuffer_.Suspend();
			display_.Invalidate();
		}

		private void OnSensitivityMouseUp(object sender, MouseEventArgs e)
		{
			// Resume comes before Push so the entry is recorded by an active buffer.
			undoBuffer_.Resume();
			// A click that leaves the value unchanged adds no undo entry.
			if (edgeDetector_.Sensitivity != oldSensitivity_)
			{
				undoBuffer_.Push(edgeDetector_.Document);
			}
			edgeDetector_.DrawAllEdges = false;
			display_.Invalidate();
		}

        private void OnDeleteClick(object sender, EventArgs e)
        {
            // Only removes the detector from its document's collection; this control does nothing
            // further here.
            edgeDetector_.Document.Detectors.Remove(edgeDetector_);
        }
        /// <summary>
        /// Inverted output swaps the pass and fail colors; a disabled measurement turns both
        /// neutral. For example, UsePosition=true with InvertOutput=true paints xPosometer_'s pass
        /// region with failColor. The return value is only the delegate result.
        /// </summary>
        private object updatePosometerColors()
        {
            Color passColor = CustomPosometer.DefaultPassColor;
            Color failColor = CustomPosometer.DefaultFailColor;
            Color neutralColor = CustomPosometer.DefaultNeutralColor;

            xPosometer_.PassColor = 
                edgeDetector_.UsePosition ? 
                    (edgeDetector_.InvertOutput ? failColor : passColor)
                    : neutralColor;
            xPosometer_.FailColor =
                edgeDetector_.UsePosition ?
                    (edgeDetector_.InvertOutput ? passColor : failColor)
                    : neutralColor;

            rotationPosometer_.PassColor = 
                edgeDetector_.UseAngle ?
                    (edgeDetector_.InvertOutput ? failColor : passColor)
                    : neutralColor;
            rotationPosometer_.FailColor =
                edgeDetector_.UseAngle ?
                    (edgeDetector_.InvertOutput ? passColor : failColor)
                    : neutralColor;
            return true;
        }
        /// <summary>
        /// A null Found counts as not found: both posometers are marked invalid and both LCDs are
        /// cleared. When found, the rotation LCD shows DisplayedAnalogOutTheta while the posometer
        /// uses AnalogOutTheta.
        /// </summary>
        private object newDetectorResults()
        {
            if (edgeDetector_.Found.GetValueOrDefault(false) == true)
            {
                xPosometer_.Value = (float)edgeDetector_.AnalogOutX;
                rotationPosometer_.Value = (float)edgeDetector_.AnalogOutTheta;

                panelPosition_.SetValue(edgeDetector_.AnalogOutX, "##0");
                panelRotation_.SetValue(edgeDetector_.DisplayedAnalogOutTheta, "#0°");
            }
            else
            {
                xPosometer_.ValidData = false;
                rotationPosometer_.ValidData = false;

                panelPosition_.ClearValue();
                panelRotation_.ClearValue();
            }
            return true;
        }

        /// <summary>
        /// The setter applies to both posometers and the sensitivity bar; the getter reads only the
        /// sensitivity bar.
        /// </summary>
        public bool ShowValueToolTips
        {
            set
            {
                xPosometer_.ShowToolTip =
                rotationPosometer_.ShowToolTip =
                trackBarSensitivity_.ShowToolTip = value;
            }

            get
            {
                return trackBarSensitivity_.ShowToolTip;
            }
        }
        
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EdgePositionEditor));
            this.toolTip_ = new System.Windows.Forms.ToolTip(this.components);
            this.invertCheckBox_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.chkIsFixtured_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.cmdDelete_ = new Cognex.Windows.Forms.CustomButton();
            this.chkRotationEnabled_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.chkPositionEnabled_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.cmdAllowRotation_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.grpLengthEditor_ = new Cognex.Windows.Forms.CustomGroupBox();
            this.tblTop_ = new System.Windows.Forms.TableLayoutPanel();
            this.customTableLayoutPanel3 = new Cognex.Windows.Forms.CustomTableLayoutPanel();
            this.updAngleToleranceHigh_ = new Cognex.Windows.Forms.CustomNumericUpDown();
            this.updAngleToleranceLow_ = new Cognex.Windows.Forms.CustomNumericUpDown();
            this.trackBarSensitivity_ = new Cognex.Windows.Forms.CustomSensitivityBar();
            this.lblRotation_ = new System.Windows.Forms.Label();
            this.customTableLayoutPanel1 = new Cognex.Windows.Forms.CustomTableLayoutPanel();
            this.lblPosition_ = new System.Windows.Forms.Label();
            this.lblSensitivity_ = new System.Windows.Forms.Label();
            this.customTableLayoutPanel2 = new Cognex.Windows.Forms.CustomTableLayoutPanel();
            this.cboEdgeType_ = new Cognex.Windows.Forms.CustomComboBox();
            this.labelSearchFor_ = new System.Windows.Forms.Label();
            this.labelSensorName_ = new System.Windows.Forms.Label();
            this.xPosometer_ = new Cognex.Windows.Forms.CustomPosometer();
            this.rotationPosometer_ = new Cognex.Windows.Forms.CustomPosometer();
            this.ledPass_ = new Cognex.Windows.Forms.RealisticLed();
            this.lblTolerance_ = new System.Windows.Forms.Label();
            this.panelPosition_ = new Cognex.Windows.Forms.CustomFastNumericLcd();
            this.panelRotation_ = new Cognex.Windows.Forms.CustomFastNumericLcd();
            this.detectorName_ = new Cognex.VS03.DetectorName();
            this.detectorName1 = new Cognex.VS03.DetectorName();
            this.grpLengthEditor_.SuspendLayout();
            this.tblTop_.SuspendLayout();
            this.customTableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.updAngleToleranceHigh_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.updAngleToleranceLow_)).BeginInit();
            this.customTableLayoutPanel1.SuspendLayout();
            this.customTableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboEdgeType_)).BeginInit();
            this.SuspendLayout();
            // 
            // invertCheckBox_
            // 
            resources.ApplyResources(this.invertCheckBox_, "invertCheckBox_");
            this.invertCheckBox_.Image = global::Cognex.VS03.Properties.Resources.Invert;
            this.invertCheckBox_.Name = "invertCheckBox_";
            this.toolTip_.SetToolTip(this.invertCheckBox_, resources.GetString("invertCheckBox_.ToolTip"));
            this.invertCheckBox_.UseVisualStyleBackColor = true;
            // 
            // chkIsFixtured_
            // 
            resources.ApplyResources(this.chkIsFixtured_, "chkIsFixtured_");
            this.chkIsFixtured_.Image = global::Cognex.VS03.Properties.Resources.Fixture;
            this.chkIsFixtured_.Name = "chkIsFixtured_";
            this.toolTip_.SetToolTip(this.chkIsFixtured_, resources.GetString("chkIsFixtured_.ToolTip"));
            this.chkIsFixtured_.UseVisualStyleBackColor = true;
            // 
            // cmdDelete_
            // 
            resources.ApplyResources(this.cmdDelete_, "cmdDelete_");
            this.cmdDelete_.Image = global::Cognex.VS03.Properties.Resources.Delete;
            this.cmdDelete_.Name = "cmdDelete_";
            this.toolTip_.SetToolTip(this.cmdDelete_, resources.GetString("cmdDelete_.ToolTip"));
            this.cmdDelete_.UseVisualStyleBackColor = true;
            this.cmdDelete_.Click += new System.EventHandler(this.OnDeleteClick);
            // 
            // chkRotationEnabled_
            // 
            this.chkRotationEnabled_.Checked = true;
            this.chkRotationEnabled_.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkRotationEnabled_, "chkRotationEnabled_");
            this.chkRotationEnabled_.Name = "chkRotationEnabled_";
            this.toolTip_.SetToolTip(this.chkRotationEnabled_, resources.GetString("chkRotationEnabled_.ToolTip"));
            this.chkRotationEnabled_.UseVisualStyleBackColor = true;
            // 
            // chkPositionEnabled_
            // 
            this.chkPositionEnabled_.Checked = true;
            this.chkPositionEnabled_.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkPositionEnabled_, "chkPositionEnabled_");
            this.chkPositionEnabled_.Name = "chkPositionEnabled_";
            this.toolTip_.SetToolTip(this.chkPositionEnabled_, resources.GetString("chkPositionEnabled_.ToolTip"));
            this.chkPositionEnabled_.UseVisualStyleBackColor = true;
            // 
            // cmdAllowRotation_
            // 
            this.cmdAllowRotation_.Image = global::Cognex.VS03.Properties.Resources.measrot;
            resources.ApplyResources(this.cmdAllowRotation_, "cmdAllowRotation_");
            this.cmdAllowRotation_.Name = "cmdAllowRotation_";
            this.toolTip_.SetToolTip(this.cmdAllowRotation_, resources.GetString("cmdAllowRotation_.ToolTip"));
            this.cmdAllowRotation_.UseVisualStyleBackColor = true;
            this.cmdAllowRotation_.CheckedChanged += new System.EventHandler(this.OnAllowAngleChecked);
            // 
            // grpLengthEditor_
            // 
            this.grpLengthEditor_.Controls.Add(this.tblTop_);
            resources.ApplyResources(this.grpLengthEditor_, "grpLengthEditor_");
            this.grpLengthEditor_.Name = "grpLengthEditor_";
            this.grpLengthEditor_.TabStop = false;
            // 
            // tblTop_
            // 
            resources.ApplyResources(this.tblTop_, "tblTop_");
            this.tblTop_.Controls.Add(this.customTableLayoutPanel3, 1, 2);
            this.tblTop_.Controls.Add(this.trackBarSensitivity_, 1, 3);
            this.tblTop_.Controls.Add(this.lblRotation_, 0, 1);
            this.tblTop_.Controls.Add(this.customTableLayoutPanel1, 7, 0);
            this.tblTop_.Controls.Add(this.lblPosition_, 0, 0);
            this.tblTop_.Controls.Add(this.lblSensitivity_, 0, 3);
            this.tblTop_.Controls.Add(this.customTableLayoutPanel2, 0, 4);
            this.tblTop_.Controls.Add(this.xPosometer_, 1, 0);
            this.tblTop_.Controls.Add(this.rotationPosometer_, 1, 1);
            this.tblTop_.Controls.Add(this.ledPass_, 5, 0);
            this.tblTop_.Controls.Add(this.lblTolerance_, 0, 2);
            this.tblTop_.Controls.Add(this.panelPosition_, 3, 0);
            this.tblTop_.Controls.Add(this.panelRotation_, 3, 1);
            this.tblTop_.Controls.Add(this.chkPositionEnabled_, 2, 0);
            this.tblTop_.Controls.Add(this.chkRotationEnabled_, 2, 1);
            this.tblTop_.Name = "tblTop_";
            // 
            // customTableLayoutPanel3
            // 
            resources.ApplyResources(this.customTableLayoutPanel3, "customTableLayoutPanel3");
            this.customTableLayoutPanel3.Controls.Add(this.updAngleToleranceHigh_, 2, 0);
            this.customTableLayoutPanel3.Controls.Add(this.updAngleToleranceLow_, 0, 0);
            this.customTableLayoutPanel3.Name = "customTableLayoutPanel3";
            // 
            // updAngleToleranceHigh_
            // 
            resources.ApplyResources(this.updAngleToleranceHigh_, "updAngleToleranceHigh_");
            this.updAngleToleranceHigh_.Increment = 1D;
            this.updAngleToleranceHigh_.Maximum = 20D;
            this.updAngleToleranceHigh_.Minimum = -20D;
            this.updAngleToleranceHigh_.Name = "updAngleToleranceHigh_";
            this.updAngleToleranceHigh_.ValidationMessageBox = true;
            this.updAngleToleranceHigh_.Value = 0D;
            // 
            // updAngleToleranceLow_
            // 
            resources.ApplyResources(this.updAngleToleranceLow_, "updAngleToleranceLow_");
            this.updAngleToleranceLow_.Increment = 1D;
            this.updAngleToleranceLow_.Maximum = 20D;
            this.updAngleToleranceLow_.Minimum = -20D;
            this.updAngleToleranceLow_.Name = "updAngleToleranceLow_";
            this.updAngleToleranceLow_.ValidationMessageBox = true;
            this.updAngleToleranceLow_.Value = 0D;
            // 
            // trackBarSensitivity_
            // 
            resources.ApplyResources(this.trackBarSensitivity_, "trackBarSensitivity_");
            this.trackBarSensitivity_.BarColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(75)))), ((int)(((byte)(126)))));
            this.tblTop_.SetColumnSpan(this.trackBarSensitivity_, 3);
            this.trackBarSensitivity_.Name = "trackBarSensitivity_";
            this.trackBarSensitivity_.ShowToolTip = false;
            this.trackBarSensitivity_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.trackBarSensitivity_.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnSensitivityMouseDown);
            this.trackBarSensitivity_.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnSensitivityMouseUp);
            // 
            // lblRotation_
            // 
            resources.ApplyResources(this.lblRotation_, "lblRotation_");
            this.lblRotation_.Name = "lblRotation_";
            // 
            // customTableLayoutPanel1
            // 
            resources.ApplyResources(this.customTableLayoutPanel1, "customTableLayoutPanel1");
            this.customTableLayoutPanel1.Controls.Add(this.invertCheckBox_, 0, 0);
            this.customTableLayoutPanel1.Controls.Add(this.chkIsFixtured_, 0, 1);
            this.customTableLayoutPanel1.Controls.Add(this.cmdAllowRotation_, 0, 2);
            this.customTableLayoutPanel1.Controls.Add(this.cmdDelete_, 0, 3);
            this.customTableLayoutPanel1.Name = "customTableLayoutPanel1";
            this.tblTop_.SetRowSpan(this.customTableLayoutPanel1, 5);
            // 
            // lblPosition_
            // 
            resources.ApplyResources(this.lblPosition_, "lblPosition_");
            this.lblPosition_.Name = "lblPosition_";
            // 
            // lblSensitivity_
            // 
            resources.ApplyResources(this.lblSensitivity_, "lblSensitivity_");
            this.lblSensitivity_.Name = "lblSensitivity_";
            // 
            // customTableLayoutPanel2
            // 
            resources.ApplyResources(this.customTableLayoutPanel2, "customTableLayoutPanel2");
            this.tblTop_.SetColumnSpan(this.customTableLayoutPanel2, 4);
            this.customTableLayoutPanel2.Controls.Add(this.detectorName_, 1, 0);
            this.customTableLayoutPanel2.Controls.Add(this.cboEdgeType_, 4, 0);
            this.customTableLayoutPanel2.Controls.Add(this.labelSearchFor_, 3, 0);
            this.customTableLayoutPanel2.Controls.Add(this.labelSensorName_, 0, 0);
            this.customTableLayoutPanel2.Name = "customTableLayoutPanel2";
            // 
            // cboEdgeType_
            // 
            resources.ApplyResources(this.cboEdgeType_, "cboEdgeType_");
            this.cboEdgeType_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboEdgeType_.FormattingEnabled = true;
            this.cboEdgeType_.Items.AddRange(new object[] {
            resources.GetString("cboEdgeType_.Items"),
            resources.GetString("cboEdgeType_.Items1"),
            resources.GetString("cboEdgeType_.Items2"),
            resources.GetString("cboEdgeType_.Items3")});
            this.cboEdgeType_.Name = "cboEdgeType_";
            // 
            // labelSearchFor_
            // 
            resources.ApplyResources(this.labelSearchFor_, "labelSearchFor_");
            this.labelSearchFor_.Name = "labelSearchFor_";
            // 
            // labelSensorName_
            // 
            resources.ApplyResources(this.labelSensorName_, "labelSensorName_");
            this.labelSensorName_.Name = "labelSensorName_";
            // 
            // xPosometer_
            // 
            this.xPosometer_.CursorHeight = 13;
            this.xPosometer_.CursorStyle = Cognex.Windows.Forms.CustomPosometer.CursorStyleValue.Line;
            this.xPosometer_.FailColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(17)))), ((int)(((byte)(23)))));
            this.xPosometer_.FillCenter = true;
            resources.ApplyResources(this.xPosometer_, "xPosometer_");
            this.xPosometer_.MaxCursorValue = 95F;
            this.xPosometer_.MinCursorValue = 5F;
            this.xPosometer_.Name = "xPosometer_";
            this.xPosometer_.NeutralColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(100)))), ((int)(((byte)(118)))), ((int)(((byte)(128)))));
            this.xPosometer_.PassColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(251)))), ((int)(((byte)(96)))));
            this.xPosometer_.RangeMin = 0F;
            this.xPosometer_.ShowToolTip = false;
            this.xPosometer_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.xPosometer_.ToolTipValueOffset = 0F;
            this.xPosometer_.ToolTipValueScalingFactor = 1F;
            this.xPosometer_.Value = 50F;
            this.xPosometer_.Values = ((System.Drawing.PointF)(resources.GetObject("xPosometer_.Values")));
            // 
            // rotationPosometer_
            // 
            this.rotationPosometer_.CursorHeight = 13;
            this.rotationPosometer_.CursorStyle = Cognex.Windows.Forms.CustomPosometer.CursorStyleValue.Line;
            this.rotationPosometer_.FailColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(17)))), ((int)(((byte)(23)))));
            this.rotationPosometer_.FillCenter = true;
            resources.ApplyResources(this.rotationPosometer_, "rotationPosometer_");
            this.rotationPosometer_.MaxCursorValue = 95F;
            this.rotationPosometer_.MinCursorValue = 5F;
            this.rotationPosometer_.Name = "rotationPosometer_";
            this.rotationPosometer_.NeutralColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(100)))), ((int)(((byte)(118)))), ((int)(((byte)(128)))));
            this.rotationPosometer_.PassColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(251)))), ((int)(((byte)(96)))));
            this.rotationPosometer_.RangeMin = 0F;
            this.rotationPosometer_.ShowToolTip = false;
            this.rotationPosometer_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.rotationPosometer_.ToolTipValueOffset = 0F;
            this.rotationPosometer_.ToolTipValueScalingFactor = 1F;
            this.rotationPosometer_.Value = 50F;
            this.rotationPosometer_.Values = ((System.Drawing.PointF)(resources.GetObject("rotationPosometer_.Values")));
            // 
            // ledPass_
            // 
            resources.ApplyResources(this.ledPass_, "ledPass_");
            this.ledPass_.Name = "ledPass_";
            this.tblTop_.SetRowSpan(this.ledPass_, 2);
            this.ledPass_.ToolTipText = null;
            // 
            // lblTolerance_
            // 
            resources.ApplyResources(this.lblTolerance_, "lblTolerance_");
            this.lblTolerance_.Name = "lblTolerance_";
            // 
            // panelPosition_
            // 
            this.tblTop_.SetColumnSpan(this.panelPosition_, 2);
            resources.ApplyResources(this.panelPosition_, "panelPosition_");
            this.panelPosition_.Name = "panelPosition_";
            this.panelPosition_.TextAlign = true;
            // 
            // panelRotation_
            // 
            this.tblTop_.SetColumnSpan(this.panelRotation_, 2);
            resources.ApplyResources(this.panelRotation_, "panelRotation_");
            this.panelRotation_.Name = "panelRotation_";
            this.panelRotation_.TextAlign = true;
            // 
            // detectorName_
            // 
            resources.ApplyResources(this.detectorName_, "detectorName_");
            this.detectorName_.Detector = null;
            this.detectorName_.Name = "detectorName_";
            // 
            // detectorName1
            // 
            resources.ApplyResources(this.detectorName1, "detectorName1");
            this.detectorName1.Detector = null;
            this.detectorName1.Name = "detectorName1";
            // 
            // EdgePositionEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.grpLengthEditor_);
            this.Name = "EdgePositionEditor";
            this.grpLengthEditor_.ResumeLayout(false);
            this.grpLengthEditor_.PerformLayout();
            this.tblTop_.ResumeLayout(false);
            this.tblTop_.PerformLayout();
            this.customTableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.updAngleToleranceHigh_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.updAngleToleranceLow_)).EndInit();
            this.customTableLayoutPanel1.ResumeLayout(false);
            this.customTableLayoutPanel2.ResumeLayout(false);
            this.customTableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboEdgeType_)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
