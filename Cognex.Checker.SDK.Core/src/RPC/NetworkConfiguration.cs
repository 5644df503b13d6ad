/*
 * Holds a checker's network settings as an XML-serializable object, with setters that limit
 * protocol choices to fixed lists. FactoryFloorProtocol accepts only entries of
 * factoryFloorProtocols_ and falls back to "Disabled". ControllerFactoryFloorProtocol accepts only
 * what AvailableControllerFFP offers for the current FactoryFloorProtocol and falls back to
 * "GenericFFP". Set FactoryFloorProtocol first, because changing it later does not re-check the
 * stored controller value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Cognex.Checker.SDK.Core.RPC
{
    public sealed class NetworkConfiguration : XmlSerializable
    {
        #region Variables

        private string factoryFloorProtocol_;
        private string controllerFactoryFloorProtocol_;
        private int telnetPort_;
        private bool passwordUsageEnabled_;
        private string userName_;
        private string password_;

        #region New for CheckerSDK v9.0
        private string userPassword_;
        #endregion
        #endregion

        #region Public

        /// <summary>
        /// Copies the fields directly, so no setter validation runs and the copied values are kept
        /// exactly as they are.
        /// </summary>
        public void Clone(NetworkConfiguration origin)
        {
            this.factoryFloorProtocol_ = origin.factoryFloorProtocol_;
            this.controllerFactoryFloorProtocol_ = origin.controllerFactoryFloorProtocol_;
            this.telnetPort_ = origin.telnetPort_;
            this.passwordUsageEnabled_ = origin.passwordUsageEnabled_;
            this.userName_ = origin.userName_;
            this.password_ = origin.password_;
            this.userPassword_ = origin.userPassword_;
        }

        #endregion

        #region Properties

        public bool TelnetEnabled
        {
            // A port of zero or below means telnet is off; zero is also the default before any
            // port is set.
            get { return telnetPort_ > 0; }
        }

        public bool FactoryFloorProtocolsEnabled
        {
            // Before FactoryFloorProtocol is set the field is null, and null differs from
            // "Disabled", so this reports true.
            get { return this.FactoryFloorProtocol != "Disabled"; }
        }

        public string UserName { get { return userName_; } set { userName_ = value; } }
        public string Password { get { return password_; } set { password_ = value; } }

        #region New for CheckerSDK v9.0
        public string UserPassword { get { return userPassword_; } set { userPassword_ = value; } }
        #endregion

        /// <summary>
        /// Index 0 is the fallback used by the FactoryFloorProtocol setter, so "Disabled" must stay
        /// first.
        /// </summary>
        public static string[] factoryFloorProtocols_ = new string[]
        {
            "Disabled",
            "ProfiNET",
            "EtherNet/IP",
            "GenericFFP"
        };
        public string FactoryFloorProtocol
        {
            get { return factoryFloorProtocol_; }
            set
            {
                // The match is exact and case-sensitive: "profinet" or null stores "Disabled".
                if (Array.Exists(factoryFloorProtocols_, delegate(string element) { return element == value; }))
                    factoryFloorProtocol_ = value;
                else
                    factoryFloorProtocol_ = factoryFloorProtocols_[0];
            }
        }

        public string[] AvailableControllerFFP
        {
            get
            {
                string[] p;
                // For example, "ProfiNET" gives {"GenericFFP", "ProfiNET"}, while "Disabled" or
                // "GenericFFP" gives only {"GenericFFP"}. A new array is built on each call.
                if(FactoryFloorProtocol == "ProfiNET" || FactoryFloorProtocol == "EtherNet/IP")
                {
                   p = new string[]
                    {
                        "GenericFFP", FactoryFloorProtocol
                    };
                    
                }
                else
                {
                    p = new string[]
                    {
                        "GenericFFP"
                    };
                }

                return p;
            }
        }

        /// <summary>
        /// Maps each protocol name to a localization key; only "EtherNet/IP" differs, with its
        /// slash dropped in "EtherNetIP".
        /// </summary>
        public static Dictionary<string, string> ffpLocalizationKeys = new Dictionary<string, string>()
        {
            { "Disabled", "Disabled" },
            { "ProfiNET", "ProfiNET" },
            { "EtherNet/IP", "EtherNetIP" },
            { "GenericFFP", "GenericFFP" }
        };
        public string ControllerFactoryFloorProtocol
        {
            get { return controllerFactoryFloorProtocol_; }
            set
            {
                // For example, with FactoryFloorProtocol set to "Disabled", assigning "ProfiNET"
                // stores "GenericFFP" instead.
                if (Array.Exists(AvailableControllerFFP, delegate(string element) { return element == value; }))
                    controllerFactoryFloorProtocol_ = value;
                else
                    controllerFactoryFloorProtocol_ = "GenericFFP";
            }
        }

        public bool PasswordUsageEnabled { get { return passwordUsageEnabled_; } set { passwordUsageEnabled_ = value; } }
        public int TelnetPort { get { return telnetPort_; } set { telnetPort_ = value; } }

        #endregion
    }
}
