/*
 * An exception for an XML-RPC fault that carries an integer error code. The code is filled from
 * XML by ReadXml, or from binary serialization data under the key "ErrorCode", which GetObjectData
 * writes under the same key. Message ignores any text passed to a constructor and always reports
 * the code; for example, code 5 gives "RPC exception: Error code 5".
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Cognex.Checker.SDK.Core.RPC
{
    [Serializable]
    public sealed class XmlRpcException : Exception, IXmlSerializable
    {
        private int errorCode_;

        public XmlRpcException() { }
        public XmlRpcException(string message) : base(message) { }
        public XmlRpcException(string message, Exception innerException) : base(message, innerException) { }

        public override string Message
        {
            get { return String.Format(CultureInfo.InvariantCulture, "RPC exception: Error code {0}", errorCode_); }
        }

        // This constructor is needed for serialization.
        private XmlRpcException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData, or GetInt32 throws when the
            // exception is deserialized.
            errorCode_ = info.GetInt32("ErrorCode");
        }

        
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorCode", errorCode_);
        }

        public int ErrorCode { get { return errorCode_; } }

        #region IXmlSerializable Members

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Only the number is written as text, with no wrapper element around it.
            writer.WriteString(XmlConvert.ToString(errorCode_));
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Reads the current element's content as an int and moves past the element; content
            // that is not an integer throws.
            errorCode_ = reader.ReadElementContentAsInt();
        }
        #endregion
    }
}
