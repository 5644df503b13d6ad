using Cognex.Windows.Forms;
namespace Cognex.VS03
{
    partial class EdgeEditor
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Cognex.Windows.Forms.CustomSensitivityBar trackBarSensitivity_;
        private Cognex.Windows.Forms.CustomGroupBox grpLengthEditor_;
        private System.Windows.Forms.ToolTip toolTip_;
        private Cognex.Windows.Forms.CustomTolerometer strengthTolerometer_;
        private Cognex.Windows.Forms.RealisticLed ledPass_;
        private System.Windows.Forms.TableLayoutPanel tblTop_;
        private Cognex.Windows.Forms.CustomTableLayoutPanel customTableLayoutPanel1;
        private Cognex.Windows.Forms.CustomCheckButton cmdInvert_;
        private Cognex.Windows.Forms.CustomCheckButton cmdFixtured_;
        private Cognex.Windows.Forms.CustomButton cmdDelete_;
        private Cognex.Windows.Forms.CustomTableLayoutPanel customTableLayoutPanel2;
        private DetectorName detectorName_;
        private System.Windows.Forms.Label labelAngleRange_;
        private System.Windows.Forms.Label labelSensorName_;
        private RadioButtonListOfEdgePolarity polarityButtonList_;
        private Cognex.Windows.Forms.CustomRadioButton btnLightToDark_;
        private Cognex.Windows.Forms.CustomRadioButton btnDarkToLight_;
        private Cognex.Windows.Forms.CustomRadioButton btnEitherPolarity_;
        private Cognex.Windows.Forms.CustomCheckButton cmdAllowRotation_;
        private Cognex.Windows.Forms.CustomComboBox cboAngleRange_;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EdgeEditor));
            this.toolTip_ = new System.Windows.Forms.ToolTip(this.components);
            this.cmdInvert_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.cmdFixtured_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.cmdDelete_ = new Cognex.Windows.Forms.CustomButton();
            this.btnLightToDark_ = new Cognex.Windows.Forms.CustomRadioButton();
            this.btnDarkToLight_ = new Cognex.Windows.Forms.CustomRadioButton();
            this.btnEitherPolarity_ = new Cognex.Windows.Forms.CustomRadioButton();
            this.cmdAllowRotation_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.grpLengthEditor_ = new Cognex.Windows.Forms.CustomGroupBox();
            this.tblTop_ = new System.Windows.Forms.TableLayoutPanel();
            this.trackBarSensitivity_ = new Cognex.Windows.Forms.CustomSensitivityBar();
            this.strengthTolerometer_ = new Cognex.Windows.Forms.CustomTolerometer();
            this.ledPass_ = new Cognex.Windows.Forms.RealisticLed();
            this.customTableLayoutPanel1 = new Cognex.Windows.Forms.CustomTableLayoutPanel();
            this.customTableLayoutPanel2 = new Cognex.Windows.Forms.CustomTableLayoutPanel();
            this.detectorName_ = new Cognex.VS03.DetectorName();
            this.labelAngleRange_ = new System.Windows.Forms.Label();
            this.labelSensorName_ = new System.Windows.Forms.Label();
            this.polarityButtonList_ = new Cognex.VS03.RadioButtonListOfEdgePolarity();
            this.cboAngleRange_ = new Cognex.Windows.Forms.CustomComboBox();
            this.grpLengthEditor_.SuspendLayout();
            this.tblTop_.SuspendLayout();
            this.customTableLayoutPanel1.SuspendLayout();
            this.customTableLayoutPanel2.SuspendLayout();
            this.polarityButtonList_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboAngleRange_)).BeginInit();
            this.SuspendLayout();
            // 
            // cmdInvert_
            // 
            resources.ApplyResources(this.cmdInvert_, "cmdInvert_");
            this.cmdInvert_.Image = global::Cognex.VS03.Properties.Resources.Invert;
            this.cmdInvert_.MinimumSize = new System.Drawing.Size(0, 29);
            this.cmdInvert_.Name = "cmdInvert_";
            this.toolTip_.SetToolTip(this.cmdInvert_, resources.GetString("cmdInvert_.ToolTip"));
            this.cmdInvert_.UseVisualStyleBackColor = true;
            this.cmdInvert_.CheckedChanged += new System.EventHandler(this.OnInvertChanged);
            // 
            // cmdFixtured_
            // 
            resources.ApplyResources(this.cmdFixtured_, "cmdFixtured_");
            this.cmdFixtured_.Image = global::Cognex.VS03.Properties.Resources.Fixture;
            this.cmdFixtured_.MinimumSize = new System.Drawing.Size(0, 29);
            this.cmdFixtured_.Name = "cmdFixtured_";
            this.toolTip_.SetToolTip(this.cmdFixtured_, resources.GetString("cmdFixtured_.ToolTip"));
            this.cmdFixtured_.UseVisualStyleBackColor = true;
            // 
            // cmdDelete_
            // 
            resources.ApplyResources(this.cmdDelete_, "cmdDelete_");
            this.cmdDelete_.Image = global::Cognex.VS03.Properties.Resources.Delete;
            this.cmdDelete_.MinimumSize = new System.Drawing.Size(0, 29);
            this.cmdDelete_.Name = "cmdDelete_";
            this.toolTip_.SetToolTip(this.cmdDelete_, resources.GetString("cmdDelete_.ToolTip"));
            this.cmdDelete_.UseVisualStyleBackColor = true;
            this.cmdDelete_.Click += new System.EventHandler(this.OnDeleteClick);
            // 
            // btnLightToDark_
            // 
            this.polarityButtonList_.SetAssociatedValue(this.btnLightToDark_, Cognex.VS03Shared.EdgePolarity.White2Black);
            this.btnLightToDark_.AutoCheck = false;
            this.btnLightToDark_.Image = global::Cognex.VS03.Properties.Resources.LightToDark;
            resources.ApplyResources(this.btnLightToDark_, "btnLightToDark_");
            this.btnLightToDark_.Name = "btnLightToDark_";
            this.btnLightToDark_.TabStop = true;
            this.toolTip_.SetToolTip(this.btnLightToDark_, resources.GetString("btnLightToDark_.ToolTip"));
            this.btnLightToDark_.UseVisualStyleBackColor = true;
            // 
            // btnDarkToLight_
            // 
            this.polarityButtonList_.SetAssociatedValue(this.btnDarkToLight_, Cognex.VS03Shared.EdgePolarity.Black2White);
            this.btnDarkToLight_.AutoCheck = false;
            this.btnDarkToLight_.Image = global::Cognex.VS03.Properties.Resources.DarkToLight;
            resources.ApplyResources(this.btnDarkToLight_, "btnDarkToLight_");
            this.btnDarkToLight_.Name = "btnDarkToLight_";
            this.btnDarkToLight_.TabStop = true;
            this.toolTip_.SetToolTip(this.btnDarkToLight_, resources.GetString("btnDarkToLight_.ToolTip"));
            this.btnDarkToLight_.UseVisualStyleBackColor = true;
            // 
            // btnEitherPolarity_
            // 
            this.polarityButtonList_.SetAssociatedValue(this.btnEitherPolarity_, Cognex.VS03Shared.EdgePolarity.Either);
            this.btnEitherPolarity_.AutoCheck = false;
            this.btnEitherPolarity_.Image = global::Cognex.VS03.Properties.Resources.PolarityEither;
            resources.ApplyResources(this.btnEitherPolarity_, "btnEitherPolarity_");
            this.btnEitherPolarity_.Name = "btnEitherPolarity_";
            this.btnEitherPolarity_.TabStop = true;
            this.toolTip_.SetToolTip(this.btnEitherPolarity_, resources.GetString("btnEitherPolarity_.ToolTip"));
            this.btnEitherPolarity_.UseVisualStyleBackColor = true;
            // 
            // cmdAllowRotation_
            // 
            this.cmdAllowRotation_.Image = global::Cognex.VS03.Properties.Resources.measrot1;
            resources.ApplyResources(this.cmdAllowRotation_, "cmdAllowRotation_");
            this.cmdAllowRotation_.Name = "cmdAllowRotation_";
            this.toolTip_.SetToolTip(this.cmdAllowRotation_, resources.GetString("cmdAllowRotation_.ToolTip"));
            this.cmdAllowRotation_.UseVisualStyleBackColor = true;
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
            this.tblTop_.Controls.Add(this.trackBarSensitivity_, 0, 1);
            this.tblTop_.Controls.Add(this.strengthTolerometer_, 0, 0);
            this.tblTop_.Controls.Add(this.ledPass_, 1, 0);
            this.tblTop_.Controls.Add(this.customTableLayoutPanel1, 3, 0);
            this.tblTop_.Controls.Add(this.customTableLayoutPanel2, 0, 2);
            this.tblTop_.Name = "tblTop_";
            // 
            // trackBarSensitivity_
            // 
            resources.ApplyResources(this.trackBarSensitivity_, "trackBarSensitivity_");
            this.trackBarSensitivity_.BarColor = System.Drawing.Color.FromArgb(((int)(((byte)(2)))), ((int)(((byte)(75)))), ((int)(((byte)(126)))));
            this.tblTop_.SetColumnSpan(this.trackBarSensitivity_, 2);
            this.trackBarSensitivity_.Name = "trackBarSensitivity_";
            this.trackBarSensitivity_.ShowToolTip = false;
            this.trackBarSensitivity_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.trackBarSensitivity_.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnSensitivityMouseDown);
            this.trackBarSensitivity_.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnSensitivityMouseUp);
            // 
            // strengthTolerometer_
            // 
            resources.ApplyResources(this.strengthTolerometer_, "strengthTolerometer_");
            this.strengthTolerometer_.HighColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(251)))), ((int)(((byte)(96)))));
            this.strengthTolerometer_.LowColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(17)))), ((int)(((byte)(23)))));
            this.strengthTolerometer_.MaxCursorValue = 90F;
            this.strengthTolerometer_.MinCursorValue = 10F;
            this.strengthTolerometer_.Name = "strengthTolerometer_";
            this.strengthTolerometer_.RangeMin = 0F;
            this.strengthTolerometer_.ShowToolTip = false;
            this.strengthTolerometer_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.strengthTolerometer_.ToolTipValueOffset = 0F;
            this.strengthTolerometer_.ToolTipValueScalingFactor = 1F;
            // 
            // ledPass_
            // 
            resources.ApplyResources(this.ledPass_, "ledPass_");
            this.ledPass_.Name = "ledPass_";
            this.ledPass_.ToolTipText = null;
            // 
            // customTableLayoutPanel1
            // 
            resources.ApplyResources(this.customTableLayoutPanel1, "customTableLayoutPanel1");
            this.customTableLayoutPanel1.Controls.Add(this.cmdInvert_, 0, 0);
            this.customTableLayoutPanel1.Controls.Add(this.cmdFixtured_, 0, 2);
            this.customTableLayoutPanel1.Controls.Add(this.cmdDelete_, 0, 6);
            this.customTableLayoutPanel1.Controls.Add(this.cmdAllowRotation_, 0, 4);
            this.customTableLayoutPanel1.Name = "customTableLayoutPanel1";
            this.tblTop_.SetRowSpan(this.customTableLayoutPanel1, 3);
            // 
            // customTableLayoutPanel2
            // 
            resources.ApplyResources(this.customTableLayoutPanel2, "customTableLayoutPanel2");
            this.tblTop_.SetColumnSpan(this.customTableLayoutPanel2, 3);
            this.customTableLayoutPanel2.Controls.Add(this.detectorName_, 1, 0);
            this.customTableLayoutPanel2.Controls.Add(this.labelAngleRange_, 5, 0);
            this.customTableLayoutPanel2.Controls.Add(this.labelSensorName_, 0, 0);
            this.customTableLayoutPanel2.Controls.Add(this.polarityButtonList_, 3, 0);
            this.customTableLayoutPanel2.Controls.Add(this.cboAngleRange_, 6, 0);
            this.customTableLayoutPanel2.Name = "customTableLayoutPanel2";
            // 
            // detectorName_
            // 
            resources.ApplyResources(this.detectorName_, "detectorName_");
            this.detectorName_.Detector = null;
            this.detectorName_.Name = "detectorName_";
            this.detectorName_.Leave += new System.EventHandler(this.OnDetectorNameLeave);
            // 
            // labelAngleRange_
            // 
            resources.ApplyResources(this.labelAngleRange_, "labelAngleRange_");
            this.labelAngleRange_.Name = "labelAngleRange_";
            // 
            // labelSensorName_
            // 
            resources.ApplyResources(this.labelSensorName_, "labelSensorName_");
            this.labelSensorName_.Name = "labelSensorName_";
            // 
            // polarityButtonList_
            // 
            resources.ApplyResources(this.polarityButtonList_, "polarityButtonList_");
            this.polarityButtonList_.Controls.Add(this.btnLightToDark_, 0, 0);
            this.polarityButtonList_.Controls.Add(this.btnDarkToLight_, 1, 0);
            this.polarityButtonList_.Controls.Add(this.btnEitherPolarity_, 2, 0);
            this.polarityButtonList_.Name = "polarityButtonList_";
            // 
            // cboAngleRange_
            // 
            resources.ApplyResources(this.cboAngleRange_, "cboAngleRange_");
            this.cboAngleRange_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAngleRange_.FormattingEnabled = true;
            this.cboAngleRange_.Items.AddRange(new object[] {
            resources.GetString("cboAngleRange_.Items"),
            resources.GetString("cboAngleRange_.Items1"),
            resources.GetString("cboAngleRange_.Items2"),
            resources.GetString("cboAngleRange_.Items3")});
            this.cboAngleRange_.Name = "cboAngleRange_";
            // 
            // EdgeEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.grpLengthEditor_);
            this.Name = "EdgeEditor";
            this.grpLengthEditor_.ResumeLayout(false);
            this.tblTop_.ResumeLayout(false);
            this.tblTop_.PerformLayout();
            this.customTableLayoutPanel1.ResumeLayout(false);
            this.customTableLayoutPanel2.ResumeLayout(false);
            this.customTableLayoutPanel2.PerformLayout();
            this.polarityButtonList_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboAngleRange_)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
