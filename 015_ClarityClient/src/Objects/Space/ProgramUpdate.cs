/*
 * Collects the outcome of pushing Revit data into the program: departments, functional areas,
 * levels, room types, element assignments, new requirements to add, conflicts and area updates.
 * The constructor starts every list empty and copies RequirementPerLevel into IncludeLevel.
 * InsertProgramAddition groups elements into additions. An element joins an existing addition with
 * matching values and, when required, matching level; otherwise its own addition is appended. Each
 * item type inherits Success and ErrorMessage to report its own result.
 */
using ClarityAPI.Space;
using ClarityClient.Helpers;
using ClarityClient.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace ClarityClient.Objects.Space
{
    public class ProgramUpdate
    {
        public bool IncludeLevel { get; set; }
        public List<ProgramDepartment> Departments { get; set; }
        public List<ProgramFunctionalArea> FunctionalAreas { get; set; }
        public List<ProgramLevel> Levels { get; set; }
        public List<ProgramRoomType> RoomTypes { get; set; }
        public List<ProgramAssignment> ProgramAssignments { get; set; }
        public List<ProgramAddition> ProgramAdditions { get; set; }
        public List<ProgramConflict> ProgramConflicts { get; set; }

        public List<ProgramAreaUpdate> ProgramAreaUpdates { get; set; }

        public void InsertProgramAddition(long elementId, ProgramAddition newAddition, UpdateProgramFromRevitOptions options)
        {
            foreach (var addition in this.ProgramAdditions)
            {
                // With CreateRequirementPerElement set, no grouping is tried and each element
                // becomes a new addition.
                if (!options.CreateRequirementPerElement) // Here the CreateRequirementPerElement will be set to true to add new requirements for each element
                {
                    if (checkIfMatchingLevelIfRequired(addition, newAddition, options) == true)
                    {
                        // Compare runs on the incoming addition, so its custom parameter keys
                        // drive the check.
                        if (newAddition.Compare(addition))
                        {
                            addition.NumberOfRooms++;
                            addition.ElementIds.Add(elementId);

                            // The area of the merged addition is combined per AreaOption after the
                            // room count and element ids are updated.
                            this.updateRequirementArea(addition, newAddition, options.AreaOption);

                            // Stops at the first match, so an element is added to only one
                            // addition.
                            return;
                        }
                    }
                }
            }

            newAddition.NumberOfRooms = 1;
            newAddition.ElementIds.Add(elementId);
            this.ProgramAdditions.Add(newAddition);
        }

        private static bool checkIfMatchingLevelIfRequired(ProgramAddition addition, ProgramAddition newAddition, UpdateProgramFromRevitOptions options)
        {
            // Level names compare ignoring case, and two null levels count as equal.
            if (options.RequirementPerLevel)
                return addition.Level?.ToLower() == newAddition.Level?.ToLower();
            return true;
        }

        private void updateRequirementArea(ProgramAddition addition, ProgramAddition newAddition, AreaOption areaOption)
        {
            // An AreaOption value not listed below leaves the existing area unchanged.
            switch (areaOption)
            {
                case AreaOption.Maximum:
                    addition.Area = Math.Max(addition.Area, newAddition.Area);
                    break;

                case AreaOption.Minimum:
                    addition.Area = Math.Min(addition.Area, newAddition.Area);
                    break;

                case AreaOption.Average:
                    // This is a running pairwise mean, not the mean of all rooms. Areas 10, 20 and
                    // 30 merged in that order give 15, then 22.5, rather than 20.
                    addition.Area = (addition.Area + newAddition.Area) / 2;
                    break;

            }
        }

        public ProgramUpdate(UpdateProgramFromRevitOptions options)
        {
            this.IncludeLevel = options.RequirementPerLevel;
            this.Departments = new List<ProgramDepartment>();
            this.FunctionalAreas = new List<ProgramFunctionalArea>();
            this.Levels = new List<ProgramLevel>();
            this.RoomTypes = new List<ProgramRoomType>();
            this.ProgramAssignments = new List<ProgramAssignment>();
            this.ProgramAdditions = new List<ProgramAddition>();
            this.ProgramConflicts = new List<ProgramConflict>();
            this.ProgramAreaUpdates = new List<ProgramAreaUpdate>();
        }
    }

    public class ProgramUpdateItem
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class ProgramDepartment: ProgramUpdateItem
    {
        public string Name { get; set; }
        public string DepartmentNumber { get; set; }
        public string FullDepartmentNumber { get; set; }
        public List<ProgramDepartment> SubDepartments { get; set; } = new List<ProgramDepartment>();
    }

    public class ProgramFunctionalArea : ProgramUpdateItem
    {
        public string Name { get; set; }
    }

    public class ProgramRoomType : ProgramUpdateItem
    {
        public string Name { get; set; }
        public double Area { get; set; }
    }

    public class ProgramAreaUpdate : ProgramUpdateItem
    {
        public string ExternalId { get; set; }
        public string RoomTypeId { get; set; }
        public int NoRooms { get; set; }
        public decimal Area { get; set; }
        public string LevelId { get; set; }
        public string FunctionalAreaId { get; set; }
        public string DepartmentId { get; set; }
        public string ScenarioId { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// RequirementId and ElementId are excluded from System.Text.Json serialization.
        /// </summary>
        [JsonIgnore]
        public int RequirementId { get; set; }

        [JsonIgnore]
        public long ElementId { get; set; }
    }

    public class ProgramLevel : ProgramUpdateItem
    {
        public string ProgramLevelName { get; set; }
        public double Area { get; set; }
        public string RevitLevel { get; set; }

        public string RevitLevelUniqueId { get; set; }
    }

    public class ProgramAssignment : ProgramUpdateItem
    {
        public long ElementId { get; set; }
        public int RequirementId { get; set; }
    }

    public class ProgramConflict
    {
        public long ElementId { get; set; }
        public int RequirementId { get; set; }
    }

    public class ProgramAddition : ProgramUpdateItem
    {
        public string Department { get; set; }
        public string FunctionalArea { get; set; }
        public string RoomType { get; set; }
        public double Area { get; set; }
        public int NumberOfRooms { get; set; }
        public string Level { get; set; }

        public List<long> ElementIds { get; set; }
        public Dictionary<string,string> CustomParameters { get; internal set; }

        public ProgramAddition()
        {
            ElementIds = new List<long>();
            CustomParameters = new Dictionary<string,string>();
        }

        /// <summary>
        /// Department, functional area and room type must match ignoring case, with null equal to
        /// null. Custom parameters are checked only from this object's keys. A key missing on the
        /// other side passes only if its value here is null or empty. Keys found only on the other
        /// side are ignored.
        /// </summary>
        public bool Compare(ProgramAddition addition)
        {
            if (this.Department?.ToLower() != addition.Department?.ToLower())
                return false;

            if (this.FunctionalArea?.ToLower() != addition.FunctionalArea?.ToLower())
                return false;

            if (this.RoomType?.ToLower() != addition.RoomType?.ToLower())
                return false;

            foreach (var key in this.CustomParameters.Keys)
            {
                if (addition.CustomParameters.ContainsKey(key))
                {
                    if (this.CustomParameters[key]?.ToLower() != addition.CustomParameters[key]?.ToLower())
                        return false;

                    else
                        continue;
                }
                
                else 
                {
                    if (!String.IsNullOrEmpty(this.CustomParameters[key])) // If incoming is missing the parameter, check if value is empty string
                        return false;
                }
            }

            return true;

        }
    }
}
