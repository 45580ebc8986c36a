using System;
using System.Security.Cryptography;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace App.Pdf.Writing
{
    /// <summary>
    /// The standard security handler with 128-bit RC4 (revision 3) on the writing side. For an
    /// incremental update CreateEncryption keeps the key and entries the reading handler recovered
    /// from the file; GetEncrypter derives new ones from the passwords and the document id.
    /// </summary>
    internal class Rc4128SecurityHandler : SecuritySettings
    {
        private static readonly Rc4Cipher rc4 = new Rc4Cipher();

        /// <summary>
        /// An encrypter with the file key, /O, /U and /P of the file being updated, so that the
        /// appended objects open with the same passwords.
        /// </summary>
        internal virtual Rc4Encryption CreateEncryption(ImageCodecs.SecurityHandler source)
        {
            TakeSettings(source);
            return new Rc4Encryption(source.OwnerPassword, source.UserPassword, source.OriginalEncryptionKey, source.Privileges);
        }

        public override Rc4Encryption GetEncrypter(byte[] id)
        {
            byte[] owner, user, key;
            int privileges = ComputeEntries(id, out owner, out user, out key);
            return new Rc4Encryption(owner, user, key, privileges);
        }

        /// <summary>
        /// Revision 3 (/V 2); revision 4 with a V2 crypt filter when metadata stays unencrypted,
        /// which revision 3 cannot say.
        /// </summary>
        public override void Draw(PdfWriter writer, Rc4Encryption encrypter)
        {
            writer.WriteDictionaryOpen();
            writer.WriteName(FilterKey);
            writer.WriteName(StandardKey);
            // The key length of the encrypter: an updated file keeps the length it had.
            int keyBytes = encrypter.fileKey.Length;
            if (IsEncryptMetadata)
            {
                WriteVersion(writer, 2, 3, keyBytes * 8);
            }
            else
            {
                WriteVersion(writer, 4, 4, keyBytes * 8);
                WriteCryptFilter(writer, "V2", keyBytes);
            }
            encrypter.Draw(writer);
            WriteEncryptMetadata(writer);
            writer.WriteDictionaryClose();
        }

        /// <summary>
        /// Copies what the file's own encryption says: metadata and attachment-only scope.
        /// </summary>
        protected void TakeSettings(ImageCodecs.SecurityHandler source)
        {
            IsEncryptMetadata = source.EncryptMetadata;
            IsEncryptOnlyFileAttachments = source.EncryptOnlyFileAttachments;
        }

        protected static void WriteVersion(PdfWriter writer, int version, int revision, int length)
        {
            writer.WriteName("V");
            writer.WriteNumber(version);
            writer.WriteName("R");
            writer.WriteNumber(revision);
            writer.WriteName(LengthKey);
            writer.WriteNumber(length);
        }

        /// <summary>
        /// /CF with the StdCF filter of the given method, and which strings and streams use it.
        /// </summary>
        protected void WriteCryptFilter(PdfWriter writer, string method, int keyBytes)
        {
            writer.WriteName(CFKey);
            writer.WriteDictionaryOpen();
            writer.WriteName(StdCF);
            writer.WriteDictionaryOpen();
            writer.WriteName(AuthEventKey);
            writer.WriteName(IsEncryptOnlyFileAttachments ? "EFOpen" : "DocOpen");
            writer.WriteName(CFMKey);
            writer.WriteName(method);
            writer.WriteName(LengthKey);
            writer.WriteNumber(keyBytes);
            writer.WriteDictionaryClose();
            writer.WriteDictionaryClose();
            if (IsEncryptOnlyFileAttachments)
            {
                writer.WriteName(StmFKey);
                writer.WriteName("Identity");
                writer.WriteName(StrFKey);
                writer.WriteName("Identity");
                writer.WriteName("EFF");
                writer.WriteName(StdCF);
            }
            else
            {
                writer.WriteName(StmFKey);
                writer.WriteName(StdCF);
                writer.WriteName(StrFKey);
                writer.WriteName(StdCF);
            }
        }

        protected void WriteEncryptMetadata(PdfWriter writer)
        {
            if (!IsEncryptMetadata)
            {
                writer.WriteName(EncryptMetadataKey);
                writer.WriteBoolean(false);
            }
        }

        /// <summary>
        /// The /P value: the permission bits the settings allow, with the reserved bits set.
        /// </summary>
        protected int GetPrivileges()
        {
            int privileges = unchecked((int)0xFFFFF0C0);
            privileges |= AllowPrint ? 4 : 0;
            privileges |= AllowEdit ? 8 : 0;
            privileges |= AllowCopy ? 16 : 0;
            privileges |= AllowUpdateAnnotsAndFields ? 32 : 0;
            privileges |= AllowFormFilling ? 256 : 0;
            privileges |= AllowAccessibility ? 512 : 0;
            privileges |= AllowDocumentAssembly ? 1024 : 0;
            privileges |= AllowHighResolutionPrinting ? 2048 : 0;
            return privileges;
        }

        /// <summary>
        /// The owner entry, file key and user entry of the standard security handler, revisions 3
        /// and 4 (128-bit key); returns /P.
        /// </summary>
        protected int ComputeEntries(byte[] id, out byte[] owner, out byte[] user, out byte[] key)
        {
            int privileges = GetPrivileges();
            byte[] paddedUser = BinPassword(UserPassword);
            byte[] paddedOwner = BinPassword(string.IsNullOrEmpty(OwnerPassword) ? UserPassword : OwnerPassword);
            using (MD5 md5 = MD5.Create())
            {
                // /O: the padded user password, RC4-encrypted 20 times with a key hashed from the
                // owner password.
                byte[] ownerKey = Hash51(md5, paddedOwner);
                owner = (byte[])paddedUser.Clone();
                EncryptRounds(owner, ownerKey);

                // The file key: password, /O, /P and the first id, hashed 51 times.
                int extra = IsEncryptMetadata ? 0 : 4;
                byte[] input = new byte[68 + id.Length + extra];
                paddedUser.CopyTo(input, 0);
                owner.CopyTo(input, 32);
                BitConverter.GetBytes(privileges).CopyTo(input, 64);
                id.CopyTo(input, 68);
                for (int i = 68 + id.Length; i < input.Length; i++)
                {
                    input[i] = 0xFF;
                }
                key = Hash51(md5, input);

                // /U: the hash of the padding and the id, encrypted 20 times with the file key,
                // filled up to 32 bytes.
                byte[] check = new byte[32 + id.Length];
                Filler.CopyTo(check, 0);
                id.CopyTo(check, 32);
                byte[] hash = md5.ComputeHash(check);
                EncryptRounds(hash, key);
                user = new byte[32];
                hash.CopyTo(user, 0);
                Array.Copy(Filler, 0, user, 16, 16);
            }
            return privileges;
        }

        private static byte[] Hash51(MD5 md5, byte[] input)
        {
            byte[] hash = md5.ComputeHash(input);
            for (int i = 0; i < 50; i++)
            {
                hash = md5.ComputeHash(hash, 0, 16);
            }
            byte[] result = new byte[16];
            Array.Copy(hash, result, 16);
            return result;
        }

        private static void EncryptRounds(byte[] data, byte[] key)
        {
            byte[] roundKey = new byte[key.Length];
            for (int round = 0; round < 20; round++)
            {
                for (int i = 0; i < key.Length; i++)
                {
                    roundKey[i] = (byte)(key[i] ^ round);
                }
                rc4.EncryptInPlace(data, roundKey);
            }
        }
    }
}
