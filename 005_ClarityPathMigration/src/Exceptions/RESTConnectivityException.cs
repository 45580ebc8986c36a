/*
 * An exception type with only the standard constructors and no data of its own; its value lies in
 * its type, which lets callers catch it apart from other exceptions.
 */
using System;
using System.Runtime.Serialization;

namespace Clarity.PathMigration.Exceptions
{
    public class RESTConnectivityException : Exception
    {
        public RESTConnectivityException()
        {
            
        }

        public RESTConnectivityException(string message)
            : base(message)
        {
        }

        public RESTConnectivityException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected RESTConnectivityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
