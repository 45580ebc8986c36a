/*
 * Holds a project's space sync settings: flags, parameter and level mappings, family names and FFE
 * options. Serialize and FromJson convert the settings to and from JSON with Newtonsoft.Json. The
 * constructor starts both mapping lists empty. GetMostCommonMapping reports which mapping category
 * is used most.
 */
using ClarityAPI.Space;
using ClarityAPI.Structure;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace ClarityClient.Objects.Space
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class SpaceSettings
    {
        // Shared parameters on views: the space commands are offered only in views that carry them.
        internal static readonly Guid _AreaGuidParameterGuid = new Guid("6C3B2E8A-4F1D-4B7E-9A52-0D8E1F3C7A41");
        internal static readonly Guid _UnplacedRoomsGuidParameterGuid = new Guid("A1E5C7D2-3B84-4F69-8C1E-5D2F7B9A0E63");

        public string ProjectName { get; set; }
        public string ProjectExternalId { get; set; }
        public bool PrimaryDesignOptionsOnly { get; set; }
        public bool CurrentPhaseOnly { get; set; } = false;
        public bool SyncSpaceData { get; set; }
        public bool SyncFfeData { get; set; }
        public List<ParameterMapping> ParameterMappings { get; set; }
        public List<LevelMapping> LevelMappings { get; set; }

        public string MassFamilyName { get; set; }
        public string MassFamilyTypeName { get; set; }

        public string GenericFamilyName { get; set; }
        public string GenericFamilyTypeName { get; set; }


        public string FFECodeParameter { get; set; }
        public string FFEFamilyFolders { get; set; }

        /// <summary>
        /// Splits FFEFamilyFolders on the environment's newline and drops empty entries, giving one
        /// folder per line. A null or empty string gives an empty list.
        /// </summary>
        [IgnoreDataMember]
        public List<string> FFEFamilyFoldersList => !String.IsNullOrEmpty(this.FFEFamilyFolders) ? this.FFEFamilyFolders.Split(new[] { Environment.NewLine },StringSplitOptions.RemoveEmptyEntries).ToList() : new List<string>();
        internal SpaceSettings()
        {
            this.ParameterMappings = new List<ParameterMapping>();
            this.LevelMappings = new List<LevelMapping>();
        }
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static SpaceSettings FromJson(string blob)
        {
            return JsonConvert.DeserializeObject<SpaceSettings>(blob);
        }


        public string GetMostCommonMapping()
        {
            // Null or empty mappings give an empty string, which also keeps First below from
            // throwing.
            if (this.ParameterMappings == null || this.ParameterMappings.Count == 0)
                return String.Empty;

            // Groups mappings by CategoryName and keeps the largest group. On a tie the category
            // that appears first wins, because OrderByDescending is stable. For example,
            // categories A, B, B, A give A.
            var mostCommonMapping = this.ParameterMappings.GroupBy(p => p.CategoryName).OrderByDescending(g => g.Count()).First();

            return mostCommonMapping.Key;
        }
    }
}
