// Stand-in for the Revit API: the stand-in's own model file format (plain JSON) and its loader.
// A model lists its header (title, format, worksharing), project parameter bindings, worksets,
// links, and elements; each element names its class and carries ids, geometry and parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Builds a Document from a plain JSON model file rather than a Revit project file. ReadHeader
    /// deserializes the whole file into ModelData. Load then adds parameter bindings, worksets and
    /// project information, and creates every element through Create. A second pass, Resolve, sets
    /// the ids between elements, so an element may refer to one listed after it. A linked model
    /// whose type is marked loaded and whose file exists is read by calling Load again, with a
    /// relative link path taken from the host file's folder. A file that is not found or JSON that
    /// does not parse is rethrown as the API's own file-not-found or argument exception.
    /// </summary>
    public static class ModelFile
    {
        [DataContract]
        public class ModelData
        {
            [DataMember(Name = "title")] public string Title;
            [DataMember(Name = "format")] public string Format;
            [DataMember(Name = "workshared")] public bool Workshared;
            [DataMember(Name = "centralPath")] public string CentralPath;
            [DataMember(Name = "centralGuid")] public string CentralGuid;
            [DataMember(Name = "cloudModelUrn")] public string CloudModelUrn;
            [DataMember(Name = "metric")] public bool Metric;
            [DataMember(Name = "activeView")] public long ActiveView;
            [DataMember(Name = "projectInfo")] public List<ParamData> ProjectInfo;
            [DataMember(Name = "bindings")] public List<BindingData> Bindings;
            [DataMember(Name = "worksets")] public List<WorksetData> Worksets;
            [DataMember(Name = "links")] public List<LinkData> Links;
            [DataMember(Name = "warnings")] public List<WarningData> Warnings;
            [DataMember(Name = "elements")] public List<ElementData> Elements;
        }

        [DataContract]
        public class ParamData
        {
            [DataMember(Name = "name")] public string Name;
            [DataMember(Name = "text")] public string Text;
            [DataMember(Name = "number")] public double? Number;
            [DataMember(Name = "integer")] public int? Integer;
            [DataMember(Name = "id")] public long? Id;
            [DataMember(Name = "spec")] public string Spec;
        }

        [DataContract]
        public class BindingData
        {
            [DataMember(Name = "name")] public string Name;
            /// <summary>text, number, length, area, integer or material.</summary>
            [DataMember(Name = "type")] public string Type;
            [DataMember(Name = "type_binding")] public bool TypeBinding;
            [DataMember(Name = "categories")] public List<string> Categories;
        }

        [DataContract]
        public class WorksetData
        {
            [DataMember(Name = "id")] public int Id;
            [DataMember(Name = "name")] public string Name;
            [DataMember(Name = "open")] public bool Open = true;
        }

        [DataContract]
        public class LinkData
        {
            [DataMember(Name = "id")] public long Id;
            [DataMember(Name = "path")] public string Path;
            [DataMember(Name = "loaded")] public bool Loaded = true;
        }

        [DataContract]
        public class WarningData
        {
            [DataMember(Name = "text")] public string Text;
            [DataMember(Name = "elements")] public List<long> Elements;
        }

        [DataContract]
        public class ElementData
        {
            [DataMember(Name = "id")] public long Id;
            /// <summary>Level, Phase, Room, Area, Space, Family, FamilySymbol, FamilyInstance, Wall, WallType, Floor, Material,
            /// ViewPlan, View3D, ViewSheet, ViewSchedule, ViewFamilyType, ViewSheetSet, ScheduleSheetInstance, Revision,
            /// ModelCurve, RevitLinkType, RevitLinkInstance, ImportInstance, ExportPDFSettings, FillPatternElement, GlobalParameter.</summary>
            [DataMember(Name = "class")] public string Class;
            [DataMember(Name = "name")] public string Name;
            [DataMember(Name = "category")] public string Category;
            [DataMember(Name = "level")] public long? Level;
            [DataMember(Name = "phase")] public long? Phase;
            [DataMember(Name = "type")] public long? Type;
            [DataMember(Name = "family")] public long? Family;
            [DataMember(Name = "host")] public long? Host;
            [DataMember(Name = "elevation")] public double? Elevation;
            [DataMember(Name = "width")] public double? Width;
            [DataMember(Name = "point")] public List<double> Point;
            [DataMember(Name = "rotation")] public double? Rotation;
            [DataMember(Name = "curve")] public List<List<double>> Curve;
            [DataMember(Name = "boundary")] public List<List<double>> Boundary;
            [DataMember(Name = "box")] public List<List<double>> Box;
            [DataMember(Name = "viewType")] public string ViewType;
            [DataMember(Name = "viewFamily")] public string ViewFamily;
            [DataMember(Name = "template")] public bool Template;
            [DataMember(Name = "sheetNumber")] public string SheetNumber;
            [DataMember(Name = "views")] public List<long> Views;
            [DataMember(Name = "revisions")] public List<long> Revisions;
            [DataMember(Name = "issued")] public bool Issued;
            [DataMember(Name = "path")] public string Path;
            [DataMember(Name = "loaded")] public bool? Loaded;
            [DataMember(Name = "linked")] public bool Linked;
            [DataMember(Name = "owner")] public long? Owner;
            [DataMember(Name = "workset")] public int? Workset;
            [DataMember(Name = "materials")] public List<long> Materials;
            [DataMember(Name = "demolished")] public long? Demolished;
            [DataMember(Name = "designOption")] public long? DesignOption;
            [DataMember(Name = "primary")] public bool Primary;
            [DataMember(Name = "fromRoom")] public long? FromRoom;
            [DataMember(Name = "toRoom")] public long? ToRoom;
            /// <summary>Key schedules: the keyed parameter, and the category it schedules.</summary>
            [DataMember(Name = "keyParameter")] public string KeyParameter;
            [DataMember(Name = "params")] public List<ParamData> Params;
        }

        public static ModelData ReadHeader(string file)
        {
            using (var s = File.OpenRead(file))
                return (ModelData)new DataContractJsonSerializer(typeof(ModelData)).ReadObject(s);
        }

        public static Document Load(Application app, string file)
        {
            ModelData m;
            try { m = ReadHeader(file); }
            catch (FileNotFoundException) { throw new Exceptions.FileNotFoundException("The model file " + file + " does not exist."); }
            catch (SerializationException ex) { throw new Exceptions.ArgumentException("The model file " + file + " is not valid: " + ex.Message); }

            var doc = new Document(app, m.Title ?? Path.GetFileNameWithoutExtension(file), Path.GetFullPath(file))
            {
                IsWorkshared = m.Workshared, CentralPath = m.CentralPath, CloudModelUrn = m.CloudModelUrn,
                WorksharingCentralGUID = string.IsNullOrEmpty(m.CentralGuid) ? Guid.Empty : new Guid(m.CentralGuid),
                DisplayUnitSystem = m.Metric ? DisplayUnit.METRIC : DisplayUnit.IMPERIAL,
            };
            doc.Loading = true;
            try
            {
                foreach (var b in m.Bindings ?? new List<BindingData>())
                {
                    var cats = new CategorySet();
                    foreach (var c in b.Categories ?? new List<string>()) cats.Insert(Category.GetCategory(doc, ParseCategory(c)));
                    doc.ParameterBindings.Insert(new Definition(b.Name, Spec(b.Type)), b.TypeBinding ? (Binding)new TypeBinding(cats) : new InstanceBinding(cats));
                }
                foreach (var w in m.Worksets ?? new List<WorksetData>())
                    doc.Worksets.Add(new Workset(new WorksetId(w.Id), w.Name, WorksetKind.UserWorkset, w.Open));
                SetParams(doc.ProjectInformation, m.ProjectInfo);

                // two passes: create every element, then resolve references between them
                var created = new List<KeyValuePair<ElementData, Element>>();
                foreach (var d in m.Elements ?? new List<ElementData>())
                    created.Add(new KeyValuePair<ElementData, Element>(d, doc.AddElement(Create(d), d.Id)));
                foreach (var kv in created) Resolve(doc, kv.Key, kv.Value);
                foreach (var sheet in doc.AllElements.OfType<ViewSheet>()) sheet.UpdateCurrentRevision();

                foreach (var w in m.Warnings ?? new List<WarningData>())
                    doc.Warnings.Add(new FailureMessage(new FailureDefinitionId(StableGuid(w.Text)), w.Text, FailureSeverity.Warning,
                        (w.Elements ?? new List<long>()).Select(i => new ElementId(i))));
                doc.ActiveView = doc.GetElement(new ElementId(m.ActiveView)) as View
                                 ?? doc.AllElements.OfType<View>().FirstOrDefault(v => !v.IsTemplate && !(v is ViewSheet));
            }
            finally { doc.Loading = false; }
            return doc;
        }

        private static Element Create(ElementData d)
        {
            switch (d.Class)
            {
                case "Level": return new Level { Elevation = d.Elevation ?? 0 };
                case "Phase": return new Phase();
                case "Room": return new Room();
                case "Area": return new Area();
                case "Space": return new Mechanical.Space();
                case "Family": return new Family();
                case "FamilySymbol": return new FamilySymbol();
                case "FamilyInstance": return new FamilyInstance();
                case "Wall": return new Wall();
                case "WallType": return new WallType { Width = d.Width ?? 0 };
                case "Floor": return new Floor();
                case "Material": return new Material();
                case "ViewPlan": return new ViewPlan();
                case "View3D": return new View3D();
                case "ViewSheet": return new ViewSheet();
                case "ViewSchedule": return new ViewSchedule();
                case "ViewDrafting": return new ViewDrafting { ViewType = DB.ViewType.DraftingView };
                case "ViewFamilyType": return new ViewFamilyType();
                case "ViewSheetSet": return new ViewSheetSet();
                case "ScheduleSheetInstance": return new ScheduleSheetInstance();
                case "Revision": return new Revision();
                case "ModelCurve": return new ModelCurve();
                case "DetailCurve": return new DetailCurve();
                // A link type here gets only Loaded or Unloaded, taken from the flag in the file,
                // and a link whose file is missing is still marked Loaded. Revit also reports
                // other statuses, such as NotFound.
                case "RevitLinkType": return new RevitLinkType { LinkPath = d.Path ?? "", Status = d.Loaded == false ? LinkedFileStatus.Unloaded : LinkedFileStatus.Loaded };
                case "RevitLinkInstance": return new RevitLinkInstance();
                case "ImportInstance": return new ImportInstance { IsLinked = d.Linked };
                case "ExportPDFSettings": return new ExportPDFSettings();
                case "FillPatternElement": return new FillPatternElement();
                case "AppearanceAssetElement": return new AppearanceAssetElement();
                case "GlobalParameter": return new GlobalParameter();
                case "DataStorage": return new ExtensibleStorage.DataStorage();
                case "DesignOption": return new DesignOption { IsPrimary = d.Primary };
                default: throw new Exceptions.ArgumentException("Unknown element class in model: " + d.Class);
            }
        }

        private static void Resolve(Document doc, ElementData d, Element e)
        {
            ElementId Id(long? v) => v.HasValue ? new ElementId(v.Value) : ElementId.InvalidElementId;
            XYZ P(List<double> c) => new XYZ(c[0], c[1], c.Count > 2 ? c[2] : 0);

            e.Name = d.Name ?? "";
            if (!string.IsNullOrEmpty(d.Category)) e.Category = Category.GetCategory(doc, ParseCategory(d.Category));
            e.LevelId = Id(d.Level);
            e.TypeId = Id(d.Type);
            e.OwnerViewId = Id(d.Owner);
            if (d.Workset.HasValue) e.WorksetId = new ElementId(d.Workset.Value);
            if (d.Point != null) e.Location = new LocationPoint(P(d.Point), d.Rotation ?? 0);
            if (d.Curve != null && d.Curve.Count >= 2) e.Location = new LocationCurve(Line.CreateBound(P(d.Curve[0]), P(d.Curve[1])));
            if (d.Box != null && d.Box.Count == 2) e.BoundingBox = new BoundingBoxXYZ { Min = P(d.Box[0]), Max = P(d.Box[1]) };
            if (d.Materials != null) e.MaterialIds = d.Materials.Select(i => new ElementId(i)).ToList();
            if (d.Phase.HasValue) e.CreatedPhaseId = Id(d.Phase);
            e.DemolishedPhaseId = Id(d.Demolished);
            e.DesignOptionId = Id(d.DesignOption);
            BuiltIns.Add(doc, e);

            switch (e)
            {
                case SpatialElement s:
                    s.PhaseId = Id(d.Phase);
                    if (d.Boundary != null && d.Boundary.Count >= 3)
                        s.SetBoundary(d.Boundary.Select((p, i) => (Curve)Line.CreateBound(P(p), P(d.Boundary[(i + 1) % d.Boundary.Count]))));
                    s.get_Parameter(BuiltInParameter.ROOM_NAME).Set(d.Name ?? "");
                    s.get_Parameter(BuiltInParameter.ROOM_PHASE).SetComputed(s.PhaseId);
                    s.get_Parameter(BuiltInParameter.ROOM_AREA).SetComputed(s.PolygonArea());
                    break;
                case Family family:
                    family.FamilyCategory = family.Category;
                    family.Category = null;
                    break;
                case FamilySymbol fs:
                    fs.Family = doc.GetElement(Id(d.Family)) as Family;
                    if (fs.Category == null) fs.Category = fs.Family?.FamilyCategory;
                    fs.FamilyName = fs.Family?.Name ?? "";
                    break;
                case FamilyInstance fi:
                    fi.Host = doc.GetElement(Id(d.Host));
                    fi.FromRoom = doc.GetElement(Id(d.FromRoom)) as Room;
                    fi.ToRoom = doc.GetElement(Id(d.ToRoom)) as Room;
                    if (fi.Category == null) fi.Category = (doc.GetElement(fi.TypeId) as FamilySymbol)?.Category;
                    break;
                case ViewSheet sheet:
                    sheet.SheetNumber = d.SheetNumber ?? "";
                    sheet.get_Parameter(BuiltInParameter.SHEET_NAME).Set(d.Name ?? "");
                    sheet.PlacedViewIds.AddRange((d.Views ?? new List<long>()).Select(i => new ElementId(i)));
                    sheet.AdditionalRevisionIds.AddRange((d.Revisions ?? new List<long>()).Select(i => new ElementId(i)));
                    break;
                case Revision rev:
                    rev.Issued = d.Issued;
                    break;
                case ViewSheetSet set:
                    var vs = new ViewSet();
                    foreach (var v in (d.Views ?? new List<long>()).Select(i => doc.GetElement(new ElementId(i))).OfType<View>()) vs.Insert(v);
                    set.Views = vs;
                    break;
                case ViewSchedule schedule:
                    schedule.Definition.IsKeySchedule = !string.IsNullOrEmpty(d.KeyParameter);
                    schedule.KeyScheduleParameterName = d.KeyParameter ?? "";
                    schedule.Definition.CategoryId = schedule.Category?.Id ?? ElementId.InvalidElementId;
                    break;
                case ViewFamilyType vft:
                    vft.ViewFamily = Parse(d.ViewFamily, ViewFamily.FloorPlan);
                    break;
                case ScheduleSheetInstance ssi:
                    ssi.ScheduleId = Id(d.Type);
                    ssi.TypeId = ElementId.InvalidElementId;
                    break;
                case RevitLinkInstance rli:
                    var linkType = doc.GetElement(rli.TypeId) as RevitLinkType;
                    if (linkType != null && linkType.Status == LinkedFileStatus.Loaded && File.Exists(ResolvePath(doc, linkType.LinkPath)))
                        rli.LinkDocument = Load(doc.Application, ResolvePath(doc, linkType.LinkPath));
                    break;
            }
            if (e is View view)
            {
                if (!string.IsNullOrEmpty(d.ViewType)) view.ViewType = Parse(d.ViewType, view.ViewType);
                view.IsTemplate = d.Template;
                if (d.Phase.HasValue) view.get_Parameter(BuiltInParameter.VIEW_PHASE).SetComputed(Id(d.Phase));
            }
            if (e is FamilyInstance || e is Wall || e is Floor)
            {
                e.CreatedPhaseId = Id(d.Phase);
            }
            SetParams(e, d.Params);
        }

        private static string ResolvePath(Document doc, string path)
            => Path.IsPathRooted(path) ? path : Path.Combine(Path.GetDirectoryName(doc.PathName) ?? "", path);

        private static void SetParams(Element e, List<ParamData> ps)
        {
            foreach (var p in ps ?? new List<ParamData>())
            {
                BuiltInParameter bip;
                bool builtIn = Enum.TryParse(p.Name, out bip) && bip != BuiltInParameter.INVALID;
                var existing = builtIn ? e.get_Parameter(bip) : e.LookupParameter(p.Name);
                StorageType t = p.Text != null ? StorageType.String : p.Number.HasValue ? StorageType.Double : p.Integer.HasValue ? StorageType.Integer : StorageType.ElementId;
                object v = p.Text ?? (p.Number.HasValue ? (object)p.Number.Value : p.Integer.HasValue ? (object)p.Integer.Value : new ElementId(p.Id ?? -1));
                if (existing != null && existing.StorageType == t) existing.SetComputed(v);
                else e.AddParameter(builtIn ? LabelUtils.GetLabelFor(bip) : p.Name, t, v, builtIn ? bip : BuiltInParameter.INVALID, false,
                                    p.Spec != null ? Spec(p.Spec) : existing?.Definition.GetDataType());
            }
        }

        private static BuiltInCategory ParseCategory(string name)
            => Enum.TryParse(name, out BuiltInCategory c) ? c : throw new Exceptions.ArgumentException("Unknown category in model: " + name);

        private static T Parse<T>(string s, T fallback) where T : struct => Enum.TryParse(s, out T v) ? v : fallback;

        private static ForgeTypeId Spec(string type)
        {
            switch ((type ?? "text").ToLowerInvariant())
            {
                case "number": return SpecTypeId.Number;
                case "length": return SpecTypeId.Length;
                case "area": return SpecTypeId.Area;
                case "integer": return SpecTypeId.Int;
                case "material": return SpecTypeId.Reference.Material;
                default: return SpecTypeId.String.Text;
            }
        }

        private static Guid StableGuid(string text)
            => new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(text ?? "")));
    }
}
