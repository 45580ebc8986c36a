/*
 * Maps an input string to a configured output by case-insensitive lookup in a list of From/To
 * pairs, built from ValueMap elements of an XML element. When nothing matches, it falls back to
 * OverrideDefault or the unchanged input.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Clarity.FileAccessor
{
    public class AttributeChoiceMappingOperation : AttributeMappingOperation
    {
        public List<AttributeChoiceMap> ChoiceMaps { get; set; } = new List<AttributeChoiceMap>();
        public string OverrideDefault { get; set; }
        public override string Execute(string from)
        {
            // A null input comes back as null, even when OverrideDefault is set.
            if (from == null)
                return from;
            // Pairs are checked in list order, so with duplicate From values the earliest one
            // wins; for example "yes" matches a pair with From "YES".
            foreach (var c in this.ChoiceMaps)
            {
                if (c.From!=null && c.From.ToUpper() == from.ToUpper())
                    return c.To;
            }
            // OverrideDefault replaces every unmatched value; when it is unset, the input passes
            // through.
            if (this.OverrideDefault != null)
                return this.OverrideDefault;
            else
                return from;
        }

        public static AttributeMappingOperation FromXML(XElement elem)
        {
            var aMappingUnit = new AttributeChoiceMappingOperation();
            if (elem != null)
            {
                if (elem.Attribute("OverrideDefault") != null)
                {
                    aMappingUnit.OverrideDefault = elem.Attribute("OverrideDefault").Value;
                }
                // Descendants also picks up ValueMap elements nested at any depth, and a pair
                // missing From or To is skipped.
                var valueMaps = elem.Descendants("ValueMap");
                if (valueMaps != null)
                {
                    foreach (var v in valueMaps)
                    {
                        if (v.Attribute("From") != null && v.Attribute("To") != null)
                        {
                            var vMap = new AttributeChoiceMap()
                            {
                                From = v.Attribute("From").Value,
                                To = v.Attribute("To").Value
                            };
                            aMappingUnit.ChoiceMaps.Add(vMap);
                        }
                    }
                }
            }
            return aMappingUnit;
        }
    }

    public class AttributeChoiceMap
    {
        public string From { get; set; }
        public string To { get; set; }
    }
}
