using System;

namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Represents a Task Processor.
    /// </summary>
    [System.Serializable()]
    public class Processor
    {
        /// <summary>
        /// Fields back the public properties one for one; no property adds logic.
        /// </summary>
        private string server;
        private string name;
        private DateTime dateLastUpdated;
        private WebTaskProcessorStatus active;

        /// <summary>
        /// Parameterless constructor needed for serialization.
        /// </summary>
        public Processor() { }

        /// <summary>
        /// Name of Clarity Server that started this processor.
        /// </summary>
        public string Server { get => server; set => server = value; }

        /// <summary>
        /// Name of this processor.
        /// </summary>
        public string Name { get => name; set => name = value; }

        /// <summary>
        /// Date of last update.
        /// </summary>
        public DateTime DateLastUpdated { get => dateLastUpdated; set => dateLastUpdated = value; }

        /// <summary>
        /// Active status of processor.
        /// </summary>
        public WebTaskProcessorStatus Active { get => active; set => active = value; }
    }
}
