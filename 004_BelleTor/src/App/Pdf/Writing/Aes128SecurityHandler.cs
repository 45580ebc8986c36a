/*
 * Builds AES encryption from the 128-bit RC4 handler's entries: an update uses the settings and
 * key read from the source document, a new document computes owner, user, key and privileges from
 * its id, and both take the scope from GetScope.
 */
using ceTe.BelleTor.Cryptography;
using Core.BelleTor.IO;

namespace App.Pdf.Writing
{
    /// <summary>
    /// The standard security handler with 128-bit AES (revision 4, AESV2 crypt filter). The keys
    /// are derived as for 128-bit RC4.
    /// </summary>
    internal class Aes128SecurityHandler : Rc4128SecurityHandler
    {
        internal override EncryptionMethod Encryption
        {
            get { return EncryptionMethod.Aes; }
        }

        internal override Rc4Encryption CreateEncryption(ImageCodecs.SecurityHandler source)
        {
            // TakeSettings runs ahead of GetScope, which reads this handler's
            // IsEncryptOnlyFileAttachments and IsEncryptMetadata.
            TakeSettings(source);
            return new Aes128Encryption(source.OwnerPassword, source.UserPassword, source.OriginalEncryptionKey, source.Privileges, GetScope());
        }

        public override Rc4Encryption GetEncrypter(byte[] id)
        {
            byte[] owner, user, key;
            int privileges = ComputeEntries(id, out owner, out user, out key);
            return new Aes128Encryption(owner, user, key, privileges, GetScope());
        }

        public override void Draw(PdfWriter writer, Rc4Encryption encrypter)
        {
            writer.WriteDictionaryOpen();
            writer.WriteName(FilterKey);
            writer.WriteName(StandardKey);
            // Version 4, revision 4 and a 128-bit key; the crypt filter gives AESV2 a 16-byte key.
            WriteVersion(writer, 4, 4, 128);
            WriteCryptFilter(writer, "AESV2", 16);
            encrypter.Draw(writer);
            WriteEncryptMetadata(writer);
            writer.WriteDictionaryClose();
        }

        /// <summary>
        /// Attachments-only takes precedence: when it is set, the metadata flag is not consulted.
        /// </summary>
        private EncryptionScope GetScope()
        {
            if (IsEncryptOnlyFileAttachments)
            {
                return EncryptionScope.OnlyFileAttachments;
            }
            return IsEncryptMetadata ? EncryptionScope.All : EncryptionScope.AllExceptMetadata;
        }
    }
}
