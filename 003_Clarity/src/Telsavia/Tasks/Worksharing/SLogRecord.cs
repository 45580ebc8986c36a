/*
 * Parses one SLOG line into its session id, timestamp, tag and content, and marks session headers.
 * SLogFile uses lines that do not match only as sources of a user or time bias, through
 * ExtractUser and ExtractTimeBias. User, TimeBias and TimeBiasDate start empty and are set by
 * SLogFile after parsing.
 */
using System;
using System.Text.RegularExpressions;

namespace Telsavia.Tasks.Worksharing
{

    /// <summary>
    /// Extracts information from the SLOG file
    /// </summary>
    /// SLOG files look like this
    /// Id Timestamp                         Tag   Content
    /// 000001B4 2012-09-02 02:24:55.949 -07:00  >   LogfileVersion=2012
    /// 000001B4 2012-09-02 02:24:55.966 -07:00  >   computer="...",os="x64 0x0000000000000930 (microsoft windows 7 business edition service pack 1 build 7601)",cpu=8 * "intel(r) core(tm) i7-3610qm cpu @ 2.30ghz" ...

    internal class SLogRecord
    {

        private static string PatternContent = @"(?<Content>(.+))";
        private static string PatternHex = @"(?<Id>[a-fA-F\d]{8})";
        /// <summary>
        /// The tag is a single '&lt;', '&gt;' or '.' character.
        /// </summary>
        private static string PatternTag = @"(?<Tag><|>|\.{1})";
        private static string PatternTime = @"(?<Time>(\d){4}-(\d){2}-(\d){2} (\d){2}:(\d){2}:(\d){2}.(\d){3})";
        private static string Space = " ";
        private static string SessionHead = @"Session";

        /// <summary>
        /// Unanchored: an id of eight hex digits, a space, the timestamp, a space, then the tag
        /// followed directly by the rest of the line as Content.
        /// </summary>
        private static Regex LineRegex = new Regex(PatternHex + Space + PatternTime + Space + PatternTag + PatternContent);

        private static Regex HeaderRegex = new Regex
(
    PatternHex + Space + PatternTime + ".+\\n user=\\042(?<User>.+)\\042\\n build=\\042(?<Build>.+)\\042\\n journal=\\042(?<Journal>.+)\\042" + "\n host=(?<IP>\\S+)" + Space + "\\042(?<MachineName>.+)\\042\\n server=(?<Server>.+)\n central=\\042(?<Central>.+)\\042"
);
        private static Regex UserRegex = new Regex("user=\\042(?<User>.+)\\042");
        /// <summary>
        /// The bias may carry a leading minus sign and must then start with a digit; a single
        /// digit is enough.
        /// </summary>
        private static Regex TimeBiasRegex = new Regex("timebias=(-?[0-9].*)");

        private bool _parsed;
        private string _content;
        private string _fullLine;
        private string _tag;
        private string _uid;
        private bool _isHeader;
        private DateTime _time = DateTime.MinValue;

        internal string Uid { get { return _uid; } }
        internal DateTime Date { get { return _time; } set { _time = value; } }
        internal string Tag { get { return _tag; } }
        internal string Content { get { return _content; } }
        internal bool IsParsed { get { return _parsed; } }
        internal bool IsHeader { get { return _isHeader; } }
        internal string User { get; set; }
        public double TimeBias { get; internal set; }
        public DateTime TimeBiasDate { get; internal set; }

        internal SLogRecord(string line)
        {
            _fullLine = line;
            var match = LineRegex.Match(_fullLine);

            if (match.Success)
            {
                _parsed = true;
                _uid = match.Groups["Id"].Value;
                // DateTime.Parse throws FormatException for digits that form no real date, such as
                // month 13, and the exception leaves the constructor.
                _time = DateTime.Parse(match.Groups["Time"].Value);
                _tag = match.Groups["Tag"].Value;
                _content = match.Groups["Content"].Value;

                // A header is a '>' line whose content begins with Session; SLogFile reads its
                // user from the next line.
                if (_tag == ">" && _content.StartsWith(SessionHead))
                {
                    _isHeader = true;
                }
            }
        }

        /// <summary>
        /// Also stores the value in User as a side effect; the greedy User group runs to the last
        /// matching closing delimiter on the line.
        /// </summary>
        internal string ExtractUser(string line)
        {
            var match = UserRegex.Match(line);
            if (!match.Success)
                return null;
            User = match.Groups["User"].Value;
            return User;
        }

        internal string ExtractTimeBias(string line)
        {
            var match = TimeBiasRegex.Match(line);
            if (!match.Success)
                return null;
            return match.Groups[1].Value;
        }

        public override string ToString()
        {
            // Uses the raw time, not TimeBiasDate.
            return _time.ToShortTimeString() + ": " + _uid + ":" + _content;
        }
    }

}
