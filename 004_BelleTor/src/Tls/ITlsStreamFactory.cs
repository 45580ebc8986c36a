/*
 * Wraps an output Stream as a generator or a raw decryptor.
 */
using System.IO;

namespace Tls;

internal interface ITlsStreamFactory
{
    Stream CreateGenerator(Stream output);
    Stream CreateRawDecryptor(Stream output);
}
