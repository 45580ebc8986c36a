/*
 * Describes one upload as a key, an open input stream and its length. The constructor is private,
 * so instances come only from the two factory methods. NeedsChunking turns true above a fixed
 * length threshold or when ForceChunking is set.
 */
using System.IO;

namespace Clarity.SkyScraperApiProxy.DataContract
{
    public class FileUploadInfo
    {
        private FileUploadInfo()
        {
        }

        public bool NeedsChunking
        {
            // The comparison is strictly greater, so a length of exactly 100000000 is not chunked
            // unless ForceChunking is set.
            get { return (Length > 100000000L) || ForceChunking; }
        }
        public bool ForceChunking { get; set; }
        public string Key { get; set; }
        public Stream InputStream { get; set; }
        public long Length { get; set; }

        public static FileUploadInfo CreateFromStream(string key, Stream stream)
        {
            // stream.Length is read here, so the stream must support seeking or this throws
            // NotSupportedException.
            return new FileUploadInfo() { Key = key, Length = stream.Length, InputStream = stream };
        }

        public static FileUploadInfo CreateFromFile(string key, string filename)
        {
            // Checked first so that a missing file gives FileNotFoundException carrying the path.
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("The specified file was not found: " + filename, filename);
            }
            var retVal = new FileUploadInfo() { Key = key };
            // The stream is left open and held by the returned object, so whoever uses it must
            // dispose InputStream; ReadWrite sharing allows other handles on the file.
            var stream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            retVal.Length = stream.Length;
            retVal.InputStream = stream;
            return retVal;
        }
    }
}
