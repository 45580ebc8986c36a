/*
 * Callback given hvx rows by in reference, so the value is not copied.
 */
using Buffers;

namespace Imaging;

internal interface IInputWriter
{
    void Invoke(in hvx rows);
}
