using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Clarity.DistributedTasks;

namespace Clarity.Tasks.Helpers
{
	/// <summary>Makes the token that the calls to the central server carry (header "Token").</summary>
	public static class ServiceTokenHelper
	{
		/// <summary>
		/// The token for now, or for <paramref name="minutesAhead"/> minutes later: a
		/// <see cref="ServiceToken"/> holding the UTC time, serialized and base64-encoded.
		/// </summary>
		public static string GenerateServiceToken(int minutesAhead = 0)
		{
			var stamp = DateTime.UtcNow.AddMinutes(minutesAhead).ToString("o");
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(new ServiceToken(stamp).Serialize()));
		}
	}

	/// <summary>
	/// Symmetric encryption of the values that the task server and the central server exchange or
	/// keep (passwords, encrypted settings). The text is encrypted with a key made from a pass
	/// phrase, and travels as base64. FIPS mode uses AES with a SHA-256 key; otherwise TripleDES
	/// with an MD5 key (or the pass phrase itself when it is not hashed).
	/// </summary>
	public static class CryptoHelper
	{
		private static bool _forceFIPS;

		/// <summary>Makes every later call use FIPS mode, as the central server's licence asks.</summary>
		public static void SetForceFIPS(bool fips) => _forceFIPS = fips;

		public static string Encrypt(string text, string passPhrase, bool useHashing, bool fips)
		{
			using (var algorithm = create(passPhrase, useHashing, fips))
			using (var encryptor = algorithm.CreateEncryptor())
			{
				var plain = Encoding.UTF8.GetBytes(text ?? "");
				return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
			}
		}

		public static string Decrypt(string encrypted, string passPhrase, bool useHashing, bool fips)
		{
			using (var algorithm = create(passPhrase, useHashing, fips))
			using (var decryptor = algorithm.CreateDecryptor())
			{
				var cipher = Convert.FromBase64String(encrypted);
				return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
			}
		}

		private static SymmetricAlgorithm create(string passPhrase, bool useHashing, bool fips)
		{
			var phrase = Encoding.UTF8.GetBytes(passPhrase ?? "");
			SymmetricAlgorithm algorithm;
			if (fips || _forceFIPS)
			{
				algorithm = Aes.Create();
				using (var sha = SHA256.Create())
					algorithm.Key = sha.ComputeHash(phrase);
			}
			else
			{
				algorithm = TripleDES.Create();
				if (useHashing)
				{
					using (var md5 = MD5.Create())
						algorithm.Key = md5.ComputeHash(phrase);
				}
				else
					algorithm.Key = phrase;
			}
			algorithm.Mode = CipherMode.ECB;
			algorithm.Padding = PaddingMode.PKCS7;
			return algorithm;
		}
	}
}

namespace Clarity.DistributedTasks.TaskConfigHelpers
{
	using Clarity.Tasks.Helpers;

	/// <summary>Decrypts the values that settings and security profiles keep encrypted.</summary>
	public static class ValueDecryptor
	{
		/// <summary>The pass phrase of the settings that the central server stores encrypted.</summary>
		internal const string DefaultPassPhrase = "SYMMETRIC_PASSWORD_PLACEHOLDER";

		/// <summary>
		/// The plain value, decrypted with <paramref name="passPhrase"/> (the settings' own when
		/// null); empty when it can't be decrypted.
		/// </summary>
		public static string DecryptValue(string value, string passPhrase)
		{
			try
			{
				return CryptoHelper.Decrypt(value, passPhrase ?? DefaultPassPhrase, true, false);
			}
			catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
			{
				return string.Empty;
			}
		}
	}
}
