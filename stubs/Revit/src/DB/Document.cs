// Stand-in for the Revit API (Autodesk.Revit.DB): the document keeps its elements in memory;
// transactions record an undo list so that RollBack restores the state, and Commit raises
// DocumentChanged. Collectors and filters run over that list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class Document : IDisposable
    {
        private readonly Dictionary<ElementId, Element> _elements = new Dictionary<ElementId, Element>();
        private long _nextId = 100000;
        private Transaction _open;
        internal bool Loading;
        internal readonly List<Workset> Worksets = new List<Workset>();
        internal readonly List<FailureMessage> Warnings = new List<FailureMessage>();
        internal readonly HashSet<ElementId> Added = new HashSet<ElementId>(), Modified = new HashSet<ElementId>(), Deleted = new HashSet<ElementId>();

        /// <summary>
        /// Revit exposes no public constructor for Document and hands documents out through the
        /// application; this stub builds one directly and adds the project information element
        /// while Loading suppresses the transaction check.
        /// </summary>
        public Document(Application application, string title, string pathName)
        {
            Application = application;
            Title = title;
            PathName = pathName ?? "";
            Settings = new Settings(this);
            Create = new Creation.ItemFactory(this);
            ParameterBindings = new BindingMap();
            Loading = true;
            ProjectInformation = new ProjectInfo { Name = "Project Information" };
            AddElement(ProjectInformation);
            Loading = false;
        }

        public Application Application { get; }
        public string Title { get; set; }
        public string PathName { get; set; }
        public bool IsWorkshared { get; set; }
        public bool IsDetached { get; set; }
        public bool IsFamilyDocument { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsModified { get; internal set; }
        public bool IsModifiable => _open != null;
        public string CentralPath { get; set; }
        public Guid WorksharingCentralGUID { get; set; }
        public string CloudModelUrn { get; set; }
        public DisplayUnit DisplayUnitSystem { get; set; } = DisplayUnit.IMPERIAL;
        public MassDisplayTemporaryOverrideType MassDisplayTemporaryOverride { get; set; }
        public View ActiveView { get; set; }
        public Settings Settings { get; }
        public Creation.ItemFactory Create { get; }
        public ProjectInfo ProjectInformation { get; }
        public BindingMap ParameterBindings { get; }
        public PrintManager PrintManager => _printManager ?? (_printManager = new PrintManager(this));
        private PrintManager _printManager;

        public ModelPath GetWorksharingCentralModelPath()
            => IsWorkshared ? ModelPathUtils.ConvertUserVisiblePathToModelPath(string.IsNullOrEmpty(CentralPath) ? PathName : CentralPath) : null;
        public ModelPath GetCloudModelPath()
        {
            if (string.IsNullOrEmpty(CloudModelUrn)) throw new Exceptions.InvalidOperationException("The document is not a cloud model.");
            return new ModelPath("cloud://" + CloudModelUrn) { CloudUrn = CloudModelUrn };
        }

        public Element GetElement(ElementId id) => id != null && _elements.TryGetValue(id, out var e) ? e : null;
        public Element GetElement(string uniqueId) => _elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);
        internal IEnumerable<Element> AllElements => _elements.Values.OrderBy(e => e.Id.Value).ToList();

        /// <summary>Adds an element to the document, giving it an id; used by the loader and by creation calls.</summary>
        public T AddElement<T>(T element, long id = 0) where T : Element
        {
            CheckModifiable();
            element.Document = this;
            element.Id = new ElementId(id > 0 ? id : _nextId++);
            if (id >= _nextId) _nextId = id + 1;
            if (string.IsNullOrEmpty(element.UniqueId)) element.UniqueId = Guid.NewGuid().ToString() + "-" + element.Id.Value.ToString("x8");
            _elements[element.Id] = element;
            BuiltIns.Add(this, element);
            if (!Loading && _open != null)
            {
                Added.Add(element.Id);
                _open.Undo.Add(() => { _elements.Remove(element.Id); Added.Remove(element.Id); });
            }
            return element;
        }

        public ICollection<ElementId> Delete(ElementId elementId) => Delete(new List<ElementId> { elementId });
        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            CheckModifiable();
            var removed = new List<ElementId>();
            foreach (var id in elementIds.ToList())
            {
                if (!_elements.TryGetValue(id, out var e)) throw new Exceptions.ArgumentException("The element " + id + " does not exist in the document.");
                // elements hosted by or owned by the deleted one go with it
                var dependents = _elements.Values.Where(d => d.OwnerViewId == id || (d is FamilyInstance fi && fi.Host == e)
                                                             || (d is FamilySymbol fs && fs.Family == e)).ToList();
                _elements.Remove(id);
                removed.Add(id);
                Deleted.Add(id);
                _open?.Undo.Add(() => { _elements[id] = e; Deleted.Remove(id); });
                foreach (var d in dependents.Where(d => _elements.ContainsKey(d.Id))) removed.AddRange(Delete(d.Id));
            }
            return removed;
        }

        /// <summary>
        /// In Revit this brings element geometry and computed parameters up to date; here it only
        /// throws when no transaction is open and updates nothing.
        /// </summary>
        public void Regenerate() => CheckModifiable();

        /// <summary>Element types, materials and similar that no other element refers to.</summary>
        public ISet<ElementId> GetUnusedElements(ISet<ElementId> categoriesToInclude)
        {
            var used = new HashSet<ElementId>();
            foreach (var e in _elements.Values)
            {
                used.Add(e.TypeId);
                foreach (var m in e.MaterialIds) used.Add(m);
                foreach (var m in e.PaintMaterialIds) used.Add(m);
                if (e is FamilySymbol fs && fs.Family != null) used.Add(fs.Family.Id);
                foreach (var p in e._parameters.Where(p => p.StorageType == StorageType.ElementId)) used.Add(p.AsElementId());
            }
            var result = new HashSet<ElementId>();
            foreach (var e in _elements.Values)
            {
                if (!(e is ElementType || e is Material || e is Family)) continue;
                if (categoriesToInclude != null && categoriesToInclude.Count > 0 && (e.Category == null || !categoriesToInclude.Contains(e.Category.Id))) continue;
                if (!used.Contains(e.Id)) result.Add(e.Id);
            }
            return result;
        }

        public IList<FailureMessage> GetWarnings() => Warnings.ToList();

        public string GetCloudModelUrn() => CloudModelUrn ?? "";

        /// <summary>The room (in the phase, when given) that contains the point in plan.</summary>
        public Architecture.Room GetRoomAtPoint(XYZ point, Phase phase)
            => AllElements.OfType<Architecture.Room>().FirstOrDefault(r => (phase == null || r.PhaseId == phase.Id) && r.Location != null && r.IsPointInRoom(point));
        public Architecture.Room GetRoomAtPoint(XYZ point) => GetRoomAtPoint(point, null);

        public void EraseSchemaAndAllEntities(Schema schema)
        {
            foreach (var e in _elements.Values) e._entities.Remove(schema.GUID);
            Schema.Erase(schema);
        }

        /// <summary>Navisworks export: writes a plain .nwc file listing the exported elements.</summary>
        public void Export(string folder, string name, NavisworksExportOptions options)
        {
            if (!OptionalFunctionalityUtils.IsNavisworksExporterAvailable()) throw new Exceptions.OptionalFunctionalityNotAvailableException("The Navisworks exporter is not available.");
            Directory.CreateDirectory(folder);
            if (!name.EndsWith(".nwc", StringComparison.OrdinalIgnoreCase)) name += ".nwc";
            IEnumerable<Element> elements;
            if (options.ExportScope == NavisworksExportScope.View && options.ViewId != null)
                elements = new FilteredElementCollector(this, options.ViewId).WhereElementIsNotElementType();
            else
                elements = new FilteredElementCollector(this).WhereElementIsNotElementType().Where(e => e.HasGeometry && !e.ViewSpecific);
            var path = Path.Combine(folder, name);
            using (var w = new StreamWriter(path))
            {
                w.WriteLine("NWC stand-in export of " + Title + " (scope " + options.ExportScope + ")");
                foreach (var e in elements)
                    w.WriteLine((options.ExportElementIds ? e.Id + "\t" : "") + (e.Category?.Name ?? "") + "\t" + e.Name);
            }
            Application?.RaiseFileExported(this, path);
        }

        /// <summary>
        /// Revit refuses to close the document that is active in the user interface; this stub
        /// never checks that, always returns true and only saves when both flags are set.
        /// </summary>
        public bool Close(bool saveModified)
        {
            if (saveModified && IsModified) Save();
            Application?.CloseDocument(this);
            return true;
        }

        /// <summary>
        /// Revit's Save writes the model to its path and throws for a document never saved; this
        /// stub writes no file and only raises the saving and saved events around clearing
        /// IsModified.
        /// </summary>
        public void Save()
        {
            Application?.RaiseDocumentSaving(this);
            IsModified = false;
            Application?.RaiseDocumentSaved(this);
        }

        /// <summary>Synchronize with central: raises the synchronizing/synchronized events around a save.</summary>
        public void SynchronizeWithCentral(string comment = null)
        {
            if (!IsWorkshared) throw new Exceptions.InvalidOperationException("The document is not workshared.");
            var location = string.IsNullOrEmpty(CentralPath) ? PathName : CentralPath;
            if (Application != null && Application.RaiseSynchronizing(this, location, comment)) return;
            IsModified = false;
            Application?.RaiseSynchronized(this);
        }

        internal void CheckModifiable()
        {
            if (!Loading && _open == null)
                throw new Exceptions.ModificationOutsideTransactionException("Attempt to modify the model outside of a transaction.");
        }

        internal void RecordChange(Element e, Action undo)
        {
            if (Loading || _open == null || e == null) return;
            if (!Added.Contains(e.Id)) Modified.Add(e.Id);
            _open.Undo.Add(undo);
        }

        /// <summary>Rolls back the transaction left open, if any (host use: Revit does so when a command ends); returns its name.</summary>
        public string RollBackOpenTransaction()
        {
            var t = _open;
            t?.RollBack();
            return t?.GetName();
        }

        internal void Begin(Transaction t)
        {
            if (_open != null) throw new Exceptions.InvalidOperationException("A transaction is already open in the document.");
            _open = t;
            Added.Clear(); Modified.Clear(); Deleted.Clear();
        }

        internal void End(Transaction t, bool commit)
        {
            _open = null;
            if (!commit)
            {
                for (int i = t.Undo.Count - 1; i >= 0; i--) t.Undo[i]();
                Added.Clear(); Modified.Clear(); Deleted.Clear();
                return;
            }
            IsModified = true;
            Application?.RaiseDocumentChanged(this, t.GetName(), Added.ToList(), Modified.ToList(), Deleted.ToList());
        }

        public void Dispose() { }
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }

    public class Transaction : IDisposable
    {
        private readonly Document _doc;
        private string _name;
        private TransactionStatus _status = TransactionStatus.Uninitialized;
        internal readonly List<Action> Undo = new List<Action>();

        public Transaction(Document document) : this(document, "") { }
        public Transaction(Document document, string name) { _doc = document; _name = name; }

        public string GetName() => _name;
        public bool HasStarted() => _status == TransactionStatus.Started;

        public TransactionStatus Start()
        {
            if (string.IsNullOrEmpty(_name)) throw new Exceptions.InvalidOperationException("The transaction has no name.");
            _doc.Begin(this);
            Undo.Clear();
            return _status = TransactionStatus.Started;
        }
        public TransactionStatus Start(string name) { _name = name; return Start(); }

        public TransactionStatus Commit()
        {
            if (_status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started.");
            _doc.End(this, true);
            return _status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (_status != TransactionStatus.Started) throw new Exceptions.InvalidOperationException("The transaction has not been started.");
            _doc.End(this, false);
            return _status = TransactionStatus.RolledBack;
        }

        public void Dispose()
        {
            if (_status == TransactionStatus.Started) RollBack();
        }
    }

    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document _doc;
        private readonly ElementId _viewId;
        private readonly List<Func<Element, bool>> _filters = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document) { _doc = document; }
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            _doc = document; _viewId = viewId;
            var view = document.GetElement(viewId) as View;
            if (view is ViewSchedule)
            {
                _filters.Add(e => e.OwnerViewId == viewId);
                return;
            }
            // a view shows model elements and its own annotation; a plan view only its own level (and unlevelled elements)
            _filters.Add(e => !(e is ElementType) && !(e is View) && e.HasGeometry && (e.OwnerViewId == ElementId.InvalidElementId || e.OwnerViewId == viewId));
            if (view?.GenLevel != null)
                _filters.Add(e => e.LevelId == ElementId.InvalidElementId || e.LevelId == view.GenLevel.Id);
        }
        /// <summary>
        /// Revit throws an ArgumentException when this id collection is empty; this stub accepts it
        /// and then matches nothing.
        /// </summary>
        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            _doc = document;
            var set = new HashSet<ElementId>(elementIds);
            _filters.Add(e => set.Contains(e.Id));
        }

        private FilteredElementCollector Add(Func<Element, bool> f) { _filters.Add(f); return this; }

        public FilteredElementCollector OfClass(Type type) => Add(e => type.IsInstanceOfType(e));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Add(e => e.Category != null && e.Category.BuiltInCategory == category);
        public FilteredElementCollector WhereElementIsNotElementType() => Add(e => !(e is ElementType));
        public FilteredElementCollector WhereElementIsViewIndependent() => Add(e => !e.ViewSpecific);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Add(filter.PassesFilter);

        public IList<Element> ToElements() => this.ToList();
        public ICollection<ElementId> ToElementIds() => this.Select(e => e.Id).ToList();
        public Element FirstElement() => this.FirstOrDefault();
        public ElementId FirstElementId() => FirstElement()?.Id ?? ElementId.InvalidElementId;
        public int GetElementCount() => this.Count();

        /// <summary>
        /// Revit throws when a collector built from the document alone is iterated before any
        /// filter is applied; this stub then yields every element, sorted by id, and re-runs every
        /// filter on each enumeration.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() => _doc.AllElements.Where(e => _filters.All(f => f(e))).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class ElementFilter : IDisposable
    {
        public bool Inverted { get; protected set; }
        protected abstract bool Test(Element e);
        public bool PassesFilter(Element element) => Test(element) != Inverted;
        public bool PassesFilter(Document document, ElementId id) => PassesFilter(document.GetElement(id));
        public void Dispose() { }
    }

    public abstract class ElementQuickFilter : ElementFilter { }
    public abstract class ElementSlowFilter : ElementFilter { }

    public class ElementCategoryFilter : ElementQuickFilter
    {
        private readonly ElementId _category;
        public ElementCategoryFilter(BuiltInCategory category) : this(new ElementId(category)) { }
        public ElementCategoryFilter(ElementId categoryId) { _category = categoryId; }
        public ElementCategoryFilter(BuiltInCategory category, bool inverted) : this(category) { Inverted = inverted; }
        protected override bool Test(Element e) => e.Category != null && e.Category.Id == _category;
    }

    public class ElementClassFilter : ElementQuickFilter
    {
        private readonly Type _type;
        public ElementClassFilter(Type type) { _type = type; }
        public ElementClassFilter(Type type, bool inverted) : this(type) { Inverted = inverted; }
        protected override bool Test(Element e) => _type.IsInstanceOfType(e);
    }

    public class ElementIsElementTypeFilter : ElementQuickFilter
    {
        public ElementIsElementTypeFilter() { }
        public ElementIsElementTypeFilter(bool inverted) { Inverted = inverted; }
        protected override bool Test(Element e) => e is ElementType;
    }

    public class ExtensibleStorageFilter : ElementQuickFilter
    {
        private readonly Guid _schemaGuid;
        public ExtensibleStorageFilter(Guid schemaGuid) { _schemaGuid = schemaGuid; }
        protected override bool Test(Element e) => e._entities.ContainsKey(_schemaGuid);
    }

    public abstract class ElementLogicalFilter : ElementFilter
    {
        protected readonly List<ElementFilter> Filters;
        protected ElementLogicalFilter(IEnumerable<ElementFilter> filters) { Filters = filters.ToList(); }
    }

    public class LogicalOrFilter : ElementLogicalFilter
    {
        public LogicalOrFilter(IList<ElementFilter> filters) : base(filters) { }
        public LogicalOrFilter(ElementFilter filter1, ElementFilter filter2) : base(new[] { filter1, filter2 }) { }
        protected override bool Test(Element e) => Filters.Any(f => f.PassesFilter(e));
    }

    public class LogicalAndFilter : ElementLogicalFilter
    {
        public LogicalAndFilter(IList<ElementFilter> filters) : base(filters) { }
        public LogicalAndFilter(ElementFilter filter1, ElementFilter filter2) : base(new[] { filter1, filter2 }) { }
        protected override bool Test(Element e) => Filters.All(f => f.PassesFilter(e));
    }

    /// <summary>Project parameter bindings: definition to instance/type binding.</summary>
    public class BindingMap : IEnumerable
    {
        private readonly List<KeyValuePair<Definition, Binding>> _items = new List<KeyValuePair<Definition, Binding>>();
        public int Size => _items.Count;
        public bool Insert(Definition key, Binding item)
        {
            if (Contains(key)) return false;
            _items.Add(new KeyValuePair<Definition, Binding>(key, item));
            return true;
        }
        public bool Contains(Definition key) => _items.Any(i => i.Key.Name == key.Name);
        public Binding get_Item(Definition key) => _items.FirstOrDefault(i => i.Key.Name == key.Name).Value;
        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(_items);
        public IEnumerator GetEnumerator() => _items.Select(i => i.Value).GetEnumerator();
    }

    public class DefinitionBindingMapIterator
    {
        private readonly List<KeyValuePair<Definition, Binding>> _items;
        private int _pos = -1;
        internal DefinitionBindingMapIterator(List<KeyValuePair<Definition, Binding>> items) { _items = items; }
        public void Reset() => _pos = -1;
        public bool MoveNext() => ++_pos < _items.Count;
        public Definition Key => _items[_pos].Key;
        public object Current => _items[_pos].Value;
    }

    public abstract class Binding { }

    public abstract class ElementBinding : Binding
    {
        protected ElementBinding(CategorySet categories) { Categories = categories; }
        public CategorySet Categories { get; set; }
    }

    public class InstanceBinding : ElementBinding
    {
        public InstanceBinding(CategorySet categories) : base(categories) { }
    }

    public class TypeBinding : ElementBinding
    {
        public TypeBinding(CategorySet categories) : base(categories) { }
    }
}
