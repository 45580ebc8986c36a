// The host's part of the Revit stand-in: a console program that plays Revit for an add-in. It reads
// an .addin manifest, loads the add-in, calls OnStartup, opens a model in the stand-in's JSON
// format, and then runs the commands it reads from standard input (so it can be scripted).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RevitHost
{
    public static class Program
    {
        private const string Help = @"Commands (one a line):
  buttons                      list the ribbon panels and their buttons
  click <button>               run the command of a button (by its name or its text)
  command <FullClassName>      run an external command by class name (as external tools do)
  open <model.json>            open a model and make it active (DocumentOpening/Opened)
  save                         save the active model (DocumentSaving/Saved)
  sync [comment]               synchronize the active model with central (Synchronizing/Synchronized)
  close                        close the active model (DocumentClosing)
  view <id|name>               activate a view (ViewActivated)
  elements [class]             list the active model's elements
  select <id> [<id> ...]       set the selection
  point <x> <y> [<z>]          queue a point for the next point pick
  answer <Ok|Cancel|Yes|No|Close>  queue the answer to the next task dialog
  idle                         raise Idling
  journal [n]                  print the last n journal lines (default 20)
  quit                         call OnShutdown and exit (also at end of input)";

        private class ManifestEntry
        {
            public string Type, Assembly, FullClassName, Name, Text;
        }

        public static int Main(string[] args)
        {
            if (args.Length < 1 || args[0] == "-h" || args[0] == "--help")
            {
                Console.WriteLine("Usage: RevitHost <manifest.addin> [model.json]  (commands from standard input; 'help' lists them)");
                return args.Length < 1 ? 2 : 0;
            }

            // Mono's HttpWebRequest resumes on the caller's SynchronizationContext: a SOAP call made from a
            // form that a command shows (whose modal loop installs the WinForms context) waits on its own
            // thread and hangs. The add-in's forms run here without that context.
            AppDomain.CurrentDomain.AssemblyLoad += (s, e) => { if (e.LoadedAssembly.GetName().Name == "System.Windows.Forms") NoFormsContext(); };
            var entries = ReadManifest(args[0]);
            var app = new Application();
            var journal = Environment.GetEnvironmentVariable("REVIT_JOURNAL");
            if (!string.IsNullOrEmpty(journal)) app.RecordingJournalFilename = journal;
            var uiControlled = new UIControlledApplication(app);
            var uiApp = new UIApplication(app);
            var started = new List<IExternalApplication>();

            foreach (var e in entries.Where(e => e.Type == "Application"))
            {
                try
                {
                    var addin = (IExternalApplication)Activator.CreateInstance(LoadType(e.Assembly, e.FullClassName));
                    var result = addin.OnStartup(uiControlled);
                    Console.WriteLine("OnStartup " + e.FullClassName + ": " + result);
                    if (result == Result.Succeeded)
                    {
                        started.Add(addin);
                        uiControlled.LoadedApplications.Add(addin);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("OnStartup " + e.FullClassName + " failed: " + Describe(ex));
                }
            }
            app.RaiseApplicationInitialized();

            if (args.Length > 1) Try(() => Open(uiApp, args[1]));

            string line;
            while ((line = NextLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                var space = line.IndexOf(' ');
                var verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
                var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                if (verb == "quit" || verb == "exit") break;
                Console.WriteLine("> " + line);
                Try(() => Run(verb, rest, app, uiApp, uiControlled, entries));
            }

            for (int i = started.Count - 1; i >= 0; i--)
            {
                try { Console.WriteLine("OnShutdown " + started[i].GetType().FullName + ": " + started[i].OnShutdown(uiControlled)); }
                catch (Exception ex) { Console.WriteLine("OnShutdown " + started[i].GetType().FullName + " failed: " + Describe(ex)); }
            }
            return 0;
        }

        private static readonly System.Collections.Concurrent.BlockingCollection<string> Input = StartReading();

        private static System.Collections.Concurrent.BlockingCollection<string> StartReading()
        {
            var input = new System.Collections.Concurrent.BlockingCollection<string>();
            new System.Threading.Thread(() =>
            {
                string l;
                while ((l = Console.ReadLine()) != null) input.Add(l);
                input.CompleteAdding();
            }) { IsBackground = true }.Start();
            return input;
        }

        /// <summary>
        /// The next command line; while waiting for it, windows that the add-in left open (modeless
        /// forms) keep being drawn and answered, as in Revit's own message loop.
        /// </summary>
        private static string NextLine()
        {
            while (true)
            {
                if (Input.TryTake(out var line, 20)) return line;
                if (Input.IsCompleted) return null;
                if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "System.Windows.Forms")) PumpWindows();
            }
        }

        private static void NoFormsContext()
        {
            try { System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false; }
            catch (TypeInitializationException) { } // no display: the add-in shows no forms
        }

        private static void PumpWindows()
        {
            if (System.Windows.Forms.Application.OpenForms.Count > 0) System.Windows.Forms.Application.DoEvents();
        }

        private static void Run(string verb, string rest, Application app, UIApplication uiApp, UIControlledApplication uiControlled, List<ManifestEntry> entries)
        {
            var doc = uiApp.ActiveUIDocument?.Document;
            switch (verb)
            {
                case "help": Console.WriteLine(Help); break;
                case "buttons": ListButtons(uiControlled); break;
                case "click": Click(uiApp, uiControlled, rest); break;
                case "command":
                    var entry = entries.FirstOrDefault(e => e.Type == "Command" && (e.FullClassName == rest || e.Name == rest || e.Text == rest));
                    Execute(uiApp, entry != null ? LoadType(entry.Assembly, entry.FullClassName) : FindType(rest));
                    break;
                case "open": Open(uiApp, rest); break;
                case "save": Need(doc).Save(); Console.WriteLine("Saved " + doc.Title); break;
                case "sync": Need(doc).SynchronizeWithCentral(rest); Console.WriteLine("Synchronized " + doc.Title); break;
                case "close": Need(doc); uiApp.CloseActiveDocument(); Console.WriteLine("Closed " + doc.Title); break;
                case "view":
                    var views = new FilteredElementCollector(Need(doc)).OfClass(typeof(View)).Cast<View>();
                    var view = views.FirstOrDefault(v => v.Id.ToString() == rest) ?? views.FirstOrDefault(v => v.Name == rest)
                               ?? throw new ArgumentException("No view " + rest);
                    uiApp.ActiveUIDocument.ActiveView = view;
                    Console.WriteLine("Active view: " + view.Name);
                    break;
                case "elements":
                    foreach (var e in new FilteredElementCollector(Need(doc)).Where(e => rest.Length == 0 || e.GetType().Name == rest))
                        Console.WriteLine($"{e.Id}\t{e.GetType().Name}\t{e.Category?.Name}\t{e.Name}");
                    break;
                case "select":
                    var ids = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => new ElementId(long.Parse(s))).ToList();
                    uiApp.ActiveUIDocument.Selection.SetElementIds(ids);
                    Console.WriteLine("Selected " + ids.Count + " element(s)");
                    break;
                case "point":
                    var c = rest.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToList();
                    Selection.QueuePoint(new XYZ(c[0], c[1], c.Count > 2 ? c[2] : 0));
                    break;
                case "answer": TaskDialog.QueueAnswer((TaskDialogResult)Enum.Parse(typeof(TaskDialogResult), rest, true)); break;
                case "idle": uiApp.RaiseIdling(); break;
                case "journal":
                    int n = rest.Length > 0 ? int.Parse(rest) : 20;
                    lock (app.Journal) foreach (var l in app.Journal.Skip(Math.Max(0, app.Journal.Count - n))) Console.WriteLine(l);
                    break;
                default: Console.WriteLine("Unknown command '" + verb + "'. Type 'help'."); break;
            }
        }

        private static Document Need(Document doc) => doc ?? throw new InvalidOperationException("No model is open.");

        private static void Open(UIApplication uiApp, string path)
        {
            var ui = uiApp.OpenAndActivateDocument(Path.GetFullPath(path));
            Console.WriteLine("Opened " + ui.Document.Title + " (" + new FilteredElementCollector(ui.Document).GetElementCount() + " elements), active view: " + ui.ActiveView?.Name);
        }

        private static void ListButtons(UIControlledApplication uiControlled)
        {
            foreach (var panel in uiControlled.AllRibbonPanels)
            {
                Console.WriteLine("[" + panel.Name + "]" + (panel.Visible ? "" : " (hidden)"));
                foreach (var item in panel.GetItems())
                {
                    Console.WriteLine("  " + Describe(item));
                    if (item is PulldownButton pd)
                        foreach (var b in pd.GetItems()) Console.WriteLine("    " + Describe(b));
                }
            }
        }

        private static string Describe(RibbonItem item)
            => item.Name + " \"" + (item.ItemText ?? "").Replace(Environment.NewLine, " ").Replace("\n", " ") + "\""
               + (item is PushButton pb ? " -> " + pb.ClassName : item is PulldownButton ? " (pulldown)" : "")
               + (item.Enabled ? "" : " (disabled)");

        private static void Click(UIApplication uiApp, UIControlledApplication uiControlled, string which)
        {
            string Norm(string s) => string.Join(" ", (s ?? "").Split(new[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries));
            var buttons = uiControlled.AllRibbonPanels.Where(p => p.Visible)
                .SelectMany(p => p.GetItems().Concat(p.GetItems().OfType<PulldownButton>().SelectMany(d => d.GetItems())))
                .OfType<PushButton>().ToList();
            var button = buttons.FirstOrDefault(b => b.Name == which) ?? buttons.FirstOrDefault(b => Norm(b.ItemText).Equals(Norm(which), StringComparison.OrdinalIgnoreCase))
                         ?? throw new ArgumentException("No visible button '" + which + "'. Type 'buttons'.");
            if (!button.Enabled) throw new InvalidOperationException("The button is disabled.");
            Autodesk.Windows.ComponentManager.RaiseUIElementActivated(button);
            // Availability is checked only when the button is clicked, with the categories of the
            // current selection, whereas Revit checks it beforehand and disables a button whose
            // command is unavailable.
            if (!string.IsNullOrEmpty(button.AvailabilityClassName))
            {
                var availability = (IExternalCommandAvailability)Activator.CreateInstance(LoadType(button.AssemblyName, button.AvailabilityClassName));
                if (!availability.IsCommandAvailable(uiApp, SelectedCategories(uiApp)))
                {
                    Console.WriteLine("Command not available: " + button.ClassName);
                    return;
                }
            }
            Execute(uiApp, LoadType(button.AssemblyName, button.ClassName));
        }

        private static CategorySet SelectedCategories(UIApplication uiApp)
        {
            var set = new CategorySet();
            var ui = uiApp.ActiveUIDocument;
            if (ui == null) return set;
            foreach (var id in ui.Selection.GetElementIds())
            {
                var c = ui.Document.GetElement(id)?.Category;
                if (c != null) set.Insert(c);
            }
            return set;
        }

        private static void Execute(UIApplication uiApp, Type commandType)
        {
            var command = (IExternalCommand)Activator.CreateInstance(commandType);
            string message = "";
            var elements = new ElementSet();
            try
            {
                var result = command.Execute(new ExternalCommandData(uiApp), ref message, elements);
                // The result is only printed: unlike Revit, a Failed result shows no dialog with
                // the message and highlights none of the returned elements, and neither Failed nor
                // Cancelled undoes changes the command committed.
                Console.WriteLine(commandType.FullName + ": " + result + (string.IsNullOrEmpty(message) ? "" : " (" + message + ")"));
            }
            finally
            {
                // As Revit does, a transaction that the command left open is rolled back.
                foreach (var d in uiApp.Application.Documents)
                {
                    var name = d.RollBackOpenTransaction();
                    if (name != null) Console.WriteLine("Rolled back the open transaction \"" + name + "\" in " + d.Title);
                }
            }
        }

        private static List<ManifestEntry> ReadManifest(string path)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            var xml = XDocument.Load(path);
            // An entry without a Type attribute is taken as an Application, and AddInId and
            // VendorId are never read, whereas Revit rejects an entry that lacks any of them.
            return xml.Descendants("AddIn").Select(a => new ManifestEntry
            {
                Type = (string)a.Attribute("Type") ?? "Application",
                Assembly = ResolveAssembly(dir, (string)a.Element("Assembly")),
                FullClassName = ((string)a.Element("FullClassName"))?.Trim(),
                Name = ((string)a.Element("Name"))?.Trim(),
                Text = ((string)a.Element("Text"))?.Trim(),
            }).ToList();
        }

        private static string ResolveAssembly(string dir, string assembly)
        {
            assembly = (assembly ?? "").Trim().Replace('\\', Path.DirectorySeparatorChar);
            return Path.IsPathRooted(assembly) ? assembly : Path.Combine(dir, assembly);
        }

        private static readonly Dictionary<string, Assembly> _loaded = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);

        private static Type LoadType(string assemblyPath, string className)
        {
            if (!_loaded.TryGetValue(assemblyPath, out var asm)) _loaded[assemblyPath] = asm = Assembly.LoadFrom(assemblyPath);
            return asm.GetType(className, true);
        }

        private static Type FindType(string className)
            => _loaded.Values.Concat(AppDomain.CurrentDomain.GetAssemblies()).Distinct()
                   .Select(a => a.GetType(className, false)).FirstOrDefault(t => t != null)
               ?? throw new ArgumentException("No loaded class " + className + ".");

        private static void Try(Action a)
        {
            try { a(); }
            catch (Exception ex) { Console.WriteLine("Error: " + Describe(ex)); }
        }

        private static string Describe(Exception ex)
        {
            if (ex is TargetInvocationException tie && tie.InnerException != null) ex = tie.InnerException;
            return ex.GetType().Name + ": " + ex.Message;
        }
    }
}
