/*
 * Formats DateTime values as ISO-style UTC text.
 */
namespace Clarity.SysUtils
{
    internal static class DateTimeExtensions
    {
        public static string ToRFC3339(this System.DateTime date)
        {
            // ToUniversalTime yields a Utc-kind value, so the K specifier writes Z.
            return date.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fffK");
        }

        public static string ToRFC3339Offset(this System.DateTime date)
        {
            return date.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:sszzz");
        }
    }
}
