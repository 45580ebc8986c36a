namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// Revit Server version. (ex: Revit 2013, RVT 2014, etc).
    /// </summary>
    [System.Serializable()]
    public class RevitServerVersion
    {
        private string name;
        private string build;

        /// <summary>
        /// Both values start empty so the getters never return null on a new instance.
        /// </summary>
        public RevitServerVersion()
        {
            name = "";
            build = "";
        }

        /// <summary>
        /// Name of Revit Server version service.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Build version of Revit Server version service. (ex: Revit 2015, Revit 2016, etc...)
        /// </summary>
        public string Build
        {
            get { return build; }
            set { build = value; }
        }
    }
}
