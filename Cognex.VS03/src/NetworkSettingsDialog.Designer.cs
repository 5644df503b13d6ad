using Cognex.Utilities;
using Cognex.Windows.Forms;

namespace Cognex.VS03
{
    partial class NetworkSettingsDialog : FormBase
    {
        private object listenesHostsLock_ = new object();

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkSettingsDialog));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.customPanel1 = new Cognex.Windows.Forms.CustomPanel();
            this.tlpOuterMain_ = new System.Windows.Forms.TableLayoutPanel();
            this.tlpSettings_ = new System.Windows.Forms.TableLayoutPanel();
            this.rdoAutoSettings_ = new System.Windows.Forms.RadioButton();
            this.rdoCustomSettings_ = new System.Windows.Forms.RadioButton();
            this.grbCustomSettings_ = new Cognex.Windows.Forms.CustomGroupBox();
            this.tlpCustomSettings_ = new System.Windows.Forms.TableLayoutPanel();
            this.ipaDNS_ = new Cognex.Windows.Forms.IPAddressControl();
            this.lblDNS_ = new Cognex.Windows.Forms.CustomLabel();
            this.lblIPAddress_ = new System.Windows.Forms.Label();
            this.ipaAddress_ = new Cognex.Windows.Forms.IPAddressControl();
            this.ipaSubnetMask_ = new Cognex.Windows.Forms.IPAddressControl();
            this.ipaGateway_ = new Cognex.Windows.Forms.IPAddressControl();
            this.lblSubnetMask_ = new Cognex.Windows.Forms.CustomLabel();
            this.lblGateway_ = new Cognex.Windows.Forms.CustomLabel();
            this.lblDomain_ = new Cognex.Windows.Forms.CustomLabel();
            this.txtDomain_ = new System.Windows.Forms.TextBox();
            this.grdCheckers_ = new System.Windows.Forms.DataGridView();
            this.Checker = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMac = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colIP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.cmdRefresh_ = new Cognex.Windows.Forms.CustomButton();
            this.cmdAddChecker_ = new Cognex.Windows.Forms.CustomButton();
            this.cmdApply_ = new Cognex.Windows.Forms.CustomButton();
            this.tmrRefresh = new System.Windows.Forms.Timer(this.components);
            this.customPanel1.SuspendLayout();
            this.tlpOuterMain_.SuspendLayout();
            this.tlpSettings_.SuspendLayout();
            this.grbCustomSettings_.SuspendLayout();
            this.tlpCustomSettings_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCheckers_)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // customPanel1
            // 
            resources.ApplyResources(this.customPanel1, "customPanel1");
            this.customPanel1.BackgroundImage = global::Cognex.VS03.Properties.Resources.DiamondPlate;
            this.customPanel1.Controls.Add(this.tlpOuterMain_);
            this.customPanel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.customPanel1.InsetDepth = 0;
            this.customPanel1.Name = "customPanel1";
            // 
            // tlpOuterMain_
            // 
            resources.ApplyResources(this.tlpOuterMain_, "tlpOuterMain_");
            this.tlpOuterMain_.Controls.Add(this.tlpSettings_, 1, 0);
            this.tlpOuterMain_.Controls.Add(this.grdCheckers_, 0, 0);
            this.tlpOuterMain_.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tlpOuterMain_.Controls.Add(this.cmdApply_, 1, 1);
            this.tlpOuterMain_.Name = "tlpOuterMain_";
            // 
            // tlpSettings_
            // 
            resources.ApplyResources(this.tlpSettings_, "tlpSettings_");
            this.tlpSettings_.Controls.Add(this.rdoAutoSettings_, 0, 0);
            this.tlpSettings_.Controls.Add(this.rdoCustomSettings_, 0, 1);
            this.tlpSettings_.Controls.Add(this.grbCustomSettings_, 0, 2);
            this.tlpSettings_.Name = "tlpSettings_";
            // 
            // rdoAutoSettings_
            // 
            resources.ApplyResources(this.rdoAutoSettings_, "rdoAutoSettings_");
            this.rdoAutoSettings_.Checked = true;
            this.rdoAutoSettings_.Name = "rdoAutoSettings_";
            this.rdoAutoSettings_.TabStop = true;
            this.rdoAutoSettings_.UseVisualStyleBackColor = true;
            // 
            // rdoCustomSettings_
            // 
            resources.ApplyResources(this.rdoCustomSettings_, "rdoCustomSettings_");
            this.rdoCustomSettings_.Name = "rdoCustomSettings_";
            this.rdoCustomSettings_.UseVisualStyleBackColor = true;
            // 
            // grbCustomSettings_
            // 
            resources.ApplyResources(this.grbCustomSettings_, "grbCustomSettings_");
            this.grbCustomSettings_.Controls.Add(this.tlpCustomSettings_);
            this.grbCustomSettings_.Name = "grbCustomSettings_";
            this.grbCustomSettings_.TabStop = false;
            // 
            // tlpCustomSettings_
            // 
            resources.ApplyResources(this.tlpCustomSettings_, "tlpCustomSettings_");
            this.tlpCustomSettings_.Controls.Add(this.ipaDNS_, 1, 3);
            this.tlpCustomSettings_.Controls.Add(this.lblDNS_, 0, 3);
            this.tlpCustomSettings_.Controls.Add(this.lblIPAddress_, 0, 0);
            this.tlpCustomSettings_.Controls.Add(this.ipaAddress_, 1, 0);
            this.tlpCustomSettings_.Controls.Add(this.ipaSubnetMask_, 1, 1);
            this.tlpCustomSettings_.Controls.Add(this.ipaGateway_, 1, 2);
            this.tlpCustomSettings_.Controls.Add(this.lblSubnetMask_, 0, 1);
            this.tlpCustomSettings_.Controls.Add(this.lblGateway_, 0, 2);
            this.tlpCustomSettings_.Controls.Add(this.lblDomain_, 0, 4);
            this.tlpCustomSettings_.Controls.Add(this.txtDomain_, 1, 4);
            this.tlpCustomSettings_.Name = "tlpCustomSettings_";
            // 
            // ipaDNS_
            // 
            this.ipaDNS_.AllowInternalTab = true;
            this.ipaDNS_.AutoHeight = true;
            this.ipaDNS_.BackColor = System.Drawing.SystemColors.Window;
            this.ipaDNS_.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipaDNS_.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.ipaDNS_, "ipaDNS_");
            this.ipaDNS_.MinimumSize = new System.Drawing.Size(90, 21);
            this.ipaDNS_.Name = "ipaDNS_";
            this.ipaDNS_.ReadOnly = false;
            // 
            // lblDNS_
            // 
            resources.ApplyResources(this.lblDNS_, "lblDNS_");
            this.lblDNS_.Name = "lblDNS_";
            // 
            // lblIPAddress_
            // 
            resources.ApplyResources(this.lblIPAddress_, "lblIPAddress_");
            this.lblIPAddress_.Name = "lblIPAddress_";
            // 
            // ipaAddress_
            // 
            this.ipaAddress_.AllowInternalTab = true;
            this.ipaAddress_.AutoHeight = true;
            this.ipaAddress_.BackColor = System.Drawing.SystemColors.Window;
            this.ipaAddress_.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipaAddress_.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.ipaAddress_, "ipaAddress_");
            this.ipaAddress_.MinimumSize = new System.Drawing.Size(90, 21);
            this.ipaAddress_.Name = "ipaAddress_";
            this.ipaAddress_.ReadOnly = false;
            // 
            // ipaSubnetMask_
            // 
            this.ipaSubnetMask_.AllowInternalTab = true;
            this.ipaSubnetMask_.AutoHeight = true;
            this.ipaSubnetMask_.BackColor = System.Drawing.SystemColors.Window;
            this.ipaSubnetMask_.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipaSubnetMask_.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.ipaSubnetMask_, "ipaSubnetMask_");
            this.ipaSubnetMask_.MinimumSize = new System.Drawing.Size(90, 21);
            this.ipaSubnetMask_.Name = "ipaSubnetMask_";
            this.ipaSubnetMask_.ReadOnly = false;
            // 
            // ipaGateway_
            // 
            this.ipaGateway_.AllowInternalTab = true;
            this.ipaGateway_.AutoHeight = true;
            this.ipaGateway_.BackColor = System.Drawing.SystemColors.Window;
            this.ipaGateway_.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipaGateway_.Cursor = System.Windows.Forms.Cursors.IBeam;
            resources.ApplyResources(this.ipaGateway_, "ipaGateway_");
            this.ipaGateway_.MinimumSize = new System.Drawing.Size(90, 21);
            this.ipaGateway_.Name = "ipaGateway_";
            this.ipaGateway_.ReadOnly = false;
            // 
            // lblSubnetMask_
            // 
            resources.ApplyResources(this.lblSubnetMask_, "lblSubnetMask_");
            this.lblSubnetMask_.Name = "lblSubnetMask_";
            // 
            // lblGateway_
            // 
            resources.ApplyResources(this.lblGateway_, "lblGateway_");
            this.lblGateway_.Name = "lblGateway_";
            // 
            // lblDomain_
            // 
            resources.ApplyResources(this.lblDomain_, "lblDomain_");
            this.lblDomain_.Name = "lblDomain_";
            // 
            // txtDomain_
            // 
            resources.ApplyResources(this.txtDomain_, "txtDomain_");
            this.txtDomain_.Name = "txtDomain_";
            // 
            // grdCheckers_
            // 
            this.grdCheckers_.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.grdCheckers_.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.grdCheckers_.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdCheckers_.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Checker,
            this.colType,
            this.colMac,
            this.colIP});
            resources.ApplyResources(this.grdCheckers_, "grdCheckers_");
            this.grdCheckers_.MultiSelect = false;
            this.grdCheckers_.Name = "grdCheckers_";
            this.grdCheckers_.ReadOnly = true;
            this.grdCheckers_.RowHeadersVisible = false;
            this.grdCheckers_.RowTemplate.Height = 24;
            this.grdCheckers_.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // Checker
            // 
            resources.ApplyResources(this.Checker, "Checker");
            this.Checker.Name = "Checker";
            this.Checker.ReadOnly = true;
            // 
            // colType
            // 
            resources.ApplyResources(this.colType, "colType");
            this.colType.Name = "colType";
            this.colType.ReadOnly = true;
            // 
            // colMac
            // 
            resources.ApplyResources(this.colMac, "colMac");
            this.colMac.Name = "colMac";
            this.colMac.ReadOnly = true;
            // 
            // colIP
            // 
            resources.ApplyResources(this.colIP, "colIP");
            this.colIP.Name = "colIP";
            this.colIP.ReadOnly = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.cmdRefresh_, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cmdAddChecker_, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // cmdRefresh_
            // 
            resources.ApplyResources(this.cmdRefresh_, "cmdRefresh_");
            this.cmdRefresh_.Name = "cmdRefresh_";
            this.cmdRefresh_.UseVisualStyleBackColor = true;
            this.cmdRefresh_.Click += new System.EventHandler(this.cmdRefresh__Click);
            // 
            // cmdAddChecker_
            // 
            resources.ApplyResources(this.cmdAddChecker_, "cmdAddChecker_");
            this.cmdAddChecker_.Name = "cmdAddChecker_";
            this.cmdAddChecker_.UseVisualStyleBackColor = true;
            this.cmdAddChecker_.Click += new System.EventHandler(this.cmdAddChecker__Click);
            // 
            // cmdApply_
            // 
            resources.ApplyResources(this.cmdApply_, "cmdApply_");
            this.cmdApply_.Name = "cmdApply_";
            this.cmdApply_.UseVisualStyleBackColor = true;
            this.cmdApply_.Click += new System.EventHandler(this.cmdApply__Click);
            // 
            // NetworkSettingsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImage = global::Cognex.VS03.Properties.Resources.DiamondPlate;
            this.Controls.Add(this.customPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkSettingsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.customPanel1.ResumeLayout(false);
            this.customPanel1.PerformLayout();
            this.tlpOuterMain_.ResumeLayout(false);
            this.tlpOuterMain_.PerformLayout();
            this.tlpSettings_.ResumeLayout(false);
            this.tlpSettings_.PerformLayout();
            this.grbCustomSettings_.ResumeLayout(false);
            this.grbCustomSettings_.PerformLayout();
            this.tlpCustomSettings_.ResumeLayout(false);
            this.tlpCustomSettings_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCheckers_)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Cognex.Windows.Forms.CustomPanel customPanel1;
        private System.Windows.Forms.DataGridView grdCheckers_;
        private Cognex.Windows.Forms.CustomButton cmdRefresh_;
        private System.Windows.Forms.TableLayoutPanel tlpOuterMain_;
        private System.Windows.Forms.TableLayoutPanel tlpSettings_;
        private System.Windows.Forms.RadioButton rdoAutoSettings_;
        private System.Windows.Forms.RadioButton rdoCustomSettings_;
        private Cognex.Windows.Forms.CustomGroupBox grbCustomSettings_;
        private System.Windows.Forms.TableLayoutPanel tlpCustomSettings_;
        private System.Windows.Forms.Label lblIPAddress_;
        private Cognex.Windows.Forms.IPAddressControl ipaAddress_;
        private Cognex.Windows.Forms.IPAddressControl ipaSubnetMask_;
        private Cognex.Windows.Forms.IPAddressControl ipaGateway_;
        private Cognex.Windows.Forms.CustomLabel lblSubnetMask_;
        private Cognex.Windows.Forms.CustomLabel lblGateway_;
        private Cognex.Windows.Forms.IPAddressControl ipaDNS_;
        private Cognex.Windows.Forms.CustomLabel lblDNS_;
        private Cognex.Windows.Forms.CustomLabel lblDomain_;
        private System.Windows.Forms.TextBox txtDomain_;
        private Cognex.Windows.Forms.CustomButton cmdApply_;
        private System.Windows.Forms.Timer tmrRefresh;
        private System.Windows.Forms.DataGridViewTextBoxColumn Checker;
        private System.Windows.Forms.DataGridViewTextBoxColumn colType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colMac;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIP;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Cognex.Windows.Forms.CustomButton cmdAddChecker_;

    }
}
