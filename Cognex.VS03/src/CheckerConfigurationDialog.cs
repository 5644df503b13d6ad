using System;
using System.Net;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using Cognex.Utilities;
using Cognex.Windows.Forms;
using NetworkConfiguration = Cognex.Checker.SDK.Core.RPC.NetworkConfiguration;

namespace Cognex.VS03
{
    /// <summary>
    /// The sensor configuration wizard: one page per controller, starting from the sensor's
    /// settings; Finish applies what changed (rebooting when the sensor says it must), Cancel reverts.
    /// </summary>
    public partial class CheckerConfigurationDialog : FormBase
    {
        private Sensor sensor_;
        private Document document_;
        private NetworkConfiguration networkConfig_;
        private IPConfig ipConfig_;
        private PersonalityConfiguration personalityConfig_ = new PersonalityConfiguration();
        private string origNetworkConfig_;
        private string origIPConfig_;
        private bool ioModeSupported_;
        private bool whiteBalanceSupported_;
        private Dictionary<Control, ConfigPageControllerBase> controllers_ = new Dictionary<Control, ConfigPageControllerBase>();
        private Panel currentPage_;
        private bool returning_;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sensor">The sensor to configure</param>
        /// <param name="document">The job (its LocalSensor follows the white balance); may be null</param>
        /// <param name="display">The display whose image the white balance is taken from</param>
        public CheckerConfigurationDialog(Sensor sensor, Document document, Display display)
        {
            InitializeComponent();
            sensor_ = sensor;
            document_ = document;
            networkConfig_ = sensor.NetworkConfig;
            ipConfig_ = sensor.Rpc.GetIPConfig();
            origNetworkConfig_ = Xml(networkConfig_);
            origIPConfig_ = Xml(ipConfig_);
            personalityConfig_.Setup(sensor);
            ioModeSupported_ = sensor.SupportsChangeBetweenIOModeAndEncoder();
            whiteBalanceSupported_ = !sensor.IsSimulator && document != null && document.LocalSensor != null && sensor.SupportsColor();
            foreach (string ffp in NetworkConfiguration.factoryFloorProtocols_)
                cmbFFProtocol_.Items.Add(Utility.GetLocalizedString(Properties.Resources.ResourceManager, NetworkConfiguration.ffpLocalizationKeys[ffp]));

            AddPage(pagePersonality_, stepPersonality_, new PersonalityPageController(this, personalityConfig_, lcdPersonalityInfo_, tblPersonalities_));
            AddPage(pageIOMode_, stepIOMode_, new SetIOModePageController(personalityConfig_, tblIOModes_));
            AddPage(pageWhiteBalance_, stepWhiteBalance_, whiteBalanceSupported_ ? new WhiteBalancePageController(tblWhiteBalance_, sensor, document,
                btnWhiteBalanceSet_, btnWhiteBalanceReset_, display, ledWhiteBalanceCustom_, ledWhiteBalanceReset_) : null);
            AddPage(pageNetwork_, stepNetwork_, new NetworkSettingsPageController(sensor, ipConfig_, tblNetwork_, btnCancel_,
                cbDHCP_, txtDomainName_, ipAddress_, ipSubnetMask_, ipGateway_));
            AddPage(pageFFP_, stepFFP_, new FFProtocolPageController(networkConfig_, cmbFFProtocol_, cmbControllerFFP_));
            AddPage(pageTelnet_, stepTelnet_, new TelnetPageController(networkConfig_, cbTelnet_, lblTelnetPort_, lcdTelnetPort_));
            AddPage(pagePassword_, stepPassword_, new PasswordPageController(networkConfig_, tblPassword_, cbPassword_,
                txtPassword_, txtPasswordAgain_, txtUserPassword_, txtUserPasswordAgain_, btnCancel_));

            wizard_.Wizard.SelectedControlChanged += new EventHandler(OnPageChanged);
            ShowPage(pagePersonality_);
            UpdateButtonsState();
        }

        /// <summary>
        /// Links the page after the last one, with its step button and controller.
        /// </summary>
        private void AddPage(Panel page, CustomRadioButton step, ConfigPageControllerBase controller)
        {
            Control last = wizard_.Wizard.Controls.Count > 0 ? wizard_.Wizard.Controls[wizard_.Wizard.Controls.Count - 1] : null;
            wizard_.Wizard.Controls.Add(page);
            wizard_.SetStepButton(page, step);
            if (last != null)
                wizard_.SetPageNext((Panel)last, page);
            step.CheckedChanged += delegate { if (step.Checked) wizard_.Wizard.SelectedControl = page; };
            if (controller != null)
                controllers_[page] = controller;
        }

        /// <summary>
        /// Back, Next, Finish and the steps wait for a personality; I/O mode and white balance need the sensor's support.
        /// </summary>
        public void UpdateButtonsState()
        {
            bool chosen = !String.IsNullOrEmpty(personalityConfig_.SelectedPersonality);
            wizard_.ButtonsEnabled = chosen;
            btnFinish_.Enabled = chosen;
            foreach (Control step in flowSteps_.Controls)
                step.Enabled = chosen || step == stepPersonality_;
            stepIOMode_.Enabled &= ioModeSupported_;
            stepWhiteBalance_.Enabled &= whiteBalanceSupported_;
        }

        private void ShowPage(Panel page)
        {
            currentPage_ = page;
            controllers_[page].SetupControllerOnce();
            wizard_.GetStepButton(page).Checked = true;
            wizard_.Title = wizard_.GetStepButton(page).Text;
            wizard_.InfoText = page.Text;
        }

        /// <summary>
        /// A page left with invalid data (reported on leaving its table, or now) is shown again.
        /// </summary>
        private void OnPageChanged(object sender, EventArgs e)
        {
            if (returning_)
                return;
            ConfigPageControllerBase left = controllers_[currentPage_];
            if (left.AreControlsDataValid && left.ValidateControls())
            {
                ShowPage((Panel)wizard_.Wizard.SelectedControl);
                return;
            }
            returning_ = true;
            wizard_.Wizard.SelectedControl = currentPage_;
            wizard_.GetStepButton(currentPage_).Checked = true;
            returning_ = false;
        }

        private void OnFinishClick(object sender, EventArgs e)
        {
            ConfigPageControllerBase page = controllers_[currentPage_];
            if (!page.AreControlsDataValid || !page.ValidateControls())
                return;
            if (Xml(networkConfig_) != origNetworkConfig_)
            {
                sensor_.NetworkConfig = networkConfig_;
                if (document_ != null && document_.LocalSensor != sensor_)
                    document_.LocalSensor.NetworkConfig = networkConfig_;
            }
            bool reboot = Xml(ipConfig_) != origIPConfig_ && sensor_.Rpc.SetIPConfig(ipConfig_);
            reboot = sensor_.SetIOModeAndPersonality(personalityConfig_.SelectedPersonality, personalityConfig_.SelectedIOMode) || reboot;
            if (reboot)
                sensor_.Rpc.Reboot();
            DialogResult = DialogResult.OK;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            foreach (ConfigPageControllerBase controller in controllers_.Values)
            {
                if (DialogResult != DialogResult.OK && controller.PageVisited)
                    controller.RevertChanges();
                controller.UnsubscribeEventHandlers();
            }
            base.OnFormClosed(e);
        }

        private static string Xml(object value)
        {
            StringWriter sw = new StringWriter(CultureInfo.InvariantCulture);
            XmlTextWriter w = new XmlTextWriter(sw);
            XmlSerializable.SerializeObject(value, "value", w);
            w.Flush();
            return sw.ToString();
        }
    }

    /// <summary>
    /// This page allow user to set FFP
    /// </summary>
    class FFProtocolPageController : ConfigPageControllerBase
    {
        #region fields
        private NetworkConfiguration networkConfig_;
        private CustomComboBox comboFFProtocol_;
        private CustomComboBox comboControllerFFP_;

        bool isSettingUp = false;
        #endregion

    #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="networkConfig">The network configuration</param>
        /// <param name="comboFFProtocol">The combo box for FFP</param>
        /// <param name="comboControllerFFP">The combo box for Controller FFP</param>
        public FFProtocolPageController(NetworkConfiguration networkConfig, CustomComboBox comboFFProtocol, CustomComboBox comboControllerFFP)
        {
            this.networkConfig_ = networkConfig;
            this.comboFFProtocol_ = comboFFProtocol;
            this.comboControllerFFP_ = comboControllerFFP;
        }
    #endregion

    #region methods
        /// <summary>
        /// Set up the controls
        /// </summary>
        protected override void SetupControls()
        {
            isSettingUp = true;
            int factoryFloorProtocolIndex = Array.FindIndex(
                NetworkConfiguration.factoryFloorProtocols_,
                element => element == networkConfig_.FactoryFloorProtocol
                );
            // Set index to selected item
            comboFFProtocol_.SelectedIndex = factoryFloorProtocolIndex;
        }

        /// <summary>
        /// Set up the event handlers
        /// </summary>
        protected override void SetupEventHandlers()
        {
            comboFFProtocol_.SelectedIndexChanged += new EventHandler(OnFactoryFloorProtocolChanged);
            comboControllerFFP_.SelectedIndexChanged += new EventHandler(OnControllerFFPChanged);
        }

        /// <summary>
        /// Remove the event handlers
        /// </summary>
        public override void UnsubscribeEventHandlers()
        {
            comboFFProtocol_.SelectedIndexChanged -= new EventHandler(OnFactoryFloorProtocolChanged);
            comboControllerFFP_.SelectedIndexChanged -= new EventHandler(OnControllerFFPChanged);
        }

        /// <summary>
        /// Enable/Disable controls depending on the personality
        /// </summary>
        /// <param name="enable">true if controls should be enabled</param>
        protected override void EnableControls(bool enable)
        {
        }
    #endregion

    #region event handlers
        /// <summary>
        /// Update the controller's factory floor protocol
        /// </summary>
        /// <param name="sender">The combo box</param>
        /// <param name="e">The event data</param>
        private void OnFactoryFloorProtocolChanged(object sender, EventArgs e)
        {
            networkConfig_.FactoryFloorProtocol = NetworkConfiguration.factoryFloorProtocols_[comboFFProtocol_.SelectedIndex];

            //SEN-5783 keep record of the existing controller ffp before changing it
            string selectedControllerFFP = Properties.Resources.ResourceManager.GetString(
                NetworkConfiguration.ffpLocalizationKeys[networkConfig_.ControllerFactoryFloorProtocol],
                System.Globalization.CultureInfo.CurrentCulture);

            comboControllerFFP_.Items.Clear();
            int i = 0;
            int indexToSelect = 0;

            string indexItem;
            foreach (string controllerFFP in networkConfig_.AvailableControllerFFP)
            {
                indexItem = Properties.Resources.ResourceManager.GetString(
                   NetworkConfiguration.ffpLocalizationKeys[controllerFFP],
                   System.Globalization.CultureInfo.CurrentCulture);

                //SEN-5783 Index of controller ffp to be selected in new list
                if (indexItem.Equals(selectedControllerFFP))
                {
                    indexToSelect = i;
                }
                i++;
                comboControllerFFP_.Items.Add(indexItem);
            }

            if (isSettingUp == false)
            {
                // Set selected item to ETHERNET/IP
                comboControllerFFP_.SelectedIndex = comboControllerFFP_.Items.Count - 1;
            }
            else
            {
                //SEN-5783 select old index after changing the options in combo box
                comboControllerFFP_.SelectedIndex = indexToSelect;
            }
            isSettingUp = false;
        }

        /// <summary>
        /// Update the controller's factory floor protocol
        /// </summary>
        /// <param name="sender">The combo box</param>
        /// <param name="e">The event data</param>
        private void OnControllerFFPChanged(object sender, EventArgs e)
        {
            networkConfig_.ControllerFactoryFloorProtocol =
                networkConfig_.AvailableControllerFFP[comboControllerFFP_.SelectedIndex];
        }

    #endregion
    }

    /// <summary>
    /// This page allows user to set the network settings.
    /// </summary>
    public class NetworkSettingsPageController : ConfigPageControllerBase
    {
    #region fields
        private TableLayoutPanel tableLayout_;
        private Button btnCancel_;
        private CheckBox cbDHCP_;
        private TextBox txtDomainName_;
        private IPAddressControl ipAddr_;
        private IPAddressControl ipSubnetMask_;
        private IPAddressControl ipGateway_;

        private bool sensorIsSimulator_;

        private IPConfig ipConfig_;
    #endregion

    #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sensor">The sensor</param>
        /// <param name="ipConfig">The network configuration</param>
        public NetworkSettingsPageController(Sensor sensor, IPConfig ipConfig, TableLayoutPanel tableLayout, Button btnCancel,
            CheckBox cbDHCP, TextBox txtDomainName, IPAddressControl ipAddress, IPAddressControl ipSubnetMask, IPAddressControl ipGateway)
        {
            this.PageVisited = false;
            if ((sensor != null) && (sensor.IsSimulator))
                sensorIsSimulator_ = true;
            else
                sensorIsSimulator_ = false;

            this.ipConfig_ = ipConfig;
            this.tableLayout_ = tableLayout;
            this.btnCancel_ = btnCancel;
            this.cbDHCP_ = cbDHCP;
            this.txtDomainName_ = txtDomainName;
            this.ipAddr_ = ipAddress;
            this.ipSubnetMask_ = ipSubnetMask;
            this.ipGateway_ = ipGateway;

            // Ensure backward support with pages using old structure
            if (txtDomainName_ == null) { txtDomainName_ = new TextBox(); }
        }
    #endregion

    #region methods
        /// <summary>
        /// Validate IP address configuration.
        /// </summary>
        /// <returns>True if success, false otherwise.</returns>
        private bool isIPConfigValid()
        {
            try
            {
                if (cbDHCP_.Checked == false)
                {
                    IPAddress newIPAddress = IPAddress.Parse(ipAddr_.Text);
                    IPAddress newSubnetMask = IPAddress.Parse(ipSubnetMask_.Text);
                    IPAddress newGateway = new IPAddress(new byte[] { 0, 0, 0, 0, });
                    if (!string.IsNullOrEmpty(ipGateway_.Text))
                        newGateway = IPAddress.Parse(ipGateway_.Text);

                    IPAddressUtilities.ValidIPConfig(newIPAddress, newSubnetMask, newGateway);

                    ipConfig_.IPAddr = newIPAddress;
                    ipConfig_.SubnetMask = newSubnetMask;
                    ipConfig_.Gateway = newGateway;
                }
            }
            catch (ArgumentOutOfRangeException aore)
            {
                AreControlsDataValid = false;
                Sensor.ShowIPConfigError(null, aore);
            }
            catch (FormatException fe)
            {
                AreControlsDataValid = false;
                MessageBox.Show(fe.Message, Properties.Resources.ErrorMsg,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
            return AreControlsDataValid;
        }

        /// <summary>
        /// Validate the controls
        /// </summary>
        public override bool ValidateControls()
        {
            AreControlsDataValid = true;

            if (sensorIsSimulator_ == false)
            {
                // Since DHCP is checked, we allow user to come back from next page or cancel, hence no validation.
                if ((cbDHCP_.Checked == true) ||
                    (btnCancel_.Focused == true))
                    return true;

                return IsDomainNameValid() && isIPConfigValid();
            }
            else
                return true;
        }

        /// <summary>
        /// Validates Domain name fields.
        /// </summary>
        /// <returns>True if success, false otherwise.</returns>
        private bool IsDomainNameValid()
        {
            try
            {
                ipConfig_.DomainName = txtDomainName_.Text; ;
            }
            catch (UriFormatException dnfe)
            {
                ShowErrorMessage(txtDomainName_, dnfe.Message);
                AreControlsDataValid = false;
            }

            return AreControlsDataValid;
        }

        /// <summary>
        /// Set up the controls
        /// </summary>
        protected override void SetupControls()
        {
            if (sensorIsSimulator_ == true)
                tableLayout_.Enabled = false;

            cbDHCP_.Checked = ipConfig_.DHCP;
            EnableControls(ipConfig_.DHCP);

            txtDomainName_.Text = ipConfig_.DomainName;

            ipAddr_.Text = ipConfig_.IPAddr.ToString();
            ipSubnetMask_.Text = ipConfig_.SubnetMask.ToString();
            ipGateway_.Text = ipConfig_.Gateway.ToString();
        }

        /// <summary>
        /// Set up the event handlers
        /// </summary>
        protected override void SetupEventHandlers()
        {
            cbDHCP_.CheckedChanged += new EventHandler(OnDHCPCheckedChanged);
            tableLayout_.Leave += new EventHandler(OnTableLayoutLeaved);
        }

        /// <summary>
        /// Remove the event handlers for this page
        /// </summary>
        public override void UnsubscribeEventHandlers()
        {
            cbDHCP_.CheckedChanged -= new EventHandler(OnDHCPCheckedChanged);
            tableLayout_.Leave -= new EventHandler(OnTableLayoutLeaved);
        }

        /// <summary>
        /// Enable/Disable the static address controls depending on DHCP
        /// </summary>
        /// <param name="enable">true if DHCP is used</param>
        protected override void EnableControls(bool enable)
        {
            ipAddr_.Enabled = !enable;
            ipSubnetMask_.Enabled = !enable;
            ipGateway_.Enabled = !enable;

            txtDomainName_.Enabled = !enable;
        }
    #endregion

    #region eventhandlers
        /// <summary>
        /// DHCP Check state has been changed.
        /// </summary>
        /// <param name="sender">The checkbox</param>
        /// <param name="e">The event data</param>
        private void OnDHCPCheckedChanged(object sender, EventArgs e)
        {
            CheckBox checkDHCP = (CheckBox)sender;
            EnableControls(checkDHCP.Checked);
            ipConfig_.DHCP = checkDHCP.Checked;
        }

        /// <summary>
        /// Table layout leave event
        /// </summary>
        /// <param name="sender">The table layout panel</param>
        /// <param name="e">The event data</param>
        private void OnTableLayoutLeaved(object sender, EventArgs e)
        {
            ValidateControls();
        }
    #endregion
    }

    /// <summary>
    /// This page displays radio buttons for the available I/O modes.
    /// </summary>
    class SetIOModePageController : ConfigPageControllerBase
    {
    #region fields
        private PersonalityConfiguration personalityConfig_;
        private TableLayoutPanel tblIOModes_;
    #endregion

    #region constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="personalityConfig">An object of PersonalityConfiguration type.</param>
        /// <param name="tblIOModes">TableLayoutPanel containing radio buttons for I/O modes.</param>
        public SetIOModePageController(PersonalityConfiguration personalityConfig, TableLayoutPanel tblIOModes)
        {
            this.PageVisited = false;

            this.tblIOModes_ = tblIOModes;
            this.personalityConfig_ = personalityConfig;
        }
    #endregion

    #region methods
        /// <summary>
        /// Set up the controls
        /// </summary>
        protected override void SetupControls()
        {
            int row = 0;
            int col = 0;
            int nItem = 0;
            int totalColumns = tblIOModes_.Controls.Container.ColumnCount - 2;

            foreach (string ioMode in personalityConfig_.SupportedIOModes)
            {
                if (String.IsNullOrEmpty(ioMode))
                    continue;

                // Decide where to put personality control in 
                // which row and column.
                col = nItem % totalColumns;
                row = (nItem - col) / totalColumns;

                // Increment counter
                nItem++;

                CustomRadioButton rbIOMode = new CustomRadioButton();
                rbIOMode.AutoSize = true;
                rbIOMode.Dock = DockStyle.Left;
                rbIOMode.MinimumSize = new Size(120, 29);
                rbIOMode.Name = ioMode;
                rbIOMode.Text = Utility.GetLocalizedString(Properties.Resources.ResourceManager, ioMode);
                rbIOMode.Checked = (personalityConfig_.SelectedIOMode == ioMode);

                // Attach a handler.
                rbIOMode.CheckedChanged += new EventHandler(OnIOModeCheckedChanged);

                // Add the personality radio button
                tblIOModes_.Controls.Add(rbIOMode, 1 + col, row);
            }
        }

        /// <summary>
        /// Set up the event handlers
        /// </summary>
        protected override void SetupEventHandlers()
        {
            //handled during page display
        }

        /// <summary>
        /// Remove the event handlers for this page
        /// </summary>
        public override void UnsubscribeEventHandlers()
        {
            foreach (Control c in tblIOModes_.Controls)
            {
                CustomRadioButton rb = c as CustomRadioButton;
                if (rb != null)
                    rb.CheckedChanged -= new EventHandler(OnIOModeCheckedChanged);
            }
        }

        /// <summary>
        /// Enable/Disable controls depending on the personality
        /// </summary>
        /// <param name="enable">true if controls should be enabled</param>
        protected override void EnableControls(bool enable)
        {
        }
    #endregion

    #region event handlers
        /// <summary>
        /// I/O mode check state has been changed.
        /// </summary>
        /// <param name="sender">The radio button</param>
        /// <param name="e">The event data</param>
        private void OnIOModeCheckedChanged(object sender, EventArgs e)
        {
            CustomRadioButton rb = (CustomRadioButton)sender;
            // Set IO Mode only if radio is checked.
            if (rb.Checked == true)
                personalityConfig_.SelectedIOMode = rb.Name;
        }
    #endregion
    }

    /// <summary>
    /// This page displays radio buttons for the available checker personalities.
    /// </summary>
    class PersonalityPageController : ConfigPageControllerBase
    {
    #region fields
        private CheckerConfigurationDialog parentDialog_;
        private PersonalityConfiguration personalityConfig_;
        private CustomMultilineLcd lblSelectPersonalityInfo_;
        private TableLayoutPanel tblPersonalities_;
    #endregion

#region constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentDialog">The dialog owning this page.</param>
        /// <param name="personalityConfig">An object of PersonalityConfiguration type.</param>
        /// <param name="lblSelectPersonalityInfo">Label displaying personality selection information.</param>
        /// <param name="tblPersonalities">Table layout control containing radio buttons for Personalities.</param>
        public PersonalityPageController(CheckerConfigurationDialog parentDialog,
            PersonalityConfiguration personalityConfig, CustomMultilineLcd lblSelectPersonalityInfo, TableLayoutPanel tblPersonalities)
        {
            this.PageVisited = false;

            this.parentDialog_ = parentDialog;
            this.personalityConfig_ = personalityConfig;
            this.lblSelectPersonalityInfo_ = lblSelectPersonalityInfo;
            this.tblPersonalities_ = tblPersonalities;
        }
#endregion

#region methods
        /// <summary>
        /// Set up the controls
        /// </summary>
        protected override void SetupControls()
        {
            // If sensor is new, update the Label display message.
            // This has to be done here since it change size, hence
            // next page position has to be updated when displaying.
            if (String.IsNullOrEmpty(personalityConfig_.SelectedPersonality) == true)
            {
                lblSelectPersonalityInfo_.Text += Environment.NewLine + Environment.NewLine;
                lblSelectPersonalityInfo_.Text += Properties.Resources.HowToModifyPersonality;
            }

            int row = 0;
            int col = 0;
            int nItem = 0;
            int totalColumns = tblPersonalities_.Controls.Container.ColumnCount - 2;

            foreach (string personality in personalityConfig_.Personalities)
            {
                if (String.IsNullOrEmpty(personality))
                    continue;

                // Decide where to put personality control in 
                // which row and column.
                col = nItem % totalColumns;
                row = (nItem - col) / totalColumns;

                // Increment counter
                nItem++;

                CustomRadioButton rbPersonality = new CustomRadioButton();
                rbPersonality.AutoSize = true;
                rbPersonality.MinimumSize = new Size(120, 29);
                rbPersonality.Name = personality;
                rbPersonality.Text = Utility.GetLocalizedString(Properties.Resources.ResourceManager, personality);
                rbPersonality.Checked = (personalityConfig_.SelectedPersonality == personality);

                // Attach a handler.
                rbPersonality.CheckedChanged += new EventHandler(OnPersonalityCheckedChanged);

                if (nItem == personalityConfig_.Personalities.Length && personalityConfig_.Personalities.Length % 2 != 0)
                {
                    tblPersonalities_.SetColumnSpan(rbPersonality, 2);
                    rbPersonality.Anchor = AnchorStyles.None;
                }

                // Add the personality radio button
                tblPersonalities_.Controls.Add(rbPersonality, 1 + col, row);
            }
        }

        /// <summary>
        /// Set up the event handlers
        /// </summary>
        protected override void SetupEventHandlers()
        {
            //handled during page display
        }

        /// <summary>
        /// Remove the event handlers for this page
        /// </summary>
        public override void UnsubscribeEventHandlers()
        {
            foreach (Control c in tblPersonalities_.Controls)
            {
                CustomRadioButton rb = c as CustomRadioButton;
                if (rb != null)
                    rb.CheckedChanged -= new EventHandler(OnPersonalityCheckedChanged);
            }
        }

        /// <summary>
        /// Enable/Disable controls depending on the personality
        /// </summary>
        /// <param name="enable">true if controls should be enabled</param>
        protected override void EnableControls(bool enable)
        {
        }
#endregion

#region event handlers
        /// <summary>
        /// Personality Check state has been changed.
        /// </summary>
        /// <param name="sender">The radio button</param>
        /// <param name="e">The event data</param>
        private void OnPersonalityCheckedChanged(object sender, EventArgs e)
        {
            CustomRadioButton rb = (CustomRadioButton)sender;
            // Set Personality only if radio is checked.
            if (rb.Checked == true)
            {
                personalityConfig_.SelectedPersonality = rb.Name;
                parentDialog_.UpdateButtonsState();
            }
        }
#endregion
    }

    /// <summary>
    /// This page is used to enable or disable telnet access.
    /// </summary>
    class TelnetPageController : ConfigPageControllerBase
    {
    #region fields
        private NetworkConfiguration networkConfig_;
        private CustomCheckBox cbEnableTelnet_;
        private Label lblTelnetPort_;
        private CustomLcd lcdTelnetPort_;
    #endregion

    #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="networkConfig">The network configuration</param>
        /// <param name="cbEnableTelnet">Enable Telnet checkbox</param>
        /// <param name="lblTelnetPort">Telnet Port label</param>
        /// <param name="lcdTelnetPort">Telnet Port LCD</param>
        public TelnetPageController(NetworkConfiguration networkConfig,
           CustomCheckBox cbEnableTelnet, Label lblTelnetPort, CustomLcd lcdTelnetPort)
        {
            this.networkConfig_ = networkConfig;
            this.cbEnableTelnet_ = cbEnableTelnet;
            this.lblTelnetPort_ = lblTelnetPort;
            this.lcdTelnetPort_ = lcdTelnetPort;
        }
    #endregion

    #region methods
        /// <summary>
        /// Set up the controls
        /// </summary>
        protected override void SetupControls()
        {
            cbEnableTelnet_.Checked = networkConfig_.TelnetEnabled;
            EnableControls(networkConfig_.TelnetEnabled);
        }

        /// <summary>
        /// Set up the event handlers
        /// </summary>
        protected override void SetupEventHandlers()
        {
            cbEnableTelnet_.CheckedChanged += new EventHandler(OnTelnetCheckedChanged);
        }

        /// <summary>
        /// Remove the event handlers
        /// </summary>
        public override void UnsubscribeEventHandlers()
        {
            cbEnableTelnet_.CheckedChanged -= new EventHandler(OnTelnetCheckedChanged);
        }

        /// <summary>
        /// Enable/Disable the telnet port controls
        /// </summary>
        /// <param name="enable">true if controls should be enabled</param>
        protected override void EnableControls(bool enable)
        {
            lblTelnetPort_.Enabled = enable;
            lcdTelnetPort_.Enabled = enable;
        }
    #endregion

    #region event handlers
        /// <summary>
        /// Enable or disable telnet and update the telnet port
        /// </summary>
        /// <param name="sender">The check box</param>
        /// <param name="e">The event data</param>
        private void OnTelnetCheckedChanged(object sender, EventArgs e)
        {
            EnableControls(cbEnableTelnet_.Checked);
            networkConfig_.TelnetPort = (cbEnableTelnet_.Checked) ? 23 : 0;
        }
    #endregion
    }
}
