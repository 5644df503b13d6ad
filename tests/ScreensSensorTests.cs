/*
 * Drives the job-managing and job-selection dialogs against a StandInSensor on loopback, reaching
 * their private controls by reflection and pressing their buttons with PerformClick. It then
 * checks the sensor's flash listing and file contents over its Rpc calls. Each test instance
 * creates its own StandInSensor in a field initializer and disposes it in Dispose. The
 * JobSelection tests pump the message loop until the boot-job combo box has filled before choosing
 * jobs, and the conversion test answers message boxes with Yes from a timer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Cognex.Utilities;
using Cognex.VS03;
using Xunit;

// The screens against the stand-in sensor (stubs/SensorDevice) on free loopback ports, as the main window opens them.
public class ScreensSensorTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test starts with a fresh
    /// StandInSensor and its own flash contents.
    /// </summary>
    readonly StandInSensor standIn_ = new StandInSensor("VS2");
    Sensor sensor_ { get { return standIn_.Sensor; } }

    public void Dispose()
    {
        standIn_.Dispose();
    }

    static T Get<T>(object o, string name)
    {
        // Reads a private instance field by name; a misspelt name makes GetField return null, and
        // the test then fails with NullReferenceException rather than an assertion.
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    string[] SensorFileNames()
    {
        // Keeps only the names, in the order FlashDirectory returns them, so the assertions can
        // compare exact arrays.
        return sensor_.Rpc.FlashDirectory(false, false, new Version("7.0.18.0")).Select(e => e.Name).ToArray();
    }

    // A job copied from a PC folder to the sensor and back, renamed and deleted there, through the dialog's buttons.
    [Fact]
    public void ManageJobsCopiesToTheSensorAndBackRenamesAndDeletes()
    {
        string dir = Path.Combine(Path.GetTempPath(), "mj" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "a.ckr2"), "<job>1</job>");
        var platform = new Platform { RunnerPlatform = RunnerPlatform.Windows, WriteDriveFilter = "^/" };
        using (var dlg = new ManageJobsDialog(platform, sensor_, sensor_.Name, ".ckr2"))
        {
            dlg.Show();
            // Selecting the temp folder in the folder tree lets the file view list its only file,
            // a.ckr2, as item 0.
            Get<SkySoftware.FolderViewControl.FolderView>(dlg, "folderView1").SelectNode(dir, null, false);
            Get<SkySoftware.FileViewControl.FileView>(dlg, "fileView1").Items[0].Selected = true;
            Get<Button>(dlg, "cmdCopyToChecker_").PerformClick();
            Assert.Equal(new[] { "a.ckr2" }, SensorFileNames());
            Assert.Equal("<job>1</job>", sensor_.Rpc.FlashLoad("a.ckr2").FileContents);

            // The PC copy is deleted first, so only the copy back from the sensor can recreate it;
            // otherwise the next assertion would pass on the original file.
            File.Delete(Path.Combine(dir, "a.ckr2"));
            var sensorFiles = Get<SensorFiles>(dlg, "checkerFilesControl1");
            ListView list = Get<ListView>(sensorFiles, "list_");
            list.Items[0].Selected = true;
            Get<Button>(dlg, "cmdCopyToPC_").PerformClick();
            Assert.Equal("<job>1</job>", File.ReadAllText(Path.Combine(dir, "a.ckr2")));

            // Rename is called on the SensorFiles control itself rather than through a button, and
            // must return true.
            Assert.True(sensorFiles.Rename(list.Items[0], "b.ckr2"));
            Assert.Equal(new[] { "b.ckr2" }, SensorFileNames());
            list.Items[0].Selected = true;
            Get<Button>(dlg, "cmdDeleteFromChecker_").PerformClick();
            Assert.Empty(SensorFileNames());
            // The dialog's own list is checked as well, so the delete must update the view as well
            // as the flash.
            Assert.Equal(0, list.Items.Count);
        }
        Directory.Delete(dir, true);
    }

    // The current job saved on the sensor under a new name, and saved again after a change, is what the job manager lists.
    [Fact]
    public void SaveAsAndSaveStoreTheCurrentJobThatTheJobManagerLists()
    {
        // A return of 0 from SaveAs and Save is taken as success; adding a detector between them
        // changes the current job, so the final comparison shows that Save wrote the changed job
        // under the name SaveAs gave it.
        Assert.Equal(0, sensor_.Rpc.SaveAs("s.ckr2", 0, DateTime.Now.Ticks));
        sensor_.Rpc.CreateDetector("B1", "BrightnessDetector");
        Assert.Equal(0, sensor_.Rpc.Save(0, DateTime.Now.Ticks));
        using (var dlg = new ManageJobsDialog(new Platform { RunnerPlatform = RunnerPlatform.Windows }, sensor_, sensor_.Name, ".ckr2"))
        {
            dlg.Show();
            Assert.Equal(new[] { "s.ckr2" }, Get<ListView>(Get<SensorFiles>(dlg, "checkerFilesControl1"), "list_").Items.Cast<ListViewItem>().Select(i => i.Text));
        }
        Assert.Equal(sensor_.UploadJob(), sensor_.Rpc.FlashLoad("s.ckr2").FileContents);
    }

    // The jobs chosen for a slot and for the start are kept by OK and reach the sensor when applied.
    [Fact]
    public void JobSelectionOkStoresSlotJobsThatReachTheSensor()
    {
        sensor_.Rpc.FlashStore("a.ckr2", 0, DateTime.Now.Ticks, sensor_.UploadJob());
        var config = new PersonalityConfiguration();
        config.Setup(sensor_);
        using (var dlg = new JobSelection(RunnerPlatform.Windows, sensor_, sensor_.Name, config, sensor_.NetworkConfig))
        {
            dlg.Show();
            var boot = Get<ComboBox>(dlg, "cboBootJobs_");
            // Pumps the message loop for at most 250 × 20 ms, about five seconds, until the
            // boot-job list holds at least two items, so the jobs are there before one is
            // selected.
            for (int i = 0; i < 250 && boot.Items.Count < 2; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // The first combo box in the job table is the first slot, read back below as jobs_[0].
            Get<TableLayoutPanel>(dlg, "tableJobs_").Controls.OfType<ComboBox>().First().SelectedItem = "a.ckr2";
            boot.SelectedItem = "a.ckr2";
            Get<RadioButton>(dlg, "radioExplicitJob_").Checked = true;
            Get<Button>(dlg, "cmdOK_").PerformClick();
        }
        Assert.Equal("a.ckr2", config.selectableJobs_[config.SelectedPersonality].jobs_[0]);
        // Apply is expected to return false here; the lines after it read the slot job and the
        // explicit boot job back from the sensor.
        Assert.False(config.Apply(sensor_));
        Assert.Equal("a.ckr2", sensor_.Rpc.GetJobs()[0]);
        Assert.Equal("a.ckr2", sensor_.Rpc.GetExplicitBootJobName());
        Assert.True(sensor_.Rpc.GetExplicitBootJobEnable());
    }

    // A job written before the sensor's partially compatible version is marked in a slot, holds OK back, and a click on
    // the mark (answered Yes) converts it on the sensor.
    [Fact]
    public void JobSelectionConvertsAnOlderJobOnTheSensor()
    {
        // Replacing the version text in the uploaded job stores a job that reports the older
        // version; the last assertion checks that conversion wrote the newer one back.
        sensor_.Rpc.FlashStore("old.ckr2", 0, DateTime.Now.Ticks, sensor_.UploadJob().Replace("8.1.271.0", "7.5.0.0"));
        var config = new PersonalityConfiguration();
        config.Setup(sensor_);
        using (var dlg = new JobSelection(RunnerPlatform.Windows, sensor_, sensor_.Name, config, sensor_.NetworkConfig))
        using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
        {
            // Every 50 ms, each open LocalizedMessageBox is given DialogResult Yes, which accepts
            // the conversion prompt the click raises.
            timer.Tick += delegate { foreach (Form f in Application.OpenForms.OfType<Cognex.Windows.Forms.LocalizedMessageBox>().ToList()) f.DialogResult = DialogResult.Yes; };
            timer.Start();
            dlg.Show();
            for (int i = 0; i < 250 && Get<ComboBox>(dlg, "cboBootJobs_").Items.Count < 2; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            var table = Get<TableLayoutPanel>(dlg, "tableJobs_");
            var slot = table.Controls.OfType<ComboBox>().First();
            slot.SelectedItem = "old.ckr2";
            // With the old job in a slot, OK stays disabled until that job has been converted.
            Assert.False(Get<Button>(dlg, "cmdOK_").Enabled);
            // The mark sits in the table cell to the right of the slot's combo box, in the same
            // row.
            var mark = table.GetControlFromPosition(table.GetColumn(slot) + 1, table.GetRow(slot));
            // The private click handler is invoked with the mark as sender, as a real click on it
            // would.
            typeof(JobSelection).GetMethod("OnPictureBoxClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dlg, new object[] { mark, EventArgs.Empty });
            Assert.True(Get<Button>(dlg, "cmdOK_").Enabled);
        }
        Assert.Contains("<Version>8.1.271.0</Version>", sensor_.Rpc.FlashLoad("old.ckr2").FileContents);
    }
}
