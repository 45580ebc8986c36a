using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Clarity.DistributedTasks.ClarityCloud.Models;
using System.Linq;
using System.Reflection;

namespace Clarity.DistributedTasks.Helpers {
    class TaskParameterConverter {
        /// <summary>
        /// Turns a task configuration XML into a CloudTaskConfiguration. Null or empty XML gives an
        /// empty configuration, and then hasUserSpecificResources is ignored. propsNotFound
        /// collects upper-cased attribute names that match no CloudTaskParameterDefinition property; it is
        /// appended to and never cleared, so it can gather names across calls.
        /// </summary>
        internal static CloudTaskConfiguration TaskParametersAsJSON(string configXML, string hasUserSpecificResources, ref IList<String> propsNotFound) {
            // Attribute names that are known but deliberately have no property; they are never
            // reported as not found.
            IList<string> list = new List<string>(new string[] { "AUTOCOMPLETE", "LEGACYNAME" });

            var params2 = new CloudTaskConfiguration();
            var ptype = typeof(CloudTaskParameterDefinition).GetProperties();
            XmlDocument doc = new XmlDocument();
            if (!string.IsNullOrEmpty(configXML)) {
                // The first top-level node is removed unless it is the configuration element
                // itself (for example an XML declaration before it), so FirstChild below is the
                // configuration element.
                doc.LoadXml(configXML);
                // Remove root configuration node
                if (doc.FirstChild != doc.DocumentElement)
                    doc.RemoveChild(doc.FirstChild);

                // Iterate through each child node which should include a
                // "Validation" and multiple "TaskParameter" nodes
                IEnumerator ienum = doc.FirstChild.ChildNodes.GetEnumerator();          // iterate child nodes
                while (ienum.MoveNext()) {
                    XmlNode node = (XmlNode)ienum.Current;                              // node should be a TaskParameter now
                    // Any child other than comments, Validation or TaskParameter aborts the whole
                    // conversion with an exception.
                    switch (node.Name.ToLower()) {
                        case "#comment":
                            continue;
                        case "validation":
                            // An empty Validation element becomes "NONE".
                            params2.Validation = string.IsNullOrEmpty(node.InnerText) ? "NONE" : node.InnerText;
                            continue;
                        case "taskparameter":
                            // create task parameter and set default values for string properties
                            var tp = new CloudTaskParameterDefinition();

                            // Every string property starts as "" so an attribute left out of the
                            // XML never leaves it null.
                            foreach (var prop in ptype) {
                                var propInfo = ptype.FirstOrDefault(x => x.Name.ToUpper() == prop.Name.ToUpper());
                                if (propInfo != null && propInfo.PropertyType == typeof(String))
                                    propInfo.SetValue(tp, "");  // default it to empty string
                            }

                            // iterate through the parameter attributes
                            if (node.Attributes != null) {
                                IEnumerator aenum = node.Attributes.GetEnumerator();
                                while (aenum.MoveNext()) {
                                    XmlAttribute tpAttr = (XmlAttribute)aenum.Current;
                                    // Attribute names match property names regardless of case;
                                    // values are set as strings, so non-string properties rely on
                                    // SetValue taking a string.
                                    var propInfo = ptype.FirstOrDefault(x => x.Name.ToUpper() == tpAttr.Name.ToUpper());
                                    if (propInfo != null)
                                        propInfo.SetValue(tp, tpAttr.Value);
                                    else if (!propsNotFound.Contains(tpAttr.Name.ToUpper()) && !list.Contains(tpAttr.Name.ToUpper())) {
                                        propsNotFound.Add(tpAttr.Name.ToUpper());
                                    }
                                }
                            }

                            // wrap up special cases
                            if (node.HasChildNodes) {
                                List<string> items = new List<string>();
                                IEnumerator ie2 = node.ChildNodes.GetEnumerator();      // Iterate through Item nodes
                                while (ie2.MoveNext()) {
                                    XmlNode cnode = (XmlNode)ie2.Current;
                                    if (cnode.Name.ToLower() == "#comment")
                                        continue;
                                    // Every non-comment child must carry a name attribute, or this
                                    // throws. Duplicate names are kept only once, in first-seen
                                    // order.
                                    string item = cnode.Attributes.GetNamedItem("name").Value;
                                    if (!items.Contains(item))
                                        items.Add(item);
                                }
                                tp.Items = items;
                            }
                            params2.TaskParameters.Add(tp);
                            continue;
                        default:
                            throw new System.ApplicationException("Invalid XML node name: " + node.Name);
                    }

                }
                if (!string.IsNullOrEmpty(hasUserSpecificResources)) {
                    // Added last, after all parameters from the XML.
                    params2.TaskParameters.Add(CloudTaskParameterDefinition.InternalParameter("CLARITY.USERSPECIFICRESOURCES", hasUserSpecificResources));
                }
            }
            return params2;
        }
    }
}
