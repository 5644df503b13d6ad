using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cognex.CheckMate;
using Cognex.Utilities;
using Cognex.VS03;
using Cognex.Windows.Forms;
using Xunit;

// What the main window shows: a part finder placed from the Add menu, a colour sensor's white balance in its images.
public class Vs03MainWindowTests
{
    static void On(Display display, string handler, object e)
    {
        typeof(Display).GetMethod("On" + handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(display, new[] { e });
    }

    // Add > PartFinder, then a drag on the image (painted meanwhile): the part finder joins the job and shows its editor.
    [Fact]
    public void PartFinderIsPlacedByADragOnTheImage()
    {
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        using (var form = new MainForm(new Platform(), new FtpServer(), new Sensor(new SimulatorSensor(1024))))
        using (var bitmap = new Bitmap(800, 480))
        using (Graphics g = Graphics.FromImage(bitmap))
        {
            form.Show();
            form.Document = new CheckerDoc(form.Sensor, false);
            Display display = form.Controls.OfType<Display>().Single();
            ((ToolStripMenuItem)form.MainMenuStrip.Items[1]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "PartFinder").PerformClick();
            On(display, "MouseMove", new MouseEventArgs(MouseButtons.None, 0, 100, 100, 0));
            On(display, "MouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0));
            On(display, "MouseMove", new MouseEventArgs(MouseButtons.Left, 0, 200, 180, 0));
            On(display, "Paint", new PaintEventArgs(g, display.ClientRectangle));
            On(display, "MouseUp", new MouseEventArgs(MouseButtons.Left, 1, 200, 180, 0));
            Application.DoEvents();
            Assert.NotEqual(0, Assert.IsType<PartFinder>(form.Document.PartFinder).SearchRegion.Width);
            Assert.Single(form.Controls.Find("PartFinderEditor", true));
        }
    }

    // A uniform frame's blue: unity gains before the sensor connects, its factory white balance then, a set one, the factory one again.
    [Fact]
    public void ColourSensorsWhiteBalanceGivesTheImagesGains()
    {
        ImageWrapper.UpdateWhiteBalance(WhiteBalance.Unity());
        using (var standIn = new StandInSensor("VS5 -colour"))
        {
            Sensor sensor = standIn.Sensor;
            System.Func<byte> blue = () => new ImageWrapper(new GrayImage(new Size(4, 4), Enumerable.Repeat((byte)100, 16).ToArray()), true).Planar.BluePixels[5];
            byte factory = blue();
            sensor.WhiteBalance = WhiteBalance.Unity();
            byte unity = blue();
            sensor.ResetWhiteBalanceToMfg();
            Assert.Equal(new byte[] { 205, 100, 205 }, new[] { factory, unity, blue() });
        }
    }
}
