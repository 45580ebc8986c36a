namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// A task schedule configuration.
    /// </summary>
    [System.Serializable()]
    public class WebTaskSchedule
    {
        /// <summary>
        /// Parameterless constructor needed for serialization.
        /// </summary>
        public WebTaskSchedule()
        {
        }

        /// <summary>
        /// Id of schedule.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Name of scheduler.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// True if this Scheduled is permitted for single file scoped tasks.  True for all.
        /// </summary>
        public bool FileScoped { get; set; }
    }
}
