/*
 * Opens a Stream from a path, one call for reading and one for writing.
 */
namespace IO.Streams
{
    internal interface IStreamProvider
    {
        System.IO.Stream OpenRead(string path);

        System.IO.Stream OpenWrite(string path);
    }
}
