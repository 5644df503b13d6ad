/*
 * Adds a Sensor menu to the main window whose items open dialogs modally over it, giving each the
 * FTP server, platform, sensor, document or display it needs. The personality and job-selection
 * commands reboot the sensor when their dialog is accepted and the result calls for it.
 */
using System;
using System.Windows.Forms;

namespace Cognex.VS03
{
    /// <summary>The main window's commands that open the top-level dialogs, each with what it needs.</summary>
    public partial class MainForm
    {
        partial void AddDialogs(MenuStrip menu)
        {
            Add(menu, "&Sensor", "&Network settings...", (Action)(() => ShowDialog(new NetworkSettingsDialog())),
                "&FTP server...", (Action)(() => ShowDialog(new FTPServerSettingsDialog(ftp_, platform_))),
                "&Personality...", (Action)Personality, "&Job selection...", (Action)SelectJobs,
                "&Manage jobs...", (Action)(() => ShowDialog(new ManageJobsDialog(platform_, sensor_, sensor_.Name, ".ckr2"))),
                "&Configuration...", (Action)(() => ShowDialog(new CheckerConfigurationDialog(sensor_, document_, display_))));
        }

        private DialogResult ShowDialog(Form dialog)
        {
            // The dialog is disposed as soon as it closes, so each menu command builds a new
            // instance every time.
            using (dialog)
                return dialog.ShowDialog(this);
        }

        private void Personality()
        {
            SelectPersonalityForm f = new SelectPersonalityForm(sensor_);
            // Reboots only when the user confirmed and the form reports that a reboot is needed;
            // on Cancel the && skips reading RebootNeeded.
            if (ShowDialog(f) == DialogResult.OK && f.RebootNeeded)
                sensor_.Rpc.Reboot();
        }

        /// <summary>The slot jobs and boot job chosen for the selected personality go to the sensor.</summary>
        private void SelectJobs()
        {
            PersonalityConfiguration p = new PersonalityConfiguration();
            p.Setup(sensor_);
            // Setup fills p from the sensor before the dialog edits it; Apply runs only on OK, and
            // the sensor reboots only when Apply returns true.
            if (ShowDialog(new JobSelection(platform_.RunnerPlatform, sensor_, sensor_.Name, p, sensor_.NetworkConfig)) == DialogResult.OK && p.Apply(sensor_))
                sensor_.Rpc.Reboot();
        }
    }
}
