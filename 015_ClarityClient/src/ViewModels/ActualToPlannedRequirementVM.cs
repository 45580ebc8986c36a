/*
 * Builds one display row comparing a modelled room with the program requirement it was matched to.
 * Department, room type and functional-area names are looked up in the requirement's program by id
 * and stay null when no entry matches. The actual area goes through the space controller's unit
 * conversion, while the program area is used as stored.
 */
using Autodesk.Revit.UI;
using ClarityAPI.Space;
using ClarityClient.Controllers.Space;
using System;
using System.Linq;
using System.Reflection;

namespace ClarityClient.ViewModels
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    class ActualToPlannedRequirementVM
    {
        private ActualRoom _actualRoom { get; set; }
        public string ActualElementType { get; set; }
        public string ElementId { get; set; }
        public int RequirementId { get; set; }
        public string Level { get; set; }
        public string RoomType { get; set; }
        public string FuncArea { get; set; }
        public string Department { get; set; }
        public double ActualArea { get; set; }
        public double ProgramArea { get; set; }
        public double Difference { get; set; }
        public double DifferencePerc { get; set; }
        public ActualToPlannedRequirementVM(ActualRoom room, Objects.Space.ActualRequirement requirement, SpaceController spaceController)
        {
            _actualRoom = room;
            // Keeps the text after the first colon of the UniqueId; an id without a colon makes
            // the index throw.
            ElementId = room.UniqueId.Split(':')[1];
            RequirementId = requirement.Requirement.ReqId;
            ActualElementType = room.CADType.ToString();
            Level = room.Level;

            var department = requirement.Program.Departments.FirstOrDefault(department => department.ExternalId == requirement.Requirement.DepartmentId);
            if (department != null) Department = department.Name;

            var rtype = requirement.Program.RoomTypes.FirstOrDefault(type => type.RoomTypeId == requirement.Requirement.RoomTypeId);
            if (rtype != null) RoomType = rtype.Name;

            var functionalArea = requirement.Program.FunctionalAreas.FirstOrDefault(functionalArea => functionalArea.ExternalId == requirement.Requirement.FunctionalAreaId);
            if (functionalArea != null) FuncArea = functionalArea.Name;

            ActualArea = Math.Round(spaceController.ConvertSquareUnits(room.Area), 2);
            ProgramArea = Math.Round((double)requirement.Requirement.Area, 2);

            var diff = (double)requirement.Requirement.Area - spaceController.ConvertSquareUnits(room.Area);

            // Negating program minus actual makes positive mean larger than planned: actual
            // 105.456 against program 100 gives -5.456, rounded to -5.46, stored as 5.46.
            Difference = Math.Round(diff, 2) * -1;
            // Percentage of the program area, rounded to a whole number: 5.46 / 100 * 100 gives 5.
            // A zero program area yields infinity or NaN rather than an exception.
            DifferencePerc = Math.Round(Difference / (double)requirement.Requirement.Area * 100);
        }
        public ActualRoom GetActualRoom()
        {
            return _actualRoom;
        }
    }
}
