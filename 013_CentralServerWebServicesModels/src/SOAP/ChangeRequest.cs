/*
 * Serializable record of a requested change to a model element. It names the project, model and
 * element by name, category and unique ids. It holds the parameter, its old and new values, and
 * the requester's email and name, plus a comment and a status text.
 */
using System;

namespace CentralServerWebServices.Models.SOAP
{
    [Serializable()]
    public class ChangeRequest
    {
        public string Id { get; set; }

        public string GroupId { get; set; }

        public string ProjectName { get; set; }

        public string ElementName { get; set; }

        public string Category { get; set; }

        public string ChangeType { get; set; }

        public string RoomUniqueId { get; set; }

        public string UniqueId { get; set; }

        public string ParameterName { get; set; }

        public string FromValue { get; set; }

        public string ToValue { get; set; }

        public string Comment { get; set; }

        public string Email { get; set; }

        public string Firstname { get; set; }

        public string Lastname { get; set; }

        /// <summary>
        /// This is a non-nullable DateTime, so an unset value holds DateTime.MinValue.
        /// </summary>
        public DateTime DateRequested { get; set; }

        public string Status { get; set; }

        public string ModelName { get; set; }
    }
}
