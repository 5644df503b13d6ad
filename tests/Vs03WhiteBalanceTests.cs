/*
 * Starts a StandInSensor with "VS4 -colour" and opens CheckerConfigurationDialog over a 64 by 48
 * display of uniform gray level 100. It checks that Set leaves a custom white balance and that
 * Reset restores the factory sums. Page reaches the dialog's private fields by reflection to
 * select the white balance step, read the custom LED, press a button and finish.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using Cognex.CheckMate;
using Cognex.Utilities;
using Cognex.VS03;
using Cognex.Windows.Forms;
using Xunit;

// The configuration dialog's white balance page on the stand-in sensor started as a colour sensor.
public class Vs03WhiteBalanceTests
{
    // Opens the page, reads its "custom" light, clicks the button and finishes.
    static bool Page(Sensor sensor, Document doc, Display display, string button)
    {
        using (var dlg = new CheckerConfigurationDialog(sensor, doc, display))
        {
            // Looks up a private instance field by name; a wrong name makes GetField return null,
            // and GetValue then throws.
            T C<T>(string name) => (T)typeof(CheckerConfigurationDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
            dlg.Show();
            C<CustomRadioButton>("stepWhiteBalance_").Checked = true;
            // The LED is read before the click, so it shows the state the page opened with.
            bool custom = C<RealisticLed>("ledWhiteBalanceCustom_").Value;
            C<CustomButton>(button).PerformClick();
            C<CustomButton>("btnFinish_").PerformClick();
            return custom;
        }
    }

    [Fact]
    public void SetIsKeptAsCustomAndResetBringsBackTheFactorySums()
    {
        using (var standIn = new StandInSensor("VS4 -colour"))
        using (var display = new Display { Size = new Size(64, 48), Image = new ImageWrapper(new GrayImage(new Size(64, 48), Enumerable.Repeat((byte)100, 64 * 48).ToArray()), true) })
        {
            Sensor sensor = standIn.Sensor;
            var doc = new CheckerDoc(sensor, true);
            // Read before any Set, as the values to compare against later.
            WhiteBalance factory = sensor.WhiteBalance;
            Assert.False(Page(sensor, doc, display, "btnWhiteBalanceSet_"));
            Assert.True(sensor.WhiteBalance.valuesAreCustom);
            Assert.NotEqual(factory.sum1, sensor.WhiteBalance.sum1);
            // The second page opens with the LED on, so the custom state set by the first page
            // persisted on the sensor.
            Assert.True(Page(sensor, doc, display, "btnWhiteBalanceReset_"));
            // The fifth element is 0 for valuesAreCustom false, so one array comparison covers the
            // four sums and the flag.
            Assert.Equal(new[] { factory.sum1, factory.sum2, factory.sum3, factory.sum4, 0 },
                new[] { sensor.WhiteBalance.sum1, sensor.WhiteBalance.sum2, sensor.WhiteBalance.sum3, sensor.WhiteBalance.sum4, sensor.WhiteBalance.valuesAreCustom ? 1 : 0 });
        }
    }
}
