/*
 * An XML-serializable snapshot of a checker's hardware and firmware: serial number, several
 * versions, manufacturing strings, processor and chip revisions, I/O box presence, acquired image
 * size and a Capabilities integer. The fields only hold values; nothing here interprets
 * Capabilities or the revision strings.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace Cognex.Checker.SDK.Core.RPC
{
    internal sealed class SystemConfiguration : XmlSerializable
    {
        public string SerialNumber;
        public Version FirmwareVersion;
        public Version ReadabilityFileVersionPartial;
        public Version ReadabilityFileVersionFull;
        public Version PostVersion;
        public string[] ManufacturingInfo;
        public int BlackfinClockRate;
        public bool IoBoxPresent;
        public Size AcquiredImageSize;
        public int Capabilities;

        #region New for CheckerSDK v10.0

        public string postRev;
        public string appRev;
        public string fpgaRev;
        public string sensorSiliconRev;
        public ProcessorType blackfinArchitecture;
        public string blackfinSiliconRev;
        public string ethernetChipRev;
        public string flashId;

        #endregion

		public SystemConfiguration() { }
    }
}
