using System;
using Core.BelleTor.Merger;
using Pdf.Parsing;
using PdfMerging;

namespace ImageCodecs
{
    /// <summary>
    /// Decrypts an encrypted input PDF (standard security handler). Create picks the subclass from
    /// the encryption dictionary's revision and crypt filter: revision 2 is 40-bit RC4, revision 3
    /// and RC4 revision 4 are 128-bit RC4, AESV2 revision 4 is 128-bit AES.
    /// </summary>
    internal abstract class SecurityHandler
    {
        /// <summary>
        /// The 32-byte padding string of the standard security handler.
        /// </summary>
        internal static readonly byte[] Filler = new byte[]
        {
            0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08,
            0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A
        };

        private static readonly int StandardName = NameObjectBase.ComputeKey("Standard");
        private static readonly int FilterKey = NameObjectBase.ComputeKey("Filter");
        private static readonly int CfKey = NameObjectBase.ComputeKey("CF");
        private static readonly int StdCfKey = NameObjectBase.ComputeKey("StdCF");
        private static readonly int CfmKey = NameObjectBase.ComputeKey("CFM");
        private static readonly int AesV2Name = NameObjectBase.ComputeKey("AESV2");
        private static readonly int RevisionKey = NameObjectBase.ComputeKey("R");

        /// <summary>
        /// The permission flags (/P).
        /// </summary>
        internal int Privileges;

        internal bool ContentCopyingallowed;

        internal bool AllowFormFiling;

        internal bool OwnerKeyAppliedForDecryption;

        internal byte[] UserPassword;

        internal byte[] OwnerPassword;

        internal byte[] OriginalEncryptionKey;

        internal KindLevel PasswordInformation;

        /// <summary>
        /// The crypt filter name that marks the streams to decrypt when only attachments are
        /// encrypted; null otherwise.
        /// </summary>
        internal string CryptFilter;

        internal abstract EncryptionAlgorithm GetAlgorithm();

        internal abstract byte[] ComputeObjectKey(long objectNumber, int generation);

        internal virtual bool EncryptMetadata
        {
            get { return true; }
        }

        internal virtual bool EncryptOnlyFileAttachments
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Decrypts length bytes at offset with an object key and returns the decrypted length.
        /// The RC4 handlers decrypt in place (the length stays).
        /// </summary>
        internal virtual int Decrypt(ref byte[] data, int offset, int length, byte[] key)
        {
            new Rc4Cipher().Crypt(data, offset, length, key);
            return length;
        }

        /// <summary>
        /// The password padded or cut to 32 bytes with the padding string (Latin-1 bytes).
        /// </summary>
        internal byte[] PadPassword(string password)
        {
            byte[] result = new byte[32];
            int count = 0;
            if (password != null)
            {
                for (; count < password.Length && count < 32; count++)
                {
                    result[count] = (byte)password[count];
                }
            }
            Array.Copy(Filler, 0, result, count, 32 - count);
            return result;
        }

        /// <summary>
        /// True when both arrays hold the same bytes up to the shorter length (32 for owner
        /// entries).
        /// </summary>
        internal bool KeysEqual(byte[] first, byte[] second)
        {
            int count = Math.Min(first.Length, second.Length);
            for (int i = 0; i < count; i++)
            {
                if (first[i] != second[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The handler for an encryption dictionary; throws MergeException for a security handler
        /// other than the standard one or an unsupported revision.
        /// </summary>
        internal static SecurityHandler Create(PdfDictionary encryptDictionary, string password, StringObjectBase documentId, bool checkPasswordOnly)
        {
            int revision = 0;
            bool aes = false;
            for (EntryNode entry = encryptDictionary.Head; entry != null; entry = entry.Next)
            {
                int key = entry.Key.GetNameHash();
                PdfObject2 value = entry.Value.Resolve();
                if (key == FilterKey)
                {
                    NameObjectBase filter = value as NameObjectBase;
                    if (filter == null || filter.GetNameHash() != StandardName)
                    {
                        throw new MergeException("Document can not be decrypted. Unsupported security handler.");
                    }
                }
                else if (key == RevisionKey)
                {
                    revision = ((NumberObjectBase)value).GetIntValue();
                }
                else if (key == CfKey)
                {
                    aes = IsAesFilter(value as PdfDictionary);
                }
            }
            password = password ?? string.Empty;
            switch (revision)
            {
                case 2:
                    return new Rc4SecurityHandler(encryptDictionary, password, documentId, checkPasswordOnly);
                case 3:
                    return new StandardEncryptionHandler(encryptDictionary, password, documentId, checkPasswordOnly);
                case 4:
                    if (aes)
                    {
                        return new StandardSecurityHandler(encryptDictionary, password, documentId, checkPasswordOnly);
                    }
                    return new StandardEncryptionHandler(encryptDictionary, password, documentId, checkPasswordOnly);
                default:
                    throw new MergeException("Document can not be decrypted. Invalid revision.");
            }
        }

        private static bool IsAesFilter(PdfDictionary cryptFilters)
        {
            if (cryptFilters == null)
            {
                return false;
            }
            for (EntryNode entry = cryptFilters.Head; entry != null; entry = entry.Next)
            {
                PdfDictionary filter = entry.Value.Resolve() as PdfDictionary;
                if (entry.Key.GetNameHash() != StdCfKey || filter == null)
                {
                    continue;
                }
                for (EntryNode item = filter.Head; item != null; item = item.Next)
                {
                    NameObjectBase method = item.Value.Resolve() as NameObjectBase;
                    if (item.Key.GetNameHash() == CfmKey && method != null && method.GetNameHash() == AesV2Name)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
