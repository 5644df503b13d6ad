/*
 * A Windows Forms panel for editing one CircleDetector. The constructor binds its controls two-way
 * to the detector's properties, and registers a callback tied to AnalogOut that writes a scaled
 * value to a numeric readout. Dragging the sensitivity bar turns on drawing of all circles and
 * suspends the undo buffer between mouse down and mouse up. The delete button removes the detector
 * from its document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Cognex.VS03Shared;

using Utilities = Cognex.Utilities;
using Windows = Cognex.Windows;

namespace Cognex.VS03
{
  public class CircleEditor : UserControl, IDetectorEditor
  {
    #region Constructors and Dispose

    public CircleEditor()
    {
      // this constructor for UI designer only!
      InitializeComponent();
    }

    /// <summary>
    /// Runs only when disposing explicitly, not from the finalizer. It releases the binding
    /// controller and the designer components.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (null != this.bindingController_)
          this.bindingController_.Dispose();
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    public CircleEditor(CircleDetector detector, Cognex.Windows.Forms.Display display, Utilities.UndoBuffer<Document> undoBuffer)
    {
      // This must run first, because every control used by the bindings below is null until it
      // does.
      InitializeComponent();
      
      circleDetector_ = detector;
      display_ = display;

      detectorName_.Detector = detector;

      undoBuffer_ = undoBuffer;

      tolerometer_.Subject = detector;
      tolerometer_.UndoBuffer = undoBuffer;

      this.bindingController_.BindTwoWay(this.chkInvert_, "Checked", detector, "InvertOutput");
      this.bindingController_.BindTwoWay(this.trackBarSensitivity_, "Value", detector, "Sensitivity");
      this.bindingController_.BindTwoWay(this.tolerometer_.Tolerometer, "MinCursorValue", detector, "Threshold");
      this.bindingController_.BindTwoWay(this.tolerometer_.Tolerometer, "MaxCursorValue", detector, "ThresholdHigh");
      this.bindingController_.BindTwoWay(this.tolerometer_.Tolerometer, "ToolTipValueScalingFactor", detector, "ToolTipValueScalingFactor");
      // The combo's SelectedIndex maps to an enum by its position in this array, so index 2 gives
      // StrongestEdge. The four combo items loaded from resources must stay in this order.
      this.bindingController_.BindTwoWayWithTargetOverride(this.cboEdgeType_, "SelectedIndex",
        delegate { return new EdgeSelectionModeEnum[]{EdgeSelectionModeEnum.FirstEdge,
                                                      EdgeSelectionModeEnum.LastEdge, EdgeSelectionModeEnum.StrongestEdge,
                                                      EdgeSelectionModeEnum.BestEdge}[cboEdgeType_.SelectedIndex]; },
                                                      detector, "EdgeSelectionMode");
      this.bindingController_.BindTwoWay(this.chkIsFixtured_, "Checked", detector, "IsFixtured");
      // Binding Enabled to the document's PartFinderEnabled lets the fixture toggle be used only
      // while the part finder is on.
      this.bindingController_.BindTwoWay(this.chkIsFixtured_, "Enabled", detector.Document, "PartFinderEnabled");

      // bind operating parameters
      this.bindingController_.BindDelegateCall(circleDetector_, "AnalogOut", this.newDetectorResults);

    }
    #endregion

    #region Properties

    private object newDetectorResults()
    {
      // The output is multiplied by the tolerometer's tooltip scaling factor and formatted as a
      // whole number. For example, AnalogOut 50 with a factor of 2 shows 100.
      this.paneCircle_.SetValue(circleDetector_.AnalogOut * this.tolerometer_.Tolerometer.ToolTipValueScalingFactor, "##0");

      return true;
    }

    public bool ShowValueToolTips
    {
      get { return this.tolerometer_.ShowToolTip; }
      // The setter updates both controls, but the getter reads only the tolerometer.
      set { this.tolerometer_.ShowToolTip = this.trackBarSensitivity_.ShowToolTip = value; }
    }

    #endregion

    #region Event Handlers

    private void cmdDelete__Click(object sender, EventArgs e)
    {
      ((Document)circleDetector_.Document).Detectors.Remove(circleDetector_);
    }

    private void OnRangeMouseDown(object sender, MouseEventArgs e)
    {
      // The value from before the drag is saved so that OnRangeMouseUp can tell whether anything
      // changed.
      oldSensitivity_ = circleDetector_.Sensitivity;
      circleDetector_.DrawAllCircles = true;
      // The undo buffer is suspended for the drag and resumed in OnRangeMouseUp, so both handlers
      // must stay paired.
      undoBuffer_.Suspend();
      display_.Invalidate();
    }

    private void OnRangeMouseUp(object sender, MouseEventArgs e)
    {
      // Resume comes before Push so that this push is made while the buffer is active again. If
      // the sensitivity went 40 to 40, no entry is added.
      undoBuffer_.Resume();

      if (circleDetector_.Sensitivity != oldSensitivity_)
        undoBuffer_.Push(circleDetector_.Document);

      circleDetector_.DrawAllCircles = false;
      display_.Invalidate();
    }

    #endregion
    #region Variables

    private CircleDetector circleDetector_;

    private Cognex.Windows.Forms.Display display_;
    private Cognex.Windows.Forms.BindingController bindingController_ = new Cognex.Windows.Forms.BindingController();
    private Cognex.Utilities.UndoBuffer<Document> undoBuffer_;
    /// <summary>
    /// This holds the sensitivity saved at mouse down, for comparison at mouse up.
    /// </summary>
    private int oldSensitivity_;

    #endregion

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Besides building the layout, this wires the sensitivity bar's mouse down and up handlers and
    /// the delete button's click handler.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CircleEditor));
      this.customGroupBox2 = new Cognex.Windows.Forms.CustomGroupBox();
      this.circleTabTop_ = new System.Windows.Forms.TableLayoutPanel();
      this.label1 = new System.Windows.Forms.Label();
      this.trackBarSensitivity_ = new Cognex.Windows.Forms.CustomSensitivityBar();
      this.tolerometer_ = new Cognex.VS03.TolerometerLed();
      this.detectorName_ = new Cognex.VS03.DetectorName();
      this.label2 = new System.Windows.Forms.Label();
      this.cboEdgeType_ = new Cognex.Windows.Forms.CustomComboBox();
      this.tblButtonLayout_ = new Cognex.Windows.Forms.CustomTableLayoutPanel();
      this.cmdDelete_ = new Cognex.Windows.Forms.CustomButton();
      this.chkIsFixtured_ = new Cognex.Windows.Forms.CustomCheckButton();
      this.chkInvert_ = new Cognex.Windows.Forms.CustomCheckButton();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.paneCircle_ = new Cognex.Windows.Forms.CustomFastNumericLcd();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.customGroupBox2.SuspendLayout();
      this.circleTabTop_.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cboEdgeType_)).BeginInit();
      this.tblButtonLayout_.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // customGroupBox2
      // 
      this.customGroupBox2.Controls.Add(this.circleTabTop_);
      resources.ApplyResources(this.customGroupBox2, "customGroupBox2");
      this.customGroupBox2.Name = "customGroupBox2";
      this.customGroupBox2.TabStop = false;
      // 
      // circleTabTop_
      // 
      resources.ApplyResources(this.circleTabTop_, "circleTabTop_");
      this.circleTabTop_.Controls.Add(this.label1, 0, 2);
      this.circleTabTop_.Controls.Add(this.trackBarSensitivity_, 0, 1);
      this.circleTabTop_.Controls.Add(this.tolerometer_, 0, 0);
      this.circleTabTop_.Controls.Add(this.detectorName_, 1, 2);
      this.circleTabTop_.Controls.Add(this.label2, 2, 2);
      this.circleTabTop_.Controls.Add(this.cboEdgeType_, 3, 2);
      this.circleTabTop_.Controls.Add(this.tblButtonLayout_, 6, 0);
      this.circleTabTop_.Controls.Add(this.tableLayoutPanel1, 4, 0);
      this.circleTabTop_.Name = "circleTabTop_";
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // trackBarSensitivity_
      // 
      this.trackBarSensitivity_.BarColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(75)))), ((int)(((byte)(126)))));
      this.circleTabTop_.SetColumnSpan(this.trackBarSensitivity_, 4);
      resources.ApplyResources(this.trackBarSensitivity_, "trackBarSensitivity_");
      this.trackBarSensitivity_.MinimumSize = new System.Drawing.Size(0, 47);
      this.trackBarSensitivity_.Name = "trackBarSensitivity_";
      this.trackBarSensitivity_.ShowToolTip = false;
      this.trackBarSensitivity_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
      this.trackBarSensitivity_.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnRangeMouseDown);
      this.trackBarSensitivity_.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnRangeMouseUp);
      // 
      // tolerometer_
      // 
      this.circleTabTop_.SetColumnSpan(this.tolerometer_, 4);
      resources.ApplyResources(this.tolerometer_, "tolerometer_");
      this.tolerometer_.Name = "tolerometer_";
      this.tolerometer_.ShowText = true;
      this.tolerometer_.ShowToolTip = false;
      this.tolerometer_.ToolTipValueScalingFactor = 1F;
      // 
      // detectorName_
      // 
      resources.ApplyResources(this.detectorName_, "detectorName_");
      this.detectorName_.Detector = null;
      this.detectorName_.Name = "detectorName_";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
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
      // tblButtonLayout_
      // 
      resources.ApplyResources(this.tblButtonLayout_, "tblButtonLayout_");
      this.tblButtonLayout_.Controls.Add(this.cmdDelete_, 0, 3);
      this.tblButtonLayout_.Controls.Add(this.chkIsFixtured_, 0, 1);
      this.tblButtonLayout_.Controls.Add(this.chkInvert_, 0, 0);
      this.tblButtonLayout_.Name = "tblButtonLayout_";
      this.circleTabTop_.SetRowSpan(this.tblButtonLayout_, 3);
      // 
      // cmdDelete_
      // 
      resources.ApplyResources(this.cmdDelete_, "cmdDelete_");
      this.cmdDelete_.Image = global::Cognex.VS03.Properties.Resources.Delete;
      this.cmdDelete_.Name = "cmdDelete_";
      this.toolTip1.SetToolTip(this.cmdDelete_, resources.GetString("cmdDelete_.ToolTip"));
      this.cmdDelete_.UseVisualStyleBackColor = true;
      this.cmdDelete_.Click += new System.EventHandler(this.cmdDelete__Click);
      // 
      // chkIsFixtured_
      // 
      resources.ApplyResources(this.chkIsFixtured_, "chkIsFixtured_");
      this.chkIsFixtured_.Image = global::Cognex.VS03.Properties.Resources.Fixture;
      this.chkIsFixtured_.Name = "chkIsFixtured_";
      this.toolTip1.SetToolTip(this.chkIsFixtured_, resources.GetString("chkIsFixtured_.ToolTip"));
      this.chkIsFixtured_.UseVisualStyleBackColor = true;
      // 
      // chkInvert_
      // 
      resources.ApplyResources(this.chkInvert_, "chkInvert_");
      this.chkInvert_.Image = global::Cognex.VS03.Properties.Resources.Invert;
      this.chkInvert_.Name = "chkInvert_";
      this.toolTip1.SetToolTip(this.chkInvert_, resources.GetString("chkInvert_.ToolTip"));
      this.chkInvert_.UseVisualStyleBackColor = true;
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.circleTabTop_.SetColumnSpan(this.tableLayoutPanel1, 2);
      this.tableLayoutPanel1.Controls.Add(this.paneCircle_, 0, 1);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.SetColumnSpan(this.paneCircle_, 2);
      // 
      // paneCircle_
      // 
      resources.ApplyResources(this.paneCircle_, "paneCircle_");
      this.paneCircle_.Name = "paneCircle_";
      this.paneCircle_.TextAlign = true;
      // 
      // CircleEditor
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this.customGroupBox2);
      this.Name = "CircleEditor";
      this.customGroupBox2.ResumeLayout(false);
      this.customGroupBox2.PerformLayout();
      this.circleTabTop_.ResumeLayout(false);
      this.circleTabTop_.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cboEdgeType_)).EndInit();
      this.tblButtonLayout_.ResumeLayout(false);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private Cognex.Windows.Forms.CustomGroupBox customGroupBox2;
    private System.Windows.Forms.TableLayoutPanel circleTabTop_;
    private System.Windows.Forms.Label label1;
    private Cognex.Windows.Forms.CustomSensitivityBar trackBarSensitivity_;
    private DetectorName detectorName_;
    private Cognex.Windows.Forms.CustomButton cmdDelete_;
    private TolerometerLed tolerometer_;
    private Cognex.Windows.Forms.CustomComboBox cboEdgeType_;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ToolTip toolTip1;
    private Cognex.Windows.Forms.CustomTableLayoutPanel tblButtonLayout_;
    private Cognex.Windows.Forms.CustomCheckButton chkIsFixtured_;
    private Cognex.Windows.Forms.CustomCheckButton chkInvert_;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    /// <summary>
    /// This readout shows the value written by newDetectorResults.
    /// </summary>
    private Cognex.Windows.Forms.CustomFastNumericLcd paneCircle_;
  }

} // End namespace Cognex.VS03
