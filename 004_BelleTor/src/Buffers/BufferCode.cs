/*
 * Four int codes from 0 to 3, with Code0 as the default.
 */
namespace Buffers;

internal enum BufferCode : int
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
}
