/*
 * Defines the alert categories and alert types as enumerations, and an exception that carries an
 * HTTP status code along with the response content.
 */
using System;
using System.Net;

namespace Clarity.DistributedTasks
{
    internal class AlertDefinitions
    {
        public enum AlertCategory
        {
            HostServer = 1,
            TaskServer,
        }

        public enum AlertType
        {
            HostLostToken = 1,
            TaskServerLostToken,
            TaskServerMissing,
            TaskServerLowSpace,
            TaskServerLowRAM,
        }
    }

    [Serializable]
    internal class HttpStatusException : Exception
    {
        public HttpStatusCode StatusCode { get; private set; }
        /// <summary>
        /// The content string becomes the exception's Message, and the status code stays readable
        /// through StatusCode.
        /// </summary>
        public HttpStatusException(HttpStatusCode statusCode, string content) : base(content)
        {
            StatusCode = statusCode;
        }
    }
}
