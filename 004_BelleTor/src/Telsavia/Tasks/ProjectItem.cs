/*
 * Holds one project file entry with its full and relative paths, an include flag and sizes, and
 * compares product build strings. getBuildNumberFromString extracts a four-digit release number
 * and a build text from a string. CompareBuilds uses that result, a fixed table of build strings
 * treated as equal, and an eight-digit group in the text to order two builds.
 */
using System;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Collections.Generic;

namespace Telsavia.Tasks
{
    /// <summary>
    /// Container for ProjectInfo (and ProjectListInfo)
    /// </summary>
	internal class ProjectItem
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Result of CompareBuilds; Unknown is returned when no rule decides.
        /// </summary>
        public enum BuildComparisonEnum : int
        {
            Unknown,
            Older,
            Equal,
            Later
        }
        /// <summary>
        /// Pairs of full build strings that count as the same build although their texts differ;
        /// CompareBuilds looks up either argument as a key and compares the value with the other
        /// argument.
        /// </summary>
        private static Dictionary<string, string> _EquivalentBuilds = new Dictionary<string, string>()
        {
            {"Autodesk Revit 2015 (Build: 20140903_1530(x64))","Autodesk Revit 2015 (Build: 20140905_0730(x64))"},
            {"Autodesk Revit 2015 (Build: 20150127_1515(x64))", "Autodesk Revit 2015 (Build: 20150127_0715(x64))"},
            {"Autodesk Revit 2015 (Build: 20141119_1515(x64))", "Autodesk Revit 2015 (Build: 20141119_0715(x64))"},
            {"Autodesk Revit 2015 (Build: 20150303_1515(x64))", "Autodesk Revit 2015 (Build: 20150303_0715(x64))"},
            {"Autodesk Revit 2015 (Build: 20150512_1015(x64))", "Autodesk Revit 2015 (Build: 20150511_0715(x64))"},
            {"Autodesk Revit 2015 (Build: 20150702_1515(x64))", "Autodesk Revit 2015 (Build: 20150704_0715(x64))"},
            {"Autodesk Revit 2015 (Build: 20151007_1515(x64))", "Autodesk Revit 2015 (Build: 20151008_0715(x64))"}
        };


        public string FullPath { get; set; }
        public string Project { get; set; }

        /// <summary>
        /// The setter strips leading slashes and backslashes through setRelative; the getter
        /// returns the stored result.
        /// </summary>
        public string RelativePath
        {
            get
            {
                return _relativePath;
            }
            set
            {
                setRelative(value);
            }
        }

        public bool Include { get; set; }
        public long ModelFileSize { get; set; }
        public long SupportFileSize { get; set; }

        private string _relativePath = string.Empty;

        /// <summary>
        /// New items are included by default.
        /// </summary>
        public ProjectItem()
        {
            this.Include = true;
        }

        public override string ToString()
        {
            return RelativePath;
        }

        /// <summary>
        /// Returns the release number, or -2, -3 or -4 when parsing fails, and sets buildNumber to
        /// the build text, or to an empty string for a bare four-digit input. Patterns are tried in
        /// order: the full product string, exactly four digits starting with 20, then text starting
        /// with such four digits.
        /// </summary>
        public static int getBuildNumberFromString(string build1, ref string buildNumber)
        {
            // Group 1 is a four-digit number starting with 20 after the product name; group 2 is
            // the text after "Build:" up to the last closing parenthesis, e.g. "
            // 12345678_0100(x64)" for "(Build: 12345678_0100(x64))".
            Regex regex = new Regex(@".*Autodesk Revit.+(20[0-9][0-9]).+\(Build:(.+)\)", RegexOptions.IgnoreCase);
            Match match = regex.Match(build1);

            Regex regex2 = new Regex(@"^20[0-9][0-9]$", RegexOptions.IgnoreCase);
            Match match2 = regex2.Match(build1);

            Regex regex3 = new Regex(@"^(20[0-9][0-9]).+", RegexOptions.IgnoreCase);
            Match match3 = regex3.Match(build1);
            int iBuildNumber = -1;
            buildNumber = "";

            if (match.Success)
            {
                if (!int.TryParse(match.Groups[1].Value, out iBuildNumber))
                {
                    log.Error("Error trying to parse build number1: " + build1 + " match value: " + match.Groups[1].Value);
                    return (-2);
                }
                buildNumber = match.Groups[2].Value;
            }
            else if (match2.Success)
            {
                // A bare four-digit input gives the number and leaves buildNumber empty, so
                // CompareBuilds can only compare it by release number.
                if (!int.TryParse(match2.Groups[0].Value, out iBuildNumber))
                {
                    log.Error("Error trying to parse build number2: " + build1 + " match value: " + match2.Groups[0].Value);
                    return (-3);
                }

            }
            else
            {
                // Also reached when no pattern matches; the empty group then fails to parse and -4
                // is returned. For "2030 beta" the number is 2030 and buildNumber is the whole
                // input.
                if (!int.TryParse(match3.Groups[1].Value, out iBuildNumber))
                {
                    log.Error("Error trying to parse build number3: " + build1 + " match value: " + match3.Groups[1].Value);
                    return -4;
                }
                buildNumber = match3.Groups[0].Value;
            }

            return iBuildNumber;
        }

        public static BuildComparisonEnum CompareBuilds(string build1, string build2)
        {
            // Checks in order: identical build texts, the equivalence table, release numbers, the
            // eight-digit group, and finally equal release numbers.
            if (build1 == null)
            {
                throw new ArgumentNullException("build1");
            }
            if (build2 == null)
            {
                throw new ArgumentNullException("build2");
            }
            string bn1 = "";
            string bn2 = "";

            int buildNum1 = getBuildNumberFromString(build1, ref bn1);
            int buildNum2 = getBuildNumberFromString(build2, ref bn2);

            bool areEqual = false;
            // Equal build texts decide at once only when both are non-empty, so two bare
            // four-digit inputs go on to the later checks.
            if (!string.IsNullOrEmpty(bn1) && !string.IsNullOrEmpty(bn2))
            {
                areEqual = bn1 == bn2;
                if (areEqual)
                {
                    return BuildComparisonEnum.Equal;
                }
            }
            if (!areEqual)
            {
                // When build1 is a key, only its entry is consulted; build2's entry is checked
                // only if build1 is not a key.
                if (_EquivalentBuilds.ContainsKey(build1))
                {
                    areEqual = _EquivalentBuilds[build1] == build2;
                    if (areEqual)
                    {
                        return BuildComparisonEnum.Equal;
                    }
                }
                else if (_EquivalentBuilds.ContainsKey(build2))
                {
                    areEqual = _EquivalentBuilds[build2] == build1;
                    if (areEqual)
                    {
                        return BuildComparisonEnum.Equal;
                    }
                }
            }



            // Different release numbers decide Older or Later, and the negative error codes from
            // getBuildNumberFromString take part like any other number.
            if (buildNum1 != buildNum2)
            {
                if (buildNum1 < buildNum2)
                {
                    return BuildComparisonEnum.Older;
                }
                else if (buildNum1 > buildNum2)
                {
                    return BuildComparisonEnum.Later;
                }
            }

            // Both strings need eight digits, an underscore, four digits and a parenthesised text;
            // only the eight digits are compared as a number, so "12345678_0100(a)" and
            // "12345678_0900(b)" are Equal, and "12345677_0100(a)" against "12345678_0100(a)" is
            // Older.
            Regex regex3 = new Regex(".*([0-9]{8})_([0-9]{4})\\((.+)\\)");
            Match match = regex3.Match(build1);
            Match match2 = regex3.Match(build2);
            if (match.Success && match2.Success)
            {
                int importantVal1 = int.Parse(match.Groups[1].Value);
                int importantVal2 = int.Parse(match2.Groups[1].Value);
                if (importantVal1 < importantVal2)
                {
                    return BuildComparisonEnum.Older;
                }
                else if (importantVal1 == importantVal2)
                {
                    return BuildComparisonEnum.Equal;
                }
                else if (importantVal1 > importantVal2)
                {
                    return BuildComparisonEnum.Later;
                }
                return BuildComparisonEnum.Unknown;
            }

            // The same release number without comparable build texts, e.g. two bare four-digit
            // inputs, counts as Equal.
            if (buildNum1 == buildNum2)
            {
                return BuildComparisonEnum.Equal;
            }

            return BuildComparisonEnum.Unknown;
        }

        /// <summary>
        /// Null or empty is stored unchanged; otherwise leading slashes and backslashes are
        /// removed, so "\proj\a" is stored as "proj\a".
        /// </summary>
        private void setRelative(string val)
        {
            if (string.IsNullOrEmpty(val))
            {
                _relativePath = val;
                return;
            }
            _relativePath = val.TrimStart('\\', '/');
        }


    }
}
