using System;
using System.Security.Cryptography;

using App.Pdf.Writing;
using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
	///<summary>
	///Defines the settings used to encrypt documents.
	///</summary>
	internal abstract class SecuritySettings 
	{
		/// <summary>
		/// These start false, while the permission flags below start true. A fresh instance
		/// therefore withholds only form filling and document assembly among the permissions.
		/// </summary>
		private bool allowFormFilling;
		private bool allowDocumentAssembly;
		private bool isEncryptOnlyFileAttachments;
		private bool cryptFilter;
		private bool allowAccessibility = true;
		private bool allowHighResolutionPrinting = true;
		/// <summary>
		/// Empty rather than null so BinPassword can encode them. A null set through the properties
		/// makes Encoding.GetBytes throw there.
		/// </summary>
		private string ownerPassword = "";
		private string userPassword = "";
		private bool allowPrint = true;
		private bool allowEdit = true;
		private bool allowCopy = true;
		private bool allowUpdateAnnotsAndFields = true;
		private bool isEncryptMetadata = true;

		///<summary>
		///Writes the encryption dictionary.
		///</summary>
		public abstract void Draw(PdfWriter writer, Rc4Encryption encrypter);

		///<summary>
		///Gets the encrypter for the given document id.
		///</summary>
		public abstract Rc4Encryption GetEncrypter(byte[] id);

		///<summary>
		///Constructor that sets the user and owner password to an empty string
		///</summary>
		///<overloads>
		///<summary>Constructor used to assign the owner and user passwords.</summary>
		///<param name="ownerPassword">Password that is used to get full read/write access to the PDF.</param> 
		///<param name="userPassword">Password that is used to gain read/only access to the PDF file.</param>
		///</overloads>
		protected SecuritySettings()
		{
			
		}
		
		///<summary>
		///Constructor used to set the user and owner passwords.
		///</summary>
		///<overloads>
		///<summary>Constructor used to set the user and owner passwords.</summary>
		///<param name="ownerPassword">Password that is used to get full read/write access to the PDF.</param> 
		///<param name="userPassword">Password that is used to gain read/only access to the PDF file.</param>
		///</overloads>
		protected SecuritySettings(string ownerPassword, string userPassword)
		{
			this.ownerPassword = ownerPassword;
			this.userPassword = userPassword;
		}

		///<summary>
		///Constructor used to set the user and owner passwords.
		///</summary>
		///<overloads>
		///<summary>Constructor used to set the user and owner passwords.</summary>
		///<param name="ownerPassword">Password that is used to get full read/write access to the PDF.</param> 
		///<param name="userPassword">Password that is used to gain read/only access to the PDF file.</param>
		///</overloads>
		protected SecuritySettings(string password)
		{
			// The same password is used for both owner and user.
			this.ownerPassword = password;
			this.userPassword = password;
		}

		///<summary>
		///Gets or sets the password to use for gaining full read/write access to the document.
		///</summary>
		public string OwnerPassword
		{
			set
			{
				ownerPassword = value;
			}
			get
			{
				return ownerPassword;
			}
		}

		///<summary>
		///Gets or sets the password to use for gaining read access to the document.
		///</summary>
		public string UserPassword
		{
			set
			{
				userPassword = value;
			}
			get
			{
				return userPassword;
			}
		}

		///<summary>
		///Enables or disables the user's ability to print the document. (Enabled by default.)
		///</summary>
		public bool AllowPrint
		{
			set
			{
				allowPrint = value;
			}
			get
			{
				return allowPrint;
			}
		}

		///<summary>
		///Enables or disables the user's ability to edit the document. (Enabled by default.)
		///</summary>
		public bool AllowEdit
		{
			set
			{
				allowEdit = value;
			}
			get
			{
				return allowEdit;
			}
		}

		///<summary>
		///Enables or disables the user's ability to copy content in the document. (Enabled by default.)
		///</summary>
		public bool AllowCopy
		{
			set
			{
				allowCopy = value;
			}
			get
			{
				return allowCopy;
			}
		}
		
		///<summary>
		///Enables or disables the user's ability to modify annotations and form fields in the document. (Enabled by default.)
		///</summary>
		public bool AllowUpdateAnnotsAndFields
		{
			set
			{
				allowUpdateAnnotsAndFields = value;
			}
			get
			{
				return allowUpdateAnnotsAndFields;
			}
		}

		///<summary>
		///Allows fill in of existing form fields and signing existing signature fields, even if AllowUpdateAnnotsAndFields is false.
		///</summary>
		internal bool AllowFormFilling
		{
			set
			{
				allowFormFilling = value;
			}
			get
			{
				return allowFormFilling;
			}
		}

		internal bool AllowAccessibility
		{
			set
			{
				allowAccessibility = value;
			}
			get
			{
				return allowAccessibility;
			}
		}

		internal bool AllowDocumentAssembly
		{
			set
			{
				allowDocumentAssembly = value;
			}
			get
			{
				return allowDocumentAssembly;
			}
		}

		internal bool AllowHighResolutionPrinting
		{
			set
			{
				allowHighResolutionPrinting = value;
			}
			get
			{
				return allowHighResolutionPrinting;
			}
		}

		/// <summary>
		/// Subclasses override this when their encryption needs a different PDF version.
		/// </summary>
		internal virtual PdfVersion RequiredPDFVersion
		{
			get
			{
				return PdfVersion.v1_5;
			}
		}
		
		///<summary>
		///Internal
		///</summary>
		internal virtual EncryptionMethod Encryption
		{
			get
			{
				// RC4 unless a subclass overrides this; Draw and GetEncrypter also work with
				// Rc4Encryption.
				return EncryptionMethod.Rc4;
			}
		}

		///<summary>
		///Int
		///</summary>
		internal bool IsEncryptMetadata
		{
			set
			{
				isEncryptMetadata = value;
			}

			get
			{
				return isEncryptMetadata;
			}
		}
		
		///<summary>
		///Int
		///</summary>
		internal bool IsEncryptOnlyFileAttachments
		{
			get
			{
				return isEncryptOnlyFileAttachments;
			}

			set
			{
				isEncryptOnlyFileAttachments = value;
			}
		}

		///<summary>
		///Int
		///</summary>
		internal bool CryptFilter
		{
			set
			{
				cryptFilter = value;
			}
			get
			{
				return cryptFilter;
			}
		}

		///<summary>
		///Int
		///</summary>
		internal static byte[] FilterKey = new byte[] { (byte)'F', (byte)'i', (byte)'l', (byte)'t', (byte)'e', (byte)'r' };

		///<summary>
		///Int
		///</summary>
		internal static byte[] StandardKey = new byte[] { (byte)'S', (byte)'t', (byte)'a', (byte)'n', (byte)'d', (byte)'a', (byte)'r', (byte)'d' };

		///<summary>
		///Int
		///</summary>
		internal static byte[] LengthKey = new byte[] { (byte)'L', (byte)'e', (byte)'n', (byte)'g', (byte)'t', (byte)'h' };

		///<summary>
		///Int
		///</summary>
		internal static byte[] CFKey = new byte[] { (byte)'C', (byte)'F' };

		///<summary>
		///Int
		///</summary>
		internal static byte[] StdCF = new byte[] { (byte)'S', (byte)'t', (byte)'d', (byte)'C', (byte)'F' };

		///<summary>
		///Int
		///</summary>
		internal static byte[] AuthEventKey = new byte[] { (byte)'A', (byte)'u', (byte)'t', (byte)'h', (byte)'E', (byte)'v', (byte)'e', (byte)'n', (byte)'t' };

		///<summary>
		///Int
		///</summary>
		internal static byte[] DocOpenKey = new byte[] { (byte)'D', (byte)'o', (byte)'c', (byte)'O', (byte)'p', (byte)'e', (byte)'n' };

		///<summary>
		///Int
		///</summary>
		internal static byte[] CFMKey = new byte[] { (byte)'C', (byte)'F', (byte)'M' };

		///<summary>
		///Int
		///</summary>
		internal static byte[] StrFKey = new byte[] { (byte)'S', (byte)'t', (byte)'r', (byte)'F' };
		///<summary>
		///Int
		///</summary>
		internal static byte[] StmFKey = new byte[] { (byte)'S', (byte)'t', (byte)'m', (byte)'F' };

		///<summary>
		///Int
		///</summary>
		internal static byte[] EncryptMetadataKey = new byte[] { (byte)'E', (byte)'n', (byte)'c', (byte)'r', (byte)'y', (byte)'p', (byte)'t', (byte)'M', (byte)'e', (byte)'t', (byte)'a', (byte)'d', (byte)'a', (byte)'t', (byte)'a' };

		///<summary>
		///Pads the password to 32 bytes using the filler.
		///</summary>
		///<param name="password">Password to use when encrypting the file.</param>
		///<returns>Returns the padded password.</returns>
		protected byte[] BinPassword(string password)
		{
			// The result is always exactly 32 bytes, whatever the password length.
			byte[] user = new byte[32];
			// ASCII encoding replaces non-ASCII characters with '?', so passwords that differ only
			// in such characters pad to the same bytes.
			byte[] binaryPassword = encoding.GetBytes(password);
			// Longer passwords are cut to 32 bytes. A 5-byte password keeps its 5 bytes, and the
			// remaining 27 come from the start of the filler.
			int length = Math.Min(binaryPassword.Length, 32);
			Array.Copy(binaryPassword, user, length);
			Array.Copy(filler, 0, user, length, 32 - length);
			return user;
		}


		//do not change due to static constructor issues
		private static System.Text.Encoding encoding = System.Text.Encoding.ASCII;

		/// <summary>
		/// Must stay exactly 32 bytes, since BinPassword copies up to 32 from it. Any change alters
		/// every padded password and so the encryption output.
		/// </summary>
		private static byte[] filler = new byte[]
				{
					0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41,
					0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08, 
					0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 
					0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A
				};

		///<summary>
		///Gets the filler
		///</summary>
		protected static byte[] Filler
		{
			get
			{
				// Returns the shared array itself. A caller that writes into it changes the
				// padding for every instance.
				return filler;
			}
		}
	}
}
