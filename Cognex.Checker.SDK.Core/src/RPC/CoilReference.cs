/*
 * CoilData and CoilReference both carry an output coil's type and name. CoilReference can be built
 * from a CoilData and adds its own XML reading and writing, so it can travel in RPC payloads.
 * WriteXml emits a type element and then a name element. ReadXml expects them back in that order
 * inside a wrapper element.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Cognex.Checker.SDK.Core.RPC
{
    internal sealed class CoilData
    {
        private OutputCoilType outputCoilType_;
        private string name_;
        public CoilData(OutputCoilType coilType, string name)
        {
            this.outputCoilType_ = coilType;
            this.name_ = name;
        }

        public OutputCoilType OutputCoilType { get { return outputCoilType_; } }
        public string Name { get { return name_; } }
    }

    /// <summary>
    /// A reference to an OutputCoil
    /// </summary>
    /// <remarks>
    /// Contains the type and name of an OutputCoil, but is "light-weight" so
    /// that it can be passed via XML.
    /// </remarks>
    [Serializable]
    internal sealed class CoilReference : IXmlSerializable
    {
        private OutputCoilType outputCoilType_;
        private string name_;

        public CoilReference() { }
        public CoilReference(OutputCoilType coilType, string name)
        {
            this.outputCoilType_ = coilType;
            this.name_ = name;
        }
        public CoilReference(CoilData coilData)
        {
            this.outputCoilType_ = coilData.OutputCoilType;
            this.name_ = coilData.Name;
        }

        public OutputCoilType OutputCoilType { get { return outputCoilType_; } }
        public string Name { get { return name_; } }
   

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema()
        {
            // Returning null from GetSchema is the usual IXmlSerializable convention; no schema is
            // supplied.
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // ReadXml consumes the wrapper's start tag itself, while WriteXml writes only the
            // children, so the serializer supplies the wrapper element.
            reader.ReadStartElement();
            // Enum.Parse is case-sensitive here and throws ArgumentException if the text names no
            // OutputCoilType member.
            this.outputCoilType_ = (OutputCoilType)Enum.Parse(typeof(OutputCoilType), reader.ReadElementContentAsString());
            // Elements are read by position, not by name, so the type must come before the name.
            this.name_ = reader.ReadElementContentAsString();
            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("type", this.outputCoilType_.ToString());
            writer.WriteElementString("name", this.name_);
        }

        #endregion
    }
}
