/*
 * Exception carrying an HTTP status code with its message; WebHelper.checkResponse throws it for
 * 4xx responses other than 401, 403, 404 and 429, passing the code and the content as text.
 * StatusCode stays 0 with the other constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Clarity.PathMigration.Exceptions
{
    public class BadRequestException : Exception
    {
        public int StatusCode { get; set; }

        public BadRequestException()
        {
            
        }

        public BadRequestException(int statusCode, string message)
            : base(message)
        {
            StatusCode = statusCode;
        }

        public BadRequestException(string message)
            : base(message)
        {
        }

        public BadRequestException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected BadRequestException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
