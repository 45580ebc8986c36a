/*
 * An exception type with the usual constructors, including the serialization constructor, so it
 * can be serialized like its base Exception.
 */
using System;

namespace ClarityClient
{
    [Serializable]
    public class SecurityException : Exception
    {
        public SecurityException() { }
        public SecurityException(string message) : base(message) { }
        public SecurityException(string message, Exception inner) : base(message, inner) { }

        protected SecurityException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        { }
    }
}
