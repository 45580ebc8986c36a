using System;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Linq;
using Autodesk.Revit.DB;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
    /// <summary>
    /// Warns, before printing, about the fonts that the model's text types use and that are not
    /// installed on this machine (the printed text would come out in another font).
    /// </summary>
    class FontChecker
    {
        private const string TextFontParameter = "Text Font";
        private readonly Document _doc;
        private readonly Action<string, bool> _log;

        public FontChecker(Document doc, Action<string, bool> log)
        {
            _doc = doc;
            _log = log;
        }

        /// <summary>The model's text fonts that are not installed; each one is logged.</summary>
        public IList<string> CheckInModel(IList<View> views)
        {
            var used = new FilteredElementCollector(_doc).OfClass(typeof(ElementType)).ToElements()
                .Select(e => e.LookupParameter(TextFontParameter)?.AsString())
                .Where(f => !string.IsNullOrWhiteSpace(f))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            HashSet<string> installed;
            using (var fonts = new InstalledFontCollection())
                installed = new HashSet<string>(fonts.Families.Select(f => f.Name), StringComparer.OrdinalIgnoreCase);
            var missing = used.Where(f => !installed.Contains(f)).ToList();
            foreach (var font in missing)
                _log($"WARNING: The font '{font}' used in the model is not installed on {Environment.MachineName}; the {views.Count} view(s) printed may show another font.", true);
            _log($"Checked {used.Count} font(s) used in the model: {missing.Count} not installed.", false);
            return missing;
        }
    }
}
