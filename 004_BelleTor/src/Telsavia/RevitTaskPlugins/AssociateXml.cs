using System.Collections.Generic;
using System.Xml;
using Autodesk.Revit.DB;

namespace Telsavia.RevitTaskPlugins
{
	/// <summary>
	/// Writes the metadata file that goes with an exported file: the model's project information
	/// and each view's parameters, in the form that the attribute mapping of the file accessors
	/// reads (/Document/ProjectInfo/Parameter, /Document/Views/View/Parameter).
	/// </summary>
	internal static class AssociateXml
	{
		public static void CreateViewSheetXML(IList<View> views, Document doc, string xmlFile, string originalTitle, string sheetSetName)
		{
			var xml = new XmlDocument();
			var root = xml.AppendChild(xml.CreateElement("Document")) as XmlElement;
			root.SetAttribute("Title", originalTitle ?? "");
			if (!string.IsNullOrEmpty(sheetSetName))
				root.SetAttribute("SheetSet", sheetSetName);

			var projectInfo = root.AppendChild(xml.CreateElement("ProjectInfo"));
			if (doc.ProjectInformation != null)
				addParameters(xml, projectInfo, doc.ProjectInformation);

			var viewsNode = root.AppendChild(xml.CreateElement("Views"));
			foreach (var v in views)
			{
				if (v == null)
					continue;
				var viewNode = viewsNode.AppendChild(xml.CreateElement("View")) as XmlElement;
				viewNode.SetAttribute("Name", v.Name);
				if (v is ViewSheet sheet)
					viewNode.SetAttribute("SheetNumber", sheet.SheetNumber);
				addParameters(xml, viewNode, v);
			}
			xml.Save(xmlFile);
		}

		private static void addParameters(XmlDocument xml, XmlNode parent, Element e)
		{
			foreach (Parameter p in e.Parameters)
			{
				var node = parent.AppendChild(xml.CreateElement("Parameter")) as XmlElement;
				node.SetAttribute("Name", p.Definition.Name);
				node.SetAttribute("Value", RevitUtils.GetParameterAsString(e, p) ?? "");
			}
		}
	}
}
