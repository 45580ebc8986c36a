/*
 * Checks adjacency rules between placed rooms of two room types and draws a connecting line or
 * path of travel for a chosen result. CheckRules rescans the space controller's actual rooms, then
 * each rule collects the rooms of its first and second room type from the program requirements.
 * Each first-type room, optionally limited to the active view's level, is paired with every
 * second-type room on the same effective level. A rule checker picked by the two CAD types
 * validates each pair, and the pair results are reduced according to the rule's requirement type.
 * The level helpers share a lazily filled list of document levels that lasts as long as the
 * controller. DisplayRuleResult runs separately: it shows the second element and draws between the
 * two elements inside its own transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static ClarityAPI.Space.ActualRoom;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using ClarityAPI.Space;
using ClarityClient.Helpers;
using ClarityClient.ViewModels;
using Autodesk.Revit.Exceptions;
using ClarityClient.Objects.Space;
using ClarityClient.Infrastructure;

namespace ClarityClient.Controllers.Space
{
    public class AdjacencyRuleController
    {
        private UIDocument _uiDoc;
        private SpaceController _spaceController;

        internal AdjacencyRuleController(SpaceController sc, UIDocument uiDoc)
        {
            _uiDoc = uiDoc;
            _spaceController = sc;
        }

        /// <summary>
        /// Rescanning happens once, before any rule, so all rules in one call see the same set of
        /// actual rooms; per-rule results are appended in rule order.
        /// </summary>
        public List<RuleCheckResult> CheckRules(List<AdjacencyRule> rules, 
            bool onlyCheckOnActiveLevel)
        {
            _spaceController.RescanActuals(_uiDoc);

            var results = new List<RuleCheckResult>();
            foreach (var rule in rules)
            {
                results.AddRange(CheckRule(rule, onlyCheckOnActiveLevel));
            }

            return results;
        }

        private List<RuleCheckResult> CheckRule(
            AdjacencyRule rule,
            bool onlyCheckOnActiveLevel)
        {
            // Requirements are grouped by room type id, and both type queries are deferred LINQ,
            // so type2Rooms is enumerated again for every first-type room. If no requirement
            // exists for the first room type, the rule yields no results at all.
            var actualRequirements = _spaceController.Program.ActualRequirements
                .GroupBy(req => req.Requirement.RoomTypeId);

            var type1Rooms = actualRequirements
                .Where(room => room.Key == rule.RoomType1)
                .SelectMany(group => group.SelectMany(req => req.ActualRooms));

            var type2Rooms = actualRequirements
                .Where(room => room.Key == rule.RoomType2)
                .SelectMany(group => group.SelectMany(req => req.ActualRooms));

            var ruleResults = new List<RuleCheckResult>();
            //go thru the type1 rooms, check their distance...
            foreach (var type1Room in type1Rooms)
            {
                // Only first-type rooms are filtered by the active level here; second-type rooms
                // on other levels are dropped later by the same-level pair test.
                if(onlyCheckOnActiveLevel)
                { 
                    if(!IsElementOnActiveLevel(type1Room.CADIdentifier))
                    {
                        continue;
                    }
                }
                var results = CheckIfRoomPassesRule(type1Room, type2Rooms, rule);
                ruleResults.AddRange(results);
            }

            return ruleResults;
        }

        /// <summary>
        /// An element with a valid LevelId is compared directly; otherwise the level nearest in
        /// elevation to its bounding box's minimum corner stands in. When there is no active
        /// graphical view, or the view has no associated level, the result is false, so with the
        /// flag set no room gets checked.
        /// </summary>
        private bool IsElementOnActiveLevel(string cADIdentifier)
        {
            var element = _uiDoc.Document.GetElement(cADIdentifier);

            if(_uiDoc.ActiveGraphicalView == null)
            {
                return false;
            }
            if(_uiDoc.ActiveGraphicalView.GenLevel == null)
            {
                return false;
            }

            var activeLevel = _uiDoc.ActiveGraphicalView.GenLevel;            

            if(element.LevelId != ElementId.InvalidElementId)
            {
                return element.LevelId == activeLevel.Id;
            }

            var boundingBox = element.get_BoundingBox(null);
            var elementLocation = boundingBox.Min;
            var nearestLevel = getNearestLevel(elementLocation);
            if(nearestLevel == null)
            {
                return false;
            }
            return nearestLevel.Id == activeLevel.Id;
        }

        /// <summary>
        /// Produces one raw result per second-type room on the first room's effective level, then
        /// reduces them. For OneOrMore it returns the first passing pair, else the nearest failing
        /// pair, else one failure stating that none exist. For other requirement types, no
        /// candidates counts as a pass, failures are all returned, and an all-pass list collapses
        /// into one pass.
        /// </summary>
        private List<RuleCheckResult> CheckIfRoomPassesRule(
            ActualRoom type1Room, 
            IEnumerable<ActualRoom> type2Rooms, 
            AdjacencyRule rule)
        {
            var type1Element = _uiDoc.Document.GetElement(type1Room.CADIdentifier);

            // Is there an actual with the same requirement?
            var actualRequirement = _spaceController.Program.ActualRequirements
                .FirstOrDefault(req => req.Requirement.ExternalId == type1Room.RequirementId);

            List<RuleCheckResult> results = new List<RuleCheckResult>();
            foreach (var type2Room in type2Rooms)
            {
                // The checker is chosen for each pair because the two rooms can have different CAD
                // types.
                var ruleChecker = RuleChecker
                    .GetRuleCheckerFoCADTypes(
                    type1Room.CADType,
                    type2Room.CADType,
                    _uiDoc,
                    _spaceController);
                var type2Element = _uiDoc.Document.GetElement(type2Room.CADIdentifier);

                //only check rules if the two rooms are on the same level
                if (GetEffectiveLevelId(type1Element) != GetEffectiveLevelId(type2Element))
                {
                    continue;
                }

                RoomCheckResult roomCheckResult = ruleChecker.ValidateRule(
                    type1Element, 
                    type2Element, 
                    rule);

                // Both element ids are kept so DisplayRuleResult can later draw between this exact
                // pair.
                results.Add(new RuleCheckResult
                {
                    ElementId = type1Element.Id.AsLong(),
                    ElementId2 = type2Element.Id.AsLong(),
                    CADIdentifier = type1Element.UniqueId,
                    RequirementId = actualRequirement.Requirement.ReqId.ToString(),
                    CADType = type1Room.CADType,
                    Name = type1Element.Name,

                    Message = roomCheckResult.Message,
                    Passed = roomCheckResult.Passed,
                    Distance = roomCheckResult.Distance,

                    RoomCheckResult = roomCheckResult,
                    Rule = rule,
                    RuleVM = new AdjacencyRuleVM(rule, _spaceController.Program)
                });

            }


            // Only the name of this room type is used, in the messages for the case with no
            // candidates.
            var type2RoomType = actualRequirement.Program.RoomTypes.FirstOrDefault(
                    room => room.RoomTypeId == rule.RoomType2);

            // Special Case with Same distance
            // The closest of both rooms has to be found and 
            // if both are equal the first one will be displayed
            if (rule.RequirementType == RequirementType.OneOrMore)
            {
                // If no room is found      
                if (results.Count == 0)
                {
                    return new List<RuleCheckResult>()
                    {
                        new RuleCheckResult
                        {
                            CADIdentifier = type1Element.UniqueId,
                            ElementId = type1Element.Id.AsLong(),
                            RequirementId = actualRequirement.Requirement.ReqId.ToString(),
                            CADType = type1Room.CADType,
                            Name = type1Element.Name,
                            Passed = false,
                            Distance = 0.0d,
                            Rule = rule,
                            Message = "There are no rooms of type: " + type2RoomType.Name,
                            RuleVM = new AdjacencyRuleVM(rule, _spaceController.Program)
            }
                    };
                }

                // FirstOrDefault keeps list order, so the earliest passing pair in type2Rooms
                // order is returned, not necessarily the nearest one.
                if (results.FirstOrDefault(result => result.Passed) is RuleCheckResult
                    successfulRule)
                {
                    return new List<RuleCheckResult>() { successfulRule };
                }

                // OrderBy is stable, so ties go to the earlier candidate. For example, distances
                // 12, 5, 5 return the first pair with distance 5.
                var unsuccessfulRule = results.OrderBy(result => result.Distance).FirstOrDefault();
                return new List<RuleCheckResult>() { unsuccessfulRule };
            }

            // For rules other than OneOrMore, having no second-type room on the same level counts
            // as passing.
            if (results.Count == 0)
            {
                return new List<RuleCheckResult>()
                {
                    new RuleCheckResult
                    {
                        CADIdentifier = type1Element.UniqueId,
                        ElementId = type1Element.Id.AsLong(),
                        RequirementId = actualRequirement.Requirement.ReqId.ToString(),
                        CADType = type1Room.CADType,
                        Name = type1Element.Name,
                        Passed = true,
                        Distance = 0.0,
                        Rule = rule,
                        Message = "There are no rooms of type: " + type2RoomType.Name,
                        RuleVM = new AdjacencyRuleVM(rule, _spaceController.Program)
                    }
                };
            }

            var failedRules = results
                .Where(result => !result.Passed);

            // Every failing pair is returned separately. For example, four candidates with two
            // failures yield two results.
            if (failedRules.Count() > 0)
            {
                return failedRules.ToList();
            }
            // When every pair passed, a single pass with an empty message replaces them, with no
            // second element id and no distance set.
            return new List<RuleCheckResult>()
            {
                new RuleCheckResult
                {
                    ElementId = type1Element.Id.AsLong(),
                    CADIdentifier = type1Element.UniqueId,
                    RequirementId = actualRequirement.Requirement.ReqId.ToString(),
                    CADType = type1Room.CADType,
                    Name = type1Element.Name,
                    Message = "",
                    Passed = true,
                    Rule = rule,
                    RuleVM = new AdjacencyRuleVM(rule, _spaceController.Program)
                }
            };
    }

       

        /// <summary>
        /// Shows the second element, then draws from the first to the second. Exterior and Interior
        /// rules use the elements' location points, and Horizontal uses
        /// SpaceController.GetElementLocation on the family instances. Other adjacency types draw
        /// nothing.
        /// </summary>
        public void DisplayRuleResult(ElementId elementId, 
            ElementId elementId2,
            AdjacencyRule rule,
            CADTypeEnum cadType)
        {
            _uiDoc.ShowElements(elementId2);
            
            // No direct horizontal distance check - Path of Travel (PoTs)
            if (rule.AdjacencyType == AdjacencyType.Exterior ||
                rule.AdjacencyType == AdjacencyType.Interior)
            {
                var type1Element = _uiDoc.Document.GetElement(elementId);
                var type2Element = _uiDoc.Document.GetElement(elementId2);

                var type1LocationPoint = type1Element.Location as LocationPoint;
                var type2LocationPoint = type2Element.Location as LocationPoint;

                DrawPath(type1LocationPoint.Point, 
                    type2LocationPoint.Point,
                    cadType);
            }
            // Direct horizontal distance
            else if (rule.AdjacencyType == AdjacencyType.Horizontal)
            {
                var type1Instance = 
                    _uiDoc.Document.GetElement(elementId) 
                    as FamilyInstance;

                var type2Instance = 
                    _uiDoc.Document.GetElement(elementId2) 
                    as FamilyInstance;

                var type1Location = SpaceController
                    .GetElementLocation(type1Instance);
                var type2Location = SpaceController
                    .GetElementLocation(type2Instance);

                DrawPath(type1Location, 
                    type2Location, 
                    cadType);
            }
        }

        /// <summary>
        /// Either drawing branch runs inside this one transaction, so the method must be called
        /// while no other transaction is open on the document.
        /// </summary>
        private void DrawPath(XYZ room1Location, 
            XYZ room2Location,
            CADTypeEnum cadType)
        {
            var transaction = new Transaction(_uiDoc.Document, 
                "Creating Line");
            transaction.Start();
            // For these two CAD types a straight model line is drawn; for every other type Revit
            // computes a path of travel instead.
            if (cadType == CADTypeEnum.Vectorworks || cadType == CADTypeEnum.Archicad)
            {
                DrawModelCurve(room1Location, room2Location);
            }
            else
            {
                DrawPathOfTravel(room1Location, room2Location);
            }
            transaction.Commit();
        }

        /// <summary>
        /// Creates a Path of Travel element in the active view, which Revit routes between the two
        /// points rather than drawing as a straight segment.
        /// </summary>
        private void DrawPathOfTravel(XYZ room1Location, 
            XYZ room2Location)
        {
            PathOfTravelCalculationStatus status;
            PathOfTravel.Create(_uiDoc.ActiveView,
                room1Location,
                room2Location,
                out status);
        }

        /// <summary>
        /// A model curve needs a sketch plane that contains it, so the plane's normal is made
        /// perpendicular to the line's direction and the plane passes through the start point.
        /// </summary>
        private void DrawModelCurve(XYZ room1Location, XYZ room2Location)
        {
            var app = _uiDoc.Document.Application;

            var line = Line.CreateBound(room1Location, room2Location);

            // Calculate the direction vector of the line
            XYZ direction = room2Location.Subtract(room1Location);
            // Coincident points give a zero direction, which cannot define a plane, so nothing is
            // drawn.
            if(direction.IsZeroLength())
            {
                return;
            }

            direction = direction.Normalize();

            // Choose an arbitrary vector not parallel to the line direction
            XYZ arbitraryVector = new XYZ(0, 0, 1); // Z axis is often a good choice, but you might need another vector if the line is vertical
            // Crossing the direction with a parallel vector would give a zero normal, so +Y
            // replaces +Z when the line points straight up.
            if(direction.IsAlmostEqualTo(arbitraryVector))
            {
                // If the line is almost vertical, choose another vector
                arbitraryVector = new XYZ(0, 1, 0); // Y axis
            }

            // Compute the cross product to get a vector perpendicular to the line direction
            XYZ normalVector = direction.CrossProduct(arbitraryVector).CrossProduct(direction);

            // Create the sketch plane using the normal vector and the starting point of the line
            Plane plane = Plane.CreateByNormalAndOrigin(normalVector, room1Location);
            // For a line along X, the direction crossed with Z gives (0,-1,0), and that crossed
            // with the direction gives (0,0,1). The sketch plane is therefore horizontal at
            // room1Location's height.
            SketchPlane sketchPlane = SketchPlane.Create(_uiDoc.Document, plane);

            _uiDoc.Document.Create.NewModelCurve(line, sketchPlane);
        }

        /// <summary>
        /// The levels are collected once per controller and reused on later calls. The method
        /// returns the level whose ProjectElevation is closest to pt.Z, with ties going to
        /// collector order, or null when the document has no levels. For example, levels at 0 and
        /// 10 with Z 4 give the level at 0.
        /// </summary>
        private Autodesk.Revit.DB.Level getNearestLevel(
            XYZ pt)
        {
            if (_cachedLevels == null)
            {
                var collector = new FilteredElementCollector(_uiDoc.Document);
                collector.OfClass(typeof(Autodesk.Revit.DB.Level));

                _cachedLevels = collector.Cast<Autodesk.Revit.DB.Level>().ToList();
            }

            return _cachedLevels
                .OrderBy(m => Math.Abs(m.ProjectElevation - pt.Z))
                .FirstOrDefault();
        }
        private List<Autodesk.Revit.DB.Level> _cachedLevels;

        /// <summary>
        /// Applies the same nearest-level fallback as IsElementOnActiveLevel, but returns
        /// InvalidElementId when there is no bounding box or no level, instead of a boolean.
        /// </summary>
        private ElementId GetEffectiveLevelId(Element element)
        {
            if (element.LevelId != ElementId.InvalidElementId)
            {
                return element.LevelId;
            }
            var boundingBox = element.get_BoundingBox(null);
            if (boundingBox == null)
            {
                return ElementId.InvalidElementId;
            }
            var nearestLevel = getNearestLevel(boundingBox.Min);
            return nearestLevel == null ? ElementId.InvalidElementId : nearestLevel.Id;
        }
    }
}
