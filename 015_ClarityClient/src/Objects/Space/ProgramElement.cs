/*
 * Wraps a Revit Element with a SpaceController and exposes program data read from it: level names,
 * requirement id, area, and department, room type and functional area values. Most values come
 * from whichever Revit parameter the controller's parameter mappings name for a Clarity key,
 * compared ignoring case by upper-casing. Custom parameter values are read once, at construction,
 * into CustomParameters. The MatchRequirement overloads turn the element's names into program ids
 * and compare them with a requirement's ids. The second overload then also compares custom
 * parameter values.
 */
using Autodesk.Revit.DB;
using ClarityAPI.Space;
using ClarityClient.Controllers.Space;
using ClarityClient.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;


namespace ClarityClient.Objects.Space
{
    public class ProgramElement
    {
        private Element _innerElement;
        private SpaceController _spaceController;

        public long ElementId => _innerElement.Id.AsLong();
        public string ProgramLevel 
        { 
            get 
            {
                // The controller gives the level as an external id string, which is matched
                // against the program's levels. When no program level has that id, the result is
                // an empty string.
                string levelId = this._spaceController.GetLevel(this._innerElement);
                return this._spaceController.Program.Levels.FirstOrDefault(l => l.ExternalId == levelId)?.Name ?? string.Empty;
            } 
        }
        public string RevitLevel
        {
            get
            {
                return this._spaceController.GetLevelElement(this._innerElement)?.Name
                   ?? string.Empty;
            }
        }

        public Autodesk.Revit.DB.Level LevelElement
        {
            get
            {
                return this._spaceController.GetLevelElement(this._innerElement);
            }
        }

        /// <summary>
        /// Only checks that a parameter named RequirementId exists, not that it holds a value.
        /// </summary>
        public bool HasRequirementId
        {
            get
            {
               var requirementParam = this._innerElement.GetParameters("RequirementId")?.FirstOrDefault();

                return requirementParam != null;
            }
        }
        public int RequirementId
        {
            get
            {
                var requirementParam = this._innerElement.GetParameters("RequirementId")?.FirstOrDefault();

                // A missing parameter throws instead of returning a default, so callers should
                // test HasRequirementId first.
                if (requirementParam == null)
                {
                    throw new ApplicationException($"The requirement id parameter: RequirementId was not found on this {this._innerElement.Category.Name} element ({this._innerElement.Id?.ToString()})?");
                }

                return requirementParam.AsInteger();
            }
        }
        public string RoomType
        {
            get
            {
                // The mapping keyed ROOMTYPE.NAME names the Revit parameter, and the first
                // parameter with that name is read. No mapping, or no such parameter, gives an
                // empty string. FunctionalArea and the department properties work the same way
                // with their own keys.
                var roomType = _spaceController.GetParameterMappings().FirstOrDefault(m => m.ClarityParam.ToUpper() == "ROOMTYPE.NAME");

                if (roomType != null)
                {
                    var _param = _innerElement.GetParameters(roomType.RevitParam)?.FirstOrDefault();

                    if (_param != null)
                        return _param.AsString();
                    
                }

                return string.Empty;
            }
        }
        public string FunctionalArea
        {
            get
            {
                var functionalArea = _spaceController.GetParameterMappings().FirstOrDefault(m => m.ClarityParam.ToUpper() == "FUNCTIONALAREA.NAME");

                if (functionalArea != null)
                {
                    var _param = _innerElement.GetParameters(functionalArea.RevitParam)?.FirstOrDefault();

                    if (_param != null)
                        return _param.AsString();

                }

                return string.Empty;
            }
        }
        public string Department
        {
            get
            {
                // This key has no .NAME suffix, unlike the room type and functional area keys.
                var mapping = _spaceController.GetParameterMappings().FirstOrDefault(m => m.ClarityParam.ToUpper() == "DEPARTMENT");

                if (mapping != null)
                {
                    var _param = _innerElement.GetParameters(mapping.RevitParam)?.FirstOrDefault();

                    if (_param != null)
                        return _param.AsString();

                }

                return string.Empty;
            }
        }
        public string DepartmentNumber
        {
            get
            {
                var mapping = _spaceController.GetParameterMappings().FirstOrDefault(m => m.ClarityParam.ToUpper() == "DEPARTMENTNUMBER");

                if (mapping != null)
                {
                    var _param = _innerElement.GetParameters(mapping.RevitParam)?.FirstOrDefault();

                    if (_param != null)
                        return _param.AsString();

                }

                return string.Empty;
            }
        }
        public string FullDepartmentNumber
        {
            get
            {
                var mapping = _spaceController.GetParameterMappings().FirstOrDefault(m => m.ClarityParam.ToUpper() == "FULLDEPARTMENTNUMBER");

                if (mapping != null)
                {
                    var _param = _innerElement.GetParameters(mapping.RevitParam)?.FirstOrDefault();

                    if (_param != null)
                        return _param.AsString();

                }

                return string.Empty;
            }
        }
        public double ActualArea
        {
            get
            {
                var areaMappings = _spaceController.GetParameterMappings();
                // Only a RevitToClarity mapping counts here, so an ACTUALAREA mapping in the other
                // direction yields 0.
                var areaMapping = areaMappings.FirstOrDefault(m => m.ClarityParam.ToUpper() == "ACTUALAREA"
                    && m.Direction == ParameterMapping.MappingDirectionEnum.RevitToClarity);

                if (areaMapping != null)
                {
                    // Among parameters with the mapped name, read-only ones are skipped and the
                    // first writable one is used.
                    var _areaParam = _innerElement.GetParameters(areaMapping.RevitParam).FirstOrDefault(pm => !pm.IsReadOnly);

                    if (_areaParam != null)
                        return _areaParam.AsDouble();

                    else // If no non read-only parameters found, return a value of zero for Area.
                        return 0;
                }

                return 0;
            }
        }

        /// <summary>
        /// Filled once by the constructor. Later mapping or parameter changes appear only in a
        /// newly created ProgramElement.
        /// </summary>
        public Dictionary<string,string> CustomParameters { get; set; }

        internal ProgramElement(Element element, SpaceController spaceController)
        {
            this._innerElement = element;
            this._spaceController = spaceController;

            // The controller's mappings and Program must be available when the constructor runs.
            this.SetupCustomParameters();
        }

        private void SetupCustomParameters()
        {
            this.CustomParameters = new Dictionary<string, string>();

            var mappings = this._spaceController.GetParameterMappings();

            foreach (var customParameter in this.GetCustomParameters())
            {

                // A program custom parameter named Width in category RoomTypes is looked up as the
                // mapping key ROOMTYPE.WIDTH. Parameters in unlisted categories get the prefix
                // Unknown.
                var customParameterMapping = mappings.FirstOrDefault(m => m.ClarityParam.ToUpper() == $"{getPrefix(customParameter)}.{customParameter}".ToUpper());
                if (customParameterMapping != null)
                {
                    var param = _innerElement.GetParameters(customParameterMapping.RevitParam)?.FirstOrDefault();

                    // Add throws on a duplicate key. Since getPrefix takes the first program
                    // parameter with a given name, two custom parameters sharing a name build the
                    // same key.
                    if (param != null)
                        this.CustomParameters.Add(customParameterMapping.ClarityParam, param.AsString());
                    
                }
            }
        }

        private List<string> GetCustomParameters()
        {
            List<string> tmp = new List<string>();

            // Names are taken in category-then-name order, which fixes the order in which mappings
            // are looked up and entries are added.
            foreach (ClarityAPI.Space.CustomParameter item in this._spaceController.Program.CustomParameters.OrderBy(p => p.CategoryName).ThenBy(p => p.Name))
            {
                tmp.Add(item.Name);
            }

            return tmp;
        }

        internal ActualRequirement MatchRequirement(ActualProgram program)
        {
            // Each name resolves to the first program entry with exactly that name,
            // case-sensitively. An unmatched name leaves null, so the comparison below uses null
            // as the id.
            var actualDepartment = program.Departments.FirstOrDefault(d => d.Name == Department);
            var actualRoomType = program.RoomTypes.FirstOrDefault(d => d.Name == RoomType);
            var actualFunctionalArea = program.FunctionalAreas.FirstOrDefault(d => d.Name == FunctionalArea);

            // Returns the first requirement whose three ids all equal the resolved ones, or null.
            // Room types compare by RoomTypeId and the others by ExternalId. Custom parameters are
            // not checked here.
            return program.ActualRequirements.FirstOrDefault(req => // Attempt to find a match
            { 
                if (req.Requirement.DepartmentId == actualDepartment?.ExternalId && req.Requirement.RoomTypeId == actualRoomType?.RoomTypeId
                    && req.Requirement.FunctionalAreaId == actualFunctionalArea?.ExternalId) // found a requirement that match's this department, room type, and functional area.
                {
                    return true;
                }

                return false;
            });
        }

        /// <summary>
        /// Applies the same id test to one given requirement and, only if it passes, the custom
        /// parameter check.
        /// </summary>
        internal bool MatchRequirement(ActualRequirement requirement, ActualProgram program)
        {
            var actualDepartment = program.Departments.FirstOrDefault(d => d.Name == Department);
            var actualRoomType = program.RoomTypes.FirstOrDefault(d => d.Name == RoomType);
            var actualFunctionalArea = program.FunctionalAreas.FirstOrDefault(d => d.Name == FunctionalArea);


            if (requirement.Requirement.DepartmentId == actualDepartment?.ExternalId && requirement.Requirement.RoomTypeId == actualRoomType?.RoomTypeId
                && requirement.Requirement.FunctionalAreaId == actualFunctionalArea?.ExternalId) // found a requirement that match's this department, room type, and functional area.
            {
                return this.doCustomParametersMatch(requirement);
            }

            return false;
        }


        private bool doCustomParametersMatch(ActualRequirement requirement)
        {
            // Step 1: Check if custom parameters match existing requirements
            foreach (KeyValuePair<string, string> customParameter in this.CustomParameters)
            {
                // With any element custom parameter present, a requirement without a custom
                // parameter list fails. An element with no custom parameters skips the loop and
                // matches.
                if (requirement.Requirement.CustomParameters == null)
                {
                    return false;
                }

                // Names compare ignoring case. A parameter the requirement lacks is ignored, so
                // only parameters present on both sides must agree in value, also ignoring case.
                var reqParam = requirement.Requirement.CustomParameters.FirstOrDefault(
                customParam => customParam.Name?.ToLower() == customParameter.Key.ToLower());

                if (reqParam != null)
                {
                    // Found a match for this parameter - check the value
                    if (reqParam.Value?.ToLower() != customParameter.Value?.ToLower())
                        return false;

                }
            }

            return true;
        }


        /// <summary>
        /// Turns a program category name into the prefix used in mapping keys. Both spellings of
        /// the room requirements category give the same prefix.
        /// </summary>
        private string getPrefix(string name)
        {
            var param = _spaceController.Program.CustomParameters.FirstOrDefault(p => p.Name == name);

            if (param == null)
                return String.Empty;

            switch (param.CategoryName)
            {
                case "RoomTypes":
                    return "RoomType";
                case "Room Requirements":
                case "RoomRequirements":
                    return "RoomRequirement";
                default:
                    return "Unknown";
            }
        }



    }
}
