/*
 * Converts text to bytes, optionally honouring inline '~2' markers, each followed by six digits
 * that switch the character encoding for the text after them. GetEncodingForEci maps a number to a
 * code page from EncodingCatalog and rewrites unknown numbers to 26. GetBytes cuts the input with
 * NextSegment into segments that each start at a marker. It copies each marker and its possibly
 * rewritten digits as single bytes, then encodes the rest of the segment with the selected
 * encoding.
 */
using System.Collections.Generic;
using System.Text;
using TextLayout;

namespace Barcodes;

internal abstract class EciEncoding
{
    /// <summary>
    /// Numbers with no case fall to the default: eci is set to 26 and code page 65001 is returned.
    /// These include 12, 14, 16, 18, 19, 26, negatives and anything above 30. Callers that read eci
    /// back therefore get the number that matches the encoding they received.
    /// </summary>
    internal static Encoding GetEncodingForEci(ref int eci)
    {
        switch (eci)
        {
            default:
                eci = 26;
                return EncodingCatalog.GetEncoding(65001);
            case 0:
            case 2:
                return EncodingCatalog.GetEncoding(437);
            case 1:
            case 3:
                return EncodingCatalog.GetEncoding(28591);
            case 4:
                return EncodingCatalog.GetEncoding(28592);
            case 5:
                return EncodingCatalog.GetEncoding(28593);
            case 6:
                return EncodingCatalog.GetEncoding(28594);
            case 7:
                return EncodingCatalog.GetEncoding(28595);
            case 8:
                return EncodingCatalog.GetEncoding(28596);
            case 9:
                return EncodingCatalog.GetEncoding(28597);
            case 10:
                return EncodingCatalog.GetEncoding(28598);
            case 11:
                return EncodingCatalog.GetEncoding(28599);
            case 13:
                return EncodingCatalog.GetEncoding(874);
            case 15:
                return EncodingCatalog.GetEncoding(28603);
            case 17:
                return EncodingCatalog.GetEncoding(28605);
            case 20:
                return EncodingCatalog.GetEncoding(932);
            case 21:
                return EncodingCatalog.GetEncoding(1250);
            case 22:
                return EncodingCatalog.GetEncoding(1251);
            case 23:
                return EncodingCatalog.GetEncoding(1252);
            case 24:
                return EncodingCatalog.GetEncoding(1256);
            case 25:
                return EncodingCatalog.GetEncoding(1201);
            case 27:
                return EncodingCatalog.GetEncoding(20127);
            case 28:
                return EncodingCatalog.GetEncoding(950);
            case 29:
                return EncodingCatalog.GetEncoding(936);
            case 30:
                return EncodingCatalog.GetEncoding(949);
        }
    }

    internal static byte[] GetBytes(string value, bool processEci)
    {
        // Text before the first marker, or all text when markers are not processed, uses the
        // encoding for number 23, code page 1252.
        int encodingNum = 23;
        Encoding encoding = GetEncodingForEci(ref encodingNum);
        if (processEci && !string.IsNullOrEmpty(value))
        {
            List<byte> list = new List<byte>();
            List<string> segments = new List<string>();
            // Splits before encoding. The first segment holds the text before any marker, and
            // every later one starts with '~2'. Example: 'ab~2000099cd' gives 'ab' and
            // '~2000099cd'.
            do
            {
                segments.Add(NextSegment(ref value));
            }
            while (value.Length > 0);
            foreach (string segment in segments)
            {
                int position = 0;
                if ((byte)segment[position] == '~' && (byte)segment[position + 1] == '2')
                {
                    list.Add((byte)segment[position++]);
                    list.Add((byte)segment[position++]);
                    string eciText = string.Empty;
                    // Exactly the six characters after '~2' must be ASCII digits; a shorter
                    // segment or any other character throws EciFormatException.
                    for (int i = position; i < position + 6; i++)
                    {
                        if (i < segment.Length && (byte)segment[i] > '/' && (byte)segment[i] < ':')
                        {
                            eciText += ((byte)segment[i] - 48).ToString();
                            continue;
                        }
                        throw new EciFormatException("ECI number must be 6 digits long.");
                    }
                    int eci = int.Parse(eciText);
                    // For '~2000099cd', 99 has no case, so eci comes back as 26. The bytes written
                    // are '~', '2', '0', '0', '0', '0', '2', '6', followed by 'cd' encoded with
                    // code page 65001.
                    encoding = GetEncodingForEci(ref eci);
                    string eciDigits = eci.ToString().PadLeft(6, '0');
                    for (int j = 0; j < eciDigits.Length; j++)
                    {
                        list.Add((byte)eciDigits[j]);
                    }
                    position += 6;
                    list.AddRange(encoding.GetBytes(segment.Substring(position)));
                }
                else
                {
                    list.AddRange(encoding.GetBytes(segment));
                }
            }
            return list.ToArray();
        }
        return encoding.GetBytes(value);
    }

    /// <summary>
    /// Removes the next segment from value and returns it. When value begins with '~2', the search
    /// starts at 1, which skips that marker; the segment then runs up to the following marker and
    /// keeps its own. Each call removes at least one character, so the loop in GetBytes ends.
    /// </summary>
    private static string NextSegment(ref string value)
    {
        int start = 0;
        bool startsWithMarker = value.StartsWith("~2");
        if (startsWithMarker)
        {
            start++;
        }
        int end = value.IndexOf("~2", start);
        if (end == -1)
        {
            end = value.Length;
        }
        start = ((!startsWithMarker) ? start : (start - 1));
        string result = value.Substring(start, end - start);
        start = end;
        value = value.Substring(start);
        return result;
    }
}
