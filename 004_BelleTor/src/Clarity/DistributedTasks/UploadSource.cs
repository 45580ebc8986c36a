/*
 * Wraps a keyed stream for upload and records its length at creation. Above 380 MB, a source is
 * flagged for upload in 100 MB pieces.
 */
using System.IO;

namespace Clarity.DistributedTasks
{
   internal class UploadSource
   {
      public int byteRange = 100 * 1024 * 1024; // 100 megabyte chunks
      /// <summary>
      /// The private constructor means instances come only from the two factories, which always set
      /// Key, Length and InputStream.
      /// </summary>
      private UploadSource()
      {
      }

      public bool NeedsChunking => Length > 380 * 1024 * 1024; // 380 MB

      public string Key { get; set; }

      public Stream InputStream { get; set; }

      public long Length { get; set; }

      public static UploadSource CreateFromStream(string key, Stream stream)
      {
         var doc = new UploadSource();
         doc.Key = key;
         doc.Length = stream.Length;
         doc.InputStream = stream;
         return doc;
      }

      public static UploadSource CreateFromFile(string key, string filename)
      {
         if (!File.Exists(filename)) throw new FileNotFoundException("The specified file was not found: " + filename, filename);

         var doc = new UploadSource();
         doc.Key = key;
         // FileShare.ReadWrite lets other processes keep writing the file while it is read. The
         // opened stream is never closed here and belongs to the caller.
         var stream = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
         doc.Length = stream.Length;
         doc.InputStream = stream;

         return doc;
      }
   }
}
