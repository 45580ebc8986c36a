/*
 * Extends IMediaProvider with a second covariant metadata getter of class type T1.
 */
namespace Media;

internal interface IMediaProviderPair<out T0, out T1> :
    IMediaProvider<T0>,
    IMediaFormat
    where T0 : class
    where T1 : class
{
    T1 GetSecondaryMetadata();
}
