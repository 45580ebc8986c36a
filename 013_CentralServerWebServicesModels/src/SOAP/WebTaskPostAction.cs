using System.Collections.Generic;

namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// An action to be performed after a task is completed.
    /// </summary>
    [System.Serializable()]
    public class WebTaskPostAction
    {
        public WebTaskPostAction()
        {
            // Starts with an empty name and empty parameter list so neither is null.
            TypeName = "";
            Parameters = new List<WebTaskParameter>();
        }

        /// <summary>
        /// Name of Action.
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Parameters required for this post action.
        /// </summary>
        public List<WebTaskParameter> Parameters { get; set; }
    }
}
