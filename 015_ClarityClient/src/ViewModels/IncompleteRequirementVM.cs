/*
 * Builds one display row for a requirement whose planned rooms are not all present, comparing
 * planned count and total area with the rooms matched to it. Names come from the requirement's
 * program by id and stay null without a match. Actual areas go through the space controller's unit
 * conversion.
 */
using ClarityAPI.Space;
using ClarityClient.Controllers.Space;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ClarityClient.ViewModels
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class IncompleteRequirementVM
    {
        private ActualRoom _actualRoom { get; set; }
        public string RequirementId { get; set; }
        public string RoomType { get; set; }
        public string FunctionalAreas { get; set; }
        public string Department { get; set; }
        public double ActualArea { get; set; }
        public int PlannedRooms { get; set; }
        public double PlannedTotalAreas { get; set; }
        public int ActualRooms { get; set; }
        public int RoomDifference { get; set; }
        public double AreaDifference { get; set; }

        public IncompleteRequirementVM(ClarityClient.Objects.Space.ActualRequirement requirement, SpaceController spaceController)
        {
            RequirementId = requirement.Requirement.ReqId.ToString();

            var department = requirement.Program.Departments.FirstOrDefault(department => department.ExternalId == requirement.Requirement.DepartmentId);
            if (department != null) Department = department.Name;

            var rtype = requirement.Program.RoomTypes.FirstOrDefault(type => type.RoomTypeId == requirement.Requirement.RoomTypeId);
            if (rtype != null) RoomType = rtype.Name;

            var functionalArea = requirement.Program.FunctionalAreas.FirstOrDefault(functionalArea => functionalArea.ExternalId == requirement.Requirement.FunctionalAreaId);
            if (functionalArea != null) FunctionalAreas = functionalArea.Name;

            // Sum of the matched rooms' converted areas; with no matched rooms it is 0.
            ActualArea = Math.Round(requirement.ActualRooms.Sum(room => spaceController.ConvertSquareUnits(room.Area)), 2);
            PlannedRooms = requirement.Requirement.NoRooms;
            // The planned total is the per-room area times the room count: 20 per room and 3 rooms
            // give 60.
            PlannedTotalAreas = Math.Round((double)requirement.Requirement.Area * requirement.Requirement.NoRooms, 2);
            ActualRooms = requirement.ActualRooms.Count;
            // Positive means rooms are still missing: 3 planned and 2 matched give 1.
            RoomDifference = requirement.Requirement.NoRooms - requirement.ActualRooms.Count;
            // Uses the rounded totals, so 60 planned against 39.5 actual shows 20.5. A negative
            // value means more area than planned.
            AreaDifference = PlannedTotalAreas - ActualArea;
        }
    }
}
