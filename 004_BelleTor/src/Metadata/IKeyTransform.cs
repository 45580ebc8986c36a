/*
 * Turns a cej input into an ayf, or into a stream digest.
 */
using Security.Drbg;

using cc;

namespace Metadata;

internal interface IKeyTransform
{
    ayf Invoke(
        cej input);

    IStreamDigest CreateDigest(
        cej input);
}
