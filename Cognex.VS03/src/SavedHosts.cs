/*
 * Keeps a process-wide list of sensors, each a serial number paired with an IP address, persisted
 * in application settings as strings of the form "1|serial|address". The shared instance loads the
 * list from the FixedCheckers setting when it is created. AddSavedHost changes only the in-memory
 * array, and nothing reaches the settings until Save rewrites the whole collection.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Cognex.VS03
{
    public class SensorHostLink
    {
        private string sn_;
        private IPAddress ipa_;

        public SensorHostLink(string serialNumber, IPAddress address) 
        {
            sn_ = serialNumber;
            ipa_ = address;
        }

        public string SerialNumber { get { return sn_; } }
        public IPAddress Address { get { return ipa_; } }

        internal static SensorHostLink ReadFromString(string str)
        {
            string[] sp = str.Split('|');

            // if there is a version mismatch, reject the setting.
            int version = 0;
            if (!int.TryParse(sp[0], out version)) { return null; }
            if (version != 1) { return null; }

            string sn = sp[1];
            IPAddress ipa = null;

            try {
            // A malformed address returns null rather than throwing, so the loading constructor
            // drops that entry.
            ipa = IPAddress.Parse(sp[2]);
            } catch (System.FormatException) {
              return null;
            }

            return new SensorHostLink(sn, ipa);
        }

        internal string WriteToString()
        {
            return string.Format("1|{0}|{1}", sn_, ipa_.ToString());
        }

        public bool Matches(SensorHostLink other)
        {
            // The serial is compared ignoring case and the address exactly, so "abc" and "ABC" at
            // the same IP match.
            return (string.Compare(sn_, other.sn_, true) == 0) && ipa_.Equals(other.ipa_);
        }
    }

    public class SavedHosts
    {
        private SensorHostLink[] hosts_;
        internal SavedHosts()
        {
            if (Cognex.VS03.Properties.Settings.Default.FixedCheckers != null)
            {
                System.Collections.Specialized.StringCollection sc = Cognex.VS03.Properties.Settings.Default.FixedCheckers;
                // The buffer is sized for every stored string, but realArraySize counts only
                // parsed ones. For example, three strings with one at version 2 leave hosts_ with
                // length 2 after the copy.
                SensorHostLink[] tempHosts = new SensorHostLink[sc.Count];
                int realArraySize = 0;
                foreach (string str in sc)
                {
                    SensorHostLink link = SensorHostLink.ReadFromString(str);
                    if (link != null)
                        tempHosts[realArraySize++] = link;
                }

                hosts_ = new SensorHostLink[realArraySize];
                System.Array.Copy(tempHosts, hosts_, realArraySize);
            }
            else {
                hosts_ = new SensorHostLink[0];
            }
        }

        public void Save()
        {
            System.Collections.Specialized.StringCollection sc = new System.Collections.Specialized.StringCollection();
            foreach (SensorHostLink lnk in hosts_)
            {
                sc.Add(lnk.WriteToString());
            }
            // Replaces the setting wholesale, so the saved list equals hosts_ exactly.
            Cognex.VS03.Properties.Settings.Default.FixedCheckers = sc;
            Cognex.VS03.Properties.Settings.Default.Save();
        }

        public void AddSavedHost(string serialNumber, IPAddress ipa)
        {
            SensorHostLink lnk = new SensorHostLink(serialNumber, ipa);

            // Grows the array by one copy; there is no duplicate check, so adding the same pair
            // twice stores it twice.
            SensorHostLink[] h = new SensorHostLink[hosts_.Length + 1];
            hosts_.CopyTo(h, 0);
            h[hosts_.Length] = lnk;
            hosts_ = h;
        }

        public SensorHostLink[] Hosts {
            get {
                // Returns the internal array itself, so writes to its elements change what Save
                // persists.
                return hosts_;
            }
        }

        private static SavedHosts only_ = new SavedHosts();
        public static SavedHosts Only {
            get {
                return only_;
            }
        }
    }
}
