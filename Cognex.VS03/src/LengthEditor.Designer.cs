namespace Cognex.VS03
{
    partial class LengthEditor
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tblTop_;
        private TolerometerLed tolerometer_;
        private Cognex.Windows.Forms.CustomSensitivityBar trackBarSensitivity_;
        private Cognex.Windows.Forms.CustomGroupBox grpLengthEditor_;
        private Cognex.Windows.Forms.CustomComboBox cboEdgeType_;
        private Cognex.Windows.Forms.CustomButton cmdDelete_;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private DetectorName detectorName_;
        private System.Windows.Forms.ToolTip toolTip1;
        private Cognex.Windows.Forms.CustomTableLayoutPanel tblButtonLayout_;
        private Cognex.Windows.Forms.CustomCheckButton chkInvert_;
        private Cognex.Windows.Forms.CustomCheckButton chkIsFixtured_;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Cognex.Windows.Forms.CustomFastNumericLcd paneLength_;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LengthEditor));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmdDelete_ = new Cognex.Windows.Forms.CustomButton();
            this.chkIsFixtured_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.chkInvert_ = new Cognex.Windows.Forms.CustomCheckButton();
            this.grpLengthEditor_ = new Cognex.Windows.Forms.CustomGroupBox();
            this.tblTop_ = new System.Windows.Forms.TableLayoutPanel();
            this.tolerometer_ = new TolerometerLed();
            this.trackBarSensitivity_ = new Cognex.Windows.Forms.CustomSensitivityBar();
            this.tblButtonLayout_ = new Cognex.Windows.Forms.CustomTableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.detectorName_ = new DetectorName();
            this.label2 = new System.Windows.Forms.Label();
            this.cboEdgeType_ = new Cognex.Windows.Forms.CustomComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.paneLength_ = new Cognex.Windows.Forms.CustomFastNumericLcd();
            this.grpLengthEditor_.SuspendLayout();
            this.tblTop_.SuspendLayout();
            this.tblButtonLayout_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cboEdgeType_)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmdDelete_
            // 
            resources.ApplyResources(this.cmdDelete_, "cmdDelete_");
            this.cmdDelete_.Image = Properties.Resources.Delete;
            this.cmdDelete_.Name = "cmdDelete_";
            this.toolTip1.SetToolTip(this.cmdDelete_, resources.GetString("cmdDelete_.ToolTip"));
            this.cmdDelete_.UseVisualStyleBackColor = true;
            this.cmdDelete_.Click += new System.EventHandler(this.OnDeleteClick);
            // 
            // chkIsFixtured_
            // 
            resources.ApplyResources(this.chkIsFixtured_, "chkIsFixtured_");
            this.chkIsFixtured_.Image = Properties.Resources.Fixture;
            this.chkIsFixtured_.Name = "chkIsFixtured_";
            this.toolTip1.SetToolTip(this.chkIsFixtured_, resources.GetString("chkIsFixtured_.ToolTip"));
            this.chkIsFixtured_.UseVisualStyleBackColor = true;
            // 
            // chkInvert_
            // 
            resources.ApplyResources(this.chkInvert_, "chkInvert_");
            this.chkInvert_.Image = Properties.Resources.Invert;
            this.chkInvert_.Name = "chkInvert_";
            this.toolTip1.SetToolTip(this.chkInvert_, resources.GetString("chkInvert_.ToolTip"));
            this.chkInvert_.UseVisualStyleBackColor = true;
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
            this.tblTop_.Controls.Add(this.tolerometer_, 0, 0);
            this.tblTop_.Controls.Add(this.trackBarSensitivity_, 0, 1);
            this.tblTop_.Controls.Add(this.tblButtonLayout_, 6, 0);
            this.tblTop_.Controls.Add(this.label3, 0, 2);
            this.tblTop_.Controls.Add(this.detectorName_, 1, 2);
            this.tblTop_.Controls.Add(this.label2, 2, 2);
            this.tblTop_.Controls.Add(this.cboEdgeType_, 3, 2);
            this.tblTop_.Controls.Add(this.tableLayoutPanel1, 4, 0);
            this.tblTop_.Name = "tblTop_";
            // 
            // tolerometer_
            // 
            this.tblTop_.SetColumnSpan(this.tolerometer_, 4);
            resources.ApplyResources(this.tolerometer_, "tolerometer_");
            this.tolerometer_.Name = "tolerometer_";
            this.tolerometer_.ShowText = true;
            this.tolerometer_.ShowToolTip = false;
            this.tolerometer_.ToolTipValueScalingFactor = 1F;
            // 
            // trackBarSensitivity_
            // 
            resources.ApplyResources(this.trackBarSensitivity_, "trackBarSensitivity_");
            this.trackBarSensitivity_.BarColor = System.Drawing.Color.FromArgb(2, 75, 126);
            this.tblTop_.SetColumnSpan(this.trackBarSensitivity_, 4);
            this.trackBarSensitivity_.MinimumSize = new System.Drawing.Size(0, 47);
            this.trackBarSensitivity_.Name = "trackBarSensitivity_";
            this.trackBarSensitivity_.ShowToolTip = false;
            this.trackBarSensitivity_.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.trackBarSensitivity_.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnSensitivityMouseDown);
            this.trackBarSensitivity_.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnSensitivityMouseUp);
            // 
            // tblButtonLayout_
            // 
            resources.ApplyResources(this.tblButtonLayout_, "tblButtonLayout_");
            this.tblButtonLayout_.Controls.Add(this.cmdDelete_, 0, 3);
            this.tblButtonLayout_.Controls.Add(this.chkInvert_, 0, 0);
            this.tblButtonLayout_.Controls.Add(this.chkIsFixtured_, 0, 1);
            this.tblButtonLayout_.Name = "tblButtonLayout_";
            this.tblTop_.SetRowSpan(this.tblButtonLayout_, 3);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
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
            this.tblTop_.SetColumnSpan(this.cboEdgeType_, 3);
            this.cboEdgeType_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboEdgeType_.FormattingEnabled = true;
            this.cboEdgeType_.Items.AddRange(new object[] {
            resources.GetString("cboEdgeType_.Items"),
            resources.GetString("cboEdgeType_.Items1"),
            resources.GetString("cboEdgeType_.Items2"),
            resources.GetString("cboEdgeType_.Items3")});
            this.cboEdgeType_.Name = "cboEdgeType_";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tblTop_.SetColumnSpan(this.tableLayoutPanel1, 2);
            this.tableLayoutPanel1.Controls.Add(this.paneLength_, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // paneLength_
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.paneLength_, 2);
            resources.ApplyResources(this.paneLength_, "paneLength_");
            this.paneLength_.Name = "paneLength_";
            this.paneLength_.TextAlign = true;
            // 
            // LengthEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.grpLengthEditor_);
            this.Name = "LengthEditor";
            this.grpLengthEditor_.ResumeLayout(false);
            this.grpLengthEditor_.PerformLayout();
            this.tblTop_.ResumeLayout(false);
            this.tblTop_.PerformLayout();
            this.tblButtonLayout_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.cboEdgeType_)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
