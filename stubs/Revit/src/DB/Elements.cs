// Stand-in for the Revit API (Autodesk.Revit.DB): a plain in-memory model of ids, elements,
// parameters and categories, written from what the Clarity add-in and task plug-ins call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class ElementId : IEquatable<ElementId>, IComparable<ElementId>
    {
        public ElementId(long value) { Value = value; }
        public ElementId(int value) { Value = value; }
        public ElementId(BuiltInCategory category) { Value = (long)category; }
        public ElementId(BuiltInParameter parameter) { Value = (long)parameter; }

        public long Value { get; }
        public static ElementId InvalidElementId { get; } = new ElementId(-1L);

        public int ToInt32() => (int)Value;
        public bool Equals(ElementId other) => !(other is null) && other.Value == Value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public int CompareTo(ElementId other) => Value.CompareTo(other?.Value ?? long.MinValue);
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public class LinkElementId
    {
        public LinkElementId(ElementId hostElementId) { HostElementId = hostElementId; }
        public ElementId HostElementId { get; }
    }

    public enum StorageType { None, Integer, Double, String, ElementId }

    /// <summary>A parameter's name and data type.</summary>
    public class Definition
    {
        public Definition(string name, ForgeTypeId dataType) { Name = name; DataType = dataType ?? new ForgeTypeId(""); }
        public string Name { get; }
        internal ForgeTypeId DataType { get; }
        public ForgeTypeId GetDataType() => DataType;
    }

    public class InternalDefinition : Definition
    {
        public InternalDefinition(string name, ForgeTypeId dataType, BuiltInParameter builtIn) : base(name, dataType) { BuiltInParameter = builtIn; }
        public BuiltInParameter BuiltInParameter { get; }
    }

    public class Parameter
    {
        private object _value;

        public Parameter(Element owner, Definition definition, StorageType storageType, object value, bool isReadOnly = false)
        {
            Element = owner; Definition = definition; StorageType = storageType; _value = value; IsReadOnly = isReadOnly;
        }

        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public bool IsReadOnly { get; }
        public bool HasValue => _value != null;
        public Guid GUID { get; internal set; }
        internal BuiltInParameter BuiltIn => (Definition as InternalDefinition)?.BuiltInParameter ?? BuiltInParameter.INVALID;

        public double AsDouble() => _value is IConvertible c && !(_value is string) ? c.ToDouble(CultureInfo.InvariantCulture) : 0.0;
        public int AsInteger() => _value is IConvertible c && !(_value is string) ? c.ToInt32(CultureInfo.InvariantCulture) : 0;
        public string AsString() => StorageType == StorageType.String ? _value as string : null;
        public ElementId AsElementId() => _value as ElementId ?? ElementId.InvalidElementId;

        public string AsValueString()
        {
            switch (StorageType)
            {
                // Revit formats the value with the document's unit settings and unit symbol; this
                // stub prints the raw internal number, so 3.14159 gives "3.14" with no unit.
                case StorageType.Double: return AsDouble().ToString("0.##", CultureInfo.InvariantCulture);
                case StorageType.Integer: return AsInteger().ToString(CultureInfo.InvariantCulture);
                case StorageType.ElementId:
                    var e = Element?.Document?.GetElement(AsElementId());
                    return e != null ? e.Name : AsElementId().ToString();
                default: return AsString();
            }
        }

        internal void SetComputed(object value) => _value = value;
        internal Parameter CopyFor(Element owner) => new Parameter(owner, Definition, StorageType, _value, IsReadOnly) { GUID = GUID };
        public bool Set(string value) => SetValue(StorageType.String, value);
        public bool Set(double value) => SetValue(StorageType.Double, value);
        public bool Set(int value) => SetValue(StorageType.Integer, StorageType == StorageType.Double ? (object)(double)value : value);
        public bool Set(ElementId value) => SetValue(StorageType.ElementId, value);

        private bool SetValue(StorageType type, object value)
        {
            if (IsReadOnly) return false;
            if (StorageType != type && !(StorageType == StorageType.Double && type == StorageType.Integer))
                throw new Exceptions.InvalidOperationException("The parameter's storage type is " + StorageType + ", not " + type + ".");
            var doc = Element?.Document;
            doc?.CheckModifiable();
            object old = _value;
            _value = value;
            doc?.RecordChange(Element, () => _value = old);
            return true;
        }
    }

    public class ParameterSet : IEnumerable<Parameter>
    {
        private readonly List<Parameter> _items;
        internal ParameterSet(IEnumerable<Parameter> items) { _items = items.ToList(); }
        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public IEnumerator<Parameter> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Category
    {
        internal Category(BuiltInCategory bic, string name, bool visibleInUI = true)
        {
            BuiltInCategory = bic; Id = new ElementId(bic); Name = name; IsVisibleInUI = visibleInUI;
            SubCategories = new CategoryNameMap();
        }
        public ElementId Id { get; }
        public string Name { get; }
        public BuiltInCategory BuiltInCategory { get; }
        public bool IsVisibleInUI { get; }
        public CategoryNameMap SubCategories { get; }
        public bool HasMaterialQuantities { get; internal set; }
        public Material Material { get; set; }
        public Category Parent { get; internal set; }

        private static readonly Dictionary<BuiltInCategory, Category> _all = new Dictionary<BuiltInCategory, Category>();

        /// <summary>The category object for a built-in category (one shared instance each).</summary>
        public static Category GetCategory(Document document, BuiltInCategory bic)
        {
            lock (_all)
            {
                if (!_all.TryGetValue(bic, out var c))
                    _all[bic] = c = new Category(bic, LabelUtils.GetLabelFor(bic), bic != BuiltInCategory.INVALID);
                return c;
            }
        }
        public static Category GetCategory(Document document, ElementId categoryId)
            => categoryId == null || categoryId == ElementId.InvalidElementId ? null : GetCategory(document, (BuiltInCategory)categoryId.Value);
    }

    /// <summary>Categories (or sub-categories) by name.</summary>
    public class CategoryNameMap : IEnumerable<Category>
    {
        private readonly Dictionary<string, Category> _map = new Dictionary<string, Category>();
        internal void Insert(Category c) { _map[c.Name] = c; }
        public int Size => _map.Count;
        public bool IsEmpty => _map.Count == 0;
        public bool Contains(string name) => _map.ContainsKey(name);
        public Category get_Item(string name) => _map.TryGetValue(name, out var c) ? c : null;
        public Category get_Item(BuiltInCategory bic) => _map.Values.FirstOrDefault(c => c.BuiltInCategory == bic);
        public IEnumerator<Category> GetEnumerator() => _map.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class CategorySet : IEnumerable<Category>
    {
        private readonly List<Category> _items = new List<Category>();
        public bool Insert(Category c) { if (_items.Contains(c)) return false; _items.Add(c); return true; }
        public bool Contains(Category c) => _items.Contains(c);
        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public IEnumerator<Category> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Settings
    {
        private readonly CategoryNameMap _categories = new CategoryNameMap();
        internal Settings(Document doc)
        {
            foreach (BuiltInCategory bic in Enum.GetValues(typeof(BuiltInCategory)))
                if (bic != BuiltInCategory.INVALID) _categories.Insert(Category.GetCategory(doc, bic));
        }
        public CategoryNameMap Categories => _categories;
    }

    public class Element : IDisposable
    {
        private string _name;
        internal List<Parameter> _parameters = new List<Parameter>();
        internal Dictionary<Guid, Entity> _entities = new Dictionary<Guid, Entity>();

        protected Element() { }

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public string UniqueId { get; internal set; } = "";
        /// <summary>
        /// Revit throws when a name is set outside a transaction; this setter never checks, so it
        /// succeeds then and records an undo step only while a transaction is open.
        /// </summary>
        public virtual string Name { get => _name ?? ""; set { var old = _name; _name = value; Document?.RecordChange(this, () => _name = old); } }
        /// <summary>
        /// Category, LevelId and Location are read-only on Revit elements; here they are plain
        /// setters that neither need a transaction nor are undone by a rollback.
        /// </summary>
        public Category Category { get; set; }
        public ElementId LevelId { get; set; } = ElementId.InvalidElementId;
        public ElementId OwnerViewId { get; set; } = ElementId.InvalidElementId;
        public ElementId WorksetId { get; set; } = ElementId.InvalidElementId;
        public ElementId CreatedPhaseId { get; set; } = ElementId.InvalidElementId;
        public ElementId DemolishedPhaseId { get; set; } = ElementId.InvalidElementId;
        public ElementId TypeId { get; set; } = ElementId.InvalidElementId;
        public Location Location { get; set; }
        public bool ViewSpecific => OwnerViewId != ElementId.InvalidElementId;
        /// <summary>Placed in the model (has a location or extents), so a view can show it.</summary>
        internal bool HasGeometry => Location != null || BoundingBox != null;
        public bool IsValidObject => Document != null && Document.GetElement(Id) == this;
        public DesignOption DesignOption => Document?.GetElement(DesignOptionId) as DesignOption;
        internal ElementId DesignOptionId { get; set; } = ElementId.InvalidElementId;

        /// <summary>Elements that carry a created phase take part in phasing.</summary>
        public bool HasPhases() => CreatedPhaseId != ElementId.InvalidElementId;

        /// <summary>The element's status in a phase, from its created and demolished phases' order.</summary>
        public ElementOnPhaseStatus GetPhaseStatus(ElementId phaseId)
        {
            int Seq(ElementId id) => (Document?.GetElement(id) as Phase)?.SequenceNumber ?? -1;
            if (!HasPhases()) return ElementOnPhaseStatus.None;
            int at = Seq(phaseId), created = Seq(CreatedPhaseId), demolished = Seq(DemolishedPhaseId);
            if (at < 0 || created < 0) return ElementOnPhaseStatus.None;
            if (created > at) return ElementOnPhaseStatus.Future;
            if (demolished >= 0 && demolished < at) return ElementOnPhaseStatus.Past;
            if (demolished >= 0 && demolished == at) return created == at ? ElementOnPhaseStatus.Temporary : ElementOnPhaseStatus.Demolished;
            return created == at ? ElementOnPhaseStatus.New : ElementOnPhaseStatus.Existing;
        }
        public ParameterSet Parameters => new ParameterSet(_parameters);
        internal BoundingBoxXYZ BoundingBox { get; set; }
        internal ICollection<ElementId> MaterialIds { get; set; } = new List<ElementId>();
        internal ICollection<ElementId> PaintMaterialIds { get; set; } = new List<ElementId>();

        public ElementId GetTypeId() => TypeId;
        public virtual ICollection<ElementId> GetValidTypes() => new List<ElementId>();
        public Element ChangeTypeId(ElementId typeId)
        {
            Document?.CheckModifiable();
            var old = TypeId; TypeId = typeId;
            Document?.RecordChange(this, () => TypeId = old);
            return this;
        }

        public Parameter LookupParameter(string name) => _parameters.FirstOrDefault(p => p.Definition.Name == name);
        public IList<Parameter> GetParameters(string name) => _parameters.Where(p => p.Definition.Name == name).ToList();
        public IList<Parameter> GetOrderedParameters() => _parameters.ToList();
        public Parameter get_Parameter(BuiltInParameter parameterId) => _parameters.FirstOrDefault(p => p.BuiltIn == parameterId);
        public Parameter get_Parameter(Guid guid) => _parameters.FirstOrDefault(p => p.GUID == guid);
        public Parameter get_Parameter(Definition definition) => _parameters.FirstOrDefault(p => p.Definition == definition || p.Definition.Name == definition?.Name);

        /// <summary>Adds (or replaces) a parameter; used by the model loader and the element classes.</summary>
        public Parameter AddParameter(string name, StorageType type, object value, BuiltInParameter builtIn = BuiltInParameter.INVALID, bool isReadOnly = false, ForgeTypeId spec = null)
        {
            _parameters.RemoveAll(p => builtIn != BuiltInParameter.INVALID ? p.BuiltIn == builtIn : p.Definition.Name == name);
            spec = spec ?? (type == StorageType.Double ? SpecTypeId.Number : type == StorageType.String ? SpecTypeId.String.Text : new ForgeTypeId(""));
            Definition def = builtIn != BuiltInParameter.INVALID ? new InternalDefinition(name, spec, builtIn) : new Definition(name, spec);
            var p = new Parameter(this, def, type, value, isReadOnly);
            _parameters.Add(p);
            return p;
        }

        public virtual BoundingBoxXYZ get_BoundingBox(View view) => BoundingBox;
        public virtual GeometryElement get_Geometry(Options options) => new GeometryElement(GeometryObjects());
        internal virtual IEnumerable<GeometryObject> GeometryObjects()
        {
            var bb = BoundingBox;
            if (bb != null) yield return Solid.Box(bb.Min, bb.Max);
        }

        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials) => returnPaintMaterials ? PaintMaterialIds : MaterialIds;
        internal readonly Dictionary<ExternalResourceType, ExternalResourceReference> ExternalResources = new Dictionary<ExternalResourceType, ExternalResourceReference>();
        public IDictionary<ExternalResourceType, ExternalResourceReference> GetExternalResourceReferences() => new Dictionary<ExternalResourceType, ExternalResourceReference>(ExternalResources);

        public Entity GetEntity(Schema schema) => schema != null && _entities.TryGetValue(schema.GUID, out var e) ? e.Copy() : new Entity();
        public void SetEntity(Entity entity)
        {
            if (entity?.Schema == null) throw new Exceptions.ArgumentException("The entity is not valid.");
            Document?.CheckModifiable();
            var guid = entity.Schema.GUID;
            _entities.TryGetValue(guid, out var old);
            _entities[guid] = entity.Copy();
            Document?.RecordChange(this, () => { if (old == null) _entities.Remove(guid); else _entities[guid] = old; });
        }
        public bool DeleteEntity(Schema schema)
        {
            if (schema == null || !_entities.TryGetValue(schema.GUID, out var old)) return false;
            Document?.CheckModifiable();
            _entities.Remove(schema.GUID);
            Document?.RecordChange(this, () => _entities[schema.GUID] = old);
            return true;
        }

        /// <summary>A copy with its own parameters and entities, named <paramref name="name"/>, added to the same document.</summary>
        internal T Duplicate<T>(string name) where T : Element
        {
            var doc = Document;
            var copy = (T)MemberwiseClone();
            copy.Document = null; copy.Id = ElementId.InvalidElementId; copy.UniqueId = "";
            copy._parameters = _parameters.Select(p => p.CopyFor(copy)).ToList();
            copy._entities = _entities.ToDictionary(kv => kv.Key, kv => kv.Value.Copy());
            copy.Name = name;
            return doc.AddElement(copy);
        }

        public void Dispose() { }
    }

    public class ElementType : Element
    {
        public string FamilyName { get; set; } = "";
        /// <summary>
        /// Revit throws an ArgumentException when the new name is already used by another type;
        /// this stub never checks names, so two types can end up with the same one.
        /// </summary>
        public virtual ElementType Duplicate(string name) => Duplicate<ElementType>(name);
    }

    public class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> _items = new List<Element>();
        public bool Insert(Element e) { if (_items.Contains(e)) return false; _items.Add(e); return true; }
        public bool Contains(Element e) => _items.Contains(e);
        public int Size => _items.Count;
        public bool IsEmpty => _items.Count == 0;
        public void Clear() => _items.Clear();
        public IEnumerator<Element> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProjectInfo : Element
    {
        /// <summary>
        /// Revit reads and writes the built-in project number parameter through a setter; this stub
        /// is read-only and looks the value up by the parameter name, giving an empty string when
        /// absent.
        /// </summary>
        public string Number { get => LookupParameter("Project Number")?.AsString() ?? ""; }
        public string ClientName { get => get_Parameter(BuiltInParameter.CLIENT_NAME)?.AsString() ?? ""; }
    }

    public static class DocumentValidation
    {
        public static bool CanDeleteElement(Document document, ElementId elementId)
        {
            var e = document.GetElement(elementId);
            return e != null && !(e is ProjectInfo);
        }
    }
}
