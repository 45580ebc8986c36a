/*
 * Lays out space requirements in a Revit document as family instances, square or circular area
 * boundaries, or unplaced rooms. Each layout method opens its own transaction. Requirements are
 * grouped by level and then by department, and each requirement gets as many new elements as it is
 * still short (NoRooms minus NumberOfRooms). Every new element has its RequirementId parameter set
 * to the requirement's ReqId and is passed to the SpaceController's EvaluateElement. The family
 * layout also looks up family types through a name cache and restacks each department row with
 * rearrangeRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using ClarityClient.Helpers;
using ClarityClient.Objects.Space;

namespace ClarityClient.Controllers.Space
{
    /// <summary>
    /// Holds a UI document, settings and a SpaceController for evaluation. Its type-name cache
    /// lives as long as the instance, so lookups repeat across calls.
    /// </summary>
    class LayoutController
    {
        private UIDocument _uiDoc;
        /// <summary>
        /// Filled by lookupSymbol and never cleared. Because it is keyed by type name alone, a
        /// later call with a different family but the same type name returns the symbol cached
        /// earlier.
        /// </summary>
        private Dictionary<string, FamilySymbol> _typeDict = new Dictionary<string, FamilySymbol>();  //lookup map for the family types by name
        /// <summary>
        /// Used only to evaluate new elements. Level and area-plan matching goes through the
        /// SpaceController passed into each layout method instead.
        /// </summary>
        private SpaceController _spaceController;
        private SpaceSettings _settings;
        /// <summary>
        /// Gap that rearrangeRow leaves between the bounding box of one instance and the next along
        /// Y.
        /// </summary>
        private const Double VERTICAL_SPACING = 5; //The amount of space in feet between rooms

        internal LayoutController(SpaceController sc, UIDocument uiDoc, SpaceSettings set)
        {
            _uiDoc = uiDoc;
            _settings = set;
            _spaceController = sc;
        }

        /// <summary>
        /// Places instances of family f, one batch per requirement, and optionally tags them in the
        /// active graphical view. Everything runs in a single transaction that is committed only at
        /// the end, so an exception thrown here leaves it uncommitted. Each department gets its own
        /// FamilyLayoutRow, which is restacked along Y once all of its instances exist.
        /// </summary>
        internal void CreateSimpleFamilyLayout(SpaceController c, Family f, string typeName, IList<ActualRequirement> reqsToFill, FamilySymbol withTag, XYZ startPoint) {
            Transaction t = new Transaction(_uiDoc.Document, "Layout Elements");
            t.Start();
            Level level;
            var levels = getAllLevels(_uiDoc.Document);
            List<FamilyLayoutRow> visualLayout = new List<FamilyLayoutRow>();
            //Split the requirements by level
            foreach (var byLevel in reqsToFill.GroupBy(r => r.Requirement.LevelId))
            {
                //If the LevelId is null then use the active (graphical) view level
                if (byLevel.Key == null)
                {
                    // Requirements with no level go on the active view's generating level, or on
                    // the first level the collector returns when there is no such view.
                    if (_uiDoc.ActiveGraphicalView != null && _uiDoc.ActiveGraphicalView.GenLevel != null) {
                        level = _uiDoc.ActiveGraphicalView.GenLevel;
                    } else {
                        level = levels.FirstOrDefault();
                    }
                } else {
                    level = c.FindMatchingLevel(_uiDoc.Document, byLevel.Key);
                }
                // Without a level the elevation offset below cannot be computed, so layout stops
                // here for every group.
                if(level == null) {
                    throw new ApplicationException("Unable to figure out the right level for " + byLevel.Key);
                }
                var byDept = byLevel.GroupBy(r => r.Requirement.DepartmentId);
                int row = 0;
                double nextRowStart = startPoint.X;
                foreach(var rowByDept in byDept) {
                    // The row width is the side of a square holding the department's largest area,
                    // plus 2. For example, a largest area of 100 gives sqrt(100) + 2 = 12.
                    double maxWidth = Math.Sqrt(rowByDept.Max(r => (double)r.Requirement.Area)) + 2.0; //Two is my adjustment factor
                    double nextColStart = maxWidth;
                    FamilyLayoutRow fRow = new FamilyLayoutRow(row, rowByDept.Key, new XYZ(nextRowStart,startPoint.Y,0));
                    // nextRowStart advances by maxWidth here and again two lines below, so the
                    // next department's row starts two widths further along X.
                    nextRowStart += maxWidth;
                    visualLayout.Add(fRow);
                    nextRowStart += maxWidth;
                    // col is reset per department only, so instances of later requirements in the
                    // same department continue the column sequence.
                    int col = 0;
                    //Order the rooms by Area Descending within the department
                    foreach (var req in rowByDept.OrderByDescending(r => r.Requirement.Area))
                    {
                        List<FamilyInstanceCreationData> toCreate = new List<FamilyInstanceCreationData>();
                        // Runs once per requirement even when no instances are needed, so a
                        // missing type name throws regardless.
                        FamilySymbol fsym = lookupSymbol(f, typeName, req);
                        double zOffset = level.ProjectElevation;
                        //Place the right number of instances
                        for(int noInstances = (req.Requirement.NoRooms - req.NumberOfRooms); noInstances > 0; noInstances--) {
                            // Instances start one row width to the right of the row origin and
                            // step along Y by the row width. With maxWidth 12 and col 2, the
                            // offset is (12, 24, zOffset).
                            var startingPointForRow = fRow.StartingPoint.Add(new XYZ(maxWidth, col * nextColStart, zOffset));
                            // The creation overload depends on how the family is placed.
                            // Level-based families get the level closest to zOffset and Z = 0.
                            // Work-plane-based families get that level's elevation and the sketch
                            // plane of a plan view on it. Any other family gets the raw point,
                            // including zOffset.
                            if(fsym.Family.FamilyPlacementType == FamilyPlacementType.OneLevelBased) {
                                var ourLevel = levels.OrderBy(lev => Math.Abs(lev.Elevation - zOffset)).First();
                                toCreate.Add(new FamilyInstanceCreationData(new XYZ(startingPointForRow.X, startingPointForRow.Y, 0), fsym, ourLevel, StructuralType.NonStructural));
                            } else if(fsym.Family.FamilyPlacementType == FamilyPlacementType.WorkPlaneBased) {
                                var ourLevel = levels.OrderBy(lev => Math.Abs(lev.Elevation - zOffset)).First();
                                // GetViewForLevel returns null when no plan view for that level
                                // has a sketch plane, and the null-conditional then passes a null
                                // sketch plane.
                                View viewForLevel = GetViewForLevel(ourLevel, _uiDoc.Document);
                                toCreate.Add(new FamilyInstanceCreationData(new XYZ(startingPointForRow.X, startingPointForRow.Y, ourLevel.Elevation), fsym, viewForLevel?.SketchPlane, ourLevel, StructuralType.NonStructural));
                            } else {
                                toCreate.Add(new FamilyInstanceCreationData(startingPointForRow, fsym, StructuralType.NonStructural));
                            }
                            col++;
                        }
                        // All instances for one requirement are created in one batch call. The
                        // loop then handles each returned id individually.
                        foreach(var id in _uiDoc.Document.Create.NewFamilyInstances2(toCreate)) {
                            
                            FamilyInstance f2 = _uiDoc.Document.GetElement(id) as FamilyInstance;
                            // Throws when the parameter is missing, rather than leaving an
                            // instance that cannot be linked back to its requirement.
                            Parameter p3 = SpaceController.GetRequirementIdParam(f2, true);
                            if(p3 == null) {
                                throw new ApplicationException("The required parameter RequirementId does not exist on " + f2.Category.Name + "?");
                            }
                            p3.Set(req.Requirement.ReqId);
                            // Mass instances also get level data for the level nearest zOffset.
                            if (ElementIdExtensions.IsBuiltInCategory(f2.Category.Id, BuiltInCategory.OST_Mass)) {
                                Level ourLevel = levels.OrderBy(lev => Math.Abs(lev.Elevation - zOffset)).First();
                                MassInstanceUtils.AddMassLevelDataToMassInstance(_uiDoc.Document, id, ourLevel.Id);
                            }
                            // Regenerating first makes the new instance's geometry current before
                            // it is evaluated. Regenerating again afterwards means the bounding
                            // box read for the tag reflects any change the evaluation made.
                            _uiDoc.Document.Regenerate();
                            _spaceController.EvaluateElement(f2, true);
                            _uiDoc.Document.Regenerate();
                            if(withTag != null && _uiDoc.ActiveGraphicalView != null) {
                                // A tag failure is only written to the journal and does not abort
                                // the layout. The instance is still recorded in the row.
                                try {
                                    Reference r = new Reference(f2);
                                    var bBox = f2.get_BoundingBox(_uiDoc.ActiveGraphicalView);
                                    // The tag sits at the centre of the instance's bounding box in
                                    // the active view.
                                    XYZ centreOfMass = new XYZ((bBox.Max.X + bBox.Min.X) / 2, (bBox.Max.Y + bBox.Min.Y) / 2, (bBox.Max.Z + bBox.Min.Z) / 2);
                                    IndependentTag.Create(_uiDoc.Document, withTag.Id, _uiDoc.ActiveGraphicalView.Id, r, false, TagOrientation.Horizontal, centreOfMass);
                                } catch (Exception e) {
                                    _uiDoc.Application.Application.WriteJournalComment("Error attempting to place tag: " + e.GetType().Name + ": " + e.Message, false);
                                }
                            }
                            fRow.Instances.Add(f2);
                        }
                    }
                    // Runs once per department, after all of its instances have been created and
                    // added to fRow.
                    rearrangeRow(fRow);
                }
            }
            t.Commit();
        }

        /// <summary>
        /// Return the Best View for Placing Elements hosted by a level (drafting view or floor plan)
        /// </summary>
        /// <param name="level">The level for which we want the View</param>
        /// <param name="document">The document for examination</param>
        /// <returns></returns>
        private View GetViewForLevel(Level level, Document document) {
            FilteredElementCollector col = new FilteredElementCollector(document);
            var viewPlans = col.OfClass(typeof(ViewPlan)).Cast<ViewPlan>().Where(viewPlan => viewPlan.GenLevel != null && viewPlan.GenLevel.Id == level.Id && viewPlan.SketchPlane != null);
            //First Try and find a view that is the active document view
            var firstChoice = viewPlans.FirstOrDefault(v => v.Id == document.ActiveView.Id);
            if(firstChoice != null) {
                return firstChoice;
            } else {
                //First View we find which is a Floor Plan
                var secondChoice = viewPlans.FirstOrDefault(v => v.ViewType == ViewType.FloorPlan);
                if(secondChoice != null) {
                    return secondChoice;
                } else {
                    return viewPlans.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Draws each needed area as a square of boundary lines in an area plan, then creates an
        /// Area at its centre and links it to the requirement. Departments form columns along X and
        /// instances stack along Y at a fixed step. The active graphical view must be an area plan
        /// even when the requirements name other levels.
        /// </summary>
        internal void CreateSimpleAreaLayoutRect(SpaceController c, UIDocument uiDoc, IList<ActualRequirement> reqsToFill, FamilySymbol tag, XYZ startPoint) {
            if (uiDoc.ActiveGraphicalView == null) {
                throw new ApplicationException("Need an Active Graphical View?");
            }
            View av = uiDoc.ActiveGraphicalView;
            if(av.ViewType != ViewType.AreaPlan) {
                throw new ApplicationException("The active graphical view must be an Area Plan");
            }
            Transaction t = new Transaction(_uiDoc.Document, "Layout Elements");
            t.Start();
            var levels = getAllLevels(_uiDoc.Document);
            //Split the requirements by AreaPlan View
            foreach (var byLevel in reqsToFill.GroupBy(r => r.Requirement.LevelId)) {
                //If the LevelId is null then use the active view Area Plan
                if (byLevel.Key == null) {
                    av = uiDoc.ActiveGraphicalView;
                } else {
                    // Each named level must resolve to an area plan, otherwise the whole layout
                    // throws.
                    av = c.FindMatchingAreaPlan(_uiDoc.Document, byLevel.Key);
                }
                if (av == null) {
                    throw new ApplicationException("Unable to figure out Area Plan for Level? " + byLevel.Key);
                }
                List<FamilyLayoutRow> visualLayout = new List<FamilyLayoutRow>();
                var byDept = byLevel.GroupBy(r => r.Requirement.DepartmentId);
                int row = 0;
                double maxWidthCurrent = 0.0;
                double nextRowStart = startPoint.X;
                // Collects areas per level, not per department, so each department's evaluation
                // pass below also re-evaluates areas from earlier departments on the same level.
                List<Area> toTag = new List<Area>();
                foreach (var rowByDept in byDept) {
                    double maxWidth = Math.Sqrt(rowByDept.Max(r => (double)r.Requirement.Area)) + 2.0; //Two is my adjustment factor
                    // The row shifts by the previous department's width, so the first department
                    // starts exactly at startPoint.X. With widths 12 and 9, the second row starts
                    // at X + 12.
                    nextRowStart += maxWidthCurrent;
                    maxWidthCurrent = maxWidth;
                    double nextColStart = maxWidth;
                    FamilyLayoutRow fRow = new FamilyLayoutRow(row, rowByDept.Key, new XYZ(nextRowStart, startPoint.Y, 0));
                    visualLayout.Add(fRow);
                    int col = 0;
                    //Order the rooms by Area Descending within the department
                    foreach (var req in rowByDept.OrderByDescending(r => r.Requirement.Area)) {
                        //Create a square
                        double width = Math.Sqrt((double)req.Requirement.Area);
                        double zOffset = 0;
                        //Place the right number of instances
                        for (int noInstances = (req.Requirement.NoRooms - req.NumberOfRooms); noInstances > 0; noInstances--) {
                            // Squares in a department are spaced by the department's maxWidth.
                            // With maxWidth 12, a side-8 square at col 1 spans Y + 12 to Y + 20,
                            // leaving a 4-foot gap after the first square.
                            double rowPos = startPoint.Y + col * nextColStart;
                            var startingPointForRow = fRow.StartingPoint.Add(new XYZ(0, col * nextColStart, zOffset));
                            // The four lines form a closed loop around the square, starting at the
                            // corner (nextRowStart, rowPos) and running counter-clockwise.
                            Autodesk.Revit.DB.Line l1 = Autodesk.Revit.DB.Line.CreateBound(new XYZ(nextRowStart, rowPos, zOffset), new XYZ(nextRowStart + width, rowPos, zOffset));
                            Autodesk.Revit.DB.Line l2 = Autodesk.Revit.DB.Line.CreateBound(new XYZ(nextRowStart + width, rowPos, zOffset), new XYZ(nextRowStart + width, rowPos + width, zOffset));
                            Autodesk.Revit.DB.Line l3 = Autodesk.Revit.DB.Line.CreateBound(new XYZ(nextRowStart + width, rowPos + width, zOffset), new XYZ(nextRowStart, rowPos + width, zOffset));
                            Autodesk.Revit.DB.Line l4 = Autodesk.Revit.DB.Line.CreateBound(new XYZ(nextRowStart, rowPos + width, zOffset), new XYZ(nextRowStart, rowPos, zOffset));
                            uiDoc.Document.Create.NewAreaBoundaryLine(av.SketchPlane, l1, av as ViewPlan);
                            uiDoc.Document.Create.NewAreaBoundaryLine(av.SketchPlane, l2, av as ViewPlan);
                            uiDoc.Document.Create.NewAreaBoundaryLine(av.SketchPlane, l3, av as ViewPlan);
                            uiDoc.Document.Create.NewAreaBoundaryLine(av.SketchPlane, l4, av as ViewPlan);
                            UV center = new UV(nextRowStart + width / 2, rowPos + width / 2);
                            // The area is placed at the square's centre, inside the boundary just
                            // drawn.
                            Area a = uiDoc.Document.Create.NewArea(av as ViewPlan, center);
                            toTag.Add(a);
                            Parameter p3 = SpaceController.GetRequirementIdParam(a, true);
                            if (p3 == null) {
                                throw new ApplicationException("The required parameter RequirementId does not exist on AREAS?");
                            }
                            p3.Set(req.Requirement.ReqId);
                            // Only whether tag is null matters here. The symbol itself is not
                            // passed to NewAreaTag.
                            if(tag != null) {
                                uiDoc.Document.Create.NewAreaTag(av as ViewPlan, a, center);
                            }
                            col++;
                        }
                    }
                    //Evaluate the Areas
                    foreach(var a in toTag) {
                        _spaceController.EvaluateElement(a, true);
                        _uiDoc.Document.Regenerate();
                    }
                }
            }
            t.Commit();
        }

        /// <summary>
        /// Same flow as the square layout, but each area is bounded by a circle whose enclosed area
        /// equals the requirement's area, centred on the row's Y axis.
        /// </summary>
        internal void CreateSimpleAreaLayoutCirc(SpaceController c, UIDocument uiDoc, IList<ActualRequirement> reqsToFill, FamilySymbol tag, XYZ startPoint) {
            if (uiDoc.ActiveGraphicalView == null) {
                throw new ApplicationException("Need an Active Graphical View?");
            }
            View av = uiDoc.ActiveGraphicalView;
            if (av.ViewType != ViewType.AreaPlan) {
                throw new ApplicationException("The active graphical view must be an Area Plan");
            }
            Transaction t = new Transaction(_uiDoc.Document, "Layout Elements");
            t.Start();
            var levels = getAllLevels(_uiDoc.Document);
            //Split the requirements by AreaPlan View
            foreach (var byLevel in reqsToFill.GroupBy(r => r.Requirement.LevelId)) {
                //If the LevelId is null then use the active view Area Plan
                if (byLevel.Key == null) {
                    av = uiDoc.ActiveGraphicalView;
                } else {
                    av = c.FindMatchingAreaPlan(_uiDoc.Document, byLevel.Key);
                }
                if (av == null) {
                    throw new ApplicationException("Unable to figure out Area Plan for Level? " + byLevel.Key);
                }
                List<FamilyLayoutRow> visualLayout = new List<FamilyLayoutRow>();
                var byDept = byLevel.GroupBy(r => r.Requirement.DepartmentId);
                int row = 0;
                double nextRowStart = startPoint.X;
                double maxWidthPrevious = 0.0;
                List<Area> toTag = new List<Area>();
                foreach (var rowByDept in byDept) {
                    // The row width is the diameter of a circle holding the department's largest
                    // area, plus 2. An area of 314.16 gives sqrt(1256.64 / π) = 20, so maxWidth is
                    // 22.
                    double maxWidth = Math.Sqrt((rowByDept.Max(r => (double)r.Requirement.Area) * 4) / Math.PI) + 2.0; //Two is my adjustment factor
                    nextRowStart += maxWidthPrevious;
                    maxWidthPrevious = maxWidth;
                    double nextColStart = maxWidth;
                    FamilyLayoutRow fRow = new FamilyLayoutRow(row, rowByDept.Key, new XYZ(nextRowStart, startPoint.Y, 0));
                    visualLayout.Add(fRow);
                    int col = 0;
                    //Order the rooms by Area Descending within the department
                    foreach (var req in rowByDept.OrderByDescending(r => r.Requirement.Area)) {
                        //Create a circle
                        double width = Math.Sqrt((double)(req.Requirement.Area * 4) / Math.PI);
                        double zOffset = 0;
                        //Place the right number of instances
                        for (int noInstances = (req.Requirement.NoRooms - req.NumberOfRooms); noInstances > 0; noInstances--) {
                            // Offset from the row origin, which already carries startPoint.Y. This
                            // differs from the square layout, which adds startPoint.Y here.
                            double rowPos = col * nextColStart;
                            var startingPointForRow = fRow.StartingPoint.Add(new XYZ(0, rowPos, zOffset));
                            // The plane's normal comes from the active graphical view's sketch
                            // plane, even when av is another area plan found for a named level.
                            Plane circlePlane = Plane.CreateByNormalAndOrigin(uiDoc.ActiveGraphicalView.SketchPlane.GetPlane().Normal, startingPointForRow);
                            // The circle is made from two half-circle arcs of radius d/2 that meet
                            // at angles 0 and π.
                            Autodesk.Revit.DB.Arc a1 = Autodesk.Revit.DB.Arc.Create(circlePlane, width / 2, 0, Math.PI );
                            Autodesk.Revit.DB.Arc a2 = Autodesk.Revit.DB.Arc.Create(circlePlane, width / 2, Math.PI, Math.PI*2);
                            uiDoc.Document.Create.NewAreaBoundaryLine(av.SketchPlane, a1, av as ViewPlan);
                            uiDoc.Document.Create.NewAreaBoundaryLine(av.SketchPlane, a2, av as ViewPlan);
                            // The area is placed at the circle's centre.
                            UV center = new UV(startingPointForRow.X, startingPointForRow.Y);
                            Area a = uiDoc.Document.Create.NewArea(av as ViewPlan, center);
                            toTag.Add(a);
                            Parameter p3 = SpaceController.GetRequirementIdParam(a, true);
                            if (p3 == null) {
                                throw new ApplicationException("The required parameter RequirementId does not exist on AREAS?");
                            }
                            p3.Set(req.Requirement.ReqId);
                            if (tag != null) {
                                uiDoc.Document.Create.NewAreaTag(av as ViewPlan, a, center);
                            }
                            col++;
                        }
                    }
                    //Evaluate the Areas
                    foreach(var a in toTag) {
                        _spaceController.EvaluateElement(a, true);
                        _uiDoc.Document.Regenerate();
                    }
                }
            }
            t.Commit();
        }

        /// <summary>
        /// Create unplaced rooms
        /// </summary>
        /// <param name="uiDoc">The UI Document to create the rooms in</param>
        /// <param name="reqsToFill">numberOfUnplacedRooms</param>
        /// <param name="phase">Specify Room project phase</param>
        internal void CreateUnplacedRooms(UIDocument uiDoc, IList<ActualRequirement> reqsToFill, Phase phase)
        {
            var newRooms = new List<Element>();
            Transaction trans = new Transaction(uiDoc.Document, "Create unplaced rooms");
            trans.Start();
            foreach (var req in reqsToFill) {
                int requiredNumberOfRooms = req.Requirement.NoRooms - req.NumberOfRooms;
                // NewRooms2 creates the rooms without placing them in any plan.
                IList<ElementId> ids = uiDoc.Document.Create.NewRooms2(phase, requiredNumberOfRooms);
                foreach(var id in ids) {
                    Element e = uiDoc.Document.GetElement(id);
                    newRooms.Add(e);
                    // Looks the parameter up by name directly rather than through
                    // SpaceController.GetRequirementIdParam as the other layouts do. The first
                    // match wins.
                    Parameter p3 = e.GetParameters("RequirementId").FirstOrDefault();
                    if (p3 == null) {
                        throw new ApplicationException("The required parameter RequirementId does not exist on ROOMS?");
                    }
                    p3.Set(req.Requirement.ReqId);
                }
            }
            foreach (var r in newRooms) {
                _spaceController.EvaluateElement(r, true);
            }
            _uiDoc.Document.Regenerate();
            trans.Commit();
        }

        /// <summary>
        /// After moving the Family Instances on the /Y AXIS/ adjust based on the Height
        /// </summary>
        /// <param name="row"></param>
        private void rearrangeRow(FamilyLayoutRow row)
        {
            BoundingBoxXYZ lastLocation = null;
            foreach (var f in row.Instances)
            {
                // A null view requests the model bounding box, independent of any view.
                BoundingBoxXYZ nextLocation = f.get_BoundingBox(null);
                if (nextLocation != null)
                {
                    double width = nextLocation.Max.X - nextLocation.Min.X;
                    if (width > row.MaxWidth)
                    {
                        row.MaxWidth = width;
                    }
                    if (lastLocation != null)
                    {
                        // For example, if the previous instance's Max.Y is 20 and this one's Min.Y
                        // is 12, then toMove = 20 + 5 - 12 = 13. The value can be negative, which
                        // pulls the instance back toward the previous one.
                        double toMove = (lastLocation.Max.Y + VERTICAL_SPACING) - nextLocation.Min.Y;
                        if (toMove != 0.0)
                        {
                            ElementTransformUtils.MoveElement(_uiDoc.Document, f.Id, new XYZ(0, toMove, 0));
                        }
                    }
                    // Read again after any move, so the next instance is spaced from this
                    // instance's latest box.
                    lastLocation = f.get_BoundingBox(null);
                }
            }
        }

        /// <summary>
        /// For a given FamilyType with f given Name look up the types available in the Document for that Family Type and prefer exact matches
        /// ignoring case
        /// Caching results of previous look ups
        /// </summary>
        /// <param name="f"></param>
        /// <param name="typeName"></param>
        /// <param name="req"></param>
        /// <returns></returns>
        private FamilySymbol lookupSymbol(Family f, String typeName, ActualRequirement req)
        {
            // A cache hit returns immediately, without checking that the symbol belongs to f.
            if (_typeDict.ContainsKey(typeName))
            {
                return _typeDict[typeName];
            }

            foreach(var id in f.GetFamilySymbolIds()) {
                FamilySymbol thisSym = f.Document.GetElement(id) as FamilySymbol;
                if(thisSym.Name.ToUpper() == typeName.ToUpper() || typeName == "(AutoSelect)") {
                    _typeDict[typeName] = thisSym;
                    return thisSym;
                }
            }

            throw new ApplicationException("Unexpected: Did not find a family type named " + typeName + " in family " + f.Name);
        }

        /// <summary>
        /// Every level in the document, in the order the collector yields them.
        /// CreateSimpleFamilyLayout relies on this order when it falls back to the first level.
        /// </summary>
        private IList<Level> getAllLevels(Document doc)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().ToList<Level>();
        }
    }
}
