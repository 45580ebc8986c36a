/*
 * Builds a mapping configuration from XML, given either as a string or as a file that defaults to
 * a fixed name beside the executing assembly. Both entry points go through readXml, which starts
 * from the defaults (single sheet maps Views, multiple sheets map ProjectInfo, empty attribute
 * list) and overrides them from the GeneralBehavior elements. Attribute entries are merged in two
 * passes: first the ProjectMapping named DEFAULT, then the one whose name matches the project.
 * Project entries therefore replace default entries that share the same To name. A missing file
 * yields the defaults, while any parse or read failure is rethrown wrapped in a SystemException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.IO;

namespace Clarity.FileAccessor
{
    class AttributeMappingConfig
    {
        /// <summary>
        /// Options for single sheet upload
        /// </summary>
        public MapSettings SingleSheetOption { get; private set; }
        /// <summary>
        /// Options for multi sheet upload
        /// </summary>
        public MapSettings MultiSheetOption { get; private set; }
        
        /// <summary>
        /// Fixed file name that Read looks for in the directory of the executing assembly when it
        /// is given no path.
        /// </summary>
        public static string XMLFilename
        {
            get
            {
                return "PWAttributeMapping.xml";
            }
        }

        /// <summary>
        /// Options for how to map, modify, and select PW attributes to upload
        /// </summary>
        public IList<FieldTransform> AttributeMap { get; private set; }

        /// <summary>
        /// Private, so instances come only from Parse, Read or readXml. The values set here are
        /// what callers get when the file is missing or the XML leaves a setting out.
        /// </summary>
        private AttributeMappingConfig()
        {
            var singleSheetOption = new MapSettings();
            singleSheetOption.Map = true;
            singleSheetOption.MapOption = MapSettings.MapOptionEnum.Views;
            SingleSheetOption = singleSheetOption;

            var multiSheetOption = new MapSettings();
            multiSheetOption.Map = true;
            multiSheetOption.MapOption = MapSettings.MapOptionEnum.ProjectInfo;
            MultiSheetOption = multiSheetOption;

            AttributeMap = new List<FieldTransform>();
        }

        public static AttributeMappingConfig Parse(string configXMLString, string projectName = "")
        {
            try
            {
                XDocument xdoc;
                // The string is encoded to UTF-8 bytes and loaded through a stream, so XDocument
                // reads the text as a document rather than treating it as a path.
                using (MemoryStream mem = new MemoryStream(Encoding.UTF8.GetBytes(configXMLString)))
                {
                    xdoc = XDocument.Load(mem);
                }
                if(xdoc == null)
                {//something very very wrong...
                    return new AttributeMappingConfig();
                }
                return readXml(projectName, xdoc);
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including malformed XML or a required attribute
                // missing in readXml, surfaces as a SystemException with the cause attached.
                throw new SystemException("Error parsing attribute mapping string", ex);
            }
        }

        public static AttributeMappingConfig Read(string configFile = "", string projectName = "")
        {
            var configFilePath = configFile;
            // A null or empty path falls back to PWAttributeMapping.xml in the directory of the
            // executing assembly.
            if (string.IsNullOrEmpty(configFile))
            {
                configFilePath =
                    Path.Combine(
                        Path.GetDirectoryName(
                            System.Reflection.Assembly.GetExecutingAssembly().Location), XMLFilename);
            }
            if (!File.Exists(configFilePath))
            {
                return new AttributeMappingConfig();
            }

            try
            {
                using (StreamReader reader = new StreamReader(configFilePath))
                {
                    XDocument doc = XDocument.Load(reader);
                    return readXml(projectName, doc);
                }
            }
            catch (System.Exception ex)
            {
                throw new SystemException("Error reading PW attribute mapping file: " + configFilePath,ex);
            }
        }

        private static AttributeMappingConfig readXml(string projectName, XDocument doc)
        {

            var config = new AttributeMappingConfig();

            // Only the first SingleSheet under a GeneralBehavior is read. When that element
            // exists, its Map and MapOption attributes must both be present, because calling
            // .Value on a missing attribute throws, and Parse or Read then wraps that exception.
            var sheetNode = doc.Descendants("GeneralBehavior").Descendants("SingleSheet").FirstOrDefault();
            if (sheetNode != null)
            {
                // Map becomes true only for a case-insensitive 'true'. Any other text, for example
                // 'yes', sets it to false instead of keeping the default.
                config.SingleSheetOption.Map = sheetNode.Attribute("Map").Value.ToUpper() == bool.TrueString.ToUpper();
                MapSettings.MapOptionEnum mapOption;
                // If Enum.TryParse cannot read the MapOption text, the option keeps the value the
                // constructor gave it.
                if(Enum.TryParse<MapSettings.MapOptionEnum>(sheetNode.Attribute("MapOption").Value,out mapOption))
                {
                    config.SingleSheetOption.MapOption = mapOption;
                }
                else
                {
                    //leave as default. if it exists and is invalid?  Eh, we'll ignore it.
                }
            }

            var multiSheetNode = doc.Descendants("GeneralBehavior").Descendants("MultipleSheet").FirstOrDefault();
            if (multiSheetNode != null)
            {
                config.MultiSheetOption.Map = multiSheetNode.Attribute("Map").Value.ToUpper() == bool.TrueString.ToUpper();
                MapSettings.MapOptionEnum mapOption;
                if (Enum.TryParse<MapSettings.MapOptionEnum>(multiSheetNode.Attribute("MapOption").Value, out mapOption))
                {
                    config.MultiSheetOption.MapOption = mapOption;
                }
                else
                {
                    //leave as default. if it exists and is invalid?  Eh, we'll ignore it.
                }
            }


            var projectMaps = doc.Descendants("ProjectMapping");
            // Names are compared case-insensitively, so 'Default' and 'default' also match.
            // ProjectMapping elements without a Name attribute are skipped.
            var defaultMap = projectMaps.Where(p => p.Attribute("Name") != null && p.Attribute("Name").Value.ToUpper() == "DEFAULT").FirstOrDefault();
            if (defaultMap != null)
            {
                addMappings(config, defaultMap);
            }
            // The project map is applied after the default one, so its entries overwrite default
            // entries that have the same To. If projectName is itself 'default', the same map is
            // simply applied a second time.
            if (!string.IsNullOrEmpty(projectName))
            {
                var matchedProject = projectMaps.Where(p => p.Attribute("Name") != null && p.Attribute("Name").Value.ToUpper() == projectName.ToUpper()).FirstOrDefault();
                if (matchedProject != null)
                {
                    addMappings(config, matchedProject);
                }
            }
            return config;
        }

        /// <summary>
        /// Merges each Attribute descendant into config.AttributeMap, keyed case-insensitively by
        /// To. Example: the default map gives To='Title' From='A' and the project map gives
        /// To='TITLE' From='B'. One entry remains, with To still 'Title' and From set to 'B'.
        /// </summary>
        private static void addMappings(AttributeMappingConfig config, XElement projectMapNode)
        {
            foreach (var map in projectMapNode.Descendants("Attribute"))
            {
                // To, Source and From are required attributes. If one is missing, the .Value call
                // throws and the caller wraps the exception.
                var conv = new { to = map.Attribute("To").Value };
                
                FieldTransform existing = null;
                existing = config.AttributeMap.Where(m => m.To.ToUpper() == conv.to.ToUpper()).FirstOrDefault();

                if (existing == null)
                {
                    existing = new FieldTransform() { To = conv.to };
                    config.AttributeMap.Add(existing);
                }

                existing.Source = map.Attribute("Source").Value;
                
                existing.From = map.Attribute("From").Value;

                // Condition is optional. When it is absent, any Condition left by an earlier
                // merged entry with the same To stays in place.
                var cond = map.Attribute("Condition");
                if (cond != null)
                {
                    existing.Condition = cond.Value;
                }
            }
        }

    }
}
