using System;
using System.Collections.Generic;
using System.Linq;
using ClarityAPI.Space;

namespace ClarityClient.Objects.Space
{
    /// <summary>
    /// The project's space program as loaded from the server (ProgramBuilder), with the model elements
    /// matched to each requirement. Cache holds every matched actual by its UniqueId
    /// ("{modelRefId}:{elementId}"), so a changed or deleted element can be found again.
    /// </summary>
    public class ActualProgram
    {
        public ActualProgram()
        {
            TempProgramGuid = Guid.NewGuid();
        }

        /// <summary>Names this load of the program in the journal.</summary>
        public Guid TempProgramGuid { get; }

        public List<Department> Departments { get; } = new List<Department>();
        public List<RoomType> RoomTypes { get; } = new List<RoomType>();
        public List<FunctionalArea> FunctionalAreas { get; } = new List<FunctionalArea>();
        public List<CustomParameter> CustomParameters { get; } = new List<CustomParameter>();
        public List<ClarityAPI.Space.Level> Levels { get; } = new List<ClarityAPI.Space.Level>();
        public List<AdjacencyRule> AdjacencyRules { get; } = new List<AdjacencyRule>();
        public List<Scenario> Scenarios { get; } = new List<Scenario>();
        public List<ActualRequirement> ActualRequirements { get; set; } = new List<ActualRequirement>();
        public ProjectSettings ProjectSettings { get; set; }

        public Dictionary<string, ActualRoom> Cache { get; } = new Dictionary<string, ActualRoom>();

        /// <summary>The number of model elements matched to any requirement.</summary>
        public int NumberOfRooms => ActualRequirements.Sum(r => r.NumberOfRooms);

        /// <summary>The requirements that have fewer matched elements than rooms required.</summary>
        public IList<ActualRequirement> GetUnmetRequirements()
        {
            return ActualRequirements.Where(r => r.NumberOfRooms < r.Requirement.NoRooms).ToList();
        }

        /// <summary>Forgets every matched element, keeping the program itself.</summary>
        public void ClearActuals()
        {
            foreach (var req in ActualRequirements)
            {
                req.ActualRooms.Clear();
            }
            Cache.Clear();
        }

        /// <summary>Empties the program so it can be loaded again.</summary>
        public void ClearData()
        {
            Departments.Clear();
            RoomTypes.Clear();
            FunctionalAreas.Clear();
            CustomParameters.Clear();
            Levels.Clear();
            AdjacencyRules.Clear();
            Scenarios.Clear();
            ActualRequirements = new List<ActualRequirement>();
            ProjectSettings = null;
            Cache.Clear();
        }

        public void RemoveFromRequirements(ActualRoom room)
        {
            foreach (var req in ActualRequirements)
            {
                req.ActualRooms.RemoveAll(r => r == room || r.UniqueId == room.UniqueId);
            }
        }

        public void RemoveFromCache(ActualRoom room)
        {
            if (room.UniqueId != null)
            {
                Cache.Remove(room.UniqueId);
            }
        }

        /// <summary>Records a matched element; one that was matched before replaces its old match.</summary>
        internal void AddToCache(ActualRoom room)
        {
            if (room.UniqueId == null)
                return;

            if (Cache.TryGetValue(room.UniqueId, out var old))
            {
                RemoveFromRequirements(old);
            }
            Cache[room.UniqueId] = room;
        }
    }
}
