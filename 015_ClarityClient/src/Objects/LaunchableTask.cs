using System.Collections.Generic;
using CentralServerWebServices.Models.REST;

namespace ClarityClient.Objects
{
    /// <summary>A task the user may launch for the model's project (REST /REST/LaunchableTask), as the server's model, plus whether this client runs it itself.</summary>
    public class LaunchableTask : LaunchableTaskModel
    {
        public bool IsLocalProcessed { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>A parameter of a launchable task (REST /REST/LaunchableTask/{id}/parameters).</summary>
    public class LaunchableTaskParameter
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string HintTip { get; set; }
        public string ParameterDefault { get; set; }
        public List<string> Options { get; set; }
        public bool ReadOnly { get; set; }
        public bool Required { get; set; }
    }

}
