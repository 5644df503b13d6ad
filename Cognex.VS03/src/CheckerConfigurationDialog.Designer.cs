using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Cognex.Windows.Forms;

namespace Cognex.VS03
{
    partial class CheckerConfigurationDialog
    {
        private CustomWizard wizard_;
        private FlowLayoutPanel flowSteps_;
        private FlowLayoutPanel flowButtons_;
        private CustomButton btnFinish_;
        private CustomButton btnCancel_;
        private Panel pagePersonality_, pageIOMode_, pageWhiteBalance_, pageNetwork_, pageFFP_, pageTelnet_, pagePassword_;
        private CustomRadioButton stepPersonality_, stepIOMode_, stepWhiteBalance_, stepNetwork_, stepFFP_, stepTelnet_, stepPassword_;
        private CustomMultilineLcd lcdPersonalityInfo_;
        private TableLayoutPanel tblPersonalities_, tblIOModes_, tblWhiteBalance_, tblNetwork_, tblFFP_, tblTelnet_, tblPassword_;
        private CustomButton btnWhiteBalanceSet_, btnWhiteBalanceReset_;
        private RealisticLed ledWhiteBalanceCustom_, ledWhiteBalanceReset_;
        private CustomCheckBox cbDHCP_;
        private IPAddressControl ipAddress_, ipSubnetMask_, ipGateway_;
        private TextBox txtDomainName_;
        private CustomComboBox cmbFFProtocol_, cmbControllerFFP_;
        private CustomCheckBox cbTelnet_;
        private Label lblTelnetPort_;
        private CustomLcd lcdTelnetPort_;
        private CustomCheckBox cbPassword_;
        private TextBox txtPassword_, txtPasswordAgain_, txtUserPassword_, txtUserPasswordAgain_;

        /// <summary>
        /// Plain layout: step buttons at the left, the wizard's pages (each one table) beside them,
        /// Finish and Cancel below; texts come from the .resx.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CheckerConfigurationDialog));
            this.SuspendLayout();
            wizard_ = new CustomWizard { Dock = DockStyle.Fill };
            flowSteps_ = new FlowLayoutPanel { Dock = DockStyle.Left, AutoSize = true, FlowDirection = FlowDirection.TopDown, Padding = new Padding(6) };
            flowButtons_ = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            btnCancel_ = Named(new CustomButton { AutoSize = true, DialogResult = DialogResult.Cancel }, "btnCancel_", resources);
            btnFinish_ = Named(new CustomButton { AutoSize = true }, "btnFinish_", resources);
            btnFinish_.Click += new System.EventHandler(OnFinishClick);
            flowButtons_.Controls.AddRange(new Control[] { btnCancel_, btnFinish_ });

            pagePersonality_ = Page("pagePersonality_", tblPersonalities_ = Table(4), resources);
            stepPersonality_ = Step("stepPersonality_", resources);
            lcdPersonalityInfo_ = Named(new CustomMultilineLcd { Dock = DockStyle.Top, Height = 64 }, "lcdPersonalityInfo_", resources);
            pagePersonality_.Controls.Add(lcdPersonalityInfo_);
            pageIOMode_ = Page("pageIOMode_", tblIOModes_ = Table(4), resources);
            stepIOMode_ = Step("stepIOMode_", resources);

            pageWhiteBalance_ = Page("pageWhiteBalance_", tblWhiteBalance_ = Table(2), resources);
            stepWhiteBalance_ = Step("stepWhiteBalance_", resources);
            btnWhiteBalanceSet_ = Named(new CustomButton { AutoSize = true }, "btnWhiteBalanceSet_", resources);
            btnWhiteBalanceReset_ = Named(new CustomButton { AutoSize = true }, "btnWhiteBalanceReset_", resources);
            ledWhiteBalanceCustom_ = new RealisticLed { Size = new Size(20, 20) };
            ledWhiteBalanceReset_ = new RealisticLed { Size = new Size(20, 20) };
            tblWhiteBalance_.Controls.AddRange(new Control[] { btnWhiteBalanceSet_, ledWhiteBalanceCustom_, btnWhiteBalanceReset_, ledWhiteBalanceReset_ });

            pageNetwork_ = Page("pageNetwork_", tblNetwork_ = Table(2), resources);
            stepNetwork_ = Step("stepNetwork_", resources);
            Row(tblNetwork_, null, cbDHCP_ = Named(new CustomCheckBox { AutoSize = true }, "cbDHCP_", resources), resources);
            Row(tblNetwork_, "lblIPAddress_", ipAddress_ = new IPAddressControl(), resources);
            Row(tblNetwork_, "lblSubnetMask_", ipSubnetMask_ = new IPAddressControl(), resources);
            Row(tblNetwork_, "lblGateway_", ipGateway_ = new IPAddressControl(), resources);
            Row(tblNetwork_, "lblDomainName_", txtDomainName_ = new TextBox(), resources);

            pageFFP_ = Page("pageFFP_", tblFFP_ = Table(2), resources);
            stepFFP_ = Step("stepFFP_", resources);
            Row(tblFFP_, "lblFFProtocol_", cmbFFProtocol_ = new CustomComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, resources);
            Row(tblFFP_, "lblControllerFFP_", cmbControllerFFP_ = new CustomComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, resources);

            pageTelnet_ = Page("pageTelnet_", tblTelnet_ = Table(2), resources);
            stepTelnet_ = Step("stepTelnet_", resources);
            Row(tblTelnet_, null, cbTelnet_ = Named(new CustomCheckBox { AutoSize = true }, "cbTelnet_", resources), resources);
            lcdTelnetPort_ = Named(new CustomLcd { AutoSize = false }, "lcdTelnetPort_", resources);
            lblTelnetPort_ = Row(tblTelnet_, "lblTelnetPort_", lcdTelnetPort_, resources);

            pagePassword_ = Page("pagePassword_", tblPassword_ = Table(2), resources);
            stepPassword_ = Step("stepPassword_", resources);
            Row(tblPassword_, null, cbPassword_ = Named(new CustomCheckBox { AutoSize = true }, "cbPassword_", resources), resources);
            Row(tblPassword_, "lblPassword_", txtPassword_ = new TextBox { UseSystemPasswordChar = true }, resources);
            Row(tblPassword_, "lblPasswordAgain_", txtPasswordAgain_ = new TextBox { UseSystemPasswordChar = true }, resources);
            Row(tblPassword_, "lblUserPassword_", txtUserPassword_ = new TextBox { UseSystemPasswordChar = true }, resources);
            Row(tblPassword_, "lblUserPasswordAgain_", txtUserPasswordAgain_ = new TextBox { UseSystemPasswordChar = true }, resources);

            this.Controls.Add(wizard_);
            this.Controls.Add(flowSteps_);
            this.Controls.Add(flowButtons_);
            this.AcceptButton = btnFinish_;
            this.CancelButton = btnCancel_;
            this.ClientSize = new Size(640, 400);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static T Named<T>(T control, string name, ComponentResourceManager resources) where T : Control
        {
            control.Name = name;
            resources.ApplyResources(control, name);
            return control;
        }

        private static TableLayoutPanel Table(int columns)
        {
            return new TableLayoutPanel { ColumnCount = columns, Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(8), GrowStyle = TableLayoutPanelGrowStyle.AddRows };
        }

        private CustomRadioButton Step(string name, ComponentResourceManager resources)
        {
            CustomRadioButton step = Named(new CustomRadioButton { AutoSize = true }, name, resources);
            flowSteps_.Controls.Add(step);
            return step;
        }

        /// <summary>
        /// A page of the wizard holding one table; its Text is the wizard's info text.
        /// </summary>
        private static Panel Page(string name, TableLayoutPanel table, ComponentResourceManager resources)
        {
            Panel page = Named(new Panel { Dock = DockStyle.Fill }, name, resources);
            page.Controls.Add(table);
            return page;
        }

        /// <summary>
        /// A labelled row (the label's text from the resources under its name), or without label a control over both columns.
        /// </summary>
        private static Label Row(TableLayoutPanel table, string label, Control control, ComponentResourceManager resources)
        {
            int row = table.RowCount++;
            if (label == null)
            {
                table.Controls.Add(control, 0, row);
                table.SetColumnSpan(control, 2);
                return null;
            }
            Label l = Named(new Label { AutoSize = true, Anchor = AnchorStyles.Left }, label, resources);
            control.Width = 160;
            table.Controls.Add(l, 0, row);
            table.Controls.Add(control, 1, row);
            return l;
        }
    }
}
