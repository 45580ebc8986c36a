// Stand-in for the Revit API (Autodesk.Revit.DB and .Architecture, .Mechanical, .Structure,
// .Analysis, .Visual): the element classes the callers use, holding their data in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.DB
{
    public class Level : Element
    {
        public double Elevation { get; set; }
        /// <summary>
        /// Always equal to Elevation here. In Revit the two differ when the level type measures
        /// elevation from a base other than the project base point.
        /// </summary>
        public double ProjectElevation => Elevation;
    }

    public class Phase : Element
    {
        public int SequenceNumber => get_Parameter(BuiltInParameter.PHASE_SEQUENCE_NUMBER)?.AsInteger() ?? 0;
    }

    public class SketchPlane : Element
    {
        private Plane _plane;
        public Plane GetPlane() => _plane;
        public static SketchPlane Create(Document document, Plane plane)
            => document.AddElement(new SketchPlane { _plane = plane, Name = "Sketch Plane" });
        internal static SketchPlane ForLevel(Document doc, Level level)
            => new SketchPlane { _plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, level?.Elevation ?? 0)), Name = level?.Name ?? "", Document = doc };
    }

    public class View : Element
    {
        private SketchPlane _sketchPlane;
        public ViewType ViewType { get; set; } = ViewType.FloorPlan;
        public bool IsTemplate { get; set; }
        public bool CanBePrinted => !IsTemplate && ViewType != ViewType.ProjectBrowser && ViewType != ViewType.SystemBrowser && ViewType != ViewType.Internal && ViewType != ViewType.Undefined;
        public Level GenLevel => Document?.GetElement(LevelId) as Level;
        public ElementId ViewTemplateId { get; set; } = ElementId.InvalidElementId;
        public ElementId PrimaryViewId { get; set; } = ElementId.InvalidElementId;
        public XYZ Origin { get; set; } = XYZ.Zero;
        public XYZ ViewDirection { get; set; } = XYZ.BasisZ;
        public XYZ UpDirection { get; set; } = XYZ.BasisY;
        public string Title => Name;
        public SketchPlane SketchPlane
        {
            get => _sketchPlane ?? (GenLevel != null ? _sketchPlane = SketchPlane.ForLevel(Document, GenLevel) : null);
            set => _sketchPlane = value;
        }
        public ICollection<ElementId> GetDependentViewIds()
            => Document.AllElements.OfType<View>().Where(v => v.PrimaryViewId == Id).Select(v => v.Id).ToList();
    }

    public class ViewPlan : View { }

    public class ViewDrafting : View { }

    public class ViewSchedule : View
    {
        public ViewSchedule() { ViewType = ViewType.Schedule; }
        public ScheduleDefinition Definition { get; } = new ScheduleDefinition();
        /// <summary>For a key schedule: the parameter whose values are the schedule's keys.</summary>
        public string KeyScheduleParameterName { get; set; } = "";
    }

    public class ScheduleDefinition
    {
        public bool IsKeySchedule { get; set; }
        public ElementId CategoryId { get; set; } = ElementId.InvalidElementId;
    }

    public class View3D : View
    {
        public View3D() { ViewType = ViewType.ThreeD; }
        public bool IsSectionBoxActive { get; set; }
        internal BoundingBoxXYZ SectionBox { get; set; } = new BoundingBoxXYZ();
        public BoundingBoxXYZ GetSectionBox() => SectionBox;
        public ViewOrientation3D GetSavedOrientation() => new ViewOrientation3D(Origin, UpDirection, ViewDirection.Negate());

        public static View3D CreateIsometric(Document document, ElementId viewFamilyTypeId)
        {
            var vft = document.GetElement(viewFamilyTypeId) as ViewFamilyType;
            if (vft == null || vft.ViewFamily != ViewFamily.ThreeDimensional) throw new Exceptions.ArgumentException("The view family type is not a 3D type.");
            return document.AddElement(new View3D { Name = "{3D}", TypeId = viewFamilyTypeId, ViewDirection = new XYZ(1, 1, 1).Normalize() });
        }
    }

    public class ViewOrientation3D
    {
        public ViewOrientation3D(XYZ eyePosition, XYZ upDirection, XYZ forwardDirection)
        { EyePosition = eyePosition; UpDirection = upDirection; ForwardDirection = forwardDirection; }
        public XYZ EyePosition { get; }
        public XYZ UpDirection { get; }
        public XYZ ForwardDirection { get; }
    }

    public class ViewSheet : View
    {
        internal readonly List<ElementId> PlacedViewIds = new List<ElementId>();
        internal readonly List<ElementId> AdditionalRevisionIds = new List<ElementId>();
        public ViewSheet() { ViewType = ViewType.DrawingSheet; }
        public bool IsPlaceholder { get; set; }
        public string SheetNumber
        {
            get => get_Parameter(BuiltInParameter.SHEET_NUMBER)?.AsString() ?? "";
            set => (get_Parameter(BuiltInParameter.SHEET_NUMBER) ?? AddParameter("Sheet Number", StorageType.String, "", BuiltInParameter.SHEET_NUMBER)).Set(value);
        }
        public ISet<ElementId> GetAllPlacedViews() => new HashSet<ElementId>(PlacedViewIds);
        public IList<ElementId> GetAdditionalRevisionIds() => AdditionalRevisionIds.ToList();

        /// <summary>The sheet's current revision is the latest (by sequence) of those on it.</summary>
        internal void UpdateCurrentRevision()
        {
            var rev = AdditionalRevisionIds.Select(Document.GetElement).OfType<Revision>().OrderBy(r => r.SequenceNumber).LastOrDefault();
            if (rev == null) return;
            get_Parameter(BuiltInParameter.SHEET_CURRENT_REVISION).SetComputed(rev.get_Parameter(BuiltInParameter.PROJECT_REVISION_REVISION_NUM).AsString());
            get_Parameter(BuiltInParameter.SHEET_CURRENT_REVISION_DESCRIPTION).SetComputed(rev.Description);
            get_Parameter(BuiltInParameter.SHEET_CURRENT_REVISION_DATE).SetComputed(rev.LookupParameter("Revision Date")?.AsString() ?? "");
            get_Parameter(BuiltInParameter.SHEET_CURRENT_REVISION_ISSUED).SetComputed(rev.Issued ? 1 : 0);
        }
    }

    public class ScheduleSheetInstance : Element
    {
        public ElementId ScheduleId { get; set; } = ElementId.InvalidElementId;
    }

    public class ViewFamilyType : ElementType
    {
        public ViewFamily ViewFamily { get; set; }
    }

    public class Family : Element
    {
        public ElementId FamilyCategoryId => FamilyCategory?.Id ?? ElementId.InvalidElementId;
        /// <summary>The category of the family's types and instances; the family itself, as in Revit, has no Category.</summary>
        public Category FamilyCategory { get; set; }
        public FamilyPlacementType FamilyPlacementType { get; set; } = FamilyPlacementType.OneLevelBased;
        public bool IsInPlace { get; set; }
        public ISet<ElementId> GetFamilySymbolIds()
            => new HashSet<ElementId>(Document.AllElements.OfType<FamilySymbol>().Where(s => s.Family == this).Select(s => s.Id));
    }

    public class FamilySymbol : ElementType
    {
        public Family Family { get; set; }
        public bool IsActive { get; private set; } = true;
        /// <summary>
        /// Symbols start active here, and Activate needs no open transaction. In Revit an unplaced
        /// symbol can be inactive, and Activate must run inside a transaction.
        /// </summary>
        public void Activate() => IsActive = true;
    }

    public class FamilyInstance : Element
    {
        public FamilySymbol Symbol => Document?.GetElement(TypeId) as FamilySymbol;
        public Element Host { get; set; }
        public Room FromRoom { get; set; }
        public Room ToRoom { get; set; }
        public Structure.StructuralType StructuralType { get; set; } = Structure.StructuralType.NonStructural;
        /// <summary>
        /// Only the location point and the rotation about Z are used. Revit's instance transform
        /// also reflects mirroring and flipping.
        /// </summary>
        public Transform GetTransform()
        {
            var t = Transform.Identity;
            if (Location is LocationPoint lp)
            {
                t = Transform.CreateRotation(XYZ.BasisZ, lp.Rotation);
                t.Origin = lp.Point;
            }
            return t;
        }

        /// <summary>The room (in the given phase) whose box contains the instance's point.</summary>
        public Room get_Room(Phase phase)
        {
            var p = (Location as LocationPoint)?.Point;
            if (p == null || Document == null) return null;
            return Document.AllElements.OfType<Room>().FirstOrDefault(r => (phase == null || r.PhaseId == phase.Id) && r.IsPointInRoom(p));
        }
        /// <summary>
        /// A null phase here matches a room of any phase, whereas Revit's Room property uses the
        /// project's last phase.
        /// </summary>
        public Room Room => get_Room(null);

        internal override IEnumerable<GeometryObject> GeometryObjects()
        {
            var symbolBox = Symbol?.BoundingBox;
            if (symbolBox != null)
                yield return new GeometryInstance(new GeometryElement(new[] { Solid.Box(symbolBox.Min, symbolBox.Max) }), GetTransform());
            else foreach (var g in base.GeometryObjects()) yield return g;
        }

        public override BoundingBoxXYZ get_BoundingBox(View view)
        {
            if (BoundingBox != null) return BoundingBox;
            var sb = Symbol?.BoundingBox;
            if (sb == null) return null;
            var t = GetTransform();
            var corners = new[] { sb.Min, sb.Max, new XYZ(sb.Min.X, sb.Max.Y, sb.Min.Z), new XYZ(sb.Max.X, sb.Min.Y, sb.Max.Z) }.Select(t.OfPoint).ToList();
            return new BoundingBoxXYZ
            {
                Min = new XYZ(corners.Min(c => c.X), corners.Min(c => c.Y), Math.Min(sb.Min.Z, sb.Max.Z) + t.Origin.Z),
                Max = new XYZ(corners.Max(c => c.X), corners.Max(c => c.Y), Math.Max(sb.Min.Z, sb.Max.Z) + t.Origin.Z),
            };
        }
    }

    public class FamilyInstanceCreationData
    {
        public FamilyInstanceCreationData(XYZ location, FamilySymbol symbol, Structure.StructuralType structuralType)
        { Location = location; Symbol = symbol; StructuralType = structuralType; }
        public FamilyInstanceCreationData(XYZ location, FamilySymbol symbol, Level level, Structure.StructuralType structuralType)
            : this(location, symbol, structuralType) { Level = level; }
        public FamilyInstanceCreationData(XYZ location, FamilySymbol symbol, Element host, Level level, Structure.StructuralType structuralType)
            : this(location, symbol, level, structuralType) { Host = host; }
        internal XYZ Location { get; }
        internal FamilySymbol Symbol { get; }
        internal Level Level { get; }
        internal Element Host { get; }
        internal Structure.StructuralType StructuralType { get; }
    }

    public abstract class SpatialElement : Element
    {
        internal readonly List<Curve> Boundary = new List<Curve>();
        public Level Level => Document?.GetElement(LevelId) as Level;
        public ElementId PhaseId { get; set; } = ElementId.InvalidElementId;
        public double Area
        {
            get
            {
                var p = AreaParameter;
                if (p != null && p.AsDouble() > 0) return p.AsDouble();
                return PolygonArea();
            }
        }
        public double Perimeter => Boundary.Sum(c => c.Length);
        public string Number
        {
            get => NumberParameter?.AsString() ?? "";
            set => (NumberParameter ?? AddParameter("Number", StorageType.String, "", NumberBuiltIn)).Set(value);
        }
        protected virtual BuiltInParameter NumberBuiltIn => BuiltInParameter.ROOM_NUMBER;
        protected virtual BuiltInParameter AreaBuiltIn => BuiltInParameter.ROOM_AREA;
        private Parameter NumberParameter => get_Parameter(NumberBuiltIn);
        private Parameter AreaParameter => get_Parameter(AreaBuiltIn);

        internal double PolygonArea()
        {
            if (Boundary.Count < 3) return 0;
            double a = 0;
            foreach (var c in Boundary) { var p = c.GetEndPoint(0); var q = c.GetEndPoint(1); a += p.X * q.Y - q.X * p.Y; }
            return Math.Abs(a) / 2;
        }

        /// <summary>Inside the boundary polygon (or the bounding box, when there is no boundary).</summary>
        public bool IsPointInRoom(XYZ point)
        {
            // Only X and Y are tested. Revit's Room.IsPointInRoom also requires the point to lie
            // within the room's vertical extent.
            if (Boundary.Count >= 3)
            {
                bool inside = false;
                foreach (var c in Boundary)
                {
                    XYZ a = c.GetEndPoint(0), b = c.GetEndPoint(1);
                    if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X) inside = !inside;
                }
                return inside;
            }
            var bb = BoundingBox;
            return bb != null && point.X >= bb.Min.X && point.X <= bb.Max.X && point.Y >= bb.Min.Y && point.Y <= bb.Max.Y;
        }

        public void SetBoundary(IEnumerable<Curve> curves)
        {
            Boundary.Clear(); Boundary.AddRange(curves);
        }

        internal override IEnumerable<GeometryObject> GeometryObjects()
        {
            if (Boundary.Count == 0) return base.GeometryObjects();
            return new[] { new Solid(Boundary.Select(c => new Edge(c))) };
        }
    }

    public class Area : SpatialElement
    {
        protected override BuiltInParameter AreaBuiltIn => BuiltInParameter.ROOM_AREA;
    }

    public class HostObject : Element { }

    public class Wall : HostObject
    {
        public WallType WallType => Document?.GetElement(TypeId) as WallType;
        public double Width => WallType?.Width ?? 0;
        public bool Flipped { get; private set; }
        public bool Structural { get; private set; }

        public static Wall Create(Document document, Curve curve, ElementId wallTypeId, ElementId levelId, double height, double offset, bool flip, bool structural)
        {
            var wall = new Wall
            {
                Name = (document.GetElement(wallTypeId) as WallType)?.Name ?? "Wall",
                TypeId = wallTypeId, LevelId = levelId, Location = new LocationCurve(curve), Flipped = flip, Structural = structural,
                Category = Category.GetCategory(document, BuiltInCategory.OST_Walls),
            };
            wall.AddParameter("Unconnected Height", StorageType.Double, height);
            wall.AddParameter("Base Offset", StorageType.Double, offset);
            return document.AddElement(wall);
        }
    }

    public class WallType : HostObjAttributes
    {
        public double Width { get; set; }
    }

    public class HostObjAttributes : ElementType { }

    public class Floor : HostObject { }

    public class CeilingAndFloor : HostObject { }

    public class ImportInstance : Element
    {
        public bool IsLinked { get; set; }
    }

    public class RevitLinkInstance : Element
    {
        public Document LinkDocument { get; set; }
        public Document GetLinkDocument() => LinkDocument;
        public Transform TotalTransform { get; set; } = Transform.Identity;
        public Transform GetTotalTransform() => TotalTransform;
    }

    public class RevitLinkType : ElementType
    {
        public LinkedFileStatus Status { get; set; } = LinkedFileStatus.Loaded;
        public string LinkPath { get; set; } = "";
        internal IDictionary<ElementId, ElementId> PhaseMap { get; set; }

        public LinkedFileStatus GetLinkedFileStatus() => Status;
        public IDictionary<ElementId, ElementId> GetPhaseMap()
        {
            if (PhaseMap == null || Status != LinkedFileStatus.Loaded) throw new System.InvalidOperationException("No phase map is available for this link.");
            return new Dictionary<ElementId, ElementId>(PhaseMap);
        }
        public static bool IsLoaded(Document document, ElementId typeId)
            => document.GetElement(typeId) is RevitLinkType t && t.Status == LinkedFileStatus.Loaded;
        public ExternalFileReference GetExternalFileReference()
            => new ExternalFileReference(ExternalFileReferenceType.RevitLink, LinkPath, Status);
    }

    public class Material : Element
    {
        public Color Color { get; set; } = new Color(127, 127, 127);
        public ElementId AppearanceAssetId { get; set; } = ElementId.InvalidElementId;
        public ElementId CutForegroundPatternId { get; set; } = ElementId.InvalidElementId;
        public ElementId SurfaceForegroundPatternId { get; set; } = ElementId.InvalidElementId;
        public Color CutForegroundPatternColor { get; set; } = new Color(0, 0, 0);
        public Color SurfaceForegroundPatternColor { get; set; } = new Color(0, 0, 0);
        public bool UseRenderAppearanceForShading { get; set; }

        public Material Duplicate(string name) => Duplicate<Material>(name);
    }

    public class Color
    {
        public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
        /// <summary>
        /// Always true here, while Revit's Color.IsValid is false for a color that holds no value.
        /// </summary>
        public bool IsValid => true;
    }

    public class AppearanceAssetElement : Element
    {
        internal Visual.Asset RenderingAsset { get; set; } = new Visual.Asset();
        public Visual.Asset GetRenderingAsset() => RenderingAsset;
        public AppearanceAssetElement Duplicate(string name)
        {
            var copy = Duplicate<AppearanceAssetElement>(name);
            copy.RenderingAsset = RenderingAsset.Copy();
            return copy;
        }
    }

    public class FillPatternElement : Element { }
    public class LinePatternElement : Element { }
    public class DimensionType : ElementType { }
    public class GroupType : ElementType { }
    public class Group : Element { }
    public class DesignOption : Element
    {
        public bool IsPrimary { get; set; }
    }
    public class ReferencePlane : Element { }
    public class AssemblyCodeTable : Element { }
    public class KeynoteTable : Element { }

    public class Revision : Element
    {
        public bool Issued
        {
            get => get_Parameter(BuiltInParameter.PROJECT_REVISION_REVISION_ISSUED)?.AsInteger() == 1;
            set => get_Parameter(BuiltInParameter.PROJECT_REVISION_REVISION_ISSUED)?.Set(value ? 1 : 0);
        }
        public string Description
        {
            get => LookupParameter("Description")?.AsString() ?? "";
            set => (LookupParameter("Description") ?? AddParameter("Description", StorageType.String, "")).Set(value);
        }
        public int SequenceNumber => get_Parameter(BuiltInParameter.PROJECT_REVISION_SEQUENCE_NUM)?.AsInteger() ?? 0;

        public static Revision Create(Document document)
            => document.AddElement(new Revision { Name = "Revision", Category = Category.GetCategory(document, BuiltInCategory.OST_Revisions) });
    }

    public class CurveElement : Element
    {
        public Curve GeometryCurve
        {
            get => (Location as LocationCurve)?.Curve;
            set { if (Location is LocationCurve lc) lc.Curve = value; else Location = new LocationCurve(value); }
        }
        public SketchPlane SketchPlane { get; set; }
        /// <summary>
        /// overrideJoins is ignored, and the curve is not checked against the sketch plane. Revit
        /// uses the flag for joins and throws when the curve does not lie in the element's sketch
        /// plane.
        /// </summary>
        public void SetGeometryCurve(Curve curve, bool overrideJoins)
        {
            Document?.CheckModifiable();
            var old = GeometryCurve;
            GeometryCurve = curve;
            Document?.RecordChange(this, () => GeometryCurve = old);
        }
    }

    public class ModelCurve : CurveElement { }
    public class DetailCurve : CurveElement { }
    public class ModelLine : ModelCurve { }
    public class DetailLine : DetailCurve { }

    public class IndependentTag : Element
    {
        public ElementId TaggedElementId { get; private set; }
        public XYZ TagHeadPosition { get; set; }

        /// <summary>
        /// addLeader and tagOrientation are ignored here, whereas Revit applies both to the created
        /// tag.
        /// </summary>
        public static IndependentTag Create(Document document, ElementId symbolId, ElementId ownerDBViewId, Reference referenceToTag, bool addLeader, TagOrientation tagOrientation, XYZ pnt)
            => document.AddElement(new IndependentTag
            {
                Name = "Tag", TypeId = symbolId, OwnerViewId = ownerDBViewId, TaggedElementId = referenceToTag.ElementId, TagHeadPosition = pnt,
                Location = new LocationPoint(pnt),
            });
    }

    public class SpatialElementTag : Element { }

    public class GlobalParameter : Element
    {
        internal Definition Definition { get; set; }
        public Definition GetDefinition() => Definition ?? new Definition(Name, new ForgeTypeId(""));
    }

    public class Workset
    {
        internal Workset(WorksetId id, string name, WorksetKind kind, bool isOpen) { Id = id; Name = name; Kind = kind; IsOpen = isOpen; }
        public WorksetId Id { get; }
        public string Name { get; }
        public WorksetKind Kind { get; }
        public bool IsOpen { get; internal set; }
        public bool IsEditable { get; internal set; } = true;
        public string Owner { get; internal set; } = "";
        public Guid UniqueId { get; } = Guid.NewGuid();
    }

    public class WorksetId
    {
        public WorksetId(int id) { IntegerValue = id; }
        public int IntegerValue { get; }
        public override bool Equals(object obj) => obj is WorksetId w && w.IntegerValue == IntegerValue;
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
    }

    public enum WorksetKind { UserWorkset, StandardWorkset, FamilyWorkset, ViewWorkset, OtherWorkset }

    public class FilteredWorksetCollector : IEnumerable<Workset>
    {
        private readonly Document _doc;
        private WorksetKind? _kind;
        public FilteredWorksetCollector(Document document) { _doc = document; }
        public FilteredWorksetCollector OfKind(WorksetKind worksetKind) { _kind = worksetKind; return this; }
        public IList<Workset> ToWorksets() => this.ToList();
        public ICollection<WorksetId> ToWorksetIds() => this.Select(w => w.Id).ToList();
        public IEnumerator<Workset> GetEnumerator() => _doc.Worksets.Where(w => _kind == null || w.Kind == _kind).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation)
            => MoveElements(document, new List<ElementId> { elementToMove }, translation);

        public static void MoveElements(Document document, ICollection<ElementId> elementsToMove, XYZ translation)
        {
            document.CheckModifiable();
            foreach (var id in elementsToMove)
            {
                var e = document.GetElement(id);
                if (e?.Location == null) continue;
                var loc = e.Location;
                if (loc.Move(translation)) document.RecordChange(e, () => loc.Move(translation.Negate()));
                if (e.BoundingBox != null)
                {
                    var bb = e.BoundingBox;
                    e.BoundingBox = new BoundingBoxXYZ { Min = bb.Min + translation, Max = bb.Max + translation };
                    document.RecordChange(e, () => e.BoundingBox = bb);
                }
            }
        }

        public static void RotateElements(Document document, ICollection<ElementId> elementsToRotate, Line axis, double angle)
        {
            document.CheckModifiable();
            foreach (var id in elementsToRotate)
            {
                var loc = document.GetElement(id)?.Location;
                if (loc != null && loc.Rotate(axis, angle)) document.RecordChange(document.GetElement(id), () => loc.Rotate(axis, -angle));
            }
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement
    {
        /// <summary>
        /// Area times the Unbounded Height parameter, or 0 without that parameter. Revit reports
        /// room volume from the room's computed 3D shape, and only when volume computation is
        /// turned on.
        /// </summary>
        public double Volume => Area * (LookupParameter("Unbounded Height")?.AsDouble() ?? 0);
    }

    public class RoomTag : SpatialElementTag
    {
        public Room Room { get; internal set; }
    }

}

namespace Autodesk.Revit.DB.Analysis
{
    public class PathOfTravel : Element
    {
        public static PathOfTravel Create(View DBView, XYZ pathStart, XYZ pathEnd)
            => Create(DBView, pathStart, pathEnd, out _);

        /// <summary>A straight two-point path in the view (no routing around obstacles).</summary>
        public static PathOfTravel Create(View DBView, XYZ pathStart, XYZ pathEnd, out PathOfTravelCalculationStatus resultStatus)
        {
            // This stub never reports NoPathExists or InvalidView. Revit computes a routed path in
            // a floor plan and can fail with those statuses.
            if (pathStart.DistanceTo(pathEnd) < 1e-6) { resultStatus = PathOfTravelCalculationStatus.StartAndEndPointsAreTooClose; return null; }
            var doc = DBView.Document;
            var p = new PathOfTravel { Name = "Path of Travel", OwnerViewId = DBView.Id, Location = new LocationCurve(Line.CreateBound(pathStart, pathEnd)) };
            p.AddParameter("Length", StorageType.Double, pathStart.DistanceTo(pathEnd), isReadOnly: true);
            resultStatus = PathOfTravelCalculationStatus.Success;
            return doc.AddElement(p);
        }
        public IList<Curve> GetCurves() => new List<Curve> { (Location as LocationCurve)?.Curve };
    }

    public enum PathOfTravelCalculationStatus { Success, StartAndEndPointsAreTooClose, NoPathExists, InvalidView }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : SpatialElement { }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming }

    public class AreaLoad : Element
    {
        public ElementId HostElementId { get; set; } = ElementId.InvalidElementId;
        public bool IsHosted => HostElementId != ElementId.InvalidElementId;
    }

    public class LineLoad : Element
    {
        public ElementId HostElementId { get; set; } = ElementId.InvalidElementId;
        public bool IsHosted => HostElementId != ElementId.InvalidElementId;
    }
}

namespace Autodesk.Revit.DB.Analysis
{
    public class MassLevelData : Element
    {
        public ElementId OwningMassId { get; internal set; } = ElementId.InvalidElementId;
        /// <summary>The mass floor area at this level: the footprint of the mass's box.</summary>
        public double NLevelFafArea
        {
            get
            {
                var mass = Document?.GetElement(OwningMassId);
                var bb = mass?.get_BoundingBox(null);
                var p = LookupParameter("Floor Area");
                if (p != null) return p.AsDouble();
                return bb == null ? 0 : Math.Abs((bb.Max.X - bb.Min.X) * (bb.Max.Y - bb.Min.Y));
            }
        }
    }

}

namespace Autodesk.Revit.DB.Visual
{
    public class AssetProperty
    {
        public string Name { get; internal set; }
    }

    public class AssetPropertyDoubleArray4d : AssetProperty
    {
        public IList<double> Value { get; private set; } = new List<double> { 0, 0, 0, 1 };
        public void SetValueAsColor(Color color)
        {
            if (AppearanceAssetEditScope.Open == 0) throw new Exceptions.InvalidOperationException("The asset is not being edited.");
            Value = new List<double> { color.Red / 255.0, color.Green / 255.0, color.Blue / 255.0, 1 };
        }
    }

    public class Asset
    {
        /// <summary>
        /// Only two properties exist, so FindByName gives null for any other name, while a real
        /// Revit rendering asset holds many more.
        /// </summary>
        private readonly Dictionary<string, AssetProperty> _props = new Dictionary<string, AssetProperty>();
        public Asset()
        {
            _props["generic_diffuse"] = new AssetPropertyDoubleArray4d { Name = "generic_diffuse" };
            _props["common_Tint_color"] = new AssetPropertyDoubleArray4d { Name = "common_Tint_color" };
        }
        public int Size => _props.Count;
        public AssetProperty FindByName(string name) => _props.TryGetValue(name, out var p) ? p : null;
        internal Asset Copy()
        {
            var a = new Asset();
            foreach (var kv in _props)
                if (kv.Value is AssetPropertyDoubleArray4d d) ((AssetPropertyDoubleArray4d)a._props[kv.Key]).Restore(d.Value);
            return a;
        }
    }

    internal static class AssetPropertyExtensions
    {
        internal static void Restore(this AssetPropertyDoubleArray4d p, IList<double> value)
        {
            AppearanceAssetEditScope.Open++;
            try { p.SetValueAsColor(new Color((byte)(value[0] * 255), (byte)(value[1] * 255), (byte)(value[2] * 255))); }
            finally { AppearanceAssetEditScope.Open--; }
        }
    }

    /// <summary>Edits a copy of an appearance asset; Commit writes it back.</summary>
    public class AppearanceAssetEditScope : IDisposable
    {
        internal static int Open;
        private readonly Document _doc;
        private AppearanceAssetElement _element;
        private Asset _editing;
        public AppearanceAssetEditScope(Document document) { _doc = document; }
        public bool IsActive => _editing != null;

        public Asset Start(ElementId assetElementId)
        {
            _element = _doc.GetElement(assetElementId) as AppearanceAssetElement ?? throw new Exceptions.ArgumentException("Not an appearance asset element.");
            _editing = _element.RenderingAsset.Copy();
            Open++;
            return _editing;
        }

        public void Commit(bool updateAssetUI)
        {
            if (_editing == null) throw new Exceptions.InvalidOperationException("The edit scope is not active.");
            _doc.CheckModifiable();
            var old = _element.RenderingAsset;
            _element.RenderingAsset = _editing;
            var e = _element;
            _doc.RecordChange(e, () => e.RenderingAsset = old);
            Close();
        }

        public void Cancel() => Close();
        private void Close() { if (_editing != null) { Open--; _editing = null; } }
        public void Dispose() => Close();
    }
}

namespace Autodesk.Revit.DB
{
    using Autodesk.Revit.DB.Analysis;

    public static class MassInstanceUtils
    {
        public static MassLevelData AddMassLevelDataToMassInstance(Document document, ElementId massInstanceId, ElementId levelId)
        {
            var existing = document.AllElements.OfType<MassLevelData>().FirstOrDefault(d => d.OwningMassId == massInstanceId && d.LevelId == levelId);
            if (existing != null) return existing;
            var data = new MassLevelData
            {
                Name = "Mass Floor", OwningMassId = massInstanceId, LevelId = levelId,
                Category = Category.GetCategory(document, BuiltInCategory.OST_MassFloor_Common),
            };
            return document.AddElement(data);
        }

        public static ICollection<ElementId> GetMassLevelDataIds(Document document, ElementId massInstanceId)
            => document.AllElements.OfType<MassLevelData>().Where(d => d.OwningMassId == massInstanceId).Select(d => d.Id).ToList();
    }
}
