/*
 * Writes an embedded file attachment as two indirect PDF objects: a file specification dictionary,
 * then the stream holding the file bytes. Write emits the dictionary, whose EF entry points at the
 * second object, and WriteStreamObject emits the stream header and data. When the document uses
 * AESV2 with only attachments encrypted, the stream gets a Crypt filter and an encrypted length
 * instead of the plain Identity filter. Name keys come from static byte arrays passed straight to
 * WriteName.
 */
using System;
using System.IO;

namespace Graphics.BelleTor
{
	internal class EmbeddedFileObject : PdfObjectBase {

		static byte[] RelationshipName = new byte[] { 0x41, 0x46, 0x52, 0x65, 0x6C, 0x61, 0x74, 0x69, 0x6F, 0x6E, 0x73, 0x68, 0x69, 0x70 }; //AFRelationship
		static byte FName = 0x46; // "F"
		static byte[] EFName = new byte[] { 0x45, 0x46 }; // "EF"
		static byte[] FilespecName = new byte[] { 0x46, 0x69, 0x6C, 0x65, 0x73, 0x70, 0x65, 0x63 }; // "Filespec"
		static byte[] DescriptionName = new byte[] { 0x44, 0x65, 0x73, 0x63 }; // "Desc"
		static byte[] ModDateName = new byte[] { 0x4D, 0x6F, 0x64, 0x44, 0x61, 0x74, 0x65 }; // "ModDate"
		static byte[] ParamsName = new byte[] { 0x50, 0x61, 0x72, 0x61, 0x6D, 0x73 }; // "Params"
		static byte[] UFName = new byte[] { 0x55, 0x46 }; // "UF"
		static byte[] SubtypeName = new byte[] { 0x53, 0x75, 0x62, 0x74, 0x79, 0x70, 0x65 }; // "Subtype"
		static byte[] CryptName = new byte[] { 0x43, 0x72, 0x79, 0x70, 0x74 }; // "Crypt"
		static byte[] DecodeParamsName = new byte[] { 0x44, 0x65, 0x63, 0x6F, 0x64, 0x65, 0x50, 0x61, 0x72, 0x6D, 0x73 }; // "DecodeParms"
		static byte[] Name = new byte[] { 0x4E, 0x61, 0x6D, 0x65 }; // "Name"
		static byte[] StdCF = new byte[] { 0x53, 0x74, 0x64, 0x43, 0x46 }; // "StdCF"
		static byte[] SizeName = new byte[] { 0x53, 0x69, 0x7A, 0x65 }; // "Size"

		#region Constructors (1)
		Graphics.BelleTor.EmbeddedFile embeddedFile;

		internal EmbeddedFileObject(Graphics.BelleTor.EmbeddedFile embeddedFile) {
			this.embeddedFile = embeddedFile;
		} 
		#endregion

		#region Properties (1)

		/// <summary>
		/// Two objects are reserved: the Filespec dictionary and the embedded-file stream, written
		/// in that order by Write.
		/// </summary>
		public override int RequiredPdfObjects {
			get {
				return 2;
			}
		}

		#endregion

		#region Methods (3)

		// Public Methods (1) 

		public override void Draw(Core.BelleTor.IO.PdfWriter writer) {
			Write(writer);
		} // Private Methods (2) 

		private void Write(Core.BelleTor.IO.PdfWriter writer) {
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			writer.WriteName(UFName); // "UF"
			writer.WriteText(embeddedFile.FileName);
			writer.WriteName(FName); // "F"
			writer.WriteText(embeddedFile.GetSafeFileName());
			writer.WriteName(EFName); // "EF"
			writer.WriteDictionaryOpen();
			writer.WriteName(FName); // "F"
			// Index 1 of the reserved object numbers is the stream object Write emits second, so
			// EF /F links the spec to its data.
			writer.WriteReference(writer.GetObjectNumber(1));
			writer.WriteDictionaryClose();
			// AFRelationship is added only for PDF/A-3 output, and the enum member name of
			// Relation becomes the name value.
			if (writer.IsPDFA3x) {
				writer.WriteName(RelationshipName); // AFRelationship
				writer.WriteName(embeddedFile.Relation.ToString());
			}
			writer.WriteName(DescriptionName); // "Desc"
			writer.WriteText(embeddedFile.Description);
			writer.WriteName(Graphics.BelleTor.PdfObjectBase.TypeText); // "Type"
			writer.WriteName(FilespecName); // "Filespec"
			writer.WriteDictionaryClose();
			writer.WriteEndObject();

			writer.WriteBeginObject();
			WriteStreamObject(writer);
			writer.WriteEndObject();
		}

		private void WriteStreamObject(Core.BelleTor.IO.PdfWriter writer) {
			//Write "Length"
			writer.WriteDictionaryOpen();
			writer.WriteName(Graphics.BelleTor.PdfObjectBase.LengthText);
			// With AESV2 and attachment-only encryption the written length is the ciphertext size:
			// a 16-byte IV plus the data padded to the next multiple of 16, where padding always
			// adds 1 to 16 bytes. For 20 bytes this is 20 + 16 + 12 = 48, and for 32 bytes it is
			// 32 + 16 + 16 = 64.
			if (writer.Document.Security != null && writer.Document.Security.Encryption == App.Pdf.Writing.EncryptionMethod.AESV2 && writer.Document.Security.IsEncryptOnlyFileAttachments) {
				writer.WriteNumber(embeddedFile.FileData.Length + 16 + (16 - embeddedFile.FileData.Length % 16));
			} else {
				writer.WriteStreamLength(embeddedFile.FileData.Length);
			}
			// Two filters are named, Crypt then Identity, and DecodeParms holds one entry per
			// filter: a dictionary selecting StdCF for Crypt and null for Identity.
			if (writer.Document.Security != null && writer.Document.Security.Encryption == App.Pdf.Writing.EncryptionMethod.AESV2 && writer.Document.Security.IsEncryptOnlyFileAttachments) {
				writer.WriteName(Graphics.BelleTor.PdfObjectBase.FilterText);
				writer.WriteArrayOpen();
				// Crypt and Identity is for AES with standard collection filter
				// New objects will be added in encrypt only file attachment mode when 
				// we encrypt with AES
				writer.WriteName(CryptName);
				writer.WriteName(Graphics.BelleTor.PdfObjectBase.IdentityText);
				writer.WriteArrayClose();
				writer.WriteName(DecodeParamsName);
				writer.WriteArrayOpen();
				writer.WriteDictionaryOpen();
				writer.WriteName(Name);
				writer.WriteName(StdCF);
				writer.WriteDictionaryClose();
				writer.WriteNull();
				writer.WriteArrayClose();
			} else {
				// Otherwise a single Identity filter is declared and the bytes are written
				// unchanged.
				writer.WriteName(Graphics.BelleTor.PdfObjectBase.FilterText);
				writer.WriteName(Graphics.BelleTor.PdfObjectBase.IdentityText);
			}

			if (embeddedFile.MimeType != null) {
				String mimeType = embeddedFile.MimeType;
				// A slash would end the PDF name, so it is written as its #2F escape: text/plain
				// becomes text#2Fplain.
				mimeType = mimeType.Replace("/", "#2F");
				writer.WriteName(SubtypeName);
				writer.WriteName(mimeType);
			}

			writer.WriteName(ParamsName);
			writer.WriteDictionaryOpen();
			// MinValue and MaxValue are treated as no date, and ModDate is then left out.
			if (embeddedFile.ModiyDate != DateTime.MinValue && embeddedFile.ModiyDate != DateTime.MaxValue) {
				writer.WriteName(ModDateName); // "ModDate"
				// The time is converted to UTC, and the Z, which is not a format specifier, is
				// copied literally to mark it as UTC.
				writer.WriteText("D:" + embeddedFile.ModiyDate.ToUniversalTime().ToString("yyyyMMddHHmmssZ"));
			}
			writer.WriteName(SizeName); // "Size"
			// Size follows the same rule as Length, giving the padded ciphertext size when
			// attachments are encrypted.
			if (writer.Document.Security != null && writer.Document.Security.Encryption == App.Pdf.Writing.EncryptionMethod.AESV2 && writer.Document.Security.IsEncryptOnlyFileAttachments) {
				writer.WriteNumber(embeddedFile.FileData.Length + 16 + (16 - embeddedFile.FileData.Length % 16));
			} else {
				writer.WriteStreamLength(embeddedFile.FileData.Length);
			}
			writer.WriteDictionaryClose();
			// End of Params
			writer.WriteDictionaryClose();
			// End of Stream Header
			if (writer.Document.Security != null && writer.Document.Security.Encryption == App.Pdf.Writing.EncryptionMethod.AESV2 && writer.Document.Security.IsEncryptOnlyFileAttachments) {
				// The encrypted write is chosen under the same condition as Length, so the header
				// and the bytes agree.
				writer.WriteStreamEncrypted(embeddedFile.FileData, embeddedFile.FileData.Length);
			} else {
				writer.WriteStream(embeddedFile.FileData, embeddedFile.FileData.Length);
			}
		}

		#endregion
	}
}
