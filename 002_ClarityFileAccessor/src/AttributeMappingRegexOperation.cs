/*
 * Rewrites a value using the first match of a case-insensitive regex and an Output template whose
 * [0]–[9] placeholders take the matching groups. FromXml reads Pattern and Output from XML,
 * test-compiles the pattern and clears it when it is invalid, so that Execute then returns input
 * unchanged. Input with no match is returned as is.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Clarity.FileAccessor
{
    public class AttributeMappingRegexOperation : AttributeMappingOperation
    {
        public string Pattern { get; set; }
        public string Output { get; set; }

        public override string Execute(string from)
        {
            if (Pattern == null)
                return from;
            // With no template, the result is group 1; this assignment also stores "[1]" on the
            // instance.
            if (Output == null)
                Output = "[1]";

            Regex regex = new Regex(this.Pattern, RegexOptions.IgnoreCase);
            //only support [0] - [9]
            MatchCollection matchCollection = regex.Matches(from);
            if (matchCollection.Count > 0)
            {
                string val = this.Output;
                // Placeholders are replaced in index order from the first match only; for example,
                // Pattern "(\d+)-(\w+)" with Output "[2]/[1]" on "12-ab" gives "ab/12".
                for (int i = 0; i < 10; i++)//no infinite loops
                {
                    if (i > matchCollection[0].Groups.Count)
                        break;
                    // Stops early once no "[" remains in the result.
                    if (!val.Contains("["))
                        break;
                    if (val.Contains(string.Format("[{0}]", i)))
                    {
                        val = val.Replace(string.Format("[{0}]", i), matchCollection[0].Groups[i].Value);
                    }
                }
                return val;
            }
            else
                return from;
        }

        public static AttributeMappingOperation FromXml(XElement elem)
        {
            var op = new AttributeMappingRegexOperation();

            try
            {
                if (elem != null)
                {
                    if (elem.Attribute("Pattern") != null)
                    {
                        op.Pattern = elem.Attribute("Pattern").Value;
                        try
                        {
                            // The regex is built only to test the pattern; Execute builds its own
                            // with IgnoreCase.
                            Regex regex = new Regex(op.Pattern);
                        }
                        catch (Exception ex)
                        {
                            string invalidPattern = op.Pattern;
                            op.Pattern = null;
                            Trace.WriteLine("Unexpected error creating a regex mapping operation with " + invalidPattern + " " + ex);
                        }

                        //this is optional
                        if (elem.Attribute("Output") != null)
                        {
                            op.Output = elem.Attribute("Output").Value;
                        }
                    }
                }
                return op;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to create AttributeMappingRegexOperation: " + elem.ToString() + " " + ex);
                return op;
            }
        }
    }
}
