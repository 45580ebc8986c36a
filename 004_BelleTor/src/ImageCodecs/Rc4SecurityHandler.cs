/*
 * Opens a document encrypted with revision 2, 40-bit RC4. The constructor reads the encryption
 * dictionary and derives a five-byte key from the user password with MD5 and the shared RC4
 * cipher. It then checks that key by comparing the stored owner value with RC4-encrypted padding,
 * and records how the password was accepted. ComputeObjectKey later widens the stored key into a
 * ten-byte key for each object.
 */
using System;
using System.Security.Cryptography;
using Core.BelleTor.Merger;
using Pdf.Parsing;
using PdfMerging;

namespace ImageCodecs
{
	/// <summary>
	/// Security handler for 40-bit RC4 encryption (revision 2).
	/// </summary>
	internal class Rc4SecurityHandler : SecurityHandler
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="encryptDict">encryption dictionary</param>
		/// <param name="userPassword">user password</param>
		/// <param name="encryptDictUserEncryptionKey">salt data used in the key computation</param>
		/// <param name="requestOwnerValidity">request owner validity</param>
		internal Rc4SecurityHandler(PdfDictionary encryptDict, string userPassword, StringObjectBase encryptDictUserEncryptionKey, bool requestOwnerValidity)
		{
			NumberObjectBase revision = null;
			StringObjectBase encryptDictUserKey = null;
			StringObjectBase encryptDictOwnerKey = null;
			NumberObjectBase permissions = null;
			// Entries are matched by name hash and cast directly, so an entry of another type
			// throws InvalidCastException. A missing revision or permissions entry stays null and
			// fails below.
			for (EntryNode item = encryptDict.Head; item != null; item = item.Next)
			{
				switch (item.Key.GetNameHash())
				{
					case 18:
						revision = (NumberObjectBase)item.Value;
						break;
					case 15:
						encryptDictUserKey = (StringObjectBase)item.Value;
						break;
					case 21:
						encryptDictOwnerKey = (StringObjectBase)item.Value;
						break;
					case 16:
						permissions = (NumberObjectBase)item.Value;
						base.Privileges = permissions.GetIntValue();
						break;
				}
			}
			// Only revision 2 goes on; any other value throws MergeException before any key work.
			if (revision.GetIntValue() != 2)
			{
				throw new MergeException("Document can not be decrypted. Invalid revision.");
			}
			MD5 md5 = new MD5CryptoServiceProvider();
			base.Privileges = permissions.GetIntValue();
			// Copying needs bit 0x10, while form filling needs both 0x20 and 0x100. For example,
			// 0x110 enables only copying and 0x120 enables only form filling.
			if (((uint)base.Privileges & 0x10u) == 16)
			{
				ContentCopyingallowed = true;
			}
			if (((uint)base.Privileges & 0x20u) == 32 && ((uint)base.Privileges & 0x100u) == 256)
			{
				AllowFormFiling = true;
			}
			// The first five bytes of the MD5 of the padded password are used as an RC4 key over
			// the stored user value. The result is the 32 password bytes passed to
			// ComputeEncryptionKey.
			byte[] passwordKey = DecryptWithPasswordHash(md5, PadPassword(userPassword), encryptDictUserKey.GetUndecryptedBytes());
			encryptionKey = ComputeEncryptionKey(md5, passwordKey, encryptDictUserEncryptionKey.GetUndecryptedBytes(), encryptDictUserKey.GetUndecryptedBytes(), permissions.GetIntValue());
			// This branch only classifies the password and never throws. A first match followed by
			// a second match leaves UserAndOwner, and a first match with no second match gives
			// Owner. A first miss followed by a match gives User, and two misses give None.
			if (requestOwnerValidity)
			{
				KindLevel passwordLevel = KindLevel.UserAndOwner;
				if (!KeysEqual(encryptDictOwnerKey.GetUndecryptedBytes(), EncryptPadding(encryptionKey)))
				{
					md5.Initialize();
					encryptionKey = ComputeEncryptionKey(md5, PadPassword(userPassword), encryptDictUserEncryptionKey.GetUndecryptedBytes(), encryptDictUserKey.GetUndecryptedBytes(), permissions.GetIntValue());
					if (!KeysEqual(encryptDictOwnerKey.GetUndecryptedBytes(), EncryptPadding(encryptionKey)))
					{
						passwordLevel = KindLevel.None;
					}
					else
					{
						passwordLevel = KindLevel.User;
					}
				}
				else
				{
					md5.Initialize();
					encryptionKey = ComputeEncryptionKey(md5, PadPassword(userPassword), encryptDictUserEncryptionKey.GetUndecryptedBytes(), encryptDictUserKey.GetUndecryptedBytes(), permissions.GetIntValue());
					if (!KeysEqual(encryptDictOwnerKey.GetUndecryptedBytes(), EncryptPadding(encryptionKey)))
					{
						passwordLevel = KindLevel.Owner;
					}
				}
				base.PasswordInformation = passwordLevel;
			}
			else if (!KeysEqual(encryptDictOwnerKey.GetUndecryptedBytes(), EncryptPadding(encryptionKey)))
			{
				// When the owner check fails, opening continues only if at least one of copying or
				// form filling is allowed and the password is the user password; otherwise the
				// document is refused.
				if (!AllowFormFiling && !ContentCopyingallowed)
				{
					throw new MergeStateException("Document can not be decrypted. Invalid owner password.");
				}
				// The key is retried from the padded password itself rather than from passwordKey.
				// If the first check had passed, neither OriginalEncryptionKey nor
				// PasswordInformation is set here.
				encryptionKey = ComputeEncryptionKey(md5, PadPassword(userPassword), encryptDictUserEncryptionKey.GetUndecryptedBytes(), encryptDictUserKey.GetUndecryptedBytes(), permissions.GetIntValue());
				if (!KeysEqual(encryptDictOwnerKey.GetUndecryptedBytes(), EncryptPadding(encryptionKey)))
				{
					throw new MergeStateException("Document can not be decrypted. Invalid owner password.");
				}
				base.OriginalEncryptionKey = encryptionKey;
				base.PasswordInformation = KindLevel.User;
			}
		}

		/// <summary>
		/// Gets the encryption algorithm.
		/// </summary>
		/// <returns>The encryption algorithm</returns>
		internal override EncryptionAlgorithm GetAlgorithm()
		{
			return EncryptionAlgorithm.Rc4With40BitKey;
		}

		/// <summary>
		/// Get an encryption key
		/// </summary>
		/// <param name="objectNumber">Object number.</param>
		/// <param name="generation">Generation</param>
		/// <returns>Returns an encryption key</returns>
		internal override byte[] ComputeObjectKey(long objectNumber, int generation)
		{
			// Bytes 0-4 hold the key, bytes 5-7 the low three object-number bytes and bytes 8-9
			// the low two generation bytes. For object 7 with generation 0, bytes 5-9 are 07 00 00
			// 00 00 on a little-endian platform. The first ten MD5 bytes form the result.
			int value = (int)objectNumber;
			MD5 md5 = new MD5CryptoServiceProvider();
			byte[] objectKey = new byte[10];
			encryptionKey.CopyTo(objectKey, 0);
			Array.Copy(BitConverter.GetBytes(value), 0, objectKey, 5, 3);
			Array.Copy(BitConverter.GetBytes(generation), 0, objectKey, 8, 2);
			Array.Copy(md5.ComputeHash(objectKey), 0, objectKey, 0, 10);
			return objectKey;
		}

		private byte[] DecryptWithPasswordHash(MD5 md5, byte[] password, byte[] data)
		{
			// The data is copied first so the caller's array is left unchanged by the cipher.
			byte[] key = new byte[5];
			Array.Copy(md5.ComputeHash(password), key, 5);
			byte[] result = new byte[data.Length];
			data.CopyTo(result, 0);
			cipher.Crypt(result, key);
			return result;
		}

		private byte[] EncryptPadding(byte[] key)
		{
			// The 32 Filler bytes are encrypted with the candidate key, and the result is compared
			// with the stored owner value.
			byte[] result = new byte[32];
			SecurityHandler.Filler.CopyTo(result, 0);
			cipher.Crypt(result, key);
			return result;
		}

		/// <summary>
		/// compute an encryption key
		/// </summary>
		/// <param name="md5">an MD5 cryptographic hash function</param>
		/// <param name="passwordKey">padded password bytes</param>
		/// <param name="userKeyValidationSalt">User validation salt.</param>
		/// <param name="ownerKey">owner key</param>
		/// <param name="encryptPermissions">Bit flags.</param>
		/// <returns>returns a key array</returns>
		private byte[] ComputeEncryptionKey(MD5 md5, byte[] passwordKey, byte[] userKeyValidationSalt, byte[] ownerKey, int encryptPermissions)
		{
			// The 84-byte MD5 input is 32 password bytes, 32 bytes of the fourth argument (callers
			// pass the stored user value), 4 permission bytes and 16 salt bytes. Any shorter
			// source makes Array.Copy throw.
			byte[] key = new byte[5];
			byte[] hashInput = new byte[84];
			Array.Copy(passwordKey, 0, hashInput, 0, 32);
			Array.Copy(ownerKey, 0, hashInput, 32, 32);
			Array.Copy(BitConverter.GetBytes(encryptPermissions), 0, hashInput, 64, 4);
			Array.Copy(userKeyValidationSalt, 0, hashInput, 68, 16);
			Array.Copy(md5.ComputeHash(hashInput), 0, key, 0, 5);
			return key;
		}

		/// <summary>
		/// One cipher is shared by every instance, and each Crypt call is given its own key.
		/// </summary>
		private static Rc4Cipher cipher = new Rc4Cipher();

		/// <summary>
		/// The five-byte key set by the constructor and read by ComputeObjectKey.
		/// </summary>
		private byte[] encryptionKey;
	}
}
