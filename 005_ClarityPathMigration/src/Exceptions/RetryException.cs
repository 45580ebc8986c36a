/*
 * Signals that a failed call may be tried again after a pause. DelaySeconds defaults to 5;
 * WebAccess sleeps that many seconds before retrying, or 20 when it is zero or less.
 */
using System;
using System.Runtime.Serialization;

namespace Clarity.PathMigration.Exceptions
{
    public class RetryException : Exception
    {
        public int DelaySeconds { get; set; } = 5;

        public RetryException()
        {

        }

        public RetryException(string message)
            : base(message)
        {
        }

        public RetryException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected RetryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

}
