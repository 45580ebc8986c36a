/*
 * Display row for a requirement whose rooms are still missing. Ids and the missing count are read
 * live from the wrapped requirement on every access. Room type, department, functional area and
 * level names are resolved once in the constructor from the given program, and stay null when the
 * id is empty or has no match.
 */
using Autodesk.Revit.UI;
using ClarityAPI.Space;
using ClarityClient.Objects.Space;
using System;
using System.Linq;
using System.Reflection;

namespace ClarityClient.ViewModels
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class MissingRequirementVM
    {
        private ActualRequirement _requirement { get; set; }
        public int RequirementId { get { return _requirement.Requirement.ReqId; } }
        public string RoomType { get; set; }
        public string RoomTypeId { get { return _requirement.Requirement.RoomTypeId; } }
        /// <summary>
        /// Planned rooms minus rooms found: 5 planned and 2 found give 3. The value turns negative
        /// when more rooms are found than planned.
        /// </summary>
        public int MissingQty { get { return _requirement.Requirement.NoRooms - _requirement.NumberOfRooms; } }
        public string DepartmentId { get { return _requirement.Requirement.DepartmentId; } }
        public string Department { get; set; }
        public string DepartmentNumber { get; set; }
        public string FunctionalAreaId { get { return _requirement.Requirement.FunctionalAreaId; } }
        public string FunctionalArea { get; set; }
        public string LevelId { get { return _requirement.Requirement.LevelId; } }
        public string Level { get; set; }
        

        internal MissingRequirementVM(ActualRequirement req, ActualProgram program)
        {
            // Must be assigned first, because the id getters tested below read through it.
            _requirement = req;

            if (!String.IsNullOrEmpty(RoomTypeId))
            {
                // Room types match on RoomTypeId, while departments, functional areas and levels
                // match on their ExternalId.
                var rtype = program.RoomTypes.FirstOrDefault(r => r.RoomTypeId == _requirement.Requirement.RoomTypeId);
                if (rtype != null) RoomType = rtype.Name;
            }

            if (!String.IsNullOrEmpty(DepartmentId))
            {
                var dept = program.Departments.FirstOrDefault(d => d.ExternalId == _requirement.Requirement.DepartmentId);
                if (dept != null) Department = dept.Name;
                // Name and number come from the same department entry, so both are set or both
                // stay null.
                if (dept != null) DepartmentNumber = dept.DepartmentNumber;
            }

            if (!String.IsNullOrEmpty(FunctionalAreaId))
            {
                var funcArea = program.FunctionalAreas.FirstOrDefault(f => f.ExternalId == _requirement.Requirement.FunctionalAreaId);
                if (funcArea != null) FunctionalArea = funcArea.Name;
            }

            if (!String.IsNullOrEmpty(LevelId))
            {
                var level = program.Levels.FirstOrDefault(e => e.ExternalId == _requirement.Requirement.LevelId);
                if (level != null) Level = level.Name;
            }
        }
        public ActualRequirement GetRequirement()
        {
            return _requirement;
        }
    }
}
