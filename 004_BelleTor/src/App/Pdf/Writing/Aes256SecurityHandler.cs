using System;
using System.Security.Cryptography;
using System.Text;
using Core.BelleTor.IO;
using Core.BelleTor.Merger;

namespace App.Pdf.Writing
{
    /// <summary>
    /// The standard security handler with 256-bit AES (revision 6, AESV3 crypt filter): a random
    /// file key, wrapped for each password (/UE, /OE) with keys from the revision 6 password hash.
    /// </summary>
    internal class Aes256SecurityHandler : Rc4128SecurityHandler
    {
        internal override EncryptionMethod Encryption
        {
            get { return EncryptionMethod.AES256; }
        }

        /// <summary>
        /// The reading handlers stop at revision 4, so an AES-256 file never reaches an update;
        /// its /UE, /OE and /Perms are not read, and a file key alone cannot be written back.
        /// </summary>
        internal override Rc4Encryption CreateEncryption(ImageCodecs.SecurityHandler source)
        {
            throw new MergeException("Document can not be updated. AES-256 encrypted documents are not supported.");
        }

        public override Rc4Encryption GetEncrypter(byte[] id)
        {
            int privileges = GetPrivileges();
            byte[] fileKey = Random(32);
            byte[] userPassword = PasswordBytes(UserPassword);
            byte[] ownerPassword = PasswordBytes(string.IsNullOrEmpty(OwnerPassword) ? UserPassword : OwnerPassword);

            // /U: hash of validation salt, then the validation and key salts; /UE: the file key
            // wrapped with the hash of the key salt.
            byte[] user = new byte[48];
            byte[] userSalts = Random(16);
            Hash(userPassword, userSalts, 0, null).CopyTo(user, 0);
            userSalts.CopyTo(user, 32);
            byte[] userKey = Wrap(Hash(userPassword, userSalts, 8, null), fileKey, true);

            // /O and /OE the same way with the owner password, salted also with the whole /U.
            byte[] owner = new byte[48];
            byte[] ownerSalts = Random(16);
            Hash(ownerPassword, ownerSalts, 0, user).CopyTo(owner, 0);
            ownerSalts.CopyTo(owner, 32);
            byte[] ownerKey = Wrap(Hash(ownerPassword, ownerSalts, 8, user), fileKey, true);

            // /Perms: /P, four 0xFF bytes, T or F for metadata, "adb" and four random bytes,
            // encrypted with the file key.
            byte[] permissions = new byte[16];
            BitConverter.GetBytes(privileges).CopyTo(permissions, 0);
            permissions[4] = permissions[5] = permissions[6] = permissions[7] = 0xFF;
            permissions[8] = (byte)(IsEncryptMetadata ? 'T' : 'F');
            permissions[9] = (byte)'a';
            permissions[10] = (byte)'d';
            permissions[11] = (byte)'b';
            Array.Copy(Random(4), 0, permissions, 12, 4);
            permissions = Wrap(fileKey, permissions, false);

            return new Aes256Encryption(owner, user, fileKey, privileges, userKey, ownerKey, permissions);
        }

        public override void Draw(PdfWriter writer, Rc4Encryption encrypter)
        {
            writer.WriteDictionaryOpen();
            writer.WriteName(FilterKey);
            writer.WriteName(StandardKey);
            WriteVersion(writer, 5, 6, 256);
            WriteCryptFilter(writer, "AESV3", 32);
            encrypter.Draw(writer);
            WriteEncryptMetadata(writer);
            writer.WriteDictionaryClose();
        }

        private static byte[] Random(int count)
        {
            byte[] data = new byte[count];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(data);
            }
            return data;
        }

        /// <summary>
        /// UTF-8, at most 127 bytes.
        /// </summary>
        private static byte[] PasswordBytes(string password)
        {
            byte[] data = Encoding.UTF8.GetBytes(password ?? string.Empty);
            if (data.Length > 127)
            {
                Array.Resize(ref data, 127);
            }
            return data;
        }

        /// <summary>
        /// AES-256 without padding: CBC with a zero IV for the key wrapping, ECB for /Perms.
        /// </summary>
        private static byte[] Wrap(byte[] key, byte[] data, bool cbc)
        {
            using (Aes aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.Key = key;
                aes.IV = new byte[16];
                aes.Mode = cbc ? CipherMode.CBC : CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                using (ICryptoTransform transform = aes.CreateEncryptor())
                {
                    return transform.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// The revision 6 password hash of the password, the 8-byte salt at saltOffset and, for
        /// the owner, the 48-byte /U: SHA-256 first, then rounds of AES-128 and SHA-256/384/512
        /// until at least 64 have run and the last byte allows stopping.
        /// </summary>
        private static byte[] Hash(byte[] password, byte[] salts, int saltOffset, byte[] user)
        {
            byte[] userData = user ?? new byte[0];
            byte[] input = new byte[password.Length + 8 + userData.Length];
            password.CopyTo(input, 0);
            Array.Copy(salts, saltOffset, input, password.Length, 8);
            userData.CopyTo(input, password.Length + 8);
            byte[] k;
            using (SHA256 sha = SHA256.Create())
            {
                k = sha.ComputeHash(input);
            }
            byte[] e = null;
            int round = 0;
            while (round < 64 || e[e.Length - 1] > round - 32)
            {
                int blockLength = password.Length + k.Length + userData.Length;
                byte[] block = new byte[blockLength * 64];
                for (int i = 0; i < 64; i++)
                {
                    int offset = i * blockLength;
                    password.CopyTo(block, offset);
                    k.CopyTo(block, offset + password.Length);
                    userData.CopyTo(block, offset + password.Length + k.Length);
                }
                using (Aes aes = Aes.Create())
                {
                    aes.KeySize = 128;
                    byte[] aesKey = new byte[16];
                    byte[] iv = new byte[16];
                    Array.Copy(k, 0, aesKey, 0, 16);
                    Array.Copy(k, 16, iv, 0, 16);
                    aes.Key = aesKey;
                    aes.IV = iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.None;
                    using (ICryptoTransform transform = aes.CreateEncryptor())
                    {
                        e = transform.TransformFinalBlock(block, 0, block.Length);
                    }
                }
                int sum = 0;
                for (int i = 0; i < 16; i++)
                {
                    sum += e[i];
                }
                using (HashAlgorithm hash = sum % 3 == 0 ? (HashAlgorithm)SHA256.Create() : sum % 3 == 1 ? (HashAlgorithm)SHA384.Create() : SHA512.Create())
                {
                    k = hash.ComputeHash(e);
                }
                round++;
            }
            byte[] result = new byte[32];
            Array.Copy(k, result, 32);
            return result;
        }
    }
}
