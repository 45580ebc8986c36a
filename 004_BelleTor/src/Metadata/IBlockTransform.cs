/*
 * Two byte-array methods, Apply and Revert, each taking and returning an array.
 */
namespace Metadata;

internal interface IBlockTransform
{
    byte[] Apply(byte[] input);
    byte[] Revert(byte[] input);
}
