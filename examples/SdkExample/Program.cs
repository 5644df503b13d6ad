// Example of the SDK: finds a checker by discovery (or by the IP address given), connects, prints its
// name, firmware and jobs, changes to the job named on the command line and shows its live images
// with the result overlays, triggering twice a second.
// Usage: SdkExample [JOB] [IP]
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Cognex.Checker.SDK.Core;
using Cognex.Checker.SDK.UserInterface;

namespace SdkExample
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the thread that runs the form and the
        /// password dialog.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The repository is disposed in the finally block, so this also happens after the
            // early returns and when a call below throws.
            CheckerRepository repository = CheckerRepository.Instance;
            try
            {
                // A second argument is parsed as the checker's IP address, and IPAddress.Parse
                // throws on text that is not one; with one argument or none, discovery is used
                // instead.
                IChecker checker = Find(repository, args.Length > 1 ? IPAddress.Parse(args[1]) : null);
                if (checker == null)
                {
                    Console.WriteLine("no checker found");
                    return;
                }
                // Each time the checker asks for a login, the user is fixed as admin and the
                // password comes from the masked dialog of Ask.
                checker.AuthenticationNeeded += (s, login) =>
                {
                    login.User = "admin";
                    login.Password = Ask("Password of " + checker.Name);
                    login.Cancel = false;
                };
                checker.LoginFinished += (s, result) => Console.WriteLine("login: " + result);
                // When Connect reports failure the program ends quietly; the finally block still
                // disposes the repository.
                if (!checker.Connect())
                    return;
                Console.WriteLine("checker " + checker.Name + ", firmware " + checker.FirmwareName + " " + checker.FirmwareVersion);
                Console.WriteLine("jobs: " + string.Join(", ", checker.JobsArray.Select(j => j.Name)));
                // Without a job argument no job change is tried and the checker keeps its current
                // job.
                Job job = args.Length > 0 ? checker.JobByName(args[0]) : null;
                if (job != null)
                    Console.WriteLine("change to " + job + ": " + (checker.ChangeJob(job) ? "done" : "failed"));
                Console.WriteLine("current job: " + checker.CurrentJob);

                // The cast throws InvalidCastException when the checker object does not implement
                // IChecker4Gx, so the live view and triggering work only with such checkers.
                IChecker4Gx gx = (IChecker4Gx)checker;
                gx.TriggerEnable = true;
                Form form = new Form { Text = checker.Name + " - " + checker.CurrentJob, ClientSize = new Size(660, 500) };
                CheckerDisplay display = new CheckerDisplay { Dock = DockStyle.Fill, DisplayAcquiredImages = true };
                form.Controls.Add(display);
                // The checker is handed to the display in Load, once Application.Run is showing
                // the form.
                form.Load += (s, e) => display.Checker = checker;
                // Each tick flips Trigger, so with 250 ms ticks the signal turns true every 500
                // ms, giving two rising edges a second; the Windows Forms timer ticks on the UI
                // thread, between the messages Application.Run handles.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 250, Enabled = true };
                timer.Tick += (s, e) => gx.Trigger = !gx.Trigger;
                // Run blocks until the form is closed; only then is the checker disconnected.
                Application.Run(form);
                checker.Disconnect();
            }
            finally
            {
                repository.Dispose();
            }
        }

        /// <summary>
        /// With an address, any result of AddCheckerByIP other than Found gives null at once;
        /// otherwise the method waits up to 10 seconds for a Found event and gives null on timeout.
        /// </summary>
        static IChecker Find(CheckerRepository repository, IPAddress address)
        {
            DeviceToken token = null;
            ManualResetEvent found = new ManualResetEvent(false);
            // The handler is attached before discovery starts or the address is added, so a device
            // reported at once still sets the event; a later Found replaces the token.
            repository.Found += (s, e) => { token = e.Data; found.Set(); };
            if (address == null)
                repository.StartDiscovery();
            else if (repository.AddCheckerByIP(address) != DiscoveryResult.Found)
                return null;
            return found.WaitOne(10000) ? repository.GetCheckerObject(token) : null;
        }

        static string Ask(string question)
        {
            Form f = new Form { Text = question, ClientSize = new Size(300, 30), FormBorderStyle = FormBorderStyle.FixedDialog };
            TextBox box = new TextBox { Dock = DockStyle.Fill, UseSystemPasswordChar = true };
            // Enter closes the dialog; closing it any other way also returns whatever has been
            // typed, which may be an empty string.
            box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) f.Close(); };
            f.Controls.Add(box);
            f.ShowDialog();
            return box.Text;
        }
    }
}
