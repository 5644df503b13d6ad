using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Cognex.Mathematics;
using Cognex.Windows.Forms;


namespace Cognex.VS03
{
    public class AreaPositionEditor : System.Windows.Forms.UserControl, IDetectorEditor
    {
        #region Private data members
        private BindingController bindingController_ = new BindingController();
        private AreaPositionDetector          areaDetector_;
        private Cognex.Windows.Forms.Display  display_;
        private Cognex.Utilities.UndoBuffer<Document>  undoBuffer_;
        #endregion

        #region Windows Form Designer generated code
        public AreaPositionEditor()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != bindingController_)
                    bindingController_.Dispose();

                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Preconditions:
        /// 1. detector is non-null
        /// Postconditions: User Interface has been setup
        /// </summary>
        public AreaPositionEditor(AreaPositionDetector detector, Cognex.Windows.Forms.Display display, Cognex.Utilities.UndoBuffer<Document> undoBuffer)
        {			
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            areaDetector_       = detector;
            display_            = display;
            detectorName_.Detector = detector;
            undoBuffer_         = undoBuffer;

            bindingController_.BindOneWay(Led_, "Value", detector, "Pass");
            bindingController_.BindOneWay(matchThreshometer_, "Value", detector, "MatchScore");
            bindingController_.BindTwoWay(matchThreshometer_, "Threshold", detector, "MinMatchScore");
            bindingController_.BindTwoWay(chkAutoThreshold_, "Checked", detector, "AutoSegment");
            
            bindingController_.BindTwoWay(rbListOfBlobObjectColour_, "Value", detector, "BlobColor"); 
            bindingController_.BindTwoWay(objectThrLevelBar_, "Value", detector, "ObjectThreshold");
            bindingController_.BindTwoWay(xEnableButton_, "Checked", detector, "CheckHorizontal");
            bindingController_.BindDelegateCall(xEnableButton_, "Checked", new Evaluator(updatePassFailColors));
            bindingController_.BindTwoWay(yEnableButton_, "Checked", detector, "CheckVertical");
            bindingController_.BindDelegateCall(yEnableButton_, "Checked", new Evaluator(updatePassFailColors));
            bindingController_.BindTwoWay(cbInvert_, "Checked", detector, "InvertOutput");
            bindingController_.BindDelegateCall(cbInvert_, "Checked", new Evaluator(updatePassFailColors));
            bindingController_.BindTwoWay(chkIsFixtured_, "Checked", detector, "IsFixtured");
            bindingController_.BindTwoWay(chkIsFixtured_, "Enabled", detector.Document, "PartFinderEnabled");
            bindingController_.BindDelegateCall(detector, "NewResults", new Evaluator(newDetectorResults));
        }
        #endregion

        #region Class Methods

        ///<summary>
        /// Preconditions: None
        /// Postconditions: ShowValueToolTips is true/false
        ///</summary>
        public bool ShowValueToolTips
        {
            get
            {
                return matchThreshometer_.ShowToolTip;
            }
            set
            {
                objectThrLevelBar_.ShowToolTip = value;
                matchThreshometer_.ShowToolTip = value;
                yPosometer_.ShowToolTip = value;
                xPosometer_.ShowToolTip = value;
                xNumericLcd_.Visible = value;
                yNumericLcd_.Visible = value;
            }
        }

        ///<summary>OnClick handler for the delete detector button</summary>
        private void cmdDelete_Click(object sender, System.EventArgs e)
        {
            areaDetector_.Document.Detectors.Remove(areaDetector_);
        }

        ///<summary>
        ///Updates the object segmentation threshold on a mouse-down event
        ///</summary>
        private void OnObjectThresholdMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // log as an undoable operation
            undoBuffer_.Suspend();		
            areaDetector_.ObjectThreshold = objectThrLevelBar_.Value;		
        }

        ///<summary>OnMouseUp event handler that updates the threshold of the object
        ///being trained
        ///</summary>
        private void OnObjectThresholdMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            undoBuffer_.Resume();
            areaDetector_.ThresholdMouseUp(display_, e);			
        }

        private void OnAutoSegmentCheckedChanged(object sender, EventArgs e)
        {
            objectThrLevelBar_.Enabled = !chkAutoThreshold_.Checked;
        }
        private object updatePassFailColors()
        {
            Color pass = CustomPosometer.DefaultPassColor;
            Color fail = CustomPosometer.DefaultFailColor;
            Color neutral = CustomPosometer.DefaultNeutralColor;
            bool  inverted   = areaDetector_.InvertOutput;
            bool  enabledX   = areaDetector_.CheckHorizontal;
            bool  enabledY   = areaDetector_.CheckVertical;

            xPosometer_.PassColor = enabledX ? (inverted ? fail : pass) : neutral;
            xPosometer_.FailColor = enabledX ? (inverted ? pass : fail) : neutral;
            yPosometer_.PassColor = enabledY ? (inverted ? fail : pass) : neutral;
            yPosometer_.FailColor = enabledY ? (inverted ? pass : fail) : neutral;
            matchThreshometer_.HighColor = inverted ? fail : pass;
            matchThreshometer_.LowColor = inverted ? pass : fail;
            return true;
        }

        private object newDetectorResults()
        {
            matchThreshometer_.Value = (float)areaDetector_.MatchScore;
            objectThrLevelBar_.Value = areaDetector_.ObjectThreshold;

            if ( areaDetector_.Found )
            {
                Box b = areaDetector_.MeterValues();
                xPosometer_.Values = new PointF((float)b.UpperLeft.X, (float)b.LowerRight.X);
                yPosometer_.Values = new PointF((float)b.UpperLeft.Y, (float)b.LowerRight.Y);
                xNumericLcd_.SetValue(b.UpperLeft.X, b.LowerRight.X,"#0");
                yNumericLcd_.SetValue(b.UpperLeft.Y, b.LowerRight.Y,"#0");
            }
            else
            {
                xPosometer_.ValidData = false;
                yPosometer_.ValidData = false;
                xNumericLcd_.ClearValue();
                yNumericLcd_.ClearValue();
            }
            
            return true;
        }
        #endregion

        private System.ComponentModel.IContainer components;
        private Cognex.Windows.Forms.CustomGroupBox gbAreaPositionEditor_;
        private Cognex.Windows.Forms.CustomThreshometer matchThreshometer_;
        private Cognex.Windows.Forms.CustomCheckButton cbInvert_;
        private Cognex.Windows.Forms.CustomCheckButton chkIsFixtured_;
        private Cognex.Windows.Forms.CustomPosometer xPosometer_;
        private Cognex.Windows.Forms.CustomPosometer yPosometer_;
        private Cognex.Windows.Forms.CustomButton deleteButton_;
        private RadioButtonListOfBlobObjectColour rbListOfBlobObjectColour_;
        private Cognex.Windows.Forms.CustomRadioButton rbEither_;
        private Cognex.Windows.Forms.CustomRadioButton rbdark_;
        private Cognex.Windows.Forms.CustomRadioButton rbLight_;
        private Cognex.Windows.Forms.CustomTableLayoutPanel tableTop_;
        private Cognex.Windows.Forms.CustomCheckButton xEnableButton_;
        private Cognex.Windows.Forms.CustomCheckButton yEnableButton_;
        private Cognex.Windows.Forms.CustomFastNumericLcd xNumericLcd_;
        private Cognex.Windows.Forms.CustomFastNumericLcd yNumericLcd_;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label lblMatch_;
        private System.Windows.Forms.Label lblY_;
        private Cognex.Windows.Forms.CustomLabel lblX_;
        private Cognex.Windows.Forms.CustomTableLayoutPanel tblButtons_;
        private Cognex.Windows.Forms.CustomCheckButton chkAutoThreshold_;
        private System.Windows.Forms.Label lblSensorName_;
        private System.Windows.Forms.Label lblLevel_;
        private DetectorName detectorName_;
        private Cognex.Windows.Forms.CustomBrightnessLevelBar objectThrLevelBar_;
        private System.Windows.Forms.Label autoLabel_;
        private Cognex.Windows.Forms.RealisticLed Led_;

        #region Designer generated code
        private void InitializeComponent()      
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AreaPositionEditor));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkAutoThreshold_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.cbInvert_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.chkIsFixtured_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.deleteButton_ = new Cognex.Windows.Forms.CustomButton();
            this.xEnableButton_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.yEnableButton_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.matchThreshometer_ = new Cognex.Windows.Forms.CustomThreshometer();
            this.rbEither_ = new Cognex.Windows.Forms.CustomRadioButton();
            this.rbLight_ = new Cognex.Windows.Forms.CustomRadioButton();
            this.rbdark_ = new Cognex.Windows.Forms.CustomRadioButton();
            this.gbAreaPositionEditor_ = new Cognex.Windows.Forms.CustomGroupBox();
            this.tableTop_ = new Cognex.Windows.Forms.CustomTableLayoutPanel();
            this.tblButtons_ = new Cognex.Windows.Forms.CustomTableLayoutPanel();
            this.lblX_ = new Cognex.Windows.Forms.CustomLabel();
            this.Led_ = new Cognex.Windows.Forms.RealisticLed();
            this.yPosometer_ = new Cognex.Windows.Forms.CustomPosometer();
            this.xPosometer_ = new Cognex.Windows.Forms.CustomPosometer();
            this.lblY_ = new System.Windows.Forms.Label();
            this.xNumericLcd_ = new Cognex.Windows.Forms.CustomFastNumericLcd();
            this.yNumericLcd_ = new Cognex.Windows.Forms.CustomFastNumericLcd();
            this.lblSensorName_ = new System.Windows.Forms.Label();
            this.lblLevel_ = new System.Windows.Forms.Label();
            this.detectorName_ = new Cognex.VS03.DetectorName();
            this.lblMatch_ = new System.Windows.Forms.Label();
            this.objectThrLevelBar_ = new Cognex.Windows.Forms.CustomBrightnessLevelBar();
            this.autoLabel_ = new System.Windows.Forms.Label();
            this.rbListOfBlobObjectColour_ = new Cognex.VS03.RadioButtonListOfBlobObjectColour();
            this.gbAreaPositionEditor_.SuspendLayout();
            this.tableTop_.SuspendLayout();
            this.tblButtons_.SuspendLayout();
            this.rbListOfBlobObjectColour_.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkAutoThreshold_
            // 
            resources.ApplyResources(this.chkAutoThreshold_, "chkAutoThreshold_");
            this.chkAutoThreshold_.Name = "chkAutoThreshold_";
            this.toolTip1.SetToolTip(this.chkAutoThreshold_, resources.GetString("chkAutoThreshold_.ToolTip"));
            this.chkAutoThreshold_.UseVisualStyleBackColor = true;
            this.chkAutoThreshold_.CheckedChanged += new System.EventHandler(this.OnAutoSegmentCheckedChanged);
            // 
            // cbInvert_
            // 
            this.cbInvert_.Image = ((System.Drawing.Image)(Properties.Resources.Invert));
            resources.ApplyResources(this.cbInvert_, "cbInvert_");
            this.cbInvert_.Name = "cbInvert_";
            this.toolTip1.SetToolTip(this.cbInvert_, resources.GetString("cbInvert_.ToolTip"));
            this.cbInvert_.UseVisualStyleBackColor = true;
            // 
            // chkIsFixtured_
            // 
            this.chkIsFixtured_.Image = ((System.Drawing.Image)(Properties.Resources.Fixture));
            resources.ApplyResources(this.chkIsFixtured_, "chkIsFixtured_");
            this.chkIsFixtured_.Name = "chkIsFixtured_";
            this.toolTip1.SetToolTip(this.chkIsFixtured_, resources.GetString("chkIsFixtured_.ToolTip"));
            this.chkIsFixtured_.UseVisualStyleBackColor = true;
            // 
            // deleteButton_
            // 
            resources.ApplyResources(this.deleteButton_, "deleteButton_");
            this.deleteButton_.Image = ((System.Drawing.Image)(Properties.Resources.Delete));
            this.deleteButton_.Name = "deleteButton_";
            this.tblButtons_.SetRowSpan(this.deleteButton_, 2);
            this.toolTip1.SetToolTip(this.deleteButton_, resources.GetString("deleteButton_.ToolTip"));
            this.deleteButton_.UseVisualStyleBackColor = true;
            this.deleteButton_.Click += new System.EventHandler(this.cmdDelete_Click);
            // 
            // xEnableButton_
            // 
            resources.ApplyResources(this.xEnableButton_, "xEnableButton_");
            this.xEnableButton_.Checked = true;
            this.xEnableButton_.CheckState = System.Windows.Forms.CheckState.Checked;
            this.xEnableButton_.Name = "xEnableButton_";
            this.toolTip1.SetToolTip(this.xEnableButton_, resources.GetString("xEnableButton_.ToolTip"));
            this.xEnableButton_.UseVisualStyleBackColor = true;
            // 
            // yEnableButton_
            // 
            resources.ApplyResources(this.yEnableButton_, "yEnableButton_");
            this.yEnableButton_.Checked = true;
            this.yEnableButton_.CheckState = System.Windows.Forms.CheckState.Checked;
            this.yEnableButton_.Name = "yEnableButton_";
            this.toolTip1.SetToolTip(this.yEnableButton_, resources.GetString("yEnableButton_.ToolTip"));
            this.yEnableButton_.UseVisualStyleBackColor = true;
            // 
            // matchThreshometer_
            // 
            this.matchThreshometer_.CursorHeight = 14;
            this.matchThreshometer_.CursorStyle = Cognex.Windows.Forms.CustomThreshometer.CursorStyleValue.Triangle;
            this.matchThreshometer_.CursorWidth = 14;
            this.matchThreshometer_.HighColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(251)))), ((int)(((byte)(96)))));
            resources.ApplyResources(this.matchThreshometer_, "matchThreshometer_");
            this.matchThreshometer_.LowColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(17)))), ((int)(((byte)(23)))));
            this.matchThreshometer_.Name = "matchThreshometer_";
            this.matchThreshometer_.ShowText = false;
            this.matchThreshometer_.ShowToolTip = false;
            this.matchThreshometer_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.matchThreshometer_.Ticks = 9;
            this.toolTip1.SetToolTip(this.matchThreshometer_, resources.GetString("matchThreshometer_.ToolTip"));
            // 
            // rbEither_
            // 
            this.rbListOfBlobObjectColour_.SetAssociatedValue(this.rbEither_, Cognex.VS03Shared.BlobObjectColour.BrightAndDark);
            this.rbEither_.AutoCheck = false;
            resources.ApplyResources(this.rbEither_, "rbEither_");
            this.rbEither_.Image = ((System.Drawing.Image)(Properties.Resources.AreaEitherImage));
            this.rbEither_.MouseDownValue = false;
            this.rbEither_.Name = "rbEither_";
            this.toolTip1.SetToolTip(this.rbEither_, resources.GetString("rbEither_.ToolTip"));
            this.rbEither_.UseVisualStyleBackColor = true;
            // 
            // rbLight_
            // 
            this.rbListOfBlobObjectColour_.SetAssociatedValue(this.rbLight_, Cognex.VS03Shared.BlobObjectColour.Bright);
            this.rbLight_.AutoCheck = false;
            resources.ApplyResources(this.rbLight_, "rbLight_");
            this.rbLight_.Image = ((System.Drawing.Image)(Properties.Resources.AreaLightImage));
            this.rbLight_.MouseDownValue = false;
            this.rbLight_.Name = "rbLight_";
            this.toolTip1.SetToolTip(this.rbLight_, resources.GetString("rbLight_.ToolTip"));
            this.rbLight_.UseVisualStyleBackColor = true;
            // 
            // rbdark_
            // 
            this.rbListOfBlobObjectColour_.SetAssociatedValue(this.rbdark_, Cognex.VS03Shared.BlobObjectColour.Dark);
            this.rbdark_.AutoCheck = false;
            resources.ApplyResources(this.rbdark_, "rbdark_");
            this.rbdark_.Image = ((System.Drawing.Image)(Properties.Resources.AreaDarkImage));
            this.rbdark_.MouseDownValue = false;
            this.rbdark_.Name = "rbdark_";
            this.rbdark_.TabStop = true;
            this.toolTip1.SetToolTip(this.rbdark_, resources.GetString("rbdark_.ToolTip"));
            this.rbdark_.UseVisualStyleBackColor = true;
            // 
            // gbAreaPositionEditor_
            // 
            resources.ApplyResources(this.gbAreaPositionEditor_, "gbAreaPositionEditor_");
            this.gbAreaPositionEditor_.Controls.Add(this.tableTop_);
            this.gbAreaPositionEditor_.Name = "gbAreaPositionEditor_";
            this.gbAreaPositionEditor_.TabStop = false;
            // 
            // tableTop_
            // 
            resources.ApplyResources(this.tableTop_, "tableTop_");
            this.tableTop_.Controls.Add(this.chkAutoThreshold_, 2, 3);
            this.tableTop_.Controls.Add(this.tblButtons_, 6, 0);
            this.tableTop_.Controls.Add(this.lblX_, 0, 0);
            this.tableTop_.Controls.Add(this.Led_, 5, 0);
            this.tableTop_.Controls.Add(this.yPosometer_, 1, 1);
            this.tableTop_.Controls.Add(this.xPosometer_, 1, 0);
            this.tableTop_.Controls.Add(this.lblY_, 0, 1);
            this.tableTop_.Controls.Add(this.xNumericLcd_, 3, 0);
            this.tableTop_.Controls.Add(this.yNumericLcd_, 3, 1);
            this.tableTop_.Controls.Add(this.xEnableButton_, 2, 0);
            this.tableTop_.Controls.Add(this.yEnableButton_, 2, 1);
            this.tableTop_.Controls.Add(this.lblSensorName_, 0, 4);
            this.tableTop_.Controls.Add(this.lblLevel_, 0, 3);
            this.tableTop_.Controls.Add(this.detectorName_, 1, 4);
            this.tableTop_.Controls.Add(this.lblMatch_, 0, 2);
            this.tableTop_.Controls.Add(this.objectThrLevelBar_, 1, 3);
            this.tableTop_.Controls.Add(this.autoLabel_, 3, 3);
            this.tableTop_.Controls.Add(this.matchThreshometer_, 1, 2);
            this.tableTop_.Controls.Add(this.rbListOfBlobObjectColour_, 2, 2);
            this.tableTop_.Name = "tableTop_";
            // 
            // tblButtons_
            // 
            resources.ApplyResources(this.tblButtons_, "tblButtons_");
            this.tblButtons_.Controls.Add(this.cbInvert_, 0, 0);
            this.tblButtons_.Controls.Add(this.deleteButton_, 0, 2);
            this.tblButtons_.Controls.Add(this.chkIsFixtured_, 0, 1);
            this.tblButtons_.Name = "tblButtons_";
            this.tableTop_.SetRowSpan(this.tblButtons_, 5);
            // 
            // lblX_
            // 
            resources.ApplyResources(this.lblX_, "lblX_");
            this.lblX_.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblX_.Name = "lblX_";
            // 
            // Led_
            // 
            resources.ApplyResources(this.Led_, "Led_");
            this.Led_.Name = "Led_";
            this.tableTop_.SetRowSpan(this.Led_, 2);
            this.Led_.ToolTipText = null;
            // 
            // yPosometer_
            // 
            resources.ApplyResources(this.yPosometer_, "yPosometer_");
            this.yPosometer_.CursorHeight = 14;
            this.yPosometer_.CursorStyle = Cognex.Windows.Forms.CustomPosometer.CursorStyleValue.Diamond;
            this.yPosometer_.CursorWidth = 14;
            this.yPosometer_.FailColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(17)))), ((int)(((byte)(23)))));
            this.yPosometer_.FillCenter = true;
            this.yPosometer_.MaxCursorValue = 95;
            this.yPosometer_.MinCursorValue = 5;
            this.yPosometer_.Name = "yPosometer_";
            this.yPosometer_.NeutralColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(100)))), ((int)(((byte)(118)))), ((int)(((byte)(128)))));
            this.yPosometer_.PassColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(251)))), ((int)(((byte)(96)))));
            this.yPosometer_.RangeMin = 0;
            this.yPosometer_.ShowToolTip = true;
            this.yPosometer_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.yPosometer_.ToolTipValueOffset = 0F;
            this.yPosometer_.ToolTipValueScalingFactor = 1F;
            this.yPosometer_.Value = 40;
            this.yPosometer_.Values = ((System.Drawing.PointF)(resources.GetObject("yPosometer_.Values")));
            // 
            // xPosometer_
            // 
            resources.ApplyResources(this.xPosometer_, "xPosometer_");
            this.xPosometer_.CursorHeight = 14;
            this.xPosometer_.CursorStyle = Cognex.Windows.Forms.CustomPosometer.CursorStyleValue.Diamond;
            this.xPosometer_.CursorWidth = 14;
            this.xPosometer_.FailColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(17)))), ((int)(((byte)(23)))));
            this.xPosometer_.FillCenter = true;
            this.xPosometer_.MaxCursorValue = 95;
            this.xPosometer_.MinCursorValue = 5;
            this.xPosometer_.Name = "xPosometer_";
            this.xPosometer_.NeutralColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(100)))), ((int)(((byte)(118)))), ((int)(((byte)(128)))));
            this.xPosometer_.PassColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(251)))), ((int)(((byte)(96)))));
            this.xPosometer_.RangeMin = 0;
            this.xPosometer_.ShowToolTip = false;
            this.xPosometer_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xPosometer_.ToolTipValueOffset = 0F;
            this.xPosometer_.ToolTipValueScalingFactor = 1F;
            this.xPosometer_.Value = 40;
            this.xPosometer_.Values = ((System.Drawing.PointF)(resources.GetObject("xPosometer_.Values")));
            // 
            // lblY_
            // 
            resources.ApplyResources(this.lblY_, "lblY_");
            this.lblY_.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblY_.Name = "lblY_";
            // 
            // xNumericLcd_
            // 
            resources.ApplyResources(this.xNumericLcd_, "xNumericLcd_");
            this.xNumericLcd_.Name = "xNumericLcd_";
            this.xNumericLcd_.TextAlign = true;
            // 
            // yNumericLcd_
            // 
            resources.ApplyResources(this.yNumericLcd_, "yNumericLcd_");
            this.yNumericLcd_.Name = "yNumericLcd_";
            this.yNumericLcd_.TextAlign = true;
            // 
            // lblSensorName_
            // 
            resources.ApplyResources(this.lblSensorName_, "lblSensorName_");
            this.lblSensorName_.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblSensorName_.Name = "lblSensorName_";
            // 
            // lblLevel_
            // 
            resources.ApplyResources(this.lblLevel_, "lblLevel_");
            this.lblLevel_.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblLevel_.Name = "lblLevel_";
            // 
            // detectorName_
            // 
            resources.ApplyResources(this.detectorName_, "detectorName_");
            this.detectorName_.Detector = null;
            this.detectorName_.Name = "detectorName_";
            // 
            // lblMatch_
            // 
            resources.ApplyResources(this.lblMatch_, "lblMatch_");
            this.lblMatch_.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblMatch_.Name = "lblMatch_";
            // 
            // objectThrLevelBar_
            // 
            this.objectThrLevelBar_.CursorHeight = 14;
            this.objectThrLevelBar_.CursorStyle = Cognex.Windows.Forms.CustomBrightnessLevelBar.CursorStyleValue.Triangle;
            this.objectThrLevelBar_.CursorWidth = 14;
            resources.ApplyResources(this.objectThrLevelBar_, "objectThrLevelBar_");
            this.objectThrLevelBar_.Name = "objectThrLevelBar_";
            this.objectThrLevelBar_.RangeMax = 100;
            this.objectThrLevelBar_.ShowText = false;
            this.objectThrLevelBar_.ShowToolTip = false;
            this.objectThrLevelBar_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.objectThrLevelBar_.ToolTipScale = 1;
            this.objectThrLevelBar_.Value = 0.5D;
            this.objectThrLevelBar_.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnObjectThresholdMouseDown);
            this.objectThrLevelBar_.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnObjectThresholdMouseUp);
            // 
            // autoLabel_
            // 
            resources.ApplyResources(this.autoLabel_, "autoLabel_");
            this.autoLabel_.ForeColor = System.Drawing.Color.Black;
            this.autoLabel_.Name = "autoLabel_";
            // 
            // rbListOfBlobObjectColour_
            // 
            resources.ApplyResources(this.rbListOfBlobObjectColour_, "rbListOfBlobObjectColour_");
            this.tableTop_.SetColumnSpan(this.rbListOfBlobObjectColour_, 3);
            this.rbListOfBlobObjectColour_.Controls.Add(this.rbEither_, 2, 0);
            this.rbListOfBlobObjectColour_.Controls.Add(this.rbLight_, 1, 0);
            this.rbListOfBlobObjectColour_.Controls.Add(this.rbdark_, 0, 0);
            this.rbListOfBlobObjectColour_.Name = "rbListOfBlobObjectColour_";
            // 
            // AreaPositionEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.gbAreaPositionEditor_);
            this.Name = "AreaPositionEditor";
            this.gbAreaPositionEditor_.ResumeLayout(false);
            this.gbAreaPositionEditor_.PerformLayout();
            this.tableTop_.ResumeLayout(false);
            this.tableTop_.PerformLayout();
            this.tblButtons_.ResumeLayout(false);
            this.rbListOfBlobObjectColour_.ResumeLayout(false);
            this.rbListOfBlobObjectColour_.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
