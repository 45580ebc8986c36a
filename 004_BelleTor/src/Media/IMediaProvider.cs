/*
 * Format description that also returns metadata of class type T; out makes T covariant.
 */
namespace Media;

internal interface IMediaProvider<out T> :
    IMediaFormat
    where T : class
{
    T GetMetadata();
}
