using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Cognex.CheckMate;
using Cognex.Cnx.Net.Implementation;
using Cognex.Utilities;
using Cognex.VS03Shared;
using AuthenticationResult = Cognex.Checker.SDK.Core.RPC.AuthenticationResult;

[assembly: AssemblyVersion("8.1.271.0")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace Cognex.VS03
{
    /// <summary>The program's start: the sensor (or the simulator alone), its firmware, its job and the main window.</summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Platform platform = new Platform();
            platform.RunnerPlatform = RunnerPlatform.Windows;
            platform.WriteDriveFilter = platform.WriteDriveFilterForLargeFiles = @"^([a-zA-Z]:|/)";
            FtpServer ftp = new FtpServer();
            using (ENetSensorConnectionManager manager = new ENetSensorConnectionManager())
            {
                Sensor sensor = Connect(manager, args.Length > 0 ? args[0] : null);
                MainForm form = new MainForm(platform, ftp, sensor ?? new Sensor(new SimulatorSensor(1024)));
                ftp.SetErrorHandler(form);
                ftp.UpOnStartup();
                form.Load += (s, e) => form.Document = new CheckerDoc(form.Sensor, false);
                // Before the window shows: Mono raises Shown (and its trigger) even when Load closes it.
                if (sensor == null || Start(form, platform, sensor))
                    Application.Run(form);
            }
            ftp.Stop();
        }

        /// <summary>
        /// A sensor on the first device found, or on the one at the address given; null when none answers. A colour sensor's
        /// white balance gives the gains of its images' demosaic (saved, so Cancel of the white balance page restores them).
        /// </summary>
        internal static Sensor Connect(ENetSensorConnectionManager manager, string address)
        {
            ISensor found = null;
            manager.DeviceArrived += (s, e) => { if (found == null) found = e.Data; };
            manager.RefreshDeviceList(address == null ? null : new CnxCogNamerDevice(new Dictionary<string, string> { { "ip", address } }));
            Sensor sensor = found == null ? null : new Sensor(found);
            if (sensor != null && sensor.SupportsColor())
            {
                ImageWrapper.UpdateWhiteBalance(sensor.WhiteBalance);
                ImageWrapper.SaveValues();
            }
            return sensor;
        }

        /// <summary>Signs in when the sensor asks for it, then checks its firmware and uploads the program's when needed.</summary>
        internal static bool Start(Form form, Platform platform, Sensor sensor)
        {
            UserLevel level = UserLevel.Developer;
            for (bool ask = sensor.Rpc.AuthenticationRequired(); ask; )
            {
                using (LoginDialog login = new LoginDialog(sensor))
                {
                    if (login.ShowDialog() != DialogResult.OK)
                        return false;
                    AuthenticationResult r = sensor.Rpc.AuthenticateEx(login.LoginAsViewer ? "viewer" : Sensor.DefaultUsername, login.Password);
                    // A wrong password asks again; as the SDK's login: a sensor in setup or a taken session refuses the sign-in.
                    ask = r == AuthenticationResult.AuthBadPassword;
                    if (!ask && r != AuthenticationResult.AuthOK && r != AuthenticationResult.AuthAdminOK
                        && r != AuthenticationResult.AuthUserOK && r != AuthenticationResult.AuthViewerOK)
                        return false;
                    if (r == AuthenticationResult.AuthViewerOK)
                        level = UserLevel.User;
                }
            }
            FirmwareResponsible firmware = new FirmwareResponsible(platform, form);
            ModelAndAppCompatibility c = firmware.CheckFirmwareCompatibility(level, sensor);
            if (firmware.EmbeddedFirmwareUploadRequired(c) && firmware.UserWantsUpload(c, sensor.Name))
                using (Stream s = File.OpenRead(Path.Combine(Application.StartupPath, "CheckMate.hex")))
                    firmware.UploadLDR(sensor, s, true);
            return c != ModelAndAppCompatibility.Error;
        }
    }
}
