using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Telsavia.RevitTaskPlugins
{
	/// <summary>Finds the views and sheets that a task names.</summary>
	public class ViewSetFinder
	{
		/// <summary>The task parameter's value for the whole model rather than chosen views.</summary>
		public const string WholeModel = "[WholeModel]";

		private readonly Document _doc;
		private readonly string _title;
		private readonly Action<string> _log;

		public ViewSetFinder(Document doc, string title, Action<string> log)
		{
			_doc = doc;
			_title = title;
			_log = log;
		}

		/// <summary>
		/// The views named in <paramref name="viewSpec"/>, a list separated by "," or ";". A name is
		/// a view's name, a sheet's number or "number - name", or (with
		/// <paramref name="includeNamedSets"/>) a saved view/sheet set, whose views are all taken;
		/// letter case does not matter. No names, or "[WholeModel]", give the model's 3D view.
		/// </summary>
		public ViewSet GetSpecifiedViews(string viewSpec, bool includeNamedSets)
		{
			var result = new ViewSet();
			var printable = new FilteredElementCollector(_doc).OfClass(typeof(View)).Cast<View>().Where(v => v.CanBePrinted).ToList();

			if (string.IsNullOrWhiteSpace(viewSpec) || viewSpec.Trim().Equals(WholeModel, StringComparison.OrdinalIgnoreCase))
			{
				var model = printable.OfType<View3D>().OrderBy(v => v.Name == "{3D}" ? 0 : 1).FirstOrDefault() ?? printable.FirstOrDefault();
				if (model != null)
					result.Insert(model);
				else
					_log?.Invoke($"No view of {_title} can show the whole model.");
				return result;
			}

			foreach (var name in viewSpec.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).Where(n => n.Length > 0))
			{
				var found = printable.Where(v => matches(v, name)).ToList();
				if (found.Count == 0 && includeNamedSets)
				{
					var set = new FilteredElementCollector(_doc).OfClass(typeof(ViewSheetSet)).Cast<ViewSheetSet>()
						.FirstOrDefault(s => s.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
					if (set != null)
						found = set.Views.ToList();
				}
				if (found.Count == 0)
					_log?.Invoke($"No view or sheet named '{name}' in {_title}.");
				foreach (var v in found)
					result.Insert(v);
			}
			return result;
		}

		/// <summary>True when the last getViewsToPrint named a saved view/sheet set.</summary>
		public bool UsesNamedSet => NamedSheetSet != null;
		public ViewSheetSet NamedSheetSet { get; private set; }
		public ViewSet NamedSet => NamedSheetSet?.Views;

		/// <summary>
		/// The printable views that a print task asks for: a saved view/sheet set by its name (then
		/// UsesNamedSet), else the views and sheets named in the list.
		/// </summary>
		public IList<View> getViewsToPrint(string viewSpec)
		{
			NamedSheetSet = string.IsNullOrWhiteSpace(viewSpec) ? null : GetSpecificViewSheetSets(viewSpec.Trim(), false);
			if (NamedSheetSet != null)
				return NamedSheetSet.Views.Where(v => v.CanBePrinted).ToList();
			return GetSpecifiedViews(viewSpec, false).ToList();
		}

		/// <summary>The saved view/sheet set of that name (any case), or null; logs its finding when asked.</summary>
		public ViewSheetSet GetSpecificViewSheetSets(string name, bool logResult)
		{
			var set = new FilteredElementCollector(_doc).OfClass(typeof(ViewSheetSet)).Cast<ViewSheetSet>()
				.FirstOrDefault(s => s.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
			if (logResult)
				_log?.Invoke(set == null ? $"No view/sheet set named '{name}' in {_title}." : $"Found view/sheet set '{name}' with {set.Views.Size} view(s).");
			return set;
		}

		private static bool matches(View v, string name)
		{
			if (v.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
				return true;
			return v is ViewSheet sheet
				&& (sheet.SheetNumber.Equals(name, StringComparison.OrdinalIgnoreCase)
					|| (sheet.SheetNumber + " - " + sheet.Name).Equals(name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
