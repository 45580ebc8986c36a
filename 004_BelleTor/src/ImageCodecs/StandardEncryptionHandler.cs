/*
 * Opens password-protected PDF content that uses the RC4-based standard security handler at
 * revision 3 or 4, and supplies the per-object keys used to decrypt it. The constructor reads the
 * encryption dictionary, derives the document key from the supplied password and checks it against
 * the stored user entry, first treating the password as an owner password and then as a user
 * password. In check-only mode it only classifies the password and derives no key.
 * ComputeObjectKey needs the document key, so it can only be used after a full, non-check
 * construction.
 */
using System;
using System.Security.Cryptography;
using Core.BelleTor.Merger;
using PdfMerging;
using Pdf.Parsing;

namespace ImageCodecs
{
    internal class StandardEncryptionHandler : SecurityHandler
    {
        /// <summary>
        /// Document key: keyLength bytes, capped at 16. It is set only when the constructor is not
        /// in check-only mode.
        /// </summary>
        private byte[] encryptionKey;
        /// <summary>
        /// Key length in bytes, not bits.
        /// </summary>
        private int keyLength;
        /// <summary>
        /// Feeds into key derivation. When false, four 0xFF bytes are appended to the hashed input.
        /// </summary>
        private bool encryptMetadata = true;

        internal StandardEncryptionHandler(PdfDictionary encryptDictionary, string password, StringObjectBase documentId, bool checkOnly)
        {
            NumberObjectBase length = null;
            NumberObjectBase revision = null;
            StringObjectBase ownerEntry = null;
            StringObjectBase userEntry = null;
            NumberObjectBase permissions = null;
            // Scans the dictionary once and sorts entries by the hash of their key name. Entries
            // it does not recognise are ignored.
            for (EntryNode entry = encryptDictionary.Head; entry != null; entry = entry.Next)
            {
                switch (entry.Key.GetNameHash())
                {
                    case 211216860:
                        length = (NumberObjectBase)entry.Value;
                        continue;
                    case 18:
                        revision = (NumberObjectBase)entry.Value;
                        continue;
                    case 15:
                        ownerEntry = (StringObjectBase)entry.Value;
                        continue;
                    case 21:
                        userEntry = (StringObjectBase)entry.Value;
                        continue;
                    case 16:
                        permissions = (NumberObjectBase)entry.Value;
                        Privileges = permissions.GetIntValue();
                        continue;
                    case 351860972:
                        this.encryptMetadata = ((PdfBoolean)entry.Value).GetValue();
                        continue;
                    default:
                        continue;
                }
            }

            // Revision 3 forces metadata encryption back on, even if the dictionary entry set it
            // to false.
            if (revision.GetIntValue() != 3 && revision.GetIntValue() != 4)
                throw new MergeException("Document can not be decrypted. Invalid revision.");
            Privileges = permissions.GetIntValue();
            if (revision.GetIntValue() == 3)
                this.encryptMetadata = true;
            // Permission bit value 16 grants copying. Value 32 or 256 grants form filling.
            if ((Privileges & 16) == 16)
                ContentCopyingallowed = true;
            if ((Privileges & 32) == 32 || (Privileges & 256) == 256)
                AllowFormFiling = true;
            // The bit length is turned into bytes. For example, 128 gives 16, and an absent entry
            // gives 5 bytes (40 bits).
            this.keyLength = length != null ? length.GetIntValue() / 8 : 5;
            MD5 md5 = new MD5CryptoServiceProvider();
            // Undoes the owner entry with the supplied password. If that password is the owner
            // password, the result is the padded user password.
            byte[] userPassword = this.DecryptOwnerEntry(md5, PadPassword(password), ownerEntry.GetUndecryptedBytes());
            UserPassword = userEntry.GetUndecryptedBytes();
            OwnerPassword = ownerEntry.GetUndecryptedBytes();
            if (checkOnly)
            {
                KindLevel o = this.CheckPasswords(password, documentId, ownerEntry, userEntry, permissions, md5, userPassword);
                PasswordInformation = o;
            }
            else
            {
                this.encryptionKey = this.ComputeEncryptionKey(md5, userPassword, documentId.GetUndecryptedBytes(), ownerEntry.GetUndecryptedBytes(), permissions.GetIntValue());
                // The key built from the recovered user password reproduces the stored user entry.
                // So the supplied password is taken as the owner password.
                if (this.BytesEqual(userEntry.GetUndecryptedBytes(), this.ComputeUserEntry(md5, documentId.GetUndecryptedBytes(), this.encryptionKey)))
                {
                    this.OriginalEncryptionKey = this.encryptionKey;
                    OwnerKeyAppliedForDecryption = true;
                    if (password.Length == 0 && (AllowFormFiling || ContentCopyingallowed) && this.CheckPasswords(password, documentId, ownerEntry, userEntry, permissions, md5, userPassword) == KindLevel.Owner)
                        OwnerKeyAppliedForDecryption = true;
                }
                else
                {
                    // Otherwise the supplied password itself is tried as the user password. A
                    // match is accepted only when copying or form filling is permitted; any other
                    // case throws.
                    this.encryptionKey = this.ComputeEncryptionKey(md5, PadPassword(password), documentId.GetUndecryptedBytes(), ownerEntry.GetUndecryptedBytes(), permissions.GetIntValue());
                    byte[] computedUserEntry = this.ComputeUserEntry(md5, documentId.GetUndecryptedBytes(), this.encryptionKey);
                    if (this.BytesEqual(userEntry.GetUndecryptedBytes(), computedUserEntry) && (AllowFormFiling || ContentCopyingallowed))
                    {
                        OwnerKeyAppliedForDecryption = false;
                        this.OriginalEncryptionKey = this.encryptionKey;
                        if (password.Length != 0 || !AllowFormFiling && !ContentCopyingallowed || this.CheckPasswords(password, documentId, ownerEntry, userEntry, permissions, md5, userPassword) != KindLevel.User)
                            return;
                        OwnerKeyAppliedForDecryption = false;
                    }
                    else
                        throw new MergeStateException("Document can not be decrypted. Invalid owner password.");
                }
            }
        }

        /// <summary>
        /// Classifies the password by trying both routes. It returns Both when the owner route and
        /// the user route each reproduce the user entry, Owner or User when only one does, and
        /// Invalid when neither does.
        /// </summary>
        private KindLevel CheckPasswords(string password, StringObjectBase documentId, StringObjectBase ownerEntry, StringObjectBase userEntry, NumberObjectBase permissions, MD5 md5, byte[] userPassword)
        {
            KindLevel result = KindLevel.Both;
            byte[] ownerKey = this.ComputeEncryptionKey(md5, userPassword, documentId.GetUndecryptedBytes(), ownerEntry.GetUndecryptedBytes(), permissions.GetIntValue());
            if (!this.BytesEqual(userEntry.GetUndecryptedBytes(), this.ComputeUserEntry(md5, documentId.GetUndecryptedBytes(), ownerKey)))
            {
                byte[] userKey = this.ComputeEncryptionKey(md5, PadPassword(password), documentId.GetUndecryptedBytes(), ownerEntry.GetUndecryptedBytes(), permissions.GetIntValue());
                byte[] computedUserEntry = this.ComputeUserEntry(md5, documentId.GetUndecryptedBytes(), userKey);
                result = !this.BytesEqual(userEntry.GetUndecryptedBytes(), computedUserEntry) ? KindLevel.Invalid : KindLevel.User;
            }
            else
            {
                byte[] userKey = this.ComputeEncryptionKey(md5, PadPassword(password), documentId.GetUndecryptedBytes(), ownerEntry.GetUndecryptedBytes(), permissions.GetIntValue());
                byte[] computedUserEntry = this.ComputeUserEntry(md5, documentId.GetUndecryptedBytes(), userKey);
                if (!this.BytesEqual(userEntry.GetUndecryptedBytes(), computedUserEntry))
                    result = KindLevel.Owner;
            }
            return result;
        }

        /// <summary>
        /// Compares only the first 16 bytes. Both arrays must be at least that long, and any
        /// trailing bytes are ignored.
        /// </summary>
        private bool BytesEqual(byte[] first, byte[] second)
        {
            bool flag = true;
            for (int index = 0; index < 16; ++index)
            {
                if (first[index] != second[index])
                    return false;
            }

            return flag;
        }

        /// <summary>
        /// Salts the document key with the object identity. For example, with keyLength 5 it hashes
        /// 10 bytes: the key, 3 low-order bytes of the object number and 2 of the generation, on a
        /// little-endian machine. It keeps 10 bytes of the MD5. With keyLength 16 the 21-byte input
        /// is cut to the 16-byte hash.
        /// </summary>
        internal override byte[] ComputeObjectKey(long objectNumber, int generation)
        {
            int number = (int)objectNumber;
            MD5CryptoServiceProvider cryptoServiceProvider = new MD5CryptoServiceProvider();
            int length = this.keyLength + 5;
            byte[] buffer = new byte[length];
            this.encryptionKey.CopyTo(buffer, 0);
            Array.Copy(BitConverter.GetBytes(number), 0, buffer, this.keyLength, 3);
            Array.Copy(BitConverter.GetBytes(generation), 0, buffer, this.keyLength + 3, 2);
            byte[] hash = cryptoServiceProvider.ComputeHash(buffer);
            if (length > 16)
                length = 16;
            byte[] destinationArray = new byte[length];
            Array.Copy(hash, 0, destinationArray, 0, length);
            return destinationArray;
        }

        /// <summary>
        /// Reports the same algorithm for every key length.
        /// </summary>
        internal override EncryptionAlgorithm GetAlgorithm() => EncryptionAlgorithm.RC4128;

        /// <summary>
        /// Rebuilds the RC4 key from the hashed padded password, rehashed 50 more times and cut to
        /// keyLength bytes. keyLength must therefore not exceed 16. It then runs rounds 19 down to
        /// 0 with the key XORed by the round number, the reverse order of ComputeUserEntry's
        /// rounds. The owner entry must fit in 32 bytes.
        /// </summary>
        private byte[] DecryptOwnerEntry(MD5 md5, byte[] paddedPassword, byte[] ownerEntry)
        {
            byte[] hash1 = md5.ComputeHash(paddedPassword);
            for (int index = 0; index < 50; ++index)
                hash1 = md5.ComputeHash(hash1);
            byte[] destinationArray1 = new byte[this.keyLength];
            Array.Copy(hash1, destinationArray1, this.keyLength);
            byte[] destinationArray2 = new byte[32];
            ownerEntry.CopyTo(destinationArray2, 0);
            for (int index = 19; index >= 0; --index)
            {
                byte[] key = this.XorKey(destinationArray1, (byte)index);
                StandardEncryptionHandler.rc4.Crypt(destinationArray2, key);
            }

            return destinationArray2;
        }

        /// <summary>
        /// Hashes the 32 filler bytes followed by the document ID. The ID must fit in the remaining
        /// 16 bytes. It then applies RC4 with the key, followed by 19 more rounds with the key
        /// XORed by 1 through 19.
        /// </summary>
        internal byte[] ComputeUserEntry(MD5 md5, byte[] documentId, byte[] key)
        {
            byte[] destinationArray1 = new byte[32];
            byte[] destinationArray2 = new byte[48];
            SecurityHandler.Filler.CopyTo(destinationArray2, 0);
            documentId.CopyTo(destinationArray2, 32);
            byte[] hash = md5.ComputeHash(destinationArray2);
            StandardEncryptionHandler.rc4.Crypt(hash, key);
            for (int index = 1; index < 20; ++index)
            {
                byte[] roundKey = this.XorKey(key, (byte)index);
                StandardEncryptionHandler.rc4.Crypt(hash, roundKey);
            }

            // Only the first 16 bytes carry the result. The rest is filler, which BytesEqual never
            // compares.
            Array.Copy(hash, 0, destinationArray1, 0, 16);
            Array.Copy(SecurityHandler.Filler, 0, destinationArray1, 16, 16);
            return destinationArray1;
        }

        /// <summary>
        /// Hashes the padded password (32 bytes), owner entry (32), permissions (4 bytes, machine
        /// byte order) and document ID (16). That makes 84 bytes, or 88 with the metadata marker.
        /// It then rehashes the first `length` bytes 50 times. Each input must be at least as long
        /// as the part copied from it.
        /// </summary>
        private byte[] ComputeEncryptionKey(
            MD5 md5,
            byte[] paddedPassword,
            byte[] documentId,
            byte[] ownerEntry,
            int permissions)
        {
            int length = this.keyLength;
            if (length > 16)
                length = 16;
            byte[] destinationArray1 = new byte[length];
            byte[] destinationArray2;
            if (!this.encryptMetadata)
            {
                destinationArray2 = new byte[88];
            }
            else
            {
                destinationArray2 = new byte[84];
            }

            Array.Copy(paddedPassword, 0, destinationArray2, 0, 32);
            Array.Copy(ownerEntry, 0, destinationArray2, 32, 32);
            Array.Copy(BitConverter.GetBytes(permissions), 0, destinationArray2, 64, 4);
            Array.Copy(documentId, 0, destinationArray2, 68, 16);
            if (!this.encryptMetadata)
                Array.Copy(new byte[4]
                {
                    byte.MaxValue,
                    byte.MaxValue,
                    byte.MaxValue,
                    byte.MaxValue
                }, 0, destinationArray2, 84, 4);
            byte[] hash = md5.ComputeHash(destinationArray2);
            for (int index = 0; index < 50; ++index)
                hash = md5.ComputeHash(hash, 0, length);
            Array.Copy(hash, 0, destinationArray1, 0, length);
            return destinationArray1;
        }

        /// <summary>
        /// Returns a copy of the key with every byte XORed by the round number. The caller's key is
        /// left unchanged.
        /// </summary>
        private byte[] XorKey(byte[] key, byte value)
        {
            byte[] destinationArray = new byte[key.Length];
            key.CopyTo(destinationArray, 0);
            for (int index = 0; index < key.Length; ++index)
                destinationArray[index] ^= value;
            return destinationArray;
        }

        internal override bool EncryptMetadata => this.encryptMetadata;

        /// <summary>
        /// One cipher instance shared by every handler.
        /// </summary>
        private static Rc4Cipher rc4 = new Rc4Cipher();
    }
}
