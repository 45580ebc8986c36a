using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Telsavia.Tasks
{
    /// <summary>
    /// Holds one monitored model file's paths, an include flag and the measured model and support
    /// sizes, plus static helpers that order application build strings.
    /// </summary>
    public class RevitFile
    {
        private static log4net.ILog log = log4net.LogManager.GetLogger( System.Reflection.MethodBase.GetCurrentMethod().DeclaringType );

        /// <summary>
        /// Dictionary of builds that the provider thinks are the same even though the build numbers (YYYYMMDD) are different.
        /// Dictionary allows for easy lookup from both perspectives (Build1 key -> contains Build2 value and BuildN key -> contains Build Value for two builds)
        /// The default is to say they are different if build number is different but in some cases this is a problem for instance if you are verifying a
        /// revit server commit where the server commited a file but somehow it changed the build version.  Or just when testing as the build dates may be 
        /// different even though the build is official the same as the source used to do the testing within ACES.
        /// </summary>
        private static Dictionary<string, string> _EquivalentBuilds = new Dictionary<string, string>()
        {
            {"Autodesk Revit 2015 (Build: 20140903_1530(x64))", "Autodesk Revit 2015 (Build: 20140905_0730(x64))"},
            {"Autodesk Revit 2015 (Build: 20150127_1515(x64))", "Autodesk Revit 2015 (Build: 20150127_0715(x64))"},
            {"Autodesk Revit 2015 (Build: 20141119_1515(x64))", "Autodesk Revit 2015 (Build: 20141119_0715(x64))"},
            {"Autodesk Revit 2015 (Build: 20150303_1515(x64))", "Autodesk Revit 2015 (Build: 20150303_0715(x64))"},
            {"Autodesk Revit 2015 (Build: 20150512_1015(x64))", "Autodesk Revit 2015 (Build: 20150511_0715(x64))"},
            {"Autodesk Revit 2015 (Build: 20150702_1515(x64))", "Autodesk Revit 2015 (Build: 20150704_0715(x64))"},
            {"Autodesk Revit 2015 (Build: 20151007_1515(x64))", "Autodesk Revit 2015 (Build: 20151008_0715(x64))"}
        };

        private string _relativePath = string.Empty;
        public string FullPath { get; set; }
        public string Project { get; set; }

        public string RelativePath
        {
            get { return _relativePath; }

            set { setRelative(value); }
        }

        public bool Include { get; set; } // flag to indicate whether this file should be included in the collection

        public long ModelFileSize { get; set; }

        public long SupportFileSize { get; set; }

        public RevitFile()
        {
            Include = true;
        }

        public override string ToString()
        {
            return RelativePath;
        }

        public enum BuildComparisonEnum
        {
            Unknown = 0,
            Older = 1,
            Equal = 2,
            Later = 3

        };

        /// <summary>
        /// Returns the four-digit release year and sets buildNumber to the text inside "(Build:
        /// ...)". Parse failures return -2, -3 or -4, and those values then order before any real
        /// year in CompareBuilds.
        /// </summary>
        public static int getBuildNumberFromString(string build1, ref string buildNumber)
        {
            // Pattern 1 takes the full product string. For "Autodesk Revit 2015 (Build:
            // 20140903_1530(x64))" it yields 2015 and " 20140903_1530(x64)", with a leading space
            // and without the final parenthesis.
            Regex buildRegex1 = new Regex(@".*Autodesk Revit.+(20[0-9][0-9]).+\(Build:(.+)\)", RegexOptions.IgnoreCase);
            Match build1Match = buildRegex1.Match(build1);


            // Pattern 2 takes a bare year such as "2015". On that path buildNumber stays empty, so
            // the exact build-number match in CompareBuilds is skipped.
            Regex buildRegex2 = new Regex(@"^20[0-9][0-9]$", RegexOptions.IgnoreCase);
            Match build2Match = buildRegex2.Match(build1);

            // Pattern 3 takes any string that starts with a year. Here buildNumber is the whole
            // input, so "2015 x" and "2015 y" are never exact matches.
            Regex buildRegex3 = new Regex(@"^(20[0-9][0-9]).+", RegexOptions.IgnoreCase);
            Match build3Match = buildRegex3.Match(build1);

            int buildNumberInt = -1;
            buildNumber = "";

            if (build1Match.Success)
            {
                if (!Int32.TryParse(build1Match.Groups[1].Value, out buildNumberInt))
                {
                    log.Error("Error trying to parse build number1: " + build1 + " match value: " + build1Match.Groups[1].Value);
                    return -2;
                }
                else
                {
                    buildNumber = build1Match.Groups[2].Value;
                }

            }
            else if (build2Match.Success)
            {
                if (!Int32.TryParse(build2Match.Groups[0].Value, out buildNumberInt))
                {
                    log.Error("Error trying to parse build number2: " + build1 + " match value: " + build2Match.Groups[0].Value);
                    return -3;
                }

            }
            else
            {
                // When none of the patterns match, group 1 is empty, TryParse fails and the method
                // returns -4.
                if (!Int32.TryParse(build3Match.Groups[1].Value, out buildNumberInt))
                {
                    log.Error("Error trying to parse build number3: " + build1 + " match value: " + build3Match.Groups[1].Value);
                    return -4;
                }
                else
                {
                    buildNumber = build3Match.Groups[0].Value;
                }
            }

            return buildNumberInt;
        }

        /// <summary>
        /// Checks are tried in order: exact build-number text, then the equivalence table, then the
        /// release year, then the eight-digit date. The first check that decides the result wins.
        /// </summary>
        public static BuildComparisonEnum CompareBuilds(string build1, string build2)
        {
            if (build1 == null)
            {
                throw new ArgumentNullException(nameof(build1));
            }
            if (build2 == null)
            {
                throw new ArgumentNullException(nameof(build2));
            }

            string buildNumber1 = "";
            string buildNumber2 = "";

            int b1Int = getBuildNumberFromString(build1, ref buildNumber1);
            int b2Int = getBuildNumberFromString(build2, ref buildNumber2);

            bool check = false;
            if (!string.IsNullOrEmpty(buildNumber1) && !string.IsNullOrEmpty(buildNumber2))
            {
                //compare just the numbers in YYYYMMDD_XXXX format if they are present
                check = buildNumber1 == buildNumber2;
                if (check)
                {
                    return BuildComparisonEnum.Equal;
                }
            }

            //Doesn't match try the whole string comparison
            if (!check)
            {
                if (_EquivalentBuilds.ContainsKey(build1))
                {
                    check = _EquivalentBuilds[build1] == build2;
                    if (check)
                    {
                        return BuildComparisonEnum.Equal;
                    }
                }
                else if (_EquivalentBuilds.ContainsKey(build2))
                {
                    check = _EquivalentBuilds[build2] == build1;
                    if (check)
                    {
                        return BuildComparisonEnum.Equal;
                    }
                }
            }

            //Make sure the version matches
            if (b1Int != b2Int)
            {
                // Different years decide the result before any date is looked at. For example, a
                // 2016 build is Later than any 2015 build, whatever their dates say.
                if (b1Int < b2Int)
                {
                    return BuildComparisonEnum.Older;
                }
                else if (b1Int > b2Int)
                {
                    return BuildComparisonEnum.Later;
                }
            }


            // The date step is reached only when both years are equal, including the case where
            // both failed to parse. Only the eight digits are compared and the _XXXX time part is
            // ignored, so 20150127_1515 and 20150127_0715 count as Equal.
            Regex buildRegex = new Regex(@".*([0-9]{8})_([0-9]{4})\((.+)\)");

            Match match1 = buildRegex.Match(build1);
            Match match2 = buildRegex.Match(build2);

            if (match1.Success && match2.Success)
            {

                //Build numbers start with YYYYMMDD_XXXX but some of the builds are off in the date here and there.

                int b1DateInt = Int32.Parse(match1.Groups[1].Value);
                int b2DateInt = Int32.Parse(match2.Groups[1].Value);

                if (b1DateInt < b2DateInt)
                {
                    return BuildComparisonEnum.Older;
                }
                else if (b1DateInt == b2DateInt)
                {
                    return BuildComparisonEnum.Equal;
                }
                else if (b1DateInt > b2DateInt)
                {
                    return BuildComparisonEnum.Later;
                }

                // This point cannot be reached, because the three comparisons above cover every
                // pair of integers.
                return BuildComparisonEnum.Unknown;
            }
            else
            {
                //handle some okay but slightly different builds, i.e. where a build number can be twice in a string
                if (b1Int == b2Int)
                {
                    return BuildComparisonEnum.Equal;
                }

                return BuildComparisonEnum.Unknown;
            }
        }

        /// <summary>
        /// Leading slashes and backslashes are removed, so "\\proj\\a.rvt" is stored as
        /// "proj\\a.rvt". Null and empty values are kept as given.
        /// </summary>
        private void setRelative(string val)
        {
            if (string.IsNullOrEmpty(val))
                _relativePath = val;
            else
                _relativePath = val.TrimStart('\\', '/');
        }
    }
}
