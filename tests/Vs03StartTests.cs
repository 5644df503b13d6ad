using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cognex.CheckMate;
using Cognex.Utilities;
using Cognex.VS03;
using Cognex.Windows.Forms;
using Xunit;

// The program's start against the stand-in sensor (stubs/SensorDevice), started on free loopback ports.
public class Vs03StartTests : IDisposable
{
    readonly StandInSensor standIn_ = new StandInSensor("VS1 -firmware 8.0.0.0 -password pw -reset 0");
    Sensor sensor_ { get { return standIn_.Sensor; } }

    public void Dispose()
    {
        standIn_.Dispose();
    }

    [Fact]
    public void OlderFirmwareIsUpgradedWithTheProgramsFile()
    {
        using (var form = new Form())
        using (var timer = new Timer { Interval = 50 })
        {
            FirmwareResponsible firmware = new FirmwareResponsible(new Platform(), form);
            Assert.Equal(ModelAndAppCompatibility.Upgrade, firmware.CheckFirmwareCompatibility(UserLevel.Developer, sensor_));
            // Closes the "updated" message (and any error box after it).
            timer.Tick += delegate
            {
                // The progress dialog is left open so the upload it belongs to is not cut short.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !(f is IndeterminateProgressDialog)).ToList())
                    f.Close();
            };
            timer.Start();
            using (Stream s = File.OpenRead(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CheckMate.hex")))
                Assert.True(firmware.UploadLDR(sensor_, s, true));
        }
        Assert.Equal(new Version(8, 1, 271, 0), sensor_.FirmwareVersion);
    }

    [Fact]
    public void DetectorAddedToTheDocumentIsOnTheSensor()
    {
        CheckerDoc doc = new CheckerDoc(sensor_, false);
        doc.Detectors.Add(new ContrastDetector());
        Assert.Equal(new[] { doc.Detectors[0].Name }, sensor_.Rpc.ListDetectors().Select(d => d.Name));
        // The first ContrastDetector on an empty sensor is named Contrast1.
        Assert.Equal("Contrast1", doc.Detectors[0].Name);
    }

    [Fact]
    public void WrongPasswordAsksAgainUntilTheRightOne()
    {
        // Two wrong entries, then the right one. Dequeue on an empty queue throws, so an empty
        // queue at the end means exactly three Log In dialogs were shown.
        var typed = new Queue<string>(new[] { "x", "x", "pw" });
        using (var timer = new Timer { Interval = 50 })
        {
            // Types into each Log In shown; the firmware question is closed (no upload).
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                    if (f is LoginDialog)
                    {
                        f.Controls.Find("txtPassword", true)[0].Text = typed.Dequeue();
                        ((IButtonControl)f.AcceptButton).PerformClick();
                    }
                    else
                        f.Close();
            };
            timer.Start();
            Assert.True(Program.Start(null, new Platform(), sensor_));
        }
        Assert.Empty(typed);
    }

    [Fact]
    public void PasswordResetWaitsForThePowerCycleThenNoneIsAsked()
    {
        // Runs on a pool thread because the reset blocks until the device is power cycled.
        Task<bool> reset = Task.Run(() => Sensor.ResetPassword(sensor_, "127.0.0.1"));
        // The reset is still waiting after two seconds, before any restart.
        Assert.False(reset.Wait(2000));
        standIn_.Restart("VS1 -password pw");
        Assert.True(reset.Wait(20000) && reset.Result);
        // Once the reset has finished, the sensor asks for no password.
        Assert.False(sensor_.Rpc.AuthenticationRequired());
    }
}
