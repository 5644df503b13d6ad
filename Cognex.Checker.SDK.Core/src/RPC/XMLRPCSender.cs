using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Globalization;

namespace Cognex.Checker.SDK.Core.RPC
{
    /// <summary>
    /// An RPC sender is a service that provides remote procedure calling over
    /// an XML-RPC protocol.
    /// </summary>
    internal sealed class XMLRPCSender : IRPCSender
    {
        private ICheckerCommServices comm_;

        public XMLRPCSender(ICheckerCommServices comm)
        {
            this.comm_ = comm;
        }


        private string SendXml(string xml)
        {
            UTF8Encoding encoding = new UTF8Encoding();

            byte[] raw = encoding.GetBytes(xml);
            byte[] data = comm_.send(raw);

            return System.Text.Encoding.UTF8.GetString(data);
        }

        private XmlTextReader Invoke(string functionName, params object[] parameters)
        {
            if ((parameters.Length % 2) != 0)
                throw new ArgumentException(null, "parameters");

            // Prepare for the output.
            StringWriter string_writer = new StringWriter(CultureInfo.InvariantCulture);
            XmlTextWriter xml_writer = new XmlTextWriter(string_writer);

            xml_writer.WriteStartElement(functionName);
            // Add the parameters associcated with this remote call.
            for (int i = 0; i < parameters.Length; i += 2)
                XmlSerializable.SerializeObject(parameters[i + 1], parameters[i] as string, xml_writer);
            xml_writer.WriteEndElement();

            // send request XML
            string requestXML = string_writer.ToString();
            string responseXML = SendXml(requestXML);

            // parse response XML
            XmlTextReader reader = new XmlTextReader(responseXML, XmlNodeType.Element, null);
            reader.DtdProcessing = DtdProcessing.Prohibit;
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.None;
            reader.Read();
            if (reader.Name == "Fault")
            {
                XmlRpcException ex = new XmlRpcException();
                ((IXmlSerializable)ex).ReadXml(reader);
                throw ex;
            }

            return reader;
        }

        /// <summary>
        /// Invokes a remote procedure call to the checker that will result in a simple
        /// success/fail response.
        /// </summary>
        /// <param name="funcName">The RPC function name.</param>
        /// <param name="p">The parameters of the RPC function.</param>
        /// <returns>Success if the call succeeded, Failed otherwise.</returns>
        public RPCCallResult InvokeSetter(string funcName, params object[] p)
        {
            try { Invoke(funcName, p); }
            catch (CheckerIOException)
            {
                return RPCCallResult.Failed;
            }
            catch (XmlRpcException)
            {
                return RPCCallResult.Failed;
            }
            return RPCCallResult.Success;
        }


        /// <summary>
        /// Invoke an RPC.
        /// </summary>
        /// <typeparam name="T">The required return type.  The XML-RPC response is deserialized into this type.</typeparam>
        /// <param name="funcName">The RPC function name.</param>
        /// <param name="p">The parameters of the RPC function.</param>
        /// <returns>A standard .NET object deserialized from the remote call.</returns>
        public T Invoke<T>(string funcName, params object[] p) where T : class
        {
            XmlTextReader resultXml = null;

            try { resultXml = Invoke(funcName, p); }
            catch (CheckerIOException) { return default(T); }
            catch (XmlRpcException) { return default(T); }

            return (T)XmlSerializable.DeserializeObject(resultXml, typeof(T));
        }

        public Nullable<N> InvokeNullable<N>(string funcName, params object[] p) where N : struct
        {
            XmlTextReader resultXml = null;

            try { resultXml = Invoke(funcName, p); }
            catch (CheckerIOException) { return default(Nullable<N>); }
            catch (XmlRpcException) { return default(Nullable<N>); }

            N result = (N)XmlSerializable.DeserializeObject(resultXml, typeof(N));

            return new Nullable<N>(result);
        }

        public ICheckerCommServices CommService
        {
            get { return comm_; }
        }
    }
}
