/*
 * Drives the program's CheckerDoc against an in-process SimulatorSensor and checks that what the
 * document holds matches what the sensor reports through its Rpc interface. NewJob builds a fresh
 * job with a placed part finder and fourteen detectors. Each test makes its own sensor and job, so
 * no detector list carries over between tests. The tests cover creation, rename and delete, an
 * upload downloaded into a second sensor, the version checks on a job's text, a run's results, and
 * undo. Check wraps the static content check with a timer that closes any LocalizedMessageBox the
 * check raises.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Cognex.CheckMate;
using Cognex.Mathematics;
using Cognex.Utilities;
using Cognex.VS03;
using Cognex.Windows.Forms;
using Xunit;

// The program's own Document on the simulated sensor.
public class Vs03SimulatorTests
{
    // Document's unit defaults read the culture's region, which the invariant culture has none of.
    public Vs03SimulatorTests()
    {
        // xUnit builds a new instance for every test, so this runs before each one and every test
        // sees the same culture.
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
    }

    static Sensor NewSensor()
    {
        // Each call makes a separate simulator, so the sensors of two tests never share state.
        return new Sensor(new SimulatorSensor(1024));
    }

    // A new job with a part finder and one detector of each kind the document reads back.
    static CheckerDoc NewJob(Sensor sensor)
    {
        // Opened with true for a job about to be built; the download test opens its copy with
        // false and expects the detectors already on the sensor to be read back.
        var doc = new CheckerDoc(sensor, true);
        // Placed on the image as the display does it: a drag, then the part finder joins the job.
        using (var display = new Display { Size = new Size(800, 480), Image = new ImageWrapper(new GrayImage(800, 480)) })
        {
            var pf = new PartFinder();
            // The calls follow a mouse placement: start, press, drag, release. The drag from
            // (100,100) to (160,150) spans 60 by 50 pixels, and only the release is given the
            // sensor.
            pf.PlacementStart(display);
            pf.PlacementMouseDown(display, new MouseEventArgs(MouseButtons.Left, 1, 100, 100, 0));
            pf.PlacementMouseMove(display, new MouseEventArgs(MouseButtons.Left, 1, 160, 150, 0));
            pf.PlacementMouseUp(display, new MouseEventArgs(MouseButtons.Left, 1, 160, 150, 0), doc.LocalSensor);
            doc.PartFinder = pf;
        }
        // There is one instance of each of fourteen types; the first test expects fourteen
        // distinct type names on the sensor.
        foreach (Detector d in new Detector[] { new BrightnessDetector(), new ContrastDetector(), new PatternDetector(),
            new RsiPatternDetector(), new RsiPatternPositionDetector(), new ColorDetector(), new PfContourDetector(),
            new PfContourPositionDetector(), new WidthDetector(), new HeightDetector(), new EdgePositionDetector(),
            new EdgePresenceDetector(), new CircleDetector(), new AreaPositionDetector() })
            doc.Detectors.Add(d);
        return doc;
    }

    static string[] Names(Sensor sensor)
    {
        // Names are read from the sensor, not the document, so assertions test the device's own
        // state.
        return sensor.Rpc.ListDetectors().Select(d => d.Name).ToArray();
    }

    [Fact]
    public void NewJobCreatesEachDetectorOnTheSimulator()
    {
        Sensor sensor = NewSensor();
        CheckerDoc doc = NewJob(sensor);
        // Assert.Equal compares sequences element by element, so the sensor must list detectors in
        // the order they were added.
        Assert.Equal(doc.Detectors.Select(d => d.Name), Names(sensor));
        Assert.Equal(14, sensor.Rpc.ListDetectors().Select(d => d.TypeName).Distinct().Count());
        Assert.Equal("PartFinder", sensor.Rpc.ListPartFinders().Single().TypeName);
    }

    [Fact]
    public void RenamedAndDeletedDetectorFollowOnTheSensor()
    {
        Sensor sensor = NewSensor();
        CheckerDoc doc = NewJob(sensor);
        Detector d = doc.Detectors[0];
        // The threshold is set before the rename, so reading it back under the new name shows the
        // setting moved with the detector.
        d.Threshold = 42;
        string old = d.Name;
        d.Name = "Renamed";
        Assert.Contains("Renamed", Names(sensor));
        Assert.DoesNotContain(old, Names(sensor));
        Assert.Equal(42, sensor.Rpc.GetGadgetThreshold("Renamed"));
        doc.Detectors.Remove(d);
        Assert.DoesNotContain("Renamed", Names(sensor));
        // Fourteen added, one removed, leaves 13.
        Assert.Equal(13, Names(sensor).Length);
    }

    [Fact]
    public void UploadedJobDownloadedIntoANewDocumentHoldsTheSameDetectors()
    {
        CheckerDoc doc = NewJob(NewSensor());
        for (int i = 0; i < doc.Detectors.Count; i++)
            doc.Detectors[i].Threshold = 10 + i;
        doc.WindowMode = true;
        Sensor other = NewSensor();
        // The second sensor gets only the uploaded text, so the copy can know only what that text
        // carries, including WindowMode.
        other.DownloadJob(doc.LocalSensor.UploadJob());
        var copy = new CheckerDoc(other, false);
        // Type name, detector name and threshold are joined for each detector and compared in
        // order.
        Assert.Equal(doc.Detectors.Select(d => d.GetType().Name + d.Name + d.Threshold),
            copy.Detectors.Select(d => d.GetType().Name + d.Name + d.Threshold));
        Assert.IsType<PartFinder>(copy.PartFinder);
        Assert.True(copy.WindowMode);
    }

    // The job checks show a message box for some refusals even with warnings off: close it.
    static string Check(Sensor sensor, string job, out Document.ContentStatus status, out int shown)
    {
        // n counts the boxes closed and is handed back through shown.
        int n = 0;
        bool dirty = false;
        // A Forms timer ticks on the UI thread's message loop, which a modal box keeps pumping
        // while the check waits on it.
        using (var timer = new Timer { Interval = 50 })
        {
            // ToList copies the forms first, because closing one changes Application.OpenForms
            // during the loop.
            timer.Tick += delegate { foreach (Form f in Application.OpenForms.OfType<LocalizedMessageBox>().ToList()) { n++; f.Close(); } };
            timer.Start();
            string result = Document.CheckDocumentContents(null, sensor, job, false, false, null, null, out status, ref dirty);
            shown = n;
            return result;
        }
    }

    [Fact]
    public void JobCheckPassesCurrentConvertsOlderAndRefusesBrokenAndNewer()
    {
        Sensor sensor = NewSensor();
        string job = NewJob(sensor).LocalSensor.UploadJob();
        Document.ContentStatus status;
        int shown;
        // An unchanged job comes back unchanged, with status Original.
        Assert.Equal(job, Check(sensor, job, out status, out shown));
        Assert.Equal(Document.ContentStatus.Original, status);

        // With the "fileVersionInfo" marker renamed, the check returns null with
        // VersionNoSupported.
        Assert.Null(Check(sensor, job.Replace("fileVersionInfo", "x"), out status, out shown));
        Assert.Equal(Document.ContentStatus.VersionNoSupported, status);

        Assert.Null(Check(sensor, job.Replace("<Partial>8.1.271.0</Partial>", "<Partial>9.0.0.0</Partial>"), out status, out shown));
        Assert.Equal(Document.ContentStatus.CompatibilityFailure, status);
        Assert.Equal(1, shown);

        string converted = Check(sensor, job.Replace("8.1.271.0", "7.5.0.0"), out status, out shown);
        Assert.Equal(Document.ContentStatus.Translated, status);
        Assert.Contains("<Partial>8.1.271.0</Partial>", converted);
    }

    // Each detector takes the centre of the result that bears its name, and the document the run's input state.
    [Fact]
    public void RunOnAGrayImageGivesEachDetectorItsResult()
    {
        CheckerDoc doc = NewJob(NewSensor());
        for (int i = 0; i < doc.Detectors.Count; i++)
            doc.LocalSensor.Rpc.SetDetectorCenter(doc.Detectors[i].Name, new Vector2D(i, 2 * i));
        bool ran = false;
        doc.Ran += delegate { ran = true; };
        doc.Run(new ImageWrapper(new GrayImage(800, 480)), 5, DocumentRunMode.Snap);
        Assert.True(ran);
        Assert.Equal(5, doc.LastUserInputState);
        Assert.Equal(doc.Detectors.Select((d, i) => new Vector2D(i, 2 * i)), doc.Detectors.Select(d => d.Centre));
    }

    [Fact]
    public void UndoBringsBackADeletedDetector()
    {
        Sensor sensor = NewSensor();
        CheckerDoc doc = NewJob(sensor);
        var undo = new UndoBuffer<Document>();
        // Clear records the starting document; Push after the removal records the deleted state;
        // Undo then returns the earlier one.
        undo.Clear(doc);
        string name = doc.Detectors[0].Name;
        doc.Detectors.RemoveAt(0);
        undo.Push(doc);
        Document back = undo.Undo();
        // The returned document is given the sensor first, and only then is the restored detector
        // expected on the sensor again.
        back.Sensor = sensor;
        Assert.Equal(name, back.Detectors[0].Name);
        Assert.True(back.Detectors[0].CanSelect);
        Assert.Contains(name, Names(sensor));
    }
}
