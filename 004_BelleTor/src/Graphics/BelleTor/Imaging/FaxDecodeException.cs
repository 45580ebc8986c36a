/*
 * A ColorException subtype whose only constructor passes its message to the base.
 */
namespace Graphics.BelleTor.Imaging
{
    internal class FaxDecodeException : ColorException
    {
        public FaxDecodeException(string message) : base(message)
        {
        }
    }
}
