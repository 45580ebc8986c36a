// Shared by the central server's web services (which decrypt the passwords that clients transmit)
// and the clients that encrypt them (the Revit add-in), hence in the web services' models library.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CentralServerWebServices.Helpers
{
    /// <summary>
    /// Symmetric encryption of short secrets (stored and transmitted passwords): AES-256-CBC, with
    /// a random IV written before the cipher text, Base64 encoded. The key is the SHA-256 hash of the
    /// pass phrase when useHashing is set, otherwise its UTF-8 bytes padded or cut to 32 bytes.
    /// With FIPS forced (or the machine's FIPS policy on) only the FIPS-validated AES provider is used.
    /// </summary>
    public static class EncryptionHelper
    {
        private static bool _forceFIPS;

        public static void SetForceFIPS(bool force)
        {
            _forceFIPS = force;
        }

        public static bool GetFipsEnabled()
        {
            return _forceFIPS || CryptoConfig.AllowOnlyFipsAlgorithms;
        }

        public static string Encrypt(string plainText, string passPhrase, bool useHashing)
        {
            using (var aes = createAes(passPhrase, useHashing))
            {
                aes.GenerateIV();
                using (var ms = new MemoryStream())
                {
                    ms.Write(aes.IV, 0, aes.IV.Length);
                    using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] data = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
                        cs.Write(data, 0, data.Length);
                    }
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }

        public static string Decrypt(string cipherText, string passPhrase, bool useHashing)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            using (var aes = createAes(passPhrase, useHashing))
            {
                byte[] iv = new byte[aes.BlockSize / 8];
                if (all.Length < iv.Length) throw new CryptographicException("The encrypted text is too short.");
                Array.Copy(all, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(all, iv.Length, all.Length - iv.Length);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        private static Aes createAes(string passPhrase, bool useHashing)
        {
            Aes aes = GetFipsEnabled() ? (Aes)new AesCryptoServiceProvider() : new AesManaged();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            byte[] phrase = Encoding.UTF8.GetBytes(passPhrase ?? string.Empty);
            byte[] key = new byte[32];
            if (useHashing)
            {
                using (var sha = SHA256.Create()) key = sha.ComputeHash(phrase);
            }
            else
            {
                Array.Copy(phrase, key, Math.Min(phrase.Length, key.Length));
            }
            aes.Key = key;
            return aes;
        }
    }
}
