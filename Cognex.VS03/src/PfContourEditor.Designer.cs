namespace Cognex.VS03 {
    partial class PfContourEditor {
        private System.ComponentModel.IContainer components;
        private Cognex.Windows.Forms.CustomInlayPanel inlayImage_;
        private System.Windows.Forms.PictureBox pictureBoxImage_;
        private System.Windows.Forms.TableLayoutPanel tblPatternEditor_;
        private System.Windows.Forms.Label lblSensorName_;
        private DetectorName txtName_;
        private Cognex.Windows.Forms.CustomGroupBox contourSensorGroupBox_;
        private System.Windows.Forms.TableLayoutPanel tblAngleRange_;
        private Cognex.Windows.Forms.CustomNumericUpDown numRMin_;
        private Cognex.Windows.Forms.CustomNumericUpDown numRMax_;
        private System.Windows.Forms.Label lblAngleRange_;
        private Cognex.Windows.Forms.CustomCheckButton chkTrainable_;
        private Cognex.Windows.Forms.CustomCheckButton chkInvert_;
        private ThermometerLed thermometer_;
        private Cognex.Windows.Forms.CustomButton cmdDelete_;
        private Cognex.Windows.Forms.CustomCheckButton chkIsFixtured_;
        private System.Windows.Forms.TableLayoutPanel tblStdButtons_;
        private System.Windows.Forms.ToolTip toolTip_;
        private Cognex.Windows.Forms.CustomSensitivityBar csbSensitivity_;

        #region Component Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PfContourEditor));
            this.inlayImage_ = new Cognex.Windows.Forms.CustomInlayPanel();
            this.pictureBoxImage_ = new System.Windows.Forms.PictureBox();
            this.tblAngleRange_ = new System.Windows.Forms.TableLayoutPanel();
            this.numRMin_ = new Cognex.Windows.Forms.CustomNumericUpDown();
            this.numRMax_ = new Cognex.Windows.Forms.CustomNumericUpDown();
            this.tblPatternEditor_ = new System.Windows.Forms.TableLayoutPanel();
            this.lblAngleRange_ = new System.Windows.Forms.Label();
            this.tblStdButtons_ = new System.Windows.Forms.TableLayoutPanel();
            this.chkInvert_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.chkIsFixtured_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.chkTrainable_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.cmdDelete_ = new Cognex.Windows.Forms.CustomButton();
            this.lblSensorName_ = new System.Windows.Forms.Label();
            this.csbSensitivity_ = new Cognex.Windows.Forms.CustomSensitivityBar();
            this.contourSensorGroupBox_ = new Cognex.Windows.Forms.CustomGroupBox();
            this.toolTip_ = new System.Windows.Forms.ToolTip(this.components);
            this.thermometer_ = new ThermometerLed();
            this.txtName_ = new DetectorName();
            this.inlayImage_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage_)).BeginInit();
            this.tblAngleRange_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRMin_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRMax_)).BeginInit();
            this.tblPatternEditor_.SuspendLayout();
            this.tblStdButtons_.SuspendLayout();
            this.contourSensorGroupBox_.SuspendLayout();
            this.SuspendLayout();
            // 
            // inlayImage_
            // 
            resources.ApplyResources(this.inlayImage_, "inlayImage_");
            this.tblPatternEditor_.SetColumnSpan(this.inlayImage_, 2);
            this.inlayImage_.Controls.Add(this.pictureBoxImage_);
            this.inlayImage_.Name = "inlayImage_";
            // 
            // pictureBoxImage_
            // 
            resources.ApplyResources(this.pictureBoxImage_, "pictureBoxImage_");
            this.pictureBoxImage_.Name = "pictureBoxImage_";
            this.pictureBoxImage_.TabStop = false;
            this.toolTip_.SetToolTip(this.pictureBoxImage_, resources.GetString("pictureBoxImage_.ToolTip"));
            // 
            // tblAngleRange_
            // 
            resources.ApplyResources(this.tblAngleRange_, "tblAngleRange_");
            this.tblAngleRange_.Controls.Add(this.numRMin_, 0, 1);
            this.tblAngleRange_.Controls.Add(this.numRMax_, 1, 1);
            this.tblAngleRange_.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.tblAngleRange_.Name = "tblAngleRange_";
            // 
            // numRMin_
            // 
            resources.ApplyResources(this.numRMin_, "numRMin_");
            this.numRMin_.Increment = 1d;
            this.numRMin_.Maximum = 180d;
            this.numRMin_.Minimum = -180d;
            this.numRMin_.Name = "numRMin_";
            this.numRMin_.ValidationMessageBox = true;
            this.numRMin_.Value = 0d;
            // 
            // numRMax_
            // 
            resources.ApplyResources(this.numRMax_, "numRMax_");
            this.numRMax_.Increment = 1d;
            this.numRMax_.Maximum = 180d;
            this.numRMax_.Minimum = -180d;
            this.numRMax_.Name = "numRMax_";
            this.numRMax_.ValidationMessageBox = true;
            this.numRMax_.Value = 0d;
            // 
            // tblPatternEditor_
            // 
            resources.ApplyResources(this.tblPatternEditor_, "tblPatternEditor_");
            this.tblPatternEditor_.Controls.Add(this.thermometer_, 0, 0);
            this.tblPatternEditor_.Controls.Add(this.lblAngleRange_, 2, 2);
            this.tblPatternEditor_.Controls.Add(this.tblStdButtons_, 4, 0);
            this.tblPatternEditor_.Controls.Add(this.lblSensorName_, 0, 2);
            this.tblPatternEditor_.Controls.Add(this.txtName_, 1, 2);
            this.tblPatternEditor_.Controls.Add(this.csbSensitivity_, 0, 1);
            this.tblPatternEditor_.Controls.Add(this.tblAngleRange_, 3, 2);
            this.tblPatternEditor_.Controls.Add(this.inlayImage_, 2, 1);
            this.tblPatternEditor_.Name = "tblPatternEditor_";
            this.toolTip_.SetToolTip(this.tblPatternEditor_, resources.GetString("tblPatternEditor_.ToolTip"));
            // 
            // lblAngleRange_
            // 
            resources.ApplyResources(this.lblAngleRange_, "lblAngleRange_");
            this.lblAngleRange_.Name = "lblAngleRange_";
            // 
            // tblStdButtons_
            // 
            resources.ApplyResources(this.tblStdButtons_, "tblStdButtons_");
            this.tblStdButtons_.Controls.Add(this.chkInvert_, 0, 0);
            this.tblStdButtons_.Controls.Add(this.chkIsFixtured_, 0, 1);
            this.tblStdButtons_.Controls.Add(this.chkTrainable_, 0, 2);
            this.tblStdButtons_.Controls.Add(this.cmdDelete_, 0, 3);
            this.tblStdButtons_.Name = "tblStdButtons_";
            this.tblPatternEditor_.SetRowSpan(this.tblStdButtons_, 3);
            // 
            // chkInvert_
            // 
            resources.ApplyResources(this.chkInvert_, "chkInvert_");
            this.chkInvert_.Image = Properties.Resources.Invert;
            this.chkInvert_.Name = "chkInvert_";
            this.toolTip_.SetToolTip(this.chkInvert_, resources.GetString("chkInvert_.ToolTip"));
            this.chkInvert_.UseVisualStyleBackColor = true;
            // 
            // chkIsFixtured_
            // 
            resources.ApplyResources(this.chkIsFixtured_, "chkIsFixtured_");
            this.chkIsFixtured_.Image = Properties.Resources.Fixture;
            this.chkIsFixtured_.Name = "chkIsFixtured_";
            this.toolTip_.SetToolTip(this.chkIsFixtured_, resources.GetString("chkIsFixtured_.ToolTip"));
            this.chkIsFixtured_.UseVisualStyleBackColor = true;
            // 
            // chkTrainable_
            // 
            resources.ApplyResources(this.chkTrainable_, "chkTrainable_");
            this.chkTrainable_.Image = Properties.Resources.ExternalRetrain;
            this.chkTrainable_.Name = "chkTrainable_";
            this.toolTip_.SetToolTip(this.chkTrainable_, resources.GetString("chkTrainable_.ToolTip"));
            this.chkTrainable_.UseVisualStyleBackColor = true;
            // 
            // cmdDelete_
            // 
            resources.ApplyResources(this.cmdDelete_, "cmdDelete_");
            this.cmdDelete_.Image = Properties.Resources.Delete;
            this.cmdDelete_.Name = "cmdDelete_";
            this.toolTip_.SetToolTip(this.cmdDelete_, resources.GetString("cmdDelete_.ToolTip"));
            this.cmdDelete_.UseVisualStyleBackColor = true;
            // 
            // lblSensorName_
            // 
            resources.ApplyResources(this.lblSensorName_, "lblSensorName_");
            this.lblSensorName_.Name = "lblSensorName_";
            // 
            // csbSensitivity_
            // 
            this.csbSensitivity_.BarColor = System.Drawing.Color.FromArgb(2, 75, 126);
            this.tblPatternEditor_.SetColumnSpan(this.csbSensitivity_, 2);
            this.csbSensitivity_.CursorStyle = Cognex.Windows.Forms.CustomSensitivityBar.CursorStyleValue.Arrow;
            resources.ApplyResources(this.csbSensitivity_, "csbSensitivity_");
            this.csbSensitivity_.Name = "csbSensitivity_";
            this.csbSensitivity_.RangeMin = 1f;
            this.csbSensitivity_.ShowToolTip = true;
            this.csbSensitivity_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.csbSensitivity_.Ticks = 3;
            // 
            // contourSensorGroupBox_
            // 
            this.contourSensorGroupBox_.Controls.Add(this.tblPatternEditor_);
            resources.ApplyResources(this.contourSensorGroupBox_, "contourSensorGroupBox_");
            this.contourSensorGroupBox_.Name = "contourSensorGroupBox_";
            this.contourSensorGroupBox_.TabStop = false;
            // 
            // thermometer_
            // 
            resources.ApplyResources(this.thermometer_, "thermometer_");
            this.tblPatternEditor_.SetColumnSpan(this.thermometer_, 3);
            this.thermometer_.Name = "thermometer_";
            this.thermometer_.ShowToolTip = false;
            // 
            // txtName_
            // 
            resources.ApplyResources(this.txtName_, "txtName_");
            this.txtName_.Detector = null;
            this.txtName_.Name = "txtName_";
            // 
            // PfContourEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.contourSensorGroupBox_);
            this.Name = "PfContourEditor";
            this.inlayImage_.ResumeLayout(false);
            this.inlayImage_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage_)).EndInit();
            this.tblAngleRange_.ResumeLayout(false);
            this.tblAngleRange_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRMin_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRMax_)).EndInit();
            this.tblPatternEditor_.ResumeLayout(false);
            this.tblPatternEditor_.PerformLayout();
            this.tblStdButtons_.ResumeLayout(false);
            this.tblStdButtons_.PerformLayout();
            this.contourSensorGroupBox_.ResumeLayout(false);
            this.contourSensorGroupBox_.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
