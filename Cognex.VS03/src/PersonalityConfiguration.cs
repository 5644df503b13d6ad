using System.Collections.Generic;

namespace Cognex.VS03
{
    /// <summary>
    /// The sensor's personality and I/O mode with the job slots of each personality: read by
    /// Setup, changed by the dialogs, written back to the sensor by Apply.
    /// </summary>
    public class PersonalityConfiguration
    {
        public Dictionary<string, SelectableJobs> selectableJobs_ = new Dictionary<string, SelectableJobs>();

        public string SelectedPersonality { get; set; }

        public string SelectedIOMode { get; set; }

        public string[] Personalities { get; private set; }

        public string[] SupportedIOModes { get; private set; }

        public void Setup(Sensor sensor)
        {
            Personalities = sensor.Personalities;
            SupportedIOModes = sensor.SupportedIOModes;
            SelectedPersonality = sensor.Personality;
            SelectedIOMode = sensor.IOMode;
            SelectableJobs jobs = new SelectableJobs();
            jobs.jobs_ = sensor.Rpc.GetJobs();
            jobs.explicitBootJobName_ = sensor.Rpc.GetExplicitBootJobName();
            jobs.explicitBootJobEnabled_ = sensor.Rpc.GetExplicitBootJobEnable();
            selectableJobs_[SelectedPersonality] = jobs;
        }

        /// <summary>Sends the selected personality's job slots and boot job, then the personality and I/O mode; true when the sensor must reboot.</summary>
        public bool Apply(Sensor sensor)
        {
            SelectableJobs jobs;
            if (selectableJobs_.TryGetValue(SelectedPersonality, out jobs))
            {
                sensor.Rpc.SetJobs(jobs.jobs_);
                sensor.Rpc.SetExplicitBootJobEnable(jobs.explicitBootJobEnabled_);
                sensor.Rpc.SetExplicitBootJobName(jobs.explicitBootJobName_ ?? "");
            }
            return sensor.SetIOModeAndPersonality(SelectedPersonality, SelectedIOMode);
        }
    }
}
