using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.Forms;
using BelleTor.PageElements.Forms;

namespace RichText {
	/// <summary>
	/// The widget of a ComboBoxField: the field's entries, its place on the page and its
	/// appearance (the selected item drawn in the box). The short constructor makes the parent
	/// that holds same-named combo boxes as its kids.
	/// </summary>
	internal class ComboBoxAnnotation : TextFormField {
		private float rectLeft;
		private float rectRight;
		private float rectBottom;
		private float rectTop;
		private int pageNumber;
		private ComboBoxField comboBox;
		private Annotation parentField;
		private float width;
		private float height;
		private FormAppearance.TextFieldAppearance normalAppearance;

		internal ComboBoxAnnotation(string name, ComboBoxField field, float appearanceWidth, float appearanceHeight, float bottom, float left, float right, float top, int page) :
		base(name, field.Flag, field.ReaderEvents) {
			if ( field.ToolTip != null ) {
				AlternateName = field.ToolTip;
			}
			if ( field.MappingName != null ) {
				MappingName = field.MappingName;
			}
			comboBox = field;
			width = appearanceWidth;
			height = appearanceHeight;
			rectTop = top;
			rectLeft = left;
			rectRight = right;
			rectBottom = bottom;
			pageNumber = page;
		}

		internal ComboBoxAnnotation(string name, ComboBoxField field) :
		base(name, field.Flag, field.ReaderEvents) {
			if ( field.ToolTip != null ) {
				AlternateName = field.ToolTip;
			}
			if ( field.MappingName != null ) {
				MappingName = field.MappingName;
			}
			comboBox = field;
		}

		/// <summary>
		/// The combo box whose settings the field writes; the last one drawn under a name.
		/// </summary>
		internal ComboBoxField ComboBox {
			set {
				comboBox = value;
			}
		}

		internal override ChoiceItemCollection Items { get { return comboBox.Items; } }

		/// <summary>
		/// Takes this widget out from under its name: a parent of the same name is made once,
		/// added to fields, and this widget becomes its first kid.
		/// </summary>
		internal Annotation GetOrCreateChildField(FieldCollection fields) {
			if ( parentField == null ) {
				parentField = new ComboBoxAnnotation(Name, comboBox);
				fields.Add(parentField);
				PrepareAsChildField();
				parentField.ChildFields.Add(this);
			}
			return parentField;
		}

		protected override void DrawDictionary(PdfWriter writer) {
			base.DrawDictionary(writer);
			// Widget entries go only on leaves; a parent carries the field data alone.
			if ( !HasChildFields ) {
				WriteWidgetEntries(writer, comboBox, rectLeft, rectBottom, rectRight, rectTop, pageNumber);
				Form.NewResources.AddFont(Font);
				Form.WriteDefaultResources(writer);
				Form.WriteDefaultAppearance(writer, Font, FontSize, TextColor);
				if ( !Form.NeedsAppearances && normalAppearance != null ) {
					writer.WriteName(AppearanceKeyName);
					writer.WriteDictionaryOpen();
					writer.WriteName(NormalKeyName);
					writer.WriteReference(writer.Resources.Add(normalAppearance));
					writer.WriteDictionaryClose();
				}
				WriteCharacteristics(writer, comboBox);
			}
			if ( writer.Document.Tag != null && StructParent != -1 && comboBox.Visible ) {
				StructureElement.WriteStructParent(writer, StructParent);
			}
		}

		internal override void CreateAppearanceStreams(PdfWriter writer) {
			if ( !HasChildFields ) {
				normalAppearance = new FormAppearance.TextFieldAppearance(this, width, height, writer, writer.ContentBuffer);
				normalAppearance.DrawAppearance();
				normalAppearance.CompleteAppearance();
				normalAppearance.Close();
			}
		}

		/// <summary>
		/// Draws the box into the page content, for a field that is flattened.
		/// </summary>
		internal override void WriteAppearance(ContentWriter contentWriter) {
			if ( comboBox.Visible ) {
				FormAppearance.TextFieldAppearance appearance = new FormAppearance.TextFieldAppearance(this, width, height, contentWriter.DocumentWriter, contentWriter.DocumentWriter.AnnotationContentBuffer);
				appearance.DrawAppearance();
				appearance.CompleteAppearance();
				appearance.Close();
				contentWriter.Write_q_();
				WriteTransformation(contentWriter, comboBox, width, height);
				contentWriter.Write_Do(appearance);
				contentWriter.Write_Q();
			}
		}

		public override BorderStyleInfo BorderStyle { get { return comboBox.BorderStyle; } }
		public override Color2 BorderColor { get { return comboBox.BorderColor; } }
		public override RgbColor BackgroundColor { get { return comboBox.BackgroundColor; } }
		public override Color2 TextColor { get { return comboBox.TextColor; } }
		public override int Rotate { get { return comboBox.Rotate; } }
		public override PdfFont Font { get { return comboBox.Font ?? PdfFont.Helvetica; } }
		public override float FontSize { get { return comboBox.FontSize; } }
	}
}
