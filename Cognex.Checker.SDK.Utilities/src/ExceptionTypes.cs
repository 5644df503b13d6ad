/*
 * Defines the SDK's exception types. The base type has only internal constructors, so only this
 * assembly can create it or derive from it. Public subtypes cover permission and connection
 * failures.
 */
using System;

namespace Cognex.Checker.SDK.Utilities
{
    public class CheckerException : Exception
    {
        internal CheckerException() { }

        internal CheckerException(string message) : base (message)
        {
        }

        public override string ToString()
        {
            // Returns only the message, leaving out the type name and the stack trace.
            return this.Message;
        }
    }

    public class NotAllowed : CheckerException
    {
        public NotAllowed()
            : base("Only the admin is allowed to set this property!")
        {
        }

        public NotAllowed(string message)
            : base(message)
        {
        }
    }

    public class CheckerConnectionException : CheckerException
    {
        public CheckerConnectionException(string message)
            : base(message)
        {
        }
    }
}
