/*
 * Wraps a field read from a source PDF form so it can be written out again as a check-box-style
 * field during merging or an incremental update. The constructor copies the name, flags and
 * optional names from the SourceFormField, and most styling properties read straight through to
 * it. Setting Value records a resolved name and marks the field as set. That mark then decides the
 * reported object number, which resources are added, the value and state entries that
 * DrawDictionary writes, and which appearance stream DrawAppearance draws.
 */
using System;
using System.Collections;

using BelleTor.Forms;
using BelleTor.Merger.Forms;
using Core.BelleTor.IO;
using BelleTor.PageElements.Forms;
using Graphics.BelleTor;

using App.Pdf.Writing;
using PdfMerging;
using Pdf.Parsing;
using RichText;
using FormAppearance;

namespace FormMerging
{
	/// <summary>
	/// Value state lives in isValueSet and selectedName; a field whose InheritsValue is true
	/// forwards reads and writes of Value to its Parent.
	/// </summary>
	internal class MergedFormField : CheckBoxFormField
	{
		/// <summary>
		/// Null is passed as the third base argument, and page is kept for the page reference
		/// written in DrawDictionary.
		/// </summary>
		internal MergedFormField(SourceFormField field, int page) : base(field.Name, (int)field.Flags, null)
		{
			this.IsAnnotation = field.IsWidget;

			this.sourceField = field;
			this.pageNumber = page;
			// TU and TM are optional; when either is null, AlternateName or MappingName keeps its
			// base default.
			if (field.TU != null)
			{
				this.AlternateName = field.TU.__nd9e756d9cc8228a9aa9a5c81();
			}
			if (field.TM != null)
			{
				this.MappingName = field.TM.__nd9e756d9cc8228a9aa9a5c81();
			}
			this.TWithEmptyString = field.TWithEmptyString;
		}

		/// <summary>
		/// Restores the source's child order: if the source lists children A, B and p holds B, A,
		/// the result is A, B. Every entry of p is cast to MergedFormField. A source child with no
		/// match in p leaves a null slot, and a field without source children returns p unchanged.
		/// </summary>
		internal override ArrayList __nc8e4154db0fdac6f658eefd2(ArrayList p)
		{
			if (this.sourceField.HasChildFields)
			{
				MergedFormField[] fields = new MergedFormField[p.Count];
				int index = 0;
				while (index < p.Count)
				{
					fields[index] = (MergedFormField)p[index];
					index++;
				}
				AcroFieldCollection childFields = this.sourceField.ChildFields;
				MergedFormField[] orderedFields = new MergedFormField[childFields.Count];
				index = 0;
				while (index < childFields.Count)
				{
					orderedFields[index] = this.FindMatchingField(childFields[index], fields);
					index++;
				}
				ArrayList result = new ArrayList(p.Count);
				result.AddRange(orderedFields);
				return result;
			}
			return p;
		}

		/// <summary>
		/// Linear search comparing each candidate's source field object number; the first match
		/// wins.
		/// </summary>
		private MergedFormField FindMatchingField(AnnotationField field, MergedFormField[] fields)
		{
			for (int i = 0; i < fields.Length; i++)
			{
				if (fields[i].PdfFormField.ObjectNumber == field.ObjectNumber)
				{
					return fields[i];
				}
			}
			return null;
		}

		internal override int OriginalObjectNumber
		{
			get
			{
				// Once a value is set here or on the parent, the source object number is reported
				// so the written field takes the source object's place. A field with no parent
				// uses its own flag only.
				if (this.isValueSet || (Parent != null && Parent.ValueSet))
				{
					return this.sourceField.ObjectNumber;
				}
				return base.OriginalObjectNumber;
			}
		}

		/// <summary>
		/// Only this field's own flag counts here, so a value set solely on the parent adds
		/// nothing; when set, every child is added after this field.
		/// </summary>
		internal override void AddToResources(PdfDocumentWriter writer)
		{
			if (this.isValueSet)
			{
				writer.Resources.Add(this);
				if (this.ChildFields != null)
				{
					int index = 0;
					while (index < this.ChildFields.Count)
					{
						Annotation child = this.ChildFields[index];
						writer.Resources.Add(child);
						index++;
					}
				}
			}
		}

		public override void Draw(PdfWriter writer)
		{
			// In an incremental update the header reuses the source object number so the rewritten
			// object replaces the original; otherwise a new object is started. The dictionary body
			// is the same either way.
			if (writer.IncrementalUpdate)
			{
				writer.WriteObjectHeader(this.sourceField.ObjectNumber);
			}
			else
			{
				writer.WriteBeginObject();
			}
			writer.WriteDictionaryOpen();
			this.DrawDictionary(writer);
			writer.WriteDictionaryClose();
			writer.WriteEndObject();
		}

		internal override AnnotationField PdfFormField
		{
			get
			{
				return this.sourceField;
			}
		}

		internal override bool ValueSet
		{
			get
			{
				// Forwarding happens only when the parent is also a MergedFormField; any other
				// parent falls back to this field's own flag.
				if (InheritsValue && ((object)this.Parent is MergedFormField))
				{
					return ((MergedFormField)(object)this.Parent).ValueSet;
				}
				return this.isValueSet;
			}
		}

		public override string Value
		{
			get
			{
				// Precedence: parent value when inheriting, then the value set here (empty string
				// when no name was resolved), then the source's value.
				if (InheritsValue)
				{
					return this.Parent.Value;
				}
				if (this.isValueSet)
				{
					if (this.selectedName == null)
					{
						return string.Empty;
					}
					return this.selectedName.GetDisplayName();
				}
				return this.sourceField.GetValue();
			}
			set
			{
				// An inheriting field pushes the value to its parent and clears its own
				// selectedName, so later drawing resolves the inherited Value instead.
				if (InheritsValue)
				{
					this.Parent.Value = value;
					this.selectedName = null;
					return;
				}
				// bekf may return null; the field is still marked as set, and the getter then
				// yields an empty string.
				FieldNameHolder name = this.sourceField.bekf(value);
				this.selectedName = name;
				this.isValueSet = true;
				this.Form.RequireLicense(13);
				this.Form.FormFilling = true;
			}
		}

		protected override void DrawDictionary(PdfWriter writer)
		{
			global::Graphics.BelleTor.StructureElement element = null;
			// A structure element is linked only when the source has a struct parent and the
			// output document has a structure tree root; the page number is passed zero-based.
			if (this.sourceField.HasStructParent && writer.Document.StructureTreeRoot != null)
			{
				element = this.sourceField.RelatedStructureElement;
				if (element != null && this.IsStructParentRequired && this.sourceField.IncludeWidget)
				{
					this.StructureElement = element;
					element.OnEvent(this, this.sourceField.GetOriginalPageNumber() - 1);
					writer.Document.StructureTreeRoot.AddElementKid(element);
				}
			}
			// Additional actions are copied only when FormJavaScript is on and AA exists.
			if (this.sourceField.FormJavaScript && this.sourceField.AA != null)
			{
				writer.WriteName(Annotation.AdditionalActionsKey);
				writer.WriteDictionaryOpen();
				this.sourceField.AA.bcuz(writer);
				writer.WriteDictionaryClose();
			}
			this.sourceField.benk(writer);
			base.DrawDictionary(writer);
			if (!this.InheritsValue)
			{
				// When set, the value is written only if a name was resolved, so a value that
				// resolved to nothing leaves the entry out; when unset, the source V is copied if
				// present.
				if ((this.isValueSet && this.selectedName != null) || (!this.isValueSet && this.sourceField.V != null))
				{
					writer.WriteName(86);
					if (this.isValueSet)
					{
						this.selectedName.NameValue.__ne55d82e52d7c4f9c0119868b(writer);
					}
					else
					{
						this.sourceField.V.__ne55d82e52d7c4f9c0119868b(writer);
					}
				}
			}
			Form.WriteDefaultAppearance(writer, this.sourceField.GetDefaultAppearance());
			if (this.sourceField.GetDefaultResources() != null)
			{
				Form.WriteDefaultResources(writer, this.sourceField.GetDefaultResources());
			}
			if (this.sourceField.MK != null)
			{
				writer.WriteName(Annotation.CharacteristicsKey);
				this.sourceField.MK.__ne55d82e52d7c4f9c0119868b(writer);
			}
			if (this.sourceField.BS != null)
			{
				writer.WriteName(Annotation.BorderStyleKey);
				this.sourceField.BS.__ne55d82e52d7c4f9c0119868b(writer);
			}
			if (this.sourceField.AP != null)
			{
				writer.WriteName(Annotation.AppearanceKey);
				this.sourceField.AP.__ne55d82e52d7c4f9c0119868b(writer);
			}
			// State is written only for fields without children. A set field uses selectedName,
			// otherwise it resolves the current Value, which covers inherited values. An empty or
			// unresolved value writes OffStateName. An unset field copies AS when present.
			if (!this.HasChildFields)
			{
				if (this.ValueSet)
				{
					writer.WriteName(Annotation.AppearanceStateKey);
					if (this.selectedName != null)
					{
						this.selectedName.NameValue.__ne55d82e52d7c4f9c0119868b(writer);
					}
					else
					{
						string value = this.Value;
						FieldNameHolder name = this.sourceField.bekf(value);
						if (value != string.Empty && name != null)
						{
							name.NameValue.__ne55d82e52d7c4f9c0119868b(writer);
						}
						else
						{
							writer.WriteName(OffStateName);
						}
					}
				}
				else if (this.sourceField.AS != null)
				{
					writer.WriteName(Annotation.AppearanceStateKey);
					this.sourceField.AS.__ne55d82e52d7c4f9c0119868b(writer);
				}
			}
			// Zero or negative page numbers write no page reference.
			if (this.pageNumber > 0)
			{
				writer.WriteName(80);
				writer.WriteReferenceShallow(writer.GetPageObject(this.pageNumber));
			}
			// A StructParent of -1 means there is no parent-tree entry to write.
			if ((this.StructureElement != null) && (this.StructParent != -1))
			{
				this.StructureElement.WriteStructParent(writer, this.StructParent);
			}
		}

		internal override void DrawAppearance(ContentWriter pw, int p)
		{
			// Nothing is drawn when benl returns false. With AP present, a state name is chosen by
			// the same precedence as DrawDictionary, ending with the source value when AS is
			// absent. Without AP, a default appearance is built.
			if (this.sourceField.benl())
			{
				if (this.sourceField.AP != null)
				{
					string stateName = "";
					if (this.ValueSet)
					{
						if (this.selectedName != null)
						{
							stateName = this.selectedName.NameValue.__nf13521cbbe13f2a31f8d3020();
						}
						else
						{
							string value = this.Value;
							FieldNameHolder name = this.sourceField.bekf(value);
							if (value != string.Empty && name != null)
							{
								stateName = name.NameValue.__nf13521cbbe13f2a31f8d3020();
							}
							else
							{
								stateName = "Off";
							}
						}
					}
					else if (this.sourceField.AS != null)
					{
						stateName = this.sourceField.AS.__nf13521cbbe13f2a31f8d3020();
					}
					else
					{
						stateName = this.sourceField.GetValue();
					}
					StreamObject appearanceStream = this.sourceField.benm(stateName);
					PdfStreamParser parser = null;
					// An unknown state name gives a null stream and nothing is drawn.
					if (appearanceStream != null)
					{
						// A parser is taken from the document writer only for streams that have a
						// Manager, and the raw data is read through it when one is found.
						if (appearanceStream.Manager != null)
						{
							parser = pw.DocumentWriter.biid(appearanceStream.Manager);
						}
						if (parser != null)
						{
							this.appearanceData = appearanceStream.GetRawData(parser);
						}
						else
						{
							this.appearanceData = appearanceStream.GetRawData();
						}
						if (this.appearanceData != null)
						{
							float width;
							float height;
							// Width and height swap for quarter turns: Rotate 450 gives 450 % 360
							// = 90 and swaps, while 180 keeps them.
							if ((this.Rotate % 360 == 90) || (this.Rotate % 360 == 270))
							{
								width = this.sourceField.Height;
								height = this.sourceField.Width;
							}
							else
							{
								width = this.sourceField.Width;
								height = this.sourceField.Height;
							}
							ChunkedBufferWriter buffer = pw.DocumentWriter.AnnotationContentBuffer;
							CheckBoxAppearance2 appearance = new CheckBoxAppearance2(this, width, height, CheckStyle.Checked, pw.DocumentWriter, buffer);
							// The raw appearance bytes are copied into space reserved in the
							// shared annotation buffer before bjkv receives the source stream.
							buffer.ReserveSpace(this.appearanceData.Length).biep(this.appearanceData);
							if (parser != null)
							{
								appearance.bjkv(appearanceStream, parser);
							}
							else
							{
								appearance.bjkv(appearanceStream);
							}
							appearance.__n0b30c85d1d94a707d1343586();
							// Saves the graphics state, translates to the rectangle's left edge
							// and the converted value of bemb for page p plus the height, draws
							// the appearance, then restores the state. Pages[p - 1] means p is
							// one-based.
							pw.Write_q_();
							pw.Write_cm(1f, 0f, 0f, 1f, this.sourceField.Rectangle.Left.__n35d50dbd564df81049770173(), pw.Dimensions.__n36662a33399f6dbcc97ec709(this.sourceField.bemb(pw.Document.Pages[p - 1]) + this.sourceField.Height));
							pw.Write_Do(appearance);
							pw.Write_Q();
						}
					}
				}
				else
				{
					this.DrawDefaultAppearance(pw, p);
				}
			}
		}

		private void DrawDefaultAppearance(ContentWriter pw, int p)
		{
			float width;
			float height;
			if ((this.Rotate % 360 == 90) || (this.Rotate % 360 == 270))
			{
				width = this.sourceField.Height;
				height = this.sourceField.Width;
			}
			else
			{
				width = this.sourceField.Width;
				height = this.sourceField.Height;
			}
			CheckBoxAppearance2 appearance;
			// Only the exact value "Yes" draws the checked style; any other value, including
			// empty, draws unchecked.
			if (this.Value == "Yes")
			{
				// Incremental updates pass bemt() from the source as an extra constructor
				// argument.
				if (pw.DocumentWriter.IncrementalUpdate)
				{
					appearance = new CheckBoxAppearance2(this, this.sourceField.bemt(), width, height, CheckStyle.Checked, pw.DocumentWriter, pw.DocumentWriter.AnnotationContentBuffer);
				}
				else
				{
					appearance = new CheckBoxAppearance2(this, width, height, CheckStyle.Checked, pw.DocumentWriter, pw.DocumentWriter.AnnotationContentBuffer);
				}
			}
			else if (pw.DocumentWriter.IncrementalUpdate)
			{
				appearance = new CheckBoxAppearance2(this, this.sourceField.bemt(), width, height, CheckStyle.Unchecked, pw.DocumentWriter, pw.DocumentWriter.AnnotationContentBuffer);
			}
			else
			{
				appearance = new CheckBoxAppearance2(this, width, height, CheckStyle.Unchecked, pw.DocumentWriter, pw.DocumentWriter.AnnotationContentBuffer);
			}
			appearance.DrawAppearance();
			appearance.bjkw();
			appearance.__n0b30c85d1d94a707d1343586();
			pw.Write_q_();
			pw.Write_cm(1f, 0f, 0f, 1f, this.sourceField.Rectangle.Left.__n35d50dbd564df81049770173(), pw.Dimensions.__n36662a33399f6dbcc97ec709(this.sourceField.bemb(pw.Document.Pages[p - 1]) + this.sourceField.Height));
			pw.Write_Do(appearance);
			pw.Write_Q();
		}

		public override RgbColor BackgroundColor
		{
			get
			{
				return this.sourceField.BackgroundColor;
			}
		}

		public override Color2 BorderColor
		{
			get
			{
				return this.sourceField.BorderColor;
			}
		}

		public override BorderStyleInfo BorderStyle
		{
			get
			{
				return this.sourceField.BorderStyle;
			}
		}

		public override int Rotate
		{
			get
			{
				return this.sourceField.Rotate;
			}
		}

		public override Color2 TextColor
		{
			get
			{
				return this.sourceField.TextColor;
			}
		}

		public override PdfFont Font
		{
			get
			{
				// A font set on this field takes precedence; otherwise the source field's font is
				// used.
				if (base.Font != null)
				{
					return base.Font;
				}
				return this.sourceField.Font;
			}
		}

		public override float FontSize
		{
			get
			{
				// float.MinValue serves as the unset marker, so any larger base size overrides the
				// source size.
				if (base.FontSize > float.MinValue)
				{
					return base.FontSize;
				}
				return this.sourceField.FontSize;
			}
		}

		/// <summary>
		/// Written as the appearance state when a set value is empty or resolves to no name.
		/// </summary>
		private static byte[] OffStateName = new byte[3]
		{
			79, 102, 102
		};

		private SourceFormField sourceField;

		/// <summary>
		/// Set by the Value setter on non-inheriting fields and never cleared in this class.
		/// </summary>
		private bool isValueSet;

		/// <summary>
		/// May stay null even after a value is set, when bekf resolves nothing.
		/// </summary>
		private FieldNameHolder selectedName;

		private int pageNumber;

		/// <summary>
		/// Overwritten on each DrawAppearance call that finds a stream.
		/// </summary>
		private byte[] appearanceData;
	}
}
