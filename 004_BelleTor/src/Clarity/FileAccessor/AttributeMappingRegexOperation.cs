/*
 * A transform operation that rewrites a value with a case-insensitive regular expression. The
 * result is built from an Output template whose [n] tokens stand for capture groups. FromXml
 * builds the operation from the Pattern and Output attributes. It discards a pattern that fails to
 * compile, so Execute then passes values through unchanged.
 */
using System;
using System.Linq;

using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Xml.Linq;

namespace Clarity.FileAccessor
{
    class AttributeMappingRegexOperation : TransformOperation
    {
        public string Pattern { get; set; }
        public string Output { get; set; }
        
        /// <summary>
        /// Only the first match is used. Example: with Pattern '(\d+)-(\w+)' and Output '[2]/[1]',
        /// the input 'Rev 12-AB' gives 'AB/12'. When nothing matches, the input is returned as is.
        /// </summary>
        public override string Execute(string from)
        {
            if (Pattern == null)
            {
                return from;
            }

            
            if (Output == null)
            {
                // A missing Output defaults to '[1]', the first capture group, and this default is
                // stored on the property.
                Output = "[1]";
            }

            Regex rgx = new Regex(Pattern, RegexOptions.IgnoreCase);
            MatchCollection collection = rgx.Matches(from);

            if (collection.Count > 0)
            {
                string result = Output;
                // Tokens [0] to [9] are the candidates, and the loop stops early once the result
                // no longer contains '['.
                for (int i = 0; i < 10; i++)
                {
                    if (i > collection[0].Groups.Count)
                        break;
                    if(!result.Contains("["))
                        break;
                    if(result.Contains(string.Format("[{0}]", i)))
                    {
                        result = result.Replace(string.Format("[{0}]", i), collection[0].Groups[i].Value);
                    }
                }

                return result;
            }

            return from;
        }

        public static TransformOperation FromXml(XElement elem)
        {
            AttributeMappingRegexOperation res = new AttributeMappingRegexOperation();
            try
            {
                if (elem != null && elem.Attribute("Pattern") != null)
                {
                    res.Pattern = elem.Attribute("Pattern").Value;
                    try
                    {
                        // The regex is built here only to check that the pattern compiles; Execute
                        // builds its own case-insensitive instance.
                        Regex rgx = new Regex(res.Pattern);
                    }
                    catch (Exception ex)
                    {
                        res.Pattern = null;
                        Trace.WriteLine("Unexpected error creating a regex mapping operation with " + res.Pattern + " " + ex);
                    }
                    if (elem.Attribute("Output") != null)
                    {
                        res.Output = elem.Attribute("Output").Value;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to create AttributeMappingRegexOperation: " + elem + " " + ex);
            }

            return res;
        }
    }
}
