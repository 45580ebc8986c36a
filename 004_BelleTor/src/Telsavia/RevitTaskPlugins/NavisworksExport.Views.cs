using System.Linq;
using Autodesk.Revit.DB;

namespace Telsavia.RevitTaskPlugins
{
	public partial class NavisworksExport
	{
		/// <summary>True when the view shows no element that an export could take.</summary>
		private bool viewHasNoSuitableGeometry(View v)
		{
			return !new FilteredElementCollector(_doc, v.Id).WhereElementIsNotElementType().Any();
		}
	}
}
