using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using CentralServerWebServices.Models.REST;

namespace ClarityAPI.Objects
{
    /// <summary>The body of a task launch (POST /REST/Task/{id}); the server's CreateTaskModel.</summary>
    public class CreateLaunchableTaskModel : CreateTaskModel
    {
    }

    /// <summary>Model time of one Revit session (POST /REST/ModelTime), cached as XML while the server can't be reached.</summary>
    public class ModelTimeDTOBundle
    {
        public string UserName { get; set; }
        public string MachineName { get; set; }
        public string RevitVersion { get; set; }
        public DateTime SessionStart { get; set; }
        public DateTime SessionEnd { get; set; }
        public List<ModelTimeDTO> Items { get; set; } = new List<ModelTimeDTO>();

        [XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public string Filename { get; set; }
    }

    public class ModelTimeDTO
    {
        public string DocumentName { get; set; }
        public double TotalMins { get; set; }
        public int ElementsAdded { get; set; }
        public int ElementsModified { get; set; }
        public int ElementsDeleted { get; set; }
        public bool IsDetached { get; set; }
        public bool IsFamily { get; set; }
    }

    /// <summary>The CAD program a user modelled with in one session (POST /REST/CADInfo), cached like model time.</summary>
    public class CADInfo
    {
        public string UserName { get; set; }
        public string MachineName { get; set; }
        public string VersionName { get; set; }
        public string VersionNumber { get; set; }
        public string VersionBuild { get; set; }
        public DateTime SessionStart { get; set; }
        public List<string> LoadedAddins { get; set; } = new List<string>();

        [XmlIgnore, Newtonsoft.Json.JsonIgnore]
        public string Filename { get; set; }
    }
}
