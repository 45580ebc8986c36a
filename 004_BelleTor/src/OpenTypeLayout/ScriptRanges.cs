/*
 * Keeps a fixed static table that maps each script tag to an inclusive code-point range, filled
 * once by the static constructor. GetScriptRange looks up a tag. FindScriptRange works the other
 * way: it scans the table for the range that holds a code point and falls back to a fixed tag with
 * a one-point range when none does. LatinScript exposes a separate pair that repeats the first
 * entry's tag and range.
 */
using TextShaping;
using Fonts;
using System.Collections.Generic;

namespace OpenTypeLayout
{
    internal class ScriptRanges
    {
        /// <summary>
        /// Runs once before any member is first used, so scripts and latinScript are set whenever
        /// they are read.
        /// </summary>
        static ScriptRanges()
        {
            // Built as its own BidiRun rather than taken from the dictionary, so the two objects
            // are distinct even though their values match.
            latinScript = new KeyValuePair<ScriptTag, BidiRun>((ScriptTag)1818326126, new BidiRun(0, 127));
            // Capacity 75 is above the number of entries added here, so these adds never resize
            // the dictionary.
            scripts = new Dictionary<ScriptTag, BidiRun>(75);
            // Add throws on a repeated key, so a duplicated tag in this list would make the static
            // constructor fail.
            scripts.Add((ScriptTag)1818326126, new BidiRun(0, 127));
            scripts.Add((ScriptTag)1634885986, new BidiRun(1536, 1791));
            scripts.Add((ScriptTag)1634889070, new BidiRun(1328, 1423));
            scripts.Add((ScriptTag)1650551913, new BidiRun(6912, 7039));
            scripts.Add((ScriptTag)1650814567, new BidiRun(2432, 2559));
            scripts.Add((ScriptTag)1651470447, new BidiRun(12544, 12591));
            scripts.Add((ScriptTag)1651663209, new BidiRun(10240, 10495));
            scripts.Add((ScriptTag)1651861353, new BidiRun(6656, 6687));
            scripts.Add((ScriptTag)1651861604, new BidiRun(5952, 5983));
            scripts.Add((ScriptTag)1667329651, new BidiRun(6320, 6399));
            scripts.Add((ScriptTag)1667785069, new BidiRun(43520, 43615));
            scripts.Add((ScriptTag)1667786098, new BidiRun(5024, 5119));
            scripts.Add((ScriptTag)1668247668, new BidiRun(11392, 11519));
            scripts.Add((ScriptTag)1668903532, new BidiRun(1024, 1279));
            scripts.Add((ScriptTag)1684371041, new BidiRun(2304, 2431));
            scripts.Add((ScriptTag)1702127721, new BidiRun(4608, 4799));
            scripts.Add((ScriptTag)1734700914, new BidiRun(4256, 4351));
            scripts.Add((ScriptTag)1735156071, new BidiRun(11264, 11359));
            scripts.Add((ScriptTag)1735550315, new BidiRun(880, 1023));
            scripts.Add((ScriptTag)1735748210, new BidiRun(2688, 2815));
            scripts.Add((ScriptTag)1735750261, new BidiRun(2560, 2687));
            scripts.Add((ScriptTag)1751215719, new BidiRun(44032, 55215));
            scripts.Add((ScriptTag)1751215727, new BidiRun(5920, 5951));
            scripts.Add((ScriptTag)1751474802, new BidiRun(1424, 1535));
            scripts.Add((ScriptTag)1801547361, new BidiRun(12352, 12447));
            scripts.Add((ScriptTag)1784772193, new BidiRun(43392, 43487));
            scripts.Add((ScriptTag)1802396769, new BidiRun(3200, 3327));
            scripts.Add((ScriptTag)1801546857, new BidiRun(43264, 43311));
            scripts.Add((ScriptTag)1802005874, new BidiRun(6016, 6143));
            scripts.Add((ScriptTag)1818324847, new BidiRun(3712, 3839));
            scripts.Add((ScriptTag)1818587235, new BidiRun(7168, 7247));
            scripts.Add((ScriptTag)1818848610, new BidiRun(6400, 6479));
            scripts.Add((ScriptTag)1835825517, new BidiRun(3328, 3455));
            scripts.Add((ScriptTag)1836019303, new BidiRun(6144, 6319));
            scripts.Add((ScriptTag)1836674418, new BidiRun(4096, 4255));
            scripts.Add((ScriptTag)1952541813, new BidiRun(6528, 6623));
            scripts.Add((ScriptTag)1852534639, new BidiRun(1984, 2047));
            scripts.Add((ScriptTag)1869046125, new BidiRun(5760, 5791));
            scripts.Add((ScriptTag)1869374315, new BidiRun(7248, 7295));
            scripts.Add((ScriptTag)1869773153, new BidiRun(2816, 2943));
            scripts.Add((ScriptTag)1885888871, new BidiRun(43072, 43135));
            scripts.Add((ScriptTag)1919577703, new BidiRun(43312, 43359));
            scripts.Add((ScriptTag)1920298610, new BidiRun(5792, 5887));
            scripts.Add((ScriptTag)1935766898, new BidiRun(43136, 43231));
            scripts.Add((ScriptTag)1936289384, new BidiRun(3456, 3583));
            scripts.Add((ScriptTag)1937075812, new BidiRun(7040, 7103));
            scripts.Add((ScriptTag)1937337455, new BidiRun(43008, 43055));
            scripts.Add((ScriptTag)1937338979, new BidiRun(1792, 1871));
            scripts.Add((ScriptTag)1952935015, new BidiRun(5888, 5919));
            scripts.Add((ScriptTag)1952540514, new BidiRun(5984, 6015));
            scripts.Add((ScriptTag)1952541797, new BidiRun(6480, 6527));
            scripts.Add((ScriptTag)1952542060, new BidiRun(2944, 3071));
            scripts.Add((ScriptTag)1952803957, new BidiRun(3072, 3199));
            scripts.Add((ScriptTag)1952997729, new BidiRun(1920, 1983));
            scripts.Add((ScriptTag)1952997737, new BidiRun(3584, 3711));
            scripts.Add((ScriptTag)1953063540, new BidiRun(3840, 4095));
            scripts.Add((ScriptTag)1952869991, new BidiRun(11568, 11647));
            scripts.Add((ScriptTag)1986095465, new BidiRun(42240, 42559));
            scripts.Add((ScriptTag)2036951401, new BidiRun(40960, 42127));
        }

        /// <summary>
        /// Returns the stored BidiRun, or null for a tag that is not in the table.
        /// </summary>
        internal static BidiRun GetScriptRange(ScriptTag tag)
        {
            if (scripts.ContainsKey(tag))
                return scripts[tag];
            return null;
        }

        /// <summary>
        /// Scans the entries and compares both ends of each range inclusively. For example, 65
        /// falls in 0..127 and returns that entry's tag and range, while 19968 matches no entry and
        /// returns the fallback tag with BidiRun(19968, 19968).
        /// </summary>
        internal static KeyValuePair<ScriptTag, BidiRun> FindScriptRange(int codePoint)
        {
            // Returns on the first hit, so if ranges overlapped, the result would depend on
            // enumeration order.
            foreach (var i in scripts)
            {
                if (codePoint >= i.Value.Start && codePoint <= i.Value.End)
                    return new KeyValuePair<ScriptTag, BidiRun>(i.Key, i.Value);
            }

            // The fallback tag is fixed, and its range covers only the code point itself.
            return new KeyValuePair<ScriptTag, BidiRun>((ScriptTag)0x7A7A7A7A, new BidiRun(codePoint, codePoint));
        }

        /// <summary>
        /// Filled only in the static constructor. Scripts hands out this same instance.
        /// </summary>
        static Dictionary<ScriptTag, BidiRun> scripts;
        static KeyValuePair<ScriptTag, BidiRun> latinScript;

        internal static KeyValuePair<ScriptTag, BidiRun> LatinScript
        {
            get { return latinScript; }
        }

        internal static Dictionary<ScriptTag, BidiRun> Scripts
        {
            get { return scripts; }
        }
    }
}
