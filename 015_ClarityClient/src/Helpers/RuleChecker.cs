/*
 * Checks an adjacency rule between two Revit room elements and reports the outcome as a
 * RoomCheckResult. GetRuleCheckerFoCADTypes chooses DistanceRuleChecker when either CAD type is
 * vertical or horizontal circulation, and PathRuleChecker for every other pair. Both checkers
 * handle Adjacency by sampling points on one room's geometry edges against the other room's edges.
 * For Distance, the first uses the straight-line distance between location points, while the
 * second measures a temporary Revit path of travel. Only the second handles door-to-door checks,
 * where it pairs the doors of each room. Distances start in feet and are divided by 3.281 when the
 * program's units are Metric.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Analysis;
using ClarityAPI.Space;
using Clarity.Space;
using ClarityClient.Models;
using Autodesk.Revit.UI;
using ClarityClient.Controllers.Space;
using ClarityClient.ViewModels;
using System.Windows.Media.Media3D;
using static ClarityAPI.Space.ActualRoom;

namespace ClarityClient.Helpers
{
    /// <summary>
    /// Base for the two checking strategies. Subclasses supply ValidateRule and share the edge
    /// extraction, distance comparison and unit-symbol helpers.
    /// </summary>
    public abstract class RuleChecker
    {
        public abstract RoomCheckResult ValidateRule(Element roomElement, Element room2Element, AdjacencyRule rule);
        internal static RuleChecker GetRuleCheckerFoCADTypes(CADTypeEnum cadType1, CADTypeEnum cadType2, UIDocument uiDoc, SpaceController spaceController)
        {
            // A single circulation type on either side is enough to select the straight-line
            // checker.
            if (cadType1 == CADTypeEnum.VerticalCirculation || cadType2 == CADTypeEnum.VerticalCirculation || cadType1 == CADTypeEnum.HorizontalCirculation || cadType2 == CADTypeEnum.HorizontalCirculation) 
            {
               return new DistanceRuleChecker(uiDoc, spaceController);
            }
            else
            {
               return new PathRuleChecker(uiDoc,spaceController);
            }
        }
        /// <summary>
        /// Collects every bound edge curve of each solid in the element's default geometry.
        /// Non-solid geometry objects and unbound curves are ignored.
        /// </summary>
        protected List<Curve> GetCurves(Element element1)
        {
            var curves = new List<Curve>();
            Autodesk.Revit.DB.Options geomOptions1 = new Autodesk.Revit.DB.Options();  
            GeometryElement geomElement1 = element1.get_Geometry(geomOptions1);
            // get the edges of all the geometry
            foreach (GeometryObject geomObj in geomElement1)  
            {  
                if (geomObj is Solid)  
                {
                    Solid solid = (Solid)geomObj;  
                    foreach (Edge edge in solid.Edges)  
                    {
                        Curve curve = edge.AsCurve();
                        if (curve.IsBound)
                        {
                            curves.Add(curve);
                        }
                     }
                } 
            }
            return curves;
        }
        /// <summary>
        /// WithInRange passes when actualDistance is at most ruleDistance, TooFarApart passes when
        /// it is greater, and any other requirement type always passes. For example, with
        /// ruleDistance 10, an actual distance of 10 passes WithInRange and fails TooFarApart.
        /// </summary>
        public bool CompareDistance(RequirementType requirementType, double ruleDistance, double actualDistance)
        {
            // range is less than or equal to the distance
            if (requirementType == RequirementType.WithInRange)
            {
                return actualDistance <= ruleDistance;
            }
            // range is greater than the distance
            return requirementType != RequirementType.TooFarApart || actualDistance > ruleDistance;
        }
        /// <summary>
        /// Any unit value other than exactly "Imperial" gets the metre symbol.
        /// </summary>
        protected string GetUnitSymbol(string unit)
        {
            if (unit == "Imperial")
                return "ft";
            else
                return "m";
        }

    }

    public class DistanceRuleChecker : RuleChecker
    {
         private UIDocument _uiDocument;
        private SpaceController _spaceController;
        internal DistanceRuleChecker(UIDocument document, SpaceController spaceController)
        {
            _uiDocument = document;
            _spaceController = spaceController;
        }

        /// <summary>
        /// Reports adjacency when any sampled point on an edge of element2 lies within 5 Revit
        /// internal length units of some edge of element1. Each edge is sampled at normalized
        /// parameters 0, 0.25, 0.5, 0.75 and 1, and the search stops at the first hit.
        /// </summary>
        public bool CheckIfAdjacent(Element element1, Element element2)
        {
            List<Curve> curves1 = GetCurves(element1);
            List<Curve> curves2 = GetCurves(element2);
            // check the distance for each combination of segments
            foreach (var segment1 in curves1)
            {   
                foreach (var segment2 in curves2)
                {
                    for (double p = 0; p <= 1; p += 0.25) // Sample points along Segment 2
                    {
                        XYZ point = segment2.Evaluate(p, true);
                        // Check distance from each point on Segment1 to Segment2
                        double distance = segment1.Distance(point);
                        if (distance < (5)) // Arbitrary tolerance
                            return true;
                    }
                }
            }
            return false;
        }
        public override RoomCheckResult ValidateRule(Element roomElement, Element room2Element, AdjacencyRule rule)
        {
            // The as-cast yields null for any location that is not a LocationPoint.
            LocationPoint ele1Loc = roomElement.Location as LocationPoint;
            LocationPoint ele2Loc = room2Element.Location as LocationPoint;
            // something wrong with the location of one of the elements
            if (ele1Loc == null)
            {
                // A first element without a point location passes with no message, rather than
                // failing the check.
                return new RoomCheckResult() { Passed = true };
            }
           // nothing to compare too
            if (ele2Loc == null)
            {
                // When the second element has no point location, WithInRange fails and every other
                // requirement passes.
                return new RoomCheckResult() { Distance = 0, Message = "No Room in range.", Passed = rule.RequirementType != RequirementType.WithInRange };

            }

            if (rule.AdjacencyType == AdjacencyType.Adjacency)
            {
                var isAdjacent = CheckIfAdjacent(roomElement, room2Element);
                // WithInRange requires the rooms to be adjacent, and every other requirement type
                // requires them not to be.
                var isPassed = rule.RequirementType == RequirementType.WithInRange ? isAdjacent : !isAdjacent;
                var resultMessage = "The room is not adjacent to the required room.";
                if (isAdjacent)
                {
                    resultMessage = $"Adjacent to Element {room2Element.Id} Name: {room2Element.Name}";
                }
                return new RoomCheckResult() { Distance = 0, Message = resultMessage, Passed = isPassed,  
                    ElementCompared1 = roomElement.Id, ElementCompared2 = room2Element.Id};
            }
            else if (rule.AdjacencyType == AdjacencyType.Distance)
            {
                double distanceBetweenElements = ele1Loc.Point.DistanceTo(ele2Loc.Point);
                if (_spaceController.Program != null && _spaceController.Program.ProjectSettings.Units == "Metric")
                {
                    // Converts feet to metres before comparing with rule.Distance. For example,
                    // 32.81 ft becomes 10.0.
                    distanceBetweenElements /= 3.281;
                }

                var isPassed = CompareDistance(rule.RequirementType, rule.Distance, distanceBetweenElements);
                return new RoomCheckResult() { Distance = distanceBetweenElements, Message = GetResultMessage(distanceBetweenElements), Passed = isPassed,
                    ElementCompared1 = roomElement.Id, ElementCompared2 = room2Element.Id};
            }
            // Reached for any adjacency type other than Adjacency and Distance.
            throw new Exception("Door to Door is not supported for these cad types.");
        }
        private string GetResultMessage(double distanceBetweenElements)
        {
            // Formats the distance with two decimals and the unit symbol. For example, 10 under
            // Metric gives "Nearest: 10.00m".
            return "Nearest: " + string.Format("{0:0.00}", distanceBetweenElements) + GetUnitSymbol(_spaceController.Program.ProjectSettings.Units);
        }
    }

    public class PathRuleChecker : RuleChecker
    {
        private UIDocument _uiDocument;
        private SpaceController _spaceController;
        internal PathRuleChecker(UIDocument document, SpaceController spaceController)
        {
            _uiDocument = document;
            _spaceController = spaceController;
        }

        /// <summary>
        /// Uses the same five-point edge sampling and tolerance of 5 as DistanceRuleChecker,
        /// applied to spatial elements.
        /// </summary>
        public bool CheckIfAdjacent(SpatialElement element1, SpatialElement element2)
        {
            List<Curve> curves1 = GetCurves(element1);
            List<Curve> curves2 = GetCurves(element2);
            // check the distance for each combination of segments
            foreach (var segment1 in curves1)
            {
                foreach (var segment2 in curves2)
                {
                    for (double p = 0; p <= 1; p += 0.25) // Sample points along Segment 2
                    {
                        XYZ point = segment2.Evaluate(p, true);
                        // Check distance from each point on Segment1 to Segment2
                        double distance = segment1.Distance(point);
                        if (distance < (5)) // Arbitrary tolerance
                            return true;
                    }
                }
            }
            return false;
        }
        public override RoomCheckResult ValidateRule(Element roomElement, Element room2Element, AdjacencyRule rule)
        {
            LocationPoint ele1Loc = roomElement.Location as LocationPoint;
            LocationPoint ele2Loc = room2Element.Location as LocationPoint;
            // something wrong with the location of one of the elements
            if (ele1Loc == null)
            {
                return new RoomCheckResult() { Passed = true };
            }
            // nothing to compare too
            if (ele2Loc == null)
            {
                return new RoomCheckResult() { Distance = 0, Message = "No Room in range.", Passed = rule.RequirementType != RequirementType.WithInRange };

            }

            if (rule.AdjacencyType == AdjacencyType.Adjacency)
            {
                var isAdjacent = CheckIfAdjacent(roomElement as SpatialElement, room2Element as SpatialElement);
                var isPassed = rule.RequirementType == RequirementType.WithInRange ? isAdjacent : !isAdjacent;
                var resultMessage = "The room is not adjacent to the required room.";
                if (isAdjacent)
                {
                    resultMessage = $"Adjacent to Element {room2Element.Id} Name: {room2Element.Name}";
                }
                return new RoomCheckResult()
                {
                    Distance = 0,
                    Message = resultMessage,
                    Passed = isPassed,
                    ElementCompared1 = roomElement.Id,
                    ElementCompared2 = room2Element.Id
                };
            }
            else if (rule.AdjacencyType == AdjacencyType.Distance)
            {
                // The path is measured in the plan view found for the first room's level.
                double distanceBetweenElements = GetDistanceOfPathOfTravel(ele1Loc.Point, ele2Loc.Point, roomElement);
                var isPassed = CompareDistance(rule.RequirementType, rule.Distance, distanceBetweenElements);
                return new RoomCheckResult()
                {
                    Distance = distanceBetweenElements,
                    Message = GetResultMessage(distanceBetweenElements),
                    Passed = isPassed,
                    ElementCompared1 = roomElement.Id,
                    ElementCompared2 = room2Element.Id
                };
            }
            else // Door to Door
            {
                // Only doors on the first room's level are considered. A door belongs to a room
                // when that room is either its FromRoom or its ToRoom.
                var doors = new FilteredElementCollector(_uiDocument.Document).OfClass(typeof(FamilyInstance)).OfCategory(BuiltInCategory.OST_Doors).AsEnumerable().Where(e => e.LevelId == roomElement.LevelId).Cast<FamilyInstance>().ToList();
                var room1Doors = doors.Where(door => door.FromRoom?.Id == roomElement.Id || door.ToRoom?.Id == roomElement.Id);
                var room2Doors = doors.Where(door => door.FromRoom?.Id == room2Element.Id || door.ToRoom?.Id == room2Element.Id);
        
                // The starting result fails with an int.MaxValue distance and is returned
                // unchanged when no door pair has locations. Any measured pair is smaller,
                // including an unreachable one at Int32.MaxValue - 1, so it replaces this result.
                var result = new RoomCheckResult() { Distance = int.MaxValue, Message = "No required room in specified distance.", Passed = false}; 

                foreach (var room1Door in room1Doors)
                {
                   foreach (var room2Door in room2Doors)
                    {
                        var door1Loc = SpaceController.GetElementLocation(room1Door);
                        var door2Loc = SpaceController.GetElementLocation(room2Door);
                        if (door1Loc != null && door2Loc != null)
                        {
                            double distanceFromDoorToDoor = GetDistanceOfPathOfTravel(door1Loc, door2Loc, roomElement);
                            var isPassed = CompareDistance(rule.RequirementType, rule.Distance, distanceFromDoorToDoor);
                            // For WithInRange the first passing pair wins; otherwise the shortest
                            // pair is kept and decides the result.
                            if ( isPassed && rule.RequirementType == RequirementType.WithInRange)
                            {
                                return new RoomCheckResult()
                                {
                                    Distance = distanceFromDoorToDoor,
                                    Message = GetResultMessage(distanceFromDoorToDoor),
                                    Passed = isPassed,
                                    ElementCompared1 = room1Door.Id,
                                    ElementCompared2 = room2Door.Id
                                };
                            }
                            else if (distanceFromDoorToDoor < result.Distance)
                            {
                                // Keeps the pair with the shortest path, along with that pair's
                                // pass flag. For example, under TooFarApart with a rule distance
                                // of 10, pairs at 12 and 8 keep the pair at 8, which fails.
                                result = new RoomCheckResult()
                                {
                                    Distance = distanceFromDoorToDoor,
                                    Message = GetResultMessage(distanceFromDoorToDoor),
                                    Passed = isPassed,
                                    ElementCompared1 = room1Door.Id,
                                    ElementCompared2 = room2Door.Id
                                };
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Creates a PathOfTravel inside a transaction that is always rolled back, so its length is
        /// read while the model ends unchanged.
        /// </summary>
        private double GetDistanceOfPathOfTravel(XYZ room1Location, XYZ room2Location, Element element)
        {  // create a transaction to draw a line between the two rooms.
            Transaction myTransaction = new Transaction(_uiDocument.Document, "Creating Path of Travel");
            myTransaction.Start();
            
            PathOfTravelCalculationStatus calc;
            PathOfTravel pathOfTravel = PathOfTravel.Create(GetElementLevelView(_uiDocument, element), room1Location, room2Location, out calc);
            // When the path calculation does not succeed, this large length is kept, so
            // WithInRange fails and TooFarApart passes.
            double length = Int32.MaxValue - 1;
             // result Output 
            if (calc == PathOfTravelCalculationStatus.Success)
            {
                // The Length parameter's AsDouble value is in Revit internal units (feet), which
                // is why the Metric branch below divides it.
                length = pathOfTravel.LookupParameter("Length").AsDouble();
            }
            if (_spaceController.Program != null && _spaceController.Program.ProjectSettings.Units == "Metric")
            {
                length =  length / 3.281;
            }
            // Rolling back discards the created path only after its length has been read.
            myTransaction.RollBack();
            return length;
        }
        private View GetElementLevelView(UIDocument uiDocument, Element element)
        {
            // Uses the first plan view whose generating level matches the element's level. The
            // active view is the fallback when no plan view matches.
            var view = new FilteredElementCollector(uiDocument.Document).OfClass(typeof(ViewPlan)).Cast<ViewPlan>().FirstOrDefault(view => view.GenLevel?.Id == element.LevelId);
            if ( view != null )
            {
                return view;
            }
            return uiDocument.ActiveView;

        }
        private string GetResultMessage(double distanceBetweenElements)
        {
            return "Nearest: " + string.Format("{0:0.00}", distanceBetweenElements) + GetUnitSymbol( _spaceController.Program.ProjectSettings.Units);
        }
    }
    /// <summary>
    /// Holds the outcome of one rule check. Both compared ids start as InvalidElementId, so a
    /// result that compares nothing still carries non-null ids.
    /// </summary>
    public class RoomCheckResult
    {
        public bool Passed { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// The distance is in feet or metres, following the project units, and stays int.MaxValue
        /// when no door pair was measured.
        /// </summary>
        public double Distance { get; set; }
        public ElementId ElementCompared1 { get; set; }
        public ElementId ElementCompared2 { get; set; }
        public RoomCheckResult()
        {
            this.ElementCompared1 = ElementId.InvalidElementId;
            this.ElementCompared2 = ElementId.InvalidElementId;
        }
    }
    
}
