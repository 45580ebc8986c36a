/*
 * Opens documents protected by the PDF standard security handler at revision 4 with 128-bit AES
 * streams. The constructor reads the encryption dictionary and RC4-decrypts the owner entry with
 * the supplied password, which recovers a padded user password. It then derives a file key, first
 * from that recovered password and then from the supplied password, and keeps whichever reproduces
 * the first 16 bytes of the user entry. ComputeObjectKey turns the file key into a per-object key.
 * Decrypt then runs AES-CBC with that key, reading the first 16 data bytes as the IV. The RC4
 * steps use one static cipher shared by all instances.
 */
using System;
using System.IO;
using Core.BelleTor.Merger;
using Pdf.Parsing;
using PdfMerging;

namespace ImageCodecs
{
    internal class StandardSecurityHandler : SecurityHandler
    {
        /// <summary>
        /// With checkPasswordOnly, the constructor only classifies the password into
        /// PasswordInformation and returns without a file key. Otherwise it leaves encryptionKey
        /// set, or throws MergeStateException when the password fits neither role or the
        /// permissions allow neither copying nor form filling.
        /// </summary>
        internal StandardSecurityHandler(PdfDictionary dictionary, string password, StringObjectBase documentId, bool checkPasswordOnly)
        {
            NumberObjectBase length = null;
            NumberObjectBase revision = null;
            StringObjectBase ownerEntry = null;
            StringObjectBase userEntry = null;
            NumberObjectBase permissions = null;
            // Each entry's name hash picks the local variable it fills. Values are cast directly,
            // so an entry of an unexpected object type throws InvalidCastException.
            for (EntryNode head = dictionary.Head; head != null; head = head.Next)
            {
                switch (head.Key.GetNameHash())
                {
                    case 15:
                        ownerEntry = (StringObjectBase)head.Value;
                        break;
                    case 16:
                        permissions = (NumberObjectBase)head.Value;
                        this.Privileges = permissions.GetIntValue();
                        break;
                    case 18:
                        revision = (NumberObjectBase)head.Value;
                        break;
                    case 21:
                        userEntry = (StringObjectBase)head.Value;
                        break;
                    case 211216860:
                        length = (NumberObjectBase)head.Value;
                        break;
                    case 351860972:
                        // This must be read before any key is derived, because
                        // ComputeEncryptionKey appends four extra bytes when it is false.
                        this.encryptMetadata = ((PdfBoolean)head.Value).GetValue();
                        break;
                }
            }
            if (revision.GetIntValue() != 4)
            {
                throw new MergeException("Document can not be decrypted. Invalid revision.");
            }
            this.Privileges = permissions.GetIntValue();
            // Bit value 16 grants copying, and 32 or 256 grant form filling. For example, P = -44
            // sets both flags: its low byte is 0xD4, which contains 16, and the bit worth 256 is
            // among its set high bits.
            if ((this.Privileges & 16) == 16)
            {
                this.ContentCopyingallowed = true;
            }
            if ((this.Privileges & 32) == 32 || (this.Privileges & 256) == 256)
            {
                this.AllowFormFiling = true;
            }
            // /Length is in bits, so 128 gives 16 bytes. This must be set before DecryptOwnerEntry
            // and ComputeEncryptionKey, which size their keys from it.
            this.keyLength = length.GetIntValue() / 8;
            System.Security.Cryptography.MD5 md = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // Treats the password as the owner password. RC4-decrypting the owner entry yields the
            // padded user password it would unlock, while a wrong owner password yields bytes that
            // fail the user-entry check below.
            byte[] recoveredUserPassword = this.DecryptOwnerEntry(md, this.PadPassword(password), ownerEntry.GetUndecryptedBytes());
            this.UserPassword = userEntry.GetUndecryptedBytes();
            this.OwnerPassword = ownerEntry.GetUndecryptedBytes();
            // In check-only mode encryptionKey stays null and OwnerKeyAppliedForDecryption keeps
            // its default of false.
            if (checkPasswordOnly)
            {
                KindLevel level = this.GetPasswordInformation(password, documentId, ownerEntry, userEntry, permissions, md, recoveredUserPassword);
                this.PasswordInformation = level;
                return;
            }
            // First attempt: if the file key derived from the recovered user password reproduces
            // the user entry, the supplied password is the owner password.
            this.encryptionKey = this.ComputeEncryptionKey(md, recoveredUserPassword, documentId.GetUndecryptedBytes(), ownerEntry.GetUndecryptedBytes(), permissions.GetIntValue());
            if (this.KeysMatch(userEntry.GetUndecryptedBytes(), this.ComputeUserEntry(md, documentId.GetUndecryptedBytes(), this.encryptionKey)))
            {
                this.OriginalEncryptionKey = this.encryptionKey;
                this.OwnerKeyAppliedForDecryption = true;
                if (password.Length == 0 && (this.AllowFormFiling || this.ContentCopyingallowed) && this.GetPasswordInformation(password, documentId, ownerEntry, userEntry, permissions, md, recoveredUserPassword) == KindLevel.Owner)
                {
                    this.OwnerKeyAppliedForDecryption = true;
                }
                return;
            }
            // Second attempt: the supplied password is padded and used directly as the user
            // password.
            this.encryptionKey = this.ComputeEncryptionKey(md, this.PadPassword(password), documentId.GetUndecryptedBytes(), ownerEntry.GetUndecryptedBytes(), permissions.GetIntValue());
            byte[] userCheck = this.ComputeUserEntry(md, documentId.GetUndecryptedBytes(), this.encryptionKey);
            // Even a correct user password is refused unless the permissions allow copying or form
            // filling, and both refusals carry the same message.
            if (!this.KeysMatch(userEntry.GetUndecryptedBytes(), userCheck) || (!this.AllowFormFiling && !this.ContentCopyingallowed))
            {
                throw new MergeStateException("Document can not be decrypted. Invalid owner password.");
            }
            this.OwnerKeyAppliedForDecryption = false;
            this.OriginalEncryptionKey = this.encryptionKey;
            if (password.Length == 0 && (this.AllowFormFiling || this.ContentCopyingallowed) && this.GetPasswordInformation(password, documentId, ownerEntry, userEntry, permissions, md, recoveredUserPassword) == KindLevel.User)
            {
                this.OwnerKeyAppliedForDecryption = false;
            }
        }

        /// <summary>
        /// Tries the owner role first, then the user role. If the owner role fails, the result is
        /// User or Invalid depending on the user check. If the owner role matches, a failed user
        /// check gives Owner and a passed one gives OwnerAndUser. For example, a document whose two
        /// passwords are both empty, opened with "", passes both checks and gives OwnerAndUser.
        /// </summary>
        private KindLevel GetPasswordInformation(string password, StringObjectBase documentId, StringObjectBase ownerEntry, StringObjectBase userEntry, NumberObjectBase permissions, System.Security.Cryptography.MD5 md, byte[] recoveredUserPassword)
        {
            byte[] key = this.ComputeEncryptionKey(md, recoveredUserPassword, documentId.GetUndecryptedBytes(), ownerEntry.GetUndecryptedBytes(), permissions.GetIntValue());
            KindLevel level = KindLevel.OwnerAndUser;
            if (!this.KeysMatch(userEntry.GetUndecryptedBytes(), this.ComputeUserEntry(md, documentId.GetUndecryptedBytes(), key)))
            {
                key = this.ComputeEncryptionKey(md, this.PadPassword(password), documentId.GetUndecryptedBytes(), ownerEntry.GetUndecryptedBytes(), permissions.GetIntValue());
                byte[] userCheck = this.ComputeUserEntry(md, documentId.GetUndecryptedBytes(), key);
                if (!this.KeysMatch(userEntry.GetUndecryptedBytes(), userCheck))
                {
                    level = KindLevel.Invalid;
                }
                else
                {
                    level = KindLevel.User;
                }
            }
            else
            {
                key = this.ComputeEncryptionKey(md, this.PadPassword(password), documentId.GetUndecryptedBytes(), ownerEntry.GetUndecryptedBytes(), permissions.GetIntValue());
                byte[] userCheck = this.ComputeUserEntry(md, documentId.GetUndecryptedBytes(), key);
                if (!this.KeysMatch(userEntry.GetUndecryptedBytes(), userCheck))
                {
                    level = KindLevel.Owner;
                }
            }
            return level;
        }

        /// <summary>
        /// Compares only the first 16 bytes, because ComputeUserEntry fills the remaining 16 with
        /// padding. Both arrays need at least 16 bytes or the indexing throws.
        /// </summary>
        private bool KeysMatch(byte[] expected, byte[] actual)
        {
            for (int i = 0; i < 16; i++)
            {
                if (expected[i] != actual[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal override EncryptionAlgorithm GetAlgorithm()
        {
            return EncryptionAlgorithm.Aes128;
        }

        /// <summary>
        /// With EncryptOnlyFileAttachments set, every object uses the file key unchanged. Otherwise
        /// the key is an MD5 over the file key, the object number, the generation and a fixed
        /// four-byte suffix, cut to 16 bytes.
        /// </summary>
        internal override byte[] ComputeObjectKey(long objectNumber, int generation)
        {
            int number = (int)objectNumber;
            if (this.EncryptOnlyFileAttachments)
            {
                return this.encryptionKey;
            }
            System.Security.Cryptography.MD5 md = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // For example, keyLength 16 gives a 25-byte input: bytes 0-15 are the key, 16-18 the
            // number, 19-20 the generation and 21-24 the suffix. The size is then capped to 16 for
            // the result.
            int size = this.keyLength + 9;
            byte[] input = new byte[size];
            this.encryptionKey.CopyTo(input, 0);
            // BitConverter uses host byte order, so on a little-endian host these are the three
            // lowest bytes of the number, low byte first. Numbers above 16,777,215 lose their top
            // byte here.
            Array.Copy(BitConverter.GetBytes(number), 0, input, this.keyLength, 3);
            Array.Copy(BitConverter.GetBytes(generation), 0, input, this.keyLength + 3, 2);
            Array.Copy(new byte[]
            {
                115,
                65,
                108,
                84
            }, 0, input, this.keyLength + 5, 4);
            byte[] hash = md.ComputeHash(input);
            if (size > 16)
            {
                size = 16;
            }
            byte[] result = new byte[size];
            Array.Copy(hash, 0, result, 0, size);
            return result;
        }

        /// <summary>
        /// The RC4 key is the MD5 of the padded password, hashed 50 more times, cut to keyLength
        /// bytes. ownerEntry must hold at most 32 bytes or CopyTo throws.
        /// </summary>
        private byte[] DecryptOwnerEntry(System.Security.Cryptography.MD5 md, byte[] paddedPassword, byte[] ownerEntry)
        {
            byte[] hash = md.ComputeHash(paddedPassword);
            for (int i = 0; i < 50; i++)
            {
                hash = md.ComputeHash(hash);
            }
            byte[] key = new byte[this.keyLength];
            Array.Copy(hash, key, this.keyLength);
            byte[] result = new byte[32];
            ownerEntry.CopyTo(result, 0);
            // Twenty RC4 passes run with the key XORed by 19 down to 0, undoing the passes in the
            // reverse order of their use when the owner entry is made. Pass 0 uses the key
            // unchanged.
            for (int j = 19; j >= 0; j--)
            {
                byte[] item = this.XorKey(key, (byte)j);
                StandardSecurityHandler.rc4.Crypt(result, item);
            }
            return result;
        }

        /// <summary>
        /// Hashes the padding string followed by the document ID, which must be at most 16 bytes; a
        /// shorter ID leaves zeros. The hash is RC4-encrypted with the key and then with the key
        /// XORed by 1 through 19. The result is the 16-byte hash followed by the first 16 padding
        /// bytes.
        /// </summary>
        private byte[] ComputeUserEntry(System.Security.Cryptography.MD5 md, byte[] documentId, byte[] key)
        {
            byte[] result = new byte[32];
            byte[] input = new byte[48];
            SecurityHandler.Filler.CopyTo(input, 0);
            documentId.CopyTo(input, 32);
            byte[] hash = md.ComputeHash(input);
            StandardSecurityHandler.rc4.Crypt(hash, key);
            for (int i = 1; i < 20; i++)
            {
                byte[] item = this.XorKey(key, (byte)i);
                StandardSecurityHandler.rc4.Crypt(hash, item);
            }
            Array.Copy(hash, 0, result, 0, 16);
            Array.Copy(SecurityHandler.Filler, 0, result, 16, 16);
            return result;
        }

        /// <summary>
        /// Works like ComputeUserEntry, but the 16 bytes where the document ID would go stay zero.
        /// </summary>
        private byte[] ComputeUserEntryWithoutId(System.Security.Cryptography.MD5 md, byte[] key)
        {
            byte[] result = new byte[32];
            byte[] input = new byte[48];
            SecurityHandler.Filler.CopyTo(input, 0);
            byte[] hash = md.ComputeHash(input);
            StandardSecurityHandler.rc4.Crypt(hash, key);
            for (int i = 1; i < 20; i++)
            {
                byte[] item = this.XorKey(key, (byte)i);
                StandardSecurityHandler.rc4.Crypt(hash, item);
            }
            Array.Copy(hash, 0, result, 0, 16);
            Array.Copy(SecurityHandler.Filler, 0, result, 16, 16);
            return result;
        }

        /// <summary>
        /// The input holds the 32-byte padded password, the 32-byte owner entry, 4 permission
        /// bytes, 16 ID bytes and, when metadata stays unencrypted, four 0xFF bytes (88 bytes
        /// instead of 84). It is hashed with MD5 and then 50 more times, and the first keyLength +
        /// 5 bytes, at most 16, are kept. For example, keyLength 16 gives a 16-byte key and
        /// keyLength 5 gives 10.
        /// </summary>
        private byte[] ComputeEncryptionKey(System.Security.Cryptography.MD5 md, byte[] paddedPassword, byte[] documentId, byte[] ownerEntry, int permissions)
        {
            int size = this.keyLength + 5;
            if (size > 16)
            {
                size = 16;
            }
            byte[] result = new byte[size];
            byte[] input;
            if (!this.encryptMetadata)
            {
                input = new byte[88];
            }
            else
            {
                input = new byte[84];
            }
            Array.Copy(paddedPassword, 0, input, 0, 32);
            Array.Copy(ownerEntry, 0, input, 32, 32);
            // On a little-endian host, P = -44 is written as D4 FF FF FF.
            Array.Copy(BitConverter.GetBytes(permissions), 0, input, 64, 4);
            Array.Copy(documentId, 0, input, 68, 16);
            if (!this.encryptMetadata)
            {
                Array.Copy(new byte[]
                {
                    255,
                    255,
                    255,
                    255
                }, 0, input, 84, 4);
            }
            byte[] hash = md.ComputeHash(input);
            for (int i = 0; i < 50; i++)
            {
                hash = md.ComputeHash(hash);
            }
            Array.Copy(hash, 0, result, 0, size);
            return result;
        }

        private byte[] XorKey(byte[] key, byte value)
        {
            byte[] result = new byte[key.Length];
            key.CopyTo(result, 0);
            for (int i = 0; i < key.Length; i++)
            {
                result[i] ^= value;
            }
            return result;
        }

        internal override bool EncryptMetadata
        {
            get
            {
                return this.encryptMetadata;
            }
        }

        internal override bool EncryptOnlyFileAttachments
        {
            get
            {
                return this.encryptOnlyFileAttachments;
            }
            set
            {
                this.encryptOnlyFileAttachments = value;
            }
        }

        /// <summary>
        /// Decrypts AES-CBC, reading the 16 bytes at offset as the IV and the following length - 16
        /// bytes as ciphertext. The plaintext is written back starting at offset, and its length
        /// after the CryptoStream removes the default PKCS7 padding is returned. For example,
        /// length 48 gives 32 ciphertext bytes; if the last block is all padding, 16 bytes are
        /// returned. When any argument check fails, the method returns 0 and leaves data untouched.
        /// </summary>
        internal override int Decrypt(ref byte[] data, int offset, int length, byte[] key)
        {
            int total = 0;
            if (data != null && data.Length != 0 && key != null && key.Length != 0 && length > 0)
            {
                using (System.Security.Cryptography.RijndaelManaged rijndaelManaged = new System.Security.Cryptography.RijndaelManaged())
                {
                    rijndaelManaged.Key = key;
                    byte[] iv = new byte[16];
                    Array.Copy(data, offset, iv, 0, 16);
                    rijndaelManaged.IV = iv;
                    System.Security.Cryptography.ICryptoTransform transform = rijndaelManaged.CreateDecryptor(rijndaelManaged.Key, rijndaelManaged.IV);
                    rijndaelManaged.Mode = System.Security.Cryptography.CipherMode.CBC;
                    rijndaelManaged.KeySize = 128;
                    if (length > 16)
                    {
                        byte[] buffer = new byte[length];
                        using (MemoryStream memoryStream = new MemoryStream(data, offset + 16, length - 16))
                        {
                            using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, transform, System.Security.Cryptography.CryptoStreamMode.Read))
                            {
                                while (total < buffer.Length)
                                {
                                    int read = cryptoStream.Read(buffer, total, buffer.Length - total);
                                    if (read == 0)
                                    {
                                        break;
                                    }
                                    total += read;
                                }
                                memoryStream.Close();
                                cryptoStream.Close();
                                Array.Copy(buffer, 0, data, offset, total);
                            }
                        }
                        rijndaelManaged.Clear();
                    }
                    else
                    {
                        // With length 16 or less there is no ciphertext after the IV, so those
                        // bytes are zeroed and 0 is returned.
                        Array.Copy(new byte[length], 0, data, offset, length);
                    }
                }
            }
            return total;
        }

        /// <summary>
        /// The file key, set only when the constructor runs without checkPasswordOnly.
        /// </summary>
        private byte[] encryptionKey;

        /// <summary>
        /// The file key length in bytes, /Length divided by 8.
        /// </summary>
        private int keyLength;

        /// <summary>
        /// Stays true unless the dictionary holds an /EncryptMetadata entry that is false.
        /// </summary>
        private bool encryptMetadata = true;

        private bool encryptOnlyFileAttachments;

        /// <summary>
        /// Used by DecryptOwnerEntry, ComputeUserEntry and ComputeUserEntryWithoutId.
        /// </summary>
        private static Rc4Cipher rc4 = new Rc4Cipher();
    }
}
