/*
 * Nested XML-serializable ladder-logic data: a GadgetConfig holds a LadderLogic, which holds an
 * array of Rung entries, each with a coil name and a comment.
 */
using System.Xml.Serialization;

namespace Cognex.Checker.SDK.Core.RPC
{
    internal class Rung : XmlSerializable
    {
        public string coilName;
        public string comment;

        public Rung() { }
    }

    internal class LadderLogic : XmlSerializable
    {
        public Rung[] rungs;

        public LadderLogic() { }
    }

    internal class GadgetConfig : XmlSerializable
    {
        public LadderLogic ladderLogic;

        public GadgetConfig() { }
    }
}
