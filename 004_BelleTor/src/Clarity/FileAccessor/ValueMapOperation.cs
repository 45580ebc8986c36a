/*
 * A transform operation that swaps a value for another using a list of From/To pairs compared
 * case-insensitively. Unmatched values fall back to OverrideDefault, or to the input itself when
 * no override is set. FromXML fills the operation from the OverrideDefault attribute and the
 * nested ValueMap elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Clarity.FileAccessor
{
    class ValueMapOperation : TransformOperation
    {
        public List<ValueMap> ChoiceMaps { get; set; } = new List<ValueMap>();
        public string OverrideDefault { get; set; }

        /// <summary>
        /// The first pair in list order wins. Example: with pairs ('a','Alpha') and ('A','Other'),
        /// the input 'A' becomes 'Alpha'. With OverrideDefault 'N/A', an unmatched 'B' becomes
        /// 'N/A' instead of 'B'. A null input returns null even when an override is set.
        /// </summary>
        public override string Execute(string from)
        {
            if (from == null)
            {//garbage in , garbage out
                return from;
            }

            foreach (ValueMap choice in ChoiceMaps)
            {
                if (choice.From != null)
                {
                    if (choice.From.ToUpper() == from.ToUpper())
                    {
                        return choice.To;
                    }
                }
            }

            if(OverrideDefault != null)
            {
                //return the 'Clear Value' that we have been provided
                return OverrideDefault;
            }

            //we did not find a match, so return the same that was provided
            return from;
        }

        public static TransformOperation FromXML(XElement elem)
        {
            ValueMapOperation res = new ValueMapOperation();
            if (elem != null)
            {
                if (elem.Attribute("OverrideDefault") != null)
                {
                    res.OverrideDefault = elem.Attribute("OverrideDefault").Value;
                }

                // Descendants rather than direct children, so ValueMap elements nested at any
                // depth are collected. Elements missing From or To are skipped.
                IEnumerable<XElement> elems = elem.Descendants("ValueMap");
                if (elems != null)
                {
                    foreach (XElement e in elems)
                    {
                        if (e.Attribute("From") != null && e.Attribute("To") != null)
                        {
                            ValueMap actual = new ValueMap() { From = e.Attribute("From").Value, To = e.Attribute("To").Value };
                            res.ChoiceMaps.Add(actual);
                        }
                    }
                }
            }

            return res;
        }
    }

    /// <summary>
    /// One From/To pair. Pairs whose From is null are passed over by Execute.
    /// </summary>
    class ValueMap
    {
        public string From { get; set; }
        public string To { get; set; }
    }
}
