/*
 * Which parts of a document encryption covers; All is 0 and so the default.
 */
namespace ceTe.BelleTor.Cryptography
{
    internal enum EncryptionScope
    {
        All,
        AllExceptMetadata,
        OnlyFileAttachments
    }
}
