/*
 * Flattens a metadata XML document into a name-to-value dictionary driven by an
 * AttributeMappingConfig, and fills [Metadata:...] placeholders in a template string.
 * GetEnvironmentDataFromXML chooses the single- or multi-sheet settings by counting View elements.
 * It then copies ProjectInfo and/or first-view parameters, renaming those with a matching From,
 * and pulls individually mapped entries from the other section. After that it reads several
 * fixed-layout sections selected by Source and finally adds static values. Later writes to the
 * same key overwrite earlier ones, so the order of these passes decides which value wins.
 * ParseFromMetadata loads a file and resolves each placeholder either by Name anywhere in the
 * document or by a dotted path through lookupComplex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace Clarity.FileAccessor
{
    class AttributeMappingReader
    {
        /// <summary>
        /// Neither wrapper passes a logger, so lookups that find nothing go unreported.
        /// </summary>
        public static Dictionary<string, string> GetEnvironmentDataFromXMLString(string xmlData, AttributeMappingConfig config)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlData);
            return GetEnvironmentDataFromXML(doc, config);
        }

        public static Dictionary<string, string> GetEnvironmentDataFromXMLFile(string xmlPath, AttributeMappingConfig config)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(xmlPath);
            return GetEnvironmentDataFromXML(doc, config);
        }

        public static Dictionary<string, string> GetEnvironmentDataFromXML(XmlDocument xml, AttributeMappingConfig config, Action<string> logF = null)
        {
            var response = new Dictionary<string, string>();
            var added = 0;
            // Exactly one View counts as single-sheet. Zero views, or two or more, select
            // MultiSheetOption.
            var sheet = xml.SelectNodes("/Document/Views/View").Count == 1;

            var mapoption = config.SingleSheetOption;
            if (!sheet)
            {
                mapoption = config.MultiSheetOption;
            }

            // In ProjectInfo or All mode, every ProjectInfo parameter is copied. Parameters that
            // have no matching entry keep their own Name as the key.
            if (mapoption.MapOption == MapSettings.MapOptionEnum.ProjectInfo || mapoption.MapOption == MapSettings.MapOptionEnum.All)
            {
                foreach (XmlNode attribute in xml.SelectNodes("/Document/ProjectInfo/Parameter"))
                {
                    var name = attribute.Attributes["Name"].Value;
                    var value = attribute.Attributes["Value"].Value;

                    // Takes the first entry whose From equals the parameter name
                    // case-insensitively and whose condition holds. Source is not checked, so an
                    // entry with any Source can rename a parameter here.
                    var matched = config.AttributeMap.Where(m => m.From.ToUpper() == name.ToUpper() && m.ConditionMet(xml)).FirstOrDefault();

                    if (matched != null)
                    {
                        name = matched.To;
                        if (matched.HasOperations)
                        {
                            value = matched.TransformWithOperations(value);
                        }
                    }

                    // The indexer is used instead of Add, so a duplicate name overwrites the
                    // earlier value rather than throwing.
                    response[name] = value;
                    added++;
                }

                // Only in ProjectInfo mode: entries with Source VIEW are fetched one at a time
                // from the first view. Under All, the whole first view is copied in the next block
                // instead.
                if (mapoption.MapOption != MapSettings.MapOptionEnum.All)
                {
                    foreach (var viewMatch in config.AttributeMap.Where(a => a.Source.ToUpper() == "VIEW"))
                    {
                        // The XPath name test is exact and case-sensitive, unlike the ToUpper
                        // comparisons elsewhere, and ConditionMet is not consulted for these
                        // entries.
                        var match = xml.SelectSingleNode("/Document/Views/View[1]/Parameter[@Name='" + viewMatch.From + "']");
                        if (match != null)
                        {
                            var value = match.Attributes["Value"].Value;
                            if (viewMatch.HasOperations)
                            {
                                value = viewMatch.TransformWithOperations(value);
                            }
                            response[viewMatch.To] = value;
                            added++;
                        }
                        else
                        {
                            if (logF != null)
                                logF("Attribute Mapping: View parameter not found: " + viewMatch.From);
                        }
                    }
                }
            }

            // In Views or All mode, every parameter of the first View is copied, even for
            // multi-sheet documents. In Views mode only, entries with Source PROJECTINFO are then
            // pulled one at a time from ProjectInfo.
            if (mapoption.MapOption == MapSettings.MapOptionEnum.Views || mapoption.MapOption == MapSettings.MapOptionEnum.All)
            {
                foreach (XmlNode attribute in xml.SelectNodes("/Document/Views/View[1]/Parameter"))
                {
                    var name = attribute.Attributes["Name"].Value;
                    var value = attribute.Attributes["Value"].Value;

                    var matched = config.AttributeMap.Where(m => m.From.ToUpper() == name.ToUpper() && m.ConditionMet(xml)).FirstOrDefault();

                    if (matched != null)
                    {
                        name = matched.To;
                        if (matched.HasOperations)
                        {
                            value = matched.TransformWithOperations(value);
                        }
                    }

                    response[name] = value;
                    added++;
                }

                if (mapoption.MapOption != MapSettings.MapOptionEnum.All)
                {
                    foreach (var projMatch in config.AttributeMap.Where(a => a.Source.ToUpper() == "PROJECTINFO"))
                    {
                        var match = xml.SelectSingleNode("/Document/ProjectInfo/Parameter[@Name='" + projMatch.From + "']");
                        if (match != null)
                        {
                            var value = match.Attributes["Value"].Value;
                            if (projMatch.HasOperations)
                            {
                                value = projMatch.TransformWithOperations(value);
                            }
                            response[projMatch.To] = value;
                            added++;
                        }
                        else
                        {
                            if (logF != null)
                                logF("Attribute Mapping: View/Sheet parameter not found: " + projMatch.From);
                        }
                    }
                }
            }
            
            // Entries whose Source starts with PROJECTWISE read from a layout under /Root. The
            // rest of the Source selects the section, and From must equal the Name attribute of
            // the property element.
            foreach (var att in config.AttributeMap.Where(a=>a.Source.ToUpper().StartsWith("PROJECTWISE")))
            {
                XmlNode match = null;
                switch(att.Source.ToUpper())
                {
                    case "PROJECTWISEDOCUMENT":
                    match = xml.SelectSingleNode("/Root/Document_Properties/DocProp[@Name='" + att.From + "']");
                    break;
                    case "PROJECTWISEFOLDER":
                    match = xml.SelectSingleNode("/Root/Folder_Properties/FolderProp[@Name='" + att.From + "']");
                    break;
                    case "PROJECTWISEPROJECT":
                    match = xml.SelectSingleNode("/Root/Project_Properties/ProjProp[@Name='" + att.From + "']");
                    break;
                    case "PROJECTWISEENVIRONMENT":
                    match = xml.SelectSingleNode("/Root/Environment_Properties/EnvProp[@Name='" + att.From + "']");
                    break;
                    case "PROJECTWISETRANSACTION":
                    // Transaction data is stored as attributes of a single element. The wanted
                    // attribute is therefore copied into a detached element that has a Value
                    // attribute. This lets the shared code below read match.Attributes["Value"]
                    // the same way it does for the other sections.
                    var trans = xml.SelectSingleNode("/Root/Transaction_Info");
                    if (trans != null)
                    {
                        if (trans.Attributes[att.From] != null)
                        {
                            var fakeNode = xml.CreateElement("TempTransaction");
                            fakeNode.Attributes.Append(xml.CreateAttribute("Value"));
                            fakeNode.Attributes["Value"].Value = trans.Attributes[att.From].Value;
                            match = fakeNode;
                        }
                        else
                        {
                            if (logF != null)
                                logF("Attribute Mapping: ProjectWise Transaction Attribute Not Found: " + att.From);
                            match = null;
                        }
                    }
                    else
                    {
                        if (logF != null)
                            logF("Attribute Mapping: ProjectWise Transaction Entry Not Found at all");
                    }
                    break;
                    default:
                    if (logF != null)
                        logF("Attribute Mapping: Unexpected Source: " + att.Source);
                    break;

                }
                // A null match is logged here as not found, whether the node was missing or the
                // Source was unknown. An unknown Source therefore produces two log lines.
                if (match != null)
                {
                    var value = match.Attributes["Value"].Value;
                    if (att.HasOperations)
                    {
                        value = att.TransformWithOperations(value);
                    }
                    response[att.To] = value;
                    added++;
                }
                else
                {
                    if (logF != null)
                        logF("Attribute Mapping: ProjectWise Property Not found: " + att.From);
                }
            }

            // Every parameter in this section is copied. Only those with an entry of this Source
            // and a matching From are renamed and counted in added, and no condition is checked.
            foreach (XmlNode attribute in xml.SelectNodes("/Document/BIM360Info/Parameter"))
            {
                var name = attribute.Attributes["Name"].Value;
                var value = attribute.Attributes["Value"].Value;

                var matched = config.AttributeMap.Where(a => a.Source.ToUpper() == "BIM360" && a.From.ToUpper() == name.ToUpper()).FirstOrDefault();
                if (matched != null)
                {
                    name = matched.To;
                    if (matched.HasOperations)
                    {
                        value = matched.TransformWithOperations(value);
                    }
                    added++;
                }

                response[name] = value;
            }

            // Uses the same pattern as the previous section, keyed by a different Source tag.
            foreach (XmlNode attribute in xml.SelectNodes("/Document/Office365Info/Parameter"))
            {
                var name = attribute.Attributes["Name"].Value;
                var value = attribute.Attributes["Value"].Value;

                var matched = config.AttributeMap.Where(a => a.Source.ToUpper() == "OFFICE365" && a.From.ToUpper() == name.ToUpper()).FirstOrDefault();
                if (matched != null)
                {
                    name = matched.To;
                    if (matched.HasOperations)
                    {
                        value = matched.TransformWithOperations(value);
                    }
                    added++;
                }

                response[name] = value;
            }

            // Each child element of the root results element becomes a key, using the element
            // name, with its inner text as the value. Entries with this Source tag rename it.
            foreach (XmlNode attribute in xml.SelectNodes("/RegisterSearchSearchResultsDocument"))
            {
                if (attribute.HasChildNodes)
                {
                    foreach (XmlNode nested in attribute.ChildNodes)
                    {
                        var name = nested.Name;
                        var value = nested.InnerText;

                        var matched = config.AttributeMap.Where(a => a.Source.ToUpper() == "ACONEX" && a.From.ToUpper() == name.ToUpper()).FirstOrDefault();
                        if (matched != null)
                        {
                            name = matched.To;
                            if (matched.HasOperations)
                            {
                                value = matched.TransformWithOperations(value);
                            }
                            added++;
                        }

                        response[name] = value;
                    }
                }
            }

            // Here the values sit one level deeper: each child of the root contributes its own
            // children's names and inner text. The same Source tag drives renames, so both layouts
            // share one set of mapping entries.
            var regXml = xml.SelectSingleNode("/RegisterDocument");
            if (regXml != null)
            {
                foreach (XmlNode attribute in regXml)
                {
                    if (attribute.HasChildNodes)
                    {
                        foreach (XmlNode nested in attribute.ChildNodes)
                        {
                            var name = nested.Name;
                            var value = nested.InnerText;

                            var matched = config.AttributeMap.Where(a => a.Source.ToUpper() == "ACONEX" && a.From.ToUpper() == name.ToUpper()).FirstOrDefault();
                            if (matched != null)
                            {
                                name = matched.To;
                                if (matched.HasOperations)
                                {
                                    value = matched.TransformWithOperations(value);
                                }
                                added++;
                            }

                            response[name] = value;
                        }
                    }
                }
            }


            // Static entries run last, so their value overrides anything written earlier under the
            // same To. They honour ConditionMet but skip HasOperations, and they are not counted
            // in added.
            foreach (var att in config.AttributeMap.Where(a => a.Source.ToUpper() == "STATIC"))
            {
                if (att.ConditionMet(xml))
                {
                    if (att.StaticValue == null)
                    {
                        if (logF != null)
                            logF("There is a static value setting in the Metadata XML Map which is null/empty for 'StaticValue'?");
                    }
                    else
                    {
                        response[att.To] = att.StaticValue;
                    }
                }
            }

            // added counts mapped or renamed writes, including ones later overwritten, while
            // response.Count counts the distinct keys that remain.
            if (logF != null)
                logF(string.Format("Attribute Mapping: Found {0} specific matched attributes to map, and {1} total.", added, response.Count));

            return response;
        }

        /// <summary>
        /// Captures the text between '[Metadata:' and the next ']'. Example: 'Doc
        /// [Metadata:Document.ProjectInfo.Number]' gives group 1 'Document.ProjectInfo.Number'.
        /// </summary>
        static Regex _MetadataParseMatch = new Regex(@"\[Metadata:([^\]]+)\]", RegexOptions.IgnoreCase);
        /// <summary>
        /// Placeholders whose value cannot be found are left in the result unchanged.
        /// </summary>
        public string ParseFromMetadata(string template, string xmlMetadataFile, Action<string> logF = null)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(xmlMetadataFile);

            string response = template;

            var allMatches = _MetadataParseMatch.Matches(template);

            if (allMatches.Count == 0 && logF != null)
            {
                logF("Requested to look for metadata matches to parse: " + template + " but the template was not in the proper format?");
            }

            foreach (Match match in allMatches)
            {
                var matchword = match.Groups[1].Value;
                // A dot marks a path: every segment except the last names a nested element, and
                // the last is matched by its Name attribute.
                if (matchword.Contains("."))
                {
                    var matchedValue = lookupComplex(xml, matchword, logF);
                    if (matchedValue != null)
                    {
                        // Replace substitutes every occurrence of the placeholder text, so a
                        // placeholder repeated in the template is filled everywhere on its first
                        // match.
                        response = response.Replace(match.Groups[0].Value, matchedValue);
                    }
                }
                else
                {
                    // Without a dot, the first element anywhere in the document whose Name
                    // attribute equals the word is used.
                    var node = xml.SelectSingleNode("//*[@Name='" + matchword + "']");

                    if (node != null)
                    {
                        var attr = node.Attributes["Value"];
                        if (attr == null)
                        {
                            if (logF != null)
                                logF("The metadata did not have a 'Value' attribute to parse?");
                        }
                        else
                        {
                            response = response.Replace(match.Groups[0].Value, attr.Value);
                        }
                    }
                    else if (logF != null)
                    {
                        logF("Requested to look for metadata matches for " + matchword + " but that name was not found in the metadata");
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// Walks element names down from the document root. Example: 'Document.ProjectInfo.Number'
        /// selects /Document, then its ProjectInfo child, then the first child of that element with
        /// Name='Number', and returns that child's Value. At the first missing step it logs and
        /// returns null.
        /// </summary>
        private string lookupComplex(XmlDocument xml, string property, Action<string> logF = null)
        {
            // A '/' would add extra steps to the XPath expressions built below, so it is rejected
            // with a FormatException instead of yielding null.
            if (property.Contains("/"))
            {
                throw new FormatException("The metadata property request cannot have a '/' in it?");
            }

            var parts = property.Split('.');

            XmlNode lastNode = null;
            for (int i = 0; i < (parts.Length - 1); i++)
            {
                if (lastNode == null)
                {
                    // The first segment is anchored at the root, so it must name the document
                    // element.
                    lastNode = xml.SelectSingleNode("/" + parts[i]);
                }
                else
                {
                    lastNode = lastNode.SelectSingleNode("./" + parts[i]);
                }
                if (lastNode == null)
                {
                    if (logF != null)
                        logF("Attempted to find complex metadata lookup for parsing, but could not find requested token: " + parts[i] + " in XML");
                    return null;
                }
            }

            var last = parts.Last();
            // Callers pass only strings that contain a dot, so the loop above ran at least once
            // and lastNode is set by this point.
            var actualNode = lastNode.SelectSingleNode("./*[@Name='" + last + "']");
            if (actualNode == null)
            {
                if (logF != null)
                    logF("Attempted to lookup complex metadata " + property + ", and found all EXCEPT the last piece: " + last);
                return null;
            }

            var val = actualNode.Attributes["Value"];
            if (val == null)
            {
                if (logF != null)
                    logF("The metadata xml did not contain a 'Value' attribute?");
                return null;
            }

            return val.Value;
        }
    }
}
