/*
 * Starts CheckerDevice.exe under mono with two job files in a temp folder and finds it through the
 * SDK's CheckerRepository. The tests then check discovery, connecting, listing and changing jobs,
 * the events of one triggered inspection, a failed login, and a backup/restore round trip. Start
 * has to run before Get, since Get uses the repository and the device that Start sets up. Dispose
 * releases the repository, kills the process if it still runs and removes the folder. Each
 * blocking wait is limited to ten seconds, so a silent device fails the test instead of hanging
 * it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Cognex.Checker.SDK.Core;
using Cognex.Cnx.Net.Implementation;
using Xunit;

// These tests and CoreGffpTests both need UDP port 7733 (fixed in EnetGFFP): no test classes in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The SDK's jobs against the stand-in device (stubs/CheckerDevice), started on free loopback ports.
public class SdkTests : IDisposable
{
    readonly string dir_ = Path.Combine(Path.GetTempPath(), "sdk" + Guid.NewGuid().ToString("N"));
    Process device_;
    CheckerRepository repository_;

    /// <summary>Starts the stand-in with the jobs Bottles (slot 0, two tools) and Caps (slot 1) and points discovery at it.</summary>
    void Start(string extra = "")
    {
        Directory.CreateDirectory(dir_);
        // Bottles has two tool lines, which the trigger test expects as two sensor results centred
        // at x 320 and 120; Caps has one.
        File.WriteAllText(Path.Combine(dir_, "Bottles.job"), "coil Reject\ntool 1 320 240 160 120\ntool 6 120 100 80 60\n");
        File.WriteAllText(Path.Combine(dir_, "Caps.job"), "tool 9 200 300 100 100\n");
        // The discovery query port is set to a free UDP port before the device starts, and the
        // same number goes to the device as its -discovery argument.
        CnxCogNamerListener.QueryPort = StandInSensor.FreePort(SocketType.Dgram);
        string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CheckerDevice.exe");
        // The arguments are the executable path, a free TCP port, the name SDK1 that discovery
        // reports, the job folder, the discovery port, then any extra options the test passes.
        device_ = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + StandInSensor.FreePort(SocketType.Stream) + " SDK1 \"" + dir_ + "\" -discovery "
            + CnxCogNamerListener.QueryPort + " " + extra) { UseShellExecute = false, RedirectStandardOutput = true });
        // The device's first line of standard output is taken as its ready signal; the test fails
        // if none arrives within ten seconds.
        Assert.True(device_.StandardOutput.ReadLineAsync().Wait(10000));
        repository_ = CheckerRepository.Instance;
    }

    IChecker Get()
    {
        DeviceToken token = null;
        ManualResetEvent found = new ManualResetEvent(false);
        // The handler is attached before AddCheckerByIP, so a Found raised while that call runs is
        // not missed.
        repository_.Found += (s, e) => { token = e.Data; found.Set(); };
        Assert.Equal(DiscoveryResult.Found, repository_.AddCheckerByIP(IPAddress.Loopback));
        Assert.True(found.WaitOne(10000));
        return repository_.GetCheckerObject(token);
    }

    static T Within<T>(Func<T> f)
    {
        // Runs f on the thread pool, so a call that never returns fails the test after ten seconds
        // instead of blocking it.
        Task<T> t = Task.Run(f);
        Assert.True(t.Wait(10000), "timed out");
        return t.Result;
    }

    public void Dispose()
    {
        if (repository_ != null)
            repository_.Dispose();
        if (device_ != null && !device_.HasExited)
            device_.Kill();
        if (Directory.Exists(dir_))
            Directory.Delete(dir_, true);
    }

    [Fact]
    public void DiscoveryFindsTheChecker()
    {
        Start("-bits 0");
        DeviceToken token = null;
        ManualResetEvent found = new ManualResetEvent(false);
        repository_.Found += (s, e) => { token = e.Data; found.Set(); };
        repository_.StartDiscovery();
        Assert.True(found.WaitOne(10000));
        Assert.Equal("SDK1", token.Name);
        Assert.Equal(IPAddress.Loopback, token.IPAddress);
    }

    [Fact]
    public void ConnectListsJobsAndChangesJob()
    {
        Start();
        IChecker checker = Get();
        Assert.True(checker.Connect());
        Assert.Equal(new[] { "Bottles", "Caps" }, checker.JobsArray.Select(j => j.Name));
        Assert.Equal("Bottles", checker.CurrentJob.Name);
        Assert.True(Within(() => checker.ChangeJob(checker.JobByName("Caps"))));
        Assert.Equal("Caps", checker.CurrentJob.Name);
    }

    [Fact]
    public void TriggerSendsImageResultAndStats()
    {
        Start();
        IChecker4Gx checker = (IChecker4Gx)Get();
        Assert.True(checker.Connect());
        ImageAcquiredEventArgs image = null;
        ResultDataEventArgs result = null;
        // The count of three matches the three handlers below, and each handler signals once per
        // event it receives.
        CountdownEvent events = new CountdownEvent(3);
        checker.ImageAcquired += (s, e) => { image = e; events.Signal(); };
        checker.ResultDataEvent += (s, e) => { result = e; events.Signal(); };
        checker.OnProductionStats += (s, e) => events.Signal();
        checker.TriggerEnable = true;
        checker.Trigger = true;
        Assert.True(events.Wait(10000));
        Assert.Equal(new System.Drawing.Size(640, 480), image.ImageSize);
        // The first pixel is read at ImageDataOffset, not at index 0, because the image data
        // starts at that offset.
        Assert.Equal(200, image.ImageData[image.ImageDataOffset]);
        Assert.Equal(2, result.ResultDataHeader.NumOfSensors);
        Assert.Equal(new[] { 320, 120 }, result.SensorData.Select(d => d.SensorCenterX));
        Assert.Equal(1, checker.ProductionStats.Inspections);
    }

    [Fact]
    public void WrongPasswordFailsTheLogin()
    {
        Start("-bits 0 -password secret");
        IChecker checker = Get();
        LoginResult? result = null;
        checker.LoginFinished += (s, r) => result = r;
        // The prompt is answered with a wrong password and Cancel false, so Connect goes on to try
        // the login and fails, and LoginFinished reports why.
        checker.AuthenticationNeeded += (s, login) => { login.User = "admin"; login.Password = "wrong"; login.Cancel = false; };
        Assert.False(checker.Connect());
        Assert.Equal(LoginResult.WrongUserOrPassword, result);
        // The same checker then connects once the right credentials are passed directly.
        Assert.True(checker.Connect(new LoginInfo("admin", "secret"), false));
    }

    [Fact]
    public void BackupThenRestoreRoundTripsTheFiles()
    {
        Start("-bits 0");
        IChecker4Gx checker = (IChecker4Gx)Get();
        // The backup goes to a sibling of the job folder, which Dispose does not remove, so the
        // finally block deletes it.
        string saved = dir_ + "-backup";
        try
        {
            Assert.True(checker.Backup(saved));
            string bottles = File.ReadAllText(Path.Combine(dir_, "Bottles.job"));
            // After the backup, one job file is overwritten and the other deleted, so the restore
            // has to bring back both the content and the missing file.
            File.WriteAllText(Path.Combine(dir_, "Bottles.job"), "changed");
            File.Delete(Path.Combine(dir_, "Caps.job"));
            Assert.True(checker.Restore(saved));
            Assert.Equal(bottles, File.ReadAllText(Path.Combine(dir_, "Bottles.job")));
            Assert.Equal(new[] { "Bottles", "Caps" }, checker.JobsArray.Select(j => j.Name));
        }
        finally
        {
            Directory.Delete(saved, true);
        }
    }
}
