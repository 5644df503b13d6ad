/*
 * Runs CheckerConfigurationDialog against a StandInSensor through a Recorder that logs the name of
 * each request before passing it on. The tests then check which requests were sent and what the
 * sensor holds afterwards. Run opens the dialog, clears the log so only the steps' requests count,
 * runs the steps and closes the dialog, while a timer shuts any message box and keeps its caption
 * in boxes_. Steps move between wizard pages by checking a page's step radio button and reach
 * private controls by reflection. The constructor first puts the sensor into a known state:
 * encoder switching allowed and a fixed IP configuration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Cognex.CheckMate;
using Cognex.Utilities;
using Cognex.VS03;
using Cognex.Windows.Forms;
using Xunit;

// The sensor configuration dialog against the stand-in sensor (stubs/SensorDevice, on free loopback ports),
// its calls recorded on the way.
public class Vs03ConfigTests : IDisposable
{
    class Recorder : ISensor
    {
        public ISensor Inner;
        public readonly List<string> Calls = new List<string>();
        public byte[] SendAndReceive(int id, byte[] body)
        {
            // The request name is the second piece after splitting the UTF-8 body on angle
            // brackets, spaces and slashes; for "<SetJobs>…" the first piece is empty and the
            // second is "SetJobs".
            Calls.Add(Encoding.UTF8.GetString(body).Split('<', '>', ' ', '/')[1]);
            return Inner.SendAndReceive(id, body);
        }
        /// <summary>
        /// Subscriptions are forwarded to the inner sensor, so events from the StandInSensor reach
        /// whoever subscribed to the Recorder.
        /// </summary>
        public event EventHandler<SensorEventArgs> SensorEvent { add { Inner.SensorEvent += value; } remove { Inner.SensorEvent -= value; } }
        public void Reset() { Inner.Reset(); }
    }

    readonly StandInSensor standIn_ = new StandInSensor("VS2");
    readonly Recorder device_ = new Recorder();
    readonly Sensor sensor_;
    CheckerConfigurationDialog dlg_;
    /// <summary>
    /// Holds the captions of the message boxes the timer closed, in the order they were closed.
    /// </summary>
    readonly List<string> boxes_ = new List<string>();

    public Vs03ConfigTests()
    {
        // The Sensor under test wraps the Recorder rather than using the StandInSensor's own
        // Sensor, so every request it makes is logged.
        device_.Inner = standIn_.Sensor.ISensor;
        sensor_ = new Sensor(device_);
        Set("SetChangeBetweenIOModeAndEncoder", true);
        IPConfig ip = new IPConfig { DomainName = "plant", IPAddr = IPAddress.Parse("10.1.2.3"), SubnetMask = IPAddress.Parse("255.255.255.0"), Gateway = IPAddress.Parse("10.1.2.1") };
        sensor_.Rpc.SetIPConfig(ip);
    }

    public void Dispose()
    {
        standIn_.Dispose();
    }

    // Sets a value on the stand-in directly (the engine keeps what is set).
    void Set(string method, object value) { sensor_.Call(method, typeof(void), new[] { "value" }, new[] { value }); }

    T C<T>(string name)
    {
        // Reads from dlg_, so it is meant for the steps that Run executes while the dialog is
        // open.
        return (T)typeof(CheckerConfigurationDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg_);
    }

    // Opens the dialog, runs the steps with its message boxes closed (their captions kept), closes it.
    void Run(Document doc, Display display, Action steps)
    {
        using (dlg_ = new CheckerConfigurationDialog(sensor_, doc, display))
        using (var timer = new Timer { Interval = 50 })
        {
            // A modal message box would block the steps; the Windows Forms timer still ticks in
            // the box's own message loop, which is how the box gets closed.
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    boxes_.Add(f.Text);
                    f.Close();
                }
            };
            timer.Start();
            dlg_.Show();
            // Cleared after Show, so requests made while the dialog opens are not counted.
            device_.Calls.Clear();
            steps();
            dlg_.Close();
        }
    }

    void Step(string name) { C<CustomRadioButton>(name).Checked = true; }

    [Fact]
    public void FinishSendsEachPagesChangeToTheSensorAndReboots()
    {
        Run(null, null, () =>
        {
            Step("stepIOMode_");
            Assert.True(C<CustomRadioButton>("stepIOMode_").Checked);
            ((RadioButton)C<TableLayoutPanel>("tblIOModes_").Controls.Find("Encoder", false)[0]).Checked = true;
            Step("stepNetwork_");
            C<IPAddressControl>("ipAddress_").Text = "10.1.2.9";
            Step("stepFFP_");
            C<CustomComboBox>("cmbFFProtocol_").SelectedIndex = 1;
            Step("stepTelnet_");
            C<CustomCheckBox>("cbTelnet_").Checked = true;
            Step("stepPassword_");
            C<CustomCheckBox>("cbPassword_").Checked = true;
            C<TextBox>("txtPassword_").Text = C<TextBox>("txtPasswordAgain_").Text = "adm1";
            C<TextBox>("txtUserPassword_").Text = C<TextBox>("txtUserPasswordAgain_").Text = "usr1";
            C<CustomButton>("btnFinish_").PerformClick();
            Assert.Equal(DialogResult.OK, dlg_.DialogResult);
        });
        // The reboot is the last request logged, so every setting was sent before it.
        Assert.Equal("Reboot", device_.Calls.Last());
        var nc = sensor_.NetworkConfig;
        // Ticking cbTelnet_ gives Telnet port 23, and choosing item 1 of the protocol list sets
        // both protocol fields to ProfiNET.
        Assert.Equal(new object[] { 23, true, "adm1", "usr1", "ProfiNET", "ProfiNET" },
            new object[] { nc.TelnetPort, nc.PasswordUsageEnabled, nc.Password, nc.UserPassword, nc.FactoryFloorProtocol, nc.ControllerFactoryFloorProtocol });
        Assert.Equal("10.1.2.9", sensor_.Rpc.GetIPConfig().IPAddr.ToString());
        Assert.Equal("Encoder", sensor_.IOMode);
        Assert.Empty(boxes_);
    }

    [Fact]
    public void InvalidIPConfigurationKeepsTheNetworkPageWithItsError()
    {
        Run(null, null, () =>
        {
            Step("stepNetwork_");
            C<IPAddressControl>("ipGateway_").Text = "192.168.7.1";
            Step("stepTelnet_");
            // Leaving the page is refused: the wizard still shows the network page, and its step
            // button stays checked.
            Assert.Same(C<Panel>("pageNetwork_"), C<CustomWizard>("wizard_").Wizard.SelectedControl);
            Assert.True(C<CustomRadioButton>("stepNetwork_").Checked);
            C<CustomButton>("btnFinish_").PerformClick();
            Assert.Equal(DialogResult.None, dlg_.DialogResult);
        });
        // Reported once: Finish keeps the page's invalid state until the page is validated again.
        Assert.Equal(new[] { Properties_ErrorMsg }, boxes_);
        // The constructor's gateway is still on the sensor, and no SetIPConfig request was sent.
        Assert.Equal("10.1.2.1", sensor_.Rpc.GetIPConfig().Gateway.ToString());
        Assert.DoesNotContain("SetIPConfig", device_.Calls);
    }

    /// <summary>
    /// The expected caption is read from the assembly's non-public resource class by reflection, so
    /// it follows whatever text the resources hold.
    /// </summary>
    static readonly string Properties_ErrorMsg = (string)typeof(Sensor).Assembly.GetType("Cognex.VS03.Properties.Resources")
        .GetProperty("ErrorMsg", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    [Fact]
    public void CancelAppliesNothingAndRevertsTheWhiteBalance()
    {
        Set("SetPersonalities", new[] { "4G7", "4G7C" });
        var doc = new CheckerDoc(sensor_, true);
        var before = sensor_.WhiteBalance;
        // The display holds a uniform 64×48 frame of value 100 when btnWhiteBalanceSet_ is
        // pressed.
        using (var display = new Display { Size = new Size(64, 48), Image = new ImageWrapper(new GrayImage(new Size(64, 48), Enumerable.Repeat((byte)100, 64 * 48).ToArray()), true) })
            Run(doc, display, () =>
            {
                ((RadioButton)C<TableLayoutPanel>("tblPersonalities_").Controls.Find("4G7C", false)[0]).Checked = true;
                Step("stepWhiteBalance_");
                C<CustomButton>("btnWhiteBalanceSet_").PerformClick();
                // Setting the white balance changes the sensor at once, before Finish, which is
                // why Cancel has to put the old value back.
                Assert.NotEqual(before.sum1, sensor_.WhiteBalance.sum1);
                Step("stepTelnet_");
                C<CustomCheckBox>("cbTelnet_").Checked = true;
                C<CustomButton>("btnCancel_").PerformClick();
            });
        Assert.Equal(before.sum1, sensor_.WhiteBalance.sum1);
        // TelnetPort is 0 here, against 23 after Finish in the first test, so the Telnet change
        // was not applied.
        Assert.Equal(0, sensor_.NetworkConfig.TelnetPort);
        Assert.Equal("4G7", sensor_.Personality);
        Assert.DoesNotContain(device_.Calls, c => c == "SetNetworkConfiguration" || c == "SetPersonality" || c == "Reboot");
    }

    [Fact]
    public void UnchangedFinishSendsNothingAndANewSensorWaitsForAPersonality()
    {
        // Finish with nothing changed sends no Set request and no reboot.
        Run(null, null, () => C<CustomButton>("btnFinish_").PerformClick());
        Assert.DoesNotContain(device_.Calls, c => c.StartsWith("Set") || c == "Reboot");

        // With an empty personality, Finish and the Telnet step stay disabled until a personality
        // is chosen; once 4G7 is chosen, the white-balance step stays disabled.
        Set("SetPersonality", "");
        Run(null, null, () =>
        {
            Assert.False(C<CustomButton>("btnFinish_").Enabled);
            Assert.False(C<CustomRadioButton>("stepTelnet_").Enabled);
            ((RadioButton)C<TableLayoutPanel>("tblPersonalities_").Controls.Find("4G7", false)[0]).Checked = true;
            Assert.True(C<CustomButton>("btnFinish_").Enabled);
            Assert.True(C<CustomRadioButton>("stepTelnet_").Enabled);
            Assert.False(C<CustomRadioButton>("stepWhiteBalance_").Enabled);
        });
    }
}
