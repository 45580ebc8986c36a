// Stand-in for the Revit API (Autodesk.Revit.UI, .UI.Events, .UI.Selection, .Attributes): the
// add-in interfaces, the UI application and documents, ribbon objects that record what is
// added, dockable panes, selection and task dialogs (written to the console).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual, ReadOnly }
    public enum RegenerationOption { Manual }
    public enum JournalingMode { UsingCommandData, NoCommandData }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }
        public RegenerationOption Option { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class JournalingAttribute : Attribute
    {
        public JournalingAttribute(JournalingMode mode) { Mode = mode; }
        public JournalingMode Mode { get; }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalCommandAvailability
    {
        bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; }
        public View View => Application.ActiveUIDocument?.ActiveView;
    }

    /// <summary>State shared by the UIControlledApplication and UIApplication of one session.</summary>
    internal class UISession
    {
        private static readonly Dictionary<Application, UISession> _sessions = new Dictionary<Application, UISession>();
        internal static UISession For(Application app)
        {
            lock (_sessions)
            {
                if (!_sessions.TryGetValue(app, out var s)) _sessions[app] = s = new UISession(app);
                return s;
            }
        }
        internal static UISession Current { get; private set; }

        private UISession(Application app) { Application = app; Current = this; }
        internal readonly Application Application;
        internal readonly List<string> Tabs = new List<string>();
        internal readonly List<RibbonPanel> Panels = new List<RibbonPanel>();
        internal readonly Dictionary<Guid, DockablePane> Panes = new Dictionary<Guid, DockablePane>();
        internal readonly List<IExternalApplication> LoadedApplications = new List<IExternalApplication>();
        internal UIDocument ActiveUIDocument;
        internal EventHandler<ViewActivatedEventArgs> ViewActivated;
        internal EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing;
        internal EventHandler<IdlingEventArgs> Idling;
    }

    public class UIControlledApplication
    {
        private readonly UISession _s;
        public UIControlledApplication(Application application) { _s = UISession.For(application); }

        public ControlledApplication ControlledApplication => _s.Application;
        public IList<IExternalApplication> LoadedApplications => _s.LoadedApplications;

        public void CreateRibbonTab(string tabName)
        {
            if (_s.Tabs.Contains(tabName)) throw new Exceptions.ArgumentException("A tab named " + tabName + " already exists.");
            _s.Tabs.Add(tabName);
        }

        public RibbonPanel CreateRibbonPanel(string panelName) => CreateRibbonPanel("Add-Ins", panelName);
        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            if (tabName != "Add-Ins" && !_s.Tabs.Contains(tabName)) throw new Exceptions.ArgumentException("No tab named " + tabName + ".");
            if (_s.Panels.Any(p => p.Tab == tabName && p.Name == panelName)) throw new Exceptions.ArgumentException("The panel " + panelName + " already exists.");
            var panel = new RibbonPanel(tabName, panelName);
            _s.Panels.Add(panel);
            return panel;
        }
        /// <summary>Every panel added by the add-ins of this session, in order.</summary>
        public IList<RibbonPanel> AllRibbonPanels => _s.Panels.ToList();

        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            if (_s.Panes.ContainsKey(id.Guid)) throw new Exceptions.ArgumentException("The pane is already registered.");
            var data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            _s.Panes[id.Guid] = new DockablePane(id, title, data);
        }
        public DockablePane GetDockablePane(DockablePaneId id)
            => _s.Panes.TryGetValue(id.Guid, out var p) ? p : throw new Exceptions.InvalidObjectException("The pane " + id.Guid + " is not registered.");

        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add => _s.ViewActivated += value; remove => _s.ViewActivated -= value; }
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing { add => _s.DialogBoxShowing += value; remove => _s.DialogBoxShowing -= value; }
        public event EventHandler<IdlingEventArgs> Idling { add => _s.Idling += value; remove => _s.Idling -= value; }
    }

    public class UIApplication
    {
        private readonly UISession _s;
        public UIApplication(Application revitApp) { _s = UISession.For(revitApp); }

        public Application Application => _s.Application;
        public UIDocument ActiveUIDocument => _s.ActiveUIDocument;
        /// <summary>
        /// Both extents are fixed rectangles here, whatever the screen size, whereas Revit reports
        /// the actual main window and drawing area.
        /// </summary>
        public Rectangle MainWindowExtents { get; } = new Rectangle(0, 0, 1600, 900);
        public Rectangle DrawingAreaExtents { get; } = new Rectangle(100, 150, 1500, 850);
        public IList<IExternalApplication> LoadedApplications => _s.LoadedApplications;

        /// <summary>Makes the document the active one (as opening it in the UI does) and raises ViewActivated.</summary>
        public UIDocument OpenAndActivateDocument(string fileName)
        {
            var doc = Application.OpenDocumentFile(fileName);
            var ui = new UIDocument(doc);
            Activate(ui);
            return ui;
        }

        internal void Activate(UIDocument ui)
        {
            var previous = _s.ActiveUIDocument?.Document.ActiveView;
            _s.ActiveUIDocument = ui;
            if (ui.Document.ActiveView == null)
                ui.Document.ActiveView = new FilteredElementCollector(ui.Document).OfClass(typeof(View)).Cast<View>().FirstOrDefault(v => !v.IsTemplate);
            RaiseViewActivated(ui.Document, previous, ui.Document.ActiveView);
        }

        internal void RaiseViewActivated(Document doc, View previous, View current)
            => _s.ViewActivated?.Invoke(this, new ViewActivatedEventArgs(doc, previous, current));
        internal static void RaiseDialog(DialogBoxShowingEventArgs e)
        {
            var s = UISession.Current;
            s?.DialogBoxShowing?.Invoke(new UIApplication(s.Application), e);
        }
        /// <summary>
        /// Idling fires only when a host calls this method, whereas Revit raises the event by
        /// itself whenever it is idle.
        /// </summary>
        public void RaiseIdling() => _s.Idling?.Invoke(this, new IdlingEventArgs());

        /// <summary>Closes the active document (host use): raises DocumentClosing.</summary>
        public void CloseActiveDocument()
        {
            var ui = _s.ActiveUIDocument;
            if (ui == null) return;
            ui.Document.Close(false);
            _s.ActiveUIDocument = null;
        }

        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add => _s.ViewActivated += value; remove => _s.ViewActivated -= value; }
        public event EventHandler<DialogBoxShowingEventArgs> DialogBoxShowing { add => _s.DialogBoxShowing += value; remove => _s.DialogBoxShowing -= value; }
        public event EventHandler<IdlingEventArgs> Idling { add => _s.Idling += value; remove => _s.Idling -= value; }
    }

    public class UIDocument
    {
        public UIDocument(Document document) { Document = document; Selection = new Selection.Selection(document); }
        public Document Document { get; }
        public Selection.Selection Selection { get; }
        public UIApplication Application => new UIApplication(Document.Application);
        public View ActiveView
        {
            get => Document.ActiveView;
            set
            {
                var previous = Document.ActiveView;
                Document.ActiveView = value;
                Application.RaiseViewActivated(Document, previous, value);
            }
        }
        public View ActiveGraphicalView => Document.ActiveView != null && Document.ActiveView.ViewType != ViewType.Schedule ? Document.ActiveView : null;

        public void ShowElements(ElementId elementId) => ShowElements(new List<ElementId> { elementId });
        /// <summary>
        /// Revit zooms the view to the given elements, but this stub only prints the ids and makes
        /// them the current selection, so the next PickObject or PickObjects returns them.
        /// </summary>
        public void ShowElements(ICollection<ElementId> elementIds)
        {
            Console.WriteLine("[Revit] Showing elements: " + string.Join(", ", elementIds));
            Selection.SetElementIds(elementIds);
        }

        /// <summary>
        /// This gives at most one view, the active one, and an empty list when no view is active,
        /// whereas Revit returns every open view window.
        /// </summary>
        public IList<UIView> GetOpenUIViews()
            => ActiveView == null ? new List<UIView>() : new List<UIView> { new UIView(ActiveView) };
    }

    public class UIView
    {
        private readonly View _view;
        internal UIView(View view) { _view = view; }
        public ElementId ViewId => _view.Id;
        /// <summary>
        /// The rectangle is fixed and ignores the view, whereas Revit gives the view window's
        /// actual position on screen.
        /// </summary>
        public Rectangle GetWindowRectangle() => new Rectangle(100, 150, 1500, 850);

        /// <summary>The corners of the extents of what the view shows (lower-left, upper-right).</summary>
        public IList<XYZ> GetZoomCorners()
        {
            var boxes = new FilteredElementCollector(_view.Document, _view.Id).Select(e => e.get_BoundingBox(null)).Where(b => b != null).ToList();
            // With no element bounding boxes in the view, a fixed 100 by 100 square at the origin
            // is returned instead of the view's actual zoom.
            if (boxes.Count == 0) return new List<XYZ> { new XYZ(0, 0, 0), new XYZ(100, 100, 0) };
            return new List<XYZ>
            {
                new XYZ(boxes.Min(b => b.Min.X), boxes.Min(b => b.Min.Y), boxes.Min(b => b.Min.Z)),
                new XYZ(boxes.Max(b => b.Max.X), boxes.Max(b => b.Max.Y), boxes.Max(b => b.Max.Z)),
            };
        }
    }

    // ---- ribbon ---------------------------------------------------------------------------

    public enum RibbonItemType { PushButton, PulldownButton, SplitButton, ToggleButton, RadioButtonGroup, ComboBox, TextBox, Stacked }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name, string text) { Name = name; Text = text; }
        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name, text) { }
        /// <summary>The 16 px image (a WPF ImageSource in the real host; any object here).</summary>
        public object Image { get; set; }
        public object LargeImage { get; set; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        { AssemblyName = assemblyName; ClassName = className; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
    }

    public abstract class RibbonItem
    {
        internal RibbonItem(RibbonItemData data, RibbonItemType type)
        {
            Name = data.Name; ItemText = data.Text; ToolTip = data.ToolTip; LongDescription = data.LongDescription; ItemType = type;
        }
        public string Name { get; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public RibbonItemType ItemType { get; }
    }

    public class RibbonButton : RibbonItem
    {
        internal RibbonButton(ButtonData data, RibbonItemType type) : base(data, type) { Image = data.Image; LargeImage = data.LargeImage; }
        public object Image { get; set; }
        public object LargeImage { get; set; }
    }

    public class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData data) : base(data, RibbonItemType.PushButton)
        { AssemblyName = data.AssemblyName; ClassName = data.ClassName; AvailabilityClassName = data.AvailabilityClassName; }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButton : RibbonButton
    {
        // keyed by button name; read by add-ins through reflection under this field name
        private readonly Dictionary<string, PushButton> m_ItemsNameDictionary = new Dictionary<string, PushButton>();
        internal PulldownButton(PulldownButtonData data) : base(data, RibbonItemType.PulldownButton) { }

        public PushButton AddPushButton(PushButtonData buttonData)
        {
            if (m_ItemsNameDictionary.ContainsKey(buttonData.Name)) throw new Exceptions.ArgumentException("A button named " + buttonData.Name + " already exists.");
            var b = new PushButton(buttonData);
            m_ItemsNameDictionary[buttonData.Name] = b;
            return b;
        }
        /// <summary>
        /// Nothing is recorded, so the separator does not appear in GetItems, whereas Revit draws a
        /// separator line in the pulldown.
        /// </summary>
        public void AddSeparator() { }
        public IList<PushButton> GetItems() => m_ItemsNameDictionary.Values.ToList();
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> _items = new List<RibbonItem>();
        internal RibbonPanel(string tab, string name) { Tab = tab; Name = name; Title = name; }
        internal string Tab { get; }
        public string Name { get; }
        public string Title { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Only push and pulldown button data are accepted and anything else throws, whereas Revit
        /// also adds split buttons, toggle buttons, radio groups, combo boxes and text boxes.
        /// </summary>
        public RibbonItem AddItem(RibbonItemData itemData)
        {
            if (AllItems().Any(i => i.Name == itemData.Name)) throw new Exceptions.ArgumentException("An item named " + itemData.Name + " already exists.");
            RibbonItem item;
            if (itemData is PushButtonData pb) item = new PushButton(pb);
            else if (itemData is PulldownButtonData pd) item = new PulldownButton(pd);
            else throw new Exceptions.ArgumentException("Unsupported ribbon item.");
            _items.Add(item);
            return item;
        }

        /// <summary>
        /// The items are added one after another as separate top-level items, each going through
        /// AddItem's name check, rather than stacked vertically as one group as Revit does.
        /// </summary>
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2) => new List<RibbonItem> { AddItem(item1), AddItem(item2) };
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3)
            => new List<RibbonItem> { AddItem(item1), AddItem(item2), AddItem(item3) };
        /// <summary>
        /// Nothing is recorded and no separator line is drawn as in Revit, so GetItems shows only
        /// the buttons.
        /// </summary>
        public void AddSeparator() { }
        public IList<RibbonItem> GetItems() => _items.ToList();

        /// <summary>Top-level items and the buttons inside pulldowns.</summary>
        internal IEnumerable<RibbonItem> AllItems()
            => _items.Concat(_items.OfType<PulldownButton>().SelectMany(p => p.GetItems()));
    }

    // ---- dockable panes ----------------------------------------------------------------------

    public class DockablePaneId
    {
        public DockablePaneId(Guid value) { Guid = value; }
        public Guid Guid { get; }
        public override bool Equals(object obj) => obj is DockablePaneId d && d.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    public enum DockPosition { Floating, Left, Right, Top, Bottom, Tabbed }

    public class DockablePaneState
    {
        public DockPosition DockPosition { get; set; } = DockPosition.Right;
    }

    public class DockablePaneProviderData
    {
        /// <summary>The pane's content (a WPF FrameworkElement in the real host).</summary>
        public object FrameworkElement { get; set; }
        public DockablePaneState InitialState { get; set; } = new DockablePaneState();
        public bool VisibleByDefault { get; set; } = true;
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public class DockablePane
    {
        internal DockablePane(DockablePaneId id, string title, DockablePaneProviderData data) { Id = id; Title = title; Data = data; _shown = data.VisibleByDefault; }
        private bool _shown;
        public DockablePaneId Id { get; }
        internal string Title { get; }
        internal DockablePaneProviderData Data { get; }
        /// <summary>
        /// Show and Hide only set a private flag; no window appears or disappears as it does in
        /// Revit.
        /// </summary>
        public void Show() => _shown = true;
        public void Hide() => _shown = false;
        public static bool PaneIsRegistered(DockablePaneId id) => UISession.Current != null && UISession.Current.Panes.ContainsKey(id.Guid);
    }

    // ---- task dialogs -------------------------------------------------------------------------

    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }
    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }
    public enum TaskDialogIcon { TaskDialogIconNone, TaskDialogIconWarning, TaskDialogIconError, TaskDialogIconInformation, TaskDialogIconShield }

    /// <summary>
    /// Prints the dialog to the console and answers with the next queued answer
    /// (<see cref="QueueAnswer"/>), else Ok, Yes or Close, whichever the dialog offers first.
    /// </summary>
    public class TaskDialog
    {
        private static readonly Queue<TaskDialogResult> _answers = new Queue<TaskDialogResult>();

        public TaskDialog(string title) { Title = title; }
        public string Title { get; set; }
        public bool TitleAutoPrefix { get; set; } = true;
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string ExpandedContent { get; set; }
        public TaskDialogIcon MainIcon { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; } = TaskDialogCommonButtons.Close;

        /// <summary>Lets a host script answer the next dialog.</summary>
        public static void QueueAnswer(TaskDialogResult result) { lock (_answers) _answers.Enqueue(result); }

        public TaskDialogResult Show()
        {
            Console.WriteLine("[TaskDialog] " + Title + ": " + string.Join(" | ", new[] { MainInstruction, MainContent, ExpandedContent }.Where(s => !string.IsNullOrEmpty(s))));
            var e = new TaskDialogShowingEventArgs("TaskDialog_" + (Title ?? "").Replace(" ", "_"), MainContent ?? MainInstruction ?? "");
            UIApplication.RaiseDialog(e);
            lock (_answers) if (_answers.Count > 0) return _answers.Dequeue();
            if (CommonButtons.HasFlag(TaskDialogCommonButtons.Ok)) return TaskDialogResult.Ok;
            if (CommonButtons.HasFlag(TaskDialogCommonButtons.Yes)) return TaskDialogResult.Yes;
            return TaskDialogResult.Close;
        }

        public static TaskDialogResult Show(string title, string mainInstruction)
            => new TaskDialog(title) { MainInstruction = mainInstruction }.Show();
        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
            => new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatedEventArgs : EventArgs
    {
        internal ViewActivatedEventArgs(Document doc, View previous, View current) { Document = doc; PreviousActiveView = previous; CurrentActiveView = current; }
        public Document Document { get; }
        public View PreviousActiveView { get; }
        public View CurrentActiveView { get; }
        public Autodesk.Revit.DB.Events.RevitAPIEventStatus Status => Autodesk.Revit.DB.Events.RevitAPIEventStatus.Succeeded;
    }

    public class DialogBoxShowingEventArgs : EventArgs
    {
        internal DialogBoxShowingEventArgs(string dialogId) { DialogId = dialogId; }
        public string DialogId { get; }
    }

    public class TaskDialogShowingEventArgs : DialogBoxShowingEventArgs
    {
        internal TaskDialogShowingEventArgs(string dialogId, string message) : base(dialogId) { Message = message; }
        public string Message { get; }
    }

    public class MessageBoxShowingEventArgs : DialogBoxShowingEventArgs
    {
        public MessageBoxShowingEventArgs(string message, int dialogType) : base("") { Message = message; DialogType = dialogType; }
        public string Message { get; }
        public int DialogType { get; }
    }

    public class IdlingEventArgs : EventArgs
    {
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement, Subelement }

    [Flags]
    public enum ObjectSnapTypes { None = 0, Endpoints = 1, Midpoints = 2, Nearest = 4, WorkPlaneGrid = 8, Intersections = 16, Centers = 32 }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    /// <summary>
    /// The current selection. Picks take the current selection (elements) or the queued points
    /// (<see cref="QueuePoint"/>); with nothing to give, they end as a user's Escape does.
    /// </summary>
    public class Selection
    {
        private readonly Document _doc;
        private List<ElementId> _ids = new List<ElementId>();
        private static readonly Queue<XYZ> _points = new Queue<XYZ>();
        internal Selection(Document doc) { _doc = doc; }

        public ICollection<ElementId> GetElementIds() => _ids.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) => _ids = elementIds.ToList();
        public static void QueuePoint(XYZ point) { lock (_points) _points.Enqueue(point); }

        public IList<Reference> PickObjects(ObjectType objectType) => PickObjects(objectType, null, "");
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter) => PickObjects(objectType, selectionFilter, "");
        /// <summary>
        /// The objectType and statusPrompt arguments are ignored and no user interaction takes
        /// place: every reference is built from a selected element, and only the filter's
        /// AllowElement is asked. Revit instead lets the user pick the kind of object that
        /// objectType names and shows the prompt in the status bar.
        /// </summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            var picked = _ids.Select(_doc.GetElement).Where(e => e != null && (selectionFilter == null || selectionFilter.AllowElement(e)))
                             .Select(e => new Reference(e)).ToList();
            if (picked.Count == 0) throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return picked;
        }

        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter = null, string statusPrompt = "")
            => PickObjects(objectType, selectionFilter, statusPrompt).First();

        public XYZ PickPoint() => PickPoint(ObjectSnapTypes.None, "");
        public XYZ PickPoint(ObjectSnapTypes snapSettings) => PickPoint(snapSettings, "");
        /// <summary>
        /// The snap settings and prompt are ignored; the next queued point is returned exactly as
        /// it was queued, with no snapping applied as Revit would.
        /// </summary>
        public XYZ PickPoint(ObjectSnapTypes snapSettings, string statusPrompt)
        {
            lock (_points)
            {
                if (_points.Count == 0) throw new Exceptions.OperationCanceledException("The user aborted the pick operation.");
                return _points.Dequeue();
            }
        }
    }
}
