/*
 * Turns an HTTP Content-Range value such as "bytes 0-999/5000" into start, end and total counts
 * tied to an upload session id. The constructor is private, so instances come only from
 * CreateChunk. CreateChunk sets the session and then fills the range through ParseContentRange.
 * Any malformed part throws a plain Exception with the message "Invalid Content Range".
 */
using System;

namespace CentralServerWebServices.Models.REST
{
    /// <summary>
    /// Class used to parse a content range.  Create as base of storing chunked files.
    /// ContentRange Operators
    /// * => Current chunk
    /// / => Total Size
    /// - => Hyphen use to indicate ranges
    /// </summary>
    public class FileChunk
    {
        public String SessionId { get; set; }

        public int TotalSize { get; set; }

        /// <summary>
        /// Both ends are inclusive, so 0-999 gives a chunk of 1000.
        /// </summary>
        public int ChunkSize => (EndIndex - StartIndex + 1);

        public int StartIndex { get; set; }

        public int EndIndex { get; set; }

        private FileChunk()
        {
        }

        public static FileChunk CreateChunk(string sessionId, string contentRangeToParse)
        {
            FileChunk result = new FileChunk();
            result.SessionId = sessionId;
            ParseContentRange(contentRangeToParse, result);

            return result;
        }

        private static void ParseContentRange(string contentRangeToParse, FileChunk fileChunk)
        {
            // For "bytes 0-999/5000", this leaves " 0-999/5000". int.TryParse accepts the leading
            // space that remains.
            contentRangeToParse = contentRangeToParse.ToLower().Replace("bytes", "");
            var contentRangeParts = contentRangeToParse.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            // A value with no total, such as "0-999" or "0-999/", has only one part and fails
            // here.
            if (contentRangeParts.Length < 2) throw new Exception("Invalid Content Range");

            var totalSize = ParseToInt(contentRangeParts[1]);

            var chunkInfoParts = contentRangeParts[0].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
            if (chunkInfoParts.Length < 2) throw new Exception("Invalid Content Range");
            int startIndex = ParseToInt(chunkInfoParts[0]);
            int endIndex = ParseToInt(chunkInfoParts[1]);

            fileChunk.TotalSize = totalSize;
            fileChunk.StartIndex = startIndex;
            fileChunk.EndIndex = endIndex;
        }

        private static int ParseToInt(string textToParse)
        {
            int result = 0;
            if (!int.TryParse(textToParse, out result)) throw new Exception("Invalid Content Range");
            return result;
        }
    }
}
