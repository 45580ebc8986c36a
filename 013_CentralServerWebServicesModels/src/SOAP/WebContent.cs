using System;

namespace CentralServerWebServices.Models.SOAP
{
    /// <summary>
    /// File entry with size, checksum, thumbnail and save count.
    /// </summary>
    public class WebContent
    {
        /// <summary>
        /// Name of file.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Fullpath of file.
        /// </summary>
        public string FullPath { get; set; }
        
        /// <summary>
        /// Category of file.
        /// </summary>
        public string Category { get; set; }
        
        /// <summary>
        /// ID of category. (Usually only used internally, provided in case of speed needed on client)
        /// </summary>
        public int CategoryId { get; set; }
        
        /// <summary>
        /// Thumbnail bytes for this file (if available)
        /// </summary>
        public byte[] Thumbnail { get; set; }
        
        /// <summary>
        /// File size (bytes)
        /// </summary>
        public Int64 FileSize { get; set; }
        
        /// <summary>
        /// File checksum
        /// </summary>
        public int FileChecksum { get; set; }
        
        /// <summary>
        /// Last document version (if available).
        /// </summary>
        public string DocumentVersion { get; set; }
        
        /// <summary>
        /// Save count encountered.
        /// </summary>
        public int NumSaves { get; set; }
    }
}
