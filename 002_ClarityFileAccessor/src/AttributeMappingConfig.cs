/*
 * Loads the sheet-mapping options and attribute mapping rules from an XML string or file. Parse
 * and Read both load an XDocument and hand it to readXml, which starts from built-in defaults. It
 * then overlays the GeneralBehavior settings and merges attribute mappings, first from the DEFAULT
 * ProjectMapping and then from the one named by projectName. Errors during loading or reading are
 * rethrown wrapped in a SystemException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Clarity.FileAccessor
{
    public class AttributeMappingConfig
    {

        public MapBehaviour SingleSheetOption { get; private set; }
        public MapBehaviour MultiSheetOption { get; private set; }
        public static string XMLFilename { get; } = "PWAttributeMapping.xml";
        public IList<ProjectAttributeMap> AttributeMap { get; private set; }

        /// <summary>
        /// Defaults used when the XML omits a section: single sheets map to Views and multiple
        /// sheets to ProjectInfo, both with mapping on.
        /// </summary>
        private AttributeMappingConfig()
        {
            SingleSheetOption = new MapBehaviour() { Map = true, MapOption = MapBehaviour.MapOptionEnum.Views };
            MultiSheetOption = new MapBehaviour() { Map = true, MapOption = MapBehaviour.MapOptionEnum.ProjectInfo };
            AttributeMap = new List<ProjectAttributeMap>();
        }

        public static AttributeMappingConfig Parse(string configXMLString, string projectName = "")
        {
            try
            {
                XDocument doc;
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(configXMLString)))
                {
                    doc = XDocument.Load(stream);
                }
                if (doc == null)
                    return new AttributeMappingConfig();
                return readXml(projectName, doc);
            }
            catch (Exception ex)
            {
                // Malformed XML, and any Attribute entry missing To, Source or From, ends up here.
                throw new SystemException("Error parsing attribute mapping string", ex);
            }
        }

        public static AttributeMappingConfig Read( string configFile = "",string projectName="")
        {
            string configFilePath = configFile;
            // With no path given, the file name is looked up beside the executing assembly.
            if (string.IsNullOrEmpty(configFile))
            {
                string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                configFilePath = Path.Combine(folder, AttributeMappingConfig.XMLFilename);
            }

            // A missing file is not an error; callers get the default configuration.
            if (!File.Exists(configFilePath))
                return new AttributeMappingConfig();
            try
            {
                using (StreamReader sr = new StreamReader(configFilePath))
                {
                    XDocument doc = XDocument.Load(sr);
                    return readXml(projectName, doc);
                }
            }
            catch (Exception ex)
            {
                throw new SystemException("Error reading PW attribute mapping file: " + configFilePath, ex);
            }
        }

        private static AttributeMappingConfig readXml(string projectName, XDocument doc)
        {
            AttributeMappingConfig aMapping = new AttributeMappingConfig();

            var sheetBehavior = doc.Descendants("GeneralBehavior").Descendants("SingleSheet").FirstOrDefault();
            if (sheetBehavior != null)
            {
                // Map is true only for the text "true" in any letter case; any other value turns
                // mapping off.
                aMapping.SingleSheetOption.Map = sheetBehavior.Attribute("Map").Value.ToUpper() == Boolean.TrueString.ToUpper();
                MapBehaviour.MapOptionEnum mapOp = MapBehaviour.MapOptionEnum.None;
                // This overload of TryParse is case-sensitive, so an unrecognised MapOption leaves
                // the default in place.
                if (Enum.TryParse<MapBehaviour.MapOptionEnum>(sheetBehavior.Attribute("MapOption").Value, out mapOp))
                {
                    aMapping.SingleSheetOption.MapOption = mapOp;
                }
            }
            var multiSheetBehavior = doc.Descendants("GeneralBehavior").Descendants("MultipleSheet").FirstOrDefault();
            if (multiSheetBehavior != null)
            {
                aMapping.MultiSheetOption.Map = multiSheetBehavior.Attribute("Map").Value.ToUpper() == Boolean.TrueString.ToUpper();
                MapBehaviour.MapOptionEnum mapOp = MapBehaviour.MapOptionEnum.None;
                if (Enum.TryParse<MapBehaviour.MapOptionEnum>(multiSheetBehavior.Attribute("MapOption").Value, out mapOp))
                {
                    aMapping.MultiSheetOption.MapOption = mapOp;
                }
            }

            var projects = doc.Descendants("ProjectMapping");
            //first get the default project
            var proj = projects.FirstOrDefault(p => (p.Attribute("Name") != null) && (p.Attribute("Name").Value.ToUpper() == "DEFAULT"));
            if (proj != null)
                addMappings(aMapping, proj);
            //now input the project specific mappings
            if (!string.IsNullOrEmpty(projectName))
            {
                // Project names match case-insensitively, so "pump" selects a ProjectMapping named
                // "PUMP".
                var projectNode = projects.FirstOrDefault(p => p.Attribute("Name") != null && p.Attribute("Name").Value.ToUpper() == projectName.ToUpper());
                if (projectNode != null)
                    addMappings(aMapping, projectNode);
            }

            return aMapping;
        }

        /// <summary>
        /// Merges Attribute elements into config.AttributeMap, keyed on To compared
        /// case-insensitively.
        /// </summary>
        private static void addMappings(AttributeMappingConfig config, XElement projectMapNode)
        {
            //using the defaults, or refine with project settings
            foreach (var el in projectMapNode.Descendants("Attribute"))
            {
                var to = el.Attribute("To").Value;
                ProjectAttributeMap map = null;
                // An existing entry with the same To is reused rather than duplicated; for
                // example, a project entry with To "Title" updates the DEFAULT entry "TITLE".
                map = config.AttributeMap.FirstOrDefault(m => m.To.ToUpper() == to.ToUpper());
                if (map == null)
                {
                    map = new ProjectAttributeMap() { To = to };
                    config.AttributeMap.Add(map);
                }

                // Source and From are always overwritten, so the later project's values replace
                // the default's.
                map.Source = el.Attribute("Source").Value;
                map.From = el.Attribute("From").Value;
                var condition = el.Attribute("Condition");
                // Condition is only replaced when present, so a condition from DEFAULT survives a
                // project entry that has none.
                if (condition != null)
                    map.Condition = condition.Value;
            }
        }
    }
}
