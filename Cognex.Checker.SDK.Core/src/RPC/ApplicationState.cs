/*
 * Plain data holders for the checker's application state, filled through XmlSerializable.
 * OperatingMode2 is nested inside ApplicationState as its OperatingMode field.
 */
using System.Xml.Serialization;

namespace Cognex.Checker.SDK.Core.RPC
{
    internal sealed class ApplicationState : XmlSerializable
    {
        public string ActiveJob;
        public bool ActiveJobDirty;
        public bool JobExists;
        public int JobChangeCount;
        public BootCause LastBootCause;
        public OperatingMode2 OperatingMode;
        public bool IsHighSpeed;

        public ApplicationState() { }
    }

    internal sealed class OperatingMode2 : XmlSerializable
    {
        public OperatingCategory Category;
        public bool Production;

        public OperatingMode2() { }
    }
}
