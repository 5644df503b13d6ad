/*
 * An XML-serializable session record with a user name, a host port and an IPv4 host address stored
 * as a 32-bit integer. The value -1 means no address; it is reported as IPAddress.None and by
 * IsNull.
 */
using System;
using System.Text;
using System.Net;
using System.Xml.Serialization;

namespace Cognex.Checker.SDK.Core.RPC
{
    internal sealed class SessionInfo : XmlSerializable
    {
        public string username;
        private int hostAddr_;
        public ushort hostPort;

		public SessionInfo()
		{
            this.hostAddr_ = -1;
            this.hostPort = 0;
		}

		public IPAddress hostAddr
		{
			get
			{
				if (this.hostAddr_ == -1)
					return IPAddress.None;
				else
				    return new IPAddress(BitConverter.GetBytes(this.hostAddr_));
			}
			set
			{
				this.hostAddr_ = BitConverter.ToInt32(value.GetAddressBytes(), 0);
			}
		}

	    public bool IsNull
	    {
	        get { return this.hostAddr_ == -1; }
	    }
    }
}
