// Stand-in for the Revit API (Autodesk.Revit.Creation and the built-in parameters each element
// class carries): element creation calls add plain elements to the in-memory document.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.Creation
{
    /// <summary>The creation calls reached through Document.Create.</summary>
    public class ItemFactory
    {
        private readonly DB.Document _doc;
        internal ItemFactory(DB.Document doc) { _doc = doc; }

        public ICollection<ElementId> NewFamilyInstances2(List<FamilyInstanceCreationData> dataList)
        {
            var ids = new List<ElementId>();
            foreach (var d in dataList)
            {
                // There is no check that the symbol is active. Revit throws when it is asked to
                // place an instance of a symbol that is not active.
                var fi = new FamilyInstance
                {
                    Name = d.Symbol?.Name ?? "", TypeId = d.Symbol?.Id ?? ElementId.InvalidElementId, Category = d.Symbol?.Category,
                    LevelId = d.Level?.Id ?? ElementId.InvalidElementId, Host = d.Host, Location = new LocationPoint(d.Location),
                    StructuralType = d.StructuralType,
                };
                ids.Add(_doc.AddElement(fi).Id);
            }
            return ids;
        }

        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, DB.Structure.StructuralType structuralType)
            => _doc.GetElement(NewFamilyInstances2(new List<FamilyInstanceCreationData> { new FamilyInstanceCreationData(location, symbol, level, structuralType) }).First()) as FamilyInstance;

        public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane)
            => _doc.AddElement(new ModelCurve { Name = "Model Lines", Location = new LocationCurve(geometryCurve), SketchPlane = sketchPlane, Category = Category.GetCategory(_doc, BuiltInCategory.OST_Lines) });

        public DetailCurve NewDetailCurve(View view, Curve geometryCurve)
            => _doc.AddElement(new DetailCurve { Name = "Detail Lines", Location = new LocationCurve(geometryCurve), OwnerViewId = view.Id, Category = Category.GetCategory(_doc, BuiltInCategory.OST_Lines) });

        public ModelCurve NewAreaBoundaryLine(SketchPlane sketchPlane, Curve geometryCurve, ViewPlan areaView)
            => _doc.AddElement(new ModelCurve
            {
                Name = "Area Boundary", Location = new LocationCurve(geometryCurve), SketchPlane = sketchPlane,
                OwnerViewId = areaView?.Id ?? ElementId.InvalidElementId, LevelId = areaView?.LevelId ?? ElementId.InvalidElementId,
                Category = Category.GetCategory(_doc, BuiltInCategory.OST_AreaSchemeLines),
            });

        public ModelCurveArray NewRoomBoundaryLines(SketchPlane sketchPlane, CurveArray curves, View view)
        {
            var result = new ModelCurveArray();
            foreach (Curve c in curves)
                result.Append(_doc.AddElement(new ModelCurve
                {
                    Name = "Room Separation", Location = new LocationCurve(c), SketchPlane = sketchPlane, LevelId = view?.LevelId ?? ElementId.InvalidElementId,
                    Category = Category.GetCategory(_doc, BuiltInCategory.OST_RoomSeparationLines),
                }));
            return result;
        }

        /// <summary>An area at the point: its boundary is the smallest closed loop of area boundary lines around it, if any.</summary>
        public Area NewArea(ViewPlan areaView, UV point)
        {
            var area = new Area { LevelId = areaView.LevelId, Category = Category.GetCategory(_doc, BuiltInCategory.OST_Areas), Location = new LocationPoint(new XYZ(point.U, point.V, 0)) };
            _doc.AddElement(area);
            var lines = _doc.AllElements.OfType<ModelCurve>().Where(m => m.OwnerViewId == areaView.Id && m.GeometryCurve != null).Select(m => m.GeometryCurve);
            var loop = Loops.Enclosing(lines, new XYZ(point.U, point.V, 0));
            if (loop != null) area.SetBoundary(loop);
            area.get_Parameter(BuiltInParameter.ROOM_AREA)?.SetComputed(area.PolygonArea());
            return area;
        }

        public AreaTag NewAreaTag(ViewPlan areaView, Area area, UV point)
            => _doc.AddElement(new AreaTag { Name = "Area Tag", Area = area, OwnerViewId = areaView.Id, Location = new LocationPoint(new XYZ(point.U, point.V, 0)), Category = Category.GetCategory(_doc, BuiltInCategory.OST_AreaTags) });

        public Room NewRoom(Level level, UV point)
        {
            var room = new Room { LevelId = level.Id, Category = Category.GetCategory(_doc, BuiltInCategory.OST_Rooms), Location = new LocationPoint(new XYZ(point.U, point.V, level.Elevation)) };
            _doc.AddElement(room);
            // Every curve element and wall on the level counts as a boundary here. In Revit, only
            // room-bounding elements and room separation lines bound a room.
            var lines = _doc.AllElements.OfType<CurveElement>().Where(m => m.LevelId == level.Id && m.GeometryCurve != null).Select(m => m.GeometryCurve)
                .Concat(_doc.AllElements.OfType<Wall>().Where(w => w.LevelId == level.Id).Select(w => (w.Location as LocationCurve)?.Curve).Where(c => c != null));
            var loop = Loops.Enclosing(lines, new XYZ(point.U, point.V, 0));
            if (loop != null) room.SetBoundary(loop);
            room.get_Parameter(BuiltInParameter.ROOM_AREA)?.SetComputed(room.PolygonArea());
            return room;
        }

        public Room NewRoom(Phase phase)
        {
            var room = new Room { Category = Category.GetCategory(_doc, BuiltInCategory.OST_Rooms), PhaseId = phase?.Id ?? ElementId.InvalidElementId };
            _doc.AddElement(room);
            room.get_Parameter(BuiltInParameter.ROOM_PHASE)?.Set(room.PhaseId);
            return room;
        }

        /// <summary>Unplaced rooms in the phase.</summary>
        public IList<ElementId> NewRooms2(Phase phase, int count) => Enumerable.Range(0, count).Select(i => NewRoom(phase).Id).ToList();

        /// <summary>
        /// Only the host id is used, so a room in a linked model gives a tag with no room. Revit
        /// can tag rooms in linked models.
        /// </summary>
        public RoomTag NewRoomTag(LinkElementId roomId, UV point, ElementId viewId)
            => _doc.AddElement(new RoomTag
            {
                Name = "Room Tag", Room = _doc.GetElement(roomId.HostElementId) as Room, OwnerViewId = viewId ?? _doc.ActiveView?.Id ?? ElementId.InvalidElementId,
                Location = new LocationPoint(new XYZ(point.U, point.V, 0)), Category = Category.GetCategory(_doc, BuiltInCategory.OST_RoomTags),
            });
    }

    /// <summary>Finds a closed loop of line segments around a point (smallest such polygon).</summary>
    internal static class Loops
    {
        internal static List<Curve> Enclosing(IEnumerable<Curve> curves, XYZ point)
        {
            // Only straight lines can form a loop here, so arcs never bound a room or area. In
            // Revit they can.
            var segs = curves.Where(c => c is Line).ToList();
            List<Curve> best = null; double bestArea = double.MaxValue;
            // walk chains of connected segments (by end points, in plan) and keep closed ones that contain the point
            foreach (var start in segs)
            {
                var chain = new List<Curve> { start };
                var used = new HashSet<Curve> { start };
                var cur = start.GetEndPoint(1);
                while (chain.Count <= segs.Count)
                {
                    if (Same(cur, start.GetEndPoint(0)) && chain.Count >= 3) break;
                    var next = segs.FirstOrDefault(s => !used.Contains(s) && (Same(s.GetEndPoint(0), cur) || Same(s.GetEndPoint(1), cur)));
                    if (next == null) { chain = null; break; }
                    if (!Same(next.GetEndPoint(0), cur)) next = next.CreateReversed();
                    used.Add(next);
                    chain.Add(next);
                    cur = next.GetEndPoint(1);
                }
                if (chain == null || !Same(cur, start.GetEndPoint(0))) continue;
                var poly = new Area();
                poly.SetBoundary(chain);
                var a = poly.PolygonArea();
                if (poly.IsPointInRoom(point) && a < bestArea) { best = chain; bestArea = a; }
            }
            return best;
        }

        private static bool Same(XYZ a, XYZ b) => Math.Abs(a.X - b.X) < 1e-6 && Math.Abs(a.Y - b.Y) < 1e-6;
    }
}

namespace Autodesk.Revit.DB
{
    public class ModelCurveArray : System.Collections.Generic.IEnumerable<ModelCurve>
    {
        private readonly List<ModelCurve> _items = new List<ModelCurve>();
        public void Append(ModelCurve c) => _items.Add(c);
        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public ModelCurve get_Item(int index) => _items[index];
        public IEnumerator<ModelCurve> GetEnumerator() => _items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AreaTag : SpatialElementTag
    {
        public Area Area { get; internal set; }
    }

    /// <summary>The built-in parameters each kind of element carries, and those that project bindings add.</summary>
    internal static class BuiltIns
    {
        internal static void Add(Document doc, Element e)
        {
            void P(BuiltInParameter bip, StorageType t, object v, bool ro = false, ForgeTypeId spec = null)
            {
                // A parameter that already exists keeps its value, so running this again on an
                // element adds only what is missing.
                if (e.get_Parameter(bip) == null) e.AddParameter(LabelUtils.GetLabelFor(bip), t, v, bip, ro, spec);
            }
            if (e is SpatialElement s)
            {
                P(BuiltInParameter.ROOM_NAME, StorageType.String, "");
                P(BuiltInParameter.ROOM_NUMBER, StorageType.String, "");
                P(BuiltInParameter.ROOM_AREA, StorageType.Double, 0.0, true, SpecTypeId.Area);
                P(BuiltInParameter.ROOM_DEPARTMENT, StorageType.String, "");
                P(BuiltInParameter.ROOM_PHASE, StorageType.ElementId, s.PhaseId);
            }
            if (e is ViewSheet)
            {
                P(BuiltInParameter.SHEET_NAME, StorageType.String, e.Name);
                P(BuiltInParameter.SHEET_SCHEDULED, StorageType.Integer, 1);
                P(BuiltInParameter.SHEET_CURRENT_REVISION_ISSUED, StorageType.Integer, 0, true);
                foreach (var b in new[] { BuiltInParameter.SHEET_NUMBER, BuiltInParameter.SHEET_APPROVED_BY, BuiltInParameter.SHEET_CHECKED_BY,
                                          BuiltInParameter.SHEET_DRAWN_BY, BuiltInParameter.SHEET_ISSUE_DATE, BuiltInParameter.SHEET_SHEET_COLLECTION })
                    P(b, StorageType.String, "");
                foreach (var b in new[] { BuiltInParameter.SHEET_CURRENT_REVISION, BuiltInParameter.SHEET_CURRENT_REVISION_DATE, BuiltInParameter.SHEET_CURRENT_REVISION_DESCRIPTION,
                                          BuiltInParameter.SHEET_CURRENT_REVISION_ISSUED_BY, BuiltInParameter.SHEET_CURRENT_REVISION_ISSUED_TO })
                    P(b, StorageType.String, "", true);
            }
            if (e is View v)
            {
                P(BuiltInParameter.VIEW_PHASE, StorageType.ElementId, doc.AllElements.OfType<Phase>().LastOrDefault()?.Id ?? ElementId.InvalidElementId);
                P(BuiltInParameter.VIEW_DESCRIPTION, StorageType.String, "");
                P(BuiltInParameter.VIEW_TEMPLATE, StorageType.ElementId, v.ViewTemplateId);
            }
            if (e is Level) P(BuiltInParameter.LEVEL_IS_BUILDING_STORY, StorageType.Integer, 1);
            // Sequence numbers come from counting the phases already in the document. For example,
            // with two phases present, a new phase gets 2 if it is not yet counted itself.
            if (e is Phase) P(BuiltInParameter.PHASE_SEQUENCE_NUMBER, StorageType.Integer, doc.AllElements.OfType<Phase>().Count(), true);
            if (e is ProjectInfo)
                foreach (var b in new[] { BuiltInParameter.PROJECT_NAME, BuiltInParameter.PROJECT_NUMBER, BuiltInParameter.PROJECT_ADDRESS,
                                          BuiltInParameter.PROJECT_ISSUE_DATE, BuiltInParameter.PROJECT_STATUS, BuiltInParameter.CLIENT_NAME })
                    P(b, StorageType.String, "");
            if (e is Revision)
            {
                int seq = doc.AllElements.OfType<Revision>().Count();
                P(BuiltInParameter.PROJECT_REVISION_SEQUENCE_NUM, StorageType.Integer, seq, true);
                P(BuiltInParameter.PROJECT_REVISION_REVISION_NUM, StorageType.String, seq.ToString());
                P(BuiltInParameter.PROJECT_REVISION_REVISION_ISSUED, StorageType.Integer, 0);
            }
            // project parameters bound to the element's category
            if (e.Category == null) return;
            var it = doc.ParameterBindings.ForwardIterator();
            it.Reset();
            while (it.MoveNext())
            {
                var binding = it.Current as ElementBinding;
                if (binding?.Categories == null || !binding.Categories.Any(c => c.Id == e.Category.Id)) continue;
                if ((binding is TypeBinding) != (e is ElementType)) continue;
                if (e.LookupParameter(it.Key.Name) != null) continue;
                var spec = it.Key.GetDataType();
                // Only text, integer and material specs get their own storage type here. Every
                // other spec, Yes/No included, is stored as a double with the value 0.0.
                var t = spec == SpecTypeId.String.Text ? StorageType.String : spec == SpecTypeId.Int ? StorageType.Integer
                      : spec == SpecTypeId.Reference.Material ? StorageType.ElementId : StorageType.Double;
                e.AddParameter(it.Key.Name, t, t == StorageType.String ? "" : t == StorageType.ElementId ? (object)ElementId.InvalidElementId : t == StorageType.Integer ? (object)0 : 0.0, spec: spec);
            }
        }
    }
}
