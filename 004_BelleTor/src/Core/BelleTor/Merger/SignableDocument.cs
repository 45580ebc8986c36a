using System;
using System.IO; 
using System.Collections.Generic;
using System.Text;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.Forms;

using PdfMerging;
using Imaging.Bmp.Options;
using FormMerging;
using FormAppearance;
using Units;

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Represents a PDF document for the manipulation of existing PdfForms.
	/// </summary>	
	internal class SignableDocument
	{		
		private string author;
		private string creator;
		private string keywords;
		private string subject;
		private string title;
        private string producer;
		private MergeDocument originalDocument;
		private AcroFormHandler originalPages;
		private Form form;
		private SignatureRequest signingInfo;
		private DocumentPermission permission;
		private bool isCertified;
		private FormFieldCollection formFields;
		private LtvEmbeddingOption pdfPadesLtv;


        /// <summary>
        /// Initializes a new instance of the SignableDocument class using the specified document.
        /// </summary>
        /// <param name="originalDocument">Document object.</param>
        public SignableDocument(MergeDocument originalDocument)
        {
            this.originalDocument = originalDocument;
            this.originalPages = new AcroFormHandler(originalDocument, true);
            // The info values are copied once here. PopulateInfo writes these copies, not the
            // document's current properties.
            this.author = this.originalDocument.Author;
            this.creator = this.originalDocument.Creator;
            this.keywords = this.originalDocument.Keywords;
            this.subject = this.originalDocument.Subject;
            this.title = this.originalDocument.Title;
            this.form = this.originalPages.Form;
            // Permission is read once. Sign and FormFields check this cached value.
            this.permission = GetPermissions(originalDocument);

        }		

		/// <summary>
		/// Follows the DocMDP entry to its reference array. Any missing or differently typed object
		/// along the way falls back to AllowFormFillingAndAnnotation.
		/// </summary>
		private DocumentPermission GetPermissions(MergeDocument document)
		{
			PdfDictionary perms = document.Catalog.DocMdp;

            if (perms != null)
            {
                // Only an indirect head value is followed. A direct value falls through to the
                // default.
                if (perms.Head != null && perms.Head.Value != null && perms.Head.Value.PdfObjectType == PdfObjectKind.IndirectObject)
                {
                    PdfObject2 sigRef = perms.Head.Value.Resolve();

                    if (sigRef != null && sigRef.PdfObjectType == PdfObjectKind.Dictionary)
                    {
                        PdfObject2 references = ((PdfDictionary)sigRef).FindValue(302023063);
                        if (references != null && references.PdfObjectType == PdfObjectKind.Array)
                        {
                            return GetPermissions((PdfArray)references);
                        }
                    }
                }
            }			
			else
			{
				return DocumentPermission.AllowFormFillingAndAnnotation;
			}
            return DocumentPermission.AllowFormFillingAndAnnotation;
		}

		/// <summary>
		/// Scans entries in order. The first dictionary whose type name is "DocMDP" ends the scan,
		/// whether or not it carries an integer permission.
		/// </summary>
		private DocumentPermission GetPermissions(PdfArray references)
		{
			int length = references.Length;
			
			if(length>0)
			{
				int counter = 0;
				// The length > 0 guard keeps the do/while from reading index 0 of an empty array.
				do
				{
					PdfObject2 reference = references[counter];
				
					if(reference != null && reference.PdfObjectType == PdfObjectKind.Dictionary)
					{
						PdfDictionary dss = (PdfDictionary)reference;
						PdfObject2 transformObj = dss.FindValue(331295632);
                        PdfObject2 typeObj = dss.FindValue(396868378);

                        if (typeObj != null && typeObj.PdfObjectType == PdfObjectKind.Name && ((NameObjectBase)typeObj).GetName() == "DocMDP")
						{
							// Set before the transform is read, so a DocMDP entry without a usable
							// transform still counts as certified.
							this.isCertified = true;

							if(transformObj != null && transformObj.PdfObjectType == PdfObjectKind.Dictionary)
							{
								PdfObject2 p = ((PdfDictionary)transformObj).FindValue(16);
								if(p != null && p.PdfObjectType == PdfObjectKind.Integer)
								{
									// Cast without a range check, so integers outside the enum are
									// kept as they are.
									return (DocumentPermission)((NumberObjectBase)p).GetIntValue() ;
								}
							}
							break;
						}
					}	
					counter++;
				}while (counter < length);
			}
			return DocumentPermission.AllowFormFillingAndAnnotation;
		}

		/// <summary>
		/// Return the form field collection.
		/// </summary>
		public FormFieldCollection FormFields
		{
			get
			{
				// && binds tighter than ||. This throws when changes are not allowed, or when
				// security is present and forbids form filling. The check runs on every access.
				if(this.permission == DocumentPermission.NoChangesAllowed || this.originalDocument.Security != null && !this.originalDocument.Security.AllowFormFiling)
				{
					throw new MergeException("Document permission does not allow making any changes to the form fields.");
				}

				// Built once and then reused. With no form, GetFormFields returns null, so null is
				// returned and the build is retried on each access.
				if(this.formFields == null)
				{
					this.formFields = GetFormFields();
				}
				return this.formFields;
			}
		}

		/// <summary>
		/// Returns whether the document is certified.
		/// </summary>
		public bool Certified
		{
			get
			{
				return this.isCertified;
			}
		}
		
		/// <summary>
		/// Returns the permissions present on the document.
		/// </summary>
		public DocumentPermission Permission
		{
			get
			{
				return this.permission;
			}
		}

		/// <summary>
		/// Signs the document.
		/// </summary>
		/// <param name="fieldName">The name of the signature field in the document.</param>
		/// <param name="certificate">The certificate to be used in signing.</param>
		public void Sign(string fieldName, CertificateSigner certificate)
		{
			TimestampOptions timestampServer = null;
			// Only an exactly empty URL skips the timestamp.
			if(certificate.TimestampServerUrl != string.Empty)
			{
				timestampServer = new TimestampOptions(certificate.TimestampServerUrl);
			}

			this.Sign(fieldName, certificate, timestampServer);
		}

		/// <summary>
		/// Signs the document.
		/// </summary>
		/// <param name="fieldName">The name of the signature field in the document.</param>
		/// <param name="certificate">The certificate to be used in signing.</param>
		/// <param name="incrementalSignatureAppearance">Incremental signature appearance. This will only apply if user is updating already signed document.</param>
		public void Sign(string fieldName, CertificateSigner certificate, FormSettings incrementalSignatureAppearance)
		{
			TimestampOptions timestampServer = null;
			if(certificate.TimestampServerUrl != string.Empty)
			{
				timestampServer = new TimestampOptions(certificate.TimestampServerUrl);
			}

            this.Sign(fieldName, certificate, timestampServer, incrementalSignatureAppearance);
		}

		/// <summary>
		/// Signs the document.
		/// </summary>
		/// <param name="fieldName">The name of the signature field in the document.</param>
		/// <param name="certificate">The certificate to be used in signing.</param>
		/// <param name="timestampServer">Specifies whether to include a timestamp in the signature.</param>
		public void Sign(string fieldName, CertificateSigner certificate, TimestampOptions timestampServer)
		{
			this.Sign(fieldName, certificate, timestampServer, (FormSettings)null);
		}

		/// <summary>
		/// Signs the document.
		/// </summary>
		/// <param name="fieldName">The name of the signature field in the document.</param>
		/// <param name="certificate">The certificate to be used in signing.</param>
		/// <param name="timestampServer">Specifies whether to include a timestamp in the signature.</param>
		/// <param name="incrementalSignatureAppearance">Incremental signature appearance. This will only apply if user is updating already signed document.</param>
		public void Sign(string fieldName, CertificateSigner certificate, TimestampOptions timestampServer, FormSettings incrementalSignatureAppearance)
		{
			// Only NoChangesAllowed blocks signing. Every other permission value passes.
			if(this.permission == DocumentPermission.NoChangesAllowed)
			{
				throw new MergeException("Document permission does not allow signing.");
			}
			
			// A null appearance is replaced with default settings, so the field never receives
			// null.
			if (incrementalSignatureAppearance == null)
				incrementalSignatureAppearance = new FormSettings();

			// The field must exist and be a Signature field. signingInfo holds one request, so a
			// later Sign call replaces the earlier one. The earlier field keeps ValueSet = true.
			if( this.form.Fields[fieldName] != null && this.form.Fields[fieldName].FieldType == BmpBitsPerPixel.Signature )
			{
				this.signingInfo = new SignatureRequest(fieldName, certificate, timestampServer);
				MergedFormFieldAnnotation sigField = (MergedFormFieldAnnotation)(object)this.form.Fields[fieldName];
				sigField.ValueSet = true;
                sigField.IncrementalSignatureApperance = incrementalSignatureAppearance;
			}
			else
			{
				throw new MergeException("Unable to sign the specified field. The field needs to be an existing Signature field.");
			}
		}

		/// <summary>
		/// Signs the document.
		/// </summary>
		/// <param name="fieldName">The name of the signature field in the document.</param>
		/// <param name="signingProvider">The signing provider to be used.</param>
		public void Sign(string fieldName, Signer signingProvider)
		{
			this.Sign(fieldName, signingProvider, (FormSettings)null);
		}

		/// <summary>
		/// Signs the document.
		/// </summary>
		/// <param name="fieldName">The name of the signature field in the document.</param>
		/// <param name="signingProvider">The signing provider to be used.</param>
		/// <param name="incrementalSignatureAppearance">Incremental signature appearance. This will only apply if user is updating already signed document.</param>
		public void Sign(string fieldName, Signer signingProvider, FormSettings incrementalSignatureAppearance)
		{
			if(this.permission == DocumentPermission.NoChangesAllowed)
			{
				throw new MergeException("Document permission does not allow signing.");
			}

			if( this.form.Fields[fieldName] != null && this.form.Fields[fieldName].FieldType == BmpBitsPerPixel.Signature )
			{
				this.signingInfo = new SignatureRequest(fieldName, signingProvider);
				MergedFormFieldAnnotation sigField = (MergedFormFieldAnnotation)(object)this.form.Fields[fieldName];
				sigField.ValueSet = true;
				if(incrementalSignatureAppearance == null)
					incrementalSignatureAppearance = new FormSettings();
				sigField.IncrementalSignatureApperance = incrementalSignatureAppearance;
				
			}
			else
			{
				throw new MergeException("Unable to sign the specified field. The field needs to be an existing Signature field.");
			}
		}

		/// <summary>
		/// Marks the request as a document timestamp only. This path does not consult the cached
		/// permission.
		/// </summary>
		private void ApplyTimestamp(string fieldName, Signer signingProvider)
		{
			if( this.form.Fields[fieldName] != null && this.form.Fields[fieldName].FieldType == BmpBitsPerPixel.Signature )
			{
				this.signingInfo = new SignatureRequest(fieldName, signingProvider);
				this.signingInfo.DocumentTimestampingOnly = true;
				((MergedFormFieldAnnotation)(object)this.form.Fields[fieldName]).ValueSet = true;
			}
			else
			{
				throw new MergeException("Unable to timestamp the specified field. The field needs to be an existing Signature field.");
			}
		}

		/// <summary>
		/// Add information necessary to make the document be PAdeS (PDF Advanced Electronic Signature) 
		/// long term enabled.
		/// </summary>
		public void AddPadesLtv()
		{
			this.AddPadesLtv(new LtvEmbeddingOption());
		}


		/// <summary>
		/// Add information necessary to make the document be PAdeS (PDF Advanced Electronic Signature) 
		/// long term enabled.
		/// </summary>
		/// <param name="ltvEmbeddingOption">Option to use for embedding long term validation (LTV) information.</param>
		public void AddPadesLtv(LtvEmbeddingOption ltvEmbeddingOption)
		{
			// Only the reference is stored, and it is read when the catalog is written. Passing
			// null cancels the catalog rewrite.
			this.pdfPadesLtv = ltvEmbeddingOption;
		}

		/// <summary>
		/// Timestamps the document.
		/// </summary>
		/// <param name="signatureFieldName">The signature field name to use to add a document timestamp.</param>
		/// <param name="timestampServer">The timestamp server to use.</param>
		public void Timestamp(string signatureFieldName, TimestampOptions timestampServer)
		{
			this.ApplyTimestamp(signatureFieldName, new PadesBasicSigner(timestampServer));
		}

        /// <summary>
        /// Timestamps the document.
        /// </summary>
        /// <param name="signatureFieldName">The signature field name to use to add a document timestamp.</param>
        /// <param name="signingProvider">The timestamp signing provider to use.</param>
        public void Timestamp(string signatureFieldName, Signer signingProvider)
		{
			this.ApplyTimestamp(signatureFieldName, signingProvider);
		}

		/// <summary>
		/// Returns an array of bytes representing the document.
		/// </summary>
		/// <returns></returns>
		public byte[] Draw()
		{			
			MemoryStream stream = new MemoryStream();
			this.Draw(stream);
			// Length is read after drawing, so the buffer holds every byte written.
			byte[] buffer = new byte[stream.Length];
			stream.Seek(0, SeekOrigin.Begin);
			stream.Read(buffer, 0, buffer.Length);
			stream.Close();

			return buffer;
		}

		/// <summary>
		/// Draws that document to the specified file path.
		/// </summary>
		/// <param name="filePath">The path of file to write the document to.</param>
		public void Draw(string filePath)
		{
			// FileMode.Create truncates an existing file. If drawing throws, the partial file is
			// closed and deleted. Delete errors are swallowed so the original exception
			// propagates.
			bool drawn = false;
            FileStream fileStream = new FileStream(filePath, FileMode.Create);
			try
			{
				this.Draw(fileStream);
				drawn = true;
			}
			finally
			{
				fileStream.Close();
				if (!drawn)
				{
					try
					{
						File.Delete(filePath);
					}
					catch (Exception) { }
				}
			}
		}

		/// <summary>
		/// Returns forms collection of existing document.
		/// </summary>
		internal Form Form
		{
			get
			{
				return this.originalPages.Form;
			}
		}

		/// <summary>
		/// Draws the document information stream.
		/// </summary>
		/// <param name="writer"></param>
		internal void WriteInfoDictionary(PdfWriter writer)
		{
			// An indirect Info reference keeps its object number, so the new dictionary replaces
			// the old object. Otherwise a new object is started.
			if(this.originalDocument.IndirectObjects.Info == null)
			{
				writer.InfoObjectNumber = writer.WriteBeginObject();
			}
			else if((object)this.originalDocument.IndirectObjects.Info is IndirectReference)
			{
				writer.InfoObjectNumber = ((IndirectReference)(object)this.originalDocument.IndirectObjects.Info).ObjectNumber;
                writer.WriteObjectHeader(((IndirectReference)(object)this.originalDocument.IndirectObjects.Info).ObjectNumber);
			}
			else
			{
				writer.InfoObjectNumber = writer.WriteBeginObject();
			}

			writer.WriteDictionaryOpen();
			this.PopulateInfo(writer);
			writer.WriteDictionaryClose();
			writer.WriteEndObject();
		}		

		/// <summary>
		/// Draws the catalog.
		/// </summary>
		/// <param name="writer"></param>
		internal void WriteRootObject(PdfWriter writer)
		{
			// The catalog is rewritten under the original root object number, and only when LTV
			// data was requested.
			if(this.pdfPadesLtv !=null)
			{			
                writer.WriteObjectHeader(this.originalDocument.IndirectObjects.Root.ObjectNumber);
                this.WriteCatalog(writer);
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// Draws the encryption stream.
		/// </summary>
		/// <param name="writer"></param>
		internal void WriteEncryptionReference(PdfWriter writer)
		{
			PdfObject2 enc = this.originalDocument.IndirectObjects.Security;
			// Only an indirect encryption entry is carried over by number.
			if (enc != null && enc.PdfObjectType == PdfObjectKind.IndirectObject)
				writer.EncryptObjectNumber = ((IndirectReference)(object)enc).ObjectNumber;
		}

		/// <summary>
		/// Populates the info stream.
		/// </summary>
		/// <param name="writer"></param>
		private void PopulateInfo(PdfWriter writer)
		{
			if(this.author != null)
			{
				writer.WriteName(SignableDocument.AuthorString);
				writer.WriteText(this.author);
			}
			if(this.creator != null)
			{
                writer.WriteName(SignableDocument.CreatorString);
				writer.WriteText(this.creator);
			}
			if(this.keywords != null)
			{
                writer.WriteName(SignableDocument.KeywordsString);
				writer.WriteText(this.keywords);
			}
			if(this.subject != null)
			{
                writer.WriteName(SignableDocument.SubjectString);
				writer.WriteText(this.subject);
			}
			if(this.title != null)
			{
                writer.WriteName(SignableDocument.TitleString);
				writer.WriteText(this.title);
			}

            writer.WriteName(SignableDocument.ProducerString);
            // When producer is null, the library's producer name is written.
            if (this.producer != null)
            {
                writer.WriteText(this.producer);
            }
            else
            {
                writer.WriteText(PdfResources.ProducerName);
            }

			// The zzz offset "+05:30" becomes "+05'30", and the appended quote gives "+05'30'".
			string modelDate = "D:" + writer.ModifiedDate.ToString("yyyyMMddHHmmsszzz").Replace(':', '\'') + "'";

            writer.WriteName(SignableDocument.CreationDateString);
			// The original creation date object is written as stored. Only when it is absent does
			// the modification time also serve as the creation date.
			if(this.originalDocument.CreationDateString != null)
			{				
				this.originalDocument.CreationDateString.WriteTo(writer);
			}
			else
			{
				writer.WriteText(modelDate);
			}

            writer.WriteName(SignableDocument.ModDateString);
            writer.WriteText(modelDate);
		}

		/// <summary>
		/// Writes the pades values in the catalog.
		/// </summary>
		/// <param name="writer"></param>
		private void WriteCatalog(PdfWriter writer)
		{
			PdfObject2 d = this.originalDocument.IndirectObjects.Root.Resolve();
			if(d.PdfObjectType == PdfObjectKind.Dictionary)
			{
				writer.WriteDictionaryOpen();
				// All existing catalog entries are copied first, then the DSS reference and
				// extension entry are appended.
				this.WriteDictionary((PdfDictionary)d, writer);
				if(this.pdfPadesLtv != null)
				{
					byte[][] ocspsAndCrls = Validation.ValidationInfo.ExtractSignatures(this.originalPages.GetReader(), pdfPadesLtv.SignatureFieldNames);
					// A null result writes the catalog with only its original entries.
					if (ocspsAndCrls != null)
					{
						Validation.ValidationInfo dss = Validation.ValidationInfo.Build(ocspsAndCrls, pdfPadesLtv);
						writer.WriteName("DSS");						
						int num = writer.Resources.Add(dss);
						writer.WriteReference(num);
						writer.WriteName("Extensions<</ADBE<</BaseVersion/1.7/ExtensionLevel 8>>>>");
						
					}
				}
				writer.WriteDictionaryClose();
			}
			else
			{
				throw new MergeException("Unsupported catalog entry.");
			}			
		}

		/// <summary>
		/// Writes the values in the dictionary.
		/// </summary>
		/// <param name="pdfObject"></param>
		/// <param name="writer"></param>
		private void Write(PdfObject2 pdfObject, PdfWriter writer)
		{
			// Indirect references are written as references, not resolved, so the objects they
			// point to keep their numbers. Dictionaries and arrays recurse.
			if(pdfObject.PdfObjectType == PdfObjectKind.IndirectObject)
            {
                IndirectReference indirectObj = (IndirectReference)(object)pdfObject;

                writer.WriteReference(indirectObj.ObjectNumber);
            }
			else if(pdfObject.PdfObjectType == PdfObjectKind.Dictionary)
				
			{				
				writer.WriteDictionaryOpen();
				this.WriteDictionary((PdfDictionary)pdfObject, writer);
				writer.WriteDictionaryClose();
			}
			else if(pdfObject.PdfObjectType == PdfObjectKind.Array)
			{
				this.WriteArray((PdfArray)pdfObject, writer);
			}
			else
			{
				pdfObject.WriteTo(writer);
			}
			
		}

		/// <summary>
		/// Writes the values present in dictionary.
		/// </summary>
		/// <param name="d"></param>
        /// <param name="writer"></param>
        private void WriteDictionary(PdfDictionary d, PdfWriter writer)
		{
			// Entries are written in their linked-list order.
			for(EntryNode p = d.Head; p != null; p = p.Next)
			{
				p.Key.WriteTo(writer);
				Write(p.Value,writer);
			}			
		}

		/// <summary>
		/// Writes the values present in the array.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="writer"></param>
		private void WriteArray(PdfArray a, PdfWriter writer)
		{
			writer.WriteArrayOpen();
			int length = a.Length;
			for(int i=0; i < length;i++)
			{
				Write(a[i],writer);
			}
			writer.WriteArrayClose();
		}

		/// <summary>
		/// Depth-first walk in which a parent is added before its children. None and PushButton
		/// fields are left out, but their children are still visited.
		/// </summary>
		private FormFieldCollection GetFormFields()
		{
			FormFieldCollection fields = null;
			if(this.originalPages.Form != null)
			{
				fields = new FormFieldCollection();
				for(int i=0; i<this.originalPages.Form.Fields.Count;i++)
				{
					Annotation fieldObj = this.originalPages.Form.Fields[i];

					if(fieldObj.FieldType != BmpBitsPerPixel.None && fieldObj.FieldType != BmpBitsPerPixel.PushButton)
					{
						FormFieldItem field = new FormFieldItem(fieldObj);
						fields.Add(field);
					}
					if(fieldObj.HasChildFields)
					{
						this.GetFormFields(fields, fieldObj);
					}
				}
			}
			return fields;
		}

		private void GetFormFields(FormFieldCollection fields, Annotation fieldObj)
		{				
			for(int j=0; j<fieldObj.ChildFields.Count;j++)
			{
				Annotation childFieldObj = fieldObj.ChildFields[j];
				if(childFieldObj.FieldType != BmpBitsPerPixel.None && childFieldObj.FieldType != BmpBitsPerPixel.PushButton)
				{
					FormFieldItem field = new FormFieldItem(childFieldObj);
					fields.Add(field);
				}
				if(childFieldObj.HasChildFields)
				{
					this.GetFormFields(fields, childFieldObj);
				}
			}
		}

		public void Draw(Stream stream)
		{
			// Without signing, the document is written straight to the target stream. With
			// signing, it is drawn to memory first, then its reserved ByteRange and Contents areas
			// are filled in.
			if (this.signingInfo == null)   // No signing
			{
				PdfWriter writer = PdfWriter.BeginDraw(stream, this, this.originalPages, this.originalDocument);
				writer.Draw();
				return;
			}
			MemoryStream tempStream = new MemoryStream();

			PdfWriter writeInfo = PdfWriter.BeginDraw(tempStream, this, this.originalPages, this.originalDocument);
			writeInfo.Document.SigningCertificateInformation = this.signingInfo;
			writeInfo.Draw();

			// The end of the drawn data. GetBuffer below may return a longer array.
			int totalLength = (int)tempStream.Position;

			if (writeInfo.SignatureInformation != null)
			{
				// Overwrites the reserved ByteRange area with "[0 a b c]". Example: SigStartOffset
				// 1000, ContentLength 8194 and totalLength 20000 give [0 1000 9194 10806].
				tempStream.Position = writeInfo.SignatureInformation.ByteRangeStartOffset;
				tempStream.WriteByte((byte)'[');
				tempStream.WriteByte((byte)'0');
				tempStream.WriteByte((byte)' ');

				string byteRange = writeInfo.SignatureInformation.SigStartOffset.ToString();
				tempStream.Write(System.Text.Encoding.ASCII.GetBytes(byteRange), 0, byteRange.Length);
				tempStream.WriteByte((byte)' ');

				byteRange = (writeInfo.SignatureInformation.SigStartOffset + writeInfo.SignatureInformation.ContentLength).ToString();
				tempStream.Write(System.Text.Encoding.ASCII.GetBytes(byteRange), 0, byteRange.Length);
				tempStream.WriteByte((byte)' ');

				byteRange = (totalLength - (writeInfo.SignatureInformation.SigStartOffset + writeInfo.SignatureInformation.ContentLength)).ToString();
				tempStream.Write(System.Text.Encoding.ASCII.GetBytes(byteRange), 0, byteRange.Length);
				tempStream.WriteByte((byte)']');

				// All bytes except the Contents window are hashed. With the numbers above, that is
				// 20000 - 8194 = 11806 bytes.
				byte[] hashBuffer = new byte[totalLength - writeInfo.SignatureInformation.ContentLength]; // Content is removed from buffer in order to generate correct signature.

				byte[] buffer = tempStream.GetBuffer();
				// The ByteRange is patched before this copy, so the signed bytes include the final
				// ByteRange values.
				System.Array.Copy(buffer, 0, hashBuffer, 0, writeInfo.SignatureInformation.SigStartOffset);
				System.Array.Copy(buffer, writeInfo.SignatureInformation.SigStartOffset + writeInfo.SignatureInformation.ContentLength, hashBuffer, writeInfo.SignatureInformation.SigStartOffset, totalLength - (writeInfo.SignatureInformation.SigStartOffset + writeInfo.SignatureInformation.ContentLength));

				byte[] hex = SignatureDictionary.ToHexBytes(this.signingInfo.SignData(hashBuffer, writeInfo.SignatureInformation));
				hashBuffer = null;

				tempStream.Position = writeInfo.SignatureInformation.SigStartOffset;
				tempStream.WriteByte((byte)'<');

                tempStream.Write(hex, 0, hex.Length);

				// Pads with '0' up to one byte before the window's end, leaving room for '>'.
				// Example: 4000 hex bytes give i = 9194 - 5001 - 1 = 4192, and '>' lands at offset
				// 9193.
				int i = (int)(writeInfo.SignatureInformation.SigStartOffset + writeInfo.SignatureInformation.ContentLength - tempStream.Position - 1);
				for (int z = 0; z < i; z++)
				{
					tempStream.WriteByte((byte)'0');
				}

				tempStream.WriteByte((byte)'>');
				tempStream.Flush();
			}

			// WriteTo copies the whole stream regardless of Position, so the earlier seeks do not
			// truncate the output.
			tempStream.WriteTo(stream);
		}

		private static readonly byte[] AuthorString = { 65, 117, 116, 104, 111, 114};

		private static readonly byte[] CreatorString = { 67, 114, 101, 97, 116, 111, 114 };
		private static readonly byte[] KeywordsString = { 75, 101, 121, 119, 111, 114, 100, 115 };
		private static readonly byte[] SubjectString = { 83, 117, 98, 106, 101, 99, 116 };
		private static readonly byte[] TitleString = { 84, 105, 116, 108, 101 };
        
        private static readonly byte[] ProducerString = { 80, 114, 111, 100, 117, 99, 101, 114};
		private static readonly byte[] CreationDateString = { 67, 114, 101, 97, 116, 105, 111, 110, 68, 97, 116, 101 };
		private static readonly byte[] ModDateString = { 77, 111, 100, 68, 97, 116, 101};       
    }
}
