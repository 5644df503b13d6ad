// Stand-in for the maker's discovery library: the errors of a command sent to a device
// (the "result=" line of a SendSetNetwork answer, see CnxCogNamerListener.cs).
using System;

namespace Cognex.Cnx.Net.Implementation.Attributes
{
    public enum CnxCogNamerErrorCode
    {
        Ok = 0,
        CommandFailed,
        CommandLoginNotSet,
        CommandNotAllowed,
    }
}

namespace Cognex.Cnx.Net.Implementation
{
    using Cognex.Cnx.Net.Implementation.Attributes;

    public class CnxCogNamerException : Exception
    {
        public CnxCogNamerException(CnxCogNamerErrorCode code)
            : base("Device answered " + code)
        {
            CogNamerErrorCode = code;
        }

        public CnxCogNamerErrorCode CogNamerErrorCode { get; private set; }
    }
}

namespace Cognex.Cnx.Exceptions
{
    /// <summary>No answer from the device in time.</summary>
    public class CnxCommunicationException : Exception
    {
        public CnxCommunicationException(string message) : base(message) { }
    }
}
