/*
 * Describes a format by name, default MIME type, MIME types and file extensions.
 */
using System.Collections.Generic;

namespace Media;

internal interface IMediaFormat
{
    string Name { get; }
    string DefaultMimeType { get; }
    IEnumerable<string> MimeTypes { get; }
    IEnumerable<string> FileExtensions { get; }
}
