/*
 * Lets the user pick a sensor from a grid and change its network configuration. A
 * CnxCogNamerListener discovers devices and raises HostsChanged, which rebuilds the grid from the
 * listener's hosts plus the devices in manualDevs_, then reloads the settings area from the
 * selected row. Loading a device snapshots its values into the cached fields, and every edit
 * compares the controls against that snapshot to decide whether Apply is enabled. Apply validates
 * fixed-address input, sends the new settings, retries with a password when the sensor asks for a
 * login, and asks the listener to refresh three seconds later.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Cognex.Cnx.Net.Implementation;
using Cognex.Utilities;
using Cognex.Windows.Forms;
using Cognex.Cnx.Net.Implementation.Attributes;
using Cognex.VS03.Properties;
using System.Collections;

namespace Cognex.VS03
{
    /// <summary>
    /// A dialog to view and change the network settings of the
    /// sensors found on the network or added by address
    /// </summary>
    public partial class NetworkSettingsDialog : FormBase
    {   
        /// <summary>
        /// The order of steps matters. The listener and both lists are created before saved hosts
        /// are resolved into manualDevs_. Handlers are attached before the first Refresh, so its
        /// HostsChanged event reaches refreshGrid. enableDisable and setDirty(false) leave the
        /// settings disabled and Apply off until a row is selected.
        /// </summary>
        public NetworkSettingsDialog()
        {
            InitializeComponent();
            manualDevs_ = new LinkedList<CnxCogNamerDevice>();
            gridDevs_ = new LinkedList<CnxCogNamerDevice>();

            listener_ = new CnxCogNamerListener();
            // Also asks the listener to report devices whose addressing is misconfigured;
            // refreshGrid paints red any discovered row whose address equals IPAddress.None.
            listener_.DiscoverMisconfiguredDevices = true;

            // Listen for all sensors that can be reconfigured from Sensibility.
            listener_.DeviceTypes = new[] { 
                CnxNetworkDeviceType.In_Sight3xxx, 
                CnxNetworkDeviceType.In_SightD3xxx, 
                CnxNetworkDeviceType.In_SightVision, 
                CnxNetworkDeviceType.In_SightPersonal, 
                CnxNetworkDeviceType.In_SightLE,
                CnxNetworkDeviceType.In_SightPersonal
            };
        
            listener_.HostsChanged += new PropertyChangedEventHandler(listener__HostsChanged);

            // Add checker from savedHosts to list
            foreach (SensorHostLink sensor in SavedHosts.Only.Hosts)
            {
                // A saved host that does not resolve is skipped and never appears in the grid.
                CnxCogNamerDevice device = listener_.Resolve(sensor.Address);
                if( device != null )
                {
                    manualDevs_.AddLast( device );
                }
            }        
        
            // Row selection drives the settings area. Whole-row selection, together with
            // MultiSelect turned off, keeps SelectedRows to at most one row, which the handlers
            // read at index 0.
            grdCheckers_.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            grdCheckers_.AllowUserToAddRows = false;
            grdCheckers_.AllowUserToDeleteRows = false;

            grdCheckers_.SelectionChanged += new EventHandler(grdCheckers__SelectionChanged);
            rdoAutoSettings_.CheckedChanged += new EventHandler(rdoAutoSettings__CheckedChanged);
            rdoCustomSettings_.CheckedChanged += new EventHandler(rdoCustomSettings__CheckedChanged);
            // The address controls report edits on Leave, so Apply is re-evaluated only when focus
            // moves out of one of them. The domain box re-evaluates on every text change.
            ipaAddress_.Leave += new EventHandler(OnGuiSettingChanged);
            ipaDNS_.Leave += new EventHandler(OnGuiSettingChanged);
            ipaSubnetMask_.Leave += new EventHandler(OnGuiSettingChanged);
            ipaGateway_.Leave += new EventHandler(OnGuiSettingChanged);
            txtDomain_.TextChanged += new EventHandler(OnGuiSettingChanged);
            
            enableDisable();
            setDirty(false);

            listener_.Refresh();
        }
        
        /// <summary>
        /// Detaches from the listener and disposes it. A refresh timer tick that is still pending
        /// can then meet an ObjectDisposedException, which t_Tick catches.
        /// </summary>
        protected override void UnsubscribeFromExternalEvents()
        {
            listener_.HostsChanged -= new PropertyChangedEventHandler(listener__HostsChanged);
            listener_.Dispose();
        }

        private void OnGuiSettingChanged(object sender, EventArgs e)
        {
            setDirty(haveSettingsChanged());
        }

        /// <summary>
        /// Any unsaved edits are discarded here, because updateSettingsArea reloads the fields from
        /// the device of the selected row, or clears them if no row is selected.
        /// </summary>
        void listener__HostsChanged(object sender, PropertyChangedEventArgs e)
        {
            refreshGrid();
            updateSettingsArea();
            enableDisable();
        }
        
        private bool hasSelection()
        {
            return ( (grdCheckers_.SelectedRows != null) &&  (grdCheckers_.SelectedRows.Count > 0) );
        }
        
        /// <summary>
        /// Apply is the only control tied to the dirty state; it is enabled exactly when dirty is
        /// true.
        /// </summary>
        private void setDirty(bool dirty)
        {
            cmdApply_.Enabled = dirty;
        }
        /// <summary>
        /// The custom address group is enabled only when a row is selected and the fixed-address
        /// radio is checked. With no selection, both radios are disabled as well.
        /// </summary>
        private void enableDisable()
        {
            if ( hasSelection() )
            {
                rdoCustomSettings_.Enabled = true;
                rdoAutoSettings_.Enabled = true;
                grbCustomSettings_.Enabled = rdoCustomSettings_.Checked;
            }
            else
            {
                rdoCustomSettings_.Enabled = false;
                rdoAutoSettings_.Enabled = false;
                grbCustomSettings_.Enabled = false;
            }
        }

        /// <summary>
        /// Switching between the two radios raises CheckedChanged on both, so this work runs twice
        /// per switch. Both runs compute the same state, so the result is unchanged.
        /// </summary>
        void rdoCustomSettings__CheckedChanged(object sender, EventArgs e)
        {
            enableDisable();
            setDirty(haveSettingsChanged());
        }

        void rdoAutoSettings__CheckedChanged(object sender, EventArgs e)
        {
            enableDisable();
            setDirty(haveSettingsChanged());
        }

        void grdCheckers__SelectionChanged(object sender, EventArgs e)
        {
            updateSettingsArea();
            enableDisable();
        }
        
        /// <summary>
        /// Fills the controls from the device stored in the selected row's Tag and snapshots it
        /// with cacheSettings, so haveSettingsChanged starts out false. With no row or no device
        /// Tag, the fields are cleared and Apply is disabled, but the cached snapshot keeps the
        /// previous device's values.
        /// </summary>
        private void updateSettingsArea()
        {
            CnxCogNamerDevice d = null;

            if( grdCheckers_.SelectedRows.Count > 0)
            {
                d = grdCheckers_.SelectedRows[0].Tag as CnxCogNamerDevice;
            }
            if( d == null )
            { 
                // Clear all fields since we don't yet have data.
                ipaAddress_.Clear();
                ipaGateway_.Clear();
                ipaSubnetMask_.Clear();
                ipaDNS_.Clear();
                txtDomain_.Text = "";
                setDirty(false);
                return;
            }

            // Setting the radios raises their CheckedChanged handlers, which compare against the
            // snapshot of the previously loaded device. The setDirty(false) at the end overrides
            // whatever those handlers decided.
            if( d.IsDhcpEnabled )
            {
                rdoAutoSettings_.Checked = true;
                rdoCustomSettings_.Checked = false;
            }
            else
            {
                rdoAutoSettings_.Checked = false;
                rdoCustomSettings_.Checked = true;
            }

            txtDomain_.Text = d.DomainName;
            ipaAddress_.SetAddressBytes(d.IPAddress.GetAddressBytes());
            ipaGateway_.SetAddressBytes(d.DefaultGateway.GetAddressBytes());
            ipaSubnetMask_.SetAddressBytes(d.SubnetMask.GetAddressBytes());
            ipaDNS_.SetAddressBytes(d.DnsServer.GetAddressBytes());

            cacheSettings(d);

            setDirty(false);
        }

        private void cacheSettings( CnxCogNamerDevice d )
        {
            isDhcpEnabled_ = d.IsDhcpEnabled;
            domain_ = d.DomainName;
            dns_ = d.DnsServer.ToString();
            subnetMask_ = d.SubnetMask.ToString();
            defaultGateway_ = d.DefaultGateway.ToString();
            address_ = d.IPAddress.ToString();
        }

        /// <summary>
        /// The short-circuit ORs skip the later comparisons once one field differs, though each
        /// IPAddress is still built. Choosing the automatic radio counts as a change only when the
        /// device had DHCP off, so switching back to the original mode clears the dirty state.
        /// </summary>
        private bool haveSettingsChanged()
        {   
            bool hasChanged = false;

            // If the dhcp has changed, we changed.
            hasChanged = isDhcpEnabled_ != rdoAutoSettings_.Checked;
            hasChanged = hasChanged || (domain_ != txtDomain_.Text);
            
            IPAddress address = new IPAddress( ipaAddress_.GetAddressBytes() );
            hasChanged = hasChanged || (address_ != address.ToString());
            
            address = new IPAddress( ipaGateway_.GetAddressBytes() );
            hasChanged = hasChanged || (defaultGateway_ != address.ToString());
            
            address = new IPAddress( ipaDNS_.GetAddressBytes() );
            hasChanged = hasChanged || (dns_ != address.ToString());

            address = new IPAddress( ipaSubnetMask_.GetAddressBytes() );
            hasChanged = hasChanged || (subnetMask_ != address.ToString());
 
            return hasChanged;
        }
        
        /// <summary>
        /// Rebuilds the grid and gridDevs_ from scratch: discovered devices first, in the
        /// listener's order, then manual devices that no listed device Matches. Each row's Tag
        /// holds its device, which the selection, settings and Apply code read back. Only
        /// discovered rows are painted red for an address of IPAddress.None; manual rows are never
        /// coloured.
        /// </summary>
        private void refreshGrid()
        {
            grdCheckers_.Rows.Clear();
            gridDevs_.Clear();

            ICollection<CnxCogNamerDevice> sensors = listener_.Hosts;
            
            foreach (CnxCogNamerDevice dev in sensors)
            {
                int index = grdCheckers_.Rows.Add();

                String macAddress = dev.MacAddress;
                string ipAddress = dev.IPAddress.ToString();
                
                gridDevs_.AddLast( dev );
                grdCheckers_.Rows[index].SetValues( dev.HostName, dev.SerialNumber, macAddress, ipAddress );

                grdCheckers_.Rows[index].Tag = dev;
                if( IPAddress.None.Equals( dev.IPAddress ) )
                {
                    grdCheckers_.Rows[index].DefaultCellStyle.BackColor = Color.Red;
                }
            }

            // The duplicate check runs against gridDevs_, which by now also holds the manual
            // devices already added, so two matching manual entries appear only once.
            foreach( CnxCogNamerDevice dev in manualDevs_)
            {
                if( !IsNamerDeviceInList( dev, gridDevs_) )
                {
                    int index = grdCheckers_.Rows.Add();

                    String macAddress = dev.MacAddress;
                    string ipAddress = dev.IPAddress.ToString();
                    
                    gridDevs_.AddLast( dev );
                    grdCheckers_.Rows[index].SetValues( dev.HostName, dev.SerialNumber, macAddress, ipAddress );
                    grdCheckers_.Rows[index].Tag = dev;
                }
            }
        }

        private bool IsNamerDeviceInList( CnxCogNamerDevice dev, LinkedList<CnxCogNamerDevice> list )
        {
            foreach( CnxCogNamerDevice d in list )
            {
                if( d.Matches( dev ) )
                {
                    return true;
                }
            }
            return false;
        }

        private void cmdRefresh__Click(object sender, EventArgs e)
        {
            listener_.Refresh();
        }

        /// <summary>
        /// Reads the whole form into new values but keeps the device's existing host name. For
        /// fixed addressing, the mask must be filled in and the address, mask and gateway must pass
        /// ValidIPConfig. Any ArgumentOutOfRangeException is shown and nothing is sent. DNS and
        /// domain are not checked.
        /// </summary>
        private void cmdApply__Click(object sender, EventArgs e)
        {
            if (grdCheckers_.SelectedRows.Count > 0)
            {
                CnxCogNamerDevice dev = grdCheckers_.SelectedRows[0].Tag as CnxCogNamerDevice;

                string newHostName = dev.HostName;
                string newDomain = txtDomain_.Text;
                bool isNewDhcpEnabled = rdoAutoSettings_.Checked;
                       
                IPAddress newAddress = new IPAddress( ipaAddress_.GetAddressBytes() );
                IPAddress newSubnetMask = new IPAddress( ipaSubnetMask_.GetAddressBytes() );
                IPAddress newDefaultGateway = new IPAddress( ipaGateway_.GetAddressBytes() );
                IPAddress newDns = new IPAddress( ipaDNS_.GetAddressBytes() );

                try
                {
                    // If the user clears out the subnet mask while Custom mode
                    // is selected, IPAddressControl doesn't throw an exception. To
                    // avoid failing with a Blank exception, we throw our own
                    // exception in that situation.

                    if( ipaSubnetMask_.AnyBlank && rdoCustomSettings_.Checked )
                    {
                        throw new ArgumentOutOfRangeException( IPAddressUtilities.SubnetMask, newSubnetMask, "" );
                    }

                    if (!isNewDhcpEnabled)
                    {
                        IPAddressUtilities.ValidIPConfig(newAddress, newSubnetMask, newDefaultGateway);
                    }
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    Sensor.ShowIPConfigError(this, ex);
                    return;
                }

                // Records whether a send went through; only then is the delayed refresh scheduled.
                bool log_in_msg_be_shown = true;
                try
                {
                    // The first attempt goes without credentials. A login-not-set or not-allowed
                    // error opens LoginDialog and retries once with the default user name and the
                    // entered password. Any other CnxCogNamerException shows its message and ends
                    // the method with no refresh.
                    listener_.SendSetNetwork(dev, "", "", newHostName, isNewDhcpEnabled, newAddress, newSubnetMask,
                                             newDefaultGateway, newDns, newDomain, false);
                }
                catch (CnxCogNamerException x)
                {
                    if (x.CogNamerErrorCode != CnxCogNamerErrorCode.CommandLoginNotSet &&
                        x.CogNamerErrorCode != CnxCogNamerErrorCode.CommandNotAllowed)
                    {
                        MessageBox.Show(this, x.Message, Resources.ErrorMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    using (LoginDialog dlg = new LoginDialog(dev))
                    {
                        DialogResult diagRes = dlg.ShowDialog();
                        if (diagRes == DialogResult.OK)
                        {
                            string username = Sensor.DefaultUsername;
                            string passwd = dlg.Password;

                            try
                            {
                                listener_.SendSetNetwork(dev, username, passwd, newHostName, isNewDhcpEnabled, newAddress,
                                                         newSubnetMask, newDefaultGateway, newDns, newDomain, false);
                                // SetNetwork command was successful
                                log_in_msg_be_shown = true;
                            }
                            catch (CnxCogNamerException)
                            {
                                // Couldn't login
                                MessageBox.Show(this, Resources.UnableToLogInToChecker, Resources.UnableToLogIn,
                                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                                log_in_msg_be_shown = false;
                            }
                        }
                        else
                        {
                            // Login was cancelled
                            log_in_msg_be_shown = false;
                        }
                    }
                }
                catch (Cognex.Cnx.Exceptions.CnxCommunicationException)
                {
                    // the send timer expired, no response was received
                    MessageBox.Show(this, Resources.ResponseNotReceived, Resources.ErrorMsg, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    log_in_msg_be_shown = false;
                }
                
                // The listener is refreshed by t_Tick after 3000 ms instead of at once, and the
                // wait cursor is shown in the meantime.
                if( log_in_msg_be_shown )
                {
                    tmrRefresh.Tick += new EventHandler(t_Tick);
                    tmrRefresh.Interval = 3000;
                    tmrRefresh.Start();
                    Cursor.Current = Cursors.WaitCursor;
                }
            }
        }
        
        /// <summary>
        /// Runs once per apply: it stops the timer and removes its own handler, because
        /// cmdApply__Click adds the handler again on every successful apply.
        /// </summary>
        void t_Tick(object sender, EventArgs e)
        {
            tmrRefresh.Stop();
            tmrRefresh.Tick -= new EventHandler(t_Tick);
            Cursor.Current = Cursors.Default;

            try
            {
                listener_.Refresh();
            }
            catch (System.ObjectDisposedException)
            {
                // If we get scheduled, but this class is destroyed before
                // the timer goes off, just move on.
            }
        }

        /// <summary>
        /// Keeps the entered device only if it resolves, its Type value lies in 1536 to 1791
        /// inclusive, and no device in manualDevs_ Matches it. A type value of 1792, or a device
        /// matching one already added, is ignored without a message. An accepted device is saved by
        /// serial number and address, then shown by refreshGrid.
        /// </summary>
        private void cmdAddChecker__Click(object sender, EventArgs e)
        {
            // Prompt the user for an IP address.
            GetIPDialog dlg = new GetIPDialog();
            DialogResult result = dlg.ShowDialog(this);

            // If the user canceled the dialog, return.
            if (result != DialogResult.OK)
            {
                dlg.Dispose();
                return;
            }

            // Resolve the IP address the user entered into a CnxCogNamerDevice object.            
            CnxCogNamerDevice dev = listener_.Resolve(dlg.IPAddress);
            dlg.Dispose();

            // Verify that the device type is in the supported sensor range and that the device isn't already in the manual list.
            if (dev != null && ((1536 <= (int)dev.Type && (int)dev.Type <= 1791) && 
                !IsNamerDeviceInList(dev, this.manualDevs_)))
            {
                // Add the device to the list of manually inserted devices.
                manualDevs_.AddLast( dev );

                // Add the device to the list of saved hosts.
                SavedHosts.Only.AddSavedHost( dev.SerialNumber, dev.IPAddress );

                // Save the changes.
                SavedHosts.Only.Save();

                // Refresh the datagrid to reflect the newly added devices.
                refreshGrid();
            }
        }

        
        /// <summary>
        /// The only source of discovered hosts; it is created in the constructor and disposed in
        /// UnsubscribeFromExternalEvents.
        /// </summary>
        private CnxCogNamerListener listener_;
        
        /// <summary>
        /// Snapshot of the loaded device, written by cacheSettings and read by haveSettingsChanged,
        /// with addresses held as dotted strings.
        /// </summary>
        private bool isDhcpEnabled_;
        private string domain_;
        private string address_;
        private string defaultGateway_;
        private string dns_;
        private string subnetMask_;

        /// <summary>
        /// manualDevs_ holds devices loaded from saved hosts or added by address, and it survives
        /// grid rebuilds. gridDevs_ mirrors the rows of the last refreshGrid and is used only for
        /// its duplicate check.
        /// </summary>
        private LinkedList<CnxCogNamerDevice> manualDevs_;
        private LinkedList<CnxCogNamerDevice> gridDevs_;
    }
}
