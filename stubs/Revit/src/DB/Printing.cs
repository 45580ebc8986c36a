// Stand-in for the Revit API (Autodesk.Revit.DB): printing and export. Printing writes a small,
// valid one-page PDF per view or sheet (all pages in one file when combined); the Navisworks
// exporter writes a plain .nwc listing (see Document.Export).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Autodesk.Revit.DB
{
    public enum PrintRange { Current, Visible, Select }
    public enum ZoomType { FitToPage, Zoom }
    public enum ColorDepthType { BlackLine, GrayScale, Color }
    public enum PageOrientationType { Portrait, Landscape, Auto }
    public enum ExportPaperFormat { Default, Letter, Legal, Tabloid, ISO_A4, ISO_A3, ISO_A2, ISO_A1, ISO_A0, ARCH_C, ARCH_D, ARCH_E }

    public class ViewSet : IEnumerable<View>
    {
        private readonly List<View> _views = new List<View>();
        public bool Insert(View view) { if (_views.Contains(view)) return false; _views.Add(view); return true; }
        public bool Erase(View view) => _views.Remove(view);
        public bool Contains(View view) => _views.Contains(view);
        public void Clear() => _views.Clear();
        public int Size => _views.Count;
        public bool IsEmpty => _views.Count == 0;
        public IEnumerator<View> GetEnumerator() => _views.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IViewSheetSet
    {
        ViewSet Views { get; set; }
    }

    /// <summary>A named, saved set of views and sheets.</summary>
    public class ViewSheetSet : Element, IViewSheetSet
    {
        private ViewSet _views = new ViewSet();
        public ViewSet Views { get => _views; set => _views = Copy(value); }
        internal static ViewSet Copy(ViewSet source)
        {
            var s = new ViewSet();
            if (source != null) foreach (View v in source) s.Insert(v);
            return s;
        }
    }

    public class InSessionViewSheetSet : IViewSheetSet
    {
        private ViewSet _views = new ViewSet();
        public ViewSet Views { get => _views; set => _views = ViewSheetSet.Copy(value); }
    }

    public class ViewSheetSetting : IDisposable
    {
        private readonly Document _doc;
        internal ViewSheetSetting(Document doc) { _doc = doc; CurrentViewSheetSet = InSession; }
        public InSessionViewSheetSet InSession { get; } = new InSessionViewSheetSet();
        public IViewSheetSet CurrentViewSheetSet { get; set; }
        public ViewSet AvailableViews
        {
            get
            {
                var s = new ViewSet();
                foreach (var v in _doc.AllElements.OfType<View>().Where(v => v.CanBePrinted)) s.Insert(v);
                return s;
            }
        }

        /// <summary>Saves the current named set (the in-session set has nothing to save to).</summary>
        public bool Save() => CurrentViewSheetSet is ViewSheetSet;

        /// <summary>Saves the current views as a new named set, which becomes current.</summary>
        public bool SaveAs(string newName)
        {
            if (_doc.AllElements.OfType<ViewSheetSet>().Any(s => s.Name == newName)) return false;
            var set = _doc.AddElement(new ViewSheetSet { Name = newName });
            set.Views = CurrentViewSheetSet.Views;
            CurrentViewSheetSet = set;
            return true;
        }

        public bool Rename(string newName)
        {
            if (!(CurrentViewSheetSet is ViewSheetSet s)) return false;
            s.Name = newName;
            return true;
        }

        public bool Delete()
        {
            if (!(CurrentViewSheetSet is ViewSheetSet s)) return false;
            _doc.Delete(s.Id);
            CurrentViewSheetSet = InSession;
            return true;
        }

        public void Dispose() { }
    }

    public class PaperSize
    {
        internal PaperSize(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>
    /// None of these parameters change what Submit writes: every page comes out letter size,
    /// portrait, in plain text, whereas in Revit zoom, color depth, orientation and paper size
    /// shape the printed sheet.
    /// </summary>
    public class PrintParameters
    {
        public ZoomType ZoomType { get; set; } = ZoomType.FitToPage;
        public int Zoom { get; set; } = 100;
        public ColorDepthType ColorDepth { get; set; } = ColorDepthType.Color;
        public PageOrientationType PageOrientation { get; set; } = PageOrientationType.Landscape;
        public PaperSize PaperSize { get; set; } = new PaperSize("Letter");
    }

    public interface IPrintSetting
    {
        string Name { get; }
        PrintParameters PrintParameters { get; }
    }

    public class PrintSetting : Element, IPrintSetting
    {
        public PrintParameters PrintParameters { get; internal set; } = new PrintParameters();
    }

    public class InSessionPrintSetting : IPrintSetting
    {
        public string Name => "<In-Session>";
        public PrintParameters PrintParameters { get; } = new PrintParameters();
    }

    public class PrintSetup : IDisposable
    {
        private readonly Document _doc;
        internal PrintSetup(Document doc) { _doc = doc; CurrentPrintSetting = InSession; }
        public InSessionPrintSetting InSession { get; } = new InSessionPrintSetting();
        public IPrintSetting CurrentPrintSetting { get; set; }
        public bool Save() => CurrentPrintSetting is PrintSetting;
        public bool SaveAs(string newName)
        {
            var s = _doc.AddElement(new PrintSetting { Name = newName });
            var p = CurrentPrintSetting.PrintParameters;
            s.PrintParameters = new PrintParameters
            {
                ZoomType = p.ZoomType, Zoom = p.Zoom, ColorDepth = p.ColorDepth, PageOrientation = p.PageOrientation,
                PaperSize = p.PaperSize,
            };
            CurrentPrintSetting = s;
            return true;
        }
        public void Dispose() { }
    }

    /// <summary>
    /// Prints views to PDF. Each submitted view raises ViewPrinting, becomes one PDF page, and raises
    /// ViewPrinted. With PrintToFile the output goes to PrintToFileName (one file for a single view or
    /// a combined print; otherwise one file per view beside it, named after the view).
    /// </summary>
    public class PrintManager : IDisposable
    {
        private readonly Document _doc;
        internal PrintManager(Document doc)
        {
            _doc = doc;
            ViewSheetSetting = new ViewSheetSetting(doc);
            PrintSetup = new PrintSetup(doc);
        }

        public string PrinterName { get; private set; } = "PDF";
        public bool PrintToFile { get; set; }
        public string PrintToFileName { get; set; } = "";
        public bool CombinedFile { get; set; } = true;
        public PrintRange PrintRange { get; set; } = PrintRange.Current;
        public ViewSheetSetting ViewSheetSetting { get; }
        public PrintSetup PrintSetup { get; }

        /// <summary>
        /// Where a printer (not printing to file) puts a printed view: (printer name, document, view) to a file
        /// path. Whatever plays the printer driver may set it; by default a printer writes into its own folder
        /// under the user's local application data, named after the printer.
        /// </summary>
        public static Func<string, Document, View, string> PrinterOutputPath { get; set; }

        /// <summary>
        /// Any non-empty name is accepted and becomes PrinterName, with no check that such a
        /// printer exists, unlike Revit, which rejects a printer it cannot find.
        /// </summary>
        public void SelectNewPrintDriver(string printerName)
        {
            if (string.IsNullOrEmpty(printerName)) throw new Exceptions.ArgumentException("No printer name given.");
            PrinterName = printerName;
        }
        /// <summary>
        /// Apply has an empty body in this stub, so settings act as soon as they are set; in Revit,
        /// Apply commits the print manager's pending settings.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Visible is handled like Current and prints the whole active view; in Revit it prints
        /// only the visible portion of the current window.
        /// </summary>
        public bool SubmitPrint() => Submit(PrintRange == PrintRange.Select
            ? ViewSheetSetting.CurrentViewSheetSet.Views.ToList()
            : new List<View> { _doc.ActiveView }.Where(v => v != null).ToList());

        public bool SubmitPrint(View view) => Submit(new List<View> { view });

        /// <summary>
        /// Whatever PrinterName holds, the stub writes PDF files itself (see OutputFor), instead of
        /// handing the job to a Windows printer driver as Revit does.
        /// </summary>
        private bool Submit(List<View> views)
        {
            if (views.Count == 0) return false;
            bool toFile = PrintToFile && !string.IsNullOrEmpty(PrintToFileName);
            bool oneFile = toFile && (CombinedFile || views.Count == 1);
            var pages = new List<string>();
            for (int i = 0; i < views.Count; i++)
            {
                var v = views[i];
                if (_doc.Application != null && _doc.Application.RaiseViewPrinting(_doc, v, i, views.Count)) continue;
                // Each page carries only this title as text, not the view's graphics as Revit
                // prints them; PdfWriter also turns every character outside ASCII into '?'.
                var title = v is ViewSheet s ? s.SheetNumber + " - " + s.Name : v.ViewType + " - " + v.Name;
                if (oneFile) pages.Add(title);
                else PdfWriter.Write(OutputFor(v, title, toFile), new[] { title });
                _doc.Application?.RaiseViewPrinted(_doc, v, i, views.Count);
            }
            if (pages.Count > 0) PdfWriter.Write(PrintToFileName, pages);
            return true;
        }

        private string OutputFor(View v, string title, bool toFile)
        {
            var name = PdfWriter.SafeName(_doc.Title + " - " + title) + ".pdf";
            if (toFile) return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(PrintToFileName)) ?? "", name);
            var custom = PrinterOutputPath?.Invoke(PrinterName, _doc, v);
            if (!string.IsNullOrEmpty(custom)) return custom;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), PdfWriter.SafeName(PrinterName), name);
        }

        public void Dispose() { }
    }

    /// <summary>Writes a minimal PDF: one letter-size page per title, the title as text.</summary>
    internal static class PdfWriter
    {
        internal static string SafeName(string name)
        {
            foreach (var c in "<>:\"/\\|?*\0") name = name.Replace(c, '_');
            return name;
        }

        internal static void Write(string path, IEnumerable<string> pageTitles)
        {
            var titles = pageTitles.ToList();
            var objects = new List<string>();
            int n = titles.Count;
            // 1 catalog, 2 pages, 3 font, then per page: page object and content stream
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            var kids = string.Join(" ", Enumerable.Range(0, n).Select(i => (4 + 2 * i) + " 0 R"));
            objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + n + " >>");
            objects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
            foreach (var t in titles)
            {
                int self = objects.Count + 1;
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (self + 1) + " 0 R >>");
                var text = t.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
                var stream = "BT /F1 18 Tf 72 720 Td (" + new string(text.Select(c => c < 128 ? c : '?').ToArray()) + ") Tj ET";
                objects.Add("<< /Length " + Encoding.ASCII.GetByteCount(stream) + " >>\nstream\n" + stream + "\nendstream");
            }
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            using (var ms = new MemoryStream())
            {
                void W(string s) { var b = Encoding.ASCII.GetBytes(s); ms.Write(b, 0, b.Length); }
                W("%PDF-1.4\n");
                var offsets = new List<long>();
                for (int i = 0; i < objects.Count; i++)
                {
                    offsets.Add(ms.Position);
                    W((i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
                }
                long xref = ms.Position;
                W("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
                foreach (var o in offsets) W(o.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
                W("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                File.WriteAllBytes(path, ms.ToArray());
            }
        }
    }

    public class ExportPDFSettings : Element
    {
        /// <summary>
        /// The options argument is ignored and only the name is stored on the new element, unlike
        /// Revit, which keeps the given export options with the settings.
        /// </summary>
        public static ExportPDFSettings Create(Document document, string name, PDFExportOptions options)
            => document.AddElement(new ExportPDFSettings { Name = name });
    }

    public class PDFExportOptions
    {
        public bool Combine { get; set; }
        public string FileName { get; set; } = "";
        public ZoomType ZoomType { get; set; } = ZoomType.FitToPage;
    }

    public enum NavisworksExportScope { Model, View }
    public enum NavisworksParameters { None, Elements, All }
    public enum NavisworksCoordinates { Shared, Internal }

    public class NavisworksExportOptions
    {
        public NavisworksExportScope ExportScope { get; set; } = NavisworksExportScope.Model;
        public ElementId ViewId { get; set; }
        /// <summary>Write element ids as properties.</summary>
        public bool ExportElementIds { get; set; }
        public NavisworksParameters Parameters { get; set; } = NavisworksParameters.All;
        public NavisworksCoordinates Coordinates { get; set; } = NavisworksCoordinates.Shared;
        public bool ConvertElementProperties { get; set; }
        public bool ConvertLights { get; set; }
        public bool ConvertLinkedCADFormats { get; set; }
        public bool DivideFileIntoLevels { get; set; }
        public bool ExportLinks { get; set; }
        public bool ExportParts { get; set; }
        public bool ExportRoomAsAttribute { get; set; }
        public bool ExportRoomGeometry { get; set; }
        public bool ExportUrls { get; set; }
        public bool FindMissingMaterials { get; set; }
        public double FacetingFactor { get; set; } = 1.0;
    }

    public static class OptionalFunctionalityUtils
    {
        /// <summary>The stand-in always carries its plain .nwc writer.</summary>
        public static bool IsNavisworksExporterAvailable() => true;
    }
}
