using System.Collections.Generic;

namespace CentralServerWebServices.Models.REST
{
    /// <summary>
    /// Task Information can be passed in through the request body
    /// This object is serialized to return what the request should contain.
    /// </summary>
    public class CreateTaskModel
    {
        // Optional parameter to specify a model
        public string SpecifiedModel { get; set; }
        
        // optional parameter to override the task default Parameters
        public Dictionary<string, string> TaskParameterOverrides { get; set; }

        // optional parameter to override local vs. server
        public string LocalMachineName { get; set; }

        // optional parameter to specify one or more targets to override the previously set
        public List<string> TaskTargetOverrides { get; set; }
    }
}
