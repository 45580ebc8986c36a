/*
 * Callback that is invoked with a single int argument, y.
 */
namespace Imaging;

internal interface IIntWriter
{
    void Invoke(int y);
}
