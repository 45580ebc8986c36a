using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Telsavia.Tasks
{
    /// <summary>
    /// Used to determine whether a file should be included or exluded, based on it matching various tests such as contains, endswith, equals, etc.
    /// </summary>
	internal class FileFilter
    {
        /// <summary>
        /// Shared by all filters; Regex evaluations are logged at debug level.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Type of test which is to be performed.
        /// </summary>
        public enum FilterTypeEnum
        {
            Unknown, StartsWith, EndsWith, Contains, Regex, Equals
        }

        /// <summary>
        /// is this file to be included or excluded?
        /// </summary>
        public bool Include => _Include;
        /// <summary>
        /// Type of test being performed. This is a string and can be anything clarity supports (StartsWith, EndsWith, Contains, Equals)
        /// </summary>
        public string FilterType => _FilterType;
        /// <summary>
        /// Text which is used to test.
        /// </summary>
        public string Text => _Text;

        /// <summary>
        /// Filters include by default.
        /// </summary>
        private bool _Include = true;
        private string _FilterType;
        private string _Text;

        private Regex _regex;
        private FilterTypeEnum _fType;

        /// <summary>
        /// Constructor that takes three arguments, (bool) Include, (string) FilterType, (string) Test
        /// </summary>
        /// <param name="include"></param>
        /// <param name="filterType"></param>
        /// <param name="text"></param>
        public FileFilter(bool include, string filterType, string text)
        {
            this._Include = include;
            _FilterType = filterType;
            // Plain-text patterns are normalised to forward slashes so they match paths written
            // with either separator. Regex text is kept as is because a backslash is an escape
            // there. A null filterType skips this but fails later in setup.
            if (filterType != null && filterType.ToUpper() != "REGEX")
            {
                // Throws NullReferenceException if text is null for a plain-text filter.
                _Text = text.Replace('\\', '/');
            }
            else
            {
                _Text = text;
            }
            // Parsing here makes a bad filter type or regex fail at construction, not at first
            // use.
            this.setup();
        }

        public override string ToString()
        {
            return (_Include ? "Include" : "Exclude") + " " + _FilterType + " " + _Text;
        }

        /// <summary>
        /// Performs the an evaluation against a file path to see if it matches this instance's filter criteria.
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public bool Test(string text)
        {
            // Repeated here because the parsed type is cached; the call costs nothing after the
            // first success.
            this.setup();
            if (text == null)
            {
                text = string.Empty;
            }
            switch (_fType)
            {
                case FilterTypeEnum.Contains:
                    // A pattern such as "/a.rvt" is treated as a whole-name match against a path
                    // without a leading slash, for example "a.rvt", which is exactly one character
                    // shorter.
                    if (_Text.StartsWith("/") && _Text.ToUpper().EndsWith(".RVT") && !text.StartsWith("/"))
                    {
                        if (_Text.Length == (text.Length + 1))
                        {
                            return (text.ToUpper() == _Text.TrimStart('/').ToUpper());
                        }
                    }
                    // All text tests ignore case. Only the pattern is normalised to forward
                    // slashes, so a path containing backslashes does not match.
                    return text.ToUpper().Contains(_Text.ToUpper());
                case FilterTypeEnum.EndsWith:
                    return text.ToUpper().EndsWith(_Text.ToUpper());
                case FilterTypeEnum.StartsWith:
                    // Leading slashes are ignored on both sides, so "/proj" and "proj" match the
                    // same paths.
                    return text.TrimStart('/').ToUpper().StartsWith(_Text.TrimStart('/').ToUpper());
                case FilterTypeEnum.Regex:
                    _log.Debug("Evaluating FileFilter Regex: " + _Text + " against: " + text);
                    if (_regex.IsMatch(text) == false)
                    {
                        // Retried with a leading "//" and then with exactly one leading "/", so
                        // patterns that expect a rooted path still match relative input.
                        if (_regex.IsMatch("//" + text)) //didn't match? Try other possibilities
                        {
                            return true;
                        }
                        if (_regex.IsMatch("/" + text.TrimStart('/')))
                        {
                            return true;
                        }
                        return false;
                    }
                    return true;
                case FilterTypeEnum.Equals:
                    // Compares ignoring case and leading slashes.
                    return string.Compare(text.TrimStart('/'), _Text.TrimStart('/'), true) == 0;
                default:
                    throw new ApplicationException("Unrecognized Filter Type: " + _fType.ToString());
            }
        }

        /// <summary>
        /// Used to translate strings into FilterTypeEnums and compile Regexes.
        /// </summary>
        private void setup()
        {
            // Unknown marks that parsing has not happened yet. An unrecognised type name throws
            // ArgumentException here on every call.
            if (_fType == FilterTypeEnum.Unknown)
            {
                _fType = (FilterTypeEnum)Enum.Parse(typeof(FilterTypeEnum), _FilterType, true);
                if (_fType == FilterTypeEnum.Regex)
                {
                    try
                    {
                        if (string.IsNullOrEmpty(_Text))
                        {
                            throw new ApplicationException("Why is Regex value null/empty for this FileFilter?");
                        }
                        // Case is ignored, matching the other filter types.
                        _regex = new Regex(_Text, RegexOptions.IgnoreCase);
                    }
                    catch
                    {
                        _log.Error("Error in Project FileFilter Regex: " + _Text);
                        // Rethrown after logging so a bad pattern stops use of the filter and is
                        // not treated as a non-match.
                        throw;
                    }

                }

            }
        }

    }
}
