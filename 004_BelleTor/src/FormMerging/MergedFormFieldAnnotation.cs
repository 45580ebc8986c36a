/*
 * Wraps a signature field read from a merged PDF so that it can be written out again as a form
 * signature field, either rewritten under its source object number or written as a new object.
 * RegisterSignature and ApplySignature check whether this field is the one named by the document's
 * signing request and whether its output mode resolves to Retain. If both hold, they add a
 * signature dictionary to the writer's resources and keep that dictionary's id. Draw then writes
 * the field dictionary: structure link, actions, colors, a generated appearance for a signed
 * field, a page reference and a V reference to the signature dictionary. DrawAppearance separately
 * paints an existing normal appearance onto page content for retained fields.
 */
using App.Pdf.Writing;
using Core.BelleTor.IO;
using Core.BelleTor.Merger;
using BelleTor.Forms;
using BelleTor.Merger.Forms;
using FormAppearance;
using Graphics.BelleTor;
using PdfMerging;
using Units;
using FormSignatureField = BelleTor.Forms.SignatureField;
using MergerSignatureField = BelleTor.Merger.Forms.SignatureField;
using PageSignatureField = BelleTor.PageElements.Forms.SignatureField;

namespace FormMerging
{
	internal class MergedFormFieldAnnotation : FormSignatureField
	{
		/// <summary>
		/// Passes the source field's name and flags to the base. Its TU and TM text, when present,
		/// become the alternate name and the mapping name.
		/// </summary>
		internal MergedFormFieldAnnotation(MergerSignatureField objectFormField, int pageNumber) : base(objectFormField.Name, (int)objectFormField.Flags, null)
		{
			base.IsAnnotation = objectFormField.IsWidget;
			this.formField = objectFormField;
			this.pageNumber = pageNumber;
			if (objectFormField.TU != null)
			{
				base.AlternateName = objectFormField.TU.GetText();
			}
			if (objectFormField.TM != null)
			{
				base.MappingName = objectFormField.TM.GetText();
			}
		}

		internal override AnnotationField PdfFormField
		{
			get
			{
				return this.formField;
			}
		}

		/// <summary>
		/// When true, the field is handled as signed: OriginalObjectNumber reports the source
		/// object number, RegisterSignature registers the field, and DrawDictionary may write a
		/// generated appearance.
		/// </summary>
		internal bool ValueSet
		{
			get
			{
				return this.valueSet;
			}
			set
			{
				this.valueSet = value;
			}
		}

		internal override int OriginalObjectNumber
		{
			get
			{
				if (this.valueSet)
				{
					return this.formField.ObjectNumber;
				}
				return base.OriginalObjectNumber;
			}
		}

		internal int CertificateWriterObjectId
		{
			get
			{
				return this.certificateWriterObjectId;
			}
		}

		public override int Rotate
		{
			get
			{
				return this.formField.Rotate;
			}
		}

		internal override void RegisterSignature(PdfDocumentWriter writer)
		{
			// Unsigned fields register nothing here. A set value adds the field to the writer's
			// resources before the signature dictionary is created.
			if (this.valueSet)
			{
				writer.Resources.Add(this);
				this.ApplySignature(writer);
			}
		}

		internal void ApplySignature(PdfWriter writer)
		{
			// Only the field whose full name matches the field name in the signing request is
			// signed.
			if (writer.Document.SigningCertificateInformation != null && writer.Document.SigningCertificateInformation.FiledName == base.FullName)
			{
				this.certificateInfo = writer.Document.SigningCertificateInformation;
				// The output mode resolves in order. The field's own Retain wins. Inherit defers
				// to the form settings' signature output, and Inherit there defers to the document
				// output being Retain. For example, Inherit, then Inherit, then Retain signs the
				// field.
				if (base.Output == OutputMode.Retain || (base.Output == OutputMode.Inherit && writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Retain) || (base.Output == OutputMode.Inherit && writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Inherit && writer.Document.GetFormSettings().Output == DocumentOutputMode.Retain))
				{
					// A field first signed here becomes set. Unless the request is timestamp-only,
					// it also gets default FormSettings so that an appearance can be drawn later.
					if (!this.valueSet)
					{
						this.valueSet = true;
						if (this.incrementalSigningAppearanceInformation == null && !this.certificateInfo.DocumentTimestampingOnly)
						{
							this.incrementalSigningAppearanceInformation = new FormSettings();
						}
					}
					// With appearance settings, their reason and location go into the signature
					// dictionary; otherwise only the request is used. The returned id is later
					// written as the V reference.
					if (this.incrementalSigningAppearanceInformation != null)
					{
						this.certificateWriterObjectId = writer.Resources.Add(new SignatureDictionary(this.certificateInfo, this.incrementalSigningAppearanceInformation.Reason, this.incrementalSigningAppearanceInformation.Location));
						return;
					}
					this.certificateWriterObjectId = writer.Resources.Add(new SignatureDictionary(this.certificateInfo));
				}
			}
		}

		public override void Draw(PdfWriter writer)
		{
			// An incremental update rewrites the source object number. Otherwise a new object is
			// written, first running ApplySignature if no dictionary id has been assigned yet
			// (still -1).
			if (writer.IncrementalUpdate)
			{
				writer.WriteObjectHeader(this.formField.ObjectNumber);
			}
			else
			{
				if (this.certificateWriterObjectId == -1)
				{
					this.ApplySignature(writer);
				}
				writer.WriteBeginObject();
			}
			writer.WriteDictionaryOpen();
			this.DrawDictionary(writer);
			writer.WriteDictionaryClose();
			writer.WriteEndObject();
		}

		internal FormSettings IncrementalSignatureApperance
		{
			set
			{
				this.incrementalSigningAppearanceInformation = value;
			}
		}

		protected override void DrawDictionary(PdfWriter writer)
		{
			StructureElement structureElement = null;
			// The structure element is attached only when the source had a struct parent, the
			// output has a structure tree, a struct parent is required and the widget is included.
			// The page index passed is zero-based.
			if (this.formField.HasStructParent && writer.Document.StructureTreeRoot != null)
			{
				structureElement = this.formField.RelatedStructureElement;
				if (structureElement != null && base.IsStructParentRequired && this.formField.IncludeWidget)
				{
					base.StructureElement = structureElement;
					structureElement.OnEvent(this, this.formField.GetOriginalPageNumber() - 1);
					writer.Document.StructureTreeRoot.AddElementKid(structureElement);
				}
			}
			if (this.formField.FormJavaScript && this.formField.AA != null)
			{
				writer.WriteName(Annotation.AA);
				writer.WriteDictionaryOpen();
				this.formField.AA.WriteEntries(writer);
				writer.WriteDictionaryClose();
			}
			// The source field's common entries come before the base entries and the colors.
			this.formField.WriteCommonEntries(writer);
			base.DrawDictionary(writer);
			PdfObject2 borderColor = this.formField.GetBorderColor();
			if (borderColor != null)
			{
				Form.WriteBorderColor(writer, borderColor);
			}
			PdfObject2 backgroundColor = this.formField.GetBackgroundColor();
			if (backgroundColor != null)
			{
				Form.WriteBackgroundColor(writer, backgroundColor);
			}
			// Timestamp-only requests get no generated appearance.
			if (this.valueSet && !this.certificateInfo.DocumentTimestampingOnly)
			{
				this.DrawNonVisibleSignature(writer);
			}
			if (this.formField.AS != null)
			{
				writer.WriteName(Annotation.AS);
				this.formField.AS.WriteTo(writer);
			}
			if (this.formField.MK != null)
			{
				writer.WriteName(Annotation.MK);
				this.formField.MK.WriteTo(writer);
			}
			// A positive page number adds a P reference to that output page.
			if (this.pageNumber > 0)
			{
				writer.WriteName((byte)'P');
				writer.WriteReferenceShallow(writer.GetPageObject(this.pageNumber));
			}
			// Without XFA, the signing field name is compared with Name; with XFA, it is compared
			// with FullName.
			if (!base.Form.HasXFA)
			{
				if (writer.Document.SigningCertificateInformation != null && writer.Document.SigningCertificateInformation.FiledName == this.Name)
				{
					writer.WriteName((byte)'V');
					writer.WriteReference(this.certificateWriterObjectId);
				}
			}
			else if (writer.Document.SigningCertificateInformation != null && writer.Document.SigningCertificateInformation.FiledName == base.FullName)
			{
				writer.WriteName((byte)'V');
				writer.WriteReference(this.certificateWriterObjectId);
			}
			if (base.StructureElement != null && base.StructParent != -1)
			{
				base.StructureElement.WriteStructParent(writer, base.StructParent);
			}
		}

		private void DrawNonVisibleSignature(PdfWriter writer)
		{
			float width;
			float height;
			// At 90 or 270 degrees, width and height swap; for example, a 200 by 50 field rotated
			// 90 degrees gets a 50 by 200 appearance.
			if (this.Rotate % 360 == 90 || this.Rotate % 360 == 270)
			{
				width = this.formField.Height;
				height = this.formField.Width;
			}
			else
			{
				width = this.formField.Width;
				height = this.formField.Height;
			}
			writer.WriteName(Annotation.AP);
			writer.WriteDictionaryOpen();
			writer.WriteName(Annotation.N);
			// The renderer draws a signature field at the origin with the field's size and the
			// settings' font, reason, location and panels. The completed result is added as a
			// resource and referenced as the N appearance.
			SignatureRenderer signatureRenderer = new SignatureRenderer(new PageSignatureField(this.Name, 0f, 0f, width, height, this.incrementalSigningAppearanceInformation.Font, this.incrementalSigningAppearanceInformation.Reason, this.incrementalSigningAppearanceInformation.Location, this.incrementalSigningAppearanceInformation.PanelLayout, this.incrementalSigningAppearanceInformation.LeftPanel, this.incrementalSigningAppearanceInformation.RightPanel, this.incrementalSigningAppearanceInformation.FullPanel), this, width, height, this.certificateInfo.Certificate, writer, writer.ContentBuffer);
			signatureRenderer.Draw();
			signatureRenderer.Complete();
			writer.WriteReference(writer.Resources.Add(signatureRenderer));
			writer.WriteDictionaryClose();
		}

		internal override void DrawAppearance(ContentWriter writer, int pageNumber)
		{
			if (this.formField.AP != null)
			{
				// Only retained fields are painted. The appearance XObject is moved to the field's
				// left edge and to its page Y plus height, converted by the writer's FlipY.
				if (base.Output == OutputMode.Retain || (base.Output == OutputMode.Inherit && writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Retain) || (base.Output == OutputMode.Inherit && writer.Document.GetFormSettings().SignatureFieldsOutput == OutputMode.Inherit && writer.Document.GetFormSettings().Output == DocumentOutputMode.Retain))
				{
					PdfObject2 appearance = this.GetAPContentStream();
					if (appearance != null)
					{
						writer.Write_q_();
						writer.Write_cm(1f, 0f, 0f, 1f, this.formField.Rectangle.Left.GetFloatValue(), writer.Dimensions.FlipY(this.formField.GetPageY(writer.Document.Pages[pageNumber - 1]) + this.formField.Height));
						writer.Write_Do(new PdfResource(appearance));
						writer.Write_Q();
					}
				}
			}
		}

		/// <summary>
		/// Returns the first included N entry that holds an indirect reference, loaded from its
		/// source document. It returns null when there is no such entry or the object slot is
		/// empty.
		/// </summary>
		private PdfObject2 GetAPContentStream()
		{
			EntryNode entry = this.formField.AP.Head;
			while (entry != null)
			{
				if (!entry.Include || entry.Key.GetName() != "N" || entry.Value.PdfObjectType != PdfObjectKind.IndirectReference)
				{
					entry = entry.Next;
				}
				else
				{
					IndirectReference reference = (IndirectReference)entry.Value;
					ObjectStore indirectObject = reference.Document.IndirectObjects[reference.ObjectNumber];
					if (indirectObject == null)
					{
						return null;
					}
					return indirectObject.Load();
				}
			}
			return null;
		}

		private MergerSignatureField formField;

		private int pageNumber;

		private bool valueSet;

		private FormSettings incrementalSigningAppearanceInformation;

		private SignatureRequest certificateInfo;

		/// <summary>
		/// -1 means no signature dictionary has been added yet.
		/// </summary>
		private int certificateWriterObjectId = -1;
	}
}
