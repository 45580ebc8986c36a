/*
 * Init supplies a SecureRandom; AddPadding works from an offset and PadCount returns an int count.
 */
using Org.BouncyCastle.Security;

namespace Padding;

internal interface IPaddingScheme
{
    void Init(SecureRandom random);
    string PaddingName { get; }
    int AddPadding(byte[] input, int offset);
    int PadCount(byte[] input);
}
