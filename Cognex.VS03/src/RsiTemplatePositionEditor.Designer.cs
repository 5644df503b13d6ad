#pragma warning disable 1591

namespace Cognex.VS03 {
    partial class RsiTemplatePositionEditor {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RsiTemplatePositionEditor));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkInvert_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.chkIsFixtured_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.chkTrainable_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.cmdDelete_ = new Cognex.Windows.Forms.CustomButton();
            this.pictureBoxImage_ = new System.Windows.Forms.PictureBox();
            this.chkEnableAngle_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.chkEnableY_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.chkEnableX_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.lcdY_ = new Cognex.Windows.Forms.CustomFastNumericLcd();
            this.customGroupBox1 = new Cognex.Windows.Forms.CustomGroupBox();
            this.tblPatternEditor_ = new System.Windows.Forms.TableLayoutPanel();
            this.psmAngle_ = new Cognex.Windows.Forms.CustomPosometer();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label5 = new System.Windows.Forms.Label();
            this.inlayImage_ = new Cognex.Windows.Forms.CustomInlayPanel();
            this.txtName_ = new Cognex.VS03.DetectorName();
            this.ledPassFail_ = new Cognex.Windows.Forms.RealisticLed();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.numRMin_ = new Cognex.Windows.Forms.CustomNumericUpDown();
            this.numRMax_ = new Cognex.Windows.Forms.CustomNumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.lcdX_ = new Cognex.Windows.Forms.CustomFastNumericLcd();
            this.lcdAngle_ = new Cognex.Windows.Forms.CustomFastNumericLcd();
            this.thrM_ = new Cognex.Windows.Forms.CustomThreshometer();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.psmX_ = new Cognex.Windows.Forms.CustomPosometer();
            this.psmY_ = new Cognex.Windows.Forms.CustomPosometer();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage_)).BeginInit();
            this.customGroupBox1.SuspendLayout();
            this.tblPatternEditor_.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.inlayImage_.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRMin_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRMax_)).BeginInit();
            this.SuspendLayout();
            // 
            // chkInvert_
            // 
            resources.ApplyResources(this.chkInvert_, "chkInvert_");
            this.chkInvert_.Image = global::Cognex.VS03.Properties.Resources.Invert;
            this.chkInvert_.MinimumSize = new System.Drawing.Size(29, 29);
            this.chkInvert_.Name = "chkInvert_";
            this.toolTip1.SetToolTip(this.chkInvert_, resources.GetString("chkInvert_.ToolTip"));
            this.chkInvert_.UseVisualStyleBackColor = true;
            // 
            // chkIsFixtured_
            // 
            resources.ApplyResources(this.chkIsFixtured_, "chkIsFixtured_");
            this.chkIsFixtured_.Image = global::Cognex.VS03.Properties.Resources.Fixture;
            this.chkIsFixtured_.MinimumSize = new System.Drawing.Size(29, 29);
            this.chkIsFixtured_.Name = "chkIsFixtured_";
            this.toolTip1.SetToolTip(this.chkIsFixtured_, resources.GetString("chkIsFixtured_.ToolTip"));
            this.chkIsFixtured_.UseVisualStyleBackColor = true;
            // 
            // chkTrainable_
            // 
            resources.ApplyResources(this.chkTrainable_, "chkTrainable_");
            this.chkTrainable_.Image = global::Cognex.VS03.Properties.Resources.ExternalRetrain;
            this.chkTrainable_.MinimumSize = new System.Drawing.Size(29, 29);
            this.chkTrainable_.Name = "chkTrainable_";
            this.toolTip1.SetToolTip(this.chkTrainable_, resources.GetString("chkTrainable_.ToolTip"));
            this.chkTrainable_.UseVisualStyleBackColor = true;
            // 
            // cmdDelete_
            // 
            resources.ApplyResources(this.cmdDelete_, "cmdDelete_");
            this.cmdDelete_.Image = global::Cognex.VS03.Properties.Resources.Delete;
            this.cmdDelete_.MinimumSize = new System.Drawing.Size(29, 29);
            this.cmdDelete_.Name = "cmdDelete_";
            this.toolTip1.SetToolTip(this.cmdDelete_, resources.GetString("cmdDelete_.ToolTip"));
            this.cmdDelete_.UseVisualStyleBackColor = true;
            // 
            // pictureBoxImage_
            // 
            resources.ApplyResources(this.pictureBoxImage_, "pictureBoxImage_");
            this.pictureBoxImage_.Name = "pictureBoxImage_";
            this.pictureBoxImage_.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxImage_, resources.GetString("pictureBoxImage_.ToolTip"));
            // 
            // chkEnableAngle_
            // 
            this.chkEnableAngle_.Checked = true;
            this.chkEnableAngle_.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkEnableAngle_, "chkEnableAngle_");
            this.chkEnableAngle_.Name = "chkEnableAngle_";
            this.toolTip1.SetToolTip(this.chkEnableAngle_, resources.GetString("chkEnableAngle_.ToolTip"));
            this.chkEnableAngle_.UseVisualStyleBackColor = true;
            // 
            // chkEnableY_
            // 
            this.chkEnableY_.Checked = true;
            this.chkEnableY_.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkEnableY_, "chkEnableY_");
            this.chkEnableY_.Name = "chkEnableY_";
            this.toolTip1.SetToolTip(this.chkEnableY_, resources.GetString("chkEnableY_.ToolTip"));
            this.chkEnableY_.UseVisualStyleBackColor = true;
            // 
            // chkEnableX_
            // 
            this.chkEnableX_.Checked = true;
            this.chkEnableX_.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.chkEnableX_, "chkEnableX_");
            this.chkEnableX_.Name = "chkEnableX_";
            this.toolTip1.SetToolTip(this.chkEnableX_, resources.GetString("chkEnableX_.ToolTip"));
            this.chkEnableX_.UseVisualStyleBackColor = true;
            // 
            // lcdY_
            // 
            resources.ApplyResources(this.lcdY_, "lcdY_");
            this.lcdY_.Name = "lcdY_";
            this.lcdY_.TextAlign = true;
            this.toolTip1.SetToolTip(this.lcdY_, resources.GetString("lcdY_.ToolTip"));
            // 
            // customGroupBox1
            // 
            this.customGroupBox1.Controls.Add(this.tblPatternEditor_);
            resources.ApplyResources(this.customGroupBox1, "customGroupBox1");
            this.customGroupBox1.Name = "customGroupBox1";
            this.customGroupBox1.TabStop = false;
            // 
            // tblPatternEditor_
            // 
            resources.ApplyResources(this.tblPatternEditor_, "tblPatternEditor_");
            this.tblPatternEditor_.Controls.Add(this.psmAngle_, 1, 2);
            this.tblPatternEditor_.Controls.Add(this.tableLayoutPanel2, 7, 0);
            this.tblPatternEditor_.Controls.Add(this.label5, 0, 5);
            this.tblPatternEditor_.Controls.Add(this.inlayImage_, 2, 4);
            this.tblPatternEditor_.Controls.Add(this.txtName_, 1, 5);
            this.tblPatternEditor_.Controls.Add(this.ledPassFail_, 6, 0);
            this.tblPatternEditor_.Controls.Add(this.tableLayoutPanel1, 1, 4);
            this.tblPatternEditor_.Controls.Add(this.label6, 0, 4);
            this.tblPatternEditor_.Controls.Add(this.chkEnableAngle_, 4, 2);
            this.tblPatternEditor_.Controls.Add(this.chkEnableY_, 4, 1);
            this.tblPatternEditor_.Controls.Add(this.chkEnableX_, 4, 0);
            this.tblPatternEditor_.Controls.Add(this.lcdX_, 5, 0);
            this.tblPatternEditor_.Controls.Add(this.lcdY_, 5, 1);
            this.tblPatternEditor_.Controls.Add(this.lcdAngle_, 5, 2);
            this.tblPatternEditor_.Controls.Add(this.thrM_, 1, 3);
            this.tblPatternEditor_.Controls.Add(this.label3, 0, 0);
            this.tblPatternEditor_.Controls.Add(this.label1, 0, 1);
            this.tblPatternEditor_.Controls.Add(this.label2, 0, 2);
            this.tblPatternEditor_.Controls.Add(this.label4, 0, 3);
            this.tblPatternEditor_.Controls.Add(this.psmX_, 1, 0);
            this.tblPatternEditor_.Controls.Add(this.psmY_, 1, 1);
            this.tblPatternEditor_.Name = "tblPatternEditor_";
            this.tblPatternEditor_.SetColumnSpan(this.psmAngle_, 3);
            this.psmAngle_.CursorHeight = 12;
            this.psmAngle_.CursorStyle = Cognex.Windows.Forms.CustomPosometer.CursorStyleValue.LeftArrow;
            this.psmAngle_.CursorWidth = 12;
            resources.ApplyResources(this.psmAngle_, "psmAngle_");
            this.psmAngle_.FailColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(17)))), ((int)(((byte)(23)))));
            this.psmAngle_.FillCenter = true;
            this.psmAngle_.MaxCursorValue = 45F;
            this.psmAngle_.MinCursorValue = 0F;
            this.psmAngle_.Name = "psmAngle_";
            this.psmAngle_.NeutralColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(100)))), ((int)(((byte)(118)))), ((int)(((byte)(128)))));
            this.psmAngle_.PassColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(251)))), ((int)(((byte)(96)))));
            this.psmAngle_.RangeMax = 180F;
            this.psmAngle_.RangeMin = -180F;
            this.psmAngle_.ShowToolTip = false;
            this.psmAngle_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.psmAngle_.ToolTipValueOffset = 0F;
            this.psmAngle_.ToolTipValueScalingFactor = 1F;
            this.psmAngle_.Value = 40F;
            this.psmAngle_.Values = ((System.Drawing.PointF)(resources.GetObject("psmAngle_.Values")));
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.chkInvert_, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.chkIsFixtured_, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.chkTrainable_, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.cmdDelete_, 0, 3);
            this.tableLayoutPanel2.MinimumSize = new System.Drawing.Size(29, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tblPatternEditor_.SetRowSpan(this.tableLayoutPanel2, 6);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // inlayImage_
            // 
            resources.ApplyResources(this.inlayImage_, "inlayImage_");
            this.tblPatternEditor_.SetColumnSpan(this.inlayImage_, 4);
            this.inlayImage_.Controls.Add(this.pictureBoxImage_);
            this.inlayImage_.Name = "inlayImage_";
            this.tblPatternEditor_.SetRowSpan(this.inlayImage_, 2);
            // 
            // txtName_
            // 
            this.txtName_.Detector = null;
            resources.ApplyResources(this.txtName_, "txtName_");
            this.txtName_.Name = "txtName_";
            // 
            // ledPassFail_
            // 
            resources.ApplyResources(this.ledPassFail_, "ledPassFail_");
            this.ledPassFail_.Name = "ledPassFail_";
            this.tblPatternEditor_.SetRowSpan(this.ledPassFail_, 3);
            this.ledPassFail_.ToolTipText = null;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.numRMin_, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.numRMax_, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // numRMin_
            // 
            resources.ApplyResources(this.numRMin_, "numRMin_");
            this.numRMin_.Increment = 1D;
            this.numRMin_.Maximum = 180D;
            this.numRMin_.Minimum = -180D;
            this.numRMin_.Name = "numRMin_";
            this.numRMin_.ValidationMessageBox = true;
            this.numRMin_.Value = 0D;
            // 
            // numRMax_
            // 
            resources.ApplyResources(this.numRMax_, "numRMax_");
            this.numRMax_.Increment = 1D;
            this.numRMax_.Maximum = 180D;
            this.numRMax_.Minimum = -180D;
            this.numRMax_.Name = "numRMax_";
            this.numRMax_.ValidationMessageBox = true;
            this.numRMax_.Value = 0D;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // lcdX_
            // 
            resources.ApplyResources(this.lcdX_, "lcdX_");
            this.lcdX_.Name = "lcdX_";
            this.lcdX_.TextAlign = true;
            // 
            // lcdAngle_
            // 
            resources.ApplyResources(this.lcdAngle_, "lcdAngle_");
            this.lcdAngle_.Name = "lcdAngle_";
            this.lcdAngle_.TextAlign = true;
            // 
            // thrM_
            // 
            this.tblPatternEditor_.SetColumnSpan(this.thrM_, 3);
            this.thrM_.CursorHeight = 13;
            this.thrM_.CursorStyle = Cognex.Windows.Forms.CustomThreshometer.CursorStyleValue.Diamond;
            this.thrM_.CursorWidth = 13;
            resources.ApplyResources(this.thrM_, "thrM_");
            this.thrM_.HighColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(251)))), ((int)(((byte)(96)))));
            this.thrM_.LowColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(17)))), ((int)(((byte)(23)))));
            this.thrM_.Name = "thrM_";
            this.thrM_.ShowText = false;
            this.thrM_.ShowToolTip = false;
            this.thrM_.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // psmX_
            // 
            this.tblPatternEditor_.SetColumnSpan(this.psmX_, 3);
            this.psmX_.CursorHeight = 12;
            this.psmX_.CursorStyle = Cognex.Windows.Forms.CustomPosometer.CursorStyleValue.LeftArrow;
            this.psmX_.CursorWidth = 12;
            resources.ApplyResources(this.psmX_, "psmX_");
            this.psmX_.FailColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(17)))), ((int)(((byte)(23)))));
            this.psmX_.FillCenter = true;
            this.psmX_.MaxCursorValue = 95F;
            this.psmX_.MinCursorValue = 5F;
            this.psmX_.Name = "psmX_";
            this.psmX_.NeutralColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(100)))), ((int)(((byte)(118)))), ((int)(((byte)(128)))));
            this.psmX_.PassColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(251)))), ((int)(((byte)(96)))));
            this.psmX_.RangeMin = 0F;
            this.psmX_.ShowToolTip = false;
            this.psmX_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.psmX_.ToolTipValueOffset = 0F;
            this.psmX_.ToolTipValueScalingFactor = 1F;
            this.psmX_.Value = 40F;
            this.psmX_.Values = ((System.Drawing.PointF)(resources.GetObject("psmX_.Values")));
            // 
            // psmY_
            // 
            this.tblPatternEditor_.SetColumnSpan(this.psmY_, 3);
            this.psmY_.CursorHeight = 12;
            this.psmY_.CursorStyle = Cognex.Windows.Forms.CustomPosometer.CursorStyleValue.LeftArrow;
            this.psmY_.CursorWidth = 12;
            resources.ApplyResources(this.psmY_, "psmY_");
            this.psmY_.FailColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(17)))), ((int)(((byte)(23)))));
            this.psmY_.FillCenter = true;
            this.psmY_.MaxCursorValue = 95F;
            this.psmY_.MinCursorValue = 5F;
            this.psmY_.Name = "psmY_";
            this.psmY_.NeutralColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(100)))), ((int)(((byte)(118)))), ((int)(((byte)(128)))));
            this.psmY_.PassColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(251)))), ((int)(((byte)(96)))));
            this.psmY_.RangeMin = 0F;
            this.psmY_.ShowToolTip = false;
            this.psmY_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.psmY_.ToolTipValueOffset = 0F;
            this.psmY_.ToolTipValueScalingFactor = 1F;
            this.psmY_.Value = 40F;
            this.psmY_.Values = ((System.Drawing.PointF)(resources.GetObject("psmY_.Values")));
            // 
            // RsiTemplatePositionEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.customGroupBox1);
            this.Name = "RsiTemplatePositionEditor";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxImage_)).EndInit();
            this.customGroupBox1.ResumeLayout(false);
            this.customGroupBox1.PerformLayout();
            this.tblPatternEditor_.ResumeLayout(false);
            this.tblPatternEditor_.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.inlayImage_.ResumeLayout(false);
            this.inlayImage_.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRMin_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numRMax_)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

		private Cognex.Windows.Forms.BindingController bc_ = new Cognex.Windows.Forms.BindingController();
		private Cognex.Windows.Forms.CustomInlayPanel inlayImage_;
		private System.Windows.Forms.PictureBox pictureBoxImage_;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.TableLayoutPanel tblPatternEditor_;
		private System.Windows.Forms.Label label5;
		private Cognex.VS03.DetectorName txtName_;
		private Cognex.Windows.Forms.CustomGroupBox customGroupBox1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private Cognex.Windows.Forms.CustomThreshometer thrM_;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private Cognex.Windows.Forms.CustomCheckButton chkInvert_;
		private Cognex.Windows.Forms.CustomCheckButton chkIsFixtured_;
		private Cognex.Windows.Forms.CustomCheckButton chkTrainable_;
		private Cognex.Windows.Forms.CustomButton cmdDelete_;
		private Cognex.Windows.Forms.CustomPosometer psmX_;
		private Cognex.Windows.Forms.RealisticLed ledPassFail_;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private Cognex.Windows.Forms.CustomPosometer psmY_;
		private Cognex.Windows.Forms.CustomPosometer psmAngle_;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private Cognex.Windows.Forms.CustomNumericUpDown numRMin_;
		private Cognex.Windows.Forms.CustomNumericUpDown numRMax_;
		private System.Windows.Forms.Label label6;
		private Cognex.Windows.Forms.CustomCheckButton chkEnableX_;
		private Cognex.Windows.Forms.CustomCheckButton chkEnableAngle_;
		private Cognex.Windows.Forms.CustomCheckButton chkEnableY_;
		private Cognex.Windows.Forms.CustomFastNumericLcd lcdX_;
		private Cognex.Windows.Forms.CustomFastNumericLcd lcdY_;
		private Cognex.Windows.Forms.CustomFastNumericLcd lcdAngle_;
	}
}

#pragma warning restore 1591
